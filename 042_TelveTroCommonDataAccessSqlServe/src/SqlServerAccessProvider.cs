using System.Data.SqlClient;

using System.IO;
using System.IO.Compression;

namespace TelveTro.Common.DataAccess.SqlServer
{
  /// <summary>
  /// SQL Server implementation of the backup to/from stream strategy.
  /// </summary>
  public partial class SqlServerAccessProvider
  {
    /// <summary>
    /// Takes a database backup and compresses it to a stream.
    /// </summary>
    /// <param name="catalogName">The database to be backed up.</param>
    /// <param name="description">The description to be used for the backup entry.</param>
    /// <param name="outputStream">The output stream to which the compressed backup is written.</param>
    /// <exception cref="System.ArgumentNullException">
    /// <paramref name="catalogName"/>, <paramref name="description"/>, or <paramref name="outputStream"/> is a null reference.
    /// </exception>
    public void BackupDatabaseToStream(string catalogName, string description, Stream outputStream)
    {
      // The backup runs on the server, so its file path must be mapped to a path this machine can
      // open before the bytes are copied.
      var connectionStringBuilder = new SqlConnectionStringBuilder(ServerConnectionString);
      var backupPhysicalLocation = MapFileServerToLocalPath(connectionStringBuilder.DataSource, BackupDatabase(catalogName, description));
      // The final true leaves the output stream open for the caller; disposing the GZipStream only
      // flushes and ends the compressed data.
      using (var backupFileStream = new GZipStream(outputStream, CompressionMode.Compress, true))
      {
        using (var fileStream = new FileStream(backupPhysicalLocation, FileMode.Open, FileAccess.Read, FileShare.None))
        {
          fileStream.CopyTo(backupFileStream);
        }
      }

      // The temporary backup file is deleted only after a full copy; if the copy throws, the file
      // stays behind on the server.
      File.Delete(backupPhysicalLocation);
    }

    /// <summary>
    /// Takes a compressed database stream and uncompresses it to the server and restores it.
    /// </summary>
    /// <param name="inputStream">The input stream containing the compressed database stream.</param>
    /// <param name="catalogName">The destination database name.</param>
    /// <exception cref="System.ArgumentNullException">
    /// <paramref name="inputStream"/> is null reference.
    /// </exception>
    public void RestoreDatabaseFromStream(Stream inputStream, string catalogName)
    {
      var connectionStringBuilder = new SqlConnectionStringBuilder(ServerConnectionString);
      var serverName = connectionStringBuilder.DataSource;
      // RESTORE cannot run while the target database is in use, so the connection goes to master.
      connectionStringBuilder.InitialCatalog = "master";

      // NOTE: We can't ready all the bytes first because they may be unbuffered and need to be consumed in order.
      using (var backupFileStream = new GZipStream(inputStream, CompressionMode.Decompress, true))
      {
        using (var connection = CreateConnection(connectionStringBuilder.ToString()))
        {
          connection.Open();
          var backupFilePath =
            Path.Combine(ServerIntermediateWorkingPath(connection), GenerateBackupFileName(catalogName));
          // The server path is kept for the RESTORE statement, and the mapped local path is used
          // only to write the bytes.
          var backupPhysicalLocation = MapFileServerToLocalPath(serverName, backupFilePath);
          // CreateNew fails if a file with the generated name already exists, rather than
          // overwriting another backup.
          using (var fileStream = new FileStream(backupPhysicalLocation, FileMode.CreateNew, FileAccess.Write, FileShare.None))
          {
            backupFileStream.CopyTo(fileStream);
          }

          // Position 0 leaves out the FILE option, so the server restores the first backup set in
          // the file.
          RestoreDatabase(backupFilePath, catalogName, 0);
          File.Delete(backupPhysicalLocation);
        }
      }
    }
  }
}
