/*
 * Configures the base auto-completer with source "Education_Accountancy_Type", key
 * education_accountancy_type_KEY, and a single "description" field.
 */
namespace TelveTro.PracticeSchema.AutoComplete
{
	using Common.Controls.AutoComplete;

	public class EducationAccountancyTypeAutoCompleter : DataAutoCompleter
	{
		public EducationAccountancyTypeAutoCompleter() : base("Education_Accountancy_Type", "education_accountancy_type_KEY", new string[] { "description" })
		{
		}
	}
}
