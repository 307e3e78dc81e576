using System;
using System.Data;
using System.Collections.Generic;

using JetBrains.Annotations;

namespace TelveTro.Common.Security
{
	/// <summary>
	/// Defines the operations of a security service.
	/// </summary>
	public interface ISecurityService
	{
		/// <summary>Change the password for a particular user.</summary>
		/// <param name="authorizationString">Authorization string for user. Caller must have View_Secret_UserGroups privileges to change another staffer. Required even if just changing one's own password.</param>
		/// <param name="userName">Login username.</param>
		/// <param name="userSalt">Password SALT.</param>
		/// <param name="userPasswordHash">Login password's pre-hashed hash.</param>
		/// <param name="mustChangePassword">Flag indicating if the login must change the password upon the next login.</param>
		bool ChangePassword(string authorizationString, string userName, string userSalt, string userPasswordHash, bool mustChangePassword);

		/// <summary>Change the password for a particular user.</summary>
		/// <param name="authorizationString">Authorization string for user. Caller must have View_Secret_UserGroups privileges to change another staffer. Required even if just changing one's own password.</param>
		/// <param name="userName">Login username.</param>
		/// <param name="userPassword">Login password's pre-hashed hash.</param>
		bool ChangePassword(string authorizationString, string userName, string userPassword);

		/// <summary>Change the password for a particular user.</summary>
		/// <param name="authorizationString">Authorization string for user. Caller must have View_Secret_UserGroups privileges to change another staffer. Required even if just changing one's own password.</param>
		/// <param name="userName">Login username.</param>
		/// <param name="userPassword">Login password's pre-hashed hash.</param>
		/// <param name="mustChangePassword">Flag indicating if the login must change the password upon the next login.</param>
		bool ChangePassword(string authorizationString, string userName, string userPassword, bool mustChangePassword);

		/// <summary>Get the database server name for the specified data source (firm) id.</summary>
		/// <param name="dataSourceId">Firm identifier.</param>
		/// <returns>Name of the database server.</returns>
		string GetDataSourceServerName(int dataSourceId);

		/// <summary>
		/// Returns information about the firms listed in the zenlelixFirmIds array.
		/// If the array is null, all firms are returned.
		/// If the array is empty, a dataset with no records is returned.
		/// </summary>
		/// <param name="prefix">Table name for the offices results table. Defaults to firms.</param>
		/// <param name="zenlelixFirmIds">Integer array of firm's zenlelixFirmIds. Can be null to get all firms.</param>
		/// <returns>DataSet containing firm information.</returns>
		DataSet GetFirmInfo(string prefix, int[] zenlelixFirmIds);

		/// <summary>
		/// Returns login information for a user.
		/// </summary>
		/// <param name="dataSourceId">Firm's zenlelixFirmId</param>
		/// <param name="catalogName">Catalog (database) name</param>
		/// <param name="userName">User's UserNumber</param>
		string GetLoginInfo(int dataSourceId, string catalogName, string userName);

		/// <summary>
		/// Returns a list of open sessions.
		/// </summary>
		/// <param name="authorizationString">The user's authorization string.</param>
		DataSet GetOpenSessions(string authorizationString);

		/// <summary>
		/// Kills a User Session.
		/// </summary>
		/// <param name="authorizationString">User information.</param>
		/// <param name="userSessionGuid">UserSessionGuid of the user to kill.</param>
		bool KillUserSession(string authorizationString, Guid userSessionGuid);

		/// <summary>
		/// Sets id authentication string.
		/// </summary>
		/// <param name="dataSourceId">Firm's zenlelixFirmId</param>
		/// <param name="firmId">Firm's ID.</param>
		/// <param name="catalogName">Catalog (database) name</param>
		/// <param name="userName">More friendly logon ID. User row's UserName.</param>
		/// <param name="userPassword">The user's login password.</param>
		/// <param name="languageProvider">The language provider</param>
		/// <param name="formatProvider">The format provider</param>
		/// <returns>Authorization String</returns>
		string Login(int dataSourceId, int firmId, string catalogName, string userName, string userPassword, ILanguageProvider languageProvider, IFormatProvider formatProvider);

		/// <summary>
		/// Sets id authentication string.
		/// </summary>
		/// <param name="dataSourceId">Firm's zenlelixFirmId</param>
		/// <param name="firmId">Firm's ID.</param>
		/// <param name="catalogName">Catalog (database) name</param>
		/// <param name="userName">More friendly logon ID. User row's UserName.</param>
		/// <param name="userPasswordHash">The user's pre-hashed hash.</param>
		/// <param name="hostName">Windows user's network node name.</param>
		/// <param name="windowsUserName">Windows user's name.</param>
		/// <param name="languageProvider">The language provider</param>
		/// <param name="formatProvider">The format provider</param>
		/// <returns>Authorization String.</returns>
		string Login(int dataSourceId, int firmId, string catalogName, string userName, string userPasswordHash, string hostName, string windowsUserName, ILanguageProvider languageProvider, IFormatProvider formatProvider);

		/// <summary>
		/// Tests validity of authorization string and logs out from open sessions.
		/// </summary>
		/// <param name="authorizationString">User information.</param>
		/// <returns>True if logout removes last open session. False if there are other open sessions.</returns>
		bool Logout(string authorizationString);

		/// <summary>
		/// Returns a message if the password does not meet the password complexity requirements.
		/// </summary>
		/// <param name="userPassword">User Password.</param>
		/// <param name="languageProvider">The language provider</param>
		string MeetsPasswordRequirements(string userPassword, ILanguageProvider languageProvider);

		/// <summary>
		/// Renews a User's Session expiration date.
		/// </summary>
		/// <param name="authorizationString">The user's authorization string.</param>
		void RenewUserSession(string authorizationString);

		/// <summary>
		/// Returns true if the specified data sources/firm exists.
		/// </summary>
		/// <param name="dataSourceId">The database ID</param>
		/// <param name="catalogName">Catalog name.</param>
		bool DataServiceExists(int dataSourceId, string catalogName);

		/// <summary>
		/// Backs up the specified data service.
		/// </summary>
		/// <param name="authorizationString">User information.</param>
		/// <param name="backupFileName">Where to back it up.</param>
		/// <param name="backupDescription">Description of the backup</param>
		/// <returns>Download file path</returns>
		string BackupDataService(string authorizationString, string backupFileName, string backupDescription);

		/// <summary>
		/// Restores a copy of the original data source/firm.
		/// </summary>
		/// <param name="backupFileName">Backup file name.</param>
		/// <param name="dataSourceId">Firm's zenlelixFirmId</param>
		/// <param name="newCatalogName">Catalog (database) name </param>
		void RestoreDataService(string backupFileName, int dataSourceId, string newCatalogName);

		/// <summary>
		/// Restores a copy of the original data source/firm.
		/// </summary>
		/// <param name="backupFileName">Backup file name.</param>
		/// <param name="dataSourceId">Firm's zenlelixFirmId</param>
		/// <param name="newCatalogName">Catalog (database) name</param>
		/// <param name="position">The backup position to restore</param>
		void RestoreDataService(string backupFileName, int dataSourceId, string newCatalogName, int position);

		/// <summary>
		/// Returns the backup header file.
		/// </summary>
		/// <param name="authorizationString">User information.</param>
		/// <param name="backupFileName">Backup file name.</param>
		IList<BackupEntry> GetDatabaseBackupHeader(string authorizationString, string backupFileName);

		/// <summary>
		/// Drops an existing data service.
		/// </summary>
		/// <param name="authorizationString">User information</param>
		void DeleteDataService(string authorizationString);

		/// <summary>
		/// Redeems a login ticket for the specified user.
		/// </summary>
		/// <param name="dataSourceId">Firm's zenlelixFirmId</param>
		/// <param name="catalogName">Catalog name</param>
		/// <param name="userName">Login username</param>
		/// <param name="ticket">Login ticket</param>
		/// <returns>Authorization string of the user, if successful.</returns>
		[CanBeNull]
		string RedeemLoginTicket(int dataSourceId, [NotNull] string catalogName, [NotNull] string userName, [NotNull] LoginTicket ticket);

		/// <summary>
		/// Redeems a login ticket for the specified user, and reissues a login ticket if the old one was successful.
		/// </summary>
		/// <param name="dataSourceId">Firm's zenlelixFirmId</param>
		/// <param name="catalogName">Catalog name</param>
		/// <param name="userName">Login username</param>
		/// <param name="ticket">Login ticket</param>
		/// <returns>Authorization string and new ticket if successful, null if not.</returns>
		[CanBeNull]
		Tuple<string, LoginTicket> RedeemAndReissueLoginTicket(int dataSourceId, [NotNull] string catalogName, [NotNull] string userName, [NotNull] LoginTicket ticket);

		/// <summary>
		/// Issues a new login ticket for the specified user, to be set for the specified amount of time.
		/// </summary>
		/// <param name="authorizationString">Authorization string of the user</param>
		/// <param name="lifetime">How long the ticket should last</param>
		/// <returns>Login ticket</returns>
		LoginTicket IssueLoginTicket([NotNull] string authorizationString, TimeSpan lifetime);

		/// <summary>
		/// Cancels a login ticket.
		/// </summary>
		/// <param name="dataSourceId">Firm's zenlelixFirmId</param>
		/// <param name="catalogName">Catalog name</param>
		/// <param name="ticket">Login ticket</param>
		void CancelLoginTicket(int dataSourceId, [NotNull] string catalogName, LoginTicket ticket);
	}
}
