/*
 * Keeps the integration firm, a catalog name plus a server identifier, in an XML file under the
 * application data folder, and answers whether integration is on. GetIntegrationFirm reads the
 * first row of the Integration_Firm table, and both IsIntegration checks build on it.
 * SetIntegrationFirm rewrites that row. Reads and writes of the file share one static lock. When a
 * row has only the older server column, its value is compared with a hash produced by an external
 * helper process; on a match, Set rewrites the file in the server_name layout.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Log;
using TelveTro.Common.Security;

namespace TelveTro.PracticeSchema.Settings
{
	/// <summary>
	/// Manages integration-related firm data.
	/// </summary>
	public static class FirmIntegration
	{
		private const string IntegrationSettingDataSet = "Integration_Setting";
		private const string IntegrationSettingPath = @"Data\IntegrationSettings.xml";
		private const string IntegrationFirmTable = "Integration_Firm";
		private const string CatalogNameColumn = "catalog_name";
		private const string ServerColumn = "server";
		private const string ServerNameColumn = "server_name";

		/// <summary>
		/// Cache of helper exit codes keyed by server name. It is also the lock for
		/// ConvertTo1Dot1HashCode, so helper runs never overlap.
		/// </summary>
		private static readonly IDictionary<string, int> serverHashCodes = new Dictionary<string, int>();
		private static readonly object _integrationSettingFileLock = new object();

		/// <summary>
		/// Verifies if the integration is enabled.
		/// </summary>
		/// <returns>True if the integration is enabled, false == otherwise</returns>
		public static bool IsIntegrationEnabled(ICommonDataService dataService)
		{
			GetIntegrationFirm(dataService, out string serverName, out string catalogName);
			// Both values must be non-empty. A row with a catalog but neither server column yields
			// server "0", which still counts as enabled. A missing file or any read error yields
			// empty strings and false.
			return !string.IsNullOrEmpty(catalogName) && !string.IsNullOrEmpty(serverName);
		}

		/// <summary>
		/// Verifies if the integration is enabled for the current firm.
		/// </summary>
		public static bool IsIntegrationEnabledForCurrentFirm( ICommonDataService dataService )
		{
			string catalogName = dataService.Authorization.CatalogName;
			string serverName = dataService.Authorization.DataSourceId.ToString( CultureInfo.InvariantCulture );

			// The stored server value must equal the invariant text of the current data source id
			// to match; the comparison is ordinal string equality.
			GetIntegrationFirm( dataService, out string intServer, out string intCatalog );

			return catalogName == intCatalog && serverName == intServer;
		}
		/// <summary>
		/// Gets the Integration firm.
		/// </summary>
		public static void GetIntegrationFirm(ICommonDataService dataService, out string serverName, out string catalogName)
		{
			try
			{
				string appDataFile = Path.Combine(AppConfigFile.AppDataPath, IntegrationSettingPath);
				if (appDataFile.Length > 0 && File.Exists(appDataFile))
				{
					var integrationSettings = new DataSet(IntegrationSettingDataSet) { Locale = CultureInfo.InvariantCulture };

					lock ( _integrationSettingFileLock )
					{
						integrationSettings.ReadXml(appDataFile);
					}

					int integrationServerId = dataService.Authorization.DataSourceId;
					string integrationServerName = dataService.Services.GetInstance<ISecurityService>().GetDataSourceServerName(integrationServerId).ToUpper(CultureInfo.InvariantCulture);

					DataTable firmTable = integrationSettings.Tables[IntegrationFirmTable];
					if (firmTable != null && firmTable.Rows.Count > 0)
					{
						serverName = "0";

						var row = firmTable.Rows[0];

						catalogName = row.Field<string>(CatalogNameColumn);
						if (firmTable.Columns.Contains(ServerNameColumn))
						{
							// The stored name is returned as the invariant text of its string hash
							// code, not as written.
							serverName = row.Field<string>( ServerNameColumn ).GetHashCode().ToString( CultureInfo.InvariantCulture );
						}
						else if (firmTable.Columns.Contains(ServerColumn))
						{
							// Legacy layout: the stored value is the helper's hash of the current
							// server name. On a match, the id replaces it and Set drops the server
							// column. If Set throws, the catch below clears both outputs.
							if (row.Field<string>(ServerColumn).Equals(ConvertTo1Dot1HashCode(integrationServerName).ToString(CultureInfo.InvariantCulture)))
							{
								serverName = integrationServerId.ToString(CultureInfo.InvariantCulture);
								SetIntegrationFirm(dataService, serverName, catalogName);
							}
						}

						return;
					}
				}
			}
			catch (Exception ex)
			{
				// Any exception, including one from the migration call, is only logged, and the
				// outputs fall through to empty.
				Logger.Warning(ex);
			}

			serverName = string.Empty;
			catalogName = string.Empty;
		}

		/// <summary>
		/// Sets the integration firm.
		/// </summary>
		public static void SetIntegrationFirm(ICommonDataService dataService, string serverName, string catalogName)
		{
			string appDataFile = Path.Combine(AppConfigFile.AppDataPath, IntegrationSettingPath);
			var cultureInfo = CultureInfo.InvariantCulture;
			var integrationSettings = new DataSet(IntegrationSettingDataSet) { Locale = cultureInfo };

			string newServerName;
			// serverName is a data source id as text. A non-numeric value makes Convert.ToInt32
			// throw before the lock is taken, leaving the file untouched.
			if (string.IsNullOrEmpty(serverName))
			{
				newServerName = string.Empty;
			}
			else
			{
				newServerName = dataService.Services.GetInstance<ISecurityService>().GetDataSourceServerName(Convert.ToInt32(serverName, cultureInfo)).ToUpper(cultureInfo);
			}

			// The whole file is read, edited and rewritten under the lock, so other tables in it
			// survive the write.
			lock ( _integrationSettingFileLock )
			{
				if (File.Exists(appDataFile))
				{
					integrationSettings.ReadXml(appDataFile);
				}

				DataTable firmTable = integrationSettings.Tables[IntegrationFirmTable];
				if (firmTable == null)
				{
					firmTable = integrationSettings.Tables.Add(IntegrationFirmTable);
					firmTable.Columns.Add(CatalogNameColumn);
					firmTable.Columns.Add(ServerNameColumn);
				}
				else if (!firmTable.Columns.Contains(ServerNameColumn))
				{
					firmTable.Columns.Add(ServerNameColumn);
				}

				if (firmTable.Columns.Contains(ServerColumn))
				{
					firmTable.Columns.Remove(ServerColumn);
				}

				DataRow row;
				// Only the first row is written; any further rows keep their old values.
				if (firmTable.Rows.Count == 0)
				{
					row = firmTable.NewRow();
					row[CatalogNameColumn] = catalogName;
					row[ServerNameColumn] = newServerName;
					firmTable.Rows.Add(row);
				}
				else
				{
					row = firmTable.Rows[0];
					row[CatalogNameColumn] = catalogName;
					row[ServerNameColumn] = newServerName;
				}

				integrationSettings.AcceptChanges();

				try
				{
					// A failed write is logged and not rethrown, so callers see no difference from
					// success.
					integrationSettings.WriteXml(appDataFile);
				}
				catch (Exception ex)
				{
					Logger.Warning(ex);
				}
			}
		}

		/// <summary>
		/// Calls a .NET Framework 1.1 helper application to get the same hash as the .NET 1.1 string hash code.
		/// </summary>
		private static int ConvertTo1Dot1HashCode( string targetString )
		{
			// Lookup, helper run and cache insert all happen under one lock. Only successful runs
			// are cached, so a 0 result is retried on every call.
			lock ( serverHashCodes )
			{
				if ( serverHashCodes.ContainsKey( targetString ) )
				{
					return serverHashCodes[ targetString ];
				}

				var assemblyInfo = typeof( FirmIntegration ).Assembly;
				string location = assemblyInfo.Location;
				// Cuts the location at the last occurrence of the assembly's simple name; e.g.
				// bin\TelveTro.PracticeSchema.dll with name TelveTro.PracticeSchema gives bin\. If
				// the name is absent, Substring throws.
				string path = location.Substring( 0, location.LastIndexOf( assemblyInfo.GetName().Name, StringComparison.Ordinal ) );

				path = Path.Combine( path, "TelveTro.Common.StringToHashCode.EXE" );

				if ( File.Exists( path ) && ( ZenlelixEnvironment.IsDotNetFramework1Dot1Installed() ) )
				{
					int exitCode;

					using ( var process = new Process() )
					{
						process.StartInfo.FileName = path;
						process.StartInfo.Arguments = targetString;

						process.Start();
						// Blocks while holding the cache lock; the exit code, not any output,
						// carries the hash.
						process.WaitForExit();

						exitCode = process.ExitCode;
					}

					serverHashCodes.Add( targetString, exitCode );
					return exitCode;
				}
			}

			// Returned when the helper file is missing or the framework check fails.
			return 0;
		}
	}
}
