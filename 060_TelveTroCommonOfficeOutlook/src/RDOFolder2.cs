using System;
using System.Runtime.CompilerServices;

namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines wrapper properties and methods for MSOutlook.RDOFolder2</summary>
	internal interface RDOFolder2 : RDOFolder {
	  /// <summary>Returns a collection of RDOItem objects in a folder based on a particular timeframe.</summary>
    RDOItems GetActivitiesForTimeRange(DateTime StartTime, DateTime EndTime, bool SortAscending);
		/// <summary>Returns an object containing information about any recurring appointment, meeting, or task.</summary>
		RDORecurrencePattern GetRecurrencePattern();
	}
}
