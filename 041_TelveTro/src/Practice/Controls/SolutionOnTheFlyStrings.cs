/*
 * Sets only the three entry-not-available texts for solutions, all to fixed resource strings, and
 * leaves every other text as the base class sets it.
 */
using TelveTro.Common.Controls.Grid;

namespace TelveTro.Practice.Controls
{
    public class SolutionOnTheFlyStrings: OnTheFlyStrings
    {
        public SolutionOnTheFlyStrings()
        {
            EntryNotAvailableToolTipTitleText = () => ControlStrings.SolutionOnTheFlyStrings_EntryNotAvailablePromptTitleText;
            // Returns the same resource string whatever text is passed in.
            EntryNotAvailableToolTipText = text => ControlStrings.SolutionOnTheFlyStrings_EntryNotAvailableToolTipText;
            EntryNotAvailablePromptText = () => ControlStrings.SolutionOnTheFlyStrings_EntryNotAvailablePromptText;
        }
    }
}
