/*
 * Runs the server side of user login, session upkeep, login tickets and database administration.
 * Each login path turns a session row from SessionData into an AuthorizationToken and appends a
 * hash to its string. Later calls parse that string, verify the hash, and act on the data source,
 * catalog and session it carries. Login tickets are byte blobs from stored procedures, wrapped
 * with ProtectedData for the current Windows user when issued and unwrapped before redemption or
 * cancellation, so the same account and entropy must be in use on both sides. Backup, restore,
 * delete and existence checks go through SqlServerAccessProvider. A per-instance cache of the last
 * renewed string and time cuts repeated renewals to one database call per minute per string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataAccess.SqlServer;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Common.Security;
using TelveTro.Common.Security.Secret;
using TelveTro.PracticeSchema.Online;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Server
{
    public sealed partial class SecurityService : ISecurityService
    {
        /// <summary>
        /// Stamped into every token built by MakeAuthStringFromSessionRow, so each authorization
        /// string issued here carries this interface version.
        /// </summary>
        private const string InterfaceVersion = "V3.0";
        /// <summary>
        /// Passed as the entropy to every ProtectedData.Protect and Unprotect call in this class. A
        /// ticket protected with one value can only be unprotected with the same value, so changing
        /// it makes every ticket already handed out fail to redeem or cancel.
        /// </summary>
        private static readonly byte[] AdditionalEntropy = {0x00, 0x00, 0x00, 0x00, 0x00};

        /// <summary>
        /// Built in the constructor from the same connection manager, and used for the session
        /// stored procedure calls (login, renew, logout, kill, password).
        /// </summary>
        private readonly SessionData _sessionData;
        private readonly IConnectionManager _connectionManager;

        /// <summary>
        /// Last "renew user session" cache, required since some app logic forces
        /// repeated usage of <see cref="RenewUserSession(string)"/>.
        /// Holding the last auth token and last time
        /// </summary>
        private string _lastRenewUserSessionAuthorizationString = string.Empty;

        /// <summary>
        /// Paired with the cached authorization string above. Starting at MinValue makes MinValue
        /// plus one minute earlier than any real UtcNow, so the first RenewUserSession call on an
        /// instance always reaches the database.
        /// </summary>
        private DateTime _lastRenewUserSessionTime = DateTime.MinValue;

        public SecurityService([NotNull] IConnectionManager connectionManager)
        {
            // Rejected here because _sessionData and every connection string lookup depend on this
            // manager.
            if (connectionManager == null)
            {
                throw new ArgumentNullException(nameof(connectionManager));
            }

            _connectionManager = connectionManager;
            _sessionData = new SessionData(connectionManager);
            // Runs on each construction, before any method of the new instance can use privilege
            // data in token building.
            Privileges.Initialize();
        }

        public DataSet GetFirmInfo(string prefix, int[] zenlelixFirmIds)
        {
            // Passes straight through to SessionData and returns its DataSet unchanged.
            return _sessionData.GetLoginInformation(prefix, zenlelixFirmIds);
        }

        /// <summary>
        /// Returns the salt the caller must hash the password with before calling the hash-based
        /// Login. A salt is returned whether or not the user has one stored, so the response has
        /// the same form either way.
        /// </summary>
        public string GetLoginInfo(int dataSourceId, string catalogName, string userName)
        {
            // obtain any existing salt from the database
            var userSalt = _sessionData.GetUserSalt(dataSourceId, catalogName, userName);
            // A whitespace-only salt counts as missing, the same as null or empty.
            if (string.IsNullOrWhiteSpace(userSalt))
            {
                // generate a user salt. Only used so login response time is consistent
                var saltedHash = new SaltedHash("UserName"); // user name should not matter so keep it constant
                // A new SaltedHash is created on each call, so repeated calls for an unknown user
                // can return different salts; a hash made with one cannot match any stored
                // password.
                return saltedHash.Salt;
            }

            return userSalt;
        }

        public string GetDataSourceServerName(int dataSourceId)
        {
            return _connectionManager.GetServerName(dataSourceId);
        }

        /// <summary>
        /// Returns null when the login procedure yields no session row; otherwise returns the
        /// hashed authorization string. The firmId argument is not passed on to the session login.
        /// </summary>
        public string Login(
            int dataSourceId,
            int firmId,
            string catalogName,
            string userName,
            string userPasswordHash,
            string hostName,
            string windowsUserName,
            ILanguageProvider languageProvider,
            IFormatProvider formatProvider)
        {
            var loginUserSessionRow = LoginUserSession(
                dataSourceId,
                catalogName,
                userName,
                userPasswordHash,
                hostName,
                windowsUserName,
                languageProvider,
                formatProvider);
            // A null row means the User_Session table was missing or empty, which this method
            // reports as a failed login.
            if (loginUserSessionRow == null)
            {
                return null;
            }

            var authString = MakeAuthStringFromSessionRow(loginUserSessionRow, dataSourceId, catalogName);
            return authString;
        }

        public DataSet GetOpenSessions(string authorizationString)
        {
            // The token is parsed before renewal, so a malformed string fails here before any
            // database call.
            var authToken = new AuthorizationToken(authorizationString);
            // Renewal checks the hash and the session status, and throws if either fails, before
            // open sessions are listed.
            RenewUserSession(authorizationString);
            return _sessionData.GetOpenSessions(authToken);
        }

        /// <summary>
        /// The kill runs against the caller's own data source and catalog, taken from the token,
        /// but can target any session guid.
        /// </summary>
        public bool KillUserSession(string authorizationString, Guid userSessionGuid)
        {
            var authToken = new AuthorizationToken(authorizationString);
            RenewUserSession(authorizationString);
            var dataSet = _sessionData.KillUserSession(authToken.DataSourceId,
                authToken.CatalogName,
                userSessionGuid);
            // True only when the procedure returned at least one table whose first table has a
            // row; an empty DataSet gives false.
            return dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0;
        }

        /// <summary>
        /// Skips the database when the same string was renewed successfully within the last minute.
        /// Example: renewals of one string at 10:00:00 and 10:00:40 make one call, and a third at
        /// 10:01:01 makes another; any different string always calls. While a string is cached,
        /// neither its hash nor the session status is checked again.
        /// </summary>
        public void RenewUserSession(string authorizationString)
        {
            var now = DateTime.UtcNow;

            if (_lastRenewUserSessionAuthorizationString != authorizationString
                || _lastRenewUserSessionTime.AddMinutes(1) < now)
            {
                var authToken = new AuthorizationToken(authorizationString);
                // The hash is checked against the token's own timestamp before the session is
                // touched in the database.
                new AuthorizationHash(authToken.Timestamp).VerifyHash(authorizationString, authToken);
                var dataSet = _sessionData.RenewUserSession(
                    authToken.DataSourceId,
                    authToken.CatalogName,
                    authToken.UserSessionGuid);
                var table = dataSet.Tables["User_Session"];

                // Throws unless the User_Session table exists, has a row, and the first row's
                // status key is 1. The cache fields below are set only after this passes, so a
                // failed string is checked again on its next call.
                if (table == null
                    || table.Rows.Count <= 0
                    || (int)table.Rows[0]["user_session_status_KEY"] != 1)
                {
                    throw new InvalidUserException();
                }

                _lastRenewUserSessionAuthorizationString = authorizationString;
                _lastRenewUserSessionTime = now;
            }
        }

        /// <summary>
        /// Returns false for a null string or when parsing, verification or logout throws
        /// SecurityException. Other exceptions propagate. RedeemLoginTicket also calls this to end
        /// a session it has just created.
        /// </summary>
        public bool Logout(string authorizationString)
        {
            if (authorizationString != null)
            {
                try
                {
                    var authToken = new AuthorizationToken(authorizationString);

                    new AuthorizationHash(authToken.Timestamp).VerifyHash(authorizationString, authToken);

                    _sessionData.LogoutUserSession(authToken.DataSourceId, authToken.CatalogName,
                        authToken.UserSessionGuid);
                    return true;
                }
                catch (System.Security.SecurityException)
                {
                    // ignore
                }
            }
            return false;
        }

        /// <summary>
        /// Core of the password change: the caller supplies the salt and hash ready to store. Any
        /// exception, including a failed hash check, is logged and reported as false rather than
        /// thrown. A null authorization string also returns false.
        /// </summary>
        public bool ChangePassword(string authorizationString, string userName, string userSalt, string userPasswordHash, bool mustChangePassword)
        {
            if (authorizationString != null)
            {
                try
                {
                    var authToken = new AuthorizationToken(authorizationString);

                    new AuthorizationHash(authToken.Timestamp).VerifyHash(authorizationString, authToken);

                    _sessionData.SetUserPassword(authToken.DataSourceId, authToken.CatalogName, userName, userSalt, userPasswordHash, authToken.UserSessionGuid, mustChangePassword);
                    return true;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }
            return false;
        }

        /// <summary>
        /// Runs the backup on a connection to the token's own catalog, so only the database the
        /// caller is logged into can be backed up. A null description is stored as empty, and the
        /// provider's return string is passed back unchanged.
        /// </summary>
        public string BackupDataService(string authorizationString, string backupFileName, string backupDescription = null)
        {
            if (backupDescription == null)
            {
                backupDescription = string.Empty;
            }

            var authToken = new AuthorizationToken(authorizationString);
            new AuthorizationHash(authToken.Timestamp).VerifyHash(authorizationString, authToken);
            var connString = _connectionManager.GetConnectionString(authToken.DataSourceId, authToken.CatalogName);
            var accessProvider = new SqlServerAccessProvider(connString);
            return accessProvider.BackupDatabase(authToken.CatalogName, backupDescription, backupFileName);
        }

        /// <summary>
        /// Position 0 selects the single-entry check in the full overload below.
        /// </summary>
        public void RestoreDataService(string backupFileName, int dataSourceId, string newCatalogName)
        {
            RestoreDataService(backupFileName, dataSourceId, newCatalogName, 0);
        }

        /// <summary>
        /// Takes no authorization string; the target is named by data source id and new catalog
        /// name. Checks run in order: both names non-empty, target catalog absent, then the backup
        /// file's entry count, and only then the restore.
        /// </summary>
        public void RestoreDataService(string backupFileName, int dataSourceId, string newCatalogName, int position)
        {
            if (backupFileName.Length <= 0)
            {
                throw new ApplicationException("The Backup file field is not completed. Please enter a value.");
            }
            if (newCatalogName.Length <= 0)
            {
                throw new ApplicationException("The New name field is not completed. Please enter a value.");
            }

            // Connects to master because the new catalog does not exist yet and cannot be opened.
            var connString = _connectionManager.GetConnectionString(dataSourceId, "master");

            var accessProvider = new SqlServerAccessProvider(connString);
            if (accessProvider.DatabaseExists(newCatalogName))
            {
                throw new DataServiceAdministrationException
                {
                    Kind = DataServiceAdministrationExceptionKind.AlreadyExists,
                    Name = newCatalogName
                };
            }

            // With position 0 the file must hold exactly one backup entry, so the set to restore
            // is not ambiguous. Example: a file with three entries and position 0 throws
            // InvalidBackupFile; the same file with position 2 skips this check and goes on to
            // restore.
            if (position == 0 &&
                accessProvider.GetDatabaseBackupEntries(backupFileName).Count != 1)
            {
                throw new DataServiceAdministrationException
                {
                    Kind = DataServiceAdministrationExceptionKind.InvalidBackupFile,
                    Name = backupFileName
                };
            }

            accessProvider.RestoreDatabase(backupFileName, newCatalogName, position);
        }

        /// <summary>
        /// Checks through master, so it works for catalogs the caller cannot open or that do not
        /// exist.
        /// </summary>
        public bool DataServiceExists(int dataSourceId, string catalogName)
        {
            var connString = _connectionManager.GetConnectionString(dataSourceId, "master");
            var accessProvider = new SqlServerAccessProvider(connString);
            return accessProvider.DatabaseExists(catalogName);
        }

        /// <summary>
        /// Deletes the catalog named in the verified token, so callers can only drop the database
        /// they are logged into.
        /// </summary>
        public void DeleteDataService(string authorizationString)
        {
            var authToken = new AuthorizationToken(authorizationString);
            new AuthorizationHash(authToken.Timestamp).VerifyHash(authorizationString, authToken);

            try
            {
                // SQL Server cannot drop a database that the current connection is using, so the
                // drop is issued from master.
                var connString = _connectionManager.GetConnectionString(authToken.DataSourceId, "master");
                var accessProvider = new SqlServerAccessProvider(connString);
                accessProvider.DeleteDatabase(authToken.CatalogName);
            }
            catch (DbException ex)
            {
                // Only DbException is wrapped as DeleteFailed with the catalog name; other
                // exceptions pass through unchanged.
                throw new DataServiceAdministrationException(ex.Message, ex)
                {
                    Kind = DataServiceAdministrationExceptionKind.DeleteFailed,
                    Name = authToken.CatalogName
                };
            }
        }

        /// <summary>
        /// Reads the backup file's entries over a connection to the token's catalog after the token
        /// hash is verified.
        /// </summary>
        public IList<BackupEntry> GetDatabaseBackupHeader(string authorizationString, string backupFileName)
        {
            var authToken = new AuthorizationToken(authorizationString);
            new AuthorizationHash(authToken.Timestamp).VerifyHash(authorizationString, authToken);
            var connString = _connectionManager.GetConnectionString(authToken.DataSourceId, authToken.CatalogName);
            var accessProvider = new SqlServerAccessProvider(connString);
            return accessProvider.GetDatabaseBackupEntries(backupFileName);
        }

        /// <summary>
        /// Returns the first User_Session row from the login procedure, or null when the table is
        /// missing or empty. That null is Login's failure signal.
        /// </summary>
        private DataRow LoginUserSession(
            int dataSourceId,
            string catalogName,
            string userName,
            string userPasswordHash,
            string hostName,
            string windowsUserName,
            ILanguageProvider languageProvider,
            IFormatProvider formatProvider)
        {
            DataRow sessionRow = null;

            var dataSet = _sessionData.LoginUserSession(
                dataSourceId,
                catalogName,
                userName,
                userPasswordHash,
                hostName,
                windowsUserName,
                languageProvider,
                formatProvider);
            var table = dataSet.Tables["User_Session"];

            if (table != null
                && table.Rows.Count > 0)
            {
                // There should only be a single session for a user, but we are using the first found
                sessionRow = table.Rows[0];
            }

            return sessionRow;
        }

        /// <summary>
        /// Returns null both when no Staff row matches and when office_KEY is NULL, because
        /// ExecuteScalar then gives null or DBNull, and the as int? cast turns either into null.
        /// </summary>
        private int? GetOfficeKey(int dataSourceId, string catalogName, int staffKey)
        {
            var connString = _connectionManager.GetConnectionString(dataSourceId, catalogName);
            var accessProvider = new SqlServerAccessProvider(connString);

            using (var con = accessProvider.CreateConnection(connString))
            using (var cmd = accessProvider.CreateCommand())
            {
                con.Open();

                using (var trans = con.BeginTransaction())
                {
                    cmd.Connection = con;
                    cmd.Transaction = trans;
                    cmd.CommandText = "SELECT office_KEY FROM dbo.Staff WHERE staff_KEY = @key";
                    cmd.Parameters.Add(accessProvider.CreateParameter("key", staffKey));
                    var result = cmd.ExecuteScalar() as int?;

                    return result;
                }
            }
        }

        /// <summary>
        /// Creates a fresh salt and hash from the plaintext on every call, so the stored salt
        /// changes with each password change.
        /// </summary>
        public bool ChangePassword(string authorizationString, string userName, string userPassword, bool mustChangePassword)
        {
            var saltedHash = new SaltedHash(userPassword);
            return ChangePassword(authorizationString, userName, saltedHash.Salt, saltedHash.Hash, mustChangePassword);
        }

        /// <summary>
        /// Same as the overload above, with mustChangePassword fixed to false.
        /// </summary>
        public bool ChangePassword(string authorizationString, string userName, string userPassword)
        {
            var saltedHash = new SaltedHash(userPassword);
            return ChangePassword(authorizationString, userName, saltedHash.Salt, saltedHash.Hash, mustChangePassword: false);
        }

        /// <summary>
        /// Fetches the user's salt (or a throwaway one) and hashes the plaintext with it, so the
        /// hash matches the stored one only for the right password. Host and Windows user names
        /// come from the server process, not from a remote client.
        /// </summary>
        public string Login(int dataSourceId, int firmId, string catalogName, string userName, string userPassword, ILanguageProvider languageProvider, IFormatProvider formatProvider)
        {
            var loginInfo = GetLoginInfo(dataSourceId, catalogName, userName);
            var saltedHash = new SaltedHash(userPassword, loginInfo);
            var authString = Login(dataSourceId, firmId, catalogName, userName, saltedHash.Hash, System.Environment.MachineName, System.Environment.UserName, languageProvider, formatProvider);
            return authString;
        }

        /// <summary>
        /// Returns an empty string when the password is acceptable, or a localized message
        /// otherwise. Only length is checked: 16 characters returns the too-long message, while 15
        /// characters, and also an empty password, return empty. A null password throws.
        /// </summary>
        public string MeetsPasswordRequirements(string userPassword, ILanguageProvider languageProvider)
        {
            if (userPassword == null)
            {
                throw new ArgumentNullException(nameof(userPassword));
            }

            if (userPassword.Length > 15)
            {
                return CommonStrings.MeetsPasswordRequirements_PasswordToLong(languageProvider.Language);
            }

            return string.Empty;
        }

        /// <summary>
        /// Builds the token from session row columns, plus two extra queries for the firm's
        /// security flag and the staff member's office key. Each cast throws if its column is
        /// missing or DBNull.
        /// </summary>
        private string MakeAuthStringFromSessionRow(
            DataRow sessionRow,
            int dataSourceId,
            string catalogName)
        {
            var authToken = new AuthorizationToken(
                (Guid)sessionRow["user_session_guid"],
                (int)sessionRow["staff_KEY"],
                (Guid)sessionRow["user_session_pattern_guid"],
                sessionRow["user_name"].ToString(),
                sessionRow["host_name"].ToString(),
                GetPrivilegeData(catalogName, sessionRow),
                sessionRow["client_application_name"].ToString(),
                sessionRow["server_application_name"].ToString(),
                DateTime.SpecifyKind((DateTime)sessionRow["login_date"], DateTimeKind.Utc),
                InterfaceVersion,
                dataSourceId,
                catalogName,
                ((DateTime)sessionRow["login_date"]).Ticks.ToString(CultureInfo.InvariantCulture),
                string.Empty,
                (bool)sessionRow["must_change_password"],
                IsSecurityEnabled(dataSourceId, catalogName),
                GetOfficeKey(dataSourceId, catalogName, (int)sessionRow["staff_KEY"]));
            // The hash appended below covers exactly this string. Callers later split it back off
            // and check it through VerifyHash with the same timestamp.
            var authenticationString = authToken.AuthorizationString;
            // The hash is keyed by the token's Timestamp, built above from the login_date ticks,
            // so verification must rebuild AuthorizationHash from the parsed token's timestamp.
            var hash = new AuthorizationHash(authToken.Timestamp).CalculateHash(authenticationString);
            authenticationString += hash;
            return authenticationString;
        }

        /// <summary>
        /// Reads security_enabled from dbo.Firm and returns the first row's value. The cast throws
        /// if the table is empty or the value is NULL.
        /// </summary>
        private bool IsSecurityEnabled(int dataSourceId, string catalogName)
        {
            var connString = _connectionManager.GetConnectionString(dataSourceId, catalogName);
            var accessProvider = new SqlServerAccessProvider(connString);

            using (var con = accessProvider.CreateConnection(connString))
            using (var cmd = accessProvider.CreateCommand())
            {
                con.Open();

                cmd.Connection = con;
                cmd.CommandText = "SELECT security_enabled FROM dbo.Firm";
                return (bool)cmd.ExecuteScalar();
            }
        }

        /// <summary>
        /// Core of ticket redemption
        /// </summary>
        /// <remarks>
        /// Intended only to be called from RedeemLoginTicket and RedeemAndReissueLoginTicket
        /// </remarks>
        /// <param name="dataSourceId">Data source ID to connect to</param>
        /// <param name="catalogName">DataService catalog name</param>
        /// <param name="userName">Required user name, must match ticket</param>
        /// <param name="ticket">Login ticket to redeem, byte array protected by DataProtection</param>
        /// <param name="reissue">Whether to reissue a new ticket or not</param>
        /// <returns>Tuple(auth string, login ticket), login ticket will be null if no reissue requested</returns>
        private Tuple<string, LoginTicket> RedeemLoginTicket(
            int dataSourceId,
            string catalogName,
            string userName,
            LoginTicket ticket,
            bool reissue)
        {
            // Null is rejected up front; every later failure returns null instead of throwing.
            if (ticket == null)
                throw new ArgumentNullException(nameof(ticket));

            // The product name for the current UI culture is sent as the client application name,
            // with a placeholder when the brand manager has none.
            var languageProvider = new LanguageProvider(() => Formatter.CurrentUICulture);
            var application = BrandManager.GetProductName(languageProvider.Language) ?? "<unknown application>";

            var connectionString = _connectionManager.GetConnectionString(dataSourceId, catalogName);

            using (var connection = new SqlConnection(connectionString))
            using (var command = new SqlCommand())
            {
                connection.Open();

                // ToArray gives the byte array that ProtectedData needs from the ticket's stored
                // data.
                var ticketBytes = ticket.Data.ToArray();
                byte[] decryptedTicketBytes;

                try
                {
                    // Unprotect fails when the ticket was protected by another Windows user or
                    // with different entropy. That failure is logged and returned as null, the
                    // same result callers see for a rejected ticket.
                    decryptedTicketBytes = System.Security.Cryptography.ProtectedData.Unprotect(
                        ticketBytes,
                        AdditionalEntropy,
                        System.Security.Cryptography.DataProtectionScope.CurrentUser);
                }
                catch (Exception exception)
                {
                    // We do not use the specific exception to determine the message
                    Logger.Error("Unable to decrypt login ticket. Ticket redemption failed.");
                    Logger.Error(exception);
                    return null;
                }

                command.Connection = connection;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "dbo.sec_Redeem_Login_Ticket";
                // Uses the configured command timeout rather than the SqlCommand default.
                command.CommandTimeout = AppConfigFile.SqlCommandTimeoutSeconds;
                command.Parameters.AddWithValue("@user_name", userName);
                command.Parameters.AddWithValue("@ticket", decryptedTicketBytes);
                command.Parameters.AddWithValue("@client_application_name", application);
                command.Parameters.AddWithValue("@server_application_name", typeof(SessionData).Assembly.FullName);
                command.Parameters.AddWithValue("@host_name", Environment.MachineName);
                command.Parameters.AddWithValue("@windows_user_name", Environment.UserName);
                command.Parameters.AddWithValue("@reissue_ticket", reissue);

                // The new ticket comes back as an output parameter of up to 8000 bytes, the
                // largest size allowed for a non-MAX varbinary.
                var newTicketParameter = command.Parameters.Add("@new_ticket", SqlDbType.VarBinary,  8000);
                newTicketParameter.Direction = ParameterDirection.Output;

                // Captures the procedure's return code, where 0 means success. It can only be read
                // after the reader is closed.
                var rcParameter = command.Parameters.Add("@R", SqlDbType.Int, 4);
                rcParameter.Direction = ParameterDirection.ReturnValue;

                try
                {
                    DataRow sessionRow = null;
                    using (var reader = command.ExecuteReader())
                    {
                        // Once ExecuteReader has sent the command, the plaintext ticket is no
                        // longer needed, so it is wiped right away. The finally block wipes it
                        // again for paths that never reach this line.
                        Array.Clear(decryptedTicketBytes, 0, decryptedTicketBytes.Length);

                        var dataTable = new DataTable { Locale = CultureInfo.InvariantCulture };
                        dataTable.Load(reader);

                        // Exactly one row counts as success; zero or several rows are logged and
                        // leave sessionRow null.
                        if (dataTable.Rows.Count == 1)
                        {
                            // The only non-error result; a single row containing the session info
                            sessionRow = dataTable.Rows[0];
                        }
                        else
                        {
                            Logger.Error(
                                string.Format(CultureInfo.InvariantCulture,
                                    "sec_Redeem_Login_Ticket returned row count of {0}",
                                    dataTable.Rows.Count));
                        }
                    }

                    // Now that the result set is closed we can get the return and output parameters

                    var loginStatusValue = (int?)rcParameter.Value;
                    // A null return code is logged but not treated as failure; the result then
                    // depends only on whether a session row came back. A nonzero code returns null
                    // even when a row came back.
                    if (loginStatusValue == null)
                    {
                        Logger.Error("sec_Redeem_Login_Ticket returned null returned value");
                    }
                    else if (loginStatusValue.Value != 0)
                    {
                        Logger.Error(
                            string.Format(CultureInfo.InvariantCulture,
                                "sec_Redeem_Login_Ticket returned status {0}",
                                loginStatusValue.Value));
                        return null;
                    }

                    // Handle failed result
                    if (sessionRow == null)
                    {
                        return null;
                    }

                    // Construct authcode
                    var authString = MakeAuthStringFromSessionRow(sessionRow, dataSourceId, catalogName);

                    // Construct potentially-updated login ticket
                    LoginTicket newLoginTicket = null;
                    // The output ticket is read only when reissue was requested. If the procedure
                    // returned no bytes, the tuple's ticket stays null even though the login
                    // succeeded.
                    if (reissue)
                    {
                        var newTicketRawValue = newTicketParameter.Value as byte[];
                        if (newTicketRawValue != null)
                        {
                            // The raw ticket is protected first and only then wiped, so the
                            // plaintext is cleared once the protected copy exists.
                            newLoginTicket = new LoginTicket(System.Security.Cryptography.ProtectedData.Protect(
                                newTicketRawValue,
                                AdditionalEntropy,
                                System.Security.Cryptography.DataProtectionScope.CurrentUser));

                            // Not as secure as it could be if the array was the underlying storage used by the protected memory,
                            // but we have successfully protected the ticket in this scope where any exception could result in
                            // an unprotected ticket being returned.
                            Array.Clear(newTicketRawValue, 0, newTicketRawValue.Length);
                        }
                    }

                    // If the database update step fails, the session just created is logged out
                    // before rethrowing. The outer catch then turns that exception into a null
                    // result, so the caller gets no usable authorization string.
                    try
                    {
                        // Handle database updates, if any
                        Guid sessionGuid = sessionRow.Field<Guid>("user_session_guid");
                        _sessionData.MaybeUpdateDatabase(dataSourceId, catalogName, userName, languageProvider,
                            languageProvider.Language, sessionGuid);
                    }
                    catch (Exception)
                    {
                        Logout(authString);
                        throw;
                    }

                    return Tuple.Create(authString, newLoginTicket);
                }
                catch (Exception e)
                {
                    // Every exception from the procedure call, from token building or from the
                    // update step ends here. The caller sees null, never the exception.
                    Logger.Error("Ticket redemption failed, Exception: " + e);
                    Logger.Error(e);
                    return null;
                }
                finally
                {
                    // Runs on every exit path after decryption succeeded, so the plaintext ticket
                    // bytes are zeroed even when an exception was thrown.
                    Array.Clear(decryptedTicketBytes, 0, decryptedTicketBytes.Length);
                }
            }
        }

        /// <summary>
        /// Redeems without reissue and returns only the authorization string, or null on any
        /// failure.
        /// </summary>
        public string RedeemLoginTicket(int dataSourceId, string catalogName, string userName, LoginTicket ticket)
        {
            var result = RedeemLoginTicket(dataSourceId, catalogName, userName, ticket, false);
            if (result == null)
                return null;
            return result.Item1;
        }

        /// <summary>
        /// Returns null on failure. On success the tuple's ticket may still be null if the
        /// procedure supplied no new ticket.
        /// </summary>
        public Tuple<string, LoginTicket> RedeemAndReissueLoginTicket(int dataSourceId, string catalogName, string userName, LoginTicket ticket)
        {
            return RedeemLoginTicket(dataSourceId, catalogName, userName, ticket, true);
        }

        /// <summary>
        /// Issues a ticket tied to the verified session. Its expiry is computed on this server as
        /// UtcNow plus lifetime, so a lifetime of one day expires 24 hours after this call by the
        /// server clock.
        /// </summary>
        public LoginTicket IssueLoginTicket(string authorizationString, TimeSpan lifetime)
        {
            var authToken = new AuthorizationToken(authorizationString);
            new AuthorizationHash(authToken.Timestamp).VerifyHash(authorizationString, authToken);
            string connString = _connectionManager.GetConnectionString(authToken.DataSourceId, authToken.CatalogName);
            using (var con = new SqlConnection(connString))
            using (var cmd = new SqlCommand())
            {
                con.Open();
                cmd.Connection = con;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "dbo.sec_Issue_Login_Ticket";
                cmd.CommandTimeout = AppConfigFile.SqlCommandTimeoutSeconds;
                cmd.Parameters.AddWithValue("@user_session_guid", authToken.UserSessionGuid);
                cmd.Parameters.AddWithValue("@expires_utc", DateTime.UtcNow + lifetime);

                var ticketParam = cmd.Parameters.Add("@ticket", SqlDbType.VarBinary, 8000);
                ticketParam.Direction = ParameterDirection.Output;

                var rcParam = cmd.Parameters.Add("@R", SqlDbType.Int, 4);
                rcParam.Direction = ParameterDirection.ReturnValue;

                // Nothing is read from a result set; the ticket and status come back only through
                // the output and return parameters.
                cmd.ExecuteNonQuery();

                // As in redemption, a null return code is only logged, and the outcome then
                // depends on whether ticket bytes came back; a nonzero code returns null.
                var rc = (int?)rcParam.Value;
                if (rc == null)
                {
                    Logger.Error("sec_Issue_Login_Ticket returned null returned value");
                }
                else if (rc.Value != 0)
                {
                    Logger.Error(string.Format(CultureInfo.InvariantCulture, "sec_Issue_Login_Ticket returned status {0}", rc.Value));
                    return null;
                }

                var value = ticketParam.Value as byte[];
                // A missing or non-binary output value returns null instead of an empty ticket.
                if (value == null)
                    return null;

                var protectedTicket = new LoginTicket(System.Security.Cryptography.ProtectedData.Protect(
                        value,
                        AdditionalEntropy,
                        System.Security.Cryptography.DataProtectionScope.CurrentUser));

                // Not as secure as it could be if the array was the underlying storage used by the protected memory,
                // but we have successfully protected the ticket in this scope where any exception could result in
                // an unprotected ticket being returned.
                Array.Clear(value, 0, value.Length);

                return protectedTicket;
            }
        }

        /// <summary>
        /// Needs no authorization string: holding a ticket that can be unprotected by this Windows
        /// user is enough to cancel it. A ticket that cannot be unprotected is logged and ignored
        /// without throwing.
        /// </summary>
        public void CancelLoginTicket(int dataSourceId, string catalogName, LoginTicket ticket)
        {
            string connString = _connectionManager.GetConnectionString(dataSourceId, catalogName);
            using (var con = new SqlConnection(connString))
            using (var cmd = new SqlCommand())
            {
                con.Open();

                byte[] ticketBinary;
                try
                {
                    var bytes = ticket.Data.ToArray();
                    // Uses the same scope and entropy as IssueLoginTicket and redemption, so only
                    // tickets protected under the same user account can be cancelled here.
                    ticketBinary = System.Security.Cryptography.ProtectedData.Unprotect(
                        bytes,
                        AdditionalEntropy,
                        System.Security.Cryptography.DataProtectionScope.CurrentUser);
                }
                catch (Exception exception)
                {
                    // We do not use the specific exception to determine the message
                    Logger.Error("Unable to decrypt login ticket. Ticket cancellation failed.");
                    Logger.Error(exception);
                    return;
                }

                cmd.Connection = con;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "dbo.sec_Cancel_Login_Ticket";
                cmd.CommandTimeout = AppConfigFile.SqlCommandTimeoutSeconds;
                cmd.Parameters.AddWithValue("@ticket", ticketBinary);

                // The procedure's return code and output are not read, so the caller gets no sign
                // of whether a ticket was actually cancelled.
                cmd.ExecuteNonQuery();
            }
        }
    }
}
