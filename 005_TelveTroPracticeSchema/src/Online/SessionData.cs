/*
 * Manages user login sessions on SQL Server catalogs chosen through an IConnectionManager, by
 * running security stored procedures through small parameter-wrapper classes. SessionData gets a
 * connection string for each data source and catalog and builds a bare SqlCommand. One of the
 * CommandBase wrappers below sets that command's procedure name and typed parameters. The command
 * then either fills a DataSet mapped to the User_Session table or runs and has its output
 * parameters read. Login tries the newest procedure signature first and falls back to older ones
 * on certain SqlException numbers, then may run a database update and log in again.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Globalization;
using TelveTro.Common;
using TelveTro.Common.DataAccess.SqlServer;
using TelveTro.Common.DataService;
using TelveTro.Common.Log;
using TelveTro.Common.Schema;
using TelveTro.Common.Security;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Online
{
	/// <summary>
	/// Its only state is the readonly connection manager, so every call picks its database from the
	/// data source id and catalog it is given.
	/// </summary>
	public class SessionData
	{
		/// <summary>
		/// Supplies connection strings per data source and catalog, the firm list, and the version
		/// mode checked before updates.
		/// </summary>
		private readonly IConnectionManager _connectionManager;

		public SessionData([NotNull] IConnectionManager connectionManager)
		{
			if (connectionManager == null) {
				throw new ArgumentNullException(nameof(connectionManager));
			}
			_connectionManager = connectionManager;
		}

		/// <summary>
		/// Delegates entirely to the connection manager; no database connection is opened here.
		/// </summary>
		public DataSet GetLoginInformation(string prefix, int[] specifiedZenlelixFirmIds)
		{
			// Fixed lower bound handed to ListFirms; how it filters firms is decided there.
			var minimumDataSourceVersion = new Version("3014.0.128");
			return _connectionManager.ListFirms(prefix, specifiedZenlelixFirmIds, minimumDataSourceVersion);
		}

		public DataSet GetOpenSessions([NotNull] AuthorizationToken authorizationToken)
		{
			if (authorizationToken == null) {
				throw new ArgumentNullException(nameof(authorizationToken));
			}
			// The token's data source and catalog pick the database this query runs against.
			var connectionString = _connectionManager.GetConnectionString(authorizationToken.DataSourceId, authorizationToken.CatalogName);
			// Starts from an empty DataSet with the User_Session schema so the filled rows land in
			// its columns.
			var result = UserSessionEntity.Instance.GetEmpty();
			using (var command = new SqlCommand("dp_User_Session_get")) {
				using (var adapter = new SqlDataAdapter(command)) {
					using (var connection = new ManagedConnection(connectionString)) {
						// The adapter names the first result set "Table"; this mapping sends it
						// into the User_Session table of result.
						adapter.TableMappings.Add("Table", "User_Session");
						command.CommandType = CommandType.StoredProcedure;
						// Asks the procedure for open sessions only.
						command.Parameters.AddWithValue("@only_include_open_sessions", true);
						connection.Fill(adapter, result);
					}
				}
			}
			return result;
		}

		public string GetUserSalt(int dataSourceId, string catalogName, string userName)
		{
			// The wrapper receives this bare command and supplies the procedure and parameters;
			// setting UserName fills @user_name.
			var command = new SqlCommand();
			var parameters = new SpSecGetUserSalt(command);
			parameters.UserName = userName;
			using (var connection = GetConnection(dataSourceId, catalogName)) {
				connection.ExecuteNonQuery(command);
			}
			// @salt is an input-output parameter, so it can be read only after the execute above;
			// if the converted value is SqlString.Null, Value throws SqlNullValueException.
			return parameters.Salt.Value;
		}

		public void GetUserInfo(int dataSourceId, string catalogName, string userName, out string salt, out DateTime updateDate)
		{
			var command = new SqlCommand();
			var parameters = new SpSecGetUserInfo(command);
			parameters.UserName = userName;
			using (var connection = GetConnection(dataSourceId, catalogName)) {
				connection.ExecuteNonQuery(command);
			}
			// Both out values come from parameter objects read after the connection is disposed;
			// output parameter values stay on the parameters after execution.
			salt = parameters.Salt.Value;
			updateDate = parameters.UpdateDate.Value;
		}

		/// <summary>
		/// Returns the User_Session rows from the first login procedure that succeeds, or the
		/// schema-only DataSet when no session guid was obtained; languageProvider must not be null
		/// because its Language is read.
		/// </summary>
		public DataSet LoginUserSession(int dataSourceId, string catalogName, string userName, string passwordHash, string hostName, string windowsUserName, ILanguageProvider languageProvider, IFormatProvider formatProvider)
		{
			if (catalogName == null) {
				throw new ArgumentNullException(nameof(catalogName));
			}
			if (userName == null) {
				throw new ArgumentNullException(nameof(userName));
			}
			if (passwordHash == null) {
				throw new ArgumentNullException(nameof(passwordHash));
			}
			if (hostName == null) {
				throw new ArgumentNullException(nameof(hostName));
			}

			// Gives the login procedures a DataSet already shaped like User_Session, using
			// invariant culture.
			var result = new DataSet() {Locale = CultureInfo.InvariantCulture};
			UserSessionEntity.Instance.FillSchema(result, false);
			using (var connection = GetConnection(dataSourceId, catalogName)) {
				// The brand's product name in the caller's language is sent as the client
				// application name.
				var productName = BrandManager.GetProductName(languageProvider.Language);
				// Guid.Empty marks "no session"; it stays empty if every attempt fails quietly or
				// returns no matching row.
				var userSessionGuid = Guid.Empty;
				try {
					// Newest signature first, which also sends the Windows user name.
					userSessionGuid = LoginUserSessionVersion20060100(connection, result, userName, passwordHash, productName, hostName, windowsUserName);
				} catch (SqlException exception) {
					// Only these two SqlException numbers start the fallback chain; any other
					// number is wrapped in LoginFailedException with the original as inner
					// exception.
					if (exception.Number == 8144 || exception.Number == 2812) {
						try {
							// Second attempt drops the Windows user name and writes into the same
							// result DataSet.
							userSessionGuid = LoginUserSessionVersion2(connection, result, userName, passwordHash, productName, hostName);
						} catch (SqlException firstEx) {
							// Only 8144 moves on to the oldest procedure; a SqlException with any
							// other number from this attempt is caught without rethrow, leaving
							// the guid empty.
							if (firstEx.Number == 8144) {
								try {
									// The oldest procedure fills its own local DataSet, so result
									// gets no rows from it; only the guid comes back.
									userSessionGuid = LoginUserSessionVersion1(connection, userName, passwordHash, productName, hostName);
								} catch (SqlException secondEx) {
									// A failure of the last attempt is only logged as a warning,
									// and the method then returns the schema-only result.
									Logger.Warning(secondEx);
								}
							}
						}
					} else {
						throw new LoginFailedException(exception.Message, exception);
					}
				}
				// With no session there is nothing to update, so the update step is skipped.
				if (userSessionGuid == Guid.Empty) {
					return result;
				}
				// When an update was applied, the whole login repeats against the updated database
				// and its DataSet replaces the first one; this recursion stops once
				// MaybeUpdateDatabase returns false.
				if (MaybeUpdateDatabase(dataSourceId, catalogName, userName, languageProvider, formatProvider, userSessionGuid)) {
					result = LoginUserSession(dataSourceId, catalogName, userName, passwordHash, hostName, windowsUserName, languageProvider, formatProvider);
				}
			}
			return result;
		}

		/// <summary>
		/// Returns true only when DatabaseUpdateHelper.Update reports an update, which tells
		/// LoginUserSession to log in again.
		/// </summary>
		public bool MaybeUpdateDatabase(int dataSourceId, string catalogName, string userName, ILanguageProvider languageProvider, IFormatProvider formatProvider, Guid userSessionGuid)
		{
			// In this version mode neither the brand check nor the update runs.
			if (_connectionManager.VersionMode == VersionMode.HazardouslyOpenAnySchema) {
				return false;
			}
			// A separate provider connection is opened here, apart from any ManagedConnection the
			// caller holds.
			var connectionString = _connectionManager.GetConnectionString(dataSourceId, catalogName);
			var provider = new SqlServerAccessProvider(connectionString);
			using (var connection = provider.CreateConnection(connectionString)) {
				using (var command = provider.CreateCommand()) {
					connection.Open();
					// The brand lookup runs in a transaction that is disposed without a commit; it
					// only reads.
					using (var transaction = connection.BeginTransaction()) {
						command.Connection = connection;
						command.Transaction = transaction;
						command.CommandText = "SELECT property_value FROM dbo.Database_Property WHERE property_name = 'BrandId'";
						// A missing row, a NULL or a non-string value falls back to "CS", so a
						// catalog without a BrandId property counts as that brand.
						var brandId = command.ExecuteScalar() as string ?? "CS";
						// A mismatch throws before the try below, so in that case the session just
						// created is not logged out here.
						if (BrandManager.BrandId != brandId) {
							throw new DataServiceAdministrationException {Kind = DataServiceAdministrationExceptionKind.InvalidBrand};
						}
					}
				}
			}
			try {
				// Builds its own SqlConnectionStringBuilder from a fresh connection string for the
				// same data source and catalog.
				return DatabaseUpdateHelper.Update(new SqlConnectionStringBuilder(_connectionManager.GetConnectionString(dataSourceId, catalogName)), userName, languageProvider, formatProvider);
			} catch (Exception exception) {
				// Any update failure logs the session out before the exception leaves, so the
				// caller does not keep a session on a catalog whose update failed.
				LogoutUserSession(dataSourceId, catalogName, userSessionGuid);
				// Only this exact server lock message is rewrapped with a low-memory hint; the
				// original stays as the inner exception.
				if (exception.Message.Contains("Server cannot obtain a LOCK resource at this time. Rerun your statement when there are fewer active users or ask the system administrator to check the SQL Server lock and memory configuration")) {
					throw new Exception("The exception indicates available memory is probably low.  Try closing some applications to free memory and begin again.", exception);
				}
				// Other failures rethrow unchanged, keeping their stack trace.
				throw;
			}
		}

		/// <summary>
		/// Fills ds through sec_Login_User_Session_20060100 and returns the session guid. Unlike
		/// the two older paths, it leaves login_date as the server returned it.
		/// </summary>
		private static Guid LoginUserSessionVersion20060100(ManagedConnection connection, DataSet ds, string userName, string passwordHash, string applicationName, string hostName, string windowsUserName)
		{
			var command = new SqlCommand();
			var parameters = new SpSecLoginUserSession20060100(command);
			var adapter = new SqlDataAdapter(command);
			parameters.ClientApplicationName = applicationName;
			parameters.HostName = hostName;
			parameters.PasswordHash = passwordHash;
			parameters.UserName = userName;
			// The server-side name is this assembly's full name, which includes its version.
			parameters.ServerApplicationName = typeof(SessionData).Assembly.FullName;
			parameters.WindowsUserName = windowsUserName;
			adapter.TableMappings.Add("Table", "User_Session");
			connection.Fill(adapter, ds);
			// Exactly one table holding exactly one row is required; zero or several rows give
			// Guid.Empty, though the filled rows stay in ds for the caller.
			if (ds.Tables.Count == 1 && ds.Tables[0].Rows.Count == 1 && ds.Tables[0].Columns.Contains("user_session_guid")) {
				return (Guid) ds.Tables[0].Rows[0]["user_session_guid"];
			}
			return Guid.Empty;
		}

		/// <summary>
		/// Same as the newest path without the Windows user name, through sec_Login_User_Session.
		/// </summary>
		private static Guid LoginUserSessionVersion2(ManagedConnection connection, DataSet ds, string userName, string passwordHash, string applicationName, string hostName)
		{
			var command = new SqlCommand();
			var parameters = new SpSecLoginUserSession(command);
			var adapter = new SqlDataAdapter(command);
			parameters.ClientApplicationName = applicationName;
			parameters.HostName = hostName;
			parameters.PasswordHash = passwordHash;
			parameters.UserName = userName;
			parameters.ServerApplicationName = typeof(SessionData).Assembly.FullName;
			adapter.TableMappings.Add("Table", "User_Session");
			connection.Fill(adapter, ds);
			if (ds.Tables.Count == 1 && ds.Tables[0].Rows.Count == 1 && ds.Tables[0].Columns.Contains("user_session_guid")) {
				var userSessionRow = ds.Tables["User_Session"].Rows[0];
				// Rewrites login_date in place as an approximate UTC value from the server's
				// current offset, at the cost of one extra round trip.
				userSessionRow["login_date"] = ApproximateServerToUtcTime(connection, (DateTime) userSessionRow["login_date"]);
				return (Guid) ds.Tables[0].Rows[0]["user_session_guid"];
			}
			return Guid.Empty;
		}

		private static Guid LoginUserSessionVersion1(ManagedConnection connection, string userName, string passwordHash, string applicationName, string hostName)
		{
			var command = new SqlCommand();
			var adapter = new SqlDataAdapter(command);
			var parameters = new SpSecLoginUserSessionOld(command);
			// The DataSet is local, so its converted login_date is dropped on return and only the
			// guid reaches the caller.
			var ds = new DataSet {Locale = CultureInfo.InvariantCulture};
			parameters.ApplicationName = applicationName;
			parameters.HostName = hostName;
			parameters.PasswordHash = passwordHash;
			parameters.UserName = userName;
			adapter.TableMappings.Add("Table", "User_Session");
			connection.Fill(adapter, ds);
			if (ds.Tables.Count == 1 && ds.Tables[0].Rows.Count == 1 && ds.Tables[0].Columns.Contains("session_guid")) {
				var userSessionRow = ds.Tables["User_Session"].Rows[0];
				userSessionRow["login_date"] = ApproximateServerToUtcTime(connection, (DateTime) userSessionRow["login_date"]);
				return (Guid) ds.Tables[0].Rows[0]["session_guid"];
			}
			return Guid.Empty;
		}

		/// <summary>
		/// We assume the login_date was saved by SYSDATETIMEOFFSET(), so convert it to UTC using the server's time zone.
		/// We fetch the time zone offset at the time of this call (which is in the future)
		/// and then convert to UTC, is a little buggy for time zones that have Daylight Savings
		/// and the date in login date is in the time zone that is not in effect.
		/// This method is best effort to get to a UTC time by just determining the current
		/// server time offset.
		/// </summary>
		private static DateTime ApproximateServerToUtcTime(ManagedConnection connection, DateTime serverTime)
		{
			// Runs on the caller's already opened ManagedConnection, so no new connection is made.
			using (var command = connection.Connection.CreateCommand())
			{
				command.CommandType = CommandType.Text;
				command.CommandText = "SELECT DATEPART(TZoffset, SYSDATETIMEOFFSET());";

				// DATEPART with TZoffset yields the server's current UTC offset in minutes, cast
				// straight to int.
				var minutes = (int)connection.ExecuteScalar(command);

				// The offset is subtracted: login_date 10:00 on a server at +120 minutes becomes
				// 08:00; at -300 minutes, 10:00 becomes 15:00; the result is marked Utc.
				return DateTime.SpecifyKind(serverTime - new TimeSpan(0, minutes, 0), DateTimeKind.Utc);
			}
		}

		/// <summary>
		/// Ends a session through sec_Logout_User_Session and returns whatever User_Session rows
		/// the procedure gives back; MaybeUpdateDatabase also calls it when an update fails.
		/// </summary>
		public DataSet LogoutUserSession(int dataSourceId, string catalogName, Guid userSessionGuid)
		{
			var result = new DataSet() {Locale = CultureInfo.InvariantCulture};
			UserSessionEntity.Instance.FillSchema(result, false);
			var command = new SqlCommand();
			var parameters = new SpSecLogoutUserSession(command);
			var adapter = new SqlDataAdapter(command);
			parameters.SessionGuid = userSessionGuid;
			adapter.TableMappings.Add("Table", "User_Session");
			using (var connection = GetConnection(dataSourceId, catalogName)) {
				connection.Fill(adapter, result);
			}
			return result;
		}

		public DataSet KillUserSession(int dataSourceId, string catalogName, Guid userSessionGuid)
		{
			var result = new DataSet() {Locale = CultureInfo.InvariantCulture};
			UserSessionEntity.Instance.FillSchema(result, false);
			var command = new SqlCommand();
			var parameters = new SpSecKillUserSession(command);
			var adapter = new SqlDataAdapter(command);
			parameters.SessionGuid = userSessionGuid;
			adapter.TableMappings.Add("Table", "User_Session");
			using (var connection = GetConnection(dataSourceId, catalogName)) {
				connection.Fill(adapter, result);
			}
			return result;
		}

		/// <summary>
		/// Core of the public overload below; the caller owns the connection and disposes it.
		/// </summary>
		private static DataSet RenewUserSession(ManagedConnection connection, Guid userSessionGuid)
		{
			var result = new DataSet() {Locale = CultureInfo.InvariantCulture};
			UserSessionEntity.Instance.FillSchema(result, false);
			var command = new SqlCommand();
			var parameters = new SpSecRenewUserSession(command);
			var adapter = new SqlDataAdapter(command);
			parameters.UserSessionGuid = userSessionGuid;
			adapter.TableMappings.Add("Table", "User_Session");
			connection.Fill(adapter, result);
			return result;
		}

		/// <summary>
		/// Opens a connection for the data source and catalog, renews the session, and disposes the
		/// connection once the DataSet is returned.
		/// </summary>
		public DataSet RenewUserSession(int dataSourceId, string catalogName, Guid userSessionGuid)
		{
			using (var connection = GetConnection(dataSourceId, catalogName)) {
				return RenewUserSession(connection, userSessionGuid);
			}
		}

		/// <summary>
		/// Sends the new salt, hash, session guid and mustChangePassword flag in one procedure
		/// call; nothing is read back.
		/// </summary>
		public void SetUserPassword(int dataSourceId, string catalogName, string userName, string salt, string passwordHash, Guid sessionGuid, bool mustChangePassword)
		{
			var command = new SqlCommand();
			var parameters = new SpSecSetUserPassword(command);
			parameters.PasswordHash = passwordHash;
			parameters.Salt = salt;
			parameters.SessionGuid = sessionGuid;
			parameters.UserName = userName;
			parameters.MustChangePassword = mustChangePassword;
			using (var connection = GetConnection(dataSourceId, catalogName)) {
				connection.ExecuteNonQuery(command);
			}
		}

		/// <summary>
		/// Each call builds a new ManagedConnection, and every caller in this class wraps it in
		/// using so it is disposed.
		/// </summary>
		private ManagedConnection GetConnection(int dataSourceId, string catalogName)
		{
			var connectionString = _connectionManager.GetConnectionString(dataSourceId, catalogName);
			return new ManagedConnection(connectionString);
		}
	}

	internal class SpSecGetUserInfo : CommandBase
	{
		private const string _CommandText = "sec_Get_User_Info";
		private IDbDataParameter _UserName;
		private IDbDataParameter _Salt;
		private IDbDataParameter _UpdateDate;

		public SpSecGetUserInfo(IDbCommand command)
			: base(command)
		{
		}

		/// <summary>
		/// Rebuilds the command from scratch: it sets the procedure name and type, clears any old
		/// parameters, then creates and adds each one. It keeps each parameter in a field so the
		/// properties can set or read it later.
		/// </summary>
		protected override void Reset()
		{
			var command = Command;
			var parameters = command.Parameters;
			command.CommandText = _CommandText;
			command.CommandType = CommandType.StoredProcedure;
			command.UpdatedRowSource = UpdateRowSource.FirstReturnedRecord;
			parameters.Clear();
			_UserName = command.CreateParameter();
			_UserName.ParameterName = "@user_name";
			_UserName.DbType = DbType.AnsiString;
			// @user_name is 30 characters here, while the login wrappers allow 50.
			_UserName.Size = 30;
			parameters.Add(_UserName);
			_Salt = command.CreateParameter();
			_Salt.ParameterName = "@salt";
			_Salt.DbType = DbType.AnsiString;
			_Salt.Size = 8;
			// InputOutput rather than Output: the parameter is sent as well as read back.
			_Salt.Direction = ParameterDirection.InputOutput;
			parameters.Add(_Salt);
			_UpdateDate = command.CreateParameter();
			_UpdateDate.ParameterName = "@update_date";
			_UpdateDate.DbType = DbType.DateTime;
			_UpdateDate.Size = 8;
			// Output only; read through UpdateDate after execution.
			_UpdateDate.Direction = ParameterDirection.Output;
			parameters.Add(_UpdateDate);
			ResetSourceColumns();
		}

		/// <summary>
		/// Input parameters have setters only and outputs have getters only, so a wrapper cannot
		/// read back what it sent.
		/// </summary>
		public SqlString UserName
		{
			set
			{
				SetParameterValue(_UserName, value);
			}
		}

		public SqlString Salt
		{
			get
			{
				// Converts the raw parameter value into a SqlString for the caller.
				return ConvertDataParameter.ToSqlString(_Salt);
			}
		}

		public SqlDateTime UpdateDate
		{
			get
			{
				return ConvertDataParameter.ToSqlDateTime(_UpdateDate);
			}
		}
	}

	internal class SpSecGetUserSalt : CommandBase
	{
		private const string _CommandText = "sec_Get_User_Salt";
		private IDbDataParameter _UserName;
		private IDbDataParameter _Salt;

		public SpSecGetUserSalt(IDbCommand command)
			: base(command)
		{
		}

		protected override void Reset()
		{
			var command = Command;
			var parameters = command.Parameters;
			command.CommandText = _CommandText;
			command.CommandType = CommandType.StoredProcedure;
			command.UpdatedRowSource = UpdateRowSource.FirstReturnedRecord;
			parameters.Clear();
			_UserName = command.CreateParameter();
			_UserName.ParameterName = "@user_name";
			_UserName.DbType = DbType.AnsiString;
			_UserName.Size = 30;
			parameters.Add(_UserName);
			_Salt = command.CreateParameter();
			_Salt.ParameterName = "@salt";
			_Salt.DbType = DbType.AnsiString;
			_Salt.Size = 8;
			_Salt.Direction = ParameterDirection.InputOutput;
			parameters.Add(_Salt);
			ResetSourceColumns();
		}

		public SqlString UserName
		{
			set
			{
				SetParameterValue(_UserName, value);
			}
		}

		public SqlString Salt
		{
			get
			{
				return ConvertDataParameter.ToSqlString(_Salt);
			}
		}
	}

	/// <summary>
	/// Same layout as SpSecLogoutUserSession, down to the procedure name.
	/// </summary>
	internal class SpSecKillUserSession : CommandBase
	{
		private const string _CommandText = "sec_Logout_User_Session";
		private IDbDataParameter _SessionGuid;

		public SpSecKillUserSession(IDbCommand command)
			: base(command)
		{
		}

		protected override void Reset()
		{
			var command = Command;
			var parameters = command.Parameters;
			command.CommandText = _CommandText;
			command.CommandType = CommandType.StoredProcedure;
			command.UpdatedRowSource = UpdateRowSource.FirstReturnedRecord;
			parameters.Clear();
			_SessionGuid = command.CreateParameter();
			_SessionGuid.ParameterName = "@user_session_guid";
			_SessionGuid.DbType = DbType.Guid;
			parameters.Add(_SessionGuid);
			ResetSourceColumns();
		}

		/// <summary>
		/// Takes a SqlGuid; the Guid passed by KillUserSession converts to it implicitly.
		/// </summary>
		public SqlGuid SessionGuid
		{
			set
			{
				SetParameterValue(_SessionGuid, value);
			}
		}
	}

	/// <summary>
	/// Parameters for sec_Login_User_Session in the five-argument form used by
	/// LoginUserSessionVersion2.
	/// </summary>
	internal class SpSecLoginUserSession : CommandBase
	{
		private const string _CommandText = "sec_Login_User_Session";
		private IDbDataParameter _UserName;
		private IDbDataParameter _PasswordHash;
		private IDbDataParameter _ClientApplicationName;
		private IDbDataParameter _ServerApplicationName;
		private IDbDataParameter _HostName;

		public SpSecLoginUserSession(IDbCommand command)
			: base(command)
		{
		}

		protected override void Reset()
		{
			var command = Command;
			var parameters = command.Parameters;
			command.CommandText = _CommandText;
			command.CommandType = CommandType.StoredProcedure;
			command.UpdatedRowSource = UpdateRowSource.FirstReturnedRecord;
			parameters.Clear();
			_UserName = command.CreateParameter();
			_UserName.ParameterName = "@user_name";
			_UserName.DbType = DbType.AnsiString;
			_UserName.Size = 50;
			parameters.Add(_UserName);
			_PasswordHash = command.CreateParameter();
			_PasswordHash.ParameterName = "@password_hash";
			_PasswordHash.DbType = DbType.AnsiString;
			// @password_hash is 30 characters in each of the three login wrappers.
			_PasswordHash.Size = 30;
			parameters.Add(_PasswordHash);
			_ClientApplicationName = command.CreateParameter();
			_ClientApplicationName.ParameterName = "@client_application_name";
			_ClientApplicationName.DbType = DbType.AnsiString;
			_ClientApplicationName.Size = 200;
			parameters.Add(_ClientApplicationName);
			_ServerApplicationName = command.CreateParameter();
			_ServerApplicationName.ParameterName = "@server_application_name";
			_ServerApplicationName.DbType = DbType.AnsiString;
			_ServerApplicationName.Size = 200;
			parameters.Add(_ServerApplicationName);
			_HostName = command.CreateParameter();
			_HostName.ParameterName = "@host_name";
			_HostName.DbType = DbType.AnsiString;
			_HostName.Size = 50;
			parameters.Add(_HostName);
			ResetSourceColumns();
		}

		public SqlString UserName
		{
			set
			{
				SetParameterValue(_UserName, value);
			}
		}

		public SqlString PasswordHash
		{
			set
			{
				SetParameterValue(_PasswordHash, value);
			}
		}

		public SqlString ClientApplicationName
		{
			set
			{
				SetParameterValue(_ClientApplicationName, value);
			}
		}

		public SqlString ServerApplicationName
		{
			set
			{
				SetParameterValue(_ServerApplicationName, value);
			}
		}

		public SqlString HostName
		{
			set
			{
				SetParameterValue(_HostName, value);
			}
		}
	}

	internal class SpSecLoginUserSession20060100 : CommandBase
	{
		private const string _CommandText = "sec_Login_User_Session_20060100";
		private IDbDataParameter _UserName;
		private IDbDataParameter _PasswordHash;
		private IDbDataParameter _ClientApplicationName;
		private IDbDataParameter _ServerApplicationName;
		private IDbDataParameter _HostName;
		private IDbDataParameter _WindowsUserName;

		public SpSecLoginUserSession20060100(IDbCommand command)
			: base(command)
		{
		}

		protected override void Reset()
		{
			var command = Command;
			var parameters = command.Parameters;
			command.CommandText = _CommandText;
			command.CommandType = CommandType.StoredProcedure;
			command.UpdatedRowSource = UpdateRowSource.FirstReturnedRecord;
			parameters.Clear();
			_UserName = command.CreateParameter();
			_UserName.ParameterName = "@user_name";
			_UserName.DbType = DbType.AnsiString;
			_UserName.Size = 50;
			parameters.Add(_UserName);
			_PasswordHash = command.CreateParameter();
			_PasswordHash.ParameterName = "@password_hash";
			_PasswordHash.DbType = DbType.AnsiString;
			_PasswordHash.Size = 30;
			parameters.Add(_PasswordHash);
			_ClientApplicationName = command.CreateParameter();
			_ClientApplicationName.ParameterName = "@client_application_name";
			_ClientApplicationName.DbType = DbType.AnsiString;
			_ClientApplicationName.Size = 200;
			parameters.Add(_ClientApplicationName);
			_ServerApplicationName = command.CreateParameter();
			_ServerApplicationName.ParameterName = "@server_application_name";
			_ServerApplicationName.DbType = DbType.AnsiString;
			_ServerApplicationName.Size = 200;
			parameters.Add(_ServerApplicationName);
			_HostName = command.CreateParameter();
			_HostName.ParameterName = "@host_name";
			_HostName.DbType = DbType.AnsiString;
			_HostName.Size = 50;
			parameters.Add(_HostName);
			_WindowsUserName = command.CreateParameter();
			_WindowsUserName.ParameterName = "@windows_user_name";
			_WindowsUserName.DbType = DbType.AnsiString;
			_WindowsUserName.Size = 50;
			parameters.Add(_WindowsUserName);
			ResetSourceColumns();
		}

		public SqlString UserName
		{
			set
			{
				SetParameterValue(_UserName, value);
			}
		}

		public SqlString PasswordHash
		{
			set
			{
				SetParameterValue(_PasswordHash, value);
			}
		}

		public SqlString ClientApplicationName
		{
			set
			{
				SetParameterValue(_ClientApplicationName, value);
			}
		}

		public SqlString ServerApplicationName
		{
			set
			{
				SetParameterValue(_ServerApplicationName, value);
			}
		}

		public SqlString HostName
		{
			set
			{
				SetParameterValue(_HostName, value);
			}
		}

		public SqlString WindowsUserName
		{
			set
			{
				SetParameterValue(_WindowsUserName, value);
			}
		}
	}

	internal class SpSecLoginUserSessionOld : CommandBase
	{
		private const string _CommandText = "sec_Login_User_Session";
		private IDbDataParameter _UserName;
		private IDbDataParameter _PasswordHash;
		private IDbDataParameter _ApplicationName;
		private IDbDataParameter _HostName;

		public SpSecLoginUserSessionOld(IDbCommand command)
			: base(command)
		{
		}

		protected override void Reset()
		{
			var command = Command;
			var parameters = command.Parameters;
			command.CommandText = _CommandText;
			command.CommandType = CommandType.StoredProcedure;
			command.UpdatedRowSource = UpdateRowSource.FirstReturnedRecord;
			parameters.Clear();
			_UserName = command.CreateParameter();
			_UserName.ParameterName = "@user_name";
			_UserName.DbType = DbType.AnsiString;
			_UserName.Size = 50;
			parameters.Add(_UserName);
			_PasswordHash = command.CreateParameter();
			_PasswordHash.ParameterName = "@password_hash";
			_PasswordHash.DbType = DbType.AnsiString;
			_PasswordHash.Size = 30;
			parameters.Add(_PasswordHash);
			_ApplicationName = command.CreateParameter();
			_ApplicationName.ParameterName = "@application_name";
			_ApplicationName.DbType = DbType.AnsiString;
			_ApplicationName.Size = 200;
			parameters.Add(_ApplicationName);
			_HostName = command.CreateParameter();
			_HostName.ParameterName = "@host_name";
			_HostName.DbType = DbType.AnsiString;
			_HostName.Size = 50;
			parameters.Add(_HostName);
			ResetSourceColumns();
		}

		public SqlString UserName
		{
			set
			{
				SetParameterValue(_UserName, value);
			}
		}

		public SqlString PasswordHash
		{
			set
			{
				SetParameterValue(_PasswordHash, value);
			}
		}

		public SqlString ApplicationName
		{
			set
			{
				SetParameterValue(_ApplicationName, value);
			}
		}

		public SqlString HostName
		{
			set
			{
				SetParameterValue(_HostName, value);
			}
		}
	}

	/// <summary>
	/// Logout wrapper whose only parameter is the session guid.
	/// </summary>
	internal class SpSecLogoutUserSession : CommandBase
	{
		private const string _CommandText = "sec_Logout_User_Session";
		private IDbDataParameter _SessionGuid;

		public SpSecLogoutUserSession(IDbCommand command)
			: base(command)
		{
		}

		protected override void Reset()
		{
			var command = Command;
			var parameters = command.Parameters;
			command.CommandText = _CommandText;
			command.CommandType = CommandType.StoredProcedure;
			command.UpdatedRowSource = UpdateRowSource.FirstReturnedRecord;
			parameters.Clear();
			_SessionGuid = command.CreateParameter();
			_SessionGuid.ParameterName = "@user_session_guid";
			_SessionGuid.DbType = DbType.Guid;
			parameters.Add(_SessionGuid);
			ResetSourceColumns();
		}

		public SqlGuid SessionGuid
		{
			set
			{
				SetParameterValue(_SessionGuid, value);
			}
		}
	}
}
