/*
 * Gives tax area wording for the on-the-fly grid text: the tooltip title and the four menu items
 * return resource strings unchanged, while the add prompt and the other two not-available texts go
 * through StringFormatter.Format.
 */
using TelveTro.Common.Controls.Grid;

namespace TelveTro.Practice.Controls
{
    public class TaxAreaOnTheFlyStrings: OnTheFlyStrings
    {
        public TaxAreaOnTheFlyStrings()
        {
            DoYouWishToAddPromptText = text => TelveTro.Common.StringFormatter.Format(ControlStrings.TaxAreaOnTheFlyStrings_DoYouWishToAddPromptText, text);
            EntryNotAvailableToolTipTitleText = () => ControlStrings.TaxAreaOnTheFlyStrings_EntryNotAvailablePromptTitleText;
            // The typed text is wrapped by HtmlEffects.Bold and passed first, with
            // HtmlEffects.NewLine as the second format argument.
            EntryNotAvailableToolTipText = text => TelveTro.Common.StringFormatter.Format(ControlStrings.TaxAreaOnTheFlyStrings_EntryNotAvailableToolTipText, HtmlEffects.Bold(text), HtmlEffects.NewLine());
            EntryNotAvailablePromptText = () => TelveTro.Common.StringFormatter.Format(ControlStrings.TaxAreaOnTheFlyStrings_EntryNotAvailablePromptText);
            AddMenuItemText = () => ControlStrings.TaxAreaOnTheFlyStrings_AddMenuItemText;
            EditMenuItemText = () => ControlStrings.TaxAreaOnTheFlyStrings_EditMenuItemText;
            DeleteMenuItemText = () => ControlStrings.TaxAreaOnTheFlyStrings_DeleteMenuItemText;
            FilterMenuItemText = () => ControlStrings.TaxAreaOnTheFlyStrings_FilterMenuItemText;
        }
    }
}
