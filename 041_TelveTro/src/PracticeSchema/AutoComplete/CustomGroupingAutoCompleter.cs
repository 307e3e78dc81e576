/*
 * Configures the base auto-completer with source "Custom_Grouping", keyed on CustomGroupingKey,
 * with CustomGroupingId and Description as lookup fields.
 */
namespace TelveTro.PracticeSchema.AutoComplete
{
	using Common.Controls.AutoComplete;

	public class CustomGroupingAutoCompleter : DataAutoCompleter
	{
		public CustomGroupingAutoCompleter() : base("Custom_Grouping", CustomGroupingEntity.CustomGroupingKey, new string[] { CustomGroupingEntity.CustomGroupingId, CustomGroupingEntity.Description })
		{
		}
	}
}
