/*
 * Outlook default-folder codes, listed alphabetically; only the numbers matter when passed to
 * GetDefaultFolder, and 7, 8, 14, 15 and 17 have no member.
 */
namespace TelveTro.Common.Office.Outlook {

	/// <summary>Defines constant values for MSOutlook.OlDefaultFolders</summary>
	public enum OlDefaultFolders
	{
		olFolderCalendar = 9,
		olFolderConflicts = 19,
		olFolderContacts = 10,
		olFolderDeletedItems = 3,
		olFolderDrafts = 16,
		olFolderInbox = 6,
		olFolderJournal = 11,
		olFolderJunk = 23,
		olFolderLocalFailures = 21,
		olFolderNotes = 12,
		olFolderOutbox = 4,
		olFolderSentMail = 5,
		olFolderServerFailures = 22,
		olFolderSyncIssues = 20,
		olFolderTasks = 13,
		olPublicFoldersAllPublicFolders = 18
	}
}
