/*
 * Gives lost-reason entries their own wording for all eight on-the-fly texts: the add prompt, the
 * three entry-not-available texts and the add, edit, delete and filter menu labels. Each is a
 * delegate assigned in the constructor and read through the OnTheFlyStrings base. Resource strings
 * are looked up on every invocation, not cached.
 */
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;

namespace TelveTro.Practice.Controls
{
    public class LostReasonOnTheFlyStrings : OnTheFlyStrings
    {
        public LostReasonOnTheFlyStrings()
        {
            // The user's typed text is the single format argument.
            DoYouWishToAddPromptText = text => ControlStrings.LostReasonOnTheFlyStrings_DoYouWishToAddPromptText.Format(text);
            EntryNotAvailableToolTipTitleText = () => ControlStrings.LostReasonOnTheFlyStrings_EntryNotAvailablePromptTitleText;
            // The entry is bolded first, and the HTML line break fills the second placeholder.
            EntryNotAvailableToolTipText = (text) => ControlStrings.LostReasonOnTheFlyStrings_EntryNotAvailableToolTipText.Format(text.Bold(), HtmlEffects.NewLine());
            EntryNotAvailablePromptText = () => ControlStrings.LostReasonOnTheFlyStrings_EntryNotAvailablePromptText.Format();
            AddMenuItemText = () => ControlStrings.LostReasonOnTheFlyStrings_AddMenuItemText;
            EditMenuItemText = () => ControlStrings.LostReasonOnTheFlyStrings_EditMenuItemText;
            DeleteMenuItemText = () => ControlStrings.LostReasonOnTheFlyStrings_DeleteMenuItemText;
            FilterMenuItemText = () => ControlStrings.LostReasonOnTheFlyStrings_FilterMenuItemText;
        }
    }
}
