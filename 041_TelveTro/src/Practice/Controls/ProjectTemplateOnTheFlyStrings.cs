/*
 * Supplies the project template wording for an on-the-fly lookup control: the add prompt, the
 * unavailable-entry prompt, tooltip and title, and the add, edit, delete and filter menu labels.
 * Every delegate inserts the glossary's singular term for project templates. That lookup sits
 * inside each lambda, so it runs again every time the control asks for a string rather than once
 * at construction, and any change in what the glossary returns shows up without rebuilding this
 * object.
 */
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;

namespace TelveTro.Practice.Controls
{
    public class ProjectTemplateOnTheFlyStrings : OnTheFlyStrings
    {
        public ProjectTemplateOnTheFlyStrings()
        {
            // The glossary term is passed before the typed text, so the resource receives the term
            // first and the entry second.
            DoYouWishToAddPromptText = text => StringFormatter.Format(ControlStrings.ProjectTemplateOnTheFlyStrings_DoYouWishToAddPromptText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectTemplate).Singular, text);
            EntryNotAvailableToolTipTitleText = () => StringFormatter.Format(ControlStrings.ProjectTemplateOnTheFlyStrings_EntryNotAvailablePromptTitleText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectTemplate).Singular);
            // Arguments go in the order glossary term, bolded typed text, then line break.
            EntryNotAvailableToolTipText = text => StringFormatter.Format(ControlStrings.ProjectTemplateOnTheFlyStrings_EntryNotAvailableToolTipText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectTemplate).Singular, HtmlEffects.Bold(text), HtmlEffects.NewLine());
            EntryNotAvailablePromptText = () => StringFormatter.Format(ControlStrings.ProjectTemplateOnTheFlyStrings_EntryNotAvailablePromptText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectTemplate).Singular);
            AddMenuItemText = () => StringFormatter.Format(ControlStrings.ProjectTemplateOnTheFlyStrings_AddMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectTemplate).Singular);
            EditMenuItemText = () => StringFormatter.Format(ControlStrings.ProjectTemplateOnTheFlyStrings_EditMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectTemplate).Singular);
            DeleteMenuItemText = () => StringFormatter.Format(ControlStrings.ProjectTemplateOnTheFlyStrings_DeleteMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectTemplate).Singular);
            FilterMenuItemText = () => StringFormatter.Format(ControlStrings.ProjectTemplateOnTheFlyStrings_FilterMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectTemplate).Singular);
        }
    }
}
