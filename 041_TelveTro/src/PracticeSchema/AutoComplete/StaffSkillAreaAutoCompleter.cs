/*
 * Configures the base auto-completer with source "Staff_Skill_Area", keyed on StaffSkillAreaKey,
 * with Description as its only lookup field.
 */
namespace TelveTro.PracticeSchema.AutoComplete
{
	using Common.Controls.AutoComplete;

	public class StaffSkillAreaAutoCompleter : DataAutoCompleter
	{
		public StaffSkillAreaAutoCompleter() : base("Staff_Skill_Area", StaffSkillAreaEntity.StaffSkillAreaKey, new string[] { StaffSkillAreaEntity.Description })
		{
		}
	}
}
