// Stand-in for the missing StandaloneConnectionManager: reads DataSource.xml, builds connection strings and the
// firm list; written from ConnectionManager's calls and the columns its callers read.
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.Schema;

namespace TelveTro.PracticeSchema.Online
{
	/// <summary>
	/// DataSource.xml holds a DataSet whose <c>Data_Source</c> rows name a SQL Server:
	/// <c>id</c>, <c>server</c>, optional <c>catalog</c> and <c>disconnected</c>.
	/// </summary>
	internal static class StandaloneConnectionManager
	{
		internal const string DataSourceFileName = "DataSource.xml";
		internal const string DataSourceTable = "Data_Source";
		internal const string FirmsProcedure = "dbo.sec_Get_ZENLELIX_Firms";

		internal static void RequireNetworkInstallationFolder(string networkInstallationFolder) => RequireFolder(networkInstallationFolder, nameof(networkInstallationFolder));

		internal static void RequireAppDataPathFolder(string appDataPath) => RequireFolder(appDataPath, nameof(appDataPath));

		private static void RequireFolder(string folder, string parameterName)
		{
			if (string.IsNullOrEmpty(folder))
				throw new ArgumentNullException(parameterName);
			if (!Directory.Exists(folder))
				throw new DirectoryNotFoundException(folder);
		}

		internal static string FindDataSourceFileName(string appDataPath) => Path.Combine(appDataPath, DataSourceFileName);

		/// <summary>Reads the network file, then adds the rows of the local (disconnected) file marked disconnected.</summary>
		internal static DataSet ReadDataSourceXmlFile(string fileName, string disconnectedFileName)
		{
			var ds = new DataSet("Data_Sources");
			if (File.Exists(fileName))
				ds.ReadXml(fileName);
			DataTable table = EnsureDataSourceTable(ds);
			if (!string.IsNullOrEmpty(disconnectedFileName) && File.Exists(disconnectedFileName))
			{
				var local = new DataSet();
				local.ReadXml(disconnectedFileName);
				foreach (DataRow row in EnsureDataSourceTable(local).Rows)
				{
					DataRow copy = table.NewRow();
					foreach (DataColumn column in local.Tables[DataSourceTable].Columns)
					{
						if (!table.Columns.Contains(column.ColumnName))
							table.Columns.Add(column.ColumnName, column.DataType);
						copy[column.ColumnName] = row[column];
					}
					copy["disconnected"] = true;
					table.Rows.Add(copy);
				}
			}
			return ds;
		}

		/// <summary>XML read without a schema gives text columns: id and disconnected are retyped so Select("disconnected = True") and id lookups work.</summary>
		private static DataTable EnsureDataSourceTable(DataSet ds)
		{
			DataTable table = ds.Tables[DataSourceTable] ?? ds.Tables.Add(DataSourceTable);
			Retype(table, "id", typeof(int), 0);
			Retype(table, "server", typeof(string), string.Empty);
			Retype(table, "catalog", typeof(string), DBNull.Value);
			Retype(table, "disconnected", typeof(bool), false);
			return table;
		}

		private static void Retype(DataTable table, string name, Type type, object defaultValue)
		{
			DataColumn old = table.Columns[name];
			if (old != null && old.DataType == type)
				return;
			var column = new DataColumn(name + "_", type);
			table.Columns.Add(column);
			foreach (DataRow row in table.Rows)
			{
				object value = old == null ? null : row[old];
				row[column] = value == null || value == DBNull.Value || (value as string) == string.Empty
					? defaultValue
					: Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
			}
			if (old != null)
				table.Columns.Remove(old);
			column.ColumnName = name;
			column.DefaultValue = defaultValue;
		}

		internal static DataRow GetDataSourceRow(int dataSourceId, DataTable dataSources)
		{
			return dataSources?.Rows.Cast<DataRow>().FirstOrDefault(r => r["id"] is int id && id == dataSourceId);
		}

		/// <summary>A catalog name given wins over the data source's own catalog.</summary>
		internal static string GetConnectionString(int dataSourceId, string catalogName, DataTable dataSources, int timeoutSeconds, bool multiSubnetFailover)
		{
			DataRow row = GetDataSourceRow(dataSourceId, dataSources) ?? throw new DataSourceNotFoundException();
			string catalog = string.IsNullOrEmpty(catalogName) ? row["catalog"] as string : catalogName;
			return GetConnectionString((string)row["server"], catalog, dataSources, timeoutSeconds, multiSubnetFailover);
		}

		internal static string GetConnectionString(string serverName, string catalogName, DataTable dataSources, int timeoutSeconds, bool multiSubnetFailover)
		{
			var builder = new SqlConnectionStringBuilder
			{
				DataSource = serverName ?? string.Empty,
				IntegratedSecurity = true,
				ConnectTimeout = timeoutSeconds,
				MultiSubnetFailover = multiSubnetFailover
			};
			if (!string.IsNullOrEmpty(catalogName))
				builder.InitialCatalog = catalogName;
			return builder.ConnectionString;
		}

		/// <summary>
		/// Asks each data source for its firms (the security procedure) and gathers them in one Firm_List table,
		/// each row stamped with its data_source_ID and server. A server that cannot be reached is logged and skipped.
		/// </summary>
		internal static DataSet ParseDataSourceList(int[] specifiedZenlelixFirmIds, DataSet dataSourceList, string prefix, int commandTimeoutSeconds, bool multiSubnetFailover, Version currentVersion)
		{
			var result = new DataSet();
			DataTable firms = result.Tables.Add(FirmListEntity._TableName);
			DataTable dataSources = dataSourceList.Tables[DataSourceTable];
			if (dataSources == null)
				return result;
			foreach (DataRow source in dataSources.Rows)
			{
				int dataSourceId = (int)source["id"];
				try
				{
					using (var connection = new SqlConnection(GetConnectionString(dataSourceId, null, dataSources, AppConfigFile.SqlConnectionTimeoutSeconds, multiSubnetFailover)))
					using (var command = new SqlCommand(FirmsProcedure, connection) { CommandType = CommandType.StoredProcedure, CommandTimeout = commandTimeoutSeconds })
					{
						command.Parameters.AddWithValue("@prefix", (object)prefix ?? DBNull.Value);
						command.Parameters.AddWithValue("@ZENLELIX_firm_IDs", specifiedZenlelixFirmIds == null || specifiedZenlelixFirmIds.Length == 0 ? DBNull.Value : string.Join(",", specifiedZenlelixFirmIds));
						command.Parameters.AddWithValue("@current_version", (object)currentVersion?.ToString() ?? DBNull.Value);
						var table = new DataTable(FirmListEntity._TableName);
						new SqlDataAdapter(command).Fill(table);
						AddFirms(firms, table, dataSourceId, (string)source["server"]);
					}
				}
				catch (SqlException ex)
				{
					TelveTro.Common.Log.Logger.Error(ex);
				}
			}
			return result;
		}

		/// <summary>Adds one data source's firm rows to the list with the source's id and server.</summary>
		internal static void AddFirms(DataTable firms, DataTable sourceFirms, int dataSourceId, string serverName)
		{
			foreach (DataColumn column in sourceFirms.Columns)
				if (!firms.Columns.Contains(column.ColumnName))
					firms.Columns.Add(column.ColumnName, column.DataType);
			if (!firms.Columns.Contains(FirmListEntity.DataSourceId))
				firms.Columns.Add(FirmListEntity.DataSourceId, typeof(int));
			if (!firms.Columns.Contains(FirmListEntity.ServerName))
				firms.Columns.Add(FirmListEntity.ServerName, typeof(string));
			foreach (DataRow row in sourceFirms.Rows)
			{
				DataRow firm = firms.NewRow();
				foreach (DataColumn column in sourceFirms.Columns)
					firm[column.ColumnName] = row[column];
				firm[FirmListEntity.DataSourceId] = dataSourceId;
				firm[FirmListEntity.ServerName] = serverName;
				firms.Rows.Add(firm);
			}
		}
	}
}
