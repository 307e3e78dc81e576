/*
 * Overrides only the three entry-not-available texts for invoice lookups. Every other
 * OnTheFlyStrings member keeps what the base class gives it.
 */
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;

namespace TelveTro.Practice.Controls
{
    public class InvoiceOnTheFlyStrings : OnTheFlyStrings
    {
        public InvoiceOnTheFlyStrings()
        {
            EntryNotAvailablePromptText = () => ControlStrings.InvoiceSearchTextBox_EntryNotAvailablePromptText.Format();

            // The bolded entry goes in first and the HTML line break second.
            EntryNotAvailableToolTipText = (text) => ControlStrings.InvoiceSearchTextBox_EntryNotAvailableToolTipText.Format(
               text.Bold(), HtmlEffects.NewLine());

            EntryNotAvailableToolTipTitleText = () => ControlStrings.InvoiceOnTheFlyStrings_EntryNotAvailablePromptTitleText;
        }
    }
}
