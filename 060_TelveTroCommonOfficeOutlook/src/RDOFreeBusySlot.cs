using System;
using System.Runtime.CompilerServices;

namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines wrapper properties and methods for MSOutlook.RDOFreeBusySlot</summary>
	internal interface RDOFreeBusySlot {
		/// <summary>
		/// Start and end of one slot with a single busy status.
		/// </summary>
		DateTime Start { get; }
		DateTime End { get; }
		rdoBusyStatus BusyStatus { get; }
	}
}
