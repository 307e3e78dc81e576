namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines wrapper properties and methods for MSOutlook.NameSpace</summary>
	public interface NameSpace : Common {
		/// <summary>Gets the folders of the name space.</summary>
		Folders Folders { get; }
		/// <summary>Gets the default folder of the given type.</summary>
		MAPIFolder GetDefaultFolder(OlDefaultFolders type);
		/// <summary>Gets a folder given a valid folder entry ID and store.</summary>
		MAPIFolder GetFolderFromID(string EntryIDFolder, object EntryIDStore);
		/// <summary>Gets an item given a string and store.</summary>
		object GetItemFromID(string EntryIDItem, object EntryIDStore);
		/// <summary>Displays the dialog box that allows you to select a single Outlook folder.</summary>
		MAPIFolder PickFolder();
		/// <summary>Returns the underlying MAPIOBJECT for an Outlook NameSpace object</summary>
		object MAPIOBJECT { get; }
		/// <summary>
		/// Opens another user's default folder, for example their calendar.
		/// </summary>
		MAPIFolder GetSharedDefaultFolder(Recipient Recipient, OlDefaultFolders FolderType);
		/// <summary>
		/// Returns null or throws when the id is unknown, depending on the client.
		/// </summary>
		Recipient GetRecipientFromID(string EntryID);
		/// <summary>
		/// The returned recipient must still be resolved before use.
		/// </summary>
		Recipient CreateRecipient(string RecipientName);
	}
}
