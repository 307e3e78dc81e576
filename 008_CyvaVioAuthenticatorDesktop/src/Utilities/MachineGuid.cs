using System;
using Microsoft.Win32;

namespace CyvaVio.Authenticator.Desktop.Utilities
{
    /// <summary>
    /// The machine's id as Windows records it (HKLM\SOFTWARE\Microsoft\Cryptography, MachineGuid),
    /// read from the 64-bit view; Guid.Empty when it cannot be read.
    /// </summary>
    internal static class MachineGuid
    {
        private static Guid? cached;

        public static Guid Get()
        {
            if (cached.HasValue)
            {
                return cached.Value;
            }
            var result = Guid.Empty;
            try
            {
                using (var hive = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                using (var key = hive.OpenSubKey(@"SOFTWARE\Microsoft\Cryptography"))
                {
                    if (key?.GetValue("MachineGuid") is string text && Guid.TryParse(text, out var guid))
                    {
                        result = guid;
                    }
                }
            }
            catch (Exception)
            {
            }
            cached = result;
            return result;
        }
    }
}
