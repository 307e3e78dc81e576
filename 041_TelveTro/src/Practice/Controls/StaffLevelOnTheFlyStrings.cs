/*
 * Supplies the wording a staff-level search text box shows when typed text matches no existing
 * entry, and the labels for its right-click menu. The constructor fills delegate properties
 * inherited from OnTheFlyStrings with lambdas, each formatting a ControlStrings resource with the
 * glossary's staff and staff-level terms. The glossary is read inside each lambda, so a term
 * renamed after construction still appears the next time a string is requested.
 */
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.Common.Controls.Grid;

namespace TelveTro.Practice.Controls
{
	public class StaffLevelOnTheFlyStrings : OnTheFlyStrings
	{
		public StaffLevelOnTheFlyStrings()
		{
			// Prompt to add an entry
			this.DoYouWishToAddPromptText = (text) => StringFormatter.Format(ControlStrings.StaffLevelSearchTextBox_DoYouWishToAddPromptText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.StaffLevel).Singular, text);

			// Prompt if entry isn't available
			this.EntryNotAvailableToolTipTitleText = () => StringFormatter.Format(ControlStrings.StaffLevelOnTheFlyStrings_EntryNotAvailablePromptTitleText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.StaffLevel).Singular);
			// The typed text is wrapped by HtmlEffects.Bold and a NewLine fragment is passed as a
			// further argument, so the tooltip resource can emphasise the entry and break its
			// lines.
			this.EntryNotAvailableToolTipText = (text) => StringFormatter.Format(ControlStrings.StaffLevelSearchTextBox_EntryNotAvailableToolTipText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.StaffLevel).Singular, HtmlEffects.Bold(text), HtmlEffects.NewLine());
			this.EntryNotAvailablePromptText = () => StringFormatter.Format(ControlStrings.StaffLevelSearchTextBox_EntryNotAvailablePromptText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.StaffLevel).Singular);

			// Text for right click
			this.AddMenuItemText = () => StringFormatter.Format(ControlStrings.StaffLevelSearchTextBox_AddMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.StaffLevel).Singular);
			this.EditMenuItemText = () => StringFormatter.Format(ControlStrings.StaffLevelSearchTextBox_EditMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.StaffLevel).Singular);
			this.DeleteMenuItemText = () => StringFormatter.Format(ControlStrings.StaffLevelSearchTextBox_DeleteMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.StaffLevel).Singular);
			// Filtering takes the plural staff-level term, while every other string here takes the
			// singular one.
			this.FilterMenuItemText = () => StringFormatter.Format(ControlStrings.StaffLevelOnTheFlyStrings_FilterMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.StaffLevel).Plural);
		}
	}
}
