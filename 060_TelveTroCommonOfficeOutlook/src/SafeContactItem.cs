namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines wrapper properties and methods of the security-free wrapper around an Outlook ContactItem</summary>
	[ComProgIdAttribute("TelveTro.CsSafeContactItem")]
	public interface SafeContactItem : System.IDisposable {
		/// <summary>Gets or sets the Outlook item this wrapper reads.</summary>
		object Item { get; set; }
		string Email1AddressType { get; }
		string Email1Address { get; set; }
		string Email1DisplayName { get; set; }
		string Email2AddressType { get; }
		string Email2Address { get; set; }
		string Email2DisplayName { get; set; }
		string Email3AddressType { get; }
		string Email3Address { get; set; }
		string Email3DisplayName { get; set; }
	}
}
