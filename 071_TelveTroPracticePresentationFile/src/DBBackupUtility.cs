namespace TelveTro.Practice.Presentation.File
{
	using TelveTro.Common;
	using TelveTro.Common.DataService;
	using TelveTro.Common.Glossary;
	using TelveTro.Common.Log;
	using TelveTro.Common.TaskScheduler;
	using TelveTro.PracticeSchema;
	using System;
	using System.Data.SqlClient;
	using System.Globalization;
	using System.IO;
	using System.Management;
	using System.Security.AccessControl;
	using System.Security.Principal;
	using System.Text;
	using System.Windows.Forms;

	/// <summary>
	/// Wrapper around utility methods related to creating and scheduling database backups
	/// </summary>
	internal static class DBBackupUtility
	{
		/// <summary>
		/// _taskName is rebuilt on every read. The service account and instance name are computed
		/// once and never reset for the life of the process.
		/// </summary>
		private static string _taskName;
		private static NTAccount _sqlServerServiceAccount;
		private static string _sqlServerServiceInstanceName;

		/// <summary>
		/// Translate a path to a Universal Naming Convention (UNC) or network path.
		/// </summary>
		/// <param name="pathToTranslate">The path to translate.</param>
		/// <returns>A Universal Naming Convention (UNC) or network path.</returns>
		public static string TranslatePathToUNC(string pathToTranslate)
		{
			// If LocalMachineIsDBServer
			//  - Do not translate the path
			// Else If pathToTranslate is likely already in unc format
			//  - Do not translate the path
			 
			if (LocalMachineIsDBServer || pathToTranslate.StartsWith(@"\\", StringComparison.OrdinalIgnoreCase))
			{
				// Local server paths and paths already starting with \\ are returned unchanged.
				return pathToTranslate;
			}

			// Create a network path - assume drive_letter + path has no unc path
			if (pathToTranslate.Length >= 2)
			{
				string driveLetter = pathToTranslate[0].ToString(CultureInfo.InvariantCulture);
				StringComparer comparer = StringComparer.InvariantCultureIgnoreCase;

				// Check for drive letter and path (may not always ahve a :\ since d: gets you to the root of your current dir on drive d
				if (comparer.Compare(driveLetter, "A") >= 0 && comparer.Compare(driveLetter, "Z") <= 0 && pathToTranslate[1] == ':')
				{
					// A drive-letter path becomes an administrative share, keeping the letter's
					// original case.
					string netPath = string.Format(CultureInfo.InvariantCulture, @"{0}$", pathToTranslate[0]);
					if (pathToTranslate.Length > 2)
					{
						netPath += pathToTranslate.Substring(2);
					}

					pathToTranslate = netPath;
				}
			}

			// Example with server SQL01: "D:\Backups" gives "\\SQL01\D$\Backups" and "D:" gives
			// "\\SQL01\D$". A path with no drive letter is appended as is: "Backups" gives
			// "\\SQL01\Backups".
			string uncPath = string.Format(CultureInfo.InvariantCulture, @"\\{0}\{1}", DatabaseServerName, pathToTranslate);

			return uncPath;
		}

		/// <summary>
		/// Translate a network path to local path (where local machine is located relative to SQL Server).
		/// </summary>
		/// <param name="pathToTranslate">The path to translate.</param>
		/// <returns>A local path (where local machine is located relative to SQL Server)</returns>
		public static string TranslatePathToLocal(string pathToTranslate)
		{
			if (LocalMachineIsDBServer)
			{
				return pathToTranslate;
			}

			string networkPrefix = @"\\" + DatabaseServerName + @"\";
			if (pathToTranslate.StartsWith(networkPrefix, StringComparison.OrdinalIgnoreCase))
			{
				// Sanity check, needed something after server piece
				if (pathToTranslate.Length > networkPrefix.Length + 2)
				{
					// This will leave us with striped $ and share rooted path
					string netPath = pathToTranslate.Substring(networkPrefix.Length);

					// Assume it is a UNC type path in this form: drive_letter + x$ + \ + path
					string driveLetter = netPath[0].ToString(CultureInfo.InvariantCulture);
					StringComparer comparer = StringComparer.InvariantCultureIgnoreCase;

					// Check for drive_letter$\path (example C$\path) but not C$ only
					if (comparer.Compare(driveLetter, "A") >= 0 && comparer.Compare(driveLetter, "Z") <= 0 && netPath[1] == '$' && netPath[2] == '\\')
					{
						// Example: "\\SQL01\D$\Backups" gives "D:\Backups". Substring(2) keeps the
						// leading backslash.
						string uncPath = string.Format(CultureInfo.InvariantCulture, @"{0}:{1}", netPath[0], netPath.Substring(2, netPath.Length - 2));
						return uncPath;
					}
				}
			}

			// Else: Already in some local format - cannot reliably convert (i.e. not in the form above)
			//       and local machine is not the server
			return pathToTranslate;
		}

		/// <summary>
		/// Gets a value indicating whether locale machine is db server.
		/// </summary>
		/// <value><c>true</c> if local machine is db server; otherwise, <c>false</c>.</value>
		public static bool LocalMachineIsDBServer
		{
			get
			{
				string databaseServerName = DBBackupUtility.DatabaseServerName;
				string localComputerName = SystemInformation.ComputerName;

				// Only the exact machine name and these three aliases count as local; an IP
				// address or fully qualified name of this machine does not.
				bool computerIsServer = string.Equals(databaseServerName, localComputerName, StringComparison.OrdinalIgnoreCase)
					|| string.Equals(databaseServerName, "localhost", StringComparison.OrdinalIgnoreCase)
					|| string.Equals(databaseServerName, ".", StringComparison.OrdinalIgnoreCase)
					|| string.Equals(databaseServerName, "(local)", StringComparison.OrdinalIgnoreCase);

				return computerIsServer;
			}
		}

		/// <summary>
		/// Gets the data source server name.
		/// </summary>
		/// <value>The data source server name.</value>
		/// <exception cref="InvalidOperationException">Failed to identify the database server.</exception>
		public static string DataSourceServerName
		{
			get
			{
				string serverName;
				try
				{
					serverName = ServiceManager.CurrentSecurityService.GetDataSourceServerName(ServiceManager.CurrentAuthorization.DataSourceId);
				}
				catch (Exception ex)
				{
					throw new InvalidOperationException(FileStrings.DBBackupUtility_Failed_Data_Source_Server_Name, ex);
				}
		
		        // A null or empty name also throws, so callers never receive an empty server name.
		        if (string.IsNullOrEmpty(serverName))
				{
					throw new InvalidOperationException(FileStrings.DBBackupUtility_Failed_Data_Source_Server_Name);
				}

				return serverName;
			}
		}

		/// <summary>
		/// Gets the name of the db server, 'localhost' for local instance
		/// </summary>
		/// <value>The name of the database server.</value>
		public static string DatabaseServerName
		{
			get
			{
				string serverName = DBBackupUtility.DataSourceServerName;

				const string instanceDelimiter = @"\";
				int instanceIndex = serverName.IndexOf(instanceDelimiter, StringComparison.OrdinalIgnoreCase);
				// The instance part after the first backslash is dropped: "SQL01\PRACTICE" gives
				// "SQL01". A leading backslash gives index 0, so the whole string is kept.
				if (instanceIndex > 0)
				{
					return serverName.Substring(0, instanceIndex);
				}
				else
				{
					return serverName;
				}
			}
		}

		/// <summary>
		/// Tasks the exists and enabled.
		/// </summary>
		/// <returns>Returns true if task exist in task scheduler and is enabled otherwise false</returns>
		public static bool TaskExistsAndEnabled()
		{
			try
			{
				ScheduledTasks tasks;

				if (LocalMachineIsDBServer)
				{
					tasks = new ScheduledTasks();
				}
				else
				{
					// On a remote server, the scheduler on that machine is opened through its
					// \\name.
					tasks = new ScheduledTasks(string.Format(CultureInfo.InvariantCulture, @"\\{0}", DatabaseServerName));
				}

				using (tasks)
				using (Task task = tasks.OpenTask(ScheduledBackupTaskName))
				{
					if (task != null && task.Enabled)
					{
						return true;
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure, including scheduler access errors, is logged and reported as false.
				Logger.Warning(ex);
			}

			return false;
		}

		/// <summary>
		/// Gets the scheduled back up path.
		/// </summary>
		/// <value>The scheduled back up path.</value>
		public static string ScheduledBackUpPath
		{
			get
			{
				string backupPath = null;

				try
				{
					// Get the org's scheduled backup task, if any
					using (ScheduledBackupTaskModel task = new ScheduledBackupTaskModel())
					{
						task.LoadTask();
						backupPath = task.BackupPath;
					}
				}
				catch (Exception ex)
				{
					Logger.Warning(ex);
				}

				return backupPath;
			}
		}

		/// <summary>
		/// Given a raw file path this method extracts the version, path type and whether the path is acceptable
		/// </summary>
		/// <param name="rawInput">The raw input string from the user</param>
		/// <param name="errorMessage">The localized error message if any</param>
		/// <param name="pathType">The path type.</param>
		/// <returns>True if the rawinput contains no errors and the version, path type have been extracted</returns> 
		public static bool GetPathInfo(string rawInput, out string errorMessage, out PathType pathType)
		{
			errorMessage = null;
			pathType = PathType.Directory;

			if (rawInput == null)
			{
				errorMessage = FileStrings.DBBackupUtility_Path_invalid_Enter_a_path;
				return false;
			}

			try
			{
				if (!Path.IsPathRooted(rawInput))
				{
					errorMessage = FileStrings.DBBackupUtility_GetPathInfo_Path_invalid_Must_be_an_absolute_path;
					return false;
				}

				// Because && binds tighter than ||, a ".bak" or ".bdf" extension makes the path a
				// File. Any other rooted path returns true as a Directory.
				if (Path.HasExtension(rawInput) && Path.GetExtension(rawInput).Equals(".bak", StringComparison.OrdinalIgnoreCase)
					|| Path.GetExtension(rawInput).Equals(".bdf", StringComparison.OrdinalIgnoreCase))
				{
					pathType = PathType.File;
					return true;
				}
			}
			catch (ArgumentException)
			{
				// The ArgumentException comes from invalid characters in the input; the message
				// lists them.
				errorMessage = string.Format(Formatter.CurrentCulture, FileStrings.DBBackupUtility_Path_contains_invalid_characters, GetInvalidPathChars());
				return false;
			}

			return true;
		}

		/// <summary>
		/// This method gets a string containing all the invalid path char
		/// </summary>
		/// <returns>A string of invalid path char</returns>
		private static string GetInvalidPathChars()
		{
			// File-name characters are listed, separated by spaces.
			char[] invalidPathChars = Path.GetInvalidFileNameChars();
			StringBuilder builder = new StringBuilder();
			foreach (char c in invalidPathChars)
			{
				builder.AppendFormat(CultureInfo.InvariantCulture, "{0} ", c);
			}

			return builder.ToString();
		}

		/// <summary>
		/// Gets the name of the scheduled backup task.
		/// </summary>
		/// <value>The name of the scheduled backup task.</value>
		public static string ScheduledBackupTaskName
		{
			get
			{
				try
				{
					// Backslashes, such as the one in "server\instance", become underscores in the
					// task name. If anything fails, the plain fallback name is used.
					_taskName = string.Format(CultureInfo.InvariantCulture, FileStrings.DBBackupUtility_PCSBackup_ServerName_CatalogName, DataSourceServerName, ServiceManager.CurrentAuthorization.CatalogName).Replace("\\", "_");
				}
				catch (Exception ex)
				{
					_taskName = FileStrings.DBBackupUtility_PCSBackup;
					Logger.Warning(ex);
				}

				return _taskName;
			}
		}

		/// <summary>
		/// Determines whether the specified exception is a SQL Server backup error caused by denied access.
		/// </summary>
		/// <param name="exception">The exception.</param>
		/// <returns>
		///     <c>true</c> if the exception holds one of the backup access errors; otherwise, <c>false</c>.
		/// </returns>
		public static bool AccessDenied(Exception exception)
		{
			SqlException sqlException = exception as SqlException;

			if (sqlException != null)
			{
				foreach (SqlError sqlError in sqlException.Errors)
				{
					// A match on any one error in the collection is enough; a non-SqlException
					// always gives false.
					if (sqlError.Number == 3201
						|| sqlError.Number == 22981
						|| sqlError.Number == 7610
						|| sqlError.Number == 23101)

					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Adds an access rule for the given account to a directory.
		/// </summary>
		/// <param name="directoryPath">The directory path</param>
		/// <param name="account">The account name</param>
		/// <param name="rights">The file system rights</param>
		/// <param name="controlType">The type of access control type</param>
		public static void AddDirectorySecurity(string directoryPath, string account, FileSystemRights rights, AccessControlType controlType)
		{
			// Get a Directory Security object that represents the current security settings.
			DirectorySecurity dirSecurity = Directory.GetAccessControl(directoryPath);

			// Add the FileSystemAccessRule to the security settings. 
			FileSystemAccessRule accessRule = new FileSystemAccessRule(new NTAccount(account), rights, InheritanceFlags.ObjectInherit, PropagationFlags.None, controlType);

			// Add the security settings to the directory. 
			dirSecurity.AddAccessRule(accessRule);
			// ObjectInherit only: files created in the folder inherit the rule, subfolders do not.
			// Exceptions from reading or writing the ACL reach the caller.
			Directory.SetAccessControl(directoryPath, dirSecurity);
		}

		/// <summary>
		/// Sql Server Service Account
		/// </summary>
		/// <value>The SQL Server services account.</value>
		public static NTAccount SQLServerServiceAccount
		{
			get
			{
				if (_sqlServerServiceAccount == null)
				{
					// The account is looked up once through WMI and then reused.
					_sqlServerServiceAccount = new NTAccount(DBBackupUtility.GetSqlServerServiceUserName(DBBackupUtility.SqlServiceInstanceName));
				}

				return _sqlServerServiceAccount;
			}
		}

		/// <summary>
		/// Gets the Windows user who is the Database Server service
		/// </summary>
		/// <param name="sqlServerServiceName">The name of the SQL Server service.</param>
		/// <returns>
		/// the name of the Windows user for the Database Server service or the remote DBA's default 'System'
		/// </returns>
		public static string GetSqlServerServiceUserName(string sqlServerServiceName)
		{
			string retVal = null;

			// The service name is escaped before being placed in the WMI query text.
			SelectQuery selQ = new SelectQuery(string.Format(CultureInfo.InvariantCulture, "select startname from Win32_Service where name='{0}'", StringTools.EscapeForSql(sqlServerServiceName)));
			using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(selQ))
			{
				foreach (ManagementObject svr in searcher.Get())
				{
					// The first non-null start name wins. With no matching service, the result
					// stays null.
					retVal = svr["startname"] as string;
					if (retVal != null)
					{
						break;
					}
				}
			}

			// In some service accounts, the user name is LocalSystem but in File System Rights,
			// it is required to set "System" account in order to work. So we need to convert LocalSystem into System here.
			if (sqlServerServiceName != null && string.Equals(retVal, "LocalSystem", StringComparison.Ordinal))
			{
				// LocalSystem is returned as "System" so it can be used in file system access
				// rules.
				retVal = "System";
			}

			return retVal;
		}

		/// <summary>
		/// gain knowledge of the SQL Server Service's instance name
		/// </summary>
		/// <value>
		/// The name of the SQL Server service instance.
		/// </value>
		public static string SqlServiceInstanceName
		{
			get
			{
				if (_sqlServerServiceInstanceName == null)
				{
					QueryReference instanceNameQuery = new QueryReference("select serverproperty('InstanceName') as instancename", FieldReference.ToArray("instancename"));
					object instanceName = ServiceManager.CurrentDataService.QueryScalar(instanceNameQuery);
					// A default instance returns no string, which gives "MSSQLSERVER". A named
					// instance gives "MSSQL$" plus its name.
					if (instanceName is string)
					{
						_sqlServerServiceInstanceName = string.Format(CultureInfo.InvariantCulture, "MSSQL${0}", instanceName);
					}
					else
					{
						_sqlServerServiceInstanceName = "MSSQLSERVER";
					}
				}

				return _sqlServerServiceInstanceName;
			}
		}

		/// <summary>
		/// Prompts the user.
		/// </summary>
		/// <param name="owner">The owner.</param>
		/// <param name="messageToUser">The message to user.</param>
		/// <returns>True if the user selects yes otherwise false</returns>
		public static bool PromptUser(IWin32Window owner, string messageToUser)
		{
			// Button2 is the default, so pressing Enter answers No.
			return System.Windows.Forms.MessageBox.Show(owner, messageToUser, TelveTro.Common.BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes;
		}

		/// <summary>
		/// Shows the message.
		/// </summary>
		/// <param name="owner">The owner.</param>
		/// <param name="messageToUser">The message to user.</param>
		public static void ShowMessage(IWin32Window owner, string messageToUser)
		{
			System.Windows.Forms.MessageBox.Show(owner, messageToUser, TelveTro.Common.BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2);
		}
	}
}
