namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines wrapper properties and methods of the security-free wrapper around an Outlook MailItem:
	/// set Item to the mail item, then read the protected properties through this wrapper.</summary>
	[ComProgIdAttribute("TelveTro.CsSafeMailItem")]
	public interface SafeMailItem : System.IDisposable {
		/// <summary>Gets or sets the Outlook item this wrapper reads.</summary>
		object Item { get; set; }
		/// <summary>Gets or sets the plain text body.</summary>
		string Body { get; set; }
		/// <summary>Gets or sets the HTML body.</summary>
		string HTMLBody { get; set; }
		/// <summary>Gets the recipients of the item.</summary>
		SafeRecipients Recipients { get; }
		/// <summary>Gets the attachments of the item.</summary>
		Attachments Attachments { get; }
		/// <summary>Gets the address book entry of the sender.</summary>
		AddressEntry Sender { get; }
		/// <summary>Gets the display name of the sender.</summary>
		string SenderName { get; }
		/// <summary>Gets the e-mail address of the sender.</summary>
		string SenderEmailAddress { get; }
		/// <summary>Gets the display names of the To recipients.</summary>
		string To { get; }
		/// <summary>Gets the display names of the CC recipients.</summary>
		string CC { get; }
		/// <summary>Sends the item without the Outlook security prompt.</summary>
		void Send();
	}
}
