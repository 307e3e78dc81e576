using System.Runtime.InteropServices;
using System.Text;

namespace TelveTro.Practice.Infolets.SystemInformation
{
    /// <summary>
    /// The Windows calls the system information reads.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>Fills <paramref name="lpDisplayDevice"/> with the display device of the given index.</summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool EnumDisplayDevices(string lpDevice, uint iDevNum, ref DISPLAY_DEVICE lpDisplayDevice, uint dwFlags);

        /// <summary>Writes the Windows directory into the buffer; returns its length, 0 on failure.</summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern uint GetWindowsDirectory(StringBuilder lpBuffer, uint uSize);
    }
}
