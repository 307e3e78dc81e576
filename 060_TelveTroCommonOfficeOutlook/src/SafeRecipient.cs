namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines wrapper properties and methods of one security-free recipient</summary>
	public interface SafeRecipient : System.IDisposable {
		/// <summary>Gets the display name.</summary>
		string Name { get; }
		/// <summary>Gets the e-mail address.</summary>
		string Address { get; }
		/// <summary>Indicates whether the recipient resolved against the address book.</summary>
		bool Resolved { get; }
		/// <summary>Gets the address book entry of a resolved recipient.</summary>
		AddressEntry AddressEntry { get; }
		/// <summary>Gets the recipient type (1 To, 2 CC, 3 BCC).</summary>
		int Type { get; }
	}
}
