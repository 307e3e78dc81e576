namespace TelveTro.Practice.Controls
{
    using System;
    using System.Runtime.InteropServices;
    using COMTypes=System.Runtime.InteropServices.ComTypes;

    /// <summary>
	/// represents an IFolderFilter COM Interface.
	/// </summary>
	[ComImportAttribute()]
	[GuidAttribute("9CC22886-DC8E-11d2-B1D0-00C04F8EEB3E")]
	[InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface IFolderFilter
	{
		/// <summary>
		/// ShouldShow method
		/// </summary>
		/// <param name="psf">Pointer to the IShellFolder interface representing the parent folder for the current folder.</param>
		/// <param name="pidlFolder">Pointer to an item identifier list that specifies the fully qualified PIDL of the folder or an item identifier that specifies the parent folder's ITEMID in the pidlItem parameter.</param>
		/// <param name="pidlItem">Pointer to an item identifier for the folder within its parent folder.</param>
		[PreserveSig()]
		int ShouldShow(
			[MarshalAs(UnmanagedType.Interface)]
			object psf,
			IntPtr pidlFolder,
			IntPtr pidlItem);
		/// <summary>
		/// GetEnumFlags method
		/// </summary>
		[PreserveSig()]
		int GetEnumFlags(
			[MarshalAs(UnmanagedType.Interface)]
			object psf,
			IntPtr pidlFolder,
			IntPtr phwnd,
			out uint pgrfFlags);
	}
}
