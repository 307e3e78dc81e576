/*
 * Supplies the security group wording for the shared on-the-fly grid text by setting the base
 * class's text delegates to resource strings, some of them passed through StringFormatter.Format
 * with the typed text.
 */
using TelveTro.Common.Controls.Grid;

namespace TelveTro.Practice.Controls
{
    public class SecurityGroupOnTheFlyStrings: OnTheFlyStrings
    {
        public SecurityGroupOnTheFlyStrings()
        {
            // Each delegate runs only when its text is needed, so the ControlStrings lookup
            // happens then rather than once here; the typed text is the only format argument.
            DoYouWishToAddPromptText = text => TelveTro.Common.StringFormatter.Format(ControlStrings.SecurityGroupOnTheFlyStrings_DoYouWishToAddPromptText, text);
            EntryNotAvailableToolTipTitleText = () => ControlStrings.SecurityGroupOnTheFlyStrings_EntryNotAvailablePromptTitleText;
            EntryNotAvailableToolTipText = text => TelveTro.Common.StringFormatter.Format(ControlStrings.SecurityGroupOnTheFlyStrings_EntryNotAvailableToolTipText, HtmlEffects.Bold(text), HtmlEffects.NewLine());
            EntryNotAvailablePromptText = () => TelveTro.Common.StringFormatter.Format(ControlStrings.SecurityGroupOnTheFlyStrings_EntryNotAvailablePromptText);
            AddMenuItemText = () => ControlStrings.SecurityGroupOnTheFlyStrings_AddMenuItemText;
            EditMenuItemText = () => ControlStrings.SecurityGroupOnTheFlyStrings_EditMenuItemText;
            DeleteMenuItemText = () => ControlStrings.SecurityGroupOnTheFlyStrings_DeleteMenuItemText;
            FilterMenuItemText = () => ControlStrings.SecurityGroupOnTheFlyStrings_FilterMenuItemText;
        }
    }
}
