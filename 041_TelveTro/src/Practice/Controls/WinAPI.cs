using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace TelveTro.Practice.Controls
{
    // ReSharper disable InconsistentNaming
    public static class WinAPI
    {
        private const int WM_SETREDRAW = 0xB;

        /// <summary>
        /// Sends the specified message to a window or windows. The SendMessage function calls the window procedure for the specified window and does not return until the window procedure has processed the message.
        /// </summary>
        /// <param name="hWnd">A handle to the window whose window procedure will receive the message. If this parameter is HWND_BROADCAST ((HWND)0xffff), the message is sent to all top-level windows in the system, including disabled or invisible unowned windows, overlapped windows, and pop-up windows; but the message is not sent to child windows.</param>
        /// <param name="msg">The message to be sent.</param>
        /// <param name="wParam">This parameter can be 0(false) or 1(true).</param>
        /// <param name="lParam">This parameter MUST BE NULL.</param>
        /// <returns>The return value specifies the result of the message processing; it depends on the message sent.</returns>
        [DllImport("user32", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessageBoolean(HandleRef hWnd, int msg, bool wParam, IntPtr lParam);

        private static void SetWindowRedraw(HandleRef hwnd, bool setRedraw)
        {
            SendMessageBoolean(hwnd, WM_SETREDRAW, setRedraw, IntPtr.Zero);
        }

        /// <summary>
        /// Reading Handle creates the window handle if none exists yet. Every call must be paired
        /// with EndUpdate, or the control stays frozen with no redraw.
        /// </summary>
        public static void BeginUpdate(Control control)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }

            SetWindowRedraw(new HandleRef(control, control.Handle), false);
        }

        public static void EndUpdate(Control control)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }

            SetWindowRedraw(new HandleRef(control, control.Handle), true);
            // WM_SETREDRAW does not repaint by itself, so the control and its children are
            // invalidated to show the changes made while frozen.
            control.Invalidate(true);
        }
    }
    // ReSharper restore InconsistentNaming
}
