/*
 * Supplies referral source wording for an on-the-fly lookup control: the add prompt, the
 * unavailable-entry prompt, tooltip and title, and the add, edit, delete and filter menu labels,
 * each built when the control calls its delegate.
 */
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;

namespace TelveTro.Practice.Controls
{
    public class ReferralSourceOnTheFlyStrings : OnTheFlyStrings
    {
        public ReferralSourceOnTheFlyStrings()
        {
            // The typed text is the only value passed into the prompt resource.
            DoYouWishToAddPromptText = text => StringFormatter.Format(ControlStrings.ReferralSourceSearchTextBox_DoYouWishToAddPromptText, text);
            EntryNotAvailableToolTipTitleText = () => ControlStrings.ReferralSourceOnTheFlyStrings_EntryNotAvailablePromptTitleText;
            // Bolded typed text is passed first, followed by a line break argument.
            EntryNotAvailableToolTipText = text => StringFormatter.Format(ControlStrings.ReferralSourceSearchTextBox_EntryNotAvailableToolTipText, HtmlEffects.Bold(text), HtmlEffects.NewLine());
            EntryNotAvailablePromptText = () => StringFormatter.Format(ControlStrings.ReferralSourceSearchTextBox_EntryNotAvailablePromptText);
            AddMenuItemText = () => ControlStrings.ReferralSourceSearchTextBox_AddReferralSourceMenuItem;
            EditMenuItemText = () => ControlStrings.ReferralSourceSearchTextBox_EditReferralSourceMenuItem;
            DeleteMenuItemText = () => ControlStrings.ReferralSourceSearchTextBox_DeleteReferralSourceMenuItem;
            FilterMenuItemText = () => ControlStrings.ReferralSourceOnTheFlyStrings_FilterMenuItemText;
        }
    }
}
