/*
 * Grid helpers used by invoice-related grids. One is a custom summary that computes overall
 * realization as the sum of dividends divided by the sum of divisors. The other is a sort comparer
 * that orders rows by a date column and puts missing dates last.
 */
using System;
using System.Collections;
using TelveTro.Common;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;

namespace TelveTro.Practice.Infolets
{
	class PriorInvoicesRealizationSummaryCalculator : ICustomSummaryCalculator
	{
		/// <summary>
		/// Running totals; BeginCustomSummary resets them, so each summary pass starts from zero.
		/// </summary>
		private decimal _realizationDividend;
		private decimal _realizationDivisor;

        public void BeginCustomSummary(SummarySettings summarySettings, RowsCollection rows)
        {
            _realizationDividend = 0;
            _realizationDivisor = 0;
        }

        public void AggregateCustomSummary(SummarySettings summarySettings, UltraGridRow row)
        {
            // Each row must hold decimal values in both columns, or the unboxing cast fails.
            _realizationDividend += (decimal)row.Cells["realization_dividend"].Value;
            _realizationDivisor += (decimal)row.Cells["realization_divisor"].Value;

        }

        public object EndCustomSummary(SummarySettings summarySettings, RowsCollection rows)
        {
            // Example: dividends 90 + 45 = 135 and divisors 100 + 50 = 150 give 0.9, which is
            // formatted to 2 decimals. When the divisor total is 0, the result is the decimal 0
            // instead of a formatted string.
            return _realizationDivisor == 0
                       ? (decimal)0
                       : Formatter.FormatPercentWithoutSymbol(_realizationDividend / _realizationDivisor, Formatter.CurrentCulture, 2);
        }
    }

	/// <summary>
	/// A sort comparer that pushes nulls to the end of the list
	/// </summary>
	class NullableDateSortComparer : IComparer
	{
		private readonly string _columnName;
		public NullableDateSortComparer( 
			[NotNull] string columnToSort)
		{
			_columnName = columnToSort;
		}

		public int Compare(object x, object y)
		{
			// The date is read from the named column of the cell's row, not from the cell itself.
			// Any value that is not a DateTime is treated as null.
			var xTyped = ((UltraGridCell)x).Row.Cells[_columnName].Value as DateTime?;
			var yTyped = ((UltraGridCell)y).Row.Cells[_columnName].Value as DateTime?;
			// Example: x dated and y null returns -1, so x sorts first; y dated and x null returns
			// 1; both null returns 0.
			if( xTyped != null && yTyped != null )
			{
				return xTyped.Value.CompareTo( yTyped.Value );
			}
			else if( xTyped != null )
			{
				return -1;
			}
			else if( yTyped != null )
			{
				return 1;
			}
			return 0;
		}
	}
}
