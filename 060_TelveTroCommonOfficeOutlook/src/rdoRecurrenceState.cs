namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines constant values for the recurrence state of an RDO appointment (same values as OlRecurrenceState)</summary>
	internal enum rdoRecurrenceState {
		olApptNotRecurring = 0,
		olApptMaster = 1,
		olApptOccurrence = 2,
		olApptException = 3
	}
}
