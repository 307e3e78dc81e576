namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines constant values for MSOutlook.OlRemoteStatus</summary>
	public enum OlRemoteStatus
	{
		/// <summary>
		/// None is 0 and unmarked is 1; the two are different states.
		/// </summary>
		olMarkedForCopy = 3,
		olMarkedForDelete = 4,
		olMarkedForDownload = 2,
		olRemoteStatusNone = 0,
		olUnMarked = 1
	}
}
