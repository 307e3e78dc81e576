/*
 * Configures the base auto-completer with source "Client", keyed on ClientKey, with ClientId and
 * Description fields.
 */
namespace TelveTro.PracticeSchema.AutoComplete
{
	using Common.Controls.AutoComplete;

	public class ClientAutoCompleter : DataAutoCompleter
	{
		public ClientAutoCompleter() : base("Client", ClientEntity.ClientKey, new string[] { ClientEntity.ClientId, ClientEntity.Description })
		{
		}
	}
}
