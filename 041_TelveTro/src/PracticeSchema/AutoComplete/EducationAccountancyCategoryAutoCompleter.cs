/*
 * Configures the base auto-completer with source "Education_Accountancy_Category", key
 * education_accountancy_category_KEY, and a single "description" field.
 */
namespace TelveTro.PracticeSchema.AutoComplete
{
	using Common.Controls.AutoComplete;

	public class EducationAccountancyCategoryAutoCompleter : DataAutoCompleter
	{
		public EducationAccountancyCategoryAutoCompleter() : base("Education_Accountancy_Category", "education_accountancy_category_KEY", new string[] { "description" })
		{
		}
	}
}
