namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines constant values for MSOutlook.OlStoreType</summary>
	internal enum OlStoreType
	{
		/// <summary>
		/// Default is 1, not 0.
		/// </summary>
		olStoreANSI = 3,
		olStoreDefault = 1,
		olStoreUnicode = 2
	}
}
