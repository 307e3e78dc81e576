namespace TelveTro.Common.Office.Outlook {
	using System.Runtime.CompilerServices;

	/// <summary>Defines wrapper properties and methods for MSOutlook.RDOAddressEntry</summary>
	internal interface RDOAddressEntry : _MAPIProp, System.IDisposable {
		/// <summary>
		/// Free/busy slots for this entry.
		/// </summary>
		RDOFreeBusyRange FreeBusyList { get; }
		string Name { get; }
		string Address { get; }
		/// <summary>
		/// Differs from Address when the address type is not SMTP.
		/// </summary>
		string SMTPAddress { get; }
	}
}
