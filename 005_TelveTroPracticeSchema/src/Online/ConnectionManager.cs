using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using TelveTro.Common;
using TelveTro.PracticeSchema.Server.SqlServer;

namespace TelveTro.PracticeSchema.Online
{
	/// <summary>
	/// <para>Manages the DataSource.xml file and returns connection strings.</para>
	/// <para>Unless named parameter is specified, this class also accepts the following AppConfig and MachineConfig settings:</para>
	///		<list type="table">
	///			<listheader>
	///				<term>Setting Key</term>
	///				<description>Description</description>
	///			</listheader>
	///			<item>
	///				<term>NetworkInstallationFolder</term>
	///				<description>The directory of the current installation.</description>
	///			</item>
	///			<item>
	///				<term>AppDataPath</term>
	///				<description>The directory that stores the DataSource.xml file, or from which connections are made.</description>
	///			</item>
	///			<item>
	///				<term>FileSystemWatcherOnDataSourceFile</term>
	///				<description>Allow the DataSource.xml file to be changed in a different process and reflect the changes in the application without restarting.</description>
	///			</item>
	///		</list>
	/// </summary>
	public class ConnectionManager : IConnectionManager
	{
		/// <summary>
		/// Initializes an instance of the <see cref="ConnectionManager"/> class.  This class manages the DataSource.xml file and returns connection strings.
		/// </summary>
		/// <param name="networkInstallationFolder">Required parameter specifying the directory of the current installation.</param>
		/// <param name="appDataPath">Required parameter specifying the directory that stores the DataSource.xml file, or from which connections are made.</param>
		/// <param name="versionMode">Required parameter specifying the <see cref="VersionMode"/>.</param>
		public ConnectionManager(string networkInstallationFolder, string appDataPath, VersionMode versionMode)
		{
			VersionMode = versionMode;
			StandaloneConnectionManager.RequireNetworkInstallationFolder(networkInstallationFolder);
			StandaloneConnectionManager.RequireAppDataPathFolder(appDataPath);
			_fileName = StandaloneConnectionManager.FindDataSourceFileName(appDataPath);
			_disconnectedFileName = null;
		}

		/// <summary>
		/// Initializes an instance of the <see cref="ConnectionManager"/> class.  This class manages the DataSource.xml file and returns connection strings.  This constructor reads its settings from the application configuration.
		/// </summary>
		public ConnectionManager()
		{
			VersionMode = VersionMode.OpenCurrentOrUpgradeToCurrent;

			// A local disconnected file lets this constructor work when the network folder
			// settings are unavailable, so the folder checks below run only without it.
			string localDataSourcePath = Path.Combine(AppConfigFile.LocalCommonAppDataPath, DisconnectedDataSourceFileName);
			bool localDataSourceFileExists = File.Exists(localDataSourcePath);
			string networkInstallationFolder = AppConfigFile.NetworkInstallationFolder;
			string appDataPath = AppConfigFile.AppDataPath;
			if (!localDataSourceFileExists)
			{
				StandaloneConnectionManager.RequireNetworkInstallationFolder(networkInstallationFolder);
				StandaloneConnectionManager.RequireAppDataPathFolder(appDataPath);
			}

			string originalDataSourcePath = Path.Combine(appDataPath, "DataSource.xml");
			// The local file is used only when the network DataSource.xml is absent; otherwise the
			// network file wins.
			string filePath = localDataSourceFileExists && !File.Exists(originalDataSourcePath) ? localDataSourcePath : StandaloneConnectionManager.FindDataSourceFileName(appDataPath);
			string? directoryName = Path.GetDirectoryName(filePath);
			_fileName = filePath;
			// The local file is remembered as a secondary source only when it exists and was not
			// chosen as the main file.
			if (filePath != localDataSourcePath & localDataSourceFileExists)
			{
				_disconnectedFileName = localDataSourcePath;
			}

			// create a filewatch to reflect any changes if the setting is on only (avoids potential performance degradation by default)
			if (AppConfigFile.GetKeyData("FileSystemWatcherOnDataSourceFile", false))
			{
				// The watcher is never disposed or stored, so it lives as long as its event
				// handler keeps it referenced.
				var watcher = new FileSystemWatcher(directoryName!, Path.GetFileName(filePath))
				{
					IncludeSubdirectories = false,
					NotifyFilter = NotifyFilters.LastWrite,
				};
				watcher.Changed += (sender, e) =>
				{
					// Clearing the cache forces the next OpenDataSourceList to reread the file;
					// this runs on a watcher thread.
					_lastDataSourceList = null;
				};
				watcher.EnableRaisingEvents = true;
			}
		}

		/// <summary>
		/// Gets the <see cref="VersionMode"/> for this instance.
		/// </summary>
		public VersionMode VersionMode { get; private set; }

		/// <summary>
		/// Gets an SQL server connection string for a specified data source and catalog.
		/// </summary>
		/// <param name="dataSourceId">The data source identifier from the dataSource.xml file.</param>
		/// <param name="catalogName">The name of the catalog or database to use for the connection.</param>
		/// <returns>The connection string used to connect to a specified server and database.</returns>
		public string GetConnectionString(int dataSourceId, string catalogName)
		{
			// Every lookup goes through the cached list, so file edits are seen only after the
			// watcher clears the cache.
			return StandaloneConnectionManager.GetConnectionString(dataSourceId, catalogName, OpenDataSourceList().Tables[DataSourceTable], AppConfigFile.SqlConnectionTimeoutSeconds, AppConfigFile.SqlConnectionMultiSubnetFailover);
		}

		/// <summary>
		/// Gets an SQL server connection string for a specified server name and catalog.
		/// </summary>
		/// <param name="serverName">The name or IP of the dataSource.</param>
		/// <param name="catalogName">The name of the catalog or database to use for the connection.</param>
		/// <returns>The connection string used to connect to a specified server and database.</returns>
		public string GetConnectionString(string serverName, string catalogName)
		{
			return StandaloneConnectionManager.GetConnectionString(serverName, catalogName, OpenDataSourceList().Tables[DataSourceTable], AppConfigFile.SqlConnectionTimeoutSeconds, AppConfigFile.SqlConnectionMultiSubnetFailover);
		}

		/// <summary>
		/// Gets the server name for the given <paramref name="dataSourceId"/>.
		/// </summary>
		/// <param name="dataSourceId">The data source identifier from the dataSource.xml file.</param>
		/// <returns>The server name of the <paramref name="dataSourceId"/>.</returns>
		public string GetServerName(int dataSourceId)
		{
			var row = StandaloneConnectionManager.GetDataSourceRow(dataSourceId, OpenDataSourceList().Tables[DataSourceTable]);
			if (row == null)
			{
				throw new DataSourceNotFoundException();
			}

			return row["server"]!.ToString()!;
		}

		/// <summary>
		/// Opens the DataSource.xml file and returns it as a <see cref="DataSet"/>.
		/// </summary>
		public DataSet OpenDataSourceList()
		{
			// Reading the field once into a local keeps a concurrent reset by the watcher from
			// turning this into a null return.
			var ds = _lastDataSourceList;
			if (ds == null)
			{
				// Two threads missing the cache together may both read the file; the last one to
				// finish is cached.
				ds = StandaloneConnectionManager.ReadDataSourceXmlFile(_fileName, _disconnectedFileName);
				_lastDataSourceList = ds;
			}
			return ds;
		}

		/// <summary>
		/// Lists the Practice Schema data source.
		/// </summary>
		/// <param name="prefix">Specify a database prefix if needed.</param>
		/// <param name="specifiedZenlelixFirmIds">Specify ZENLELIX Firm IDs to include in result.</param>
		/// <param name="currentVersion">Specify the schema version of the current user to filter results.</param>
		/// <returns>A list of firms.</returns>
		public DataSet ListFirms(string? prefix, int[] specifiedZenlelixFirmIds, Version currentVersion) =>
			StandaloneConnectionManager.ParseDataSourceList(specifiedZenlelixFirmIds, OpenDataSourceList(), prefix, AppConfigFile.SqlCommandTimeoutSeconds, AppConfigFile.SqlConnectionMultiSubnetFailover, currentVersion);

		// The name of the network DataSource file
		private readonly string _fileName;

		// The name of the local DataSource file
		private readonly string _disconnectedFileName;

		// The name of the data file used if the network installation folder is unavailable
		private const string DisconnectedDataSourceFileName = "DisconnectedDataSource.xml";

		// The name of the data table in the data set returned by OpenDataSourceList
		private const string DataSourceTable = "Data_Source";

		// Cache the last DataSet which is loaded.
		private DataSet? _lastDataSourceList;
	}
}
