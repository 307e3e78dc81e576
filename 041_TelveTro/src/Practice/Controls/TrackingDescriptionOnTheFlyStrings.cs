/*
 * Supplies the wording for entering tracking descriptions on the fly by setting each text delegate
 * of the base strings object, including the filter menu item. Every text comes from a fixed
 * resource string. Only the add prompt and the not-available tooltip insert the typed text, and
 * the tooltip shows it in bold followed by a newline marker.
 */
namespace TelveTro.Practice.Controls
{
    using Common;
    using Common.Controls.Grid;

    public class TrackingDescriptionOnTheFlyStrings : OnTheFlyStrings
    {
        public TrackingDescriptionOnTheFlyStrings()
        {
            DoYouWishToAddPromptText = text => StringFormatter.Format(ControlStrings.TrackingDescriptionOnTheFlyStrings_DoYouWishToAddPromptText, text);
            EntryNotAvailableToolTipTitleText = () => ControlStrings.TrackingDescriptionOnTheFlyStrings_EntryNotAvailablePromptTitleText;
            EntryNotAvailableToolTipText = text => StringFormatter.Format(ControlStrings.TrackingDescriptionOnTheFlyStrings_EntryNotAvailableToolTipText, HtmlEffects.Bold(text), HtmlEffects.NewLine());
            EntryNotAvailablePromptText = () => StringFormatter.Format(ControlStrings.TrackingDescriptionOnTheFlyStrings_EntryNotAvailablePromptText);
            AddMenuItemText = () => ControlStrings.TrackingDescriptionOnTheFlyStrings_AddMenuItemText;
            EditMenuItemText = () => ControlStrings.TrackingDescriptionOnTheFlyStrings_EditMenuItemText;
            DeleteMenuItemText = () => ControlStrings.TrackingDescriptionOnTheFlyStrings_DeleteMenuItemText;
            FilterMenuItemText = () => ControlStrings.TrackingDescriptionOnTheFlyStrings_FilterMenuItemText;
        }
    }
}
