/*
 * Supplies billing-rate-type wording for an on-the-fly grid control without any glossary lookup,
 * so the labels come straight from ControlStrings resources. Only the two entries that take typed
 * text, plus the not-available prompt, go through StringFormatter.Format; the rest return the
 * resource string as it is.
 */
using TelveTro.Common;

namespace TelveTro.Practice.Controls
{
    public class BillingRateTypeOnTheFlyStrings: TelveTro.Common.Controls.Grid.OnTheFlyStrings
    {
        public BillingRateTypeOnTheFlyStrings()
        {
            DoYouWishToAddPromptText = text => StringFormatter
                .Format(ControlStrings.BillingRateTypeOnTheFlyStrings_DoYouWishToAddPromptText, text);
            EntryNotAvailableToolTipTitleText = () => ControlStrings.BillingRateTypeOnTheFlyStrings_EntryNotAvailablePromptTitleText;
            // The typed text is passed through HtmlEffects.Bold and followed by
            // HtmlEffects.NewLine.
            EntryNotAvailableToolTipText = text => StringFormatter
                .Format(ControlStrings.BillingRateTypeSearchTextBox_EntryNotAvailableToolTipText, HtmlEffects.Bold(text),HtmlEffects.NewLine());
            EntryNotAvailablePromptText = () => StringFormatter
                .Format(ControlStrings.BillingRateTypeSearchTextBox_EntryNotAvailablePromptText);
            AddMenuItemText = () => ControlStrings.BillingRateTypeOnTheFlyStrings_AddMenuItemText;
            EditMenuItemText = () => ControlStrings.BillingRateTypeOnTheFlyStrings_EditMenuItemText;
            DeleteMenuItemText = () => ControlStrings.BillingRateTypeOnTheFlyStrings_DeleteMenuItemText;
            FilterMenuItemText = () => ControlStrings.BillingRateTypeOnTheFlyStrings_FilterMenuItemText;
        }
    }
}
