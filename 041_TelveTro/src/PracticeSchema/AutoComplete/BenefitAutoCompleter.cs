/*
 * Configures the base auto-completer over "Benefit_View", keyed on BenefitKey, with Description as
 * its only field.
 */
namespace TelveTro.PracticeSchema.AutoComplete
{
	using Common.Controls.AutoComplete;

	public class BenefitAutoCompleter : DataAutoCompleter
	{
		public BenefitAutoCompleter() : base("Benefit_View", BenefitEntity.BenefitKey, new string[] { BenefitEntity.Description })
		{
		}
	}
}
