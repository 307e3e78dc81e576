/*
 * Configures the base auto-completer with source "Referral_Source", keyed on ReferralSourceKey,
 * with Description as its only field.
 */
namespace TelveTro.PracticeSchema.AutoComplete
{
	using Common.Controls.AutoComplete;

	public class ReferralSourceAutoCompleter : DataAutoCompleter
	{
		public ReferralSourceAutoCompleter() : base("Referral_Source", ReferralSourceEntity.ReferralSourceKey, new string[] { ReferralSourceEntity.Description })
		{
		}
	}
}
