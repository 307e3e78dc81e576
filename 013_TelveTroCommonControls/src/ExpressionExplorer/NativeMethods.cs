using System;
using System.Runtime.InteropServices;

namespace TelveTro.Common.Controls.ExpressionExplorer {
    internal static class NativeMethods {
        /// <summary>Sets the tab stops of a multi-line edit control (Win32 message).</summary>
        public const uint EM_SETTABSTOPS = 0x00CB;

        /// <summary>
        /// lParam is passed by reference so the target window can write an int back into it.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, ref int lParam);
    }
}
