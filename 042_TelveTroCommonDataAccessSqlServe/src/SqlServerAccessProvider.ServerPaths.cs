using System;
using System.Collections.Concurrent;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text.RegularExpressions;

namespace TelveTro.Common.DataAccess.SqlServer
{
  public partial class SqlServerAccessProvider
  {
    /// <summary>
    /// The cache is shared by all instances and lasts for the whole process, so a server upgraded
    /// while the process runs keeps its old version.
    /// </summary>
    static readonly ConcurrentDictionary<string, string> _versionCache = new ConcurrentDictionary<string, string>();

    /// <summary>
    /// A regex for case-insensitive matching a drive prefix.
    /// </summary>
    readonly Regex _drivePrefixRegex = new Regex(@"^(?<driveLetter>[a-z]):",
      RegexOptions.IgnoreCase | RegexOptions.Compiled);

    /// <summary>
    /// Resolves a server files system path to a path local to this server.
    /// </summary>
    /// <param name="serverName">The database server.</param>
    /// <param name="filePath">The file path on the server.</param>
    /// <returns>The local file system path.</returns>
    /// <exception cref="ArgumentOutOfRangeException"><paramref name="filePath"/> is not absolute.</exception>
    public string MapFileServerToLocalPath(string serverName, string filePath)
    {
      if (!Path.IsPathRooted(filePath))
      {
        throw new ArgumentOutOfRangeException(
          "filePath", "Input argument must be an absolute path: " + filePath);
      }

      string mapped = null;
      string directory;
      // For a remote server, a drive path such as D:\Data\x.bak becomes the admin share
      // \\server\D$\Data\x.bak.
      if (!string.IsNullOrEmpty(serverName) && !serverName.Equals("(local)", StringComparison.Ordinal))
      {
        var match = _drivePrefixRegex.Match(filePath);
        if (match.Success)
        {
          mapped = StringFormatter.Format(
            @"\\{0}\{1}${2}",
            new[]
            {
              serverName,
              match.Groups["driveLetter"].Value,
              filePath.Substring(2)
            });
        }
      }

      // GetDirectoryName(null) returns null, so a path that was not mapped falls through to the
      // original file path.
      directory = Path.GetDirectoryName(mapped);
      // If the share cannot be reached, the server path is used as it is, which works when the
      // server is this machine.
      if (mapped == null || directory == null || !Directory.Exists(directory))
      {
        mapped = filePath;
        directory = Path.GetDirectoryName(mapped);
      }

      if (directory == null || !Directory.Exists(directory))
      {
        throw new InvalidOperationException("Unable to determine local path to server file: " + filePath);
      }

      return mapped;
    }

    /// <summary>
    /// Gets the backup device path.
    /// </summary>
    /// <returns>Returns default data path for databases.</returns>
    public string ServerDefaultDataPath(DbConnection connection)
    {
      return ServerDefaultPath(connection, "Data");
    }

    /// <summary>
    /// Gets the default log path.
    /// </summary>
    /// <param name="connection">The connection.</param>
    /// <returns>Returns the default log path.</returns>
    protected string ServerDefaultLogPath(DbConnection connection)
    {
      return ServerDefaultPath(connection, "Log");
    }

    /// <summary>
    /// Gets the working path for the database.
    /// </summary>
    /// <param name="connection">The connection.</param>
    /// <returns>Returns the intermediate working path.</returns>
    public string ServerIntermediateWorkingPath(DbConnection connection)
    {
      // A configured working folder takes priority; otherwise the server data folder is used.
      return AppConfigFile.GetPath("ClientBackupRestoreWorkingPath", ServerDefaultDataPath(connection));
    }

    /// <summary>
    /// Gets the SQL path.
    /// </summary>
    /// <param name="connection">The connection.</param>
    /// <returns>Returns the SQL path or empty string.</returns>
    private string SqlPath(DbConnection connection)
    {
      return XpInstanceRegread(
        connection,
        "HKEY_LOCAL_MACHINE",
        @"Software\Microsoft\MSSQLServer\Setup",
        "SQLPath") as string;
    }

    /// <summary>
    /// Gets the SQL data root.
    /// </summary>
    /// <param name="connection">The connection.</param>
    /// <returns>Returns the SQL data root path or empty string.</returns>
    private string SqlDataRoot(DbConnection connection)
    {
      return XpInstanceRegread(
        connection,
        "HKEY_LOCAL_MACHINE",
        @"Software\Microsoft\MSSQLServer\Setup",
        "SQLDataRoot") as string;
    }

    /// <summary>
    /// Gets the server's default path.
    /// </summary>
    /// <param name="connection">The connection to be used to obtain the default path.</param>
    /// <param name="name">An argument that specifies whether data or log path.</param>
    /// <returns>The path name.</returns>
    private string ServerDefaultPath(DbConnection connection, string name)
    {
      // Both Master Database path and default Data path is stored in the registry; however, on a fresh
      // install, only Master Database is stored.  The code tries Default Data Path first.  Next it tries
      // SQLDataRoot + Data, finally it tries SQLPath + Data.

      string dir = XpInstanceRegread(
        connection,
        "HKEY_LOCAL_MACHINE",
        @"Software\Microsoft\MSSQLServer\MSSQLServer",
        "Default" + name) as string;
      // An empty registry value counts as missing and falls through to the next source.
      if (!string.IsNullOrEmpty(dir))
      {
        return dir;
      }

      dir = SqlDataRoot(connection);
      if (!string.IsNullOrEmpty(dir))
      {
        return Path.Combine(dir, "Data");
      }

      dir = SqlPath(connection);
      if (!string.IsNullOrEmpty(dir))
      {
        return Path.Combine(dir, "Data");
      }

      // As a last resort the folder of master's first file is used, even for the log path.
      dir = GetMasterDatabaseFolderName(connection);
      if (string.IsNullOrEmpty(dir))
      {
        throw new InvalidOperationException("There is a problem with the database server installation.  Could not determine a default data path.");
      }

      return dir;
    }

    /// <summary>
    /// Determine the physical path where the Master database is stored.
    /// </summary>
    /// <param name="connection">The connection to be used to obtain the Master Database path.</param>
    /// <returns>The path name.</returns>
    private string GetMasterDatabaseFolderName(DbConnection connection)
    {
      const string Query = @"select top 1 filename from master.dbo.sysfiles";

      try
      {
        using (DbCommand command = CreateCommand())
        {
          command.Connection = connection;
          command.CommandTimeout = AppConfigFile.SqlCommandTimeoutSeconds;
          command.CommandText = Query;
          // sysfiles.filename is a fixed-width column padded with spaces, so the value is trimmed
          // before the folder is taken.
          if (command.ExecuteScalar() is string physicalPath)
          {
            return Path.GetDirectoryName(physicalPath.Trim());
          }
        }
      }
      catch (global::System.Data.SqlClient.SqlException)
      {
      }
      catch (ArgumentException)
      {
      }
      catch (PathTooLongException)
      {
      }
      catch (NullReferenceException)
      {
      }

      // Query and path failures are swallowed so the caller can report a single installation
      // error.
      return string.Empty;
    }

    /// <summary>
    /// <b>(extended sp)</b> Reads the specified value from the registry and returns the data.
    /// </summary>
    /// <param name="connection">The connection.</param>
    /// <param name="root">String that specifies the root of the key you want to read.</param>
    /// <param name="path">
    /// String that specifies the path that contains the key. backslash character \. is used to traverse the registry. Example: 'SYSTEM\Setup'
    /// </param>
    /// <param name="name">String that specifies the name of the key to read.</param>
    /// <returns>Returns the value read.</returns>
    private object XpInstanceRegread(DbConnection connection, string root, string path, string name)
    {
      using (var command = CreateCommand())
      {
        command.Connection = connection;
        command.CommandType = CommandType.Text;
        command.CommandText = @"execute master.dbo.xp_instance_regread @root, @path, @name";
        command.Parameters.Add(CreateParameter("root", root));
        command.Parameters.Add(CreateParameter("path", path));
        command.Parameters.Add(CreateParameter("name", name));
        using (var reader = command.ExecuteReader())
        {
          if (reader.Read())
          {
            // xp_instance_regread returns a Value and Data row; column 1 holds the data, and no
            // row means the value was not found.
            return reader.GetValue(1);
          }
        }
      }

      return null;
    }
  }
}
