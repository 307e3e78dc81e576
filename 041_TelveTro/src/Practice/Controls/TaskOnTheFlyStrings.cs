/*
 * Supplies task wording for the on-the-fly grid text by inserting the glossary's singular task
 * term into each text through StringFormatter.Format. The term is fetched from
 * GlossaryTerms.Instance each time a delegate runs. FilterMenuItemText is not assigned here, so it
 * keeps whatever the base class gives it.
 */
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;

namespace TelveTro.Practice.Controls
{
    public class TaskOnTheFlyStrings: OnTheFlyStrings
    {
        public TaskOnTheFlyStrings()
        {
            // Most texts draw on TaskSearchTextBox resource keys, and only the tooltip title uses
            // a TaskOnTheFlyStrings key. The term comes before the typed text in the arguments.
            DoYouWishToAddPromptText = text => TelveTro.Common.StringFormatter.Format(ControlStrings.TaskSearchTextBox_DoYouWishToAddPromptText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.TasksSingular).Singular, text);
            EntryNotAvailableToolTipTitleText = () => TelveTro.Common.StringFormatter.Format(ControlStrings.TaskOnTheFlyStrings_EntryNotAvailablePromptTitleText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.TasksSingular).Singular);
            // The arguments go in the order term, bold typed text, then line break.
            EntryNotAvailableToolTipText = text => TelveTro.Common.StringFormatter.Format(ControlStrings.TaskSearchTextBox_EntryNotAvailableToolTipText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.TasksSingular).Singular, HtmlEffects.Bold(text), HtmlEffects.NewLine());
            EntryNotAvailablePromptText = () => TelveTro.Common.StringFormatter.Format(ControlStrings.TaskSearchTextBox_EntryNotAvailablePromptText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.TasksSingular).Singular);
            AddMenuItemText = () => TelveTro.Common.StringFormatter.Format(ControlStrings.TaskSearchTextBox_AddMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.TasksSingular).Singular);
            EditMenuItemText = () => TelveTro.Common.StringFormatter.Format(ControlStrings.TaskSearchTextBox_EditMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.TasksSingular).Singular);
            DeleteMenuItemText = () => TelveTro.Common.StringFormatter.Format(ControlStrings.TaskSearchTextBox_DeleteMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.TasksSingular).Singular);
        }
    }
}
