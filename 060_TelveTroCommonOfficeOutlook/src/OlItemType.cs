/*
 * Item kinds passed to CreateItem and Items.Add; olMailItem is 0 and therefore the default value.
 */
namespace TelveTro.Common.Office.Outlook {

	/// <summary>Defines constant values for MSOutlook.OlItemType</summary>
	public enum OlItemType {
		olAppointmentItem = 1,
		olContactItem = 2,
		olDistributionListItem = 7,
		olJournalItem = 4,
		olMailItem = 0,
		olNoteItem = 5,
		olPostItem = 6,
		olTaskItem = 3,
	}
}
