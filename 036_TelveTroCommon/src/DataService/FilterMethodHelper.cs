/*
 * Translates between the FilterMethod enum and bracketed operator strings such as
 * [Operator:Range], and converts older method names to FilterMethod. Three lookup tables drive it:
 * enum to operator, operator to enum, and old name to enum. Converting operator or value text
 * throws ArgumentOutOfRangeException for unknown text, while ConvertFromOldMethodString falls back
 * to Single instead.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace TelveTro.Common.DataService
{
    public static class FilterMethodHelper
    {
        /// <summary>
        /// Every constant has the [Operator:...] form that IsValueAnOperator tests for.
        /// </summary>
        public const string SingleOperatorText = "[Operator:Single]";
        public const string IsOperatorText = "[Operator:Is]";
        public const string IsNotOperatorText = "[Operator:IsNot]";
        public const string GreaterThanOperatorText = "[Operator:GreaterThan]";
        public const string GreaterThanEqualsOperatorText = "[Operator:GreaterThanEquals]";
        public const string LessThanOperatorText = "[Operator:LessThan]";
        public const string LessThanEqualsOperatorText = "[Operator:LessThanEquals]";
        public const string IsBlankOperatorText = "[Operator:IsBlank]";
        public const string IsNotBlankOperatorText = "[Operator:IsNotBlank]";
        public const string IsSelectedOperatorText = "[Operator:IsSelected]";
        public const string IsNotSelectedOperatorText = "[Operator:IsNotSelected]";
        public const string RangeOperatorText = "[Operator:Range]";
        public const string SelectedOperatorText = "[Operator:Selected]";
        public const string SubfilterOperatorText = "[Operator:Subfilter]";
        public const string FilterOperatorText = "[Operator:Filter]";
        public const string FilterBeginsWithText = "[Operator:BeginsWith]";
        public const string FilterEndsWithText = "[Operator:EndsWith]";
        public const string FilterContainsText = "[Operator:Contains]";
        public const string FilterExactText = "[Operator:Exact]";

        /// <summary>
        /// Single maps to the Is operator text, not SingleOperatorText, so
        /// ConvertToOperator(Single) followed by ConvertFromOperator gives Is. FilterMethod.All has
        /// no entry here.
        /// </summary>
        private static readonly Dictionary<FilterMethod, string> FilterMethodToOperator = new Dictionary<FilterMethod, string>
        {
            { FilterMethod.Single, IsOperatorText },
            { FilterMethod.Is, IsOperatorText },
            { FilterMethod.IsNot, IsNotOperatorText },
            { FilterMethod.GreaterThan, GreaterThanOperatorText },
            { FilterMethod.GreaterThanEquals, GreaterThanEqualsOperatorText },
            { FilterMethod.LessThan, LessThanOperatorText },
            { FilterMethod.LessThanEquals, LessThanEqualsOperatorText },
            { FilterMethod.IsBlank, IsBlankOperatorText },
            { FilterMethod.IsNotBlank, IsNotBlankOperatorText },
            { FilterMethod.IsSelected, IsSelectedOperatorText },
            { FilterMethod.IsNotSelected, IsNotSelectedOperatorText },
            { FilterMethod.Range, RangeOperatorText },
            { FilterMethod.Selected, SelectedOperatorText },
            { FilterMethod.Subfilter, SubfilterOperatorText },
            { FilterMethod.Filter, FilterOperatorText },
            { FilterMethod.BeginsWith, FilterBeginsWithText },
            { FilterMethod.EndsWith, FilterEndsWithText },
            { FilterMethod.Contains, FilterContainsText },
            { FilterMethod.Exact, FilterExactText },
        };

        /// <summary>
        /// Keys are matched case-sensitively by the default string comparer, and every named range
        /// variant maps to Range.
        /// </summary>
        private static readonly Dictionary<string, FilterMethod> OldMethodStringToFilterMethod = new Dictionary<string, FilterMethod>
        {
            { "Single", FilterMethod.Single },
            { "Range", FilterMethod.Range },
            { "Selected", FilterMethod.Selected },
            { "All", FilterMethod.All },
            { "Filter", FilterMethod.Filter },
            { "Subfilter", FilterMethod.Subfilter },
            { "Date Range", FilterMethod.Range },
            { "ID Range", FilterMethod.Range },
            { "Name Range", FilterMethod.Range },
            { "Description Range", FilterMethod.Range },
            { "Industry Code Range", FilterMethod.Range },
            { "Priority Range", FilterMethod.Range },
            { "Date/Time Range", FilterMethod.Range },
            { "File As Range", FilterMethod.Range },
            { "Lost To Range", FilterMethod.Range },
            { "Period Begin Date Range", FilterMethod.Range },
            { "Period End Date Range", FilterMethod.Range },
            { "Reference Range", FilterMethod.Range },
            { "Transaction Date Range", FilterMethod.Range },
            { "Created Date Range", FilterMethod.Range },
            { "Last Edited Date Range", FilterMethod.Range },
            { "Creation Date Range", FilterMethod.Range },
        };

        /// <summary>
        /// SingleOperatorText appears only in this table, so it can be read back as Single but is
        /// never produced by ConvertToOperator.
        /// </summary>
        private static readonly Dictionary<string, FilterMethod> MethodOperatorToFilterMethod = new Dictionary<string, FilterMethod>
        {
            { SingleOperatorText, FilterMethod.Single },
            { IsOperatorText, FilterMethod.Is },
            { IsNotOperatorText, FilterMethod.IsNot },
            { GreaterThanOperatorText, FilterMethod.GreaterThan },
            { GreaterThanEqualsOperatorText, FilterMethod.GreaterThanEquals },
            { LessThanOperatorText, FilterMethod.LessThan },
            { LessThanEqualsOperatorText, FilterMethod.LessThanEquals },
            { IsBlankOperatorText, FilterMethod.IsBlank },
            { IsNotBlankOperatorText, FilterMethod.IsNotBlank },
            { IsSelectedOperatorText, FilterMethod.IsSelected },
            { IsNotSelectedOperatorText, FilterMethod.IsNotSelected },
            { RangeOperatorText, FilterMethod.Range },
            { SelectedOperatorText, FilterMethod.Selected },
            { SubfilterOperatorText, FilterMethod.Subfilter },
            { FilterOperatorText, FilterMethod.Filter },
            { FilterBeginsWithText, FilterMethod.BeginsWith },
            { FilterEndsWithText, FilterMethod.EndsWith },
            { FilterContainsText, FilterMethod.Contains },
            { FilterExactText, FilterMethod.Exact },
        };

        public static string ConvertToOperator(FilterMethod filterMethod)
        {
            string methodOperator;
            // Any method missing from the table, such as All, throws.
            if (FilterMethodToOperator.TryGetValue(filterMethod, out methodOperator))
                return methodOperator;
            throw new ArgumentOutOfRangeException("filterMethod", "value not supported.");
        }

        public static bool NeedsFromValue(string methodOperator)
        {
            // Unknown operator text throws in ConvertFromOperator before the check runs.
            FilterMethod filterMethod = ConvertFromOperator(methodOperator);
            return NeedsFromValue(filterMethod);
        }

        public static bool NeedsFromValue(FilterMethod filterMethod)
        {
            // Is, IsNot, the four comparisons and Range need a from value; Single and all other
            // methods return false.
            return filterMethod == FilterMethod.Is || filterMethod == FilterMethod.IsNot ||
                filterMethod == FilterMethod.GreaterThan || filterMethod == FilterMethod.GreaterThanEquals ||
                filterMethod == FilterMethod.LessThan || filterMethod == FilterMethod.LessThanEquals ||
                filterMethod == FilterMethod.Range;
        }

        public static bool IsValueAnOperator(string value)
        {
            if (String.IsNullOrEmpty(value)) return false;
            // Only the shape is checked, so [Operator:Unknown] returns true even though
            // ConvertFromOperator would reject it.
            return value.StartsWith("[Operator:", StringComparison.Ordinal) && value.EndsWith("]", StringComparison.Ordinal);
        }

        public static FilterMethod ConvertFromOldMethodString(string methodOperator)
        {
            FilterMethod filterMethod;
            // Old names are tried first, e.g. Date Range gives Range; then operator text is tried,
            // and any other text gives Single.
            if (OldMethodStringToFilterMethod.TryGetValue(methodOperator, out filterMethod))
                return filterMethod;
            try
            {
                return ConvertFromOperator(methodOperator);
            }
            catch (ArgumentOutOfRangeException)
            {
                return FilterMethod.Single;
            }
        }

        public static FilterMethod ConvertFromOperator(string methodOperator)
        {
            FilterMethod filterMethod;
            if (MethodOperatorToFilterMethod.TryGetValue(methodOperator, out filterMethod))
                return filterMethod;
            throw new ArgumentOutOfRangeException("methodOperator", "value not supported.");
        }

        public static FilterMethod ConvertFromValueOperator(object valueOperator)
        {
            string valueOperatorText;
            // Null and DBNull.Value both convert to an empty string, so either yields Single; any
            // other object is converted to text and must be a known operator.
            valueOperatorText = Convert.ToString(valueOperator, CultureInfo.InvariantCulture);
            if (valueOperator == null || String.IsNullOrEmpty(valueOperatorText))
                return FilterMethod.Single;
            return ConvertFromOperator(valueOperatorText);
        }
    }
}
