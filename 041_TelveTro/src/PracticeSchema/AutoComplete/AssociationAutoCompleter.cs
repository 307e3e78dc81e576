/*
 * Configures the base auto-completer over "Contact_View", keyed on ContactKey, with ContactId,
 * "description" and "contact_type_KEY" fields.
 */
namespace TelveTro.PracticeSchema.AutoComplete
{
	using Common.Controls.AutoComplete;

	public class AssociationAutoCompleter : DataAutoCompleter
	{
		public AssociationAutoCompleter() : base("Contact_View", ContactEntity.ContactKey, new string[] { ContactEntity.ContactId, "description", "contact_type_KEY" })
		{
		}
	}
}
