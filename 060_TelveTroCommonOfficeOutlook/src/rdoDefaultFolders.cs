namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines constant values for the RDO default folders (same values as OlDefaultFolders)</summary>
	internal enum rdoDefaultFolders {
		olFolderDeletedItems = 3,
		olFolderOutbox = 4,
		olFolderSentMail = 5,
		olFolderInbox = 6,
		olFolderCalendar = 9,
		olFolderContacts = 10,
		olFolderJournal = 11,
		olFolderNotes = 12,
		olFolderTasks = 13,
		olFolderDrafts = 16
	}
}
