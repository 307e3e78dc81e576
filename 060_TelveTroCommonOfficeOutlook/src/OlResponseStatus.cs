/*
 * Meeting response codes, listed alphabetically; olResponseNone, at 0, is the default value.
 */
namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines constant values for MSOutlook.OlResponseStatus</summary>
	public enum OlResponseStatus
	{
		olResponseAccepted = 3,
		olResponseDeclined = 4,
		olResponseNone = 0,
		olResponseNotResponded = 5,
		olResponseOrganized = 1,
		olResponseTentative = 2
	}
}
