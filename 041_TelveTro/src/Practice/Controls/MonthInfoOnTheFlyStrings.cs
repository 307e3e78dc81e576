/*
 * Overrides just the entry-not-available prompt, tooltip and title for month-info lookups. The
 * remaining OnTheFlyStrings members are left as the base class sets them.
 */
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;

namespace TelveTro.Practice.Controls
{
    public class MonthInfoOnTheFlyStrings : OnTheFlyStrings
    {
        public MonthInfoOnTheFlyStrings()
        {
            EntryNotAvailablePromptText = () => ControlStrings.MonthInfoSearchTextBox_EntryNotAvailablePromptText.Format();

            // Bolded entry first, HTML line break second.
            EntryNotAvailableToolTipText = (text) => ControlStrings.MonthInfoSearchTextBox_EntryNotAvailableToolTipText.Format(
               text.Bold(), HtmlEffects.NewLine());

            EntryNotAvailableToolTipTitleText = () => ControlStrings.MonthInfoOnTheFlyStrings_EntryNotAvailablePromptTitleText;
        }
    }
}
