/*
 * Configures the base auto-completer with source "Dashboard_Layout", keyed on DashboardLayoutKey,
 * with Description as its only lookup field.
 */
namespace TelveTro.PracticeSchema.AutoComplete
{
	using Common.Controls.AutoComplete;

	public class DashboardLayoutAutoCompleter : DataAutoCompleter
	{
		public DashboardLayoutAutoCompleter() : base("Dashboard_Layout", DashboardLayoutEntity.DashboardLayoutKey, new string[] { DashboardLayoutEntity.Description })
		{
		}
	}
}
