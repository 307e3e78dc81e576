// Stand-in for the missing TelveTro.Common.AppSettingsIniFileReader: written from AppConfigFile's calls.
using System;
using System.Collections.Generic;
using System.IO;
using JetBrains.Annotations;

namespace TelveTro.Common
{
    /// <summary>
    /// Reads the key=value lines of one [section] of an ini file. Section and key names ignore
    /// case; lines starting with ';' or '#' are comments. A missing key reads as an empty string.
    /// </summary>
    public class AppSettingsIniFileReader : ISettingReader
    {
        private readonly string _baseDirectory;
        private readonly Dictionary<string, string> _settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public AppSettingsIniFileReader([NotNull] string iniFileName, [NotNull] string sectionName)
        {
            if (iniFileName == null)
                throw new ArgumentNullException("iniFileName");
            if (sectionName == null)
                throw new ArgumentNullException("sectionName");

            _baseDirectory = Path.GetDirectoryName(Path.GetFullPath(iniFileName));
            var inSection = false;
            foreach (var rawLine in File.ReadAllLines(iniFileName))
            {
                var line = rawLine.Trim();
                if (line.Length == 0 || line[0] == ';' || line[0] == '#')
                    continue;
                if (line[0] == '[' && line[line.Length - 1] == ']')
                {
                    inSection = string.Equals(line.Substring(1, line.Length - 2).Trim(), sectionName, StringComparison.OrdinalIgnoreCase);
                    continue;
                }
                var equalsIndex = line.IndexOf('=');
                if (inSection && equalsIndex > 0)
                    _settings[line.Substring(0, equalsIndex).Trim()] = line.Substring(equalsIndex + 1).Trim();
            }
        }

        public string GetString([NotNull] string key)
        {
            if (key == null)
                throw new ArgumentNullException("key");

            string value;
            return _settings.TryGetValue(key, out value) ? value : string.Empty;
        }

        /// <summary>The value with environment variables expanded, relative to the ini file's folder.</summary>
        public string GetPath([NotNull] string key)
        {
            var value = GetString(key);
            return value.Length == 0 ? value : Path.Combine(_baseDirectory, Environment.ExpandEnvironmentVariables(value));
        }
    }
}
