/*
 * Supplies the add prompt, missing entry tooltip and menu item wording for an education
 * accountancy search box. The constructor assigns each OnTheFlyStrings text delegate. Each lambda
 * reads its ControlStrings resource only when invoked, so the resource culture at call time
 * decides the text.
 */
using TelveTro.Common.Controls.Grid;

namespace TelveTro.Practice.Controls
{
    public class EducationAccountancyOnTheFlyStrings : OnTheFlyStrings
    {
        public EducationAccountancyOnTheFlyStrings()
        {
            // The typed entry text fills placeholder {0} of the resource.
            DoYouWishToAddPromptText = (text) => string.Format(ControlStrings.EducationAccountancySearchTextBox_DoYouWishToAddPromptText, text);

            EntryNotAvailableToolTipTitleText = () => ControlStrings.EducationAccountancyOnTheFlyStrings_EntryNotAvailablePromptTitleText;

            // Index order matters: the Bold() form of the entry goes to {0} and
            // HtmlEffects.NewLine() goes to {1}.
            EntryNotAvailableToolTipText = (text) =>
                                           string.Format(ControlStrings.EducationAccountancySearchTextBox_EntryNotAvailableToolTipText, text.Bold(), HtmlEffects.NewLine());

            EntryNotAvailablePromptText = () =>
                                          string.Format(ControlStrings.EducationAccountancySearchTextBox_EntryNotAvailablePromptText);

            AddMenuItemText = () => ControlStrings.EducationAccountancySearchTextBox_AddMenuItemText;

            EditMenuItemText = () => ControlStrings.EducationAccountancySearchTextBox_EditMenuItemText;

            DeleteMenuItemText = () => ControlStrings.EducationAccountancySearchTextBox_DeleteMenuItemText;
        }
    }
}
