/*
 * Supplies staff billing rate wording for an on-the-fly lookup control's unavailable-entry prompt,
 * tooltip and title. No glossary term is used.
 */
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;

namespace TelveTro.Practice.Controls
{
    public class StaffBillingRateOnTheFlyStrings : OnTheFlyStrings
    {
        public StaffBillingRateOnTheFlyStrings()
        {
            EntryNotAvailableToolTipTitleText = () => ControlStrings.StaffBillingRateOnTheFlyStrings_EntryNotAvailablePromptTitleText;
            // Bolded typed text is passed first and the line break second.
            EntryNotAvailableToolTipText = text => StringFormatter.Format(ControlStrings.StaffBillingRatesSearchTextBox_EntryNotAvailableToolTipText, HtmlEffects.Bold(text), HtmlEffects.NewLine());
            EntryNotAvailablePromptText = () => StringFormatter.Format(ControlStrings.StaffBillingRatesSearchTextBox_EntryNotAvailablePromptText);
        }
    }
}
