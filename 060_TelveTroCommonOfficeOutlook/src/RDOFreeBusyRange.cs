using System;
using System.Collections;
using System.Runtime.CompilerServices;

namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines wrapper properties and methods for MSOutlook.RDOFreeBusyRange.</summary>
	internal interface RDOFreeBusyRange {
		/// <summary>
		/// Number of slots in the range.
		/// </summary>
		int Count { get; }
		/// <summary>
		/// Returns one slot by index.
		/// </summary>
		RDOFreeBusySlot Item(int Index);

    /// <summary>
    /// Returns an enumerator.
    /// </summary>
    IEnumerator GetEnumerator();
    /// <summary>
    /// The span covered and when the data was last refreshed.
    /// </summary>
    DateTime Start { get; }
    DateTime End { get; }
    DateTime LastUpdated { get; }
	}
}
