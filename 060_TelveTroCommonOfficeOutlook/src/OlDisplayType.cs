/*
 * Entry kinds returned by AddressEntry.DisplayType; olUser, at 0, is the enum's default value.
 */
namespace TelveTro.Common.Office.Outlook {

	/// <summary>Defines constant values for MSOutlook.OlDisplayType</summary>
	public enum OlDisplayType
	{
		olAgent = 3,
		olDistList = 1,
		olForum = 2,
		olOrganization = 4,
		olPrivateDistList = 5,
		olRemoteUser = 6,
		olUser = 0
	}
}
