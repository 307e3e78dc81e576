namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines constant values for MSOutlook.OlSensitivity</summary>
	public enum OlSensitivity {
		/// <summary>
		/// Normal is 0, the default.
		/// </summary>
		olConfidential = 3,
		olNormal = 0,
		olPersonal = 1,
		olPrivate = 2
	}
}
