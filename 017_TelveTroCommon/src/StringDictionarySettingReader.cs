/*
 * Serves string settings from a StringDictionary, which ArgsToDictionary can build from prefixed
 * key=value arguments. Path settings resolve against an absolute base directory fixed at
 * construction.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using JetBrains.Annotations;

namespace TelveTro.Common
{
	public class StringDictionarySettingReader : ISettingReader
	{
		private readonly string _baseDirectory;
		private readonly StringDictionary _settings;

		public StringDictionarySettingReader([NotNull] string baseDirectory, [NotNull] StringDictionary settings)
		{
            if (baseDirectory == null)
                throw new ArgumentNullException("baseDirectory");
            if (settings == null)
                throw new ArgumentNullException("settings");

		    baseDirectory = Environment.ExpandEnvironmentVariables(baseDirectory);
            // Environment variables are expanded first. The directory must exist and be rooted, so
            // an existing relative path still throws ArgumentException.
            if (!Directory.Exists(baseDirectory))
                throw new DirectoryNotFoundException();
            if (string.IsNullOrEmpty(Path.GetPathRoot(baseDirectory)))
                throw new ArgumentException("Absolute base directory path required.", "baseDirectory");

            _baseDirectory = baseDirectory;
		    _settings = settings;
		}

		[NotNull]
		public static StringDictionary ArgsToDictionary(string settingPrefix, IEnumerable<string> args)
		{
			if (settingPrefix == null)
				throw new ArgumentNullException("settingPrefix");

			var settingPrefixLength = settingPrefix.Length;
			var settings = new StringDictionary();
			if (args != null)
			{
				foreach (var settingCombo in args)
				{
					if (settingCombo == null)
						continue;
					if (!settingCombo.StartsWith(settingPrefix, StringComparison.Ordinal))
						continue;

					var equalsIndex = settingCombo.IndexOf("=", StringComparison.Ordinal);
					// With prefix "/s:", "/s:Log=C:\x" yields key "Log" and value "C:\x". A
					// missing '=', an empty key or an empty value skips the argument. The split is
					// at the first '=', so the value may contain more.
					if (equalsIndex <= settingPrefixLength || equalsIndex + 1 >= settingCombo.Length)
						continue;

					var keyName = settingCombo.Substring(settingPrefixLength, equalsIndex - settingPrefixLength);
					var value = settingCombo.Substring(equalsIndex + 1);
					// Later duplicates overwrite earlier ones, and StringDictionary keys ignore
					// case.
					settings[keyName] = value;
				}
			}
			return settings;
		}

	    public string GetString([NotNull] string key)
		{
			if (key == null)
				throw new ArgumentNullException("key");

            // A missing key gives an empty string rather than null.
            return _settings[key] ?? string.Empty;
		}

        public string GetPath([NotNull] string key)
        {
            if (key == null)
                throw new ArgumentNullException("key");

            var value = GetString(key);
            if (!string.IsNullOrEmpty(value))
            {
                var expandedBaseDirectory = Environment.ExpandEnvironmentVariables(_baseDirectory);
                // Path.Combine keeps a rooted value: with base C:\app, "logs" gives C:\app\logs,
                // but D:\x stays D:\x.
                value = Path.Combine(expandedBaseDirectory, Environment.ExpandEnvironmentVariables(value));
            }

            return value ?? string.Empty;
        }
	}
}
