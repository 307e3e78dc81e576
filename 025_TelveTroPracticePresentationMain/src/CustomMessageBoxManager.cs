using System;
using System.Runtime.InteropServices;
using System.Text;

namespace TelveTro.Practice.Presentation.Main
{
	/// <summary>
	/// Gives the buttons of the message boxes shown on this thread other captions. Set the
	/// captions, call Register before MessageBox.Show and Unregister after it: while registered, a
	/// window hook renames the OK and Cancel buttons of each message box as it opens.
	/// </summary>
	internal static class CustomMessageBoxManager
	{
		private const int WH_CALLWNDPROCRET = 12;
		private const int WM_INITDIALOG = 0x0110;
		private const int IDOK = 1;
		private const int IDCANCEL = 2;

		private delegate IntPtr HookProc(int nCode, IntPtr wParam, IntPtr lParam);

		[StructLayout(LayoutKind.Sequential)]
		private struct CWPRETSTRUCT
		{
			public IntPtr lResult;
			public IntPtr lParam;
			public IntPtr wParam;
			public uint message;
			public IntPtr hwnd;
		}

		[DllImport("user32.dll", SetLastError = true)]
		private static extern IntPtr SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hInstance, int threadId);

		[DllImport("user32.dll", SetLastError = true)]
		private static extern bool UnhookWindowsHookEx(IntPtr idHook);

		[DllImport("user32.dll")]
		private static extern IntPtr CallNextHookEx(IntPtr idHook, int nCode, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		private static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		private static extern bool SetDlgItemText(IntPtr hDlg, int nIDDlgItem, string lpString);

		[DllImport("kernel32.dll")]
		private static extern int GetCurrentThreadId();

		// Kept in a field so the delegate handed to the hook is not collected while registered.
		private static readonly HookProc _hookProc = MessageBoxHookProc;
		private static IntPtr _hook = IntPtr.Zero;

		/// <summary>Caption for the OK button; null leaves it as it is.</summary>
		public static string OK { get; set; }

		/// <summary>Caption for the Cancel button; null leaves it as it is.</summary>
		public static string Cancel { get; set; }

		public static void Register()
		{
			if (_hook != IntPtr.Zero)
				throw new NotSupportedException("One hook per thread allowed.");
			_hook = SetWindowsHookEx(WH_CALLWNDPROCRET, _hookProc, IntPtr.Zero, GetCurrentThreadId());
		}

		public static void Unregister()
		{
			if (_hook != IntPtr.Zero)
			{
				UnhookWindowsHookEx(_hook);
				_hook = IntPtr.Zero;
			}
		}

		private static IntPtr MessageBoxHookProc(int nCode, IntPtr wParam, IntPtr lParam)
		{
			if (nCode >= 0)
			{
				var msg = (CWPRETSTRUCT)Marshal.PtrToStructure(lParam, typeof(CWPRETSTRUCT));
				// A message box is a dialog of class #32770; its buttons are named when it initialises.
				if (msg.message == WM_INITDIALOG)
				{
					var className = new StringBuilder(10);
					GetClassName(msg.hwnd, className, className.Capacity);
					if (className.ToString() == "#32770")
					{
						if (OK != null)
							SetDlgItemText(msg.hwnd, IDOK, OK);
						if (Cancel != null)
							SetDlgItemText(msg.hwnd, IDCANCEL, Cancel);
					}
				}
			}
			return CallNextHookEx(_hook, nCode, wParam, lParam);
		}
	}
}
