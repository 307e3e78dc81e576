/*
 * Produces SQL boolean results for grouping building-block variables. "Group By Is Selected"
 * becomes the constant 0 or 1, depending on whether the group-by expression is an empty string
 * literal. The Diff and Same variants look up the matching Group ID and Group Description grouping
 * variables and compare their data column expressions. They return a constant when the answer is
 * known when the SQL is built, and a CASE expression that decides for each row otherwise.
 */
using TelveTro.Common;
using TelveTro.Common.Reports.Formulas;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Reports.Variables.DataVariables
{
    /// <summary>
    /// Used to return a boolean value for specific building block variables.
    /// </summary>
    [CustomVariable("Group By Is Selected")]
    [CustomVariable("Group ID Description Diff")]
    [CustomVariable("Group ID Description Same")]
    [CustomVariable("Detail Group ID Description Diff")]
    [CustomVariable("Detail Group ID Description Same")]
    [VariableTypeDefinition]
    [VariableTypeDefinition(false, typeof(StringParameter))]
    [UsedImplicitly]
    public class GroupingBooleanVariable : BooleanVariable
    {
        /// <summary>
        /// Used to find the Group ID and Group Description grouping variables by formula text.
        /// </summary>
        private readonly PracticeReportVariableUtility _utility;
        
        public GroupingBooleanVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
            : base(variableDefinition, parameters, containingFormula)
        {
            _utility = new PracticeReportVariableUtility(CommonFormulaEngine);
        }

        #region - Public -

        /// <summary>
        /// Parameter validation is shared with GroupingStringVariable, so both classes accept the
        /// same parameter forms.
        /// </summary>
        protected override string BuildDataColumnExpression()
        {
            // validate parameters
            GroupingStringVariable.ValidateParameters(this);

            if (VariableName == "Group By Is Selected")
            {
                var groupByColumn = SingleParameterStringParameterText;

                // For example, a parameter of 2 builds "[Group By(2)]", whose expression is ''
                // when that group level is empty.
                string groupByVariable = GetDataColumnExpression("[Group By({0})]", groupByColumn);

                // an empty string literal means that no group by is selected
                if (groupByVariable == "''")
                {
                    return "0";
                }
                else
                {
                    return "1";
                }
            }

            // An ends-with test is used, so the "Detail" names are matched too.
            bool isDiff = VariableNameEndsWith("Group ID Description Diff");

            if (isDiff || VariableNameEndsWith("Group ID Description Same"))
            {
                return GetDiffOrSameExpression(isDiff);
            }

            throw new VariableNotSupportedException(this);
        }

        #endregion - Public -

        #region - Private -
        private string GetDiffOrSameExpression(bool isDiff)
        {
            // Detail names use the unindexed forms. For example, "[Detail Group ID]" is used,
            // while a non-detail call with parameter 2 uses "[Group ID(2)]" and "[Group
            // Description(2)]".
            bool isDetailLine = VariableNameStartsWith("Detail");
            string groupVariablePrefix = isDetailLine ? "Detail " : string.Empty;
            string indexSuffix = isDetailLine ? string.Empty : "(" + SingleParameterStringParameterText + ")";
            string idName = StringFormatter.Format("[{0}Group ID{1}]", groupVariablePrefix, indexSuffix);
            string descriptionName = StringFormatter.Format("[{0}Group Description{1}]", groupVariablePrefix, indexSuffix);

            GroupingStringVariable groupIdVariable = _utility.GroupingStringVariable(idName);
            GroupingStringVariable groupDescriptionVariable = _utility.GroupingStringVariable(descriptionName);
            if (groupIdVariable == null || groupDescriptionVariable == null)
            {
                // When either grouping variable is not found, the result is 0 for both Diff and
                // Same.
                return "0";
            }

            object idEquivalentFormula = groupIdVariable.ParsedFormulaWithinTWF();
            object descriptionEquivalentFormula = groupDescriptionVariable.ParsedFormulaWithinTWF();
            var columnID = groupIdVariable.DataColumnExpression;
            var columnDesc = groupDescriptionVariable.DataColumnExpression;

            // if the column names exist, compare
            if (columnID.Length > 0 && columnDesc.Length > 0)
            {
                return GetDiffOrSameExpression(columnID, columnDesc, isDiff);
            }

            // When at least one expression is empty, the values are treated as equal only if both
            // formulas are exactly the same variable type with equal expressions. For
            // TranslateVariable, both must also be translate-terms formulas.
            if (GotSameTypeAndSameDCE(typeof(DateFunctionVariable), idEquivalentFormula, descriptionEquivalentFormula, columnID, columnDesc) ||
                (GotSameTypeAndSameDCE(typeof(TranslateVariable), idEquivalentFormula, descriptionEquivalentFormula, columnID, columnDesc) && TranslateVariable.IsTranslateTerms(idEquivalentFormula) && TranslateVariable.IsTranslateTerms(descriptionEquivalentFormula)))
            {
                return (isDiff ? "0" : "1");
            }

            return "0";
        }

        /// <summary>
        /// Decides at build time when the answer is certain; otherwise it returns a CASE expression
        /// that is evaluated for each row.
        /// </summary>
        private static string GetDiffOrSameExpression(string columnID, string columnDesc, bool isDiff)
        {
            // if the ID column is a string or the description column is the same as the ID column, the values are always the same
            if (StringOrdinal.StartsWith(columnID, "'") || StringOrdinal.EndsWith(columnID, "_KEY") || StringOrdinal.Contains(columnDesc, columnID))
            {
                return (isDiff ? "0" : "1");
            }

            // only simple id columns (or the assigned staff id list) compared with a null-safe description are supported
            bool isAssignedStaffIdList = StringOrdinal.EndsWith(columnID, ".assigned_staff_id_list end)");
            // Any combination of columns outside these shapes throws NotSupportedException.
            if (StringOrdinal.Contains(columnDesc, "convert(nvarchar(10)") || (!StringOrdinal.StartsWith(columnDesc, "coalesce(") && !StringOrdinal.StartsWith(columnDesc, "(case when isnull(")) || StringOrdinal.StartsWith(columnID, "coalesce(") || (!StringOrdinal.EndsWith(columnID, "_id") && !isAssignedStaffIdList))
            {
                throw new System.NotSupportedException();
            }

            // For the staff id list, an empty string counts as null; for other columns the plain
            // "is null" test is used.
            string columnNullExpression = isAssignedStaffIdList ? StringVariable.GetIsNullExpression(columnID) + " = ''" : columnID + " is null";
            // For example, with columnID c.client_id and columnDesc coalesce(c.name, ''), Diff
            // gives "(case when c.client_id is null or c.client_id = coalesce(c.name, '') then 0
            // else 1 end)". A null ID therefore counts as the same.
            return StringFormatter.Format("(case when {0} or {1} = {2} then {3} else {4} end)", columnNullExpression, columnID, columnDesc, (isDiff ? "0" : "1"), (isDiff ? "1" : "0"));
        }

        /// <summary>
        /// Compares exact runtime types, so subclasses of the given type do not match.
        /// </summary>
        private static bool GotSameTypeAndSameDCE(System.Type type, object twf_1, object twf_2, string dce_1, string dce_2)
        {
            return (dce_1 == dce_2 && twf_1.GetType() == type && twf_2.GetType() == type);
        }

        #endregion - Private -
    }
}
