namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines constant values for MSOutlook.OlImportance</summary>
	public enum OlImportance
	{
		/// <summary>
		/// Normal is 1; 0 means low, not unset.
		/// </summary>
		olImportanceLow = 0,
		olImportanceNormal = 1,
		olImportanceHigh = 2
	}
}
