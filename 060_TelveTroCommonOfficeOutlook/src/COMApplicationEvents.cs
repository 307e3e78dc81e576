/*
 * IDispatch event interface with the same GUID as ApplicationEvents; Outlook binds each member by
 * its DispId, not by its name or order.
 */
namespace TelveTro.Common.Office.Outlook {

	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[Guid("0006304E-0000-0000-C000-000000000046")]
	[TypeLibType(TypeLibTypeFlags.FDispatchable)]
	public interface COMApplicationEvents {
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(61443)]
		void NewMail();
		/// <summary>
		/// Cancel is passed by reference, so a sink can set it to true to stop the item from being
		/// sent.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(61442)]
		void ItemSend([In] [MarshalAs(UnmanagedType.IDispatch)] object Item, [In] [Out] ref bool Cancel);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(64144)]
		void MAPILogonComplete();
	}
}
