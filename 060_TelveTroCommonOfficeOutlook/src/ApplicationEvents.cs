namespace TelveTro.Common.Office.Outlook {

	using System;

	/// <summary>Source interface (outgoing interface) for the Outlook.Application class.</summary>
	[ComEvents(typeof(ApplicationEventSink), "0006304E-0000-0000-C000-000000000046")]
	public interface ApplicationEvents {
		/// <summary>Occurs when new mail arrives.</summary>
		event EventHandler NewMail;
		/// <summary>Occurs when the user has logged on.</summary>
		event EventHandler MAPILogonComplete;
		/// <summary>Occurs when an item is sent.</summary>
		event ItemSendEventHandler ItemSend;
	}
}
