using System;

namespace TelveTro.PracticeSchema.Online
{
    /// <summary>
    /// Why an update runs. It distinguishes a normal upgrade from a restored firm database, whose
    /// history is only partly updated.
    /// </summary>
    public enum DatabaseUpdateReason
    {
        /// <summary>
        /// A normal upgrade (include in brand vNext)
        /// </summary>
        Normal,
        /// <summary>
        /// A database that was simply restored to a server and will not have its history updated entirely (only from the tip backwards to the restored version
        /// and normally only if the restored version is two or more releases behind what is currently shipping for the brand).
        /// </summary>
        NewFirm,
        RestoreBackup
    }

	/// <summary>
	/// One schema step that moves a database from BeforeVersion to AfterVersion.
	/// </summary>
	internal interface IUpdateAction
	{
		/// <summary>
		/// A version that must be current (or older) in the database to perform this update.
		/// </summary>
		Version BeforeVersion { get; }

		/// <summary>
		/// A version to become current after performing this update.
		/// </summary>
		Version AfterVersion { get; }

		/// <summary>
		/// Execute the actions the update is configured to perform (against an
		/// existing connected SqlCommand).
		/// </summary>
		/// <param name="command">The SqlCommand object, which must be connected, to provide context for the upgrade.</param>
		void Execute(System.Data.SqlClient.SqlCommand command);
	}

	/// <summary>
	/// Version updater environment specifics required for database schema updates.
	/// </summary>
	public interface IUpdateEnvironment
	{
		/// <summary>
		/// The extended timeout presumably applies to long-running statements.
		/// </summary>
		int SqlCommandTimeoutSeconds { get; }
		int ExtendedSqlCommandTimeoutSeconds { get; }

		// Admin flags.
		bool SkipAutomaticUpdateDatabaseCheck { get; }
		bool SkipAutomaticUpdateBackup { get; }

		bool ZenlelixVirtualOffice { get; }
		// Context/Brand-specific concerns.
		string ProductName { get; }
		string BrandId { get; }

		void LogInfo(string message);
		void LogWarning(System.Exception exception);
		void LogError(System.Exception exception);

		/// <summary>
		/// Gets the minimum required version of SQL server required.
		/// </summary>
		/// <value>
		/// The minimum version of SQL server required.
		/// </value>
		System.Tuple<System.Version, string> MinimumSqlServerVersion { get; }
	}
}
