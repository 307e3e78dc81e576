// The Windows calls the WM_COPYDATA channels use (missing from the tree; written for CopyDataObject).
using System;
using System.Runtime.InteropServices;

namespace TelveTro.Common.Windows.CopyData
{
    internal static class NativeMethods
    {
        /// <summary>
        /// During SendMessage, Windows copies the block that lpData points to into the receiving
        /// process.
        /// </summary>
        internal const int WM_COPYDATA = 0x004A;

        /// <summary>
        /// The sequential layout keeps the native field order: dwData, cbData, lpData.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            public IntPtr lpData;
        }

        /// <summary>
        /// Returning true continues the enumeration; returning false stops it.
        /// </summary>
        internal delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool EnumWindows(EnumWindowsProc lpEnumFunc, IntPtr lParam);

        /// <summary>
        /// Returns zero when the window has no property of that name, which Send treats as not
        /// listening.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        internal static extern IntPtr GetProp(IntPtr hWnd, string lpString);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool SetProp(IntPtr hWnd, string lpString, IntPtr hData);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        internal static extern IntPtr RemoveProp(IntPtr hWnd, string lpString);

        /// <summary>
        /// The ref parameter passes the struct's address as lParam. The call blocks until the
        /// receiver's window procedure returns.
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref COPYDATASTRUCT lParam);
    }
}
