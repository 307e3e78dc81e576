/*
 * Configures the base auto-completer with source "Education_Accountancy", key
 * education_accountancy_KEY, and a single "description" field.
 */
namespace TelveTro.PracticeSchema.AutoComplete
{
	using Common.Controls.AutoComplete;

	public class EducationAccountancyAutoCompleter : DataAutoCompleter
	{
		public EducationAccountancyAutoCompleter() : base("Education_Accountancy", "education_accountancy_KEY", new string[] { "description" })
		{
		}
	}
}
