/*
 * Returns a localized description for one row of a filter lookup table, chosen by table name and
 * key. Base types come from resources, except custom field filters whose default text is
 * reformatted; range types come from resources; filter types come from enum descriptions; any
 * other table yields null.
 */
using System.Globalization;
using System.Resources;
using TelveTro.Common;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
    /// <summary>
    /// Helper class for obtaining an individual Filter_Base_Type, Filter_Range_Type, or Filter_Type description.
    /// </summary>
    public static class FilterTranslationHelper
    {
        public static string GetDescription(CultureInfo language, string tableName, int key, string defaultDescription)
        {
            if (tableName != "Filter_Base_Type")
            {
                if (tableName != "Filter_Range_Type")
                {
                    // A key not defined in FilterType also yields null.
                    if (tableName == "Filter_Type" && System.Enum.IsDefined(typeof(FilterType), key))
                    {
                        return EnumerationExtensions.GetBaseEnumDescription(language, (System.Enum)System.Enum.ToObject(typeof(FilterType), key));
                    }

                    return null;
                }

                return FilterResourceManagers.FilterRangeTypeResourceManager.GetString(key.ToString(CultureInfo.InvariantCulture), language);
            }
            // Keys above 99999999 are custom field filters, and defaultDescription must then be
            // non-null. If neither custom suffix is found, the key falls through to the resource
            // lookup.
            if (key > 99999999)
            {
                int index = defaultDescription.LastIndexOf(" (custom on ", System.StringComparison.OrdinalIgnoreCase);
                if (index >= 0)
                {
                    // Example: "Amount (custom on Billing)" loses its final character to give
                    // "Amount (custom on Billing", then the marker at index 6 to give
                    // "AmountBilling"; the category is "Billing" and the left part "Amount".
                    string left = defaultDescription.Remove(defaultDescription.Length - 1).Remove(index, " (custom on ".Length);
                    string categoryName = left.Substring(index);
                    left = left.Remove(index);
                    return StringFormatter.Format(PracticeSchemaStrings.FilterTranslationHelper_CustomFieldFilterString_CustomOnCategory(language), new string[2]
                    {
            left,
            categoryName
                    });
                }

                index = defaultDescription.LastIndexOf(" (custom)", System.StringComparison.OrdinalIgnoreCase);
                if (index >= 0)
                {
                    // For example, "Amount (custom)" becomes "Amount".
                    string left = defaultDescription.Remove(index, " (custom)".Length);
                    return StringFormatter.Format(PracticeSchemaStrings.FilterTranslationHelper_CustomFieldFilterString_Custom(language), new string[1]
                    {
            left
                    });
                }
            }

            return FilterResourceManagers.FilterBaseTypeResourceManager.GetString(key.ToString(CultureInfo.InvariantCulture), language);
        }
    }
}
