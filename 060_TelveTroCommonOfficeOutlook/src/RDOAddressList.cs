namespace TelveTro.Common.Office.Outlook {
	using System.Runtime.CompilerServices;

	/// <summary>Defines wrapper properties and methods for MSOutlook.RDOAddressList</summary>
	internal interface RDOAddressList : _MAPIProp, System.IDisposable {
		/// <summary>
		/// Resolves the name only against this list.
		/// </summary>
		RDOAddressEntry ResolveName(string name);
	}
}
