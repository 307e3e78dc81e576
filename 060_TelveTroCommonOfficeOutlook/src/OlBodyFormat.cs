namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines constant values for MSOutlook.OlBodyFormat</summary>
	public enum OlBodyFormat
	{
		/// <summary>
		/// These values are passed straight to the client, so they must not be renumbered.
		/// </summary>
		olFormatHTML = 2,
		olFormatPlain = 1,
		olFormatRichText = 3,
		olFormatUnspecified = 0
	}
}
