/*
 * Configures the base auto-completer with source "Benefit_Entry_Type", keyed on
 * BenefitEntryTypeKey, with Description as its only lookup field.
 */
namespace TelveTro.PracticeSchema.AutoComplete
{
	using Common.Controls.AutoComplete;

	public class BenefitEntryTypeAutoCompleter : DataAutoCompleter
	{
		public BenefitEntryTypeAutoCompleter() : base("Benefit_Entry_Type", BenefitEntryTypeEntity.BenefitEntryTypeKey, new string[] { BenefitEntryTypeEntity.Description })
		{
		}
	}
}
