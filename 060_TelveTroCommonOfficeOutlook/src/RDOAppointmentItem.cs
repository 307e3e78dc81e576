namespace TelveTro.Common.Office.Outlook {
	using System;
	using System.Runtime.CompilerServices;

	/// <summary>Defines wrapper properties and methods for MSOutlook.RDOAppointmentItem</summary>
	internal interface RDOAppointmentItem : RDOMail {
		/// <summary>
		/// Read-only view; the times come from the store as recorded.
		/// </summary>
		DateTime Start { get; }
		DateTime End { get; }
		bool AllDayEvent { get; }
		/// <summary>
		/// Needed together with EntryID to reopen the item.
		/// </summary>
		string StoreID { get; }
		/// <summary>
		/// Returns an object containing information about any recurring appointment, meeting, or task.
		/// </summary>
		RDORecurrencePattern GetRecurrencePattern();
		/// <summary>
		/// Tells whether this is the master, an occurrence or an exception.
		/// </summary>
		rdoRecurrenceState RecurrenceState { get; }
	}
}
