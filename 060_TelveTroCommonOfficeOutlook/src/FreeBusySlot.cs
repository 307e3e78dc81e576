namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines wrapper properties and methods for MSOutlook.FreeBusySlot</summary>
	internal interface FreeBusySlot {
		/// <summary>Gets or sets the DateTime value that represents the start time</summary>
		System.DateTime Start { get; }
		/// <summary>Gets or sets the DateTime value that represents the end time.</summary>
		System.DateTime End { get; }
		/// <summary>Gets or sets the busy status for this slot</summary>
		rdoBusyStatus BusyStatus { get; }
	}
}
