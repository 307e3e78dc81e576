/*
 * Declares interop shapes for a Win32 folder-browse dialog: a callback delegate and a sequential,
 * 8-byte-packed struct laid out like BROWSEINFO. It also holds string constants naming item kinds.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;




namespace TelveTro.Practice.Controls
{
    /// <summary>
    /// Signature of the browse callback; BrowseInfo.lpfn marshals an instance as a native function
    /// pointer.
    /// </summary>
    internal delegate int BFFCALLBACK(IntPtr hwnd, uint uMsg, IntPtr lParam, IntPtr lpData);

    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    internal struct BrowseInfo
    {
        public IntPtr hwndOwner;
        public IntPtr pidlRoot;
        public IntPtr pszDisplayName;
        /// <summary>
        /// Marshalled as a platform-dependent (LPTStr) string.
        /// </summary>
        [MarshalAs(UnmanagedType.LPTStr)]
        public string lpszTitle;
        public int ulFlags;
        [MarshalAs(UnmanagedType.FunctionPtr)]
        public BFFCALLBACK lpfn;
        public IntPtr lParam;
        public int iImage;
    }

    /// <summary>
    /// Each constant's value equals its own identifier.
    /// </summary>
    public static class FileCabinetItemType
    {
        public const string Application = "Application";
        public const string AppFolder = "AppFolder";
        public const string Image = "Image";
        public const string OleItem = "OleItem";
        public const string PageGroup = "PageGroup";
        public const string Page = "Page";
        public const string PdfItem = "PdfItem";
        public const string Archive = "Archive";
    }
}
