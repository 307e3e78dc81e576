/*
 * Configures the base auto-completer with source "Staff_Level", keyed on StaffLevelKey, with
 * StaffLevelId and Description as lookup fields.
 */
namespace TelveTro.PracticeSchema.AutoComplete
{
	using Common.Controls.AutoComplete;

	public class StaffLevelAutoCompleter : DataAutoCompleter
	{
		public StaffLevelAutoCompleter() : base("Staff_Level", StaffLevelEntity.StaffLevelKey, new string[] { StaffLevelEntity.StaffLevelId, StaffLevelEntity.Description })
		{
		}
	}
}
