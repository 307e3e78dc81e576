/*
 * Supplies staff wording for an on-the-fly lookup control: the add prompt, the unavailable-entry
 * prompt, tooltip and title, and the add, edit and delete menu labels. Each delegate inserts the
 * glossary's singular staff term, fetched on every call, so any change in what the glossary
 * returns shows up without rebuilding this object. No filter menu label is assigned here, so that
 * one stays as the base class leaves it.
 */
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;

namespace TelveTro.Practice.Controls
{
    public class StaffOnTheFlyStrings : OnTheFlyStrings
    {
        public StaffOnTheFlyStrings()
        {
            // The staff term is passed before the typed text in the argument list.
            DoYouWishToAddPromptText = text => StringFormatter.Format(ControlStrings.StaffSearchTextBox_DoYouWishToAddPromptText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular, text);
            EntryNotAvailableToolTipTitleText = () => StringFormatter.Format(ControlStrings.StaffOnTheFlyStrings_EntryNotAvailablePromptTitleText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular);
            EntryNotAvailableToolTipText = text => StringFormatter.Format(ControlStrings.StaffSearchTextBox_EntryNotAvailableToolTipText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular, HtmlEffects.Bold(text), HtmlEffects.NewLine());
            EntryNotAvailablePromptText = () => StringFormatter.Format(ControlStrings.StaffSearchTextBox_EntryNotAvailablePromptText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular);
            AddMenuItemText = () => StringFormatter.Format(ControlStrings.StaffSearchTextBox_AddMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular);
            EditMenuItemText = () => StringFormatter.Format(ControlStrings.StaffSearchTextBox_EditMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular);
            DeleteMenuItemText = () => StringFormatter.Format(ControlStrings.StaffSearchTextBox_DeleteMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular);
        }
    }
}
