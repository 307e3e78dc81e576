using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.Common.Log;
using TelveTro.Common.PrettyPrinting;
using TelveTro.Common.Security;
using JetBrains.Annotations;

namespace TelveTro.Common.DataAccess.SqlServer
{
  /// <summary>
  /// Database server access.
  /// </summary>
  public partial class SqlServerAccessProvider : IServerAccessProvider
  {
    /// <summary>
    /// Gets the server version.
    /// </summary>
    /// <value>The server version string.</value>
    public string ServerVersion { get; private set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="SqlServerAccessProvider"/> class.
    /// </summary>
    /// <param name="connectionString">The connection string.</param>
    /// <exception cref="System.ArgumentNullException"><paramref name="connectionString"/> is a null reference or empty string.</exception>
    public SqlServerAccessProvider([NotNull] string connectionString)
    {
      if (string.IsNullOrEmpty(connectionString))
      {
        // The connection string itself is passed as the parameter name, so the message shows the
        // value and not "connectionString".
        throw new ArgumentNullException(connectionString);
      }

      // Pooling is off so that server-level work such as dropping a database does not leave pooled
      // connections holding it open.
      var serverConnectionStringBuilder =
        new SqlConnectionStringBuilder(connectionString) { InitialCatalog = "master", Pooling = false };
      ServerConnectionString = serverConnectionStringBuilder.ToString();

      // It takes forever to acquire a connection to the database when the machine is waking up.  We cache the
      // server version so the value is available.
      ServerVersion = _versionCache.GetOrAdd(
        serverConnectionStringBuilder.DataSource,
        key =>
        {
          using (var connection = new SqlConnection(serverConnectionStringBuilder.ToString()))
          {
            connection.Open();
            return connection.ServerVersion;
          }
        });

      DefaultCommandTimeout = AppConfigFile.SqlCommandTimeoutSeconds;
    }

    /// <summary>
    /// Gets the server connection string (master).
    /// </summary>
    /// <value>The connection string.</value>
    public string ServerConnectionString { get; private set; }

    /// <summary>
    /// Gets or sets the default command timeout.
    /// </summary>
    /// <value>The command timeout.</value>
    public int DefaultCommandTimeout { get; set; }

    /// <summary>
    /// Creates data connection.
    /// </summary>
    /// <param name="connectionString">The connection string.</param>
    /// <returns>The <see cref="DbConnection"/>.</returns>
    public DbConnection CreateConnection(string connectionString)
    {
      return new SqlConnection(connectionString);
    }

    /// <summary>
    /// Creates data command.
    /// </summary>
    /// <returns>The <see cref="DbCommand"/>.</returns>
    public DbCommand CreateCommand()
    {
      return new SqlCommand { CommandTimeout = DefaultCommandTimeout };
    }

    /// <summary>
    /// Creates data command.
    /// </summary>
    /// <param name="connection">
    /// The connection object for which the provider-specific command will be created.
    /// </param>
    /// <returns>The <see cref="DbCommand"/>.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="connection"/> is null reference.</exception>
    public DbCommand CreateCommand(DbConnection connection)
    {
      if (connection == null)
      {
        throw new ArgumentNullException("connection");
      }

      var command = connection.CreateCommand();
      // Setting Connection again is redundant after connection.CreateCommand but does no harm.
      command.Connection = connection;

      command.CommandTimeout = DefaultCommandTimeout;
      return command;
    }

    /// <summary>
    /// Creates a data command.
    /// </summary>
    /// <param name="transaction">
    /// The database transaction with which the provider-specific command will be associated.
    /// </param>
    /// <returns>The <see cref="DbCommand"/>.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="transaction"/> is null reference.</exception>
    public DbCommand CreateCommand(DbTransaction transaction)
    {
      if (transaction == null)
      {
        throw new ArgumentNullException("transaction");
      }

      var conn = transaction.Connection;
      // The transaction's connection must still be open; a null connection from a completed
      // transaction throws here.
      var command = conn.CreateCommand();
      command.Connection = transaction.Connection;
      command.Transaction = transaction;

      command.CommandTimeout = DefaultCommandTimeout;
      return command;
    }

    /// <summary>
    /// Creates data command.
    /// </summary>
    /// <param name="commandType">Type of the command.</param>
    /// <param name="commandText">The command text.</param>
    /// <param name="parameterDefinitions">The parameter definitions.</param>
    /// <returns>The <see cref="DbCommand"/>.</returns>
    public DbCommand CreateCommand(CommandType commandType, string commandText, params DbParameter[] parameterDefinitions)
    {
      var command = CreateCommand();
      command.CommandType = commandType;
      command.CommandText = commandText;

      // CreateCommand() already set this timeout; the repeat keeps the value if that overload
      // changes.
      command.CommandTimeout = DefaultCommandTimeout;
      if (parameterDefinitions != null)
      {
        foreach (var parameter in parameterDefinitions)
        {
          command.Parameters.Add(parameter);
        }
      }

      return command;
    }

    /// <summary>
    /// Create command parameter.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="value">The value.</param>
    /// <returns>The <see cref="DbParameter"/>.</returns>
    /// <remarks>The parameter value will default to Input.</remarks>
    public DbParameter CreateParameter(string name, object value)
    {
      // The "@" prefix is added here, so callers pass bare names such as "catalogName".
      return new SqlParameter("@" + name, value);
    }

    /// <summary>
    /// Create command parameter.
    /// </summary>
    /// <param name="descriptor">The descriptor for the column.</param>
    /// <param name="sourceVersion">The source version to use.</param>
    /// <returns>The <see cref="DbParameter"/>.</returns>
    public virtual DbParameter CreateParameter(DataColumnDescriptor descriptor, DataRowVersion sourceVersion)
    {
      if ((sourceVersion != DataRowVersion.Current) && (sourceVersion != DataRowVersion.Original))
      {
        throw new ArgumentException(DoNotTranslate.ErrorMessage_ParametersOnlyForCurrentOrOriginal, "sourceVersion");
      }

      var parameter = new SqlParameter { Direction = ParameterDirection.Input };
      if (sourceVersion == DataRowVersion.Original)
      {
        // Original-value parameters get a separate "@old$_" prefix so a single command can hold
        // both the old and new value of a column.
        parameter.ParameterName = "@old$_" + descriptor.ColumnName;
      }
      else
      {
        parameter.ParameterName = "@" + descriptor.ColumnName;
      }

      if (descriptor.DataType == SqlDbType.Decimal)
      {
        // Convert.ToByte and the checked cast both throw on precision or scale above 255 rather
        // than wrapping.
        parameter.Precision = Convert.ToByte(descriptor.Precision, CultureInfo.InvariantCulture);
        parameter.Scale = checked((byte)descriptor.Scale);
      }
      else if ((descriptor.DataType == SqlDbType.Char) || (descriptor.DataType == SqlDbType.NChar))
      {
        parameter.Size = descriptor.Precision;
      }
      else if (descriptor.DataType == SqlDbType.NVarChar)
      {
        // Size -1 means nvarchar(max); 4000 is the largest fixed nvarchar length, because each
        // character takes two bytes.
        parameter.Size = (descriptor.Precision > 4000)
          ? -1
          : descriptor.Precision; // I'd like literal constant max, not -1 for max.
      }
      else if ((descriptor.DataType == SqlDbType.VarChar) || (descriptor.DataType == SqlDbType.VarBinary))
      {
        // varchar and varbinary allow up to 8000 bytes before they switch to max (-1).
        parameter.Size = (descriptor.Precision > 8000)
          ? -1
          : descriptor.Precision; // I'd like literal constant max, not -1 for max.
      }

      parameter.SourceColumn = descriptor.ColumnName;
      parameter.SourceVersion = sourceVersion;
      parameter.SqlDbType = descriptor.DataType;
      return parameter;
    }

    /// <summary>
    /// Creates data provider adapter.
    /// </summary>
    /// <returns>The <see cref="DbDataAdapter"/>.</returns>
    public DbDataAdapter CreateAdapter()
    {
      var result = new SqlDataAdapter();
      result.RowUpdated += AdapterOnRowUpdated;
      return result;
    }

    /// <summary>
    /// Handles the RowUpdated event of the Adapter control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="sqlRowUpdatedEventArgs">The <see cref="SqlRowUpdatedEventArgs"/> instance containing the event data.</param>
    private static void AdapterOnRowUpdated(object sender, SqlRowUpdatedEventArgs sqlRowUpdatedEventArgs)
    {
      if (sqlRowUpdatedEventArgs.Errors != null)
      {
        // Server errors are attached to the row's table as extended row errors, so callers can
        // inspect them after the update.
        DataSetTools.AddExtendedRowError(
          sqlRowUpdatedEventArgs.Row.Table,
          ExtendedRowError.FromException(sqlRowUpdatedEventArgs.Errors));
      }
    }

    /// <summary>
    /// Gets the timestamp from the server in UTC format. Format may be driver dependent.
    /// </summary>
    /// <param name="transaction">The transaction on which to execute the query.</param>
    /// <returns>The current utc timestamp in UTC format.</returns>
    public DateTime GetCurrentUtcTimestamp(DbTransaction transaction)
    {
      const string Query = @"SELECT @result = GETUTCDATE();";

      using (var command = CreateCommand(CommandType.Text, Query))
      {
        // The transaction must be non-null; its connection replaces the one the command was
        // created without.
        command.Connection = transaction.Connection;
        command.Transaction = transaction;

        var param = command.CreateParameter();
        command.Parameters.Add(param);
        param.Direction = ParameterDirection.Output;
        // The name is given without "@", which SqlClient accepts and matches to @result in the
        // query.
        param.ParameterName = "result";
        param.DbType = DbType.DateTime;
        command.ExecuteNonQuery();
        object value = param.Value;
        if (value is DateTime dateTime)
        {
          // GETUTCDATE returns a DateTime of Unspecified kind, so the kind is marked as Utc here.
          return DateTime.SpecifyKind(dateTime, DateTimeKind.Utc);
        }

        throw new ApplicationException("Unable to convert result to DateTime.");
      }
    }

    /// <summary>
    /// Delete database.
    /// </summary>
    /// <param name="catalogName">Name of the catalog to delete.</param>
    /// <exception cref="ArgumentNullException"><paramref name="catalogName"/> is null reference or empty string.</exception>
    public void DeleteDatabase(string catalogName)
    {
      if (string.IsNullOrEmpty(catalogName))
      {
        throw new ArgumentNullException("catalogName");
      }

      // A missing database is not an error; the call simply does nothing.
      if (!DatabaseExists(catalogName))
      {
        return;
      }

      // Doubling "]" escapes the name inside the bracket-quoted identifier, since DDL cannot take
      // the database name as a parameter.
      var quotedCatalogName = catalogName.Replace("]", "]]");
      using (var connection = CreateConnection(ServerConnectionString))
      {
        using (var command = CreateCommand())
        {
          connection.Open();
          command.Connection = connection;
          command.CommandTimeout = AppConfigFile.ExtendedSqlCommandTimeoutSeconds;
          command.CommandType = CommandType.Text;

          // The session moves off the target database first so that its own connection does not
          // block SINGLE_USER or DROP.
          command.CommandText = "USE tempdb";
          command.ExecuteNonQuery();
          // ROLLBACK IMMEDIATE disconnects other sessions and rolls back their open work so the
          // drop can get exclusive access.
          command.CommandText = "ALTER DATABASE [" + quotedCatalogName + "] SET SINGLE_USER WITH ROLLBACK IMMEDIATE";
          command.ExecuteNonQuery();
          try
          {
            command.CommandText = "DROP DATABASE [" + quotedCatalogName + "]";
            command.ExecuteNonQuery();
          }
          catch (Exception ex)
          {
            Logger.Warning(ex.Message);

            // Something went wrong.  We will thrown an exception but will also regurgitate
            // the database to multi_user mode if our attempt to drop it failed.

            try
            {
              // If the drop fails, the database is set back to MULTI_USER so it is not left locked
              // to one user; the original exception is still rethrown.
              command.CommandText = "ALTER DATABASE [" + quotedCatalogName + "] SET MULTI_USER WITH ROLLBACK IMMEDIATE";
              command.ExecuteNonQuery();
            }
            catch (Exception restoreException)
            {
              Logger.Warning(restoreException.Message);
            }

            throw;
          }
        }
      }

      // Cause connection pools to be cleared or there is a chance that the database we just dropped will
      // cause a failer later on if it is recreated.

      SqlConnection.ClearAllPools();
    }

    /// <summary>
    /// Backs up the database.
    /// </summary>
    /// <param name="catalogName">Name of the catalog to delete.</param>
    /// <param name="description">Description of the backup unit.</param>
    /// <param name="backupFileName">
    /// Optional backup file name; else a unique name will be generated.
    /// </param>
    /// <param name="append">if set to <c>true</c> [append].</param>
    /// <returns>The physical location on the server.</returns>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="catalogName"/> or <paramref name="description"/> are null.
    /// </exception>
    /// <remarks>
    /// SQLServer bufferes backup output so data written may not be flushed to the file until the
    /// backup end.  The implication is that the file will appear empty and you will need to wait
    /// to see its contents.
    /// </remarks>
    public string BackupDatabase(string catalogName, string description, string backupFileName = null, bool append = false)
    {
      using (var connection = CreateConnection(ServerConnectionString))
      {
        connection.Open();
        // The name is combined with the working path here, and BackupDatabaseToFile combines it
        // with the data path again; because the path is already rooted, Path.Combine keeps it as
        // it is.
        backupFileName = backupFileName ?? GenerateBackupFileName(catalogName);
        backupFileName = Path.Combine(ServerIntermediateWorkingPath(connection), backupFileName);
        return BackupDatabaseToFile(connection, catalogName, description, backupFileName, append);
      }
    }

    /// <summary>
    /// Restores the database.
    /// </summary>
    /// <param name="backupFileName">The backup file name.</param>
    /// <param name="newCatalogName">New name of the catalog.</param>
    /// <param name="position">
    /// The position of the file to restore when a database may contain many backups.  Not all
    /// databases support this.  This position is not how many backup files exist within the
    /// Backup device, nor is it how many 'chunks' the backup was saved as; rather, it refers to
    /// the logical each backup operation executed within the provided backup context.
    /// </param>
    public void RestoreDatabase(string backupFileName, string newCatalogName, int position)
    {
      using (var connection = CreateConnection(ServerConnectionString))
      {
        connection.Open();
        RestoreDatabaseFromFile(connection, backupFileName, newCatalogName, position);
      }
    }

    /// <summary>
    /// Gets the database backup entries.
    /// </summary>
    /// <param name="backupFilePath">The backup file path.</param>
    /// <returns>Returns the backup entries.</returns>
    public IList<BackupEntry> GetDatabaseBackupEntries(string backupFilePath)
    {
      const int MissingMediaFamily = 3013;
      const string Query = @"RESTORE HEADERONLY FROM DISK = @backup_file_name";

      var backupEntries = new List<BackupEntry>();
      using (var connection = CreateConnection(ServerConnectionString))
      {
        using (var command = CreateCommand())
        {
          connection.Open();
          // A relative path is resolved against the server data folder; a rooted path passes
          // through Path.Combine unchanged.
          backupFilePath = Path.Combine(ServerDefaultDataPath(connection), backupFilePath);
          command.Connection = connection;
          command.CommandText = Query;
          command.CommandType = CommandType.Text;
          command.Parameters.Add(CreateParameter("backup_file_name", backupFilePath));
          try
          {
            using (var reader = command.ExecuteReader())
            {
              int descriptionOrdinal = reader.GetOrdinal("BackupDescription");
              int databaseNameOrdinal = reader.GetOrdinal("DatabaseName");
              int positionOrdinal = reader.GetOrdinal("Position");
              int finishDateOrdinal = reader.GetOrdinal("BackupFinishDate");
              while (reader.Read())
              {
                string description = (!reader.IsDBNull(descriptionOrdinal)) ? reader.GetString(descriptionOrdinal) : string.Empty;
                string databaseName = (!reader.IsDBNull(databaseNameOrdinal)) ? reader.GetString(databaseNameOrdinal) : string.Empty;
                // Position is read as a 16-bit integer to match the column type in RESTORE
                // HEADERONLY.
                short backupPosition = (!reader.IsDBNull(positionOrdinal)) ? reader.GetInt16(positionOrdinal) : (short)0;
                DateTime backupFinishDate = (!reader.IsDBNull(finishDateOrdinal)) ? reader.GetDateTime(finishDateOrdinal) : DateTime.MinValue;
                string backupDevice = Path.GetFileName(backupFilePath);
                backupEntries.Add(new BackupEntry(description, databaseName, backupPosition, backupFinishDate, backupFilePath, backupDevice));
              }
            }
          }
          catch (SqlException ex)
          {
            // Error 3013 marks unreadable or missing backup media. When it occurs, the entries
            // read so far, or none, are returned instead of an exception.
            if (ex.Errors.Cast<SqlError>().All(er => er.Number != MissingMediaFamily))
            {
              throw;
            }

            return backupEntries;
          }

          return backupEntries;
        }
      }
    }

    /// <summary>
    /// Determines if given catalog exists.
    /// </summary>
    /// <param name="catalogName">The catalog name.</param>
    /// <returns><c>true</c> if catalog exists; otherwise, <c>false</c>.</returns>
    public bool DatabaseExists(string catalogName)
    {
      using (var connection = CreateConnection(ServerConnectionString))
      {
        using (var command = CreateCommand())
        {
          connection.Open();
          command.Connection = connection;
          command.CommandType = CommandType.Text;
          command.CommandText =
            @"SELECT CONVERT(bit, CASE WHEN EXISTS (SELECT * FROM master.dbo.sysdatabases WHERE name = @catalogName) THEN 1 ELSE 0 END) AS DATABASE_EXISTS";
          command.CommandTimeout = AppConfigFile.SqlCommandTimeoutSeconds;
          command.Parameters.Add(CreateParameter("catalogName", catalogName));
          return Convert.ToBoolean(command.ExecuteScalar(), CultureInfo.InvariantCulture);
        }
      }
    }
    /// <summary>
    /// Generates the backup file name for a database.
    /// </summary>
    /// <param name="catalogName">Name of the catalog.</param>
    /// <returns>The backup file name</returns>
    public string GenerateBackupFileName(string catalogName)
    {
      // The value uses local time despite its name, and has second resolution: two backups of one
      // catalog within the same second get the same name, e.g. Sales_20240101120000.bdf.
      var utcTimestamp = DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);
      return catalogName + "_" + utcTimestamp + ".bdf";
    }

    /// <summary>
    /// Handles the retryable database exception.
    /// </summary>
    /// <param name="exception">The exception.</param>
    public virtual void HandleRetryableDbException(DbException exception)
    {
    }

    /// <summary>
    /// Backs up the database to file.
    /// </summary>
    /// <param name="connection">The connection.</param>
    /// <param name="catalogName">Name of the catalog to delete.</param>
    /// <param name="description">Description of the backup unit.</param>
    /// <param name="backupFileName">
    /// Optional backup file name; else a unique name will be generated.
    /// </param>
    /// <param name="append">if set to <c>true</c> [append].</param>
    /// <returns>The physical location on the server.</returns>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="catalogName"/> or <paramref name="description"/> are null.
    /// </exception>
    /// <remarks>
    /// SQLServer bufferes backup output so data written may not be flushed to the file until the
    /// backup end.  The implication is that the file will appear empty and you will need to wait
    /// to see its contents.
    /// </remarks>
    protected string BackupDatabaseToFile(
      DbConnection connection,
      string catalogName,
      string description,
      string backupFileName,
      bool append)
    {
      const string Query = @"BACKUP DATABASE @database_name TO DISK = @physical_name WITH {0}DESCRIPTION = @description, NAME = @description;";

      if (catalogName == null)
      {
        throw new ArgumentNullException("catalogName");
      }

      if (description == null)
      {
        throw new ArgumentNullException("description");
      }

      // Description is cut to 128 characters, the length limit for the backup set's NAME and
      // DESCRIPTION.
      if (description.Length > 128)
      {
        description = description.Substring(0, 128);
      }

      backupFileName = backupFileName ?? GenerateBackupFileName(catalogName);
      backupFileName = Path.Combine(ServerDefaultDataPath(connection), backupFileName);
      using (var command = connection.CreateCommand())
      {
        command.CommandTimeout = AppConfigFile.ExtendedSqlCommandTimeoutSeconds;
        command.CommandType = CommandType.Text;
        // Without append the {0} slot becomes "INIT, " and overwrites earlier backup sets in the
        // file; with append it is empty and a new set is added.
        command.CommandText = string.Format(CultureInfo.InvariantCulture, Query, append ? string.Empty : "INIT, ");
        command.Parameters.Add(CreateParameter("database_name", catalogName));
        command.Parameters.Add(CreateParameter("physical_name", backupFileName));
        command.Parameters.Add(CreateParameter("description", description));
        command.ExecuteNonQuery();
      }

      return backupFileName;
    }

    /// <summary>
    /// Restores the database from file.
    /// </summary>
    /// <param name="connection">The connection.</param>
    /// <param name="backupFileName">The backup file name.</param>
    /// <param name="catalogName">New name of the catalog.</param>
    /// <param name="backupSetFileNumber">
    /// The file number of the backup.  When a database contains multiple backups, this value
    /// indicates which backup should be restored.
    /// </param>
    /// <exception cref="DataServiceAdministrationException">The backup contains an unsupported file type or lacks data or log files.</exception>
    protected void RestoreDatabaseFromFile(DbConnection connection, string backupFileName, string catalogName, int backupSetFileNumber)
    {
      int dataFileCount = 0;
      int logFileCount = 0;
      var filePaths = new List<KeyValuePair<string, string>>(); // logical name -> new physical location.
      const string FileListQuery = @"RESTORE FILELISTONLY FROM DISK = @backup_file_name";

      string defaultDataPath = ServerDefaultDataPath(connection);
      string defaultLogPath = ServerDefaultLogPath(connection);
      // A rooted backup path is kept as it is; a relative one is resolved under the server data
      // folder.
      backupFileName = Path.Combine(defaultDataPath, backupFileName);
      string restoreQuery;
      using (var command = connection.CreateCommand())
      {
        command.CommandText = FileListQuery;
        command.Parameters.Add(CreateParameter("backup_file_name", backupFileName));
        using (var reader = command.ExecuteReader())
        {
          int typeOrdinal = reader.GetOrdinal("Type");
          int logicalNameOrdinal = reader.GetOrdinal("LogicalName");
          while (reader.Read())
          {
            string logicalName = reader.GetString(logicalNameOrdinal);
            string type = reader.GetString(typeOrdinal);
            string physicalName;
            switch (type)
            {
              // Data files are named Catalog.mdf, Catalog_1.mdf, Catalog_2.mdf and so on, in the
              // order the file list returns them.
              case "D":
                physicalName = Path.Combine(
                  defaultDataPath,
                  catalogName + ((dataFileCount != 0) ? "_" + dataFileCount.ToString(CultureInfo.InvariantCulture) : string.Empty) + ".mdf");
                dataFileCount = checked(dataFileCount + 1);
                break;
              case "L":
                // Log files follow the same pattern in the log folder: Catalog_log.ldf,
                // Catalog_log_1.ldf.
                physicalName = Path.Combine(
                  defaultLogPath,
                  catalogName + "_log" + ((logFileCount != 0) ? "_" + logFileCount.ToString(CultureInfo.InvariantCulture) : string.Empty) + ".ldf");
                logFileCount = checked(logFileCount + 1);
                break;
              default:
                // Any file type other than data or log, such as full-text or filestream, is
                // rejected instead of relocated.
                throw new DataServiceAdministrationException
                {
                  Kind = DataServiceAdministrationExceptionKind.UnsupportedFileTypes
                };
            }

            filePaths.Add(new KeyValuePair<string, string>(logicalName, physicalName));
          }
        }
      }

      // These checks also ensure filePaths holds at least one entry, which the single MoveNext
      // before the first MOVE relies on.
      if (dataFileCount == 0)
      {
        throw new DataServiceAdministrationException
        {
          Kind = DataServiceAdministrationExceptionKind.NoDataFile
        };
      }

      if (logFileCount == 0)
      {
        throw new DataServiceAdministrationException
        {
          Kind = DataServiceAdministrationExceptionKind.NoLogFile
        };
      }

      using (StringWriter builder = new StringWriter(CultureInfo.InvariantCulture))
      {
        using (PrettyTextWriter sqlWriter = PrettyPrinter.LogicalBlock(builder, null, 0, null, null, ";", null, null, null, null, null, null, null, 132))
        {
          sqlWriter.Write(@"RESTORE DATABASE @catalog_name ");
          sqlWriter.WriteNewline(NewlineKind.Mandatory);
          sqlWriter.Write(@"FROM DISK = @backup_file_name ");
          sqlWriter.WriteNewline(NewlineKind.Fill);
          sqlWriter.Write("WITH ");
          sqlWriter.Indent(IndentationKind.Block, 0);
          // FILE is added only for positive numbers; 0 or less restores the default, first backup
          // set.
          if (backupSetFileNumber > 0)
          {
            sqlWriter.Write(@"FILE = {0}", backupSetFileNumber);
            sqlWriter.WriteNewline(NewlineKind.Fill);
            sqlWriter.Write(@", ");
            sqlWriter.WriteNewline(NewlineKind.Fill);
          }

          var filePathEnumerator = filePaths.GetEnumerator();
          filePathEnumerator.MoveNext();
          // Logical and physical names are put into the SQL text as literals, so single quotes are
          // doubled to escape them.
          sqlWriter.Write(
            @"MOVE '{0}' TO '{1}'",
            filePathEnumerator.Current.Key.Replace("'", "''"),
            filePathEnumerator.Current.Value.Replace("'", "''"));
          while (filePathEnumerator.MoveNext())
          {
            sqlWriter.Write(@", ");
            sqlWriter.WriteNewline(NewlineKind.Fill);
            sqlWriter.Write(
              @"MOVE '{0}' TO '{1}'",
              filePathEnumerator.Current.Key.Replace("'", "''"),
              filePathEnumerator.Current.Value.Replace("'", "''"));
          }
        }

        restoreQuery = builder.ToString();
      }

      using (var command = connection.CreateCommand())
      {
        command.CommandTimeout = AppConfigFile.ExtendedSqlCommandTimeoutSeconds;
        command.CommandType = CommandType.Text;
        command.CommandText = restoreQuery;
        command.Parameters.Add(CreateParameter("catalog_name", catalogName));
        command.Parameters.Add(CreateParameter("backup_file_name", backupFileName));

        command.ExecuteNonQuery();
      }

      using (var command = connection.CreateCommand())
      {
        command.CommandTimeout = AppConfigFile.ExtendedSqlCommandTimeoutSeconds;
        command.CommandType = CommandType.Text;
        // RESTORE can return before the database is usable, so this loop polls once a second until
        // its status is ONLINE, bounded only by the command timeout.
        command.CommandText = "WHILE DATABASEPROPERTYEX(@new_catalog_name, 'Status') <> 'ONLINE' \nBEGIN \n  WAITFOR DELAY '00:00:01'\n END;";
        command.Parameters.Add(CreateParameter("new_catalog_name", catalogName));

        command.ExecuteNonQuery();
      }
    }
  }
}
