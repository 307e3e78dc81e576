/*
 * Decides whether a filter column holds a given kind of value, so the factory can choose the
 * matching control. A formula column is judged by the class of the report variable it names, which
 * is found by a recursive search of the variable definition tables. Any other column is judged by
 * the column type the data service's entity reports.
 */
using System;
using System.Collections;
using TelveTro.Common.Controls;
using TelveTro.Common.DataService;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.Practice.Controls.Filters
{
    public partial class FilterControlFactory
    {
        /// <summary>
        /// Whether a filter column holds values of <typeparamref name="TValue"/>: for a formula column
        /// ("[Name(...)]") whether its report variable is a <typeparamref name="TVariable"/>, otherwise
        /// whether the list's entity types the column as <typeparamref name="TValue"/>.
        /// </summary>
        private static bool IsFilterDataType<TVariable, TValue>(string listName, string filterColumn)
        {
            // A null or empty column can never match, so the lookup is skipped.
            if (string.IsNullOrEmpty(filterColumn))
                return false;
            if (CustomFormula.IsConventionalFormula(filterColumn))
            {
                // Assumes the formula is wrapped in one character on each side, e.g. "[Client
                // Name(1)]" becomes "Client Name(1)".
                string name = filterColumn.Substring(1, filterColumn.Length - 2);
                int parenthesis = name.IndexOf('(');
                // Arguments are dropped so only the variable name is left, e.g. "Client Name(1)"
                // becomes "Client Name" and is searched as "CLIENT NAME".
                if (parenthesis >= 0)
                    name = name.Substring(0, parenthesis);
                var definition = FindVariable(VariableListManager.DefaultListManager.AllVariableDefinitions, name.Trim().ToUpperInvariant());
                // Matches by assignability, so a subclass of TVariable also counts.
                return definition != null && typeof(TVariable).IsAssignableFrom(definition.VariableClassType);
            }
            IEntity entity;
            // An unknown list or an entity without column descriptors gives false, not an error.
            if (!CommonServiceManager.CurrentDataService.TryGetEntity(listName, out entity) || entity.ColumnDescriptors == null)
                return false;
            var column = entity.ColumnDescriptors[filterColumn];
            // Needs the exact type; a derived or different type does not count.
            return column != null && column.Type == typeof(TValue);
        }

        /// <summary>Finds a variable by upper-case name in the (nested) definition tables.</summary>
        private static VariableDefinition FindVariable(IEnumerable definitions, string upperName)
        {
            if (definitions == null)
                return null;
            foreach (var item in definitions)
            {
                // Hashtable-like sources give DictionaryEntry items, so the definition is taken
                // from the entry's Value.
                object value = item is DictionaryEntry ? ((DictionaryEntry)item).Value : item;
                var definition = value as VariableDefinition;
                if (definition != null)
                {
                    // Plain ordinal comparison, so the caller must pass the name already in upper
                    // case.
                    if (definition.VariableNameUPPER == upperName)
                        return definition;
                    continue;
                }
                var nested = value as IEnumerable;
                // Strings are skipped because a string is itself IEnumerable and would be walked
                // character by character.
                if (nested != null && !(value is string))
                {
                    // Depth-first: the first match in enumeration order wins, even over a later
                    // match nearer the top.
                    definition = FindVariable(nested, upperName);
                    if (definition != null)
                        return definition;
                }
            }
            return null;
        }
    }
}
