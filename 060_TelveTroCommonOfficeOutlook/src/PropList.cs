/*
 * Late-bound list of integer values that are read through IDispatch.
 */
namespace TelveTro.Common.Office.Outlook {

	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	internal interface PropList {
		int Count {
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(1)]
			get;
		}
		/// <summary>
		/// DispId 0 makes the indexer the object's default member.
		/// </summary>
		int this[int Index] {
			[TypeLibFunc(0x300)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(0)]
			get;
		}
	}
}
