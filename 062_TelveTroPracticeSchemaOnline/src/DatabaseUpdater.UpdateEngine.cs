/*
 * Brings a SQL Server database from the version recorded in dbo.Database_Property up to
 * CorrectVersion, reporting progress through a callback as it goes. The constructor checks the
 * connection string and resolves the staff key that each version record carries. Update then
 * checks the server version, sets database options and the compatibility level, and opens one
 * serializable transaction. Inside that transaction, service-pack rollups or chained update
 * actions advance the version through ExecuteUpdateActions and RecordVersionInDatabase, with
 * branch checks against dbo.Update_Data_Version_History. Constraints, routines, views and triggers
 * are dropped before the scripts run and rebuilt afterwards, and the transaction commits only when
 * nothing threw.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using TelveTro.Common;
using TelveTro.Common.DataAccess;
using TelveTro.Common.SchemaUpdateTools;

#pragma warning disable CA1723
namespace TelveTro.PracticeSchema.Online {
    #pragma warning restore CA1723
    /// <summary>
    /// Updates a database schema to the correct schema for this library.
    /// </summary>
    public partial class DatabaseUpdater {
        /// <summary>
        /// Command text that writes a new version row, loaded once per instance from embedded
        /// resources. RecordVersionInDatabase uses V1 for versions below 3013.0.255 and V2 from
        /// that version on.
        /// </summary>
        private readonly String VersionUpdateCommandTextV1 = GetResourceString("Schema.VersionUpdateCommandText.sql");
        private readonly String VersionUpdateCommandTextV2 = GetResourceString("Schema.VersionUpdateCommandTextV2.sql");
        /// <summary>
        /// Text for the last-table-modification triggers, read once per instance from embedded
        /// resources like the version scripts.
        /// </summary>
        private readonly String LastTableModificationTriggerCommandText = GetResourceString("Schema.LastTableModificationTriggerCommandText.sql");

        /// <summary>
        /// Each entry pairs a version range with the scripts that add and remove one comment-helper
        /// generation. The two ranges overlap between 3011.0.164 and 3011.0.173, so versions in
        /// that span fall inside both.
        /// </summary>
        private readonly ReadOnlyCollection<SupportObject> _supportObjects = new(new List<SupportObject> {
            new(new Version(3007, 0, 112), new Version(3011, 0, 173), GetResourceString("Schema.CommentHelperV1Add.sql"), GetResourceString("Schema.CommentHelperV1Remove.sql")),
            new(new Version(3011, 0, 164), new Version(9999, 0, 0), GetResourceString("Schema.CommentHelperV2Add.sql"), GetResourceString("Schema.CommentHelperV2Remove.sql"))
        });

        /// <summary>
        /// Progress meter geometry in render units: a section runs from _meterSectionStart to
        /// _meterSectionEnd out of _meterSectionMax in total. Until SetMeterSection is called, the
        /// section ends at 100 of 700, and Update moves it to 300..700 before the schema work.
        /// </summary>
        private int _meterSectionEnd = 100;
        private int _meterSectionMax = 700;
        /// <summary>
        /// Last percentage sent to ReportProgress. A report with a percent of zero repeats this
        /// value instead of computing a new one.
        /// </summary>
        private int _meterLastPercent = 100;

        /// <param name="connection"> 
        /// The connection. It is strongly recommended that the connection string contain 'Persist Security Info' set to true so that additional database connections can be made as needed.
        /// </param>
        /// <param name="reason">
        /// Indicates whether interactive users are likely. If non-interactive then messages that are saved to the database
        /// might go unseen.
        /// </param>
        /// <param name="formatProvider">
        /// A <see cref="System.IFormatProvider"/> that must be <see cref="CultureInfo.InvariantCulture"/>.
        /// </param>
        public DatabaseUpdater(
            SqlConnection connection,
            string userName,
            DatabaseUpdateReason reason,
            IUpdateEnvironment environment,
            Action<int, string?> reportProgress,
            Func<Boolean> cancelRequested,
            ILanguageProvider languageProvider,
            IFormatProvider formatProvider
        ) {
            // Reset to zero because the first report from Update passes a zero percent, so the bar
            // starts empty rather than at the field's initial 100.
            _meterLastPercent = 0;

            // Additional connections are built from connection.ConnectionString. Without Persist
            // Security Info, SqlClient strips the password from that string once the connection is
            // opened, so the check is made before any field is set.
            var connectionStringBuilder = new SqlConnectionStringBuilder(connection.ConnectionString);
            if (!connectionStringBuilder.PersistSecurityInfo) {
                throw new ArgumentException(
                    "The ConnectionString must have 'Persist Security Info' set to true because additional connections need to be created from it.",
                    nameof(connection)
                );
            }

            _languageProvider = languageProvider;
            _formatProvider = formatProvider;
            ReportProgress = reportProgress;
            CancelRequested = cancelRequested;
            Environment = environment;

            _reason = reason;

            _connection = connection;
            _userName = userName;

            // Resolves the staff key for userName once, because every version record written by
            // RecordVersionInDatabase carries it. The query assigns into an output parameter
            // instead of returning rows.
            var paramStaffKey = new SqlParameter("@staff_KEY", SqlDbType.Int) { Direction = ParameterDirection.Output, };
            var paramUserName = new SqlParameter("@user_name", userName);
            using (var cmd = new SqlCommand("select @staff_KEY = staff_KEY from dbo.Staff where user_name = @user_name")) {
                cmd.Connection = connection;
                cmd.CommandTimeout = Environment.SqlCommandTimeoutSeconds;
                cmd.Parameters.Add(paramStaffKey);
                cmd.Parameters.Add(paramUserName);
                // Runs on the caller's connection, which must already be open.
                cmd.ExecuteNonQuery();
            }

            // When no dbo.Staff row matches, the output parameter holds DBNull and this unboxing
            // cast throws InvalidCastException, so the updater cannot be built for an unknown
            // user.
            _staffKey = (int)paramStaffKey.Value;
        }

        /// <summary>
        /// Sets the render-unit range that later percentages map into, while _meterSectionMax stays
        /// the overall total.
        /// </summary>
        private void SetMeterSection(int start, int end) {
            _meterSectionStart = start;
            _meterSectionEnd = end;
        }

        /// <summary>
        /// Converts a step count into a percent of the whole step plan and passes it to
        /// IndicateProgressPercentOfBase. Passing false reports without consuming a step, as
        /// SimpleUpdate and the start of Update do.
        /// </summary>
        internal void IndicateProgress(Boolean advanceMeter, String message) {
            CheckForCancelRequest();

            if (advanceMeter) {
                // checked makes an overflowing step count throw instead of wrapping to a negative
                // value.
                checked {
                    _step++;
                }
            }

            // Dividing by the larger of _totalSteps and _step keeps the result at or below 100
            // even when more steps run than were counted. The outer Max with 1 avoids division by
            // zero before _totalSteps is set. Example: _step 5 with _totalSteps 20 gives 500 / 20
            // = 25.
            var basePercentCompleted = checked(_step * 100) / Math.Max(Math.Max(_totalSteps, _step), 1);
            // An empty message falls back to the localized generic updating text.
            IndicateProgressPercentOfBase(basePercentCompleted, String.IsNullOrEmpty(message) ? OnlineStrings.DatabaseUpdater_Updating(_languageProvider.Language) : message);
        }

        /// <summary>
        /// Maps a 0..100 percent of the current section onto the whole bar. Example with the
        /// section at 300..700 and _meterSectionMax 700: percent 25 gives length 400 / 100 = 4,
        /// completed 25 * 4 = 100, render count 300 + 100 = 400, and 400 * 100 / 700 = 57 percent
        /// overall.
        /// </summary>
        internal void IndicateProgressPercentOfBase(int percent, String message) {
            CheckForCancelRequest();

            // A percent of zero or less skips the mapping below and repeats the last reported
            // value.
            int percentComplete = _meterLastPercent;

            if (percent > 0) {
                // Tell user where the current section begins.
                int sectionStart = _meterSectionStart;

                // How much space is this section in the bar graph.
                int sectionLength = (_meterSectionEnd - _meterSectionStart) / 100;

                // Tell user what percentage of this section is complete.
                int sectionCompletedLength = Math.Max(0, Math.Min(percent, 100)) * sectionLength;

                // Update actual bar graph. The divide by 100 is the percent complete for the overall process.
                int renderCount = checked(sectionStart + sectionCompletedLength);

                // Integer division truncates at each stage. Because sectionLength is whole units
                // per percent, a section shorter than 100 units gets length 0 and every percent
                // maps to the section's start.
                percentComplete = checked((renderCount * 100) / _meterSectionMax);
            }

            // Stored so that a following zero-percent call reports this same value.
            _meterLastPercent = percentComplete;

            ReportProgress(percentComplete, String.IsNullOrEmpty(message) ? OnlineStrings.DatabaseUpdater_Updating(_languageProvider.Language) : message);
        }

        /// <summary>
        /// Determines if the database needs updating by checking for the version number.
        /// </summary>
        public static Boolean NeedsUpdate(SqlConnection connection, IUpdateEnvironment environment) {
            // Static check that needs no DatabaseUpdater instance or staff lookup. A missing
            // property row yields null, which differs from CorrectVersion, so the method reports
            // that an update is needed.
            using (var command = connection.CreateCommand()) {
                command.CommandTimeout = environment.SqlCommandTimeoutSeconds;
                command.CommandText = "select property_value from dbo.Database_Property where property_name = 'TelveTro Practice Database Version'";
                var version = (String)command.ExecuteScalar();
                if (version == CorrectVersion) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Runs the embedded base creation script through ExecuteBatch on the caller's command.
        /// Nothing here records a version.
        /// </summary>
        public static void ExecuteCreateScript(DbCommand command) {
            ExecuteBatch(command, "TelveTro.PracticeSchema.Online.ServicePacks.Create2005.1.0.25.sql");
        }

        /// <summary>
        /// Updates the database.
        /// </summary>
        /// <returns>True if the database was updated; false if the database was already up to date.</returns>
        /// <exception cref="Common.SchemaUpdateTools.DatabaseUpdateCanceledException">The user cancelled the update midway.</exception>
        public Boolean Update(Boolean scrubSchema) {
            // Collects non-fatal issues written to issueWriter, which CheckBackupAndRepair
            // receives. They are stored in the database only if the update reaches its end.
            var issues = new StringBuilder();
            using (var issueWriter = new StringWriter(issues, CultureInfo.InvariantCulture)) {
                // Set by either catch block. The finally block uses it to choose between rollback
                // and commit.
                Boolean rollback = false;

                // Resetting the step counter makes the first report show 0 percent.
                _step = 0;
                IndicateProgress(false, String.Empty);

                // Verify the SQL Server version.
                if (!(ManagedAzureCheckerOnline.RunningInManagedAzure(CreateCommand())) && new Version(_connection.ServerVersion) < Environment.MinimumSqlServerVersion.Item1) {
                    // The server-version comparison is skipped on managed Azure. Elsewhere, a
                    // server older than Item1 of MinimumSqlServerVersion stops the update before
                    // anything changes, and Item2 is shown as the minimum in the message.
                    throw new DatabaseUpdateCanceledException(
                        StringFormatter.Format(OnlineStrings.DatabaseUpdater_SqlServerVersionError(_languageProvider.Language), Environment.MinimumSqlServerVersion.Item2, _connection.ServerVersion)
                    );
                }

                String currentVersion;

                // Read the current version.
                using (SqlCommand command = CreateCommand(_connection, null)) {
                    command.CommandText = "select property_value from dbo.Database_Property where property_name = 'TelveTro Practice Database Version'";
                    currentVersion = (String)command.ExecuteScalar();
                    // Leaves without changing the database when it is already current and no scrub
                    // was asked for. This return happens before the transaction, so the connection
                    // is left open here, unlike the paths that end in the finally block below.
                    if (currentVersion == CorrectVersion && !scrubSchema) { return false; }
                }

                // Both steps run before the update transaction is opened.
                VerifyScripts();
                CheckBackupAndRepair(currentVersion, issueWriter);

                // From here on, percentages map into render units 300..700 of 700, the upper four
                // sevenths of the bar.
                SetMeterSection(300, 700);

                // Options are applied here, before the transaction, and again after commit, so
                // values changed by scripts are set back.
                SetDatabaseOptions();

                // set the the compatibility level to the correct SQL Server value
                if (currentVersion == CorrectVersion) {
                    // A database already at CorrectVersion gets the level that matches its server:
                    // 150 on managed Azure, otherwise a level picked from the first four
                    // characters of ServerVersion.
                    if (ManagedAzureCheckerOnline.RunningInManagedAzure(CreateCommand())) { SetCompatibilityLevel(150); }
                    else {
                        var version = _connection.ServerVersion ?? String.Empty;

                        // Example: a ServerVersion of "14.00.1000" gives "14.0" and level 140. Any
                        // prefix not listed, or a string shorter than four characters, gives 100.
                        switch (version.Length >= 4 ? version.Substring(0, 4) : version) {
                            case "11.0":
                                // parse should be simple if the version is 11.0 then its SQL Server 2012
                                SetCompatibilityLevel(110);
                                break;
                            case "12.0":
                                // parse should be simple if the version is 12.0 then its SQL Sever 2014
                                SetCompatibilityLevel(120);
                                break;
                            case "13.0":
                                // parse should be simple if the version is 13.0 then its SQL Sever 2016
                                SetCompatibilityLevel(130);
                                break;
                            case "14.0":
                                // parse should be simple if the version is 14.0 then its SQL Sever 2017
                                SetCompatibilityLevel(140);
                                break;
                            case "15.0":
                                // parse should be simple if the version is 15.0 then its SQL Sever 2019
                                SetCompatibilityLevel(150);
                                break;
                            default:
                                // other is 2008 (100)
                                SetCompatibilityLevel(100);
                                break;
                        }
                    }
                } else {
                    // set compatibility level to 2008 during schema upgrade in the event the DB is created
                    // with a default of the version we are running
                    SetCompatibilityLevel(100);
                }

                // Get the "correct" schema/structure of the database.
                System.Data.DataSet correctSchemaInfo = ReadCorrectSchemaInfo();

                // Everything from here to the commit runs in one serializable transaction, so a
                // failure in any step undoes all the scripts, version records and rebuilt objects
                // made through it.
                using (SqlTransaction transaction = _connection.BeginTransaction(IsolationLevel.Serializable)) {
                    using (SqlCommand command = CreateCommand(_connection, transaction)) {
                        try {
                            // _transaction holds the open transaction only while the try block
                            // runs. The finally block clears it before committing or rolling back.
                            _transaction = transaction;
                            // Scripts on this shared command can run long, so the extended timeout
                            // applies.
                            command.CommandTimeout = Environment.ExtendedSqlCommandTimeoutSeconds;

                            /*
                             These are the default values that must be set to set things back after any set/updates are done inside
                             of the stored procedures and such.
                            */
                            command.CommandText = """
SET QUOTED_IDENTIFIER ON
SET ARITHABORT ON
SET NUMERIC_ROUNDABORT OFF
SET CONCAT_NULL_YIELDS_NULL ON
SET ANSI_NULLS ON
SET ANSI_PADDING ON
SET ANSI_WARNINGS ON
""";

                            command.ExecuteNonQuery();

                            // Get the current version number.
                            command.CommandText = "select property_value from dbo.Database_Property WITH (XLOCK) where property_name = 'TelveTro Practice Database Version'";
                            // Re-reads the version inside the transaction. The earlier read took
                            // no lock, while XLOCK holds an exclusive lock on the version row
                            // until the transaction ends, so a second updater issuing the same
                            // read waits.
                            currentVersion = (String)command.ExecuteScalar();

                            // Create tables that track database modifications.
                            command.CommandText = GetResourceString("Schema.CreateUpdateDataHistoryTable.sql");
                            // The history table must exist before any version is recorded or any
                            // branch history is queried.
                            command.ExecuteNonQuery();

                            // Read everything that needs to be updated.
                            var serviceActions = new UpdateActionCollection();
                            // Rollups are copied into a keyed collection so the chain can be
                            // followed by version.
                            foreach (IUpdateAction action in GetServicePackRollups()) {
                                serviceActions.Add(action);
                            }

                            // GetUpdateSequence walks the rollup chain from the current version
                            // without running anything. Only its last step is used here, to see
                            // where the chain ends.
                            var lastServicingStep = GetUpdateSequence(new Version(currentVersion), serviceActions).LastOrDefault();

                            // Rollups run only when their chain ends exactly at CorrectVersion. A
                            // chain that stops short is ignored, and the ordinary update actions
                            // handle the database. Support objects are not updated during rollups.
                            if (lastServicingStep != null && lastServicingStep.AfterVersion == new Version(CorrectVersion)) {
                                currentVersion = ExecuteUpdateActions(command, new Version(currentVersion), serviceActions, false).ToString();
                            }

                            // Will not recreate support objects if already at the version and not scrubbing.
                            if (currentVersion == CorrectVersion && !scrubSchema) {
                                // A database now at CorrectVersion with no scrub requested only
                                // gets its metadata refreshed. Returning true still passes through
                                // the finally block, which commits.
                                UpdateMetadata(command);
                                return true;
                            }

                            // Snapshot of the constraints, indexes, views, routines and objects
                            // taken before anything is dropped. It also feeds the step count.
                            var currentSchemaInfo = RefreshCurrentSchemaInfo();

                            UpdateActionCollection updateActions = [.. GetUpdateActions()];
                            // The step plan counts the update actions chained from the current
                            // version plus the schema work. IndicateProgress divides completed
                            // steps by this total.
                            _totalSteps = CountActiveActions(new Version(currentVersion), updateActions) + GetTotalSteps(currentSchemaInfo, correctSchemaInfo);

                            // Remove everything that could conflict with an update script.
                            DropAllCheckConstraints(currentSchemaInfo);
                            // These objects are dropped so the update scripts run against bare
                            // tables. They are rebuilt after the scripts, from Constraints.xml and
                            // from scripted objects.
                            DropAllFunctions(currentSchemaInfo);
                            DropAllProcedures(currentSchemaInfo);
                            DropAllViews(currentSchemaInfo);
                            DropAllTriggers(currentSchemaInfo);
                            DropAllForeignKeyConstraints(currentSchemaInfo);

                            // Reject databases that have been in a version that is no longer valid.
                            InvalidateStep(command, "3000.0.0.100");

                            // Update all databases starting with 3007 branch and update to the latest version in this series.
                            currentVersion = UpdateOlderVersions(command, currentVersion);

                            // update for 3005
                            currentVersion = UpdateSeries3005(command, currentVersion);

                            // Run updates until there are no more updates to run.
                            currentVersion = ExecuteUpdateActions(command, new Version(currentVersion), updateActions).ToString();

                            // Ensure that each branch was visited.
                            CheckBranchTransitions(command, currentVersion);

                            // Verify that the update actions were able to finish the job.
                            if (currentVersion != CorrectVersion) {
                                // Any version other than CorrectVersion after every update path
                                // means no action chained the rest of the way. Throwing makes the
                                // catch block set rollback.
                                String msg = StringFormatter.Format(
                                    "The database has not been updated.  Changes made to the database during the update have been undone because instead of being updated to version {1} it was updated to version {0}.",
                                    currentVersion,
                                    CorrectVersion
                                );

                                throw new ApplicationException(msg);
                            }

                            // Drop and rebuild everything else.
                            RemoveSupportObjects(command);
                            // Refreshed because the earlier snapshot still lists the objects
                            // dropped above. Any rows now present were created after that first
                            // drop pass, for example by service pack scripts.
                            currentSchemaInfo = RefreshCurrentSchemaInfo();

                            // Make sure there are no unexpected constraints, functions, stored procedures, views, or triggers left.
                            if (DropAllUniqueConstraints(true, currentSchemaInfo) > 0) {
                                // Each drop method runs again here as a check: a count above zero
                                // means a service pack created an object of that kind, and the
                                // throw rolls back the whole transaction. Unique constraints are
                                // dropped with silent set, so this pass does not advance the
                                // meter.
                                throw new InvalidOperationException("There were unique constraints included in a service pack.  Add to Constraints.xml instead.");
                            }

                            if (DropAllCheckConstraints(currentSchemaInfo) > 0) {
                                throw new InvalidOperationException("There were check constraints included in a service pack.  Add to Constraints.xml instead.");
                            }

                            if (DropAllFunctions(currentSchemaInfo) > 0) {
                                throw new InvalidOperationException("There were functions included in a service pack.  Add as scripts instead.");
                            }

                            if (DropAllProcedures(currentSchemaInfo) > 0) {
                                throw new InvalidOperationException("There were procedures included in a service pack.  Add as scripts instead.");
                            }

                            if (DropAllViews(currentSchemaInfo) > 0) {
                                throw new InvalidOperationException("There were views included in a service pack.  Add as scripts instead.");
                            }

                            if (DropAllTriggers(currentSchemaInfo) > 0) {
                                throw new InvalidOperationException("There were triggers included in a service pack.  Add as scripts instead.");
                            }

                            if (DropAllForeignKeyConstraints(currentSchemaInfo) > 0) {
                                throw new InvalidOperationException("There were Foreign Key Constraints included in a service pack.  Add to Constraints.xml instead.");
                            }

                            // Foreign keys are added after unique constraints and indexes, because
                            // SQL Server requires a unique key or index on the referenced columns.
                            // Triggers and check constraints come after the scripted objects, and
                            // metadata is updated last.
                            AddAllUniqueConstraints(correctSchemaInfo);
                            AddAllMissingIndexes(correctSchemaInfo, currentSchemaInfo);
                            PoplateTableInformation(command);
                            AddAllForeignKeyConstraints(correctSchemaInfo);
                            AddSimpleEnumViews(command);
                            AddComplexEnumViews(command);
                            AddAllScriptedObjects();
                            AddLastTableModificationTriggers(command);
                            AddHistoryTriggers(command);
                            AddAllCheckConstraints();
                            // Receives currentVersion, which equals CorrectVersion at this point.
                            AddWhiteSpaceCheckConstraints(command, currentVersion);
                            UpdateMetadata(command);

                            // Closing the writer ends issue collection, and the StringBuilder
                            // keeps its text.
                            issueWriter.Close();
                            if (issues.Length > 0) {
                                // Issues are stored only on a successful run, on the transaction's
                                // command, so they commit together with the update.
                                IndicateUpdateIssue(command, currentVersion, issues.ToString(), false);
                            }

                            return true;
                        } catch (DatabaseUpdateCanceledException ex) {
                            // Cancellation is logged as a warning and other failures as errors.
                            // Both rethrow after setting rollback.
                            rollback = true;
                            Environment.LogWarning(ex);
                            throw;
                        } catch (Exception ex) {
                            rollback = true;
                            Environment.LogError(ex);
                            throw;
                        } finally {
                            _transaction = null;
                            // Rollback undoes every change made within the transaction. On commit,
                            // the steps that follow run outside it.
                            if (rollback) { transaction.Rollback(); } else {
                                transaction.Commit();

                                // Always leave in a secure state after update
                                if (!Environment.ZenlelixVirtualOffice) { SetAutoClose(); }
                                // Options are reapplied after commit so that values changed by
                                // scripts are restored. Owner sync and statistics refresh follow.
                                SetDatabaseOptions();
                                SyncDatabaseOwner();
                                UpdateStatistics(_connection);
                            }

                            // The connection is closed on every path that enters the transaction,
                            // failures included, so callers must reopen it before further use.
                            _connection.Close();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Parses the embedded Constraints.xml into a DataSet, with ReadXml inferring tables and
        /// columns from the XML itself. The invariant locale keeps string comparisons in the
        /// DataSet independent of the machine culture.
        /// </summary>
        public static System.Data.DataSet ReadCorrectSchemaInfo() {
            // Get the "correct" schema/structure of the database.
            var correctSchemaInfo = new System.Data.DataSet {
                Locale = CultureInfo.InvariantCulture,
            };

            using (TextReader correctStructureReader = GetResourceReader("Schema.Constraints.xml")) {
                correctSchemaInfo.ReadXml(correctStructureReader, XmlReadMode.InferSchema);
            }

            return correctSchemaInfo;
        }

        /// <summary>
        /// Counts the actions chained from version without executing them.
        /// </summary>
        private static int CountActiveActions(Version version, KeyedCollection<Version, IUpdateAction> actions) {
            return GetUpdateSequence(version, actions).Count();
        }

        /// <summary>
        /// Follows the chain lazily: each action is looked up by the version reached so far, and
        /// its AfterVersion becomes the next key. The sequence is empty when no action is keyed by
        /// the starting version. Example: with keys 1.0→1.1 and 1.1→1.2, starting from 1.0 yields
        /// both actions, and starting from 1.1 yields only the second.
        /// </summary>
        private static IEnumerable<IUpdateAction> GetUpdateSequence(Version version, KeyedCollection<Version, IUpdateAction> actions) {
            while (actions.Contains(version)) {
                var action = actions[version];
                version = action.AfterVersion;
                yield return action;
            }
        }

        /// <summary>
        /// Applies actions in chain order until none is keyed by the current version, and returns
        /// the last recorded version. The next key is the string RecordVersionInDatabase returns,
        /// which it has already checked against AfterVersion. For rollups updateSupportObjects is
        /// false, so UpdateSupportObjects is skipped.
        /// </summary>
        private Version ExecuteUpdateActions(SqlCommand command, Version version, UpdateActionCollection actions, bool updateSupportObjects = true) {
            while (actions.Contains(version)) {
                IUpdateAction action = actions[version];
                Version next = action.AfterVersion;

                // Each action advances the meter by one step, matching the count taken by
                // CountActiveActions.
                IndicateProgress(true, StringFormatter.Format(OnlineStrings.DatabaseUpdater_UpdatingToVersionNumber(_languageProvider.Language), next.ToString()));

                if (updateSupportObjects) {
                    // Support objects are brought in line with the target version before the
                    // action's own script runs.
                    UpdateSupportObjects(command, next);
                }
                var updateStopwatch = Stopwatch.StartNew();
                action.Execute(command);
                // Recording after each action builds the per-step history that the branch checks
                // later query.
                version = new Version(RecordVersionInDatabase(command, next));
                updateStopwatch.Stop();
                // The elapsed time covers both the action's script and the version record.
                var updateTimeMessage = "Update from " + action.BeforeVersion + " to " + action.AfterVersion + " took " + updateStopwatch.ElapsedMilliseconds.ToString(CultureInfo.InvariantCulture) + " ms.";
                Environment.LogInfo(updateTimeMessage);
            }

            return version;
        }

        /// <summary>
        /// Only a database that has reached the next branch is checked. It must have a history row
        /// that steps from lastVersionOfLastBranch directly to firstVersionOfNextBranch.
        /// </summary>
        private static void CheckBranchTransition(SqlCommand command, String currentVersion, String lastVersionOfLastBranch, String firstVersionOfNextBranch) {
            if (new Version(currentVersion) >= new Version(firstVersionOfNextBranch)) {
                RequireStep(command, firstVersionOfNextBranch, lastVersionOfLastBranch);
            }
        }

        /// <summary>
        /// Same test as CheckBranchTransition, except that any one of several predecessor versions
        /// satisfies it. A null or empty list is rejected up front.
        /// </summary>
        private static void CheckBranchTransitionWithMultiplePaths(SqlCommand command, String currentVersion, ICollection<String> acceptableLastVersionsOfLastBranch, String firstVersionOfNextBranch) {
            if (acceptableLastVersionsOfLastBranch is null) {
                throw new ArgumentNullException(nameof(acceptableLastVersionsOfLastBranch));
            } else if (acceptableLastVersionsOfLastBranch.Count == 0) {
                throw new ArgumentException("At least one version must be specified.", nameof(acceptableLastVersionsOfLastBranch));
            }

            if (new Version(currentVersion) >= new Version(firstVersionOfNextBranch)) {
                bool match = true;
                var acceptableValueList = new StringBuilder();
                foreach (var version in acceptableLastVersionsOfLastBranch) {
                    // match stays true only while no listed predecessor has a history row. Once
                    // one is found, the && skips the remaining queries, but the loop still adds
                    // every version to the message.
                    match = match && !HasBeenInStep(command, firstVersionOfNextBranch, version);
                    if (acceptableValueList.Length > 0) { acceptableValueList.Append(", "); }
                    acceptableValueList.Append(version);
                }

                if (match) {
                    throw new InvalidDatabaseVersionException(
                        "The database is not in a valid state because it has not been in one of these versions: "
                        + acceptableValueList
                        + ".  Please use a backup of this database from a previous version as this database is no longer usable."
                    );
                }
            }
        }

        private static void RequireStep(SqlCommand command, String version, String previousVersion) {
            if (!HasBeenInStep(command, version, previousVersion)) {
                throw new InvalidDatabaseVersionException(
                    StringFormatter.Format("The database is not in a valid state because it has been in version {0} without being in version {1}.", version, previousVersion)
                );
            }
        }

        /// <summary>
        /// Looks for a history row that records a move from previousVersion to version. coalesce
        /// turns the empty subquery into 0, so the scalar is always 1 or 0.
        /// </summary>
        internal static bool HasBeenInStep(SqlCommand command, String version, String previousVersion) {
            try {
                command.CommandText = "select coalesce((select 1 where exists (select * from dbo.Update_Data_Version_History where version = @version and previous_version = @previous_version)), 0)";
                command.Parameters.Add("@version", SqlDbType.VarChar, 19).Value = version;
                command.Parameters.Add("@previous_version", SqlDbType.VarChar, 19).Value = previousVersion;
                int results = Convert.ToInt32(command.ExecuteScalar(), CultureInfo.InvariantCulture);
                return results.Equals(1);
            } finally {
                // Parameters are cleared on every exit because callers reuse the same command for
                // their next statement.
                command.Parameters.Clear();
            }
        }

        /// <summary>
        /// Like HasBeenInStep, but matches any history row for version, whatever the previous
        /// version was.
        /// </summary>
        private static bool HasBeenInVersion(SqlCommand command, String version) {
            try {
                // Clearing first removes parameters left from the caller's last use of the
                // command, so @version is not added twice.
                command.Parameters.Clear();
                command.CommandText = "select coalesce((select 1 where exists (select * from dbo.Update_Data_Version_History where version = @version)), 0)";
                command.Parameters.Add("@version", SqlDbType.VarChar, 19).Value = version;
                int results = Convert.ToInt32(command.ExecuteScalar(), CultureInfo.InvariantCulture);
                return results.Equals(1);
            } finally {
                command.Parameters.Clear();
            }
        }

        /// <summary>
        /// Throws when the history shows the database was ever in version, however it got there.
        /// </summary>
        private static void InvalidateStep(SqlCommand command, String version) {
            if (HasBeenInVersion(command, version)) {
                throw new InvalidDatabaseVersionException(
                    StringFormatter.Format("The database is not in a valid state because it has been in version {0} and version {0} is now invalid.  Please use a backup of this database from a previous version as this database is no longer usable.", version)
                );
            }
        }

        /// <summary>
        /// Doubles closing brackets so a name can sit inside [ ]. For example, a]b becomes a]]b and
        /// is written as [a]]b]. Opening brackets need no escape.
        /// </summary>
        private static String EscapeIdentifier(object name) {
            return Convert.ToString(name, CultureInfo.InvariantCulture).Replace("]", "]]");
        }

        /// <summary>
        /// Restores AUTO_CLOSE from a value saved in dbo.Database_Property, then deletes that row
        /// so the restore happens once. Only the literal ON or OFF is applied; any other value, or
        /// a missing row, leaves both the database and the row unchanged.
        /// </summary>
        private void SetAutoClose() {
            using (SqlCommand command = CreateCommand()) {
                command.CommandType = CommandType.Text;
                command.CommandText = "select property_value from dbo.Database_Property where property_name = 'Set AUTO_CLOSE'";
                String initialState = command.ExecuteScalar() as String;

                if (initialState == "ON" || initialState == "OFF") {
                    // Get the database name
                    command.CommandText = "SELECT DB_NAME()";
                    // The database name comes from the server session and is escaped before being
                    // placed inside brackets in the ALTER.
                    String databaseName = command.ExecuteScalar() as String;

                    // Set the property to the same value as it was before.
                    command.CommandText = StringFormatter.Format("ALTER DATABASE [{0}] SET AUTO_CLOSE {1}", EscapeIdentifier(databaseName), initialState);
                    command.ExecuteNonQuery();

                    command.CommandText = "delete dbo.Database_Property where property_name = 'Set AUTO_CLOSE'";
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Checks for managed Azure on its own command, then applies the option set.
        /// </summary>
        private void SetDatabaseOptions() {
            using (SqlCommand command = CreateCommand()) {
                SetDatabaseOptions(ManagedAzureCheckerOnline.RunningInManagedAzure(command));
            }
        }

        /// <summary>
        /// Builds one batch of two ALTER DATABASE statements for the connection's database name.
        /// </summary>
        private void SetDatabaseOptions(bool runningInManagedAzure)
        {
            SqlConnection conn = _connection;
            String databaseName = conn.Database;
            using (SqlCommand command = CreateCommand()) {
                String format =
                    "ALTER DATABASE  [{0}]\r\n"
                    + "      SET\r\n"
                    + "\t  ANSI_NULL_DEFAULT        OFF\r\n"
                    + "\t, ANSI_NULLS               ON\r\n"
                    + "\t, ANSI_PADDING             ON\r\n"
                    + "\t, ANSI_WARNINGS            ON\r\n"
                    + "\t, ARITHABORT               ON\r\n"
                    + "\t, AUTO_CREATE_STATISTICS   ON\r\n"
                    + "\t, AUTO_UPDATE_STATISTICS   ON\r\n"
                    + "\t, CONCAT_NULL_YIELDS_NULL  ON\r\n"
                    + "\t, NUMERIC_ROUNDABORT       OFF";
                // PAGE_VERIFY is added only when not running in managed Azure.
                if (!runningInManagedAzure) {
                    format += "\t, PAGE_VERIFY              CHECKSUM";
                }

                format += "\r\n"
                    + "\t, QUOTED_IDENTIFIER        ON\r\n"
                    + "\t, READ_COMMITTED_SNAPSHOT  OFF\r\n"
                    + "\t, RECURSIVE_TRIGGERS       OFF;\r\n"
                    + "\r\n"
                    + "-- This change must be made separately\r\n"
                    + "-- from READ_COMMITTED_SNAPSHOT:\r\n"
                    + "ALTER DATABASE\r\n"
                    + "    [{0}]\r\n"
                    + " SET\r\n"
                    + "     ALLOW_SNAPSHOT_ISOLATION ON";
                command.CommandType = CommandType.Text;
                // {0} appears twice in the format, once for each ALTER, and both get the same
                // escaped name.
                command.CommandText = StringFormatter.Format(format, EscapeIdentifier(databaseName));
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Calls sp_dbcmptlevel with the connection's database name and the level, for example 140
        /// for a server reporting 14.0.
        /// </summary>
        private void SetCompatibilityLevel(byte level) {
            using (SqlCommand command = CreateCommand()) {
                SqlParameter dbName = command.CreateParameter();
                dbName.ParameterName = "@dbname";
                dbName.DbType = DbType.String;
                dbName.Value = _connection.Database;
                command.Parameters.Add(dbName);
                SqlParameter newLevel = command.CreateParameter();
                newLevel.ParameterName = "@new_cmptlevel";
                newLevel.DbType = DbType.Byte;
                newLevel.Value = level;
                command.Parameters.Add(newLevel);
                command.CommandText = "dbo.sp_dbcmptlevel";
                command.CommandType = CommandType.StoredProcedure;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Makes the login that owns the dbo user's SID the database owner. The ALTER AUTHORIZATION
        /// text is built on the server, with QUOTENAME around both names, and run with EXEC.
        /// </summary>
        private void SyncDatabaseOwner() {
            using (SqlCommand command = CreateCommand()) {
                command.CommandText = "DECLARE @sql nvarchar(4000);\r\nSELECT \r\n\t@sql = N'ALTER AUTHORIZATION ON DATABASE::' + QUOTENAME(DB_NAME()) + N' TO ' + QUOTENAME(SUSER_SNAME(sid)) + N';'\r\nFROM\r\n\tsys.database_principals \r\nWHERE\r\n\tname = N'dbo';\r\n\r\nEXEC (@sql);";
                command.CommandType = CommandType.Text;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// This runs scripts and possibly updates the version and the update history but calls <see cref="IndicateProgress(Boolean,String)"/> without advancing the meter and bypasses all
        /// extra features like support for foreign keys and constrains and more.
        /// </summary>
        private String SimpleUpdate(SqlCommand command, String path, String endVersion) {
            // The stopwatch starts first, so the logged time covers the whole step, including the
            // version record.
            var updateStopwatch = Stopwatch.StartNew();
            var newVersion = new Version(endVersion);
            if (newVersion is null) {
                throw new ArgumentOutOfRangeException(nameof(endVersion));
            }

            // Progress is reported without advancing _step, so the meter does not move for this
            // step.
            IndicateProgress(false, StringFormatter.Format(OnlineStrings.DatabaseUpdater_UpdatingToVersionNumber(_languageProvider.Language), endVersion));

            // A null path records the version without running a script.
            if (path is not null) {
                ExecuteBatch(command, path);
            }

            String version = RecordVersionInDatabase(command, newVersion);
            var updateTimeMessage = "Update to version " + endVersion + " took " + updateStopwatch.ElapsedMilliseconds + " ms.";
            Environment.LogInfo(updateTimeMessage);
            return version;
        }

        /// <summary>
        /// Writes the version through the resource script, which must return the version it
        /// recorded; any other result throws and stops the update. Example: 3013.0.254 uses V1,
        /// while 3013.0.255 and later use V2.
        /// </summary>
        private String RecordVersionInDatabase(SqlCommand command, Version version) {
            String versionString = version.ToString();
            command.CommandType = CommandType.Text;
            command.CommandText = version < new Version("3013.0.255") ? VersionUpdateCommandTextV1 : VersionUpdateCommandTextV2;
            command.Parameters.Clear();
            // The version string, staff key, user name, machine name, Windows user and application
            // names are passed to the version script.
            command.Parameters.Add("@version", SqlDbType.NVarChar, 19).Value = versionString;
            command.Parameters.Add("@update__staff_KEY", SqlDbType.Int).Value = _staffKey;
            command.Parameters.Add("@user_name", SqlDbType.NVarChar, 11).Value = _userName;
            command.Parameters.Add("@host_name", SqlDbType.NVarChar, 50).Value = System.Environment.MachineName;
            command.Parameters.Add("@client_application_name", SqlDbType.NVarChar, 200).Value = Environment.ProductName;
            command.Parameters.Add("@server_application_name", SqlDbType.NVarChar, 200).Value = GetType().Assembly.FullName;
            command.Parameters.Add("@windows_user_name", SqlDbType.NVarChar, 50).Value = System.Environment.UserName;
            try {
                var result = (String)command.ExecuteScalar();

                if (result != versionString) {
                    throw new InvalidOperationException("Failed to update version number.");
                }

                return result;
            } finally {
                command.Parameters.Clear();
            }
        }

        /// <summary>
        /// Reads the live schema into one DataSet, one table per query, using a single command
        /// whose text is swapped between fills. Table names come from the same constants the drop
        /// methods read.
        /// </summary>
        private System.Data.DataSet RefreshCurrentSchemaInfo() {
            var currentSchemaInfo = new System.Data.DataSet { Locale = CultureInfo.InvariantCulture };

            using (SqlCommand command = CreateCommand()) {
                // Get the current schema/structure of the database.
                command.CommandTimeout = Environment.SqlCommandTimeoutSeconds;

                command.CommandText = GetResourceString("Schema.ListCheckConstraints.sql");
                command.CommandType = CommandType.Text;
                using (var adapter = new SqlDataAdapter(command)) {
                    adapter.Fill(currentSchemaInfo, CheckConstraintTableName);
                }

                command.CommandText = GetResourceString("Schema.ListForeignKeyConstraints.sql");
                command.CommandType = CommandType.Text;
                using (var adapter = new SqlDataAdapter(command)) {
                    adapter.Fill(currentSchemaInfo, ForeignKeyConstraintTableName);
                }

                RefreshCurrentSchemaInfoForIndexes(command, currentSchemaInfo);

                command.CommandText = GetResourceString("Schema.ListViews.sql");
                command.CommandType = CommandType.Text;
                using (var adapter = new SqlDataAdapter(command)) {
                    adapter.Fill(currentSchemaInfo, ViewTableName);
                }

                command.CommandText = GetResourceString("Schema.ListRoutines.sql");
                command.CommandType = CommandType.Text;
                using (var adapter = new SqlDataAdapter(command)) {
                    adapter.Fill(currentSchemaInfo, RoutineTableName);
                }

                command.CommandText = GetResourceString("Schema.ListUniqueConstraints.sql");
                command.CommandType = CommandType.Text;
                using (var adapter = new SqlDataAdapter(command)) {
                    adapter.Fill(currentSchemaInfo, UniqueConstraintTableName);
                }

                // sp_help with no arguments lists database objects. DropAllTriggers reads its
                // name, owner and object type columns from this table.
                command.CommandText = "execute sp_help";
                using (var adapter = new SqlDataAdapter(command)) {
                    adapter.Fill(currentSchemaInfo, ObjectTableName);
                }
            }

            return currentSchemaInfo;
        }

        /// <summary>
        /// Fills the index table through the given command and leaves the command's text set to the
        /// index query.
        /// </summary>
        private static void RefreshCurrentSchemaInfoForIndexes(SqlCommand command, System.Data.DataSet currentSchemaInfo) {
            command.CommandText = GetResourceString("Schema.ListIndexes.sql");
            command.CommandType = CommandType.Text;
            using (var adapter = new SqlDataAdapter(command)) {
                adapter.Fill(currentSchemaInfo, IndexTableName);
            }
        }

        /// <summary>
        /// Drops each foreign key listed in the snapshot, advancing the meter once per row, and
        /// returns how many were dropped. The snapshot is not re-read, so every listed constraint
        /// must still exist.
        /// </summary>
        private int DropAllForeignKeyConstraints(System.Data.DataSet currentSchemaInfo) {
            int total = 0;
            using (SqlCommand command = CreateCommand()) {
                command.CommandTimeout = Environment.SqlCommandTimeoutSeconds;
                command.CommandType = CommandType.Text;
                foreach (System.Data.DataRow row in currentSchemaInfo.Tables[ForeignKeyConstraintTableName].Rows) {
                    IndicateProgress(true, String.Empty);
                    command.CommandText = String.Format(CultureInfo.InvariantCulture, "alter table [{0}].[{1}] drop constraint [{2}]",
                    EscapeIdentifier(row["CONSTRAINT_SCHEMA"]), EscapeIdentifier(row["CONSTRAINT_TABLE_NAME"]), EscapeIdentifier(row["CONSTRAINT_NAME"]));
                    command.ExecuteNonQuery();
                    checked {
                        ++total;
                    }
                }
            }

            return total;
        }

        /// <summary>
        /// Scans the sp_help object list and drops only rows whose type equals trigger under
        /// ordinal, case-sensitive comparison. Unlike the other drop methods, it reports no
        /// progress.
        /// </summary>
        private int DropAllTriggers(System.Data.DataSet currentSchemaInfo) {
            int total = 0;
            using (SqlCommand command = CreateCommand()) {
                command.CommandTimeout = Environment.SqlCommandTimeoutSeconds;
                command.CommandType = CommandType.Text;
                foreach (System.Data.DataRow row in currentSchemaInfo.Tables[ObjectTableName].Rows) {
                    if (row.Field<string>("Object_Type").Equals("trigger", StringComparison.Ordinal)) {
                        command.CommandText = String.Format(CultureInfo.InvariantCulture, "drop trigger [{0}].[{1}]", EscapeIdentifier(row["Owner"]), EscapeIdentifier(row["Name"]));
                        command.ExecuteNonQuery();
                        checked {
                            ++total;
                        }
                    }
                }
            }

            return total;
        }

        /// <summary>
        /// With silent set to true, rows are dropped without advancing the meter, but progress is
        /// still reported and cancellation still checked for each row.
        /// </summary>
        private int DropAllUniqueConstraints(Boolean silent, System.Data.DataSet currentSchemaInfo) {
            int total = 0;
            using (SqlCommand command = CreateCommand()) {
                command.CommandTimeout = Environment.SqlCommandTimeoutSeconds;
                command.CommandType = CommandType.Text;
                foreach (System.Data.DataRow row in currentSchemaInfo.Tables[UniqueConstraintTableName].Rows) {
                    IndicateProgress(!silent, String.Empty);
                    command.CommandText = String.Format(CultureInfo.InvariantCulture, "alter table [{0}].[{1}] drop constraint [{2}]", EscapeIdentifier(row["CONSTRAINT_SCHEMA"]), EscapeIdentifier(row["TABLE_NAME"]), EscapeIdentifier(row["CONSTRAINT_NAME"]));
                    command.ExecuteNonQuery();
                    checked {
                        ++total;
                    }
                }
            }

            return total;
        }

        /// <summary>
        /// Drops every view in the snapshot, one step per row, and returns the count that Update
        /// uses to detect views added by service packs.
        /// </summary>
        private int DropAllViews(System.Data.DataSet currentSchemaInfo) {
            int total = 0;
            using (SqlCommand command = CreateCommand()) {
                command.CommandTimeout = Environment.SqlCommandTimeoutSeconds;
                command.CommandType = CommandType.Text;
                foreach (System.Data.DataRow row in currentSchemaInfo.Tables[ViewTableName].Rows) {
                    IndicateProgress(true, String.Empty);
                    command.CommandText = String.Format(CultureInfo.InvariantCulture, "drop view [{0}].[{1}]", EscapeIdentifier(row["TABLE_SCHEMA"]), EscapeIdentifier(row["TABLE_NAME"]));
                    command.ExecuteNonQuery();
                    checked {
                        ++total;
                    }
                }
            }

            return total;
        }
    }
}
