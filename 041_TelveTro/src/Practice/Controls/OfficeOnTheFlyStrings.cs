/*
 * Builds the on-the-fly texts for office entries from resource strings whose first argument is the
 * glossary's singular term for C.Office, so the wording follows the configured glossary. The term
 * is fetched inside each lambda, so every call repeats the lookup and uses the term current at
 * that moment. FilterMenuItemText is not assigned here and keeps the base class's value.
 */
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;

namespace TelveTro.Practice.Controls
{
    public class OfficeOnTheFlyStrings : OnTheFlyStrings
    {
        public OfficeOnTheFlyStrings()
        {
            // The glossary term fills the first placeholder and the user's typed text the second.
            DoYouWishToAddPromptText = text => ControlStrings.OfficeSearchTextBox_DoYouWishToAddPromptText.Format(GlossaryTerms.Instance.GetGlossaryTerm(C.Office).Singular, text);

            EntryNotAvailableToolTipTitleText = () => ControlStrings.OfficeOnTheFlyStrings_EntryNotAvailablePromptTitleText.Format(GlossaryTerms.Instance.GetGlossaryTerm(C.Office).Singular);

            // Three arguments: the glossary term, then the bolded entry, then the HTML line break.
            EntryNotAvailableToolTipText = (text) => ControlStrings.OfficeSearchTextBox_EntryNotAvailableToolTipText.Format(GlossaryTerms.Instance.GetGlossaryTerm(C.Office).Singular,
               text.Bold(), HtmlEffects.NewLine());

            EntryNotAvailablePromptText = () => ControlStrings.OfficeSearchTextBox_EntryNotAvailablePromptText.Format(GlossaryTerms.Instance.GetGlossaryTerm(C.Office).Singular);

            AddMenuItemText = () => ControlStrings.OfficeSearchTextBox_AddMenuItemText.Format(GlossaryTerms.Instance.GetGlossaryTerm(C.Office).Singular);

            EditMenuItemText = () => ControlStrings.OfficeSearchTextBox_EditMenuItemText.Format(GlossaryTerms.Instance.GetGlossaryTerm(C.Office).Singular);

            DeleteMenuItemText = () => ControlStrings.OfficeSearchTextBox_DeleteMenuItemText.Format(GlossaryTerms.Instance.GetGlossaryTerm(C.Office).Singular);
        }
    }
}
