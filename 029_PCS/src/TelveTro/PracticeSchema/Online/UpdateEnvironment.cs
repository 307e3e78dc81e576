/*
 * Holds the settings an online update reads: two SQL command timeouts, flags to skip the automatic
 * database check and backup, the ZenlelixVirtualOffice flag, product name, brand id and the
 * minimum SQL Server version with its description. The public constructor reads these from
 * AppConfigFile and ZenlelixEnvironment and passes them, with Logger's info, warning and error
 * methods, to the private constructor, which stores them. The Log methods forward to those stored
 * delegates.
 */
using System;
using TelveTro.Common;
using TelveTro.Common.Log;

namespace TelveTro.PracticeSchema.Online
{
    internal class UpdateEnvironment : IUpdateEnvironment
    {
        private readonly Action<string> _logInfo;
        private readonly Action<Exception> _logWarning;
        private readonly Action<Exception> _logError;

        /// <summary>
        /// The second GetKeyData argument is the fallback: both skip flags false, and "10.00.1600",
        /// which Version parses to major 10, minor 0, build 1600. A configured string that is not a
        /// valid version makes the Version constructor throw.
        /// </summary>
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
                Tuple.Create(new Version(AppConfigFile.GetKeyData("MinimumSqlServerVersion", "10.00.1600")), AppConfigFile.GetKeyData("MinimumSqlServerVersionDescription", "SQL Server 2008 (version 10.00.1600)")))
        {
        }

        /// <summary>
        /// A null log delegate is accepted here and throws NullReferenceException only when its Log
        /// method is called.
        /// </summary>
        private UpdateEnvironment(
            int sqlCommandTimeoutSeconds, 
            int extendedSqlCommandTimeoutSeconds,
            bool skipAutomaticUpdateDatabaseCheck,
            bool skipAutomaticUpdateBackup,
            bool zenlelixVirtualOffice, 
            string productName,
            string brandId,
            Action<string> logInfo, 
            Action<Exception> logWarning, 
            Action<Exception> logError,
            Tuple<Version, string> minimumSqlServerVersion)
        {
            _logInfo = logInfo;
            _logWarning = logWarning;
            _logError = logError;
            
            SqlCommandTimeoutSeconds = sqlCommandTimeoutSeconds;
            ExtendedSqlCommandTimeoutSeconds = extendedSqlCommandTimeoutSeconds;
            SkipAutomaticUpdateDatabaseCheck = skipAutomaticUpdateDatabaseCheck;
            SkipAutomaticUpdateBackup = skipAutomaticUpdateBackup;
            ZenlelixVirtualOffice = zenlelixVirtualOffice;
            ProductName = productName;
            BrandId = brandId;
            MinimumSqlServerVersion = minimumSqlServerVersion;
        }

        /// <summary>
        /// Every property has a private setter and is set only in the constructor, so values stay
        /// fixed for the object's lifetime.
        /// </summary>
        public int SqlCommandTimeoutSeconds { get; private set; }
        public int ExtendedSqlCommandTimeoutSeconds { get; private set; }
        public bool SkipAutomaticUpdateDatabaseCheck { get; private set; }
        public bool SkipAutomaticUpdateBackup { get; private set; }
        public bool ZenlelixVirtualOffice { get; private set; }
        public string ProductName { get; private set; }
        public string BrandId { get; private set; }
        /// <summary>
        /// Item1 holds the parsed minimum version and Item2 its readable description.
        /// </summary>
        public Tuple<Version, string> MinimumSqlServerVersion { get; private set; }

        /// <summary>
        /// Each Log method invokes the delegate captured at construction, which the public
        /// constructor binds to Logger.
        /// </summary>
        public void LogInfo(string message)
        {
            _logInfo.Invoke(message);
        }
                
        public void LogWarning(Exception ex)
        {
            _logWarning.Invoke(ex);
        }
        
        public void LogError(Exception ex)
        {
            _logError.Invoke(ex);
        }
    }
}
