using System;
using System.Globalization;
using TelveTro.Common;
using TelveTro.Practice.Resources;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Controls.Grid
{
    /// <summary>
    /// A summary calculator used to add columns that contain a string, such as currency, numeric, or percent.
    /// </summary>
    public class StringSummaryCalculator : ICustomSummaryCalculator
    {
        private readonly int _decimalDigits;

        /// <summary>
        /// Initializes a new instance of the <see cref="StringSummaryCalculator"/> class.
        /// </summary>
        /// <param name="decimalDigits">The number of decimal places used to format the total.</param>
        public StringSummaryCalculator(int decimalDigits = 0)
        {
            _decimalDigits = decimalDigits;
        }

        /// <summary>
        /// This state belongs to each instance and is reset in BeginCustomSummary, so one instance
        /// should not serve two summaries that are calculated at the same time.
        /// </summary>
        private decimal _sumTotal;
        private bool _overflowedDecimal;

        /// <summary>
        ///     Invoked at the beginning of the summary calculation.
        /// </summary>
        /// <param name="summarySettings">
        ///     The settings for which the custom summary is being calculated and also whether to recalculate
        ///     the summary.
        /// </param>
        /// <param name="rows">
        ///     Collection of rows for which the summaries are being calculated
        /// </param>
        public void BeginCustomSummary(SummarySettings summarySettings, RowsCollection rows)
        {
            _sumTotal = 0;
            _overflowedDecimal = false;
        }

        /// <summary>
        ///     Invoked for each row being summarized. Use this method to take the summary operation into account.
        /// </summary>
        /// <param name="summarySettings">
        ///     The settings for which the custom summary is being calculated and also whether to recalculate
        ///     the summary.
        /// </param>
        /// <param name="row">
        ///     Row to use in calculations
        /// </param>
        public void AggregateCustomSummary(SummarySettings summarySettings, UltraGridRow row)
        {
            // Once the total has overflowed, the rest of the rows are skipped so the overflow
            // stays in place.
            if (_overflowedDecimal)
                return;

            // The cell's displayed text is parsed, not its value, so any formatting in that text,
            // apart from a percent or per mille sign, must be readable as currency in the current culture.
            var stringValue = Formatter.RemovePercentPerMilleSymbolAndGetMultiplier(
                Formatter.CurrentCulture.NumberFormat, row.Cells[summarySettings.SourceColumn].Text).Item1.Trim();

            decimal tempDecimal;
            // Text that cannot be parsed, such as an empty cell, is skipped silently and adds
            // nothing to the total. For example, "$1,200.50" and "$3.25" add up to 1203.75.
            if (decimal.TryParse(stringValue, NumberStyles.Currency, Formatter.CurrentCulture, out tempDecimal))
            {
                try
                {
                    // Decimal addition throws OverflowException instead of wrapping around, and
                    // that exception is what sets the flag.
                    _sumTotal += tempDecimal;
                }
                catch (OverflowException)
                {
                    //some totals are larger than a decimal can hold,
                    //so let's do the best we can and show no total at all.
                    _overflowedDecimal = true;
                }
            }
        }


        /// <summary>
        /// Invoked at the end of the summary calculation; returns the formatted total, or a minus sign if the total overflowed.
        /// </summary>
        public object EndCustomSummary(SummarySettings summarySettings, RowsCollection rows)
        {
            if (_overflowedDecimal)
            {
                // An overflowed total is shown as a minus sign rather than a number that is only
                // partly summed.
                return Strings.ScheduleEntryForm_minusSign;
            }

            //default to the decimal precision indicated in contruction
            return Formatter.FormatNumber(_sumTotal, Formatter.CurrentCulture, decimalDigits: _decimalDigits);
        }

    }
}
