namespace TelveTro.Common.Office.Outlook {
	using System;
	using System.Runtime.CompilerServices;

	/// <summary>Defines wrapper properties and methods for MSOutlook.RDOException</summary>
	internal interface RDOException {
		/// <summary>
		/// The changed occurrence; check Deleted before using it.
		/// </summary>
		RDOMail Item { get; }
		bool Deleted { get; }
		/// <summary>
		/// The date the occurrence had before it was changed.
		/// </summary>
		DateTime OriginalDate { get; }
	}
}
