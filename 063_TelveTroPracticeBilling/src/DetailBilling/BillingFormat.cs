using System;
using System.Globalization;

using TelveTro.Common;
using TelveTro.Common.Controls.SmartControls.UserControl;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.Practice.Billing.DetailBilling
{
	public static class BillingFormat
	{
        /// <summary>
        /// Formats the decimal to string.
        /// </summary>
        /// <param name="numberToFormat">The decimal to format.</param>
        /// <returns>The passed in decimal converted to the current culture's currency without a symbol.</returns>
        public static string FormatNumberToString(decimal numberToFormat)
        {
            return Formatter.FormatCurrencyWithoutSymbol(numberToFormat, Formatter.CurrentCulture, null);
        }

        /// <summary>
        /// Determines whether the absolute amount is greater than the absolute wip amount.
        /// </summary>
        /// <param name="amount">The amount.</param>
        /// <param name="wipAmount">The wip amount.</param>
        /// <returns>True if the adjusted string is greater than the wip string; False otherwise.</returns>
        public static bool IsGreater(string amount, string wipAmount)
        {
            bool result = false;
            if (!(string.IsNullOrEmpty(amount)) && !(string.IsNullOrEmpty(wipAmount)))
            {
                try
                {
                    // Amounts are parsed with the application's current culture, so decimal and
                    // group separators follow that culture.
                    CultureInfo langauge = Formatter.CurrentCulture;
                    decimal dAmount = Formatter.ParseDecimalCurrency(amount, langauge);
                    decimal dWip = Formatter.ParseDecimalCurrency(wipAmount, langauge);

                    // Account for negative numbers.
                    if (System.Math.Abs(dAmount) > System.Math.Abs(dWip))
                    {
                        result = true;
                    }
                }
                catch
                {
                    // Any parse failure returns false, so text that cannot be parsed never counts
                    // as greater.
                    return false;
                }
            }
            return result;
        }

        /// <summary>
        /// Determines if the calculated remaining amount is less than 0.
        /// </summary>
        /// <param name="dBillAmount">The amount that is to be billed.</param>
        /// <param name="dAdjustmentAmount">The adjustment amount.</param>
        /// <param name="dWipAmount">The WIP amount.</param>
        /// <returns>Whether or not the amount is less than 0.</returns>
        public static bool IsRemainingLessThanZero(decimal dBillAmount, decimal dAdjustmentAmount, decimal dWipAmount)
        {
            // The sign of the carryover decides the result; zero is not less than zero.
            if (Invoice.CalculateCarryover(dBillAmount, dAdjustmentAmount, dWipAmount) < 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Determines if the absolute amount of the remaining is greater than the WIP amount.
        /// </summary>
        /// <param name="billAmount">The amount that is to be billed.</param>
        /// <param name="adjustmentAmount">The adjustment amount.</param>
        /// <param name="wipAmount">The WIP amount.</param>
        /// <returns>Whether or not the absolute amount exceeds the WIP amount.</returns>
        public static bool IsRemainingGreaterThanActualWIP(string billAmount, string adjustmentAmount, string wipAmount)
        {
            bool result = false;
            // The bill amount is not checked here and must be non-null, since StringToDecimal
            // reads its Length; an empty bill counts as 0.
            if (!(string.IsNullOrEmpty(adjustmentAmount)) && !(string.IsNullOrEmpty(wipAmount)))
            {
                decimal dWip = StringToDecimal(wipAmount);
                decimal dRemainingWIP = Invoice.CalculateCarryover(StringToDecimal(billAmount), StringToDecimal(adjustmentAmount), dWip);

                // The remaining amount goes beyond the WIP amount on the same side of zero.
                if (((dWip < dRemainingWIP) && (dRemainingWIP > 0)) || (dWip > dRemainingWIP) && (dRemainingWIP < 0))
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Converts a string amount into a decimal.
        /// </summary>
        /// <param name="stringAmount">The amount string.</param>
        /// <returns>A decimal representation of the string.</returns>
        private static decimal StringToDecimal(string stringAmount)
        {
            decimal result = 0m;
            // An empty string becomes 0, but a null string throws on Length, and text that cannot
            // be parsed makes the parser throw.
            if (stringAmount.Length > 0)
            {
                result = Formatter.ParseDecimalCurrency(stringAmount, Formatter.CurrentCulture);
            }
            return result;
        }


        #region String Formatting Methods

        /// <summary>
		/// Formats the string as a decimal string.
		/// </summary>
		/// <param name="stringToFormat">The string to format.</param>
		/// <returns>The formatted string.</returns>
		public static string FormatToDecimalString(string stringToFormat)
		{
            // An empty input returns an empty string without being parsed; other text must parse
            // or the parser throws.
            if (string.IsNullOrEmpty(stringToFormat))
            {
                return string.Empty;
            }
			CultureInfo language = Formatter.CurrentCulture;
            decimal stringDecimal = Formatter.ParseDecimalCurrency(stringToFormat, language);
			return Formatter.FormatCurrencyWithoutSymbol(stringDecimal, language, null);
		}

        /// <summary>
        /// Verifies the adjusted amount.
        /// </summary>
        /// <param name="billAmount">The bill amount.</param>
        /// <param name="adjustedAmount">The adjusted amount.</param>
        /// <param name="wipAmount">The wip amount text.</param>
        /// <param name="language">The language.</param>
        /// <returns>The error string text.</returns>
        public static string ValidateAdjustedAmount(string billAmount, string adjustedAmount, string wipAmount, CultureInfo language)
        {

            decimal dBill = StringToDecimal(billAmount);
            decimal dAdjusted = StringToDecimal(adjustedAmount);
            CultureInfo cultureInfo = Formatter.CurrentCulture;
            // The WIP is parsed directly, not through StringToDecimal, so an empty WIP string is
            // not turned into 0 here.
            decimal dWip = Formatter.ParseDecimalCurrency(wipAmount, cultureInfo);
            // Two cultures go to the validation: the language argument is passed along as given,
            // and parsing used the current culture.
            return Invoice.ValidateAdjustedAmount(dBill, dAdjusted, dWip, language, cultureInfo);
        }
        
        #endregion
	}
}
