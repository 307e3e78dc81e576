/*
 * Configures the base auto-completer with source "Education_Sponsor", keyed on
 * EducationSponsorKey, with EducationSponsorId and Description as lookup fields.
 */
namespace TelveTro.PracticeSchema.AutoComplete
{
	using Common.Controls.AutoComplete;

	public class EducationSponsorAutoCompleter : DataAutoCompleter
	{
		public EducationSponsorAutoCompleter() : base("Education_Sponsor", EducationSponsorEntity.EducationSponsorKey, new string[] { EducationSponsorEntity.EducationSponsorId, EducationSponsorEntity.Description })
		{
		}
	}
}
