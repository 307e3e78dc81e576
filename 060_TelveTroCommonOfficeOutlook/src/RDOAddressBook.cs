/*
 * Address-book access: a picker dialog, name resolution and the global address list.
 */
namespace TelveTro.Common.Office.Outlook {
	using System.Runtime.CompilerServices;

	/// <summary>Defines wrapper properties and methods for MSOutlook.RDOAddressBook</summary>
	internal interface RDOAddressBook : _MAPIProp, System.IDisposable {
		RDORecipients ShowAddressBook(
			object Recipients,
			object Title,
			object OneAddress,
			object ForceResolution,
			object RecipLists,
			object ToLabel,
			object CcLabel,
			object BccLabel,
			object ParentWindow);
		RDOAddressEntry ResolveName(string Name, object ShowDialog, object ParentWnd);
		/// <summary>
		/// GAL returns an RDOAddressList, whose own ResolveName takes only the name.
		/// </summary>
		RDOAddressList GAL { get; }
	}
}
