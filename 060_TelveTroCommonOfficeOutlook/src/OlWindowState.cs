namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines constant values for MSOutlook.OlWindowState</summary>
	internal enum OlWindowState
	{
		/// <summary>
		/// Maximized is 0, the default.
		/// </summary>
		olMaximized = 0,
		olMinimized = 1,
		olNormalWindow = 2
	}
}
