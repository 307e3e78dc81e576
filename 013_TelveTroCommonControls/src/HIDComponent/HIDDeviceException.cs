/*
 * Exception type for HID device errors that can carry the last Win32 error code in its message.
 */
using System;

namespace TelveTro.Common.Controls.HIDComponent
{
	public class HIDDeviceException : ApplicationException
	{
		/// <summary>
		/// Call this right after the failing Win32 call, before another call overwrites the error;
		/// error 5 yields "Msg:text WinEr:00000005".
		/// </summary>
		public static HIDDeviceException GenerateWithWinError(string strMessage) {
			return new HIDDeviceException(String.Format("Msg:{0} WinEr:{1:X8}", strMessage,  System.Runtime.InteropServices.Marshal.GetLastWin32Error()));
		}

		public HIDDeviceException(string strMessage)
			:base(strMessage)
		{
		}

	}
}
