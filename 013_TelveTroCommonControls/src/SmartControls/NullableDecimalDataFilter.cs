/*
 * Converts values between an editor and its bound owner as decimal text. Empty input becomes null,
 * an empty string or a default depending on AllowDBNull, DefaultValue and the direction; other
 * input is parsed to a decimal, falling back to zero. The result is written either as a plain
 * invariant number for editing and storage, or, for display, as a number, percentage or currency
 * string shaped by the ImpliedDecimal, UseSymbols and DecimalDigits properties.
 */
using System;
using Infragistics.Win;
using System.Globalization;
using Infragistics.Win.UltraWinGrid;
using System.ComponentModel;

namespace TelveTro.Common.Controls.SmartControls
{
    /// <summary>
    /// Sets the EditorDataFilter on the ValueList.
    /// </summary>
    public class NullableDecimalDataFilter : IEditorDataFilter
    {
        [Browsable(false)]
        [DefaultValue(default(TelveTro.Common.ImpliedDecimalType))]
        public TelveTro.Common.ImpliedDecimalType ImpliedDecimal { get; set; }

        [Browsable(false)]
        [DefaultValue(false)]
        public bool UseSymbols { get; set; }

        /// <summary>
        /// The value used to replace a <c>null</c> or empty string value.
        /// </summary>
        /// <remarks>
        /// If <see cref="AllowDBNull"/> is set to <c>true</c> and <see cref="DefaultValue"/> is <c>null</c> or 
        /// an empty string, then null or empty strings will remain unchanged.
        /// </remarks>
        [Browsable(false)]
        [DefaultValue((string)null)]
        public string DefaultValue { get; set; }

        [DefaultValue(false)]
        [Browsable(false)]
        public bool UsedInsideGrid { get; set; }

        [Browsable(false)]
        [DefaultValue(false)]
        public bool IsMaskedColumn { get; set; }

        private int _decimalDigits = 2;
        [DefaultValue(2)]
        [Browsable(false)]
        public int DecimalDigits { get { return _decimalDigits; } set { _decimalDigits = value; } }

        /// <summary>
        /// Value indicating whether the column using this data filter allows for database nulls.
        /// </summary>
        [DefaultValue(false)]
        [Browsable(false)]
        public bool AllowDBNull { get; set; }

        /// <summary>
        /// Infragistics calls this for each conversion direction; setting Handled makes the editor
        /// use the returned value in place of its own conversion.
        /// </summary>
        public object Convert(EditorDataFilterConvertArgs conversionArgs)
        {
            // A null value is passed straight back without marking the conversion handled.
            if (conversionArgs.Value == null)
                return null;

            conversionArgs.Handled = true;

            string inputText = conversionArgs.Value.ToString();

            // Empty text bound for the owner becomes null when nulls are allowed, otherwise
            // DefaultValue, or "0.00" when DefaultValue is null too.
            if (conversionArgs.Direction == ConversionDirection.EditorToOwner && String.IsNullOrEmpty(inputText))
                return AllowDBNull ? null : (DefaultValue ?? "0.00");
            else if (conversionArgs.Direction == ConversionDirection.DisplayToEditor)
            {
                if (inputText.Length == 0)
                    return AllowDBNull ? null : (DefaultValue ?? "0.00");
                // Non-empty display text goes to the editor as it is, with no parsing or
                // reformatting.
                return conversionArgs.Value.ToString();
            }
            else if (conversionArgs.Direction == ConversionDirection.OwnerToEditor ||
                conversionArgs.Direction == ConversionDirection.EditorToDisplay)
            {
                // Empty text stays empty only when nulls are allowed; otherwise it falls through
                // and parses to zero.
                if (String.IsNullOrEmpty(inputText) && AllowDBNull)
                    return inputText;
            }

            // Stays zero when the text cannot be parsed, so bad input shows as a zero amount.
            decimal output = 0;

            if (conversionArgs.Value is decimal)
                output = (decimal)conversionArgs.Value;
            else
            {
                string parseText = SmartCalculatorDropDown.ParseUserInputIntoString(inputText, ImpliedDecimal, DecimalDigits);
                try
                {
                    var maybeOutput = this.ParseDecimal(parseText);
                    if (maybeOutput != null)
                        output = (decimal)maybeOutput;
                }
                catch (ArgumentNullException)
                {
                }
                catch (OverflowException)
                {
                }
            }

            string returnValue;

            if (conversionArgs.Direction == ConversionDirection.EditorToOwner ||
                conversionArgs.Direction == ConversionDirection.DisplayToEditor ||
                conversionArgs.Direction == ConversionDirection.OwnerToEditor)
            {
                // Invariant culture keeps a period as the separator; a period is appended when
                // none is present, so a parsed 5 becomes "5." whenever DecimalDigits is above
                // zero.
                returnValue = output.ToString(CultureInfo.InvariantCulture);

                if (!returnValue.Contains(".") && DecimalDigits > 0)
                    returnValue = returnValue + ".";
            }
            else
            {
                // Context is cast to a grid cell here, so masked columns need a cell context; a
                // cell whose fore color differs from the override color shows asterisks in place
                // of the value.
                if (conversionArgs.Direction == ConversionDirection.EditorToDisplay && IsMaskedColumn &&
                    ((UltraGridCell)conversionArgs.Context).Appearance.ForeColor != OverrideConstants.OverrideTextColor)
                {
                    returnValue = "*****";
                    return returnValue;
                }

                // A new culture that ignores user overrides gives a writable NumberFormatInfo, so
                // the pattern changes below alter no shared culture.
                NumberFormatInfo info = new CultureInfo("en-US", false).NumberFormat;

                if (ImpliedDecimal == TelveTro.Common.ImpliedDecimalType.Float)
                {
                    // Pattern 1 puts a leading minus: -1234.5 with two digits gives "-1,234.50".
                    info.NumberNegativePattern = 1;
                    info.NumberDecimalDigits = _decimalDigits;

                    returnValue = output.ToString("n", info);
                }
                else if (ImpliedDecimal == TelveTro.Common.ImpliedDecimalType.Percentage || ImpliedDecimal == TelveTro.Common.ImpliedDecimalType.BasisPoints)
                {
                    info.PercentSymbol = (UseSymbols) ? "%" : "";
                    info.PercentNegativePattern = 1;
                    info.PercentPositivePattern = 1;
                    info.PercentDecimalDigits = _decimalDigits;

                    // The "p" format multiplies by 100, so dividing first shows the stored number
                    // itself: 12.5 gives "12.50%" with symbols or "12.50" without.
                    returnValue = (output / 100.0M).ToString("p", info);
                }
                else
                {
                    info.CurrencySymbol = (UseSymbols) ? "$" : string.Empty;
                    // Pattern 1 places the minus before the symbol: -1234.5 gives "-$1,234.50", or
                    // "-1,234.50" without symbols.
                    info.CurrencyNegativePattern = 1;
                    info.CurrencyDecimalDigits = _decimalDigits;

                    returnValue = output.ToString("c", info);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Returns null in place of throwing; NumberStyles.Any accepts group separators, exponents
        /// and parentheses, so "(5)" parses to -5.
        /// </summary>
        public decimal? ParseDecimal(string parseText)
        {
            return decimal.TryParse(parseText, NumberStyles.Any, CultureInfo.InvariantCulture, out decimal output) ? (decimal?) output : null;
        }
    }
}
