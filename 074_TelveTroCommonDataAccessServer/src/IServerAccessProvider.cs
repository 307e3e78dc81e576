/*
 * Server-level contract for a database: factories for connections, commands, parameters and
 * adapters, a default command timeout, and the server clock. It also covers path mapping and
 * database administration, such as existence checks, deletion, and backup and restore to files or
 * streams, plus handling of retryable database exceptions.
 */
using System;
using System.Data;
using System.Data.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;
using JetBrains.Annotations;

namespace TelveTro.Common.DataAccess.Server
{
	public interface IServerAccessProvider
	{
		DbConnection CreateConnection(string connectionString);

		/// <summary>
		/// CreateCommand can start from nothing, a connection or a transaction; the connection and
		/// transaction arguments are declared not null.
		/// </summary>
		DbCommand CreateCommand();

		DbCommand CreateCommand([NotNull] DbConnection connection);

		DbCommand CreateCommand([NotNull] DbTransaction transaction);

		DbCommand CreateCommand(CommandType commandType, string commandText, params DbParameter[] parameterDefinitions);

		DbParameter CreateParameter(string name, object value);

		DbParameter CreateParameter(DataColumnDescriptor descriptor, DataRowVersion sourceVersion);

		DbDataAdapter CreateAdapter();

		int DefaultCommandTimeout { get; set; }

		string ServerConnectionString { get; }

		string MapFileServerToLocalPath(string serverName, string filePath);
		string ServerIntermediateWorkingPath(DbConnection connection);

		DateTime GetCurrentUtcTimestamp(DbTransaction transaction);

		void DeleteDatabase(string catalogName);
	
		/// <summary>
		/// catalogName and description are declared not null, while backupFileName may be omitted
		/// and append defaults to false.
		/// </summary>
		string BackupDatabase([NotNull] string catalogName, [NotNull] string description, string backupFileName = null, bool append = false);

		void RestoreDatabase(string backupFileName, string newCatalogName, int position);

		System.Collections.Generic.IList<BackupEntry> GetDatabaseBackupEntries(string backupFilePath);

		bool DatabaseExists(string catalogName);

		string GenerateBackupFileName(string catalogName);

		void HandleRetryableDbException(DbException exception);

		void RestoreDatabaseFromStream(System.IO.Stream inputStream, string catalogName);

		void BackupDatabaseToStream(string catalogName, string description, System.IO.Stream outputStream);
	}
}
