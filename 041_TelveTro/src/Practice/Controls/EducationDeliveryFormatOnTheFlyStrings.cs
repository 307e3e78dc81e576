/*
 * Sets only the three missing entry texts for a delivery format search box; the add prompt and
 * menu item delegates stay as the base class leaves them.
 */
using TelveTro.Common.Controls.Grid;

namespace TelveTro.Practice.Controls
{
    public class EducationDeliveryFormatOnTheFlyStrings : OnTheFlyStrings
    {
        public EducationDeliveryFormatOnTheFlyStrings()
        {
            // The bolded entry fills {0} and the line break fills {1}.
            EntryNotAvailableToolTipText = (text) => string.Format(ControlStrings.EducationDeliveryFormatSearchTextBox_EntryNotAvailableToolTipText, text.Bold(), HtmlEffects.NewLine());

            EntryNotAvailablePromptText = () => 
                string.Format(ControlStrings.EducationDeliveryFormatSearchTextBox_EntryNotAvailablePromptText);

            EntryNotAvailableToolTipTitleText = () => ControlStrings.EducationDeliveryFormatOnTheFlyStrings_EntryNotAvailablePromptTitleText;
        }
    }
}
