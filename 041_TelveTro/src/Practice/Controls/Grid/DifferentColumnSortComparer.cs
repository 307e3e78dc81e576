using System;
using System.Collections;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Controls.Grid
{
    /// <summary>
    /// A generic comparer to be used to sort rows by a column that isn't the header column.
    /// This is needed if the data held in the column "underneath" isn't a primitive datatype.
    /// </summary>
    /// <typeparam name="T">Must implement <see cref="IComparable"/>.</typeparam>
    public class DifferentColumnSortComparer<T> : IComparer where T : IComparable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DifferentColumnSortComparer{T}"/> class.
        /// </summary>
        /// <param name="sortCellKey">The column to sort instead of sorting by the header.</param>
        public DifferentColumnSortComparer(string sortCellKey)
                : this(sortCellKey, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DifferentColumnSortComparer{T}"/> class.
        /// </summary>
        /// <param name="isGroupByComparer">true if the comparer is being used by <see cref="UltraGridGroupByRow"/>.  otherwise, false.</param>
        /// <param name="sortCellKey">The column to sort instead of sorting by the header.</param>
        public DifferentColumnSortComparer(string sortCellKey, bool isGroupByComparer)
        {
            SortCellKey = sortCellKey;
            _isGroupByComparer = isGroupByComparer;
        }

        /// <summary>
        /// This flag decides how Compare casts its arguments. A comparer built for cells that is
        /// given group-by rows, or the reverse, throws an InvalidCastException.
        /// </summary>
        private readonly bool _isGroupByComparer;

        /// <summary>
        /// The key of the column to sort by instead of sorting by the header.
        /// </summary>
        private string SortCellKey { get; set; }

        /// <summary>
        /// Compares 2 objects, either of type <see cref="UltraGridCell"/> or <see cref="UltraGridGroupByRow"/> to know how to compare each (they are slightly different) and returns a
        /// value for the result of the comparison.
        /// </summary>
        /// <param name="x">Cell or GroupByRow</param>
        /// <param name="y">Cell or GroupByRow</param>
        /// <returns>
        /// Less than zero indicates x is less than y. Zero indicates x equals y. Greater than zero indicates x is greater than y.
        /// </returns>
        public int Compare(object x, object y)
        {
            object xCellValue;
            object yCellValue;
            if (_isGroupByComparer)
            {
                var xGroupByRow = (UltraGridGroupByRow)x;
                var yGroupByRow = (UltraGridGroupByRow)y;

                // Cannot accidentally go into groupByRows with zero rows
                if (xGroupByRow.Rows.Count == 0 || yGroupByRow.Rows.Count == 0)
                {
                    // An empty group has no first row to read, so it is treated as equal to any
                    // other group and keeps its place.
                    return 0;
                }

                // Each group is ranked by its first row's value in the sort column. This assumes
                // every row in a group holds the same value there.
                xCellValue = xGroupByRow.Rows[0].Cells[SortCellKey].Value;
                yCellValue = yGroupByRow.Rows[0].Cells[SortCellKey].Value;
            }
            else
            {
                // The header cell's own value is ignored; the sibling cell in the same row under
                // SortCellKey is used instead.
                xCellValue = ((UltraGridCell)x).Row.Cells[SortCellKey].Value;
                yCellValue = ((UltraGridCell)y).Row.Cells[SortCellKey].Value;
            }

            // DBNull below can be used for reports that might return null values in certain cells
            if (Equals(xCellValue, DBNull.Value) || xCellValue == null) 
            {
                return Equals(yCellValue, DBNull.Value) || yCellValue == null ? 0 : -1;
            }

            // Both values must be of type T or this cast throws. A hidden column holding mixed
            // types cannot be sorted.
            return Equals(yCellValue, DBNull.Value) || yCellValue == null ? 1 : ((T)xCellValue).CompareTo((T)yCellValue);
        }
    }
}
