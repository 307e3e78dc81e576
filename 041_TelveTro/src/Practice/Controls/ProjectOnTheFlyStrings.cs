/*
 * Builds the on-the-fly texts for project entries. Each resource string takes the glossary's
 * singular term for C.Project as its first argument, so the labels use whatever the glossary
 * configures. The lookup sits inside every lambda and runs on each call rather than once at
 * construction. FilterMenuItemText is not set here, so it keeps what OnTheFlyStrings gives it.
 */
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;

namespace TelveTro.Practice.Controls
{
    public class ProjectOnTheFlyStrings : OnTheFlyStrings
    {
        public ProjectOnTheFlyStrings()
        {
            // The glossary term goes first and the user's typed text second.
            DoYouWishToAddPromptText = text => ControlStrings.ProjectSearchTextBoxBase_DoYouWishToAddPrompt.Format(GlossaryTerms.Instance.GetGlossaryTerm(C.Project).Singular, text);
            EntryNotAvailableToolTipTitleText = () => ControlStrings.ProjectOnTheFlyStrings_EntryNotAvailablePromptTitleText.Format(GlossaryTerms.Instance.GetGlossaryTerm(C.Project).Singular);
            // Order of arguments: glossary term, bolded entry, then the HTML line break.
            EntryNotAvailableToolTipText = (text) => ControlStrings.ProjectSearchTextBoxBase_EntryNotAvailableToolTipText.Format(GlossaryTerms.Instance.GetGlossaryTerm(C.Project).Singular, text.Bold(), HtmlEffects.NewLine());
            EntryNotAvailablePromptText = () => ControlStrings.ProjectSearchTextBoxBase_EntryNotAvailablePromptText.Format(GlossaryTerms.Instance.GetGlossaryTerm(C.Project).Singular);
            AddMenuItemText = () => ControlStrings.ProjectSearchTextBoxBase_AddMenuItemText.Format(GlossaryTerms.Instance.GetGlossaryTerm(C.Project).Singular);
            EditMenuItemText = () => ControlStrings.ProjectSearchTextBoxBase_EditMenuItemText.Format(GlossaryTerms.Instance.GetGlossaryTerm(C.Project).Singular);
            DeleteMenuItemText = () => ControlStrings.ProjectSearchTextBoxBase_DeleteMenuItemText.Format(GlossaryTerms.Instance.GetGlossaryTerm(C.Project).Singular);
        }
    }
}
