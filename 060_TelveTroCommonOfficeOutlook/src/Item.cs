namespace TelveTro.Common.Office.Outlook {
	using System;

	/// <summary>Defines wrapper properties and methods for MSOutlook.Item</summary>
	public interface Item : Common {
		/// <summary>Returns an Attachments object that represents the attachments for the Outlook item.</summary>
		Attachments Attachments { get; }
		/// <summary>Gets or sets the billing information associated with the item.</summary>
		string BillingInformation { get; set; }
		/// <summary>Gets or sets the text of the Microsoft Outlook item.</summary>
		string Body { get; set; }
		/// <summary>Gets or sets the names of the companies associated with the item.</summary>
		string Companies { get; set; }
		/// <summary>Gets or sets the categories associated with an Outlook item.</summary>
		string Categories { get; set; }
		/// <summary>Gets a string that identifies the conversation thread for an item.</summary>
		string ConversationIndex { get; }
		/// <summary>Gets the subject of the mail conversation for this e-mail.</summary>
		string ConversationTopic { get; }
		/// <summary>Gets the creation time for the item.</summary>
		DateTime CreationTime { get; }
		/// <summary>Gets the entry ID of an item, that uniquely identifies the item in the message store.</summary>
		string EntryID { get; }
		/// <summary>Gets a value that represents the last-modification time for the item.</summary>
		DateTime LastModificationTime { get; }
		/// <summary>Returns the underlying MAPIOBJECT for the Outlook object.</summary>
		object MAPIOBJECT { get; }
		/// <summary>Gets or sets the message class for the item.</summary>
		string MessageClass { get; set; }
		/// <summary>Gets or sets the mileage associated with the item.</summary>
		string Mileage { get; set; }
		/// <summary>Indicates whether the item has are aging property associated with it.</summary>
		bool NoAging { get; set; }
		/// <summary>Returns the Microsoft Outlook internal version number of the item.</summary>
		int OutlookInternalVersion { get; }
		/// <summary>Gets the Microsoft Outlook version number of the application.</summary>
		string OutlookVersion { get; }
		/// <summary>Indicates whether the item has been changed since the item was opened or the changes have been saved.</summary>
		bool Saved { get; }
		/// <summary>Gets or sets how other users should treat an item in terms of information security.</summary>
		OlSensitivity Sensitivity { get; set; }
		/// <summary>Gets the size of the item.</summary>
		int Size { get; }
		/// <summary>Gets or sets the subject for the item.</summary>
		string Subject { get; set; }
		/// <summary>Indicates whether an item has been opened.</summary>
		bool UnRead { get; set; }
		/// <summary>Gets the collection of user defined properties.</summary>
		UserProperties UserProperties { get; }
		/// <summary>Closes the item.</summary>
		void Close(OlInspectorClose SaveMode);
		/// <summary>Returns a copy of the Outlook item.</summary>
		object Copy();
		/// <summary>Removes the Outlook item from the Items collection.</summary>
		void Delete();
		/// <summary>Displays the Outlook item.</summary>
		void Display(bool display);
		/// <summary>Moves an Outlook item to a new location.</summary>
		object Move(MAPIFolder DestFldr);
		/// <summary>Sends an Outlook item to the printer.</summary>
		void PrintOut();
		/// <summary>Saves an Outlook item.</summary>
		void Save();
		/// <summary>Saves an Outlook item to a new location or to a different file format.</summary>
		void SaveAs(string Path, object Type);
		/// <summary>Gets or sets the expiry time for the item.</summary>
		DateTime ExpiryTime { get; set; }
		/// <summary>Gets or sets the HTML body for the item.</summary>
		string HTMLBody { get; set; }
		/// <summary>Gets the time when the item was received.</summary>
		DateTime ReceivedTime { get; }
		/// <summary>Gets a string that contains the name of the person who sent the mail message.</summary>
		string SenderName { get; }
		/// <summary>Gets a value that represents the date and time that the item was sent.</summary>
		DateTime SentOn { get; }
		/// <summary>Sets the ConversationIndex property to null.</summary>
		void ClearConversationIndex();
		/// <summary>Saves an Outlook item to a specific folder and marks it as being posted.</summary>
		void Post();
		/// <summary>Returns a Links Collection object that represents the link between one Outlook item and other Outlook items or objects.</summary>
		Links Links { get; }
		/// <summary>Returns an ItemProperties collection that contains all standard item properties.</summary>
		ItemProperties ItemProperties { get; }
		/// <summary>Gets or sets the body format for the item.</summary>
		OlBodyFormat BodyFormat { get; set; }
		/// <summary>Returns an OlDownloadState constant to indicate the download status of the item in the remote mailbox header.</summary>
		OlDownloadState DownloadState { get; }
		/// <summary>
		/// Opens the client's category picker for this item.
		/// </summary>
		void ShowCategoriesDialog();
		/// <summary>
		/// Code page used for the item's internet encoding.
		/// </summary>
		int InternetCodepage { get; set; }
		/// <summary>
		/// Meaningful for items whose download state is header only.
		/// </summary>
		OlRemoteStatus MarkForDownload { get; set; }
		/// <summary>
		/// Applies the item's access lists and reports success.
		/// </summary>
		bool SetACLs();
		/// <summary>
		/// True when the item is in conflict with another copy.
		/// </summary>
		bool IsConflict { get; }
		/// <summary>
		/// For a conflicted item, true when this copy was picked automatically.
		/// </summary>
		bool AutoResolvedWinner { get; }
		/// <summary>
		/// The address format follows SenderEmailType.
		/// </summary>
		string SenderEmailAddress { get; }
		/// <summary>
		/// Tells which format SenderEmailAddress uses.
		/// </summary>
		string SenderEmailType { get; }
		/// <summary>
		/// Check this before calling GetRecurrencePattern.
		/// </summary>
		bool IsRecurring { get; }
		/// <summary>
		/// Returns the recurrence rule; for items that don't recur, the client creates a pattern.
		/// </summary>
		RecurrencePattern GetRecurrencePattern();
	}
}
