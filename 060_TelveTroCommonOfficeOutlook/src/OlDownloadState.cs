namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines constant values for MSOutlook.OlDownloadState</summary>
	public enum OlDownloadState {
		/// <summary>
		/// A header-only item has to be downloaded before its body can be read.
		/// </summary>
		olFullItem = 1,
		olHeaderOnly = 0
	}
}
