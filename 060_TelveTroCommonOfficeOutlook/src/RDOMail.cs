/*
 * Message view with read-only EntryID, Subject and MessageClass, settable To, CC and BCC, and its
 * recipients.
 */
using System.Runtime.CompilerServices;

namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines wrapper properties and methods for MSOutlook.RDOMail</summary>
	internal interface RDOMail : _MAPIProp {
		string EntryID { get; }
		string Subject { get; }
		string MessageClass { get; }
		string To { get; set; }
		string CC { get; set; }
		string BCC { get; set; }
		RDORecipients Recipients { get; }
	}
}
