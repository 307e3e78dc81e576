/*
 * Checks that the custom URL protocols used for browser callbacks are registered under
 * HKEY_LOCAL_MACHINE\Software\Classes and that the registered handler executable exists. The
 * constructor builds three lists of expected registry values: one base protocol that is always
 * checked, two extra protocols for the en-CA and fr-CA locales, and one for en-GB.
 * IsRegistryKeysAndBrowserHandlerFilePresent reads each entry through VerifyRegistryKey and stops
 * at the first failure. File-path entries also have their command line parsed to confirm that the
 * executable is on disk.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace CyvaVio.Authenticator.Desktop.BrowserHandlerHelpers
{
    internal class BrowserHandlerRegistryChecker
    {
        /// <summary>
        /// Only its Locale is read, to choose which extra protocol lists are checked.
        /// </summary>
        private ConfigurationBundle Configure { get; }
        private readonly List<RegistryKeyClass> registryKeys;
        private readonly List<RegistryKeyClass> registryKeysCA;
        private readonly List<RegistryKeyClass> registryKeysUK;

        public BrowserHandlerRegistryChecker(ConfigurationBundle configurationBundle)
        {
            this.Configure = configurationBundle ?? throw new ArgumentNullException(nameof(configurationBundle));
            this.registryKeys = new List<RegistryKeyClass>();
            this.AddProtocolRegistryKeys(this.registryKeys, "com.cyvavio.csdesktop");

            this.registryKeysCA = new List<RegistryKeyClass>();
            this.AddProtocolRegistryKeys(this.registryKeysCA, "com.cyvavio.dtendesktop");
            this.AddProtocolRegistryKeys(this.registryKeysCA, "com.cyvavio.dtfrdesktop");

            this.registryKeysUK = new List<RegistryKeyClass>();
            this.AddProtocolRegistryKeys(this.registryKeysUK, "com.cyvavio.digitadesktop");
        }

        /// <summary>
        /// Describes one expected registry value: the full key path, the value name (an empty name
        /// means the key's default value), and whether the value is a command line whose executable
        /// must exist.
        /// </summary>
        private class RegistryKeyClass
        {
            public string KeyName { get; set; }
            public string ValueName { get; set; }
            public string Value { get; set; }
            public bool IsFilePath { get; set; }
        }

        /// <summary>
        /// Adds three entries for one protocol: the key's default value, its "URL Protocol" value,
        /// and the default value of the shell\open\command subkey, which is the only one checked as
        /// a file path.
        /// </summary>
        private void AddProtocolRegistryKeys(List<RegistryKeyClass> registryKeys, string protocolName)
        {
            registryKeys.Add(
                new RegistryKeyClass()
                {
                    KeyName = @"HKEY_LOCAL_MACHINE\Software\Classes\" + protocolName,
                    ValueName = "",
                    Value = @"URL:com.cyvavio.csdesktop",
                    IsFilePath = false
                }
            );

            registryKeys.Add(
                new RegistryKeyClass()
                {
                    KeyName = @"HKEY_LOCAL_MACHINE\Software\Classes\" + protocolName,
                    ValueName = "URL Protocol",
                    Value = @"com.cyvavio.csdesktop",
                    IsFilePath = false
                }
            );

            registryKeys.Add(
                new RegistryKeyClass()
                {
                    KeyName = @"HKEY_LOCAL_MACHINE\Software\Classes\" + protocolName + @"\shell\open\command",
                    ValueName = "",
                    Value = string.Empty,  // browser handler full path is valid for exe files.
                    IsFilePath = true
                }
            );
        }

        //Verify browser handler file full path
        private bool IsBrowserHandlerFullNameCorrect(string registryValue)
        {
            if (string.IsNullOrEmpty(registryValue))
            {
                return false;
            }

            // Accepts an optionally quoted path followed by whitespace and an optionally quoted
            // %1; for example, "\"C:\\App\\h.exe\" \"%1\"" captures C:\App\h.exe. A command with
            // no %1 argument fails the match.
            Match match = Regex.Match(registryValue, "\"?(.*?)\"?\\s+\"?%1\"?");
            if (!match.Success)
            {
                return false;
            }

            // File.Exists returns false for a missing file and also for a path it cannot access.
            return File.Exists(match.Groups[1].Value);
        }

        //Are registry keys and browser handler file present
        public bool IsRegistryKeysAndBrowserHandlerFilePresent()
        {
            // The base protocol entries are required for every locale.
            foreach (var registryKey in registryKeys)
            {
                if (!VerifyRegistryKey(registryKey))
                {
                    return false;
                }
            }

            // Locale matching is exact and case-sensitive; any locale other than these three needs
            // only the base entries.
            if (Configure.Locale ==  "en-CA" || Configure.Locale == "fr-CA")
            {
                foreach (var registryKey in registryKeysCA)
                {
                    if (!VerifyRegistryKey(registryKey))
                    {
                        return false;
                    }
                }
            }

            if (Configure.Locale == "en-GB")
            {
                foreach (var registryKey in registryKeysUK)
                {
                    if (!VerifyRegistryKey(registryKey))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private bool VerifyRegistryKey(RegistryKeyClass registryKey)
        {
            // Registry.GetValue returns null both when the key is missing and, with a null
            // default, when the value name is missing, so both cases fail below.
            var registryValue = Registry.GetValue(registryKey.KeyName, registryKey.ValueName, null);
            // An entry passes when its value exists and is non-empty, and, for file-path entries,
            // when the command points at an existing file.
            if (registryValue == null ||
               string.IsNullOrEmpty(registryValue.ToString()) ||
               (registryKey.IsFilePath && (!IsBrowserHandlerFullNameCorrect(registryValue.ToString()))))
            {
                return false;
            }

            return true;
        }
    }
}
