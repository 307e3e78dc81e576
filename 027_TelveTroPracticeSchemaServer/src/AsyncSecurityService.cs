using System;
using System.Collections.Generic;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;

namespace TelveTro.PracticeSchema.Server
{
    /// <summary>
    /// Implementation of <see cref="ISecurityService"/> that performs all operations asynchronously
    /// (but synchronously from the caller's perspective).
    /// </summary>
    public sealed class AsyncSecurityService : ISecurityService
    {
        /// <summary>
        /// Registration runs once per process, before the first instance or static member of this
        /// class is used.
        /// </summary>
        static AsyncSecurityService()
        {
            BlockingExecutorRegistration.Register();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AsyncSecurityService"/> class.
        /// </summary>
        public AsyncSecurityService()
        {
            // The synchronous service is built on the shared connection manager and is also
            // exposed as-is through SynchronousSecurityService.
            _forwardService = new SecurityService(MyConnectionManager.Instance);
        }

        /// <summary>
        /// Gets the synchronous security service: the internal implementation that
        /// performs all of the operations synchronously with respect to the 
        /// APSW connection manager. Some showstoppers in the system require direct
        /// interaction with the database with respect to the APSW connection manager,
        /// and this provides a channel to address such emergencies.
        /// </summary>
        public ISecurityService SynchronousSecurityService
        {
            get { return _forwardService;}
        }

        private readonly ISecurityService _forwardService;

        /// <summary>
        /// Gets the firm information for the specified firm ids from the database.
        /// </summary>
        /// <param name="prefix">prefix to client and case id when not null</param>
        /// <param name="zenlelixFirmIds">zenlelix firm ids</param>
        /// <returns>
        /// <see cref="System.Data.DataSet"/> containing the firm information.
        /// </returns>
        public DataSet GetFirmInfo(string prefix, int[] zenlelixFirmIds)
        {
            return DataServiceOperationBase.ExecuteAsynchronously(() => _forwardService.GetFirmInfo(prefix, zenlelixFirmIds));
        }

        /// <summary>
        /// Gets the login information.
        /// </summary>
        /// <param name="dataSourceId">The data source id.</param>
        /// <param name="catalogName">Name of the catalog.</param>
        /// <param name="userName">Name of the user.</param>
        public string GetLoginInfo(int dataSourceId, string catalogName, string userName)
        {
            return DataServiceOperationBase.ExecuteAsynchronously(() => _forwardService.GetLoginInfo(dataSourceId, catalogName, userName));
        }

        /// <summary>
        /// Changes the password.
        /// </summary>
        /// <param name="authorizationString">The authorization string.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="userPassword">The user password.</param>
        /// <param name="mustChangePassword">if set to <c>true</c> [must change password].</param>
        public bool ChangePassword(string authorizationString, string userName, string userPassword, bool mustChangePassword)
        {
            return DataServiceOperationBase.ExecuteAsynchronously(() => _forwardService.ChangePassword(authorizationString, userName, userPassword, mustChangePassword));
        }

        /// <summary>
        /// Gets the name of the data source server.
        /// </summary>
        /// <param name="dataSourceId">The data source id.</param>
        public string GetDataSourceServerName(int dataSourceId)
        {
            return DataServiceOperationBase.ExecuteAsynchronously(() => _forwardService.GetDataSourceServerName(dataSourceId));
        }

        /// <summary>
        /// Logs the specified user in.
        /// </summary>
        /// <param name="dataSourceId">The data source id.</param>
        /// <param name="firmId">The firm id.</param>
        /// <param name="catalogName">Name of the catalog.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="userPassword">The user password.</param>
        /// <param name="languageProvider">The language provider.</param>
        /// <param name="formatProvider">The format provider.</param>
        public string Login(int dataSourceId, int firmId, string catalogName, string userName, string userPassword, ILanguageProvider languageProvider, IFormatProvider formatProvider)
        {
            return DataServiceOperationBase.ExecuteAsynchronously(() => _forwardService.Login(dataSourceId, firmId, catalogName, userName, userPassword, languageProvider, formatProvider));
        }

        /// <summary>
        /// Logs the specified user in.
        /// </summary>
        /// <param name="dataSourceId">The data source id.</param>
        /// <param name="firmId">The firm id.</param>
        /// <param name="catalogName">Name of the catalog.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="userPasswordHash">The user password hash.</param>
        /// <param name="hostName">Name of the host.</param>
        /// <param name="windowsUserName">Name of the windows user.</param>
        /// <param name="languageProvider">The language provider.</param>
        /// <param name="formatProvider">The format provider.</param>
        public string Login(int dataSourceId, int firmId, string catalogName, string userName, string userPasswordHash, string hostName, string windowsUserName, ILanguageProvider languageProvider, IFormatProvider formatProvider)
        {
            return DataServiceOperationBase.ExecuteAsynchronously(() => _forwardService.Login(dataSourceId, firmId, catalogName, userName, userPasswordHash, hostName, windowsUserName, languageProvider, formatProvider));
        }

        /// <summary>
        /// Gets the open sessions.
        /// </summary>
        /// <param name="authorizationString">The authorization string.</param>
        public DataSet GetOpenSessions(string authorizationString)
        {
            return DataServiceOperationBase.ExecuteAsynchronously(() => _forwardService.GetOpenSessions(authorizationString));
        }

        /// <summary>
        /// Kills the user session.
        /// </summary>
        /// <param name="authorizationString">The authorization string.</param>
        /// <param name="userSessionGuid">The user session GUID.</param>
        public bool KillUserSession(string authorizationString, Guid userSessionGuid)
        {
            return DataServiceOperationBase.ExecuteAsynchronously(() => _forwardService.KillUserSession(authorizationString, userSessionGuid));
        }

        /// <summary>
        /// Returns a string with the password policy error if the password doesn't meet the current
        /// password complexity requirements, otherwise the function returns null.
        /// </summary>
        public string MeetsPasswordRequirements(string userPassword, ILanguageProvider languageProvider)
        {
            // A local check that runs on the calling thread without the background executor.
            return _forwardService.MeetsPasswordRequirements(userPassword, languageProvider);
        }

        /// <summary>
        /// Renews the user session.
        /// </summary>
        /// <param name="authorizationString">The authorization string.</param>
        public void RenewUserSession(string authorizationString)
        {
            DataServiceOperationBase.ExecuteAsynchronously(() => _forwardService.RenewUserSession(authorizationString));
        }

        /// <summary>
        /// Logouts the specified authorization string.
        /// </summary>
        /// <param name="authorizationString">The authorization string.</param>
        public bool Logout(string authorizationString)
        {
            return DataServiceOperationBase.ExecuteAsynchronously(() => _forwardService.Logout(authorizationString));
        }

        /// <summary>
        /// Changes the password.
        /// </summary>
        /// <param name="authorizationString">The authorization string.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="userSalt">The user salt.</param>
        /// <param name="userPasswordHash">The user password hash.</param>
        /// <param name="mustChangePassword">if set to <c>true</c> [must change password].</param>
        public bool ChangePassword(string authorizationString, string userName, string userSalt, string userPasswordHash, bool mustChangePassword)
        {
            return DataServiceOperationBase.ExecuteAsynchronously(() => _forwardService.ChangePassword(authorizationString, userName, userSalt, userPasswordHash, mustChangePassword));
        }

        /// <summary>
        /// Changes the password.
        /// </summary>
        /// <param name="authorizationString">The authorization string.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="userPassword">The user password.</param>
        public bool ChangePassword(string authorizationString, string userName, string userPassword)
        {
            return DataServiceOperationBase.ExecuteAsynchronously(() => _forwardService.ChangePassword(authorizationString, userName, userPassword));
        }

        /// <summary>
        /// Backups the data service user invokable.
        /// </summary>
        /// <param name="authorizationString">The authorization string.</param>
        /// <param name="backupFileName">Name of the backup file.</param>
        /// <param name="backupDescription">The backup description.</param>
        public string BackupDataService(string authorizationString, string backupFileName, string backupDescription)
        {
            return DataServiceOperationBase.ExecuteAsynchronously(() => _forwardService.BackupDataService(authorizationString, backupFileName, backupDescription));
        }

        /// <summary>
        /// Restores the data service.
        /// </summary>
        /// <param name="backupFileName">Name of the backup file.</param>
        /// <param name="dataSourceId">The data source id.</param>
        /// <param name="newCatalogName">New name of the catalog.</param>
        public void RestoreDataService(string backupFileName, int dataSourceId, string newCatalogName)
        {
            // Position 0 is passed for the backup within the file; the other overload documents
            // positions as starting at 1.
            DataServiceOperationBase.ExecuteAsynchronously(() => _forwardService.RestoreDataService(backupFileName, dataSourceId, newCatalogName, 0));
        }

        /// <summary>
        /// Restores the data service.
        /// </summary>
        /// <param name="backupFileName">Name of the backup file.</param>
        /// <param name="dataSourceId">The data source id.</param>
        /// <param name="newCatalogName">New name of the catalog.</param>
        /// <param name="position">The position of the backup within the backup file, numbered beginning at 1.</param>
        public void RestoreDataService(string backupFileName, int dataSourceId, string newCatalogName, int position)
        {
            DataServiceOperationBase.ExecuteAsynchronously(() => _forwardService.RestoreDataService(backupFileName, dataSourceId, newCatalogName, position));
        }

        /// <summary>
        /// Data service exists on data source.
        /// </summary>
        /// <param name="dataSourceId">The data source id.</param>
        /// <param name="catalogName">Name of the catalog.</param>
        public bool DataServiceExists(int dataSourceId, string catalogName)
        {
            return DataServiceOperationBase.ExecuteAsynchronously(() => _forwardService.DataServiceExists(dataSourceId, catalogName));
        }

        /// <summary>
        /// Deletes the data service.
        /// </summary>
        /// <param name="authorizationString">The authorization string.</param>
        public void DeleteDataService(string authorizationString)
        {
            // Keeps the administration message for reporting a database error below
            string message = null;
            // The message from the administration exception is kept, and an inner database exception
            // is rethrown alone, so a database error reaches the outer catch as a DbException.
            try
            {
                DataServiceOperationBase.ExecuteAsynchronously(() =>
                {
                    try
                    {
                        _forwardService.DeleteDataService(authorizationString);
                    }
                    catch (DataServiceAdministrationException exception)
                    {
                        // Saved before rethrowing so the outer handler can reuse the
                        // administration message instead of the raw database text.
                        message = exception.Message;
                        if (exception.InnerException is System.Data.Common.DbException)
                        {
                            // Rethrowing the inner exception this way resets its stack trace.
                            throw exception.InnerException;
                        }
                        throw;
                    }
                });
            }
            // Report a database error as an administration failure for the catalog
            catch (System.Data.Common.DbException deleteError)
            {
                // The catalog name is read from the authorization string so the rebuilt exception
                // names the catalog being deleted.
                var token = new AuthorizationToken(authorizationString);
                // When no administration message was captured, the database error's own message is
                // used.
                throw new DataServiceAdministrationException(message ?? deleteError.Message, deleteError)
                {
                    Kind = DataServiceAdministrationExceptionKind.DeleteFailed,
                    Name = token.CatalogName
                };
            }
        }

        /// <summary>
        /// Re-authenticates a login ticket, verifying that the ticket 
        /// is valid for the provided database name and user name.
        /// </summary>
        /// <param name="dataSourceId">The data source key  identifying the database.</param>
        /// <param name="catalogName">The catalog name identifying the database.</param>
        /// <param name="userName">The user name to verify.</param>
        /// <param name="ticket">The login ticket.</param>
        /// <returns>A login authorization token, for the user associated with the ticket, a licensed instance of the provided database,
        /// and an open session.</returns>
        public string RedeemLoginTicket(int dataSourceId, string catalogName, string userName, LoginTicket ticket)
        {
            return DataServiceOperationBase.ExecuteAsynchronously(() => _forwardService.RedeemLoginTicket(dataSourceId, catalogName, userName, ticket));
        }

        /// <summary>
        /// Reauthenticates a login ticket, verifying that the ticket 
        /// is valid for the provided database name and user name, and issues a new login ticket.
        /// </summary>
        /// <param name="dataSourceId">The data source key  identifying the database.</param>
        /// <param name="catalogName">The catalog name identifying the database.</param>
        /// <param name="userName">The user name to verify.</param>
        /// <param name="ticket">The login ticket.</param>
        /// <returns>A authorization token and a login ticket, for the user associated with the ticket, a licensed instance of the provided database,
        /// and an open session.</returns>
        public Tuple<string, LoginTicket> RedeemAndReissueLoginTicket(int dataSourceId, string catalogName, string userName, LoginTicket ticket)
        {
            return DataServiceOperationBase.ExecuteAsynchronously(() => _forwardService.RedeemAndReissueLoginTicket(dataSourceId, catalogName, userName, ticket));
        }

        /// <summary>
        /// Issues a new, temporary login ticket to the user, for the user's current conncetion.
        /// </summary>
        /// <param name="authorizationString">Authorization string.</param>
        /// <param name="lifetime">How long the ticket should be valid for. Should always be small.</param>
        /// <returns>The issued ticket. Never <c>null</c>.</returns>
        public LoginTicket IssueLoginTicket(string authorizationString, TimeSpan lifetime)
        {
            return DataServiceOperationBase.ExecuteAsynchronously(() => _forwardService.IssueLoginTicket(authorizationString, lifetime));
        }

        /// <summary>
        /// Revokes a login ticket that was issued for launch external apps. Intended to clean up in cases where the external app can't be launched.
        /// </summary>
        /// <param name="dataSourceId">The data source key  identifying the database.</param>
        /// <param name="catalogName">The catalog name identifying the database.</param>
        /// <param name="ticket">The ticket to remove.</param>
        public void CancelLoginTicket(int dataSourceId, string catalogName, LoginTicket ticket)
        {
            DataServiceOperationBase.ExecuteAsynchronously(() => _forwardService.CancelLoginTicket(dataSourceId, catalogName, ticket));
        }

        /// <summary>
        /// Retrieves the database header from the provided backup file.
        /// </summary>
        /// <param name="authorizationString">Authorization string. Never <c>null</c>.</param>
        /// <param name="backupFileName">Backup file to inspect. Never <c>null</c>.</param>
        /// <returns>List of the backup header entries in the provided dabase. Never <c>null</c>.</returns>
        public IList<BackupEntry> GetDatabaseBackupHeader(string authorizationString, string backupFileName)
        {
            return DataServiceOperationBase.ExecuteAsynchronously(() => _forwardService.GetDatabaseBackupHeader(authorizationString, backupFileName));
        }
    }
}
