/*
 * Supplies the on-the-fly grid control with its add prompt, entry-not-available texts and
 * context-menu labels for format entries. It does this by assigning delegates to the inherited
 * OnTheFlyStrings members. Each lambda reads its resource only when invoked, so the text follows
 * the resources at call time rather than at construction.
 */
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;

namespace TelveTro.Practice.Controls
{
    public class FormatOnTheFlyStrings : OnTheFlyStrings
    {
        public FormatOnTheFlyStrings()
        {
            DoYouWishToAddPromptText = text => ControlStrings.FormatOnTheFlyStrings_DoYouWishToAddPromptText.Format(text);
            EntryNotAvailableToolTipTitleText = () => ControlStrings.FormatOnTheFlyStrings_EntryNotAvailablePromptTitleText;
            // The typed text is bolded and becomes the first format argument, with the HTML line
            // break as the second.
            EntryNotAvailableToolTipText = (text) => ControlStrings.FormatOnTheFlyStrings_EntryNotAvailableToolTipText.Format(text.Bold(), HtmlEffects.NewLine());
            EntryNotAvailablePromptText = () => ControlStrings.FormatOnTheFlyStrings_EntryNotAvailablePromptText.Format();
            AddMenuItemText = () => ControlStrings.FormatOnTheFlyStrings_AddMenuItemText;
            EditMenuItemText = () => ControlStrings.FormatOnTheFlyStrings_EditMenuItemText;
            DeleteMenuItemText = () => ControlStrings.FormatOnTheFlyStrings_DeleteMenuItemText;
            FilterMenuItemText = () => ControlStrings.FormatOnTheFlyStrings_FilterMenuItemText;
        }
    }
}
