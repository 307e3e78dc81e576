/*
 * Supplies prompt, tooltip and right-click menu wording for a staff skill area search box by
 * formatting ControlStrings resources. Only the singular staff glossary term is passed in, and
 * each lambda looks it up when it runs rather than once in the constructor.
 */
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.Common.Controls.Grid;

namespace TelveTro.Practice.Controls
{
	public class StaffSkillAreaOnTheFlyStrings : OnTheFlyStrings
	{
		public StaffSkillAreaOnTheFlyStrings()
		{
			// Prompt to add an entry
			this.DoYouWishToAddPromptText = (text) => StringFormatter.Format(ControlStrings.StaffSkillAreaSearchTextBox_DoYouWishToAddPromptText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular, text);

			// Prompt if entry isn't available
			this.EntryNotAvailableToolTipTitleText = () => StringFormatter.Format(ControlStrings.StaffSkillAreaOnTheFlyStrings_EntryNotAvailablePromptTitleText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular);
			// The typed text is passed in bold, along with a line-break fragment, so the tooltip
			// resource can emphasise the entry and split its lines.
			this.EntryNotAvailableToolTipText = (text) => StringFormatter.Format(ControlStrings.StaffSkillAreaSearchTextBox_EntryNotAvailableToolTipText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular, HtmlEffects.Bold(text), HtmlEffects.NewLine());
			this.EntryNotAvailablePromptText = () => StringFormatter.Format(ControlStrings.StaffSkillAreaSearchTextBox_EntryNotAvailablePromptText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular);

			// Text for right click
			this.AddMenuItemText = () => StringFormatter.Format(ControlStrings.StaffSkillAreaSearchTextBox_AddMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular);
			this.EditMenuItemText = () => StringFormatter.Format(ControlStrings.StaffSkillAreaSearchTextBox_EditMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular);
			// FilterMenuItemText is not assigned here, so it keeps whatever value the base class
			// gives it.
			this.DeleteMenuItemText = () => StringFormatter.Format(ControlStrings.StaffSkillAreaSearchTextBox_DeleteMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular);
		}
	}
}
