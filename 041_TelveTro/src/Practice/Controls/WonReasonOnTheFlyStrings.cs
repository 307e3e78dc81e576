/*
 * Supplies the wording for entering won reasons on the fly by setting each text delegate of the
 * base strings object, including the filter menu item. Every text comes from a fixed resource
 * string. Only the add prompt and the not-available tooltip insert the typed text, and the tooltip
 * shows it in bold followed by a newline marker.
 */
namespace TelveTro.Practice.Controls
{
    using Common;
    using Common.Controls.Grid;

    public class WonReasonOnTheFlyStrings : OnTheFlyStrings
    {
        public WonReasonOnTheFlyStrings()
        {
            DoYouWishToAddPromptText = text => StringFormatter.Format(ControlStrings.WonReasonOnTheFlyStrings_DoYouWishToAddPromptText, text);
            EntryNotAvailableToolTipTitleText = () => ControlStrings.WonReasonOnTheFlyStrings_EntryNotAvailablePromptTitleText;
            EntryNotAvailableToolTipText = text => StringFormatter.Format(ControlStrings.WonReasonOnTheFlyStrings_EntryNotAvailableToolTipText, HtmlEffects.Bold(text), HtmlEffects.NewLine());
            EntryNotAvailablePromptText = () => StringFormatter.Format(ControlStrings.WonReasonOnTheFlyStrings_EntryNotAvailablePromptText);
            AddMenuItemText = () => ControlStrings.WonReasonOnTheFlyStrings_AddMenuItemText;
            EditMenuItemText = () => ControlStrings.WonReasonOnTheFlyStrings_EditMenuItemText;
            DeleteMenuItemText = () => ControlStrings.WonReasonOnTheFlyStrings_DeleteMenuItemText;
            FilterMenuItemText = () => ControlStrings.WonReasonOnTheFlyStrings_FilterMenuItemText;
        }
    }
}
