/*
 * Configures the base auto-completer with source "Staff_Billing_Rate", keyed on
 * StaffBillingRateKey, with the BillingRateTypeDescription field's name.
 */
namespace TelveTro.PracticeSchema.AutoComplete
{
	using Common.Controls.AutoComplete;

	public class StaffBillingRateAutoCompleter : DataAutoCompleter
	{
		public StaffBillingRateAutoCompleter() : base("Staff_Billing_Rate", StaffBillingRateEntity.StaffBillingRateKey, new string[] { Fields.BillingRateTypeDescription.Name })
		{
		}
	}
}
