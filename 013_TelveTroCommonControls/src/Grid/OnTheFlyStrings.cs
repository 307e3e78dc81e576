/*
 * Supplies the prompt and menu texts for the on-the-fly add/edit/delete context menu as delegates,
 * so each text is built at the moment it is called rather than when the object is created. The
 * base constructor fills every delegate with a resource default. The subclass constructors run
 * after it and replace some delegates, keeping the base versions of the rest.
 * FilterOnTheFlyStrings inserts a translated filter description, while
 * UnexternalizedOnTheFlyStrings builds English sentences from the given terms and then translates
 * them.
 */
using System;
using TelveTro.Common.Controls;
using TelveTro.Common.Glossary;
using JetBrains.Annotations;

namespace TelveTro.Common.Controls.Grid
{
	/// <summary>
	/// Strings used in the OnTheFly add/edit/delete context menu.
	/// </summary>
	public class FilterOnTheFlyStrings : OnTheFlyStrings
	{
		/// <summary>
		/// The base constructor runs first, so the tooltip title, tooltip text and filter menu text
		/// keep their resource defaults; only the five texts below are replaced.
		/// </summary>
		public FilterOnTheFlyStrings(string filterDescription)
		{
			// Each lambda captures filterDescription and translates it on every call, then passes
			// it as the first format argument; the prompt's typed text goes second.
			DoYouWishToAddPromptText = (text) => StringFormatter.Format(ControlStrings.FilterOnTheFlyStrings_DoYouWishToAddPromptText, new[] { GlossaryTerms.Instance.Translate(filterDescription), text });
			EntryNotAvailablePromptText = ()=> StringFormatter.Format(ControlStrings.FilterOnTheFlyStrings_EntryNotAvailablePromptText, new[] { GlossaryTerms.Instance.Translate(filterDescription) });
			AddMenuItemText = ()=>StringFormatter.Format(ControlStrings.FilterOnTheFlyStrings_AddMenuItemText, new[] { GlossaryTerms.Instance.Translate(filterDescription) });
			EditMenuItemText = ()=>StringFormatter.Format(ControlStrings.FilterOnTheFlyStrings_EditMenuItemText, new[] { GlossaryTerms.Instance.Translate(filterDescription) });
			DeleteMenuItemText = () => StringFormatter.Format(ControlStrings.FilterOnTheFlyStrings_DeleteMenuItemText, new[] { GlossaryTerms.Instance.Translate(filterDescription) });
		}
	}

	/// <summary>
	/// Strings used in the OnTheFly add/edit/delete context menu.
	/// </summary>
	public class OnTheFlyStrings
	{
		public OnTheFlyStrings()
		{
			DoYouWishToAddPromptText = (text) => StringFormatter.Format(ControlStrings.SearchUltraTextEditor_DoYouWishToAddPromptDefaultText, new[] { text });
			EntryNotAvailableToolTipTitleText = () => ControlStrings.SearchUltraTextEditor_EntryNotAvailablePromptTitleDefaultText;
			// The typed text argument is ignored, so the same default sentence is returned for any
			// input.
			EntryNotAvailableToolTipText = (text) => ControlStrings.SearchUltraTextEditor_EntryNotAvailablePromptDefaultText;
			EntryNotAvailablePromptText = ()=> ControlStrings.SearchUltraTextEditor_EntryNotAvailablePromptDefaultText;
			AddMenuItemText = () => ControlStrings.SearchUltraTextEditor_AddMenuItemDefaultText;
			EditMenuItemText = () => ControlStrings.SearchUltraTextEditor_EditMenuItemDefaultText;
			DeleteMenuItemText = () => ControlStrings.SearchUltraTextEditor_DeleteMenuItemDefaultText;
			FilterMenuItemText = () => ControlStrings.CommonDropDownList_FilterMenuItemDefaultText;
		}

		/// <summary>
		/// The constructor assigns every delegate, which the NotNull marks rely on; the setters are
		/// protected, so only subclasses can replace a delegate.
		/// </summary>
		[NotNull]
		public Func<string, string> DoYouWishToAddPromptText { get; protected set; }
		[NotNull]
		public Func<string> EntryNotAvailableToolTipTitleText { get; protected set; }
		[NotNull]
		public Func<string, string> EntryNotAvailableToolTipText { get; protected set; }
		[NotNull]
		public Func<string> EntryNotAvailablePromptText { get; protected set; }
		[NotNull]
		public Func<string> AddMenuItemText { get; protected set; }
		[NotNull]
		public Func<string> EditMenuItemText { get; protected set; }
		[NotNull]
		public Func<string> DeleteMenuItemText { get; protected set; }
		[NotNull]
		public Func<string> FilterMenuItemText { get; protected set; }
	}

	internal class UnexternalizedOnTheFlyStrings : OnTheFlyStrings
	{
		/// <summary>
		/// EntryNotAvailableToolTipTitleText keeps its base default; every other text is built from
		/// the given terms.
		/// </summary>
		public UnexternalizedOnTheFlyStrings(string singularTerm, string pluralTerm)
		{
			// The whole formatted English sentence is passed to Translate, whereas
			// FilterOnTheFlyStrings translates only the term before formatting.
			DoYouWishToAddPromptText = (text) => GlossaryTerms.Instance.Translate(StringFormatter.Format("{0} '{1}' does not exist. Would you like to add it?", new[] { singularTerm, text }));
			EntryNotAvailablePromptText = () => GlossaryTerms.Instance.Translate(StringFormatter.Format("The {0} you have entered is not available for selection. Please select one from the list.", new[] { singularTerm }));
			// Like the base version, this ignores its text argument and returns the same sentence
			// as the prompt above.
			EntryNotAvailableToolTipText = (text) => GlossaryTerms.Instance.Translate(StringFormatter.Format("The {0} you have entered is not available for selection. Please select one from the list.", new[] { singularTerm }));
			AddMenuItemText = () => GlossaryTerms.Instance.Translate("Add " + singularTerm);
			EditMenuItemText = () => GlossaryTerms.Instance.Translate("Edit " + singularTerm);
			DeleteMenuItemText = () => GlossaryTerms.Instance.Translate("Delete " + singularTerm);
			// Only pluralTerm is translated, and the word Filter is formatted around it; the Add,
			// Edit and Delete texts instead translate the whole joined phrase.
			FilterMenuItemText = () => StringFormatter.Format("Filter {0}", new[] { GlossaryTerms.Instance.Translate(pluralTerm) });
		}
	}
}
