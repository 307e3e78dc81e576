/*
 * Sorts grid cells, group-by rows or raw values by their decimal content, treating a hidden cell
 * as empty so its value cannot affect the order. Any value that is not a boxed decimal counts as
 * empty, and empty sorts before every decimal.
 */
using System;
using System.Collections;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
    /// <summary>
    /// A custom comparer for use when sorting data grids that have
    /// hidden columns to hide the fact that there are values in them.
    /// </summary>
    public class VisibleDataOnlySortComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            var lhsCell = x as UltraGridCell;
            var rhsCell = y as UltraGridCell;

            if (lhsCell != null && rhsCell != null)
            {
                // A hidden cell is compared as DBNull, which is not a decimal, so it ranks like an
                // empty value.
                return CompareToValues(lhsCell.Hidden ? DBNull.Value : lhsCell.Value,
                                       rhsCell.Hidden ? DBNull.Value : rhsCell.Value);
            }

            var lhsRow = x as UltraGridGroupByRow;
            var rhsRow = y as UltraGridGroupByRow;

            if (lhsRow != null && rhsRow != null)
            {
                return CompareToValues(lhsRow.Value, rhsRow.Value);
            }

            return CompareToValues(x, y);
        }

        private static int CompareToValues(object x, object y)
        {
            // Only a boxed decimal converts here; a boxed int, a string or DBNull becomes null.
            decimal? lhs = x as decimal?;
            decimal? rhs = y as decimal?;


            if (!lhs.HasValue)
            {
                // Example: empty against 5 gives -1 and empty against empty gives 0, so empties
                // group first in ascending order.
                return rhs.HasValue ? -1 : 0;
            }
            if (!rhs.HasValue)
            {
                return 1;
            }
            return lhs.Value.CompareTo(rhs.Value);
        }
    }
}
