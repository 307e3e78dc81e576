/*
 * Declares the user32 functions, callback delegates, flags and sequential structures that managed
 * code needs to hook window messages, enable, restyle, place and animate windows, and enumerate
 * windows to send them a registered message. Each struct copies its native layout field by field,
 * so its field order must stay as it is. Any delegate passed to SetWindowsHookEx or EnumWindows
 * must stay referenced for as long as native code may call it, or the collector can free it under
 * the hook.
 */
using System;
using System.Runtime.InteropServices;

namespace CyvaVio.Authenticator.Desktop
{
    /// <summary>
    /// The user32 calls and structures the dialogs use: the message hook of LoginDialog, window
    /// placement and animation, and the aliveness message of the single sign-on tester.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// Extended style that stops a window from becoming the active window when clicked, so it
        /// belongs in the extended-style slot written through SetWindowLong.
        /// </summary>
        public const int WS_EX_NOACTIVATE = 0x08000000;

        /// <summary>
        /// Callback for SetWindowsHookEx; unless it handles the message itself, it should return
        /// what CallNextHookEx gives so other hooks in the chain still run.
        /// </summary>
        public delegate int HookProc(int nCode, IntPtr wParam, IntPtr lParam);

        public delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

        /// <summary>
        /// The direction bits combine with AW_SLIDE; AW_HIDE hides the window instead of showing
        /// it, and AW_BLEND fades instead of moving.
        /// </summary>
        [Flags]
        public enum AnimateWindowFlags : uint
        {
            AW_HOR_POSITIVE = 0x00000001,
            AW_HOR_NEGATIVE = 0x00000002,
            AW_VER_POSITIVE = 0x00000004,
            AW_VER_NEGATIVE = 0x00000008,
            AW_CENTER = 0x00000010,
            AW_HIDE = 0x00010000,
            AW_ACTIVATE = 0x00020000,
            AW_SLIDE = 0x00040000,
            AW_BLEND = 0x00080000
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left, Top, Right, Bottom;
        }

        /// <summary>
        /// Layout of what a call-window-return hook gets through lParam; read it with
        /// Marshal.PtrToStructure, in this exact field order.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct CWPRETSTRUCT
        {
            public IntPtr lResult;
            public IntPtr lParam;
            public IntPtr wParam;
            public int message;
            public IntPtr hWnd;
        }

        /// <summary>
        /// Old and new style values that a style-change message carries through lParam.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct STYLESTRUCT
        {
            public int styleOld;
            public int styleNew;
        }

        /// <summary>
        /// Position, size and z-order that a window-position message carries through lParam; flags
        /// holds the SWP bits.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct WINDOWPOS
        {
            public IntPtr hwnd;
            public IntPtr hwndInsertAfter;
            public int x, y, cx, cy;
            public uint flags;
        }

        /// <summary>
        /// SetLastError lets Marshal.GetLastWin32Error give the cause when the returned hook handle
        /// is zero.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern int SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hInstance, int threadId);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool UnhookWindowsHookEx(int idHook);

        [DllImport("user32.dll")]
        public static extern int CallNextHookEx(int idHook, int nCode, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        public static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint processId);

        [DllImport("user32.dll")]
        public static extern bool EnableWindow(IntPtr hWnd, bool enable);

        [DllImport("user32.dll")]
        public static extern uint SetWindowLong(IntPtr hWnd, int nIndex, uint dwNewLong);

        [DllImport("user32.dll")]
        public static extern IntPtr GetParent(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern bool GetWindowRect(HandleRef hWnd, out RECT rect);

        [DllImport("user32.dll")]
        public static extern bool AnimateWindow(IntPtr hWnd, int time, AnimateWindowFlags flags);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern uint RegisterWindowMessage(string message);

        [DllImport("user32.dll")]
        public static extern bool EnumWindows(EnumWindowsProc lpEnumFunc, IntPtr lParam);

        /// <summary>
        /// Returns zero when the send fails or times out; timeout is in milliseconds, and result
        /// holds the window's reply.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int SendMessageTimeout(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam, uint flags, uint timeout, out IntPtr result);
    }
}
