/*
 * Configures the base auto-completer with source "Department", keyed on DepartmentKey, with
 * DepartmentId and Description as lookup fields.
 */
namespace TelveTro.PracticeSchema.AutoComplete
{
	using Common.Controls.AutoComplete;

	public class DepartmentAutoCompleter : DataAutoCompleter
	{
		public DepartmentAutoCompleter() : base("Department", DepartmentEntity.DepartmentKey, new string[] { DepartmentEntity.DepartmentId, DepartmentEntity.Description })
		{
		}
	}
}
