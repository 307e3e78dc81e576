using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace TelveTro.Practice
{
    /// <summary>The user32 calls of the start: window handle counts for the crash log and bringing a running instance to the front.</summary>
    internal static class NativeMethods
    {
        private const uint GR_GDIOBJECTS = 0;
        private const uint GR_USEROBJECTS = 1;

        [DllImport("user32.dll")]
        private static extern uint GetGuiResources(IntPtr hProcess, uint uiFlags);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>GDI objects this process holds.</summary>
        internal static uint GdiGuiResources()
        {
            using (Process current = Process.GetCurrentProcess())
            {
                return GetGuiResources(current.Handle, GR_GDIOBJECTS);
            }
        }

        /// <summary>USER objects (windows, menus, cursors) this process holds.</summary>
        internal static uint UserGuiResources()
        {
            using (Process current = Process.GetCurrentProcess())
            {
                return GetGuiResources(current.Handle, GR_USEROBJECTS);
            }
        }
    }
}
