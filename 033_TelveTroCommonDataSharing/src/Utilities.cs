/*
 * Gathers static helpers for exception triage, call logging, and finding where applications are
 * installed and keep their data. Install paths come from the default value of the machine-wide
 * registry App Paths entry for each executable, with surrounding quotes stripped. Most data paths
 * start from AppConfigFile.AppDataPath, step to its parent folder and look there for a product
 * folder. Path lookups return an empty string rather than null when nothing is found.
 */
namespace TelveTro.Common.Datasharing
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Text.RegularExpressions;
    using JetBrains.Annotations;
    using Microsoft.Win32;
    using ProgressDialog;

    public static class Utilities
    {
        /// <summary>
        ///  Inspects a given exception and determines if we should handle or rethrow it.
        /// </summary>
        /// <param name="ex">The exception to inspect.</param>
        /// <returns>True if the exception was handled, false otherwise.</returns>
        public static bool HandleException([CanBeNull]Exception ex)
        {
            if (ex == null)
            {
                Log.Logger.Warning("HandleException given null parameter");
                return false;
            }

            // The is checks also match subclasses, so any type derived from one of these counts as
            // handled; every other exception is logged at error level and reported as unhandled so
            // the caller can rethrow it.
            if (ex is AccessViolationException ||
                ex is COMException ||
                ex is FileNotFoundException ||
                ex is NullReferenceException ||
                ex is SEHException ||
                ex is TargetInvocationException ||
                ex is UnauthorizedAccessException ||
                ex is Win32Exception)
            {
                Log.Logger.Warning(ex);
                return true;
            }

            Log.Logger.Error(ex);
            return false;
        }

        /// <summary>
        /// Logs a call to the specified method.
        /// </summary>
        /// <param name="methodNameAndParameters">The method name and parameters (all formatted as strings).</param>
        public static void LogMethodCall([CanBeNull]params string[] methodNameAndParameters)
        {
            // A null array arrives when a caller passes null explicitly as the single params
            // argument.
            if (methodNameAndParameters == null || methodNameAndParameters.Length == 0)
            {
                Log.Logger.Info("Datasharing: method called.");
                return;
            }

            if (methodNameAndParameters.Length == 1)
            {
                Log.Logger.Info(StringFormatter.Format("Datasharing: '{0}' method called with no parameters.", methodNameAndParameters[0]));
                return;
            }

            // It contains a method name followed by multiple parameters.
            StringBuilder sb = new StringBuilder();
            // The first element is the method name and the rest are arguments; for example
            // ("Init", "42", null) logs: Datasharing: 'Init' method called with parameters: '42',
            // '(null)'.
            sb.Append(StringFormatter.Format("Datasharing: '{0}' method called with parameters: ", methodNameAndParameters[0]));
            for (int i = 1; i < methodNameAndParameters.Length; i++)
            {
                string formatString = i == methodNameAndParameters.Length - 1 ? "'{0}'" : "'{0}', ";
                sb.Append(StringFormatter.Format(formatString, methodNameAndParameters[i] ?? "(null)"));
            }

            Log.Logger.Info(sb.ToString());
        }

        /// <summary>
        /// Reads the unnamed default value of the App Paths subkey named after the executable under
        /// HKEY_LOCAL_MACHINE, with Path.Combine supplying the backslash in the key path. Returns
        /// an empty string when the key or value is missing or the read fails.
        /// </summary>
        [NotNull]
        private static string GetAppPath([NotNull]string executableFileName)
        {
            return GetLocalMachineKeyValue(
                Path.Combine(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths", executableFileName),
                string.Empty /* default value */);
        }

        [NotNull]
        public static string FileCabinetPath
        {
            get { return UnquotePath(GetAppPath("FCAB.exe")); }
        }

        /// <summary>
        /// Strips one pair of double quotes only when both ends carry one: "C:\A\B.exe" becomes
        /// C:\A\B.exe, while a lone quote character or a string quoted on one side only comes back
        /// unchanged.
        /// </summary>
        [NotNull]
        private static string UnquotePath([NotNull]string path)
        {
            if (path.Length > 1 && path[0] == '"' && path[path.Length - 1] == '"')
            {
                return path.Substring(1, path.Length - 2);
            }

            return path;
        }

        [NotNull]
        public static string DepreciationPath
        {
            get { return UnquotePath(GetAppPath("DSW.exe")); }
        }

        /// <summary>
        /// Unlike GetAppPath, this searches every App Paths subkey for a versioned executable name
        /// and reads the default value of the one that sorts last. Any exception is logged at error
        /// level and yields an empty string.
        /// </summary>
        [NotNull]
        public static string UltraTaxPath
        {
            get
            {
                try
                {
                    using (var appPathsKey = Registry.LocalMachine.OpenSubKey(
                        @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths"))
                    {
                        if (appPathsKey != null)
                        {
                            // Get the subkeys for App Paths.
                            var subKeyNames = appPathsKey.GetSubKeyNames();
                            // The pattern is unanchored and its dot matches any character, so a
                            // name only has to contain utw, two digits from 00 to 89, any one
                            // character and exe. The fixed two-digit width keeps text order equal
                            // to numeric order.
                            var utRegex = new Regex(@"utw[0-8]\d.exe", RegexOptions.IgnoreCase);
                            var utSubKeyNames = Array.FindAll(subKeyNames, name => utRegex.Match(name).Success);

                            // They come in alphabetical order (i.e. UTW14.exe, UTW15.exe, UTW16.exe).
                            // So we'll reverse the order and take the first one.
                            Array.Sort(utSubKeyNames);
                            // Array.Sort above uses the default culture-aware comparer rather than
                            // an ordinal one; because only the fixed-width digits vary, the
                            // highest version still lands first.
                            Array.Reverse(utSubKeyNames);

                            // If we didn't find any keys, return an empty string.
                            if (utSubKeyNames.Length == 0 || string.IsNullOrEmpty(utSubKeyNames[0]))
                            {
                                return string.Empty;
                            }

                            // We have the key here, let's get out the value.
                            using (var exeKey = appPathsKey.OpenSubKey(utSubKeyNames[0]))
                            {
                                if (exeKey != null)
                                {
                                    // An empty value name reads the key's default value; a value
                                    // that is not a string becomes an empty string through the as
                                    // cast.
                                    return UnquotePath(exeKey.GetValue(string.Empty) as string ?? string.Empty);
                                }
                            }
                        }

                        return string.Empty;
                    }
                }
                catch (Exception ex)
                {
                    Log.Logger.Error(ex);
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// A value that is not a string is returned through ToString; a missing key, a missing
        /// value or any exception (logged as a warning) yields an empty string.
        /// </summary>
        [NotNull]
        private static string GetLocalMachineKeyValue(
            [NotNull]string subKeyName,
            [NotNull]string valueName)
        {
            try
            {
                using (var subKey = Registry.LocalMachine.OpenSubKey(subKeyName))
                {
                    if (subKey != null)
                    {
                        var value = subKey.GetValue(valueName);
                        if (value != null)
                        {
                            return value.ToString();
                        }
                    }

                    return string.Empty;
                }
            }
            catch (Exception ex)
            {
                Log.Logger.Warning(ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Looks in the parent of AppConfigFile.AppDataPath for versioned data folders. Unlike the
        /// registry lookups, nothing here catches exceptions, so a failure from GetFullPath or
        /// GetDirectories, such as a missing parent folder, reaches the caller.
        /// </summary>
        [NotNull]
        public static string DefaultUltraTaxDataPath
        {
            get
            {
                string ultraTaxDirectory = AppConfigFile.AppDataPath;
                if (string.IsNullOrEmpty(ultraTaxDirectory))
                {
                    return string.Empty;
                }

                ultraTaxDirectory = ultraTaxDirectory.Trim();
                if (string.IsNullOrEmpty(ultraTaxDirectory))
                {
                    return string.Empty;
                }

                ultraTaxDirectory = Path.Combine(ultraTaxDirectory, @"..");
                // GetFullPath resolves the .. segment; for example D:\Apps\Current becomes
                // D:\Apps.
                ultraTaxDirectory = Path.GetFullPath(ultraTaxDirectory);

                // There can be multiple matches for "UT????Data since we can support 'UT16Data', 'UT16Data1', etc." so we must do further checks on each of them.
                string[] results = Directory.GetDirectories(ultraTaxDirectory, "UT??Data");
                if (results.Length == 0)
                {
                    return string.Empty;
                }

                var utRegex = new Regex(@"UT[0-8]\dData", RegexOptions.IgnoreCase);
                // Keeps only the wildcard results whose full path contains UT, two digits from 00
                // to 89 and Data, compared case-insensitively.
                string[] utResults = Array.FindAll(results, aPath => utRegex.Match(aPath).Success);

                if (utResults.Length == 0)
                {
                    return string.Empty;
                }
                else if (utResults.Length == 1)
                {
                    return utResults[0];
                }

                // There are multiple matches, we want to pick the one that sorts the latest.
                Array.Sort(utResults, (a, b) => -1 * string.Compare(a, b, StringComparison.OrdinalIgnoreCase));

                if (utResults.Length == 0)
                {
                    return string.Empty;
                }

                // The descending ordinal sort above puts the highest version first; for example,
                // UT15Data and UT16Data return the UT16Data path.
                return utResults[0];
            }
        }

        /// <summary>
        /// Unlike the other data paths, this uses AppConfigFile.AppDataPath itself rather than its
        /// parent, returning it fully resolved only when that folder exists.
        /// </summary>
        [NotNull]
        public static string DefaultPracticeCsDataPath
        {
            get
            {
                string practiceCsDirectory = AppConfigFile.AppDataPath;
                if (!string.IsNullOrEmpty(practiceCsDirectory))
                {
                    practiceCsDirectory = practiceCsDirectory.Trim();
                    if (!string.IsNullOrEmpty(practiceCsDirectory))
                    {
                        practiceCsDirectory = Path.GetFullPath(practiceCsDirectory);
                        if (Directory.Exists(practiceCsDirectory))
                        {
                            return practiceCsDirectory;
                        }
                    }
                }

                return string.Empty;
            }
        }

        [NotNull]
        public static string DefaultCsaDataPath
        {
            get { return DefaultDataPath("CSAData"); }
        }

        [NotNull]
        public static string DefaultFileCabinetDataPath
        {
            get { return DefaultDataPath("FcabData"); }
        }

        [NotNull]
        public static string DefaultFixedAssetsDataPath
        {
            get { return DefaultDataPath("deprdata"); }
        }

        [NotNull]
        public static string DefaultAccountingDataPath
        {
            get { return DefaultDataPath("Accounting CS Data"); }
        }

        [NotNull]
        public static string DefaultServiceBureauPayrollDataPath
        {
            get { return DefaultDataPath("Service Bureau Payroll CS Data"); }
        }

        /// <summary>
        /// Resolves the parent of AppConfigFile.AppDataPath and appends the given folder name:
        /// D:\Apps\Current with CSAData gives D:\Apps\CSAData, which is returned only if that
        /// folder exists, otherwise an empty string.
        /// </summary>
        [NotNull]
        public static string DefaultDataPath([NotNull]string productSpecificDirectoryPart)
        {
            string productDirectory = AppConfigFile.AppDataPath;
            if (!string.IsNullOrEmpty(productDirectory))
            {
                productDirectory = productDirectory.Trim();
                if (!string.IsNullOrEmpty(productDirectory))
                {
                    productDirectory = Path.Combine(productDirectory, @"..");
                    productDirectory = Path.GetFullPath(productDirectory);

                    productDirectory = Path.Combine(productDirectory, productSpecificDirectoryPart);
                    if (Directory.Exists(productDirectory))
                    {
                        return productDirectory;
                    }
                }
            }

            return string.Empty;
        }
    }
}
