/*
 * Configures the base auto-completer with source "Staff_Skill_Rating", keyed on
 * StaffSkillRatingKey, with Description as its only lookup field.
 */
namespace TelveTro.PracticeSchema.AutoComplete
{
	using Common.Controls.AutoComplete;

	public class StaffSkillRatingAutoCompleter : DataAutoCompleter
	{
		public StaffSkillRatingAutoCompleter() : base("Staff_Skill_Rating", StaffSkillRatingEntity.StaffSkillRatingKey, new string[] { StaffSkillRatingEntity.Description })
		{
		}
	}
}
