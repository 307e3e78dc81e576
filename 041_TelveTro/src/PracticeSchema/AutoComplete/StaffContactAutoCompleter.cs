/*
 * Uses the same "Staff" source and fields as StaffAutoCompleter, but keys on
 * StaffEntity.ContactKey instead of StaffKey.
 */
namespace TelveTro.PracticeSchema.AutoComplete
{
	using Common.Controls.AutoComplete;

	public class StaffContactAutoCompleter : DataAutoCompleter
	{
		public StaffContactAutoCompleter() : base("Staff", StaffEntity.ContactKey, new string[] { StaffEntity.StaffId, StaffEntity.Description })
		{
		}
	}
}
