using System;

namespace TelveTro.Common.Office.Outlook {
  /// <summary>
  /// A mail message; adds reply, forward and recipient members to Item.
  /// </summary>
  public interface MailItem : Item {
    #region Public Methods ( Instance )

    /// <summary>
    /// Forwards the Outlook object.
    /// </summary>
    MailItem Forward();
    /// <summary>
    /// Creates a reply to the sender of the object or to all recipients of the original object.
    /// </summary>
    MailItem Reply();

		/// <summary>
		/// Gets or sets the start time of the item.
		/// </summary>
		DateTime Start { get; set; }

    /// <summary>Gets or sets the To field for a mail item.</summary>
    string To { get; set; }
    /// <summary>Gets or sets the Cc field for a mail item.</summary>
    string CC { get; set; }
    /// <summary>Gets or sets the Bcc field for a mail item.</summary>
    string BCC { get; set; }
    /// <summary>Gets the text message for the mail message.</summary>
    string Message { get; }
    /// <summary>Gets the name of the folder being used in the current mail conversation.</summary>
    string FolderName { get; }
    /// <summary>Gets the filter for the item.</summary>
    string Filter { get; }

    /// <summary>
    /// Returns a Recipients collection object that represents all the recipients for this message.
    /// </summary>
    Recipients Recipients { get; }

    #region Properties ( Public )

    /// <summary>Gets or sets the Importance property for a Microsoft Outlook item.</summary>
    OlImportance Importance { get; set; }

    /// <summary>Returns or sets the folder in which a copy of the sent item is saved.</summary>
    MAPIFolder SaveSentMessageFolder { get; set; }

    /// <summary>Indicates whether a message is sent.</summary>
    bool Sent { get; set; }
		#endregion
		#endregion			
	}
}
