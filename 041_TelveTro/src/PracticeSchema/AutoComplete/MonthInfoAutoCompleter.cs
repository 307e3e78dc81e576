/*
 * Configures the base auto-completer with source "Month_Info", keyed on MonthInfoKey, with
 * MonthInfoId and Description as lookup fields.
 */
namespace TelveTro.PracticeSchema.AutoComplete
{
	using Common.Controls.AutoComplete;

	public class MonthInfoAutoCompleter : DataAutoCompleter
	{
		public MonthInfoAutoCompleter() : base("Month_Info", MonthInfoEntity.MonthInfoKey, new string[] { MonthInfoEntity.MonthInfoId, MonthInfoEntity.Description })
		{
		}
	}
}
