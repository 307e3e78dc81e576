namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines wrapper properties and methods of the security-free wrapper around an Outlook AppointmentItem</summary>
	[ComProgIdAttribute("TelveTro.CsSafeAppointmentItem")]
	internal interface SafeAppointmentItem : System.IDisposable {
		/// <summary>Gets or sets the Outlook item this wrapper reads.</summary>
		object Item { get; set; }
		/// <summary>Gets the plain text body.</summary>
		string Body { get; }
		/// <summary>Gets the organizer of the appointment.</summary>
		string Organizer { get; }
		/// <summary>Gets the sender of the appointment.</summary>
		string Sender { get; }
	}
}
