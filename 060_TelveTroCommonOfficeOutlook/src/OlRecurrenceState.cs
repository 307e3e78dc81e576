namespace TelveTro.Common.Office.Outlook {

	/// <summary>Defines constant values for MSOutlook.OlRecurrenceState</summary>
	public enum OlRecurrenceState {
		/// <summary>
		/// Not recurring is 0, the default.
		/// </summary>
		olApptNotRecurring = 0,
		olApptMaster = 1,
		olApptOccurrence = 2,
		olApptException = 3
	}
}
