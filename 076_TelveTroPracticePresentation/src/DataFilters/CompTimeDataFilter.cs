using TelveTro.Common;
using TelveTro.Practice.Controls.DataFilters;
using Infragistics.Win;

namespace TelveTro.Practice.Presentation.DataFilters {
    /// <summary>
    /// Shows a stored month number as its month name in the current culture, for example 4 as
    /// "April".
    /// </summary>
    public class CompTimeDataFilter : IEditorDataFilter {
        /// <summary>
        /// Converts the DB comp time credit expiration month into a string
        /// of the format "April", or blank if the value is NOT a valid comp time credit expiration month.
        /// </summary>
        /// <param name="conversionArgs">The conversion args.</param>
        /// <returns>
        /// a user-friendly string representation of a comp time credit expiration month or blank if that month is not a valid month
        /// </returns>
        public object Convert(EditorDataFilterConvertArgs conversionArgs) {
            if (conversionArgs.Direction == ConversionDirection.EditorToDisplay) {
                conversionArgs.Handled = true;

                if (conversionArgs.Value != null && conversionArgs.Value != System.DBNull.Value) {
                    // The value must be an int from 1 to 13; GetMonthName throws on anything
                    // outside that range or on a non-int value.
                    return Formatter.CurrentCulture.DateTimeFormat.GetMonthName((int)conversionArgs.Value);
                }
            } else if (conversionArgs.Direction == ConversionDirection.DisplayToEditor) {
                conversionArgs.Handled = true;
                // Only int values are passed on; other display values, such as a month name, are
                // returned as they were.
                if (conversionArgs.Value is int) {
                    return (int)conversionArgs.Value;
                }
            }
            return conversionArgs.Value;
        }
    }
}
