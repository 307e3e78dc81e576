/*
 * Configures the base auto-completer with source "Office", keyed on OfficeKey, with OfficeId and
 * Description as lookup fields.
 */
namespace TelveTro.PracticeSchema.AutoComplete
{
	using Common.Controls.AutoComplete;

	public class OfficeAutoCompleter : DataAutoCompleter
	{
		public OfficeAutoCompleter() : base("Office", OfficeEntity.OfficeKey, new string[] { OfficeEntity.OfficeId, OfficeEntity.Description })
		{
		}
	}
}
