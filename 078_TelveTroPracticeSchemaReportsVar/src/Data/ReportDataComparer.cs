namespace TelveTro.PracticeSchema.Reports.Variables.Data
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using Common;
    using Common.Reports.Formulas;
    
    /// <summary>
    /// This class provides support for sorting by multiple fields at once.
    /// </summary>
    internal class ReportDataComparer : IComparer<DataRow>
    {
        /// <summary>
        /// The list of column names to sort on, in priority order.
        /// </summary>
        private readonly ReportSortBy[] _sortBys;

        /// <summary>
        /// The instance of the <see cref="NaturalOrderComparer"/> to use.
        /// </summary>
        private readonly NaturalOrderComparer _naturalOrderComparer;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportDataComparer"/> class.
        /// </summary>
        /// <param name="sortBys">The columns to sort the data by and in which direction to sort them.</param>
        /// <param name="formatProvider">The format provider to use for the comparison.</param>
        internal ReportDataComparer(ReportSortBy[] sortBys, IFormatProvider formatProvider)
        {
            _sortBys = sortBys;
            // The format provider decides how the natural-order comparer reads numbers and text.
            _naturalOrderComparer = NaturalOrderComparer.GetInstance(formatProvider);
        }

        /// <summary>
        /// Performs a comparison of two objects of the same type and returns a value indicating
        /// whether one object is less than, equal to, or greater than the other.
        /// </summary>
        /// <param name="x">The first object to compare.</param>
        /// <param name="y">The second object to compare.</param>
        /// <returns>
        /// A signed integer that indicates the relative values of <paramref name="x" /> and <paramref name="y" />,
        /// as shown in the following table.Value Meaning Less than zero<paramref name="x" /> is less than <paramref name="y" />.Zero<paramref name="x" /> equals <paramref name="y" />. Greater than zero<paramref name="x" /> is greater than <paramref name="y" />.
        /// </returns>
        public int Compare(DataRow x, DataRow y)
        {
            if (x == null && y == null)
            {
                return 0;
            }

            if (x == null)
            {
                // A missing row sorts after every present row, while DBNull cells sort first; both
                // null rows tie.
                return 1;
            }

            if (y == null)
            {
                return -1;
            }

            return CompareRows(x, y);
        }
        
        /// <summary>
        /// Compares two rows to see which one is greater than the other.
        /// </summary>
        /// <param name="a">The first row to compare.</param>
        /// <param name="b">The second row to compare.</param>
        /// <returns>
        /// A signed integer that indicates the relative values of <paramref name="a" /> and <paramref name="b" />,
        /// as shown in the following table.Value Meaning Less than zero<paramref name="a" /> is less than <paramref name="b" />.Zero<paramref name="a" /> equals <paramref name="b" />. Greater than zero<paramref name="a" /> is greater than <paramref name="b" />.
        /// </returns>
        private int CompareRows(DataRow a, DataRow b)
        {
            for (int i = 0; i < _sortBys.Length; i++)
            {
                int result;
                if (_sortBys[i].Direction == DataEnumerations.SortDirection.Ascending)
                {
                    result = Compare(a, b, _sortBys[i].SortField);
                }
                else
                {
                    // Descending order swaps the rows rather than negating the result, which
                    // avoids overflow when a comparer returns int.MinValue.
                    result = Compare(b, a, _sortBys[i].SortField);
                }

                // The first field that differs decides the order; later fields only break ties.
                if (result != 0)
                {
                    return result;
                }
            }

            // Rows equal on every field, or an empty sort list, compare as equal.
            return 0;
        }

        /// <summary>
        /// Compares two values to see which one is greater than the other.
        /// </summary>
        /// <param name="a">The row with the first column value to compare.</param>
        /// <param name="b">The row with the second column value to compare.</param>
        /// <param name="sortField">The column name to sort on.</param>
        /// <returns>
        /// A signed integer that indicates the relative values of <paramref name="a" /> and <paramref name="b" />,
        /// as shown in the following table.Value Meaning Less than zero<paramref name="a" /> is less than <paramref name="b" />.Zero<paramref name="a" /> equals <paramref name="b" />. Greater than zero<paramref name="a" /> is greater than <paramref name="b" />.
        /// </returns>
        private int Compare(DataRow a, DataRow b, string sortField)
        {
            object aValue = a[sortField];
            object bValue = b[sortField];

            // Get rid of the formulaStatuses
            if (aValue is FormattedValue aFormattedValue)
            {
                // A formatted cell is compared by its wrapped value so its formula status has no
                // effect on ordering.
                aValue = aFormattedValue.Value;
            }

            if (bValue is FormattedValue bFormattedValue)
            {
                bValue = bFormattedValue.Value;
            }

            // Two null cells tie, so the next sort field decides.
            if (aValue == DBNull.Value && bValue == DBNull.Value)
            {
                return 0;
            }

            // The null check on aValue must come before aValue.GetType(), which is why the type of
            // bValue is read first here and aValue's after.
            Type bValueType = bValue.GetType();
            if (aValue == DBNull.Value)
            {
                // A null cell paired with empty text ties, so a blank string and DBNull are
                // interchangeable; any other value sorts after the null cell.
                if (bValueType == typeof(string) && ((string)bValue).Length == 0)
                {
                    return 0;
                }

                return -1;
            }

            Type aValueType = aValue.GetType();
            if (bValue == DBNull.Value)
            {
                // The mirror of the check above keeps the comparison antisymmetric: swapping the
                // rows flips the sign.
                if (aValueType == typeof(string) && ((string)aValue).Length == 0)
                {
                    return 0;
                }

                return 1;
            }

            if (aValueType != bValueType)
            {
                // Only a zero decimal is rewritten as an int 0 so the natural-order comparer sees
                // matching types; a non-zero decimal against an int is passed on unchanged.
                if (aValueType == typeof(int) && bValueType == typeof(decimal) && (decimal)bValue == 0)
                {
                    bValue = 0;
                }
                else if (bValueType == typeof(int) && aValueType == typeof(decimal) && (decimal)aValue == 0)
                {
                    aValue = 0;
                }
            }
            else if (aValueType == typeof(string))
            {
                string aStringValue = (string)aValue;
                string bStringValue = (string)bValue;
                // Empty text sorts before "0" so blank cells stay ahead of zero values in the same
                // text column.
                if (aStringValue.Length == 0 && bStringValue == "0")
                {
                    return -1;
                }

                if (bStringValue.Length == 0 && aStringValue == "0")
                {
                    return 1;
                }
            }

            // Text compares with embedded numbers by value, for example "Item 2" before "Item 10".
            return _naturalOrderComparer.Compare(aValue, bValue);
        }
    }
}
