/*
 * Declares the Win32 entry points that the folder browser and the payment window call directly.
 * Each call passes straight to shell32 or user32, and the caller handles marshalling and any
 * failure result.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace TelveTro.Practice.Controls
{
    /// <summary>The Windows shell and user32 calls of the folder browser (FileSystemBrowser) and the payment window (SecurePayBrowser).</summary>
    internal static class NativeMethods
    {
        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        internal static extern IntPtr SHBrowseForFolder(ref BrowseInfo lpbi);

        /// <summary>
        /// Writes the path into the caller's StringBuilder, so it must already have room for a full
        /// path.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool SHGetPathFromIDList(IntPtr pidl, StringBuilder pszPath);

        [DllImport("user32.dll")]
        internal static extern IntPtr GetActiveWindow();

        /// <summary>
        /// Value passed as nCmdShow to ShowWindow.
        /// </summary>
        internal const int SW_SHOWNORMAL = 1;

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        /// <summary>
        /// The string lParam is marshalled as a pointer to a Unicode string for the duration of the
        /// call.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        internal static extern IntPtr SendMessage(IntPtr hWnd, uint msg, int wParam, string lParam);
    }
}
