/*
 * Configures the base auto-completer with source "Staff_Assignment_Method", keyed on
 * StaffAssignmentMethodKey, with Description as its only lookup field.
 */
namespace TelveTro.PracticeSchema.AutoComplete
{
	using Common.Controls.AutoComplete;

	public class StaffAssignmentMethodAutoCompleter : DataAutoCompleter
	{
		public StaffAssignmentMethodAutoCompleter() : base("Staff_Assignment_Method", StaffAssignmentMethodEntity.StaffAssignmentMethodKey, new string[] { StaffAssignmentMethodEntity.Description })
		{
		}
	}
}
