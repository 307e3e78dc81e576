/*
 * Pairs a sort field with a sort direction. Two static helpers detect a one-character marker at
 * the start of sort-formula text and strip it: "~" for descending and "$" for aggregate.
 */
using TelveTro.Common;
using TelveTro.PracticeSchema.Reports.Variables.DataEnumerations;

namespace TelveTro.PracticeSchema.Reports.Variables.Data
{
    public class ReportSortBy
    {
        public const string AggregatePrefix = "$";

        internal ReportSortBy(string sortField, SortDirection sortDirection)
        {
            _sortField = sortField;
            _sortDirection = sortDirection;
        }

        internal string SortField => _sortField;

        internal SortDirection Direction => _sortDirection;

        /// <summary>
        /// The text is changed through ref only when it matches. For example, "~Name" becomes
        /// "Name" and the method returns true. Only one character is removed, so "~~Name" leaves
        /// "~Name".
        /// </summary>
        internal static bool IsDescendingSort(ref string sortFormulaText)
        {
            if (StringOrdinal.StartsWith(sortFormulaText, "~"))
            {
                sortFormulaText = sortFormulaText.Substring(1);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Works the same way with "$". For "$~Total", this must run before IsDescendingSort,
        /// because each helper checks only the first character.
        /// </summary>
        public static bool IsAggregateSort(ref string sortFormulaText)
        {
            if (StringOrdinal.StartsWith(sortFormulaText, AggregatePrefix))
            {
                sortFormulaText = sortFormulaText.Substring(1);
                return true;
            }
            return false;
        }


        private readonly string _sortField;
        private readonly SortDirection _sortDirection;
    }
}
