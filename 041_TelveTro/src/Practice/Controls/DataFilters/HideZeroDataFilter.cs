namespace TelveTro.Practice.Controls.DataFilters {
    /// <summary>
    /// Usefull in grids where they want to bind a value like 1,000 but we don't want to see 0.
    /// An integer column that has a value of 0 will display as an empty cell.
    /// </summary>
    public class HideZeroDataFilter : Infragistics.Win.IEditorDataFilter {
        /// <summary> Convert values to empty cell if 0. </summary>
        public object Convert( Infragistics.Win.EditorDataFilterConvertArgs conversionArgs ) {
            // Only the display direction is altered, so the bound value stays 0 when edited and
            // saved.
            if ( conversionArgs.Direction == Infragistics.Win.ConversionDirection.EditorToDisplay ) {
                // A boxed value that is not an int, such as a decimal or DBNull, yields null here
                // and is passed through unchanged.
                var val = conversionArgs.Value as int?;
                if ( val.HasValue && val.Value == 0 ) {
                    conversionArgs.Handled = true;
                    conversionArgs.IsValid = true;
                    return string.Empty;
                }
            }

            return conversionArgs.Value;
        }
    }
}
