using System;

namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines wrapper properties and methods for MSOutlook.RecurrencePattern</summary>
	public interface RecurrencePattern : Common {
		/// <summary>Returns the occurrence of the series that starts at the given date and time.</summary>
		Item GetOccurrence(DateTime StartDate);
	}
}
