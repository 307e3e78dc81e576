/*
 * Turns the raw "Yes", "No" and "Partial" strings from the bound data into the localized grid text
 * for the review tab's approved/posted column. It does this only when converting a value for
 * display. Any other value, and any conversion in the other direction, is returned unchanged.
 */
using Infragistics.Win;

namespace TelveTro.Practice.Presentation.ReceiptEntry
{
    internal class ReceiptEntryApprovedPostedConversionFilter : IEditorDataFilter
    {
        #region IEditorDataFilter Members

        public object Convert(EditorDataFilterConvertArgs conversionArgs)
        {
            // Only values on their way into the editor are translated, so the localized text is
            // never written back to the data.
            if (conversionArgs.Direction == ConversionDirection.OwnerToEditor)
            {
                var valStr = conversionArgs.Value as string;
                if (valStr != null)
                {
                    switch (valStr)
                    {
                        case "Yes":
                            {
                                // Setting Handled marks this conversion as done by the filter, so
                                // the returned text is what the editor shows.
                                conversionArgs.Handled = true;
                                return ReceiptEntryStrings.ReceiptEntry_ReviewTab_YesApprovedPostedGridValue;
                            }
                        case "No":
                            {
                                conversionArgs.Handled = true;
                                return ReceiptEntryStrings.ReceiptEntry_ReviewTab_NoApprovedPostedGridValue;
                            }
                        case "Partial":
                            {
                                conversionArgs.Handled = true;
                                return ReceiptEntryStrings.ReceiptEntry_ReviewTab_PartialApprovedPostedGridValue;
                            }
                    }
                }
            }
            // Null, non-string and unmatched values come out here, and Handled keeps whatever
            // value it already had.
            return conversionArgs.Value;
        }

        #endregion
    }
}
