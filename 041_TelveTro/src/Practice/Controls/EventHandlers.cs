/*
 * Builds the captions, prompts and tooltips that on-the-fly add, edit, delete and filter commands
 * show for activities, activity categories and accruable benefit activities. Each constructor
 * assigns lambdas to delegate members inherited from OnTheFlyStrings. Each lambda formats a
 * ControlStrings resource with singular or plural glossary terms. The terms are therefore looked
 * up every time a text is requested, not once at construction. Members that a subclass does not
 * assign stay as the base constructor leaves them.
 */
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Core.Facade;
using TelveTro.PracticeSchema.TableModules.Models;

namespace TelveTro.Practice.Controls {
	/// <summary>
	/// Only the three menu item captions are replaced here. Each one passes the accruable benefit
	/// term and then the activity term as format arguments, in that order.
	/// </summary>
	public class AccruableBenefitActivityOnTheFlyStrings : OnTheFlyStrings {
		public AccruableBenefitActivityOnTheFlyStrings() : base() {
			this.AddMenuItemText = () => {
				return StringFormatter.Format( ControlStrings.AccruableBenefitActivityOnTheFlyStrings_AddMenuItemText,
					GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.AccruableBenefitTerm ).Singular,
					GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.ActivityTerm ).Singular );
			};
			this.EditMenuItemText = () => {
				return StringFormatter.Format( ControlStrings.AccruableBenefitActivityOnTheFlyStrings_EditMenuItemText,
					GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.AccruableBenefitTerm ).Singular,
					GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.ActivityTerm ).Singular );
			};
			this.DeleteMenuItemText = () => {
				return StringFormatter.Format( ControlStrings.AccruableBenefitActivityOnTheFlyStrings_DeleteMenuItemText,
					GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.AccruableBenefitTerm ).Singular,
					GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.ActivityTerm ).Singular );
			};
		}
	
	}
	/// <summary>
	/// Every text here passes the activity term before the activity category term, so the category
	/// resources must expect their placeholders filled in that order.
	/// </summary>
	public class ActivityCategoryOnTheFlyStrings	: OnTheFlyStrings {
		public ActivityCategoryOnTheFlyStrings() : base() {
			// The text argument is the entry the user typed. It is passed as the third format
			// argument, after the two glossary terms.
			this.DoYouWishToAddPromptText = ( text ) => {
				return StringFormatter.Format( ControlStrings.ActivityCategoryOnTheFlyStrings_DoYouWishToAddPromptText,
					GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.ActivityTerm ).Singular,
					GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.ActivityCategoryTerm ).Singular,
					text );
			};
			this.EntryNotAvailableToolTipTitleText = () => {
				return StringFormatter.Format( ControlStrings.ActivityCategoryOnTheFlyStrings_EntryNotAvailablePromptTitleText,
					GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.ActivityTerm ).Singular,
					GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.ActivityCategoryTerm ).Singular );
			};
			// The typed text is wrapped by HtmlEffects.Bold, and a line break from
			// HtmlEffects.NewLine is supplied as a separate argument. The resource string
			// therefore decides where the break falls in the tooltip.
			this.EntryNotAvailableToolTipText = ( text ) => {
				return StringFormatter.Format( ControlStrings.ActivityCategoryOnTheFlyStrings_EntryNotAvailableToolTipText,
					GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.ActivityTerm ).Singular,
					GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.ActivityCategoryTerm ).Singular,
					HtmlEffects.Bold( text ), HtmlEffects.NewLine() );
			};
			// This prompt variant takes no typed text, unlike the tooltip above, so it is
			// formatted with the two glossary terms only.
			this.EntryNotAvailablePromptText = () => {
				return StringFormatter.Format( ControlStrings.ActivityCategoryOnTheFlyStrings_EntryNotAvailablePromptText,
					GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.ActivityTerm ).Singular,
					GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.ActivityCategoryTerm ).Singular );
			};
			this.AddMenuItemText = () => {
				return StringFormatter.Format( ControlStrings.ActivityCategoryOnTheFlyStrings_AddMenuItemText,
				GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.ActivityTerm ).Singular,
				GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.ActivityCategoryTerm ).Singular );
			};
			this.EditMenuItemText = () => {
				return StringFormatter.Format( ControlStrings.ActivityCategoryOnTheFlyStrings_EditMenuItemText,
					GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.ActivityTerm ).Singular,
					GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.ActivityCategoryTerm ).Singular );
			};
			this.DeleteMenuItemText = () => {
				return StringFormatter.Format( ControlStrings.ActivityCategoryOnTheFlyStrings_DeleteMenuItemText,
					GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.ActivityTerm ).Singular,
					GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.ActivityCategoryTerm ).Singular );
			};
			// The filter caption uses the plural form of the category term, while every other text
			// in this class uses the singular.
			this.FilterMenuItemText = () => {
				return StringFormatter.Format( ControlStrings.ActivityCategoryOnTheFlyStrings_FilterMenuItemText,
					GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.ActivityTerm ).Singular,
					GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.ActivityCategoryTerm ).Plural );
			};
		}
	}
	/// <summary>
	/// Apart from the tooltip title, these texts come from the ActivitySearchTextBox_ resources.
	/// They are formatted with the activity term alone.
	/// </summary>
	public class ActivityOnTheFlyStrings : OnTheFlyStrings {
		public ActivityOnTheFlyStrings() : base() {
			// Here the typed text is the second format argument, directly after the activity term.
			this.DoYouWishToAddPromptText = ( text ) => {
				return StringFormatter.Format( ControlStrings.ActivitySearchTextBox_DoYouWishToAddPromptText,
					GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.ActivityTerm ).Singular, text );
			};
			this.EntryNotAvailableToolTipTitleText = () => {
				return StringFormatter.Format( ControlStrings.ActivityOnTheFlyStrings_EntryNotAvailablePromptTitleText,
					GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.ActivityTerm ).Singular );
			};
			this.EntryNotAvailableToolTipText = ( text ) => {
				return StringFormatter.Format( ControlStrings.ActivitySearchTextBox_EntryNotAvailableToolTipText,
					GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.ActivityTerm ).Singular, 
					HtmlEffects.Bold( text ), HtmlEffects.NewLine() );
			};
			this.EntryNotAvailablePromptText = () => {
				return StringFormatter.Format( ControlStrings.ActivitySearchTextBox_EntryNotAvailablePromptText,
					GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.ActivityTerm ).Singular );
			};
			this.AddMenuItemText = () => {
				return StringFormatter.Format( ControlStrings.ActivitySearchTextBox_AddActivityMenuItem,
					GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.ActivityTerm ).Singular );
			};
			this.EditMenuItemText = () => {
				return StringFormatter.Format( ControlStrings.ActivitySearchTextBox_EditActivityMenuItem,
					GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.ActivityTerm ).Singular );
			};
			this.DeleteMenuItemText = () => {
				return StringFormatter.Format( ControlStrings.ActivitySearchTextBox_DeleteActivityMenuItem,
					GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.ActivityTerm ).Singular );
			};
		}
	}
}
