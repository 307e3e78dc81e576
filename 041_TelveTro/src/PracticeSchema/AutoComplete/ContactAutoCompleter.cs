/*
 * Configures the base auto-completer with source "Contact", keyed on ContactKey, with FileAs,
 * Company and "contact_type_KEY" fields.
 */
namespace TelveTro.PracticeSchema.AutoComplete
{
	using Common.Controls.AutoComplete;

	public class ContactAutoCompleter : DataAutoCompleter
	{
		public ContactAutoCompleter() : base("Contact", ContactEntity.ContactKey, new string[] { ContactEntity.FileAs, ContactEntity.Company, "contact_type_KEY" })
		{
		}
	}
}
