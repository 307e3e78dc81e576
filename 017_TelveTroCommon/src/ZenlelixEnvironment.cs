/*
 * Reports facts about the host machine and process, most of them worked out once in the static
 * constructor. Those facts are whether multi-user Terminal Services is running, whether a registry
 * marker value exists, and the key=value pairs of an optional debug file in the startup folder.
 * ProxyServer and IsDotNetFramework1Dot1Installed read the registry again on every call.
 * OfficeLicensed builds on the marker flag. Because the debug file is read only once, later edits
 * to it are not seen, and any exception thrown while loading it surfaces as a
 * TypeInitializationException on every use of this class.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using TelveTro.Common.Log;

namespace TelveTro.Common
{
    public static class ZenlelixEnvironment
    {
        /// <summary>
        /// VER_SUITENAME selects the wSuiteMask field for comparison, and VER_AND requires every
        /// suite bit set in that mask to be present.
        /// </summary>
        private const uint VER_SUITENAME = 0x40;
        private const byte VER_AND = 6;
        /// <summary>
        /// These are the two suite bits tested by RunningTerminalServices.
        /// </summary>
        private const int VER_SUITE_TERMINAL = 0x10;
        private const int VER_SUITE_SINGLEUSERTS = 0x100;

        private static readonly bool terminalServicesRunning;
        private static readonly bool zenlelixVirtualOffice;
        private static readonly string pathToDebugFile;
        private static readonly bool debugFilePresent;
        private static readonly Dictionary<string, string> debugFileValues;

        /// <summary>
        /// Builds the condition mask that tells VerifyVersionInfo how to compare each selected
        /// field.
        /// </summary>
        [DllImport("ntdll.dll")]
        private static extern ulong VerSetConditionMask(
            ulong dwlConditionMask, 
            uint dwTypeBitMask, 
            byte dwConditionMask);

        /// <summary>
        /// Returns true when the running system matches the fields chosen by dwTypeMask under the
        /// conditions in dwlConditionMask.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern bool VerifyVersionInfo(
            ref OSVersionInfoEx versionInfo, 
            uint dwTypeMask, 
            ulong dwlConditionMask);

        /// <summary>
        /// The order matters: the path must be set before the existence check, and the dictionary
        /// must exist before LoadDebugFileValues fills it.
        /// </summary>
        static ZenlelixEnvironment()
        {
            terminalServicesRunning = RunningTerminalServices();
            zenlelixVirtualOffice = RunningZenlelixVirtualOffice();
            pathToDebugFile = CommonApplication.StartupPath + "\\ZENLELIX.DEBUG";
            debugFilePresent = File.Exists(pathToDebugFile);
            debugFileValues = new Dictionary<string, string>();
            LoadDebugFileValues();
        }

        public static bool DebugFilePresent
        {
            get {return debugFilePresent; }
        }

        public static bool TerminalServicesRunning
        {
            get { return terminalServicesRunning; }
        }

        public static bool ZenlelixVirtualOffice
        {
            get { return zenlelixVirtualOffice; }
        }

        /// <summary>
        /// Returns an empty string when the settings key is missing, when ProxyEnable is absent or
        /// zero, or when ProxyServer is absent. Otherwise it returns the stored text unchanged.
        /// </summary>
        public static string ProxyServer
        {
            get
            {
                var server = string.Empty;
                using (var key = Registry.CurrentUser.OpenSubKey(
                    @"Software\Microsoft\Windows\CurrentVersion\Internet Settings"))
                {
                    if (key != null)
                    {
                        var enabled = false;
                        var value = key.GetValue("ProxyEnable");
                        if (value != null)
                            enabled = (Int32)value != 0;
                        if (enabled)
                        {
                            value = key.GetValue("ProxyServer");
                            if (value != null)
                                server = (string)value;
                        }
                    }
                }
                return server;
            }
        }

        /// <summary>
        /// Returns a new array, so changing it does not touch the stored values. The array is empty
        /// when no debug file was found.
        /// </summary>
        public static string[] AllDebugFileKeys
        {
            get
            {
                var keys = new String[debugFileValues.Keys.Count];
                debugFileValues.Keys.CopyTo(keys, 0);
                return keys;
            }
        }
  
        public static bool InVisualStudio
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// A plain settable flag that defaults to false and is not read anywhere in this class.
        /// </summary>
        public static bool IsDesktopEnvironment { get; set; }

        /// <summary>
        /// Returns true only when the value named "4322" is a string exactly equal to "3706-4322".
        /// A missing key or value gives false, as do the listed exceptions, which are logged as
        /// warnings.
        /// </summary>
        public static bool IsDotNetFramework1Dot1Installed()
        {
            //Microsoft's own code gets the string value as hex bytes and converts that to string
			//in order to perform the comparison, that's why this code is different.
            try
            {
                using (var key = Registry.LocalMachine.OpenSubKey(
                    @"SOFTWARE\Microsoft\.NETFramework\policy\v1.1"))
                {
                    if (key != null)
                    {
                        try
                        {
                            // The "as" cast gives null for a value stored as a non-string type, so
                            // that case falls through to false.
                            var value = key.GetValue("4322") as string;
                            if (value != null)
                                return value.Equals("3706-4322");
                        }
                        catch (IOException ex)
                        {
                            Logger.Warning(ex);
                            // somehow could not access the value with correct type, return false.
                        }
                        catch (UnauthorizedAccessException ex)
                        {
                            Logger.Warning(ex);
                            // somehow could not access the value, return false.
                        }
                    }
                }
            }
            catch (System.Security.SecurityException ex)
            {
                Logger.Warning(ex);
                // this is for opening the key, return false.
            }
            return false;
        }

        /// <summary>
        /// Returns true on NT platforms whose suite includes the terminal bit but not the
        /// single-user bit. Both checks reuse the same condition mask. Every other case, including
        /// non-NT platforms, gives false.
        /// </summary>
        private static bool RunningTerminalServices()
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                UInt64 wConditionMask = 0;
                wConditionMask = VerSetConditionMask(
                    wConditionMask, VER_SUITENAME, VER_AND);
                var osVersionInfo = new OSVersionInfoEx();
                // The size field must be filled in before each VerifyVersionInfo call, which is
                // why the structure is rebuilt for the second check.
                osVersionInfo.dwOSVersionInfoSize = Marshal.SizeOf(osVersionInfo);
                osVersionInfo.wSuiteMask = VER_SUITE_TERMINAL;
                if (VerifyVersionInfo(ref osVersionInfo, VER_SUITENAME, wConditionMask))
                {
                    osVersionInfo = new OSVersionInfoEx();
                    osVersionInfo.dwOSVersionInfoSize = Marshal.SizeOf(osVersionInfo);
                    osVersionInfo.wSuiteMask = VER_SUITE_SINGLEUSERTS;
                    if (VerifyVersionInfo(ref osVersionInfo, VER_SUITENAME, wConditionMask))
                        return false;
                    else
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only checks that a value named "magic" exists; its content is ignored.
        /// </summary>
        private static bool RunningZenlelixVirtualOffice()
        {
            using (var zenlelixKey = Registry.LocalMachine.OpenSubKey(@"Software\Telvetro\TLR"))
            {
                if (zenlelixKey != null)
                {
                    if (zenlelixKey.GetValue("magic") != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Each line is split at its first '='. The key keeps any surrounding spaces, and the value
        /// loses only trailing spaces and tabs. For example, "Level = 3\t" stores key "Level " with
        /// value " 3". Lines without '=' are skipped, and a repeated key keeps its last value.
        /// </summary>
        private static void LoadDebugFileValues()
        {
            if (!debugFilePresent)
                return;
         
            using (var stream = new FileStream(pathToDebugFile, FileMode.Open, FileAccess.Read))
            {
                using (var reader = new StreamReader(stream))
                {
                    var line = reader.ReadLine();
                    while (line != null)
                    {
                        var split = line.IndexOf("=", StringComparison.Ordinal);
                        if (split != -1)
                            debugFileValues[line.Substring(0, split)] = line.Substring(split + 1).TrimEnd(new [] {' ','\t'});

                        line = reader.ReadLine();
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the key is absent. Lookup uses the dictionary's default ordinal,
        /// case-sensitive comparison, so the key must match the text before '=' exactly, including
        /// spaces.
        /// </summary>
        public static string GetDebugValue(string key)
        {
            if (debugFileValues.TryGetValue(key, out var result))
                return result;
            return null;
        }

        /// <summary>
        /// Returns true outside the virtual office; inside it, the answer depends only on whether
        /// that fixed path exists.
        /// </summary>
        public static bool OfficeLicensed()
        {
            if (!ZenlelixVirtualOffice)
                return true;
            return File.Exists(@"Y:\vosystem\msoffice");
        }
    }
}
