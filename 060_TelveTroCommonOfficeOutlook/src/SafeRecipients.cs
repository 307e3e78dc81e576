namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines wrapper properties and methods of the security-free recipients collection of a safe item</summary>
	public interface SafeRecipients : System.IDisposable {
		/// <summary>Gets the number of recipients.</summary>
		int Count { get; }
		/// <summary>Returns the recipient at the one-based index.</summary>
		SafeRecipient Item(object Index);
		/// <summary>Adds a recipient by name or address.</summary>
		SafeRecipient Add(string Name);
		/// <summary>Adds a recipient with a display name, an address, an address type and a recipient type (1 To, 2 CC, 3 BCC).</summary>
		SafeRecipient AddEx(string Name, string Address, string AddressType, int Type);
		/// <summary>Resolves every recipient against the address book; false when one does not resolve.</summary>
		bool ResolveAll();
	}
}
