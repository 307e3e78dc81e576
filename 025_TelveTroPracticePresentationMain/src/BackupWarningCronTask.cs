using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Settings;
using JetBrains.Annotations;
using System;
using System.Data;

namespace TelveTro.Practice.Presentation.Main
{
    /// <summary>
    /// Task to run in manages CronScheduler to run which checks the age of the DB's last backup and creates a corresponding warning.
    /// </summary>
    internal class BackupWarningCronTask : CronTaskChime
    {
        // Timing constants
        private const int SecondsPerMinute = 60;
        private const int SecondsPerHour = 3600;
        /// <summary>
        /// 1440 minutes per day, so the default maximum backup age is 2 * 1440 = 2880 minutes.
        /// Negative config values are clamped to 0.
        /// </summary>
        private const int MinutesPerDay = 60 * 24;

        /// <summary>
        /// Task name
        /// </summary>
        private const string TaskName = "DatabaseBackupAgeWarning";

        /// <summary>
        /// App config value: age above which we issue a warning about the backup age
        /// </summary>
        private static readonly int MaximumAgeMinutes = Math.Max(0, AppConfigFile.GetKeyData("DatabaseBackupAgeWarningMaximumAgeMinutes", 2 * MinutesPerDay));

        /// <summary>
        /// App config value: number of seconds to wait between backup checks when no backup warning condition exists
        /// </summary>
        private readonly int GoodDelaySeconds;

        /// <summary>
        /// App config value: number of seconds to wait between backup checks when a backup warning condition exists
        /// </summary>
        private readonly int BadDelaySeconds;

        /// <summary>
        /// App config value: number of seconds to wait after scheduling the task before actually running it.
        /// </summary>
        private readonly int InitialDelaySeconds;

        /// <summary>
        /// Background data service to use for the check
        /// </summary>
        private readonly IDataService _backgroundDataService;

        /// <summary>
        /// Function to be called to trigger a warning.
        /// The warning message is provided as an argument, or null if no warning should be displayed.
        /// </summary>
        private readonly Action<string> _warningAction;

        /// <summary>
        /// Number of seconds to wait to run the task next
        /// </summary>
        private int _nextFireTimeDelaySeconds;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="backgroundDataService">Background data service to use for the check</param>
        /// <param name="warningAction">Function which evaluates a warning message (or null) as its only argument which performs the appropriate warning action</param>
        public BackupWarningCronTask([NotNull] IDataService backgroundDataService, [NotNull] Action<string> warningAction)
        {

            // Look for timing configuration values
            GoodDelaySeconds = Math.Max(1, AppConfigFile.GetKeyData("DatabaseBackupAgeWarningMaximumDelaySeconds", 4 * SecondsPerHour)); // Default to 4 hours
            // The floor of 1 keeps a zero or negative config value from rescheduling the task with
            // no gap. The good delay reads the "Maximum" key because it is the longer wait.
            BadDelaySeconds = Math.Max(1, AppConfigFile.GetKeyData("DatabaseBackupAgeWarningMinimumDelaySeconds", 5 * SecondsPerMinute)); // Default to 5 minutes
            InitialDelaySeconds = Math.Max(1, AppConfigFile.GetKeyData("DatabaseBackupAgeWarningInitialDelaySeconds", 15)); // Default to 15 seconds

            // Verify that we got legit arguments
            if (backgroundDataService == null)
            {
                throw new ArgumentNullException("backgroundDataService");
            }

            if (warningAction == null)
            {
                throw new ArgumentNullException("warningAction");
            }

            // Set to run after a good delay the first time
            _nextFireTimeDelaySeconds = GoodDelaySeconds;

            // Store the background data service, warning Action, and dependency repetition interval
            _backgroundDataService = backgroundDataService;
            _warningAction = warningAction;

            // Check config to see if the disable is on
            bool disableValue = AppConfigFile.GetKeyData("DatabaseBackupAgeWarningDisable", false);
            if (disableValue)
            {
                // MaxValue is a fire time that is never reached, so disabling needs no separate
                // flag.
                NextFireTime = DateTime.MaxValue; // Will never run.
            }
            else
            {
                // The first check uses the short initial delay. _nextFireTimeDelaySeconds only
                // governs later runs through ComputeNextFireTime.
                NextFireTime = DateTime.Now.AddSeconds(InitialDelaySeconds);
            }
        }

        public override void ComputeNextFireTime(DateTime baseTime)
        {
            // The delay depends on the last result. With base 10:00, no warning gives 14:00 (14400
            // s) and a warning gives 10:05 (300 s).
            NextFireTime = baseTime.AddSeconds(_nextFireTimeDelaySeconds);
        }

        /// <summary>
        /// Given a dataservice, returns the text of the backup warning.  Returns null if no warning is necessary.
        /// </summary>
        /// <param name="dataService"></param>
        public static string GetBackupWarning([NotNull] IDataService dataService)
        {
            if (dataService == null)
            {
                throw new ArgumentNullException("dataService");
            }

            // This reads only the most recent backup by finish date, with just the two fields the
            // check needs.
            DataRow data = dataService.QueryRow(
                Entities.BackupHistory
                    .DropAllBut(Fields.BackupAgeMinutes, Fields.BackupFinishDate)
                    .Limit(1, Expression.Descending(Fields.BackupFinishDate)));

            // No history row and a null age are both treated as never backed up.
            int? ageMinutes = data != null ? data.Field<int?>(BackupHistoryEntity.BackupAgeMinutes) : null;

            // If the BackupAgeMinutes field is missing, the database has never been backed up.
            if (!ageMinutes.HasValue)
            {
                return MainStrings.MainApp_DataBaseHasNeverBeenBackedUpMessage;
            }

            // The comparison is strict. With the default 2880, an age of 2880 gives no warning and
            // 2881 does.
            if (ageMinutes > MaximumAgeMinutes)
            {
                // The finish date may be null even when an age exists. The message then falls back
                // to the age in minutes.
                DateTime? lastBackupCompleted = data.Field<DateTime?>(Fields.BackupFinishDate.Name);
                // "g" is the culture's short date plus short time pattern.
                return lastBackupCompleted != null
                    ? StringFormatter.Format(MainStrings.MainApp_LastBackupMesssage, lastBackupCompleted.Value.ToString("g", Formatter.CurrentCulture))
                    : StringFormatter.Format(MainStrings.MainApp_LastBackedUpXMinutesAgoMessage, Formatter.FormatInteger(ageMinutes.Value, Formatter.CurrentCulture, true));
            }

            // Null also reaches the warning action, which per its contract means no warning should
            // be displayed.
            return null;
        }

        protected override void TaskAction()
        {
            // Get the current warning
            string warning = GetBackupWarning(_backgroundDataService);

            // If there's no warning text, wait a good amount of time before checking again.  Otherwise, only wait a little bit.
            if (String.IsNullOrEmpty(warning))
            {
                // An empty string counts as no warning, the same as null.
                _nextFireTimeDelaySeconds = GoodDelaySeconds;
            }
            else
            {
                _nextFireTimeDelaySeconds = BadDelaySeconds;
            }

            // Issue the warning
            _warningAction.Invoke(warning);
        }
    }
}
