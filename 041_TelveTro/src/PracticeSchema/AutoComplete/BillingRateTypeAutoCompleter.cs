/*
 * Configures the base auto-completer with source "Billing_Rate_Type", keyed on BillingRateTypeKey,
 * with Description as its only lookup field.
 */
namespace TelveTro.PracticeSchema.AutoComplete
{
	using Common.Controls.AutoComplete;

	public class BillingRateTypeAutoCompleter : DataAutoCompleter
	{
		public BillingRateTypeAutoCompleter() : base("Billing_Rate_Type", BillingRateTypeEntity.BillingRateTypeKey, new string[] { BillingRateTypeEntity.Description })
		{
		}
	}
}
