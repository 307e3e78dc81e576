/*
 * Supplies recurring bill description wording for an on-the-fly lookup control's add prompt,
 * unavailable-entry messages and menu labels. No glossary term is inserted, so only the strings
 * that take the user's typed text vary from call to call.
 */
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;

namespace TelveTro.Practice.Controls
{
    public class RecurringBillDescriptionOnTheFlyStrings : OnTheFlyStrings
    {
        public RecurringBillDescriptionOnTheFlyStrings()
        {
            DoYouWishToAddPromptText = text => StringFormatter.Format(ControlStrings.RecurringBillDescriptionOnTheFlyStrings_DoYouWishToAddPromptText, text);
            EntryNotAvailableToolTipTitleText = () => ControlStrings.RecurringBillDescriptionOnTheFlyStrings_EntryNotAvailablePromptTitleText;
            // The typed text is bolded and passed ahead of a line break argument.
            EntryNotAvailableToolTipText = text => StringFormatter.Format(ControlStrings.RecurringBillDescriptionOnTheFlyStrings_EntryNotAvailableToolTipText, HtmlEffects.Bold(text), HtmlEffects.NewLine());
            EntryNotAvailablePromptText = () => StringFormatter.Format(ControlStrings.RecurringBillDescriptionOnTheFlyStrings_EntryNotAvailablePromptText);
            // The four menu labels return their resource strings unchanged, with no formatting
            // step.
            AddMenuItemText = () => ControlStrings.RecurringBillDescriptionOnTheFlyStrings_AddMenuItemText;
            EditMenuItemText = () => ControlStrings.RecurringBillDescriptionOnTheFlyStrings_EditMenuItemText;
            DeleteMenuItemText = () => ControlStrings.RecurringBillDescriptionOnTheFlyStrings_DeleteMenuItemText;
            FilterMenuItemText = () => ControlStrings.RecurringBillDescriptionOnTheFlyStrings_FilterMenuItemText;
        }
    }
}
