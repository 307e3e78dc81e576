using System;
using System.Runtime.InteropServices;

namespace TelveTro.Common.Controls.ExpressionExplorer {
    internal static class NativeMethods {
        /// <summary>
        /// lParam is passed by reference so the target window can write an int back into it.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, ref int lParam);
    }
}
