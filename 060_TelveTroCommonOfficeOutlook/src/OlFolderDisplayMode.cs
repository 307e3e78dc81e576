namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines constant values for MSOutlook.OlFolderDisplayMode</summary>
	public enum OlFolderDisplayMode
	{
		/// <summary>
		/// Normal is 0, so it is the default.
		/// </summary>
		olFolderDisplayFolderOnly = 1,
		olFolderDisplayNoNavigation = 2,
		olFolderDisplayNormal = 0
	}
}
