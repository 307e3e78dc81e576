/*
 * Tracking codes 0 through 7, listed alphabetically rather than in numeric order; olTrackingNone,
 * at 0, is the default value.
 */
namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines constant values for MSOutlook.OlTrackingStatus</summary>
	public enum OlTrackingStatus {
		olTrackingDelivered = 1,
		olTrackingNone = 0,
		olTrackingNotDelivered = 2,
		olTrackingNotRead = 3,
		olTrackingRead = 6,
		olTrackingRecallFailure = 4,
		olTrackingRecallSuccess = 5,
		olTrackingReplied = 7
	}
}
