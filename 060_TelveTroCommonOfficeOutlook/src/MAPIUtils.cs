/*
 * Helper created through COM that offers an address-book picker, lookup of an entry by ID, and
 * reads of single properties.
 */
namespace TelveTro.Common.Office.Outlook {
	using System.Runtime.CompilerServices;
	
	/// <summary>Defines wrapper methods and properties from IRDO/"MAPI Object Wrapper Library"</summary>
	[ComProgIdAttribute("TelveTro.CsMAPIUtils")]
	internal interface MAPIUtils : System.IDisposable {
		/// <summary>
		/// The parameters follow RDOAddressBook.ShowAddressBook, and the result comes back as
		/// SafeRecipients.
		/// </summary>
		SafeRecipients AddressBook(
			object safeRecipients,
			object title,
			object OneAddress,
			object ForceResolution,
			object RecipLists,
			object ToLabel,
			object CcLabel,
			object BccLabel,
			object ParentWindow);
		AddressEntry GetAddressEntryFromID(string entryID);
		object HrGetOneProp(object mapiObject, int propertyTag);
	}
}
