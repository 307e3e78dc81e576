/*
 * IDispatch event interface for item collections, with the same GUID as ItemsEvents; Outlook calls
 * each member by its DispId.
 */
namespace TelveTro.Common.Office.Outlook {

	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[Guid("00063077-0000-0000-C000-000000000046")]
	[TypeLibType(TypeLibTypeFlags.FDispatchable)]
	public interface COMItemsEvents {
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(61441)]
		void ItemAdd(object Item);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(61442)]
		void ItemChange(object Item);
		/// <summary>
		/// ItemRemove carries no item, which matches the plain EventHandler on ItemsEvents.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(61443)]
		void ItemRemove();
	}
}
