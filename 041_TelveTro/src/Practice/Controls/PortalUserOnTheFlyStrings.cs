/*
 * Gives portal user lookups their "entry not available" prompt, tooltip and title as delegates
 * that build each string when called.
 */
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;

namespace TelveTro.Practice.Controls
{
    public class PortalUserOnTheFlyStrings : OnTheFlyStrings
    {
        public PortalUserOnTheFlyStrings()
        {
            EntryNotAvailablePromptText = () => StringFormatter.Format(ControlStrings.PortalUserSearchTextBox_EntryNotAvailablePromptText);
            // Bolded typed text is passed first and the line break second, in that argument order.
            EntryNotAvailableToolTipText = text => StringFormatter.Format(ControlStrings.PortalUserSearchTextBox_EntryNotAvailableToolTipText, HtmlEffects.Bold(text), HtmlEffects.NewLine());
            EntryNotAvailableToolTipTitleText = () => ControlStrings.PortalUserOnTheFlyStrings_EntryNotAvailablePromptTitleText;
        }
    }
}
