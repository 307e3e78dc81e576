using System;
using Microsoft.Win32;

namespace TelveTro.Practice.Presentation.Main
{
	/// <summary>
	/// Facts about the machine read from the local machine registry: application paths and the
	/// Windows version.
	/// </summary>
	internal static class ComputerInfo
	{
		private const string CurrentVersionPath = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";

		/// <summary>
		/// Reads a value under HKEY_LOCAL_MACHINE; an empty key name reads the key's default value.
		/// Returns false when the registry key or the value is missing or cannot be read.
		/// </summary>
		public static bool TryGetRegistryKey(string path, string key, out object value)
		{
			value = null;
			try
			{
				using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(path, false))
				{
					if (registryKey == null)
						return false;
					value = registryKey.GetValue(key);
					return value != null;
				}
			}
			catch (Exception exception) when (exception is System.Security.SecurityException || exception is UnauthorizedAccessException || exception is System.IO.IOException)
			{
				return false;
			}
		}

		/// <summary>
		/// The Windows major version (10 for Windows 10 and 11). Windows 10 reports it in the
		/// registry, because an unmanifested process is told 6.2 by Environment.OSVersion; where
		/// that value is missing, the version the runtime reports is used.
		/// </summary>
		public static uint WinMajorVersion
		{
			get
			{
				object value;
				if (TryGetRegistryKey(CurrentVersionPath, "CurrentMajorVersionNumber", out value) && value is int major)
					return (uint)major;
				return (uint)Environment.OSVersion.Version.Major;
			}
		}
	}
}
