/*
 * Holds the settings and logging hooks that the schema update code reads through
 * IUpdateEnvironment. The public constructor reads timeouts, skip flags and the minimum SQL Server
 * version from the app config, using the defaults shown when a key is absent. It takes the Logger
 * methods as delegates and passes everything to the private constructor, which stores it. After
 * that, the properties are read-only and the Log methods just call the stored delegates.
 */
using System;
using TelveTro.Common;
using TelveTro.Common.Log;
using TelveTro.Common.SchemaUpdateTools;

namespace TelveTro.PracticeSchema.Online
{
	/// <summary>Gets/sets configuration file settings. </summary>
	internal class UpdateEnvironment : IUpdateEnvironment
	{
		private readonly Action<String> _logInfo;
		private readonly Action<Exception> _logWarning;
		private readonly Action<Exception> _logError;

		public UpdateEnvironment(string productName, string brandId)
			: this(
					AppConfigFile.SqlCommandTimeoutSeconds,
					AppConfigFile.ExtendedSqlCommandTimeoutSeconds,
					AppConfigFile.GetKeyData("SkipAutomaticUpdateDatabaseCheck", false),
					AppConfigFile.GetKeyData("SkipAutomaticUpdateBackup", false),
					ZenlelixEnvironment.ZenlelixVirtualOffice,
					productName,
					brandId,
					Logger.Info,
					Logger.Warning,
					Logger.Error,
					Tuple.Create(
						new Version(AppConfigFile.GetKeyData("MinimumSqlServerVersion", "10.00.1600")),
						AppConfigFile.GetKeyData("MinimumSqlServerVersionDescription", "SQL Server 2008 (version 10.00.1600)")
					)
				)
		{ }

		/// <summary>
		/// Keeps all inputs as parameters so an instance can be built without reading config or the
		/// static Logger.
		/// </summary>
		private UpdateEnvironment(
				int sqlCommandTimeoutSeconds,
				int extendedSqlCommandTimeoutSeconds,
				bool skipAutomaticUpdateDatabaseCheck,
				bool skipAutomaticUpdateBackup,
				bool zenlelixVirtualOffice,
				String productName,
				String brandId,
				Action<String> logInfo,
				Action<Exception> logWarning,
				Action<Exception> logError,
				Tuple<Version, String> minimumSqlServerVersion
				)
		{
			this._logInfo = logInfo;
			this._logWarning = logWarning;
			this._logError = logError;

			this.SqlCommandTimeoutSeconds = sqlCommandTimeoutSeconds;
			this.ExtendedSqlCommandTimeoutSeconds = extendedSqlCommandTimeoutSeconds;
			this.SkipAutomaticUpdateDatabaseCheck = skipAutomaticUpdateDatabaseCheck;
			this.SkipAutomaticUpdateBackup = skipAutomaticUpdateBackup;
			this.ZenlelixVirtualOffice = zenlelixVirtualOffice;
			this.ProductName = productName;
			this.BrandId = brandId;
			this.MinimumSqlServerVersion = minimumSqlServerVersion;
		}

		public Int32 SqlCommandTimeoutSeconds { get; private set; }
		public Int32 ExtendedSqlCommandTimeoutSeconds { get; private set; }
		public Boolean SkipAutomaticUpdateDatabaseCheck { get; private set; }
		public Boolean SkipAutomaticUpdateBackup { get; private set; }
		public Boolean ZenlelixVirtualOffice { get; private set; }
		public String ProductName { get; private set; }
		public String BrandId { get; private set; }
		/// <summary>
		/// Pairs the version used for the comparison with the text that describes it.
		/// </summary>
		public Tuple<Version, String> MinimumSqlServerVersion { get; private set; }

		public void LogInfo(string message)
		{
			this._logInfo(message);
		}
		public void LogWarning(Exception ex)
		{
			this._logWarning(ex);

		}
		public void LogError(Exception ex)
		{
			this._logError(ex);
		}
	}
}
