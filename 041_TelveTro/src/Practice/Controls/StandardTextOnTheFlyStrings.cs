/*
 * Supplies add, not-available and menu wording for a standard text search box. No glossary term is
 * involved, so most delegates return a ControlStrings resource unchanged. Only the add prompt and
 * the not-available strings pass through StringFormatter.
 */
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;

namespace TelveTro.Practice.Controls
{
	public class StandardTextOnTheFlyStrings : OnTheFlyStrings
	{
		public StandardTextOnTheFlyStrings()
		{
			// Prompt to add an entry
			this.DoYouWishToAddPromptText = (text) => StringFormatter.Format(ControlStrings.StandardTextSearchTextBox_DoYouWishToAddPromptText, text);

			// Prompt if entry isn't available
			this.EntryNotAvailableToolTipTitleText = () => ControlStrings.StandardTextOnTheFlyStrings_EntryNotAvailablePromptTitleText;
			// The tooltip receives the typed text in bold plus a line-break fragment as its two
			// format arguments.
			this.EntryNotAvailableToolTipText = (text) => StringFormatter.Format(ControlStrings.StandardTextSearchTextBox_EntryNotAvailableToolTipText, HtmlEffects.Bold(text), HtmlEffects.NewLine());
			this.EntryNotAvailablePromptText = () => StringFormatter.Format(ControlStrings.StandardTextSearchTextBox_EntryNotAvailablePromptText);

			this.AddMenuItemText = () => ControlStrings.StandardTextSearchTextBox_AddMenuItemText;
			this.EditMenuItemText = () => ControlStrings.StandardTextSearchTextBox_EditMenuItemText;
			this.DeleteMenuItemText = () => ControlStrings.StandardTextSearchTextBox_DeleteMenuItemText;
			// Unlike the staff skill area and rating variants, this class also sets the filter
			// menu text.
			this.FilterMenuItemText = () => ControlStrings.StandardTextOnTheFlyStrings_FilterMenuItemText;
		}
	}
}
