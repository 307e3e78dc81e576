using System;
using System.Globalization;
using System.Windows.Forms;

namespace TelveTro.Practice.Reports
{
    using StringFormatter = TelveTro.Common.StringFormatter;

    /// <summary>
    /// Summary description for CurrentCulture.
    /// </summary>
    public static class CurrentCulture
    {
        #region Methods

        public static void ResetOutputFormatManager()
        {
            TelveTro.PracticeSchema.Reports.Variables.Data.OutputFormatManager.Reset();
        }

        public static string GetReportTitle(string reportDescription, DateTime reportDate)
        {
            // The date part drops the year, so reports run on the same day and month in different
            // years get the same title.
            return StringFormatter.Format("{0} - {1}"
                                         , reportDescription
                                         , TelveTro.PracticeSchema.Reports.Variables.PracticeFormulaEngine.FormatToStringStatic(reportDate, TelveTro.PracticeSchema.Reports.Variables.DataEnumerations.OutputFormatDate.RegionalLongMonthNameDay, TelveTro.Common.Formatter.CurrentCulture));
        }

        public static string FormatWithARMask(string outputFormat, object outputValue)
        {
            // The mask becomes part of a composite format, so a mask containing braces breaks the
            // format string; for example "0.00" becomes "{0:0.00}".
            return Format("{0:" + outputFormat + "}", outputValue);
        }

        /// <summary>
        /// Overloaded. Replaces the format item(s) in a specified string with the string representation of a specified object.
        /// </summary>
        /// <param name="format">A format specification string.</param>
        /// <param name="args">An object to format.</param>
        /// <returns>A System.String containing the formatted string value.</returns>
        public static string Format(string format, params object[] args)
        {
            return String.Format(TelveTro.Common.Formatter.CurrentCulture, format, args);
        }

        public static DateTime ToDateTime(object value)
        {
            return Convert.ToDateTime(value, TelveTro.Common.Formatter.CurrentCulture);
        }

        public static string ToString(decimal value)
        {
            return value.ToString(TelveTro.Common.Formatter.CurrentCulture);
        }


        public static decimal ParseDecimal(string textValue)
        {
            return (decimal)TelveTro.Common.Formatter.ParseDecimal(textValue, TelveTro.Common.Formatter.CurrentCulture);
        }

        public static bool TryParseDecimal(string textValue, out decimal result)
        {
            // Result is zero whenever false is returned, including when the text parses but yields
            // no value.
            result = 0.0M;
            decimal? value;
            if (TelveTro.Common.Formatter.TryParseDecimal(textValue, TelveTro.Common.Formatter.CurrentCulture, out value))
            {
                if (value != null)
                {
                    result = (decimal)value;
                    return true;
                }
            }
            return false;
        }

        public static bool TryParseDateTime(string textValue, out DateTime result)
        {
            return DateTime.TryParse(textValue, TelveTro.Common.Formatter.CurrentCulture, DateTimeStyles.None, out result);
        }
        #region Private/Internal

        internal static int Compare(string left, string right)
        {
            // Comparison is case-sensitive and follows the current culture's sort rules, not the
            // ordinal order.
            return string.Compare(left, right, false, TelveTro.Common.Formatter.CurrentCulture);
        }

        /// <summary>
        /// Converts the specified value to a currency string, using the Current Culture for formatting.
        /// </summary>
        internal static string ToCurrencyString(decimal value)
        {
            return TelveTro.Common.Formatter.FormatCurrency(value, TelveTro.Common.Formatter.CurrentCulture);
        }

        /// <summary>
        /// Converts the specified value to a percent string, using the Current Culture for formatting.
        /// </summary>
        internal static string ToPercentString(float value)
        {
            // The float is converted to decimal and shown with zero decimal places.
            return TelveTro.Common.Formatter.FormatPercent(Convert.ToDecimal(value), TelveTro.Common.Formatter.CurrentCulture, 0);
        }

        /// <summary>
        /// Returns a string representation of the specified date time value.
        /// </summary>
        internal static string ToString(DateTime value, TelveTro.PracticeSchema.Reports.Variables.DataEnumerations.OutputFormatDate outputFormatDate)
        {
            return TelveTro.PracticeSchema.Reports.Variables.PracticeFormulaEngine.FormatToStringStatic(value, outputFormatDate, TelveTro.Common.Formatter.CurrentCulture);
        }
        #endregion Private/Internal
        #endregion Methods
    }
}
