/*
 * Configures the base auto-completer with source "Staff", keyed on StaffKey, with StaffId and
 * Description fields.
 */
namespace TelveTro.PracticeSchema.AutoComplete
{
	using Common.Controls.AutoComplete;

	public class StaffAutoCompleter : DataAutoCompleter
	{
		public StaffAutoCompleter() : base("Staff", StaffEntity.StaffKey, new string[] { StaffEntity.StaffId, StaffEntity.Description })
		{
		}
	}
}
