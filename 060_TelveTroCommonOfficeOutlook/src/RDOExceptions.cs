/*
 * Collection of recurrence exceptions, each with its item, a deleted flag and its original date.
 */
namespace TelveTro.Common.Office.Outlook {

	using System.Collections;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	/// <summary>Defines wrapper properties and methods for MSOutlook.RDOExceptions</summary>
	internal interface RDOExceptions {
		/// <summary>
		/// The index is marshalled as a VARIANT.
		/// </summary>
		RDOException Item([In] [MarshalAs(UnmanagedType.Struct)] object Index);
		IEnumerator GetEnumerator();
		int Count { get; }
	}
}
