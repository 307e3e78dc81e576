namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines constant values for the busy status of a free/busy slot</summary>
	internal enum rdoBusyStatus {
		olFree = 0,
		olTentative = 1,
		olBusy = 2,
		olOutOfOffice = 3
	}
}
