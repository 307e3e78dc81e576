/*
 * Supplies lost-to entries with all eight on-the-fly texts as delegates on the OnTheFlyStrings
 * base: the add prompt, three entry-not-available texts and four menu labels. Each lambda fetches
 * its resource string only when the control calls it.
 */
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;

namespace TelveTro.Practice.Controls
{
    public class LostToOnTheFlyStrings : OnTheFlyStrings
    {
        public LostToOnTheFlyStrings()
        {
            DoYouWishToAddPromptText = text => ControlStrings.LostToOnTheFlyStrings_DoYouWishToAddPromptText.Format(text);
            EntryNotAvailableToolTipTitleText = () => ControlStrings.LostToOnTheFlyStrings_EntryNotAvailablePromptTitleText;
            // Bolded text is the first format argument and the HTML line break the second.
            EntryNotAvailableToolTipText = (text) => ControlStrings.LostToOnTheFlyStrings_EntryNotAvailableToolTipText.Format(text.Bold(), HtmlEffects.NewLine());
            EntryNotAvailablePromptText = () => ControlStrings.LostToOnTheFlyStrings_EntryNotAvailablePromptText.Format();
            AddMenuItemText = () => ControlStrings.LostToOnTheFlyStrings_AddMenuItemText;
            EditMenuItemText = () => ControlStrings.LostToOnTheFlyStrings_EditMenuItemText;
            DeleteMenuItemText = () => ControlStrings.LostToOnTheFlyStrings_DeleteMenuItemText;
            FilterMenuItemText = () => ControlStrings.LostToOnTheFlyStrings_FilterMenuItemText;
        }
    }
}
