/*
 * Gives an education accountancy type search box its add prompt, missing entry tooltip and menu
 * item texts by setting the OnTheFlyStrings delegates once in the constructor. Each lambda reads
 * ControlStrings at call time.
 */
using TelveTro.Common.Controls.Grid;

namespace TelveTro.Practice.Controls
{
    public class EducationAccountancyTypeOnTheFlyStrings : OnTheFlyStrings
    {
        public EducationAccountancyTypeOnTheFlyStrings()
        {
            DoYouWishToAddPromptText = (text) => string.Format(ControlStrings.EducationAccountancyTypeSearchTextBoxBase_DoYouWishToAddPromptText, text);

            EntryNotAvailableToolTipTitleText = () => ControlStrings.EducationAccountancyTypeOnTheFlyStrings_EntryNotAvailablePromptTitleText;

            // The resource must expect the bolded entry at {0} and the line break at {1}.
            EntryNotAvailableToolTipText = (text) => string.Format(ControlStrings.EducationAccountancyTypeSearchTextBoxBase_EntryNotAvailableToolTipText, text.Bold(), HtmlEffects.NewLine());

            // This call passes no format arguments, so any {n} placeholder in this resource would
            // make string.Format throw FormatException.
            EntryNotAvailablePromptText = () => 
                string.Format(ControlStrings.EducationAccountancyTypeSearchTextBoxBase_EntryNotAvailablePromptText);

            AddMenuItemText = () => ControlStrings.EducationAccountancyTypeSearchTextBoxBase_AddMenuItemText;

            EditMenuItemText = () => ControlStrings.EducationAccountancyTypeSearchTextBoxBase_EditMenuItemText;

            DeleteMenuItemText = () => ControlStrings.EducationAccountancyTypeSearchTextBoxBase_DeleteMenuItemText;
        }
    }
}
