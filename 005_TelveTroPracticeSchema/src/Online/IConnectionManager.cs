using System;
using System.Data;

namespace TelveTro.PracticeSchema.Online
{
	/// <summary>
	/// Contract for finding firms and data sources and for building connection strings for them.
	/// </summary>
	public interface IConnectionManager
	{
		/// <summary>Gets a <see cref="DataSet"/> containing the list of firms.</summary>
		/// <param name="prefix">Firm name prefix OR NULL to get all firms.</param>
		/// <param name="specifiedZenlelixFirmIds">One or more ZENLELIX Firm Ids.  When NOT NULL or an empty array,
		/// only these firms will always be returned by the `sec_Get_ZENLELIX_Firms` stored procedure.
		/// If NULL or an empty array, and prefix is NULL, only the predetermined list of default
		/// ZENLELIX System Labs will be shown.</param>
		/// <param name="currentVersion">The current version of the application.</param>
		DataSet ListFirms(String prefix, int[] specifiedZenlelixFirmIds, Version currentVersion);

		/// <summary>Gets the connection string for the specified connection.</summary>
		/// <param name="dataSourceId">The Data Source ID.</param>
		/// <param name="catalogName">Can be NULL.  When supplied, overrides the catalog provided with the 
		/// <paramref name="dataSourceId"/> value.</param>
		string GetConnectionString(int dataSourceId, String catalogName);

		/// <summary>Gets the connection string for the specified connection.</summary>
		/// <param name="serverName">The server name.</param>
		/// <param name="catalogName">The catalog name.</param>
		string GetConnectionString(String serverName, String catalogName);
		/// <summary>
		/// Gives the server name registered for dataSourceId.
		/// </summary>
		String GetServerName(int dataSourceId);

		/// <summary>Gets a <see cref="DataSet"/> containing the list of firms. </summary>
		DataSet OpenDataSourceList();
		/// <summary>
		/// Decides whether only schemas at the current version may be opened, or schemas of any
		/// version.
		/// </summary>
		VersionMode VersionMode { get; }
	}

	public enum VersionMode
	{
		/// <summary>Only opens a data source that is the same version as "CurrentVersion."</summary>
		OpenCurrentOrUpgradeToCurrent,

		/// <summary>Open data sources of any version with a matching Practice Schema database name.  Only
		/// to be used by the Console.
		/// </summary>
		HazardouslyOpenAnySchema
	}
}
