namespace TelveTro.Common.Office.Outlook {

	/// <summary>Defines constant values for MSOutlook.OpenRecurringItemChoice</summary>
	public enum OpenRecurringItemChoice
	{
		/// <summary>
		/// Occurrence is 0, the default.
		/// </summary>
		OpenOccurrence = 0,
		OpenSeries = 1
	}

}
