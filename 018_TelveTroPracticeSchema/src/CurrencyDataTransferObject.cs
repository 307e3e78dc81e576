/*
 * Carries a decimal amount that formats as currency, with or without the symbol.
 */
using System;
using TelveTro.Common;

namespace TelveTro.PracticeSchema
{
    [Serializable]
    public class CurrencyDataTransferObject : IFormattable
    {
        public bool ShowSymbol { get; set; }
        public decimal Value { get; set; }

        /// <summary>
        /// New instances show the symbol unless ShowSymbol is cleared.
        /// </summary>
        public CurrencyDataTransferObject() {
            ShowSymbol = true;
        }

        /// <summary>
        /// The format string is ignored; only ShowSymbol and the provider decide the output.
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider) {
            return !ShowSymbol ? Formatter.FormatCurrencyWithoutSymbol(Value, formatProvider) : Formatter.FormatCurrency(Value, formatProvider);
        }
    }
}
