/*
 * Recipient with a name, an address and an address entry; Resolve returns a bool, and Type is a
 * plain int rather than OlMailRecipientType.
 */
namespace TelveTro.Common.Office.Outlook {
	using System;
	using System.Runtime.CompilerServices;

	/// <summary>Defines wrapper properties and methods for MSOutlook.RDORecipient</summary>
	internal interface RDORecipient : System.IDisposable {
		string Name { get; }
		string Address { get; }
		RDOAddressEntry AddressEntry { get; }
		bool Resolve(object showDialog, object parentHandle);
		bool Resolved { get; }
		int Type { get; }
	}
}
