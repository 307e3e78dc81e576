/*
 * Configures the base auto-completer with source "Standard_Text", keyed on StandardTextKey, with
 * StandardTextId as its only lookup field.
 */
namespace TelveTro.PracticeSchema.AutoComplete
{
	using Common.Controls.AutoComplete;

	public class StandardTextAutoCompleter : DataAutoCompleter
	{
		public StandardTextAutoCompleter() : base("Standard_Text", StandardTextEntity.StandardTextKey, new string[] { StandardTextEntity.StandardTextId })
		{
		}
	}

}
