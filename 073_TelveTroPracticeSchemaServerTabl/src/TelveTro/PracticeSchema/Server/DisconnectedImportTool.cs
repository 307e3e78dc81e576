using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Xml;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataAccess.SqlServer;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Common.License;
using TelveTro.PracticeSchema.License;
using TelveTro.PracticeSchema.Online;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Server
{
	/// <summary>Tool used to import data from a remote database to a local database.</summary>
	public class DisconnectedImportTool : IDisconnectedImportTool
	{
		private class ImportDataInfo
		{
			public string DatabaseVersion { get; set; }
			public string CatalogName { get; set; }
		}

		private class LicenseInfo
		{
			public string Filename { get; set; }
			public string Content { get; set; }
		}

		private readonly PracticeLicenseData _license;

		private readonly IConnectionManager _connectionManager;

		#region .ctor

		/// <summary>Initializes a new instance of the <see cref="DisconnectedImportTool"/> class.</summary>
		/// <exception cref="ArgumentNullException">
		/// 	<paramref name="license"/> or <paramref name="connectionManager"/> is <see langword="null"/>.
		/// </exception>
		public DisconnectedImportTool([NotNull]PracticeLicenseData license, [NotNull]IConnectionManager connectionManager)
		{
			if (license == null) throw new ArgumentNullException("license");
			if (connectionManager == null) throw new ArgumentNullException("connectionManager");

			AsyncExecutor = f => f();

			_connectionManager = connectionManager;
			_license = license;
		}

		#endregion .ctor

		#region Properties

		/// <summary>Gets or sets the delegate function used to handle asynchronous operations.</summary>
		/// <remarks>NOTE: This is necessary to enable WinForms async operations and is a "quick'n dirty" solution.</remarks>
		protected Func<Func<bool>, bool> AsyncExecutor { get; set; }

		#endregion Properties

		#region Import remote timer file

		/// <summary>Applies the import of a remote timer file.</summary>
		public bool ImportRemoteTimeEntryFile(IDataService dataService, int dataSourceId, string inputPath)
		{
			return ImportRemoteTimeEntryFile(dataService, dataSourceId, inputPath, string.Empty);
		}

		/// <summary>Applies the import of a remote timer file.</summary>
		public bool ImportRemoteTimeEntryFile([NotNull]IDataService dataService, int dataSourceId, [NotNull]string inputPath, [CanBeNull]string databasePrefix)
		{
			if (dataService == null) throw new ArgumentNullException("dataService");

			if (!File.Exists(inputPath))
			{
				throw new ArgumentException(ServerStrings.DisconnectedImportTool_input_file_does_not_exist(dataService.LanguageProvider.Language).Format(inputPath), "inputPath");
			}

			// establish a default database prefix
			if (string.IsNullOrEmpty(databasePrefix)) databasePrefix = "CSPD";

			// 'licenseInfoList' is the output and is updated via the 'GetImportAndLicenseDataInfo' method.
			List<LicenseInfo> licenseInfoList = new List<LicenseInfo>();
			ImportDataInfo importDataInfo = GetImportAndLicenseDataInfo(dataService, inputPath, licenseInfoList);

			// compute the database name
			string catalogName = databasePrefix + "_" + _license.FirmId.ToString() + "_" + importDataInfo.CatalogName;

			// Check if database version is correct or match with the import file before replacing with new one.
			if (importDataInfo.DatabaseVersion != Gateway.CorrectDatabaseVersion)
			{
				return false;
			}

			string server = string.Empty;

			DataSet dataSources = _connectionManager.OpenDataSourceList();
			DataRow[] rows = dataSources.Tables["Data_Source"].Select("disconnected = True");
			// Only the first data source marked disconnected is used. If there is none, the server
			// stays empty and the connection string is built from an empty server name.
			if (rows.Length > 0)
			{
				server = (string)rows[0]["server"];
			}

			// create a connection string to the newly created disconnected database
			string connectString = _connectionManager.GetConnectionString(server, catalogName);

			// make sure that the license folder has all required licenses
			UpdateLicenseFiles(licenseInfoList);

			// copy entities
			List<IEntity> entities;
			Dictionary<string, string> files = SplitTablesToFiles(dataService, inputPath, out entities);

			try
			{
				// protect against exceptions when trying to load WinForms dependencies from the server tier.
				if (AsyncExecutor(delegate { return SendDataToDisconnectedDatabase(dataService, connectString, files, entities); }))
				{
					// IF THE IMPORT HAS BEEN SUCCESSFUL THEN EMPTY THE CACHE
					SqlDataAccessProvider.ClearCache(server, catalogName);
					return true;
				}

				return false;
			}
			finally
			{
				// delete the temporary files
				foreach (string filename in files.Values)
				{
					try { if (File.Exists(filename)) File.Delete(filename); }
					catch (IOException x) { Logger.Info(x); }
					catch (UnauthorizedAccessException x) { Logger.Info(x); }
				}
			}
		}

		/// <summary>Applies the export of an XML file to the disconnected database.</summary>
		private static bool SendDataToDisconnectedDatabase([NotNull]IDataService dataService, [NotNull]string connectString, [NotNull]IDictionary<string, string> inputFiles, [NotNull]IList<IEntity> entities)
		{
			// create a mini practice db gateway
			var importGateway = new ImportDataGateway(dataService, connectString);
			// This reassigns only the local parameter. The caller's list keeps the unsorted order
			// in which the file listed the tables.
			entities = GetSortedEntitiesList(importGateway, entities).ToList();

			// get the connection reference
			using (var connection = new SqlConnection(connectString))
			{
				// open the connection
				connection.Open();

				// create a dataset to load source data into
				var dataSet = new DataSet
				{
					Locale = CultureInfo.InvariantCulture,
					EnforceConstraints = false
				};

				// mark the database version as being replaced
				using (var transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
				{
					// Before any table is cleared, the version property is set to a placeholder
					// that can never equal Gateway.CorrectDatabaseVersion. It is committed on its
					// own, so an import that fails part-way leaves the database visibly marked as
					// not current. Only the final transaction restores the real version.
					importGateway.ExecuteNonQuerySql(transaction, "UPDATE dbo.Database_Property SET property_value = '9999.99.100' WHERE property_name = N'TelveTro Practice Database Version';");
					transaction.Commit();
				}

				// DELETE ALL DATA
				Logger.Info("Clearing database...");

				using (var transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
				{
					ClearDatabase(importGateway, transaction, entities);
					transaction.Commit();
				}

				foreach (IEntity entity in entities)
				{
					WriteTableToDisconnectedDatabase(importGateway, connection, entity, inputFiles, dataSet);
				}

				// update identity seed
				using (var transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
				{
					// adjust our unique key counter settings
					var tableParam = importGateway.CreateParameter("table_name", "Schedule_Item_Assignment");
					tableParam.Size = 128;
					// Rows were inserted with explicit keys, so the unique identifier counter for
					// Schedule_Item_Assignment is reset to continue past the imported values. It
					// is reset in the same transaction that restores the version.
					importGateway.ExecuteNonQueryProcedure(transaction, "dbo.COMMON_dp_Reset_Unique_Identifier_Counter", tableParam);

					// UPDATE
					DbParameter correctDatabaseVersion = importGateway.CreateParameter("correctDatabaseVersion", Gateway.CorrectDatabaseVersion);
					// The version is restored last. A database that shows the correct version has
					// completed every step above.
					importGateway.ExecuteNonQuerySql(transaction, "UPDATE dbo.Database_Property SET property_value = @correctDatabaseVersion WHERE property_name = N'TelveTro Practice Database Version';", correctDatabaseVersion);

					// COMMIT
					transaction.Commit();
				}
			}

			return true;
		}

		private static void WriteTableToDisconnectedDatabase(ImportDataGateway importGateway, SqlConnection connection, IEntity entity, IDictionary<string, string> inputFiles, DataSet dataSet)
		{
			// ensure entity table has a temporary input file
			string inputFile;
			string entityTableName = entity.TableName;
			// A table with no split file has no rows in the import. It stays empty after
			// ClearDatabase.
			if (!inputFiles.TryGetValue(entityTableName, out inputFile)) return;

			// FillSchema runs before the insert command and the rows are built, so the table named
			// by each record exists in the shared DataSet with typed columns.
			entity.FillSchema(dataSet, false);

			// associate the schema property with the entity table name
			DbCommand insertCommand = importGateway.CreateCommand();
			insertCommand.Connection = connection;
			importGateway.PrepareInsertCommand(insertCommand, entity, importGateway.ColumnsForWrite(connection, entity));

			// create an adapter which will be used for all updates to the entity
			DbDataAdapter dataAdapter = importGateway.CreateAdapter();
			dataAdapter.InsertCommand = insertCommand;

			// turn off auto-increment
			AdjustInsertIdentity(connection, true, importGateway, entity);

			using (var tableInserter = new XmlTableEnumerator(inputFile, true, "DataSet"))
			{
				while (tableInserter.MoveNext())
				{
					var record = (XmlTableRecord)tableInserter.Current;
					WriteRowToDisconnectedDatabase(entity, dataSet, record, importGateway, connection, dataAdapter);
				}

				Logger.Info("Finished " + entity.TableName);
			}

			// turn on auto-increment
			AdjustInsertIdentity(connection, false, importGateway, entity);
		}

		private static IEnumerable<IEntity> GetSortedEntitiesList(IDataAccessProvider gateway, IEnumerable<IEntity> entities)
		{
			// add tables to clear that are not supported by the schema
			var sortedTables = entities.Select(e => e.TableName).ToList();
			sortedTables.Add("Staff_Locator");
			sortedTables.Add("Dashboard_Layout");
			sortedTables.Add("Firm_Dashboard_Layout");
			sortedTables.Add("GL_Entry_Export_Option");
			sortedTables.Add("Recorded_Event");
			sortedTables.Add("Recorded_Event_Notification");
			sortedTables.Add("Schedule_Item_Reminder_Recorded_Event");

			// deal with how client is self-referenced in the schema
			if (!sortedTables.Contains("Client")) sortedTables.Add("Client");

			// SortTableNames puts the names in dependency order. The extra names added above take
			// part in the sort but are yielded only when the gateway knows an entity for them.
			// This is how those tables come to be cleared even though the import file has no data
			// for them.
			foreach (string tableName in gateway.SchemaMetadata.SortTableNames(sortedTables))
			{
				IEntity entity;
				if (!gateway.TryGetEntity(tableName, out entity)) continue;
				yield return entity;
			}
		}

		#endregion Import remote timer file

		#region Prepare disconnected database

		/// <summary>Updates or creates a disconnected database based on the arguments in the 'importFile'</summary>
		public bool PrepareDisconnectedDatabase([NotNull]IDataService dataService, int dataSourceId, string inputPath, string databasePrefix, string applicationName)
		{
			if (!File.Exists(inputPath))
			{
				throw new ArgumentException(ServerStrings.DisconnectedImportTool_input_file_does_not_exist(dataService.LanguageProvider.Language).Format(inputPath), "inputPath");
			}

			// establish a default database prefix
			if (string.IsNullOrEmpty(databasePrefix)) databasePrefix = "CSPD";

			ImportDataInfo importDataInfo;

			try
			{
				importDataInfo = GetImportAndLicenseDataInfo(dataService, inputPath, null);
			}
			catch (Exception)
			{
				// Any failure while reading the header, including XmlException, is reported as an
				// incomplete input file.
				throw new IncompleteInputFileArgumentException(ServerStrings.DisconnectedImportTool_Input_File_Incomplete(dataService.LanguageProvider.Language).Format(inputPath));
			}

			// compute the database name
			string catalogName = databasePrefix + "_" + _license.FirmId.ToString() + "_" + importDataInfo.CatalogName;

			// Check if database version is correct
			if (importDataInfo.DatabaseVersion != Gateway.CorrectDatabaseVersion)
			{
				throw new IncorrectVersionInputFileArgumentException(ServerStrings.DisconnectedImportTool_Input_File_Incorrect_Version(dataService.LanguageProvider.Language).Format(inputPath));
			}

			string server;
			DataSet dataSources = _connectionManager.OpenDataSourceList();
			DataRow[] rows = dataSources.Tables["Data_Source"].Select("disconnected = True");
			if (rows.Length > 0)
			{
				server = (string)rows[0]["server"];
			}
			else
			{
				throw new NoRemoteEntryDatabaseException(ServerStrings.DisconnectedImportTool_No_Remote_Entry_databases(dataService.LanguageProvider.Language));
			}

			CreateDisconnectedDatabase(dataService, dataSourceId, server, catalogName, applicationName);
			return true;
		}

		public void CreateDisconnectedDatabase([NotNull]IDataService dataService, int dataSourceId, string dataSource, string catalogName, string applicationName)
		{
			// ensure the connection string is pooling disabled. We do this to ensure a new system is fully disconnected.
			string connectionString = _connectionManager.GetConnectionString(dataSource, "master");
			// Pooling is turned off so that connections to master are not kept open. A kept
			// connection would block the later drop or create of the database.
			var disconnectedConnectionStringBuilder = new SqlConnectionStringBuilder(connectionString)
			{
				Pooling = false
			};
			connectionString = disconnectedConnectionStringBuilder.ToString();

			var disconnectedGateway = new Gateway(dataService, connectionString, true);

			// A dataSourceId of zero means there is no previous disconnected database, so nothing
			// is dropped. Any other value drops it before it is created again.
			if (dataSourceId != 0)
			{
				// refresh any previous connections
				SqlConnection.ClearAllPools();

				// drop the previous disconnected database
				disconnectedGateway.DeleteDatabase(catalogName);
			}

			// create the new disconnected database
			disconnectedGateway.CreateDatabase(catalogName, connectionString, applicationName, false);
		}

		public void DeleteDisconnectedDatabase([NotNull]IDataService dataService, int dataSourceId, string dataSource, string catalogName)
		{
			// A dataSourceId of zero is the connected database and is never dropped here.
			if (dataSourceId == 0) return; // connection is fully connected! Don't delete.

			// ensure the connection string is pooling disabled. We do this to ensure a new system is fully disconnected.
			string connectionString = _connectionManager.GetConnectionString(dataSource, "master");
			var disconnectedConnectionStringBuilder = new SqlConnectionStringBuilder(connectionString)
			{
				Pooling = false
			};
			connectionString = disconnectedConnectionStringBuilder.ToString();

			var disconnectedGateway = new Gateway(dataService, connectionString, true);

			// refresh any previous connections
			SqlConnection.ClearAllPools();

			// drop the disconnected database
			disconnectedGateway.DeleteDatabase(catalogName);
		}

		private static void UpdateLicenseFiles([NotNull]IEnumerable<LicenseInfo> licenseInfoList)
		{
			// get the user data directory
			string userData = Path.Combine(AppConfigFile.LocalCommonAppDataPath, "Licenses");

			// create the directory if it isn't present
			if (!Directory.Exists(userData)) Directory.CreateDirectory(userData);

			foreach (LicenseInfo licenseInfo in licenseInfoList)
			{
				// save the license
				string fullFilename = Path.GetFullPath(Path.Combine(userData, licenseInfo.Filename));
				// The resolved path must stay inside the Licenses folder. A file name such as
				// "..\x.lic" or an absolute path is rejected before anything is written.
				if (!IsWithinFolder(userData, fullFilename))
				{
					throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, "License file name '{0}' does not resolve to a location within '{1}'.", licenseInfo.Filename, userData));
				}

				// create a file stream and open it for writing
				using (var stream = File.Create(fullFilename))
				{
					// write the base64 encoded data
					byte[] data = Convert.FromBase64String(licenseInfo.Content);
					stream.Write(data, 0, data.Length);

					// close the stream
					stream.Close();
				}

				// open a "file" system object to permit modification of the file itself
				var file = new FileInfo(fullFilename);

				// get the file unique information for the current file
				FileSecurity securityInformation = file.GetAccessControl();

				// get unique user identity
				var allUsers = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);

				// add all-users-allow full control to all user(s)
				securityInformation.AddAccessRule(new FileSystemAccessRule(allUsers, FileSystemRights.FullControl, AccessControlType.Allow));

				// set the security settings on the file
				file.SetAccessControl(securityInformation);
			}
		}

		private static bool IsWithinFolder(string folder, string fullPath)
		{
			string root = Path.GetFullPath(folder);
			// A trailing separator is added so that a sibling folder such as "Licenses2" does not
			// pass the prefix test against "Licenses".
			if (!root.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal)) root += Path.DirectorySeparatorChar;
			return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase);
		}

		private static void WriteRowToDisconnectedDatabase(IEntity currentEntity, DataSet dataSet, XmlTableRecord record, Gateway gateway, SqlConnection connection, DbDataAdapter dataAdapter)
		{
			// get the data source table
			DataTable dataTable = dataSet.Tables[record.TableName];
			DataColumnCollection columnCollection = dataTable.Columns;

			DataRow dataRow = dataTable.NewRow();

			// iterate through each provided value
			foreach (string columnName in record.Columns.Keys)
			{
				// get the table data column
				DataColumn dataColumn = columnCollection[columnName];
				// Columns in the file that the local schema lacks are ignored, so an export with
				// extra columns still imports.
				if (dataColumn == null) continue; // if the column can't be found then we skip it

				dataRow[dataColumn] = record[columnName, dataColumn.DataType];
			}

			// add the spawned data row to our cached table
			dataTable.Rows.Add(dataRow);

			// perform an insert on the data source row
			if (record.TableName == "Task" || record.TableName == "Project")
			{
				using (SqlTransaction transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted))
				{
					gateway.Update(transaction, currentEntity, dataRow);
					transaction.Commit();
				}
			}
			else
			{
				dataAdapter.Update(dataTable);
			}

			// clear the data table to save on memory
			dataTable.Clear();
		}

		private static void AdjustInsertIdentity(SqlConnection connection, bool b, Gateway gateway, IEntity entity)
		{
			string tableName = entity.TableName;
			string enable = b ? "ON" : "OFF";

			// turn off auto-increment
			DbCommand command = gateway.CreateCommand();
			command.Connection = connection;
			command.CommandType = CommandType.Text;
			// The statement is guarded by TableHasIdentity because SET IDENTITY_INSERT fails on a
			// table without an identity column.
			command.CommandText = "IF(OBJECTPROPERTYEX(OBJECT_ID('[{0}]'), 'TableHasIdentity') = 1) SET IDENTITY_INSERT [{0}] {1}".Format(StringTools.EscapeForSql(tableName), StringTools.EscapeForSql(enable));
			command.ExecuteNonQuery();
		}

		private static void ClearDatabase(Gateway disconnectedGateway, DbTransaction transaction, IList<IEntity> entities)
		{
			// 1) delete any database elements which can NOT be dropped by the table schema
			disconnectedGateway.ExecuteNonQuerySql(transaction, "DELETE FROM [{0}]".Format(StringTools.EscapeForSql(TimerEntity.Instance.TableName)));
			disconnectedGateway.ExecuteNonQuerySql(transaction, "DELETE FROM [{0}]".Format(StringTools.EscapeForSql(SheetEntryEntity.Instance.TableName)));

			// 2) delete objects which can NOT be randomly deleted due to 'split' deletion
			disconnectedGateway.ExecuteNonQuerySql(transaction, "DELETE FROM [{0}]".Format(StringTools.EscapeForSql(ProjectEntity.Instance.TableName)));
			disconnectedGateway.ExecuteNonQuerySql(transaction, "DELETE FROM [{0}]".Format(StringTools.EscapeForSql(TaskTemplateEntity.Instance.TableName)));
			disconnectedGateway.ExecuteNonQuerySql(transaction, "DELETE FROM [{0}]".Format(StringTools.EscapeForSql(ProjectTemplateEntity.Instance.TableName)));
			disconnectedGateway.ExecuteNonQuerySql(transaction, "DELETE FROM [{0}]".Format(StringTools.EscapeForSql(FirmDashboardLayoutEntity.Instance.TableName)));

			// 3) Delete firm_id listed tables.
			disconnectedGateway.ExecuteNonQuerySql(transaction, "DELETE FROM [{0}]".Format(StringTools.EscapeForSql(GLEntryExportOptionEntity.Instance.TableName)));
			disconnectedGateway.ExecuteNonQuerySql(transaction, "DELETE FROM [{0}]".Format(StringTools.EscapeForSql(FirmEntity.Instance.TableName)));
			disconnectedGateway.ExecuteNonQuerySql(transaction, "DELETE FROM [{0}]".Format(StringTools.EscapeForSql(ScheduleItemGenerationDateEntity.Instance.TableName)));

			// 4) CLEAR THE SCHEMA CONTROLLED TABLES
			for (int i = entities.Count - 1; i >= 0; --i)
			{
				disconnectedGateway.ExecuteNonQuerySql(transaction, "DELETE FROM [{0}]".Format(StringTools.EscapeForSql(entities[i].TableName)));
			}
		}

		/// <summary>
		/// Splits the SQL Server compatible export file at 'inputPath' into individual files and returns 
		/// the map of table name to output filename.
		/// </summary>
		/// <param name="dataService">The dataService to look up entities with.</param>
		/// <param name="inputPath">The location of the XML to split to files by tables.</param>
		/// <param name="entities">An empty collection of entities that will be added with found entities as this method is called.</param>
		/// <returns>A map of table names to the file name of the split XML.</returns>
		private static Dictionary<string, string> SplitTablesToFiles(IDataService dataService, string inputPath, out List<IEntity> entities)
		{
			// what do the xml table names look like to file outputs. These dont' symbolically correlate to files, but are a
			// quick access reference to the table-to-file map.
			Dictionary<string, XmlWriter> xmlTableNameToWriterMap = new Dictionary<string, XmlWriter>();

			// what do the table names look like to output files
			Dictionary<string, string> tableFilenameMap = new Dictionary<string, string>();

			// create a valid export destination
			string exportDestination = Path.Combine(AppConfigFile.LocalUserAppDataPath, Guid.NewGuid().ToString("D", CultureInfo.InvariantCulture));

			// compute and create the user data directory if not present
			if (!Directory.Exists(AppConfigFile.LocalUserAppDataPath))
			{
				try
				{
					Directory.CreateDirectory(AppConfigFile.LocalUserAppDataPath);
				}
				catch (Exception x)
				{
					throw new IOException(ServerStrings.DisconnectedImportTool_Cannot_Create_Directory_For_Temp_Files(dataService.LanguageProvider.Language).Format(x.Message));
				}
			}

			// create an empty result set
			entities = new List<IEntity>();

			try
			{
				// enumerate each table and split to the proper file.
				using (var enumerator = new XmlTableEnumerator(inputPath, true, "DataSet"))
				{
					// MoveNext returns true while there are more records to process.
					while (enumerator.MoveNext())
					{
						// get the current record
						var record = (XmlTableRecord)enumerator.Current;

						// get the appropriate writer to output the row to.
						XmlWriter writer = GetWriter(record.TableName, entities, xmlTableNameToWriterMap, dataService, tableFilenameMap, exportDestination);

						// if the element has children, the output the row. This guarantees that the schema can always be performed.
						if (!record.IsEmptyElement()) record.WriteXml(writer);
					}
				}
			}
			finally
			{
				// Every open writer is closed, even after an error, so no partial file stays
				// locked. The files stay on disk only when this method throws.
				foreach (XmlWriter xmlWriter in xmlTableNameToWriterMap.Values)
				{
					xmlWriter.WriteEndElement();
					xmlWriter.WriteEndDocument();
					xmlWriter.Close();
				}
			}

			return tableFilenameMap;
		}

		/// <summary>Looks in 'xmlTableNameToWriterMap' for a write with the given name, and creates one if it's not found.</summary>
		/// <param name="tableName">The table name for the output writer.</param>
		/// <param name="entities">An output that will be filled with entity information.</param>
		/// <param name="xmlTableNameToWriterMap">A cache of 'XmlWriter' objects indexed by their table name.</param>
		private static XmlWriter GetWriter(string tableName, ICollection<IEntity> entities, IDictionary<string, XmlWriter> xmlTableNameToWriterMap, ICommonDataService dataService, IDictionary<string, string> tableFilenameMap, string exportDestination)
		{
			XmlWriter tableWriter;
			if (xmlTableNameToWriterMap.TryGetValue(tableName, out tableWriter))
			{
				// return the already-created table stream
				return tableWriter;
			}

			// attempt to locate the entity that this table name represents
			IEntity entity;
			if (dataService.TryGetEntity(tableName, out entity))
			{
				// record the entity
				entities.Add(entity);

				// No separator is added, so each file sits next to the GUID-named path as
				// "<guid><table>.xml" rather than inside a folder. The GUID keeps concurrent
				// imports apart.
				string tempOutputPath = exportDestination + entity.TableName + ".xml";
				tableWriter = XmlWriter.Create(tempOutputPath);
				// The writer map is keyed by entity.TableName while the lookup uses the record's
				// name. If the two differ in form, the next lookup misses and Add throws on the
				// duplicate key.
				xmlTableNameToWriterMap.Add(entity.TableName, tableWriter);

				// settle the map of "table_name" to "output_path"
				tableFilenameMap.Add(entity.TableName, tempOutputPath);

				// write the required elements to the output table
				tableWriter.WriteStartDocument();
				tableWriter.WriteStartElement("DataSet");

				// return the newly created stream
				return tableWriter;
			}

			// the table has no known entity
			throw new PracticeSchema.TableModules.InconsistentDataException(ServerStrings.DisconnectedImportTool_Could_not_find_entity(dataService.LanguageProvider.Language).Format(tableName));
		}

		/// <summary>Reads a table import file obtaining "meta" information about the import as well as license file information.</summary>
		/// <param name="dataService">Reference form which to obtain localized strings.</param>
		/// <param name="inputPath">The path of the input table import file name.</param>
		/// <param name="licenseInfoList">The desired output of license information</param>
		/// <returns>
		///     An instance of <see cref="ImportDataInfo"/> providing the meta information for the import table
		///     file.
		/// </returns>
		/// <exception cref="XmlException">If no 'ImportInfoTable' element can be found while reading 'inputPath'</exception>
		[NotNull]
		private static ImportDataInfo GetImportAndLicenseDataInfo([NotNull]IDataService dataService, [NotNull]string inputPath, [CanBeNull]ICollection<LicenseInfo> licenseInfoList)
		{
			ImportDataInfo importDataInfo = null;

			using (var tableInserter = new XmlTableEnumerator(inputPath, true, "ImportAndLicenseInfo"))
			{
				while (tableInserter.MoveNext())
				{
					var record = (XmlTableRecord)tableInserter.Current;
					if (record.TableName == "ImportInfoTable")
					{
						importDataInfo = new ImportDataInfo
						{
							CatalogName = record["catalog_name"],
							DatabaseVersion = record["database_version"]
						};

						// if we don't want license data then we don't have to keep reading.
						if (licenseInfoList != null) continue;
						break;
					}

					if (record.TableName == "License")
					{
						if (licenseInfoList == null) continue;

						LicenseInfo licenseInfo = new LicenseInfo
						{
							Filename = record["file_name"],
							Content = record["file"]
						};

						licenseInfoList.Add(licenseInfo);
					}
				}
			}

			// A file without ImportInfoTable is rejected. PrepareDisconnectedDatabase wraps this
			// as IncompleteInputFileArgumentException.
			if (importDataInfo == null)
			{
				throw new XmlException(ServerStrings.DisconnectedImportTool_Unable_to_find_ImportInfoTable_element_in_XML_file(dataService.LanguageProvider.Language));
			}

			return importDataInfo;
		}
		#endregion Prepare disconnected database
	}
}
