using TelveTro.Practice.Controls.DataFilters;
using Infragistics.Win;

namespace TelveTro.Practice.Presentation.DataFilters {
    /// <summary>
    /// UI updates the staff accruable month to be more human friendly.
    /// </summary>
    public class AccruableMonthDataFilter : IEditorDataFilter {
        /// <summary>
        /// Converts staff accruable month int into a string.
        /// </summary>
        /// <param name="conversionArgs">The <see cref="EditorDataFilterConvertArgs"></see> instance containing the event data.</param>
        /// <returns>A userinterface friendly string representation of an user accruable month or blank of that month is not a valid month</returns>
        public object Convert(EditorDataFilterConvertArgs conversionArgs) {
            // int.MaxValue is the stored value for "no month" and shows as blank; any other value
            // is returned unchanged for display.
            if(conversionArgs.Direction == ConversionDirection.EditorToDisplay) {
                conversionArgs.Handled = true;
                if(conversionArgs.Value != null && conversionArgs.Value.Equals(int.MaxValue)) {
                    return string.Empty;
                }
            }
            else if(conversionArgs.Direction == ConversionDirection.DisplayToEditor) {
                conversionArgs.Handled = true;
                // Clearing the cell maps back to int.MaxValue so blank round-trips; non-empty text
                // passes through unchanged.
                if(conversionArgs.Value is string && string.IsNullOrEmpty((string)conversionArgs.Value)) {
                    return int.MaxValue;
                }
            }
            return conversionArgs.Value;
        }
    }
}
