using System.Runtime.InteropServices;

namespace TelveTro.Practice.Controls
{
    /// <summary>
    /// represents the IFolderFilterSite COM Interface: the browse-for-folder dialog's site that takes
    /// an <see cref="IFolderFilter"/>.
    /// </summary>
    [ComImport]
    [Guid("C0A651F5-B48B-11d2-B5ED-006097C686F6")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IFolderFilterSite
    {
        [PreserveSig]
        int SetFilter([MarshalAs(UnmanagedType.IUnknown)] object punk);
    }
}
