using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using TelveTro.Common.Log;

namespace TelveTro.Common.SchemaUpdateTools
{
    /// <summary>
    /// Executes database schema updates across versioned schema branches.
    /// </summary>
    public class DatabaseSchemaUpdater
    {

        #region Configuration

        /// <summary>
        /// Returns the final version of the schema.
        /// </summary>
        public Version CorrectVersion
        {
            get { return _correctVersion; }
        }

        private readonly DatabaseSchemaBranch[] _schemaBranches;

        private readonly Version _correctVersion;

        #endregion Configuration

        #region Cancelation

        /// <summary>
        /// When set to true, the update should be aborted at the next
        /// available opportunity.
        /// </summary>
        public bool CancelRequested { get; set; }

        #endregion Cancelation Interface

        #region Creation from scratch

        /// <summary>
        /// Creates an empty database that can be updated normally.
        /// </summary>
        /// <param name="command">Command object that can be used for communication
        /// with the database.</param>
        /// <param name="catalogName"></param>
        /// <remarks>Typically, the database will not even exist before this call.
        /// After this call, the database should contain no tables, but
        /// should be read/writable and usable for all other purposes.</remarks>
        [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
        public virtual void CreateEmptyDatabase(DbCommand command, string catalogName)
        {
            if (command == null)
                throw new ArgumentNullException("command");

            command.CommandType = CommandType.Text;
            command.CommandText = string.Format(CultureInfo.InvariantCulture, "CREATE DATABASE [{0}];", QuoteIdentifier(catalogName));
            command.ExecuteNonQuery();

            command.CommandText = string.Format(CultureInfo.InvariantCulture, "USE [{0}];", QuoteIdentifier(catalogName));
            command.ExecuteNonQuery();
            command.Connection.ChangeDatabase(catalogName);
        }

        /// <summary>
        /// Adds private schema to support version management.
        /// </summary>
        /// <param name="command">Input.  Command and connection objects.
        /// Transaction context.  Parameters.</param>
        public virtual void AddVersionSchema(DbCommand command)
        {
            if (command == null)
                throw new ArgumentNullException("command");

            using (DbTransaction transaction = command.Connection.BeginTransaction())
            {
                command.Transaction = transaction;
                try
                {
                    SchemaTools.ExecutePrivateScript(command, "SQL.CreateVersionSchema.sql");
                    transaction.Commit();
                }
                finally
                {
                    command.Transaction = null;
                }
            }
        }

        #endregion Creation from scratch

        #region Version query management

        /// <summary>
        /// Identifies the last step of the branch that was completed to transform the
        /// schema to its present form.
        /// </summary>
        /// <param name="command">Command and connection inputs.</param>
        /// <returns>Version of schema, including branch step.</returns>
        /// <seealso cref="DatabaseSchemaBranch.ToBranchVersion(Version)"/>
        /// <seealso cref="DatabaseSchemaBranch.ToBranchStep(Version)"/>
        protected virtual Version GetDatabaseVersion(DbCommand command)
        {
            if (command == null)
                throw new ArgumentNullException("command");

            ResetCommandObject(command);
            // Note that ORDER BY is descending, so TOP 1 returns the highest recorded branch_version
            // and step. It returns null when the table holds no rows.
            command.CommandText = @"SELECT TOP 1 branch_version + '.' + CAST(branch_step AS varchar) FROM dbo.[COMMON_Schema_Update_Steps] ORDER BY branch_version DESC, branch_step DESC";
            string strVersion = command.ExecuteScalar() as string;
            return strVersion != null ? new Version(strVersion) : null;
        }



        /// <summary>
        /// Identifies the last branch steps that were completed in all branches.
        /// </summary>
        /// <param name="command">Command and connection inputs.</param>
        /// <seealso cref="GetDatabaseVersion"/>
        [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
        protected virtual IList<Version> GetDatabaseBranchVersions(DbCommand command)
        {
            if (command == null)
                throw new ArgumentNullException("command");

            ResetCommandObject(command);
            command.CommandText = SchemaTools.LoadResourceString("SQL.GetSchemaBranchVersions.sql");

            List<Version> result = new List<Version>();
            using (DbDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    Version fullVersion = new Version(reader.GetString(0));
                    int branchIndex = FindSchemaBranchIndex(fullVersion);
                    // A version is rejected when no configured branch matches it, or when the
                    // matched branch's version differs from the row's branch part; either case
                    // means the history was written by an unknown configuration.
                    if (branchIndex == -1 || _schemaBranches[branchIndex].BranchVersion != DatabaseSchemaBranch.ToBranchVersion(fullVersion))
                    {
                        const string format = "The database was at version {0}, which belongs to an unknown schema branch.";
                        throw new InvalidDatabaseVersionException(string.Format(Formatter.CurrentCulture, format, fullVersion));
                    }
                    result.Add(fullVersion);
                }
            }
            return result;
        }

        /// <summary>
        /// Records the fact that the database schema is being updated, so
        /// that programs which access the database can be informed and handle
        /// schema transitions appropriately.
        /// </summary>
        /// <param name='command' href="#DbCommand">&nbsp;</param>
        /// <param name='applicationName' href="#string">&nbsp;</param>
        /// <param name='fromVersion' href="#Version">&nbsp;</param>
        /// <remarks>
        ///   <para>While the schema is being updated, certain accesses to
        /// the database may fail with unanticipated errors.  If programs which
        /// access the database gracefully deal with this situation, they do
        /// better work how.</para>
        /// </remarks>
        /// <seealso cref="GetDatabaseVersion"/>
        protected virtual void RecordUpdate(DbCommand command, string applicationName, Version fromVersion)
        {
            if (command == null)
                throw new ArgumentNullException("command");
            if (applicationName == null)
                throw new ArgumentNullException("applicationName");
            if (fromVersion == null)
                throw new ArgumentNullException("fromVersion");

            GetSqlTextFromResource("SQL.AddSchemaUpdate.sql", command);

            AddParameter(command, "@application_name", DbType.String, 200).Value = applicationName;
            AddParameter(command, "@computer_name", DbType.String, 50).Value = Environment.MachineName;
            AddParameter(command, "@computer_user_name", DbType.String, 50).Value = Environment.UserName;
            AssemblyName udAsmName = SchemaTools.ThisAssembly.GetName();
            AddParameter(command, "@assembly_name", DbType.String, 50).Value = udAsmName.Name;
            AddParameter(command, "@assembly_version", DbType.String, 19).Value = udAsmName.Version.ToString();
            AddParameter(command, "@starting_version", DbType.String, 19).Value = fromVersion.ToString();
            // The returned timestamp is the key of this update's history row; RecordUpdateStep
            // reuses it, so this must run before any step is recorded.
            _updateKey = (DateTime)command.ExecuteScalar();
        }

        /// <summary>
        /// Record a successful update step using the update key recorded in
        /// the database.
        /// </summary>
        /// <param name='command' href="#DbCommand">&nbsp;</param>
        /// <param name='toVersion' href="#Version">&nbsp;</param>
        /// <remarks>
        ///   <para>While the schema is being updated, certain accesses to
        /// the database may fail with unanticipated errors.  If programs which
        /// access the database gracefully deal with this situation, they do
        /// better work how.</para>
        /// </remarks>
        /// <seealso cref="GetDatabaseVersion"/>
        protected internal virtual void RecordUpdateStep(DbCommand command, Version toVersion)
        {
            if (command == null)
                throw new ArgumentNullException("command");

            // Throws unless toVersion belongs to a configured branch and is a valid step within
            // it, so no history row is written for an unknown version.
            RequireValidSchemaVersion(toVersion, "to");
            Version branchVersion = DatabaseSchemaBranch.ToBranchVersion(toVersion);

            ResetCommandObject(command);
            command.CommandType = CommandType.Text;
            command.CommandText = "INSERT dbo.[COMMON_Schema_Update_Steps] (update_time, branch_version, branch_step) VALUES(@update_time, @branch_version, @branch_step)";
            AddParameter(command, "@update_time", DbType.DateTime).Value = _updateKey;
            AddParameter(command, "@branch_version", DbType.String, 19).Value = branchVersion.ToString();
            AddParameter(command, "@branch_step", DbType.Int32).Value = DatabaseSchemaBranch.ToBranchStep(toVersion);

            try
            {
                command.ExecuteNonQuery();
            }
            catch (DbException e)
            {
                const string messageFormat = "Database schema update failed to write marker for version {0}:\r\n{1}";
                // The command text is included in the message so the failing insert can be seen;
                // the original database error is kept as the inner exception.
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, messageFormat, toVersion, command.CommandText), e);
            }
        }

        /// <summary>
        /// Determine whether the database was at a particular version in the past.
        /// </summary>
        /// <param name="command" href="#DbCommand">&nbsp;</param>
        /// <param name="version" href="#Version">&nbsp;</param>
        /// <returns href="#bool">&nbsp;</returns>
        protected internal virtual bool WasAtVersion(DbCommand command, Version version)
        {
            if (command == null)
                throw new ArgumentNullException("command");
            if (version == null)
                throw new ArgumentNullException("version");

            ResetCommandObject(command);
            Version branchVersion = DatabaseSchemaBranch.ToBranchVersion(version);
            command.CommandType = CommandType.Text;
            command.CommandText =
                "SELECT CASE " +
                    "WHEN (EXISTS (SELECT 1 " +
                        "FROM dbo.[COMMON_Schema_Update_Steps] " +
                        "WHERE branch_version = @branch_version AND branch_step = @branch_step)) " +
                        "THEN 1 " +
                    "ELSE 0 END";
            AddParameter(command, "@branch_version", DbType.String, 19).Value = branchVersion.ToString();
            AddParameter(command, "@branch_step", DbType.Int32).Value = DatabaseSchemaBranch.ToBranchStep(version);
            // The CASE expression always yields an int 0 or 1, so the cast cannot meet DBNull.
            return (int)command.ExecuteScalar() == 1;
        }

        #endregion Version query management

        #region Automatic update

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseSchemaUpdater"/> class.
        /// </summary>
        /// <param name="schemaBranch">The schema branches.</param>
        protected DatabaseSchemaUpdater(CultureInfo language,
            params DatabaseSchemaBranch[] schemaBranch)
        {
            if (schemaBranch == null || schemaBranch.Length == 0)
                throw new ArgumentException("No branch updates provided.", "schemaBranch");
            _language = language;

            // The caller's array is cloned before sorting so its order is left untouched, then
            // sorted by BranchVersion so index order is branch order; FindSchemaBranchIndex, the
            // nFirstBranch loop in MaybeUpdate and _correctVersion all rely on this ascending
            // order.
            _schemaBranches = (DatabaseSchemaBranch[])schemaBranch.Clone();
            Array.Sort(_schemaBranches, delegate (DatabaseSchemaBranch a, DatabaseSchemaBranch b)
            { return a.BranchVersion.CompareTo(b.BranchVersion); });
            foreach (DatabaseSchemaBranch branch in _schemaBranches)
            {
                // Each branch can belong to one updater only, since it keeps a back reference used
                // for version checks; passing the same branch object to a second updater fails
                // this assertion.
                System.Diagnostics.Trace.Assert(branch._updater == null);
                branch._updater = this;
            }

            // After sorting, the last branch is the highest, so its CorrectVersion becomes the
            // overall final version.
            _correctVersion = _schemaBranches[_schemaBranches.Length - 1].CorrectVersion;
        }

        /// <summary>
        /// Allows the update to inform the user of its progress.
        /// </summary>
        /// <param name="stepsCompleted">&nbsp;</param>
        /// <param name="stepsTotal">&nbsp;</param>
        /// <param name="message">&nbsp;</param>
        protected virtual void OnProgressChanged(int stepsCompleted, int stepsTotal, string message)
        { }

        /// <summary>
        /// Set SQL session options.
        /// </summary>
        /// <param name="command" href="#DbCommand">&nbsp;</param>
        protected virtual void SetSessionOptions(DbCommand command)
        {
            if (command == null)
                throw new ArgumentNullException("command");

            command.CommandType = CommandType.Text;
            // PORTABILITY WARNING:
            //  The following SQL statements happen to be compatible across
            // different DBMSes; not all DBMSes require all the SETs, and
            // they may conflict or be unnecessary or not available.
            // The default behavior is to require these settings; if the
            // target DBMS does not define them or defines either incorrect
            // defaults or wants incompatible defaults, this should be
            // overridden.
            // MICROSOFT SQL SERVER SPECIFIC:
            //		On SQL Server ODBC connections, it is recommended that the
            //	first command executed be these SETs, as otherwise
            //	truncations can occur which will not be caught otherwise
            //	because ARITHABORT defaults to off.
            command.CommandText =
                "SET QUOTED_IDENTIFIER ON\r\n" +
                "SET ARITHABORT ON\r\n" +
                "SET NUMERIC_ROUNDABORT OFF\r\n" +
                "SET CONCAT_NULL_YIELDS_NULL ON\r\n" +
                "SET ANSI_NULLS ON\r\n" +
                "SET ANSI_PADDING ON\r\n" +
                "SET ANSI_WARNINGS ON\r\n";
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Return a list of schema updates that drops any schema that is not
        /// managed by step actions in the schema branch steps.
        /// </summary>
        protected virtual SchemaUpdateStepAction[] DropDeclarativeSchema()
        {
            return new SchemaUpdateStepAction[0];
        }

        /// <summary>
        /// Return a list of schema updates that add any schema that is not
        /// managed by step actions in the schema branch steps.
        /// </summary>
        protected virtual SchemaUpdateStepAction[] AddDeclarativeSchema()
        {
            return new SchemaUpdateStepAction[0];
        }

        /// <summary>
        /// Enter a state where only the current connection has access to the database, in which
        /// no destructive updates can occur (because there is no way for a concurrent transaction
        /// to conflict with the destructive update).
        /// </summary>
        /// <param name='command' href="#DbCommand">&nbsp;</param>
        [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
        protected virtual void SeizeDatabase(DbCommand command)
        {
            if (command == null)
                throw new ArgumentNullException("command");

            string databaseName = _connection.Database;

            command.CommandType = CommandType.Text;
            // WITH ROLLBACK IMMEDIATE rolls back other sessions' open transactions and disconnects
            // them, so this does not wait on their locks.
            command.CommandText = "ALTER DATABASE [" + QuoteIdentifier(databaseName) + "] SET SINGLE_USER WITH ROLLBACK IMMEDIATE;";
            // The timeout is doubled because forcing the other sessions out can take longer than
            // an ordinary command.
            command.CommandTimeout = 2 * command.CommandTimeout;
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Exit the state established by <see cref="SeizeDatabase"/>.
        /// </summary>
        /// <param name='command' href="#DbCommand">&nbsp;</param>
        [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
        protected virtual void ReleaseDatabase(DbCommand command)
        {
            if (command == null)
                throw new ArgumentNullException("command");
            string databaseName = _connection.Database;

            command.CommandType = CommandType.Text;
            command.CommandText = "ALTER DATABASE [" + QuoteIdentifier(databaseName) + "] SET MULTI_USER;";
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Return a list of schema update actions that check that the final
        /// schema is valid.
        /// </summary>
        protected virtual SchemaUpdateStepAction[] ValidateDatabaseSchema()
        {
            return new SchemaUpdateStepAction[]
            {
                new SchemaUpdateStepAction(CheckReservedNameUsage),
                new SchemaUpdateStepAction(CheckDefaultConstraintNames),
            };
        }

        /// <summary>
        /// Return a list of schema update action that are used to finalize a change
        /// to correct errors and otherwise cleanup a change.
        /// </summary>
        protected virtual IEnumerable<SchemaUpdateStepAction> HowToPerformPostProcessing()
        {
            return new SchemaUpdateStepAction[]
            {
                new SchemaUpdateStepAction(delegate(DbCommand cmd) {
                    IndicateProgress(SchemaUpdateToolsStrings.DatabaseSchemaUpdater_UpdatingUniqueIdentifierAllocations(_language));
                    /* Update unique identifier allocations. */
                    ResetCommandObject(cmd);
                    SchemaTools.ResetUniqueIdentifierCounters(cmd);
                }),
            };
        }

        private void CheckReservedNameUsage(DbCommand command)
        {
            IndicateProgress(SchemaUpdateToolsStrings.DatabaseSchemaUpdater_CheckingUsesOfReservedNames(_language));
            GetSqlTextFromResource("SQL.ReservedWordAndNameCheck.sql", command);
            // The catalog-wide name check is given three times the normal timeout.
            command.CommandTimeout = command.CommandTimeout * 3;
            using (DbDataReader reader = command.ExecuteReader())
            {
                if (reader.Read())
                {
                    StringBuilder message = new StringBuilder();
                    message.Append(@"Some objects in the database do not conform to naming conventions:");
                    do
                    {
                        message.AppendFormat(CultureInfo.CurrentCulture, "{0}Type of object: {1}, Table: [{2}], Offending name: [{3}]", Environment.NewLine, reader.GetString(0), reader.GetString(1), reader.GetString(2));
                    }
                    while (reader.Read());

                    throw new InvalidOperationException(message.ToString());
                }
            }
        }


        internal void RequireValidSchemaVersion(Version version, string paramName)
        {
            DatabaseSchemaBranch branch = FindSchemaBranch(version);
            if (branch == null)
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "Schema version {0} does not belong to a known branch.", version));
            branch.RequireValidSchemaVersionInThisBranch(version, paramName);
        }

        private void CheckDefaultConstraintNames(DbCommand command)
        {
            IndicateProgress(SchemaUpdateToolsStrings.DatabaseSchemaUpdater_CheckingDefaultConstraintNames(_language));
            GetSqlTextFromResource("SQL.DefaultConstraintNameCheck.sql", command);
            using (DbDataReader reader = command.ExecuteReader())
            {
                if (reader.Read())
                {
                    StringBuilder message = new StringBuilder();
                    message.Append(@"Some objects in the database do not meet naming conventions:");
                    do
                    {
                        message.AppendFormat(CultureInfo.InvariantCulture, "{0}{1}", Environment.NewLine, reader.GetString(0));
                    } while (reader.Read());
                    //Note: this cannot be automatically corrected because determination
                    //of the correct name for the constraint is profoundly DBMS specific
                    //and depends on whether the constrained columns have ever been updated
                    //or might rather reflect referenced columns which happen to be missing.
                    throw new InvalidOperationException(message.ToString());
                }
            }
        }

        #endregion Automatic update

        #region Support

        /// <summary>
        /// Initializes a parameter.
        /// </summary>
        /// <param name="command">Command to add the parameter to.</param>
        /// <param name="name">Name of the parameter.</param>
        /// <param name="type">Datatype of the parameter.</param>
        /// <returns>Newly created command object, which has already
        /// been attached to <paramref name="command"/>'s parameter collection.</returns>
        protected internal static DbParameter AddParameter(DbCommand command, string name, DbType type)
        {
            if (command == null)
                throw new ArgumentNullException("command");

            DbParameter parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.DbType = type;
            command.Parameters.Add(parameter);
            return parameter;
        }

        /// <summary>
        /// Initializes a sized parameter.
        /// </summary>
        /// <param name="command">Command to add the parameter to.</param>
        /// <param name="name">Name of the parameter.</param>
        /// <param name="type">Datatype of the parameter.</param>
        /// <param name="size">Size of the parameter.  (How to specify an unlimited
        /// length field of parameter is not specifiable via this interface.)</param>
        /// <returns>Newly created command object, which has already
        /// been attached to <paramref name="command"/>'s parameter collection.</returns>
        protected internal static DbParameter AddParameter(DbCommand command, string name, DbType type, int size)
        {
            if (command == null)
                throw new ArgumentNullException("command");

            DbParameter parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.DbType = type;
            parameter.Size = size;
            command.Parameters.Add(parameter);
            return parameter;
        }

        private static readonly string[] _setOptionList = new string[]
        { "ARITHABORT", "CONCAT_NULL_YIELDS_NULL", "QUOTED_IDENTIFIER", "ANSI_NULLS",
            "ANSI_PADDING", "ANSI_WARNINGS", "NUMERIC_ROUNDABORT" };

        /// <summary>
        /// Locates the schema branch which somehow conforms to or advances
        /// the given version.
        /// </summary>
        /// <param name="version">Version to be conformed.</param>
        /// <returns>Schema branch object if found; <b>null</b> if no such
        /// branch was available.</returns>
        internal DatabaseSchemaBranch FindSchemaBranch(Version version)
        {
            int branchIndex = FindSchemaBranchIndex(version);
            return (branchIndex != -1) ? _schemaBranches[branchIndex] : null;
        }

        private int FindSchemaBranchIndex(Version version)
        {
            if (version == null)
                return -1;

            Version branchVersion = DatabaseSchemaBranch.ToBranchVersion(version);
            // FindLastIndex returns the last of any branches with an equal BranchVersion; -1 when
            // none match.
            return Array.FindLastIndex(_schemaBranches, delegate(DatabaseSchemaBranch branch)
            { return branch.BranchVersion == branchVersion; });
        }

        private static string QuoteIdentifier(string name)
        {
            // Doubling ']' lets the name sit inside [ ] brackets; null becomes an empty
            // identifier.
            return (name ?? string.Empty).Replace("]", "]]");
        }

        #endregion Support

        #region Single fire support

        /// <summary>
        /// Update the database's schema to the most recent configured version,
        /// if possible.
        /// </summary>
        /// <param name="command">Command, connection, transaction, to use in update.
        /// Must have no active transaction.</param>
        /// <param name="applicationName">Name of the application that's updating the
        /// database.</param>
        /// <param name="targets">Target schema version for each branch.</param>
        /// <exception cref="DatabaseUpdateCanceledException">This update was canceled.</exception>
        public bool MaybeUpdate(DbCommand command, string applicationName, params Version[] targets)
        {
            if (command == null)
                throw new ArgumentNullException("command");
            if (command.Transaction != null)
                throw new ArgumentException("Transaction must not be active; MaybeUpdate creates its own.", "command");

            // A cancel flag left from an earlier run is cleared so it does not abort this run
            // straight away.
            CancelRequested = false;
            if (command == null)
                throw new ArgumentNullException("command");
            if (applicationName == null)
                throw new ArgumentNullException("applicationName");
            IEnumerable<Version> targetVersions = GetAllTargetVersions(targets);
            _connection = command.Connection;
            _commandTimeout = command.CommandTimeout;
            // The check above guarantees this is null, so the session options, branch checks and
            // first version reads run without a transaction.
            _transaction = command.Transaction;

            ResetCommandObject(command);
            SetSessionOptions(command);
            foreach (DatabaseSchemaBranch branch in _schemaBranches)
                branch.RequireBranchValidity(command);

            // First view is fast, no exclusive access.
            IList<Version> proposedVersions = GetDatabaseBranchVersions(command);
            if (IsUpToDate(proposedVersions, targetVersions))
            {
                return false;
            }

            ResetCommandObject(command);
            // Exclusive access is taken only after the cheap check says work is needed; from here
            // on, the finally block must always restore MULTI_USER.
            SeizeDatabase(command);

            try
            {
                ResetCommandObject(command);
                // The versions are read again under exclusive access, because another process may
                // have finished the update between the first check and the seizure; in that case
                // this call returns false without changing anything.
                proposedVersions = GetDatabaseBranchVersions(command);
                if (IsUpToDate(proposedVersions, targetVersions))
                {
                    return false;
                }

                List<SchemaUpdateStepAction> steps = new List<SchemaUpdateStepAction>();

                steps.AddRange(DropDeclarativeSchema());
                // Planning starts at the branch of the highest recorded version, since
                // proposedVersions follows branch order; earlier branches are taken as complete.
                // An empty history or an unknown branch (-1) falls back to the first branch.
                int nFirstBranch = 0;
                {
                    if (proposedVersions.Count > 0)
                        nFirstBranch = FindSchemaBranchIndex(proposedVersions[proposedVersions.Count - 1]);
                    if (nFirstBranch == -1)
                        nFirstBranch = 0;
                }
                // The starting version recorded in the history is taken before planning, so it is
                // the version read from the database, not an entry of the advanced list.
                Version proposedVersion = FindBranchVersion(_schemaBranches[nFirstBranch].BranchVersion, proposedVersions);
                for (int i = nFirstBranch; i < _schemaBranches.Length; ++i)
                {
                    DatabaseSchemaBranch branch = _schemaBranches[i];
                    // ProposeUpdate both appends step actions and advances proposedVersions to the
                    // versions those steps will reach, which is why the list is checked against
                    // the targets straight after this loop.
                    branch.ProposeUpdate(
                        proposedVersions,
                        steps,
                        FindBranchVersion(branch.BranchVersion, targetVersions));
                }

                // If planning could not reach every target, the update stops here before any
                // backup or change is made; the exception lists the requested targets.
                if (!IsUpToDate(proposedVersions, targetVersions))
                    throw new DatabaseUpdateCanceledException
                    {
                        Kind = DatabaseUpdateCanceledExceptionKind.PlanNotFound,
                        AdditionalErrorText = StringTools.ToSeparatedList(targetVersions, ", ")
                    };

                // RecordUpdate is inserted first because it sets _updateKey, which every later
                // RecordUpdateStep writes as update_time to tie its step rows to this update.
                steps.Insert(0,
                    delegate(DbCommand cmd) { RecordUpdate(cmd, applicationName, proposedVersion); });
                steps.AddRange(AddDeclarativeSchema());
                steps.AddRange(ValidateDatabaseSchema());
                // This final check rereads the recorded steps inside the transaction; if the
                // executed steps did not reach the targets, throwing here rolls back every change
                // made so far.
                steps.Add(
                    delegate(DbCommand cmd)
                    {
                        proposedVersions = GetDatabaseBranchVersions(cmd);
                        if (IsUpToDate(proposedVersions, targetVersions))
                            return;

                        throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "The database has not been updated.  Changes made to the database during the update have been undone because instead of being updated to versions {0} it was updated to version(s) ({1}).",
                            StringTools.ToSeparatedList(targetVersions, ", "),
                            StringTools.ToSeparatedList(proposedVersions, ", ")));
                    });
                steps.AddRange(HowToPerformPostProcessing());
                // The total is fixed before running so progress reports show step counts against
                // the full plan, including bookkeeping and validation actions.
                _totalSteps = steps.Count;
                _step = 0;

                ResetCommandObject(command);
                // The backup is taken outside the transaction and before any change, because SQL
                // Server does not allow BACKUP DATABASE inside a user transaction.
                CreateAutomaticBackup(command);

                // All steps share one serializable transaction: any exception, including a cancel
                // raised by IndicateProgress, disposes the transaction without Commit and undoes
                // the entire update.
                using (DbTransaction transaction = _connection.BeginTransaction(IsolationLevel.Serializable))
                {
                    // Storing the transaction lets ResetCommandObject attach it to the command
                    // before every step.
                    _transaction = transaction;
                    IndicateProgress("");
                    foreach (SchemaUpdateStepAction step in steps)
                    {
                        _step++;
                        ResetCommandObject(command);
                        step(command);
                    }
                    transaction.Commit();
                }
                return true;
            }
            catch (DatabaseUpdateCanceledException e)
            {
                Logger.Warning(e);
                throw;
            }
            catch (Exception e)
            {
                Logger.Error(e);
                throw;
            }
            finally
            {
                // The transaction is cleared before release so that ALTER DATABASE runs outside
                // any transaction, which SQL Server requires.
                _transaction = null;
                ResetCommandObject(command);
                ReleaseDatabase(command);
            }
        }

        private static bool IsUpToDate(IEnumerable<Version> versions, IEnumerable<Version> targetVersions)
        {
            foreach (Version targetVersion in targetVersions)
            {
                Version branchVersion = DatabaseSchemaBranch.ToBranchVersion(targetVersion);
                Version proposedVersion = FindBranchVersion(branchVersion, versions);
                // A branch already ahead of its target is an error rather than "up to date", so a
                // database is never silently left at a newer version than requested. A branch with
                // no history is compared by its bare branch version.
                if (proposedVersion > targetVersion)
                    throw new InvalidDatabaseVersionException(string.Format(CultureInfo.CurrentCulture, "Database schema branch {0} is at version {1}, which is greater than target version {2}.", branchVersion, proposedVersion, targetVersion));
                if (proposedVersion < targetVersion)
                    return false;
            }
            return true;
        }

        private IEnumerable<Version> GetAllTargetVersions(Version[] targets)
        {
            List<Version> completeTargets = new List<Version>(_schemaBranches.Length);

            foreach (DatabaseSchemaBranch branch in _schemaBranches)
            {
                DatabaseSchemaBranch capturedBranch = branch;
                // capturedBranch is a local copy so the delegate captures this iteration's branch.
                int targetIndex = Array.FindIndex(targets, delegate (Version v)
                { return DatabaseSchemaBranch.ToBranchVersion(v) == capturedBranch.BranchVersion; });
                // A branch with no explicit target is taken to its CorrectVersion. For example,
                // with branches 1.0 and 2.0 and targets {2.0.5}, the result is {1.0's
                // CorrectVersion, 2.0.5}.
                if (targetIndex == -1)
                    completeTargets.Add(branch.CorrectVersion);
                else
                {
                    Version version = targets[targetIndex];
                    branch.RequireValidSchemaVersionInThisBranch(version, string.Format(CultureInfo.InvariantCulture, "targets[{0}]", targetIndex));
                    completeTargets.Add(version);
                    // Matched entries in the caller's array are nulled, so any entry still
                    // non-null afterwards matched no branch or was a second target for the same
                    // branch.
                    targets[targetIndex] = null;
                }
            }
            string strUnmatched = null;
            foreach (Version version in targets)
            {
                if (version != null)
                {
                    if (strUnmatched == null)
                        strUnmatched = version.ToString();
                    else
                        strUnmatched += ", " + version;
                }
            }
            if (strUnmatched != null)
                throw new ArgumentException("Invalid or redundant branch target versions specified: " + strUnmatched, "targets");
            return completeTargets;
        }

        /// <summary>
        /// This clears parameters, text and timeout left by the previous statement and reattaches
        /// the current connection and transaction; nearly every statement is preceded by it, so
        /// timeouts multiplied for one command do not carry over.
        /// </summary>
        internal void ResetCommandObject(DbCommand command)
        {
            command.Parameters.Clear();
            command.CommandText = "";
            command.CommandType = CommandType.Text;
            command.CommandTimeout = _commandTimeout;
            command.Connection = _connection;
            command.Transaction = _transaction;
        }

        /// <summary>
        /// Create an automatic backup to protect against disasterous problems in
        /// a schema update.
        /// </summary>
        /// <param name="command" href="#DbCommand">&nbsp;</param>
        /// <remarks>
        ///   <para>The backup file is placed beside the database's primary data file.</para>
        /// </remarks>
        protected virtual void CreateAutomaticBackup(DbCommand command)
        {
            if (command == null)
                throw new ArgumentNullException("command");

            IndicateProgress(SchemaUpdateToolsStrings.DatabaseSchemaUpdater_CreatingAutomaticBackup(_language));

            command.CommandType = CommandType.Text;
            command.CommandText = "SELECT DB_NAME()";
            // The backup gets ten times the usual timeout because it copies the whole database.
            command.CommandTimeout = command.CommandTimeout * 10;
            string dbName = (string)command.ExecuteScalar();
            command.CommandText = "SELECT filename FROM master.dbo.sysdatabases WHERE name = DB_NAME()";
            string backupFileName = (string)command.ExecuteScalar();
            // The backup file is placed beside the primary data file, named after it with a fixed
            // suffix; Trim removes padding from the fixed-width column.
            backupFileName = backupFileName.Trim() + ".AutomaticUpdateBackup.bdf";
            command.CommandText = "BACKUP DATABASE @dbName TO DISK = @fileName;";
            AddParameter(command, "@dbName", DbType.String, 128).Value = dbName;
            AddParameter(command, "@fileName", DbType.String, 260).Value = backupFileName;
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Provide a progress indication of the update.
        /// </summary>
        /// <param name="message">Update message to display.  If null, a message
        /// indicating that the update is progressing normally will be used.</param>
        /// <remarks>Calling this method also selectively detects cancelled updates
        /// and throws an exception.  Thus it is important to ensure that all
        /// interlocking operations on the database are terminated prior to
        /// indicating progress, or there may be database inconsistancy because
        /// the cancelled operation was unable to complete cleanly.</remarks>
        protected internal void IndicateProgress(string message)
        {
            // The cancel check comes first, so every progress report is also the point where a
            // cancel request takes effect and throws.
            CheckForCancelRequest();

            // The total is never below the steps already taken and never zero, so a reporter
            // dividing by it never sees a zero or a ratio above one.
            int stepsTotal = Math.Max(Math.Max(_totalSteps, _step), 1);
            OnProgressChanged(_step, stepsTotal, string.IsNullOrEmpty(message) ? SchemaUpdateToolsStrings.DatabaseSchemaUpdater_Updating(_language) : message);
        }

        private void CheckForCancelRequest()
        {
            if (CancelRequested)
                throw new DatabaseUpdateCanceledException
                {
                    Kind = DatabaseUpdateCanceledExceptionKind.UpdateCanceled
                };
        }

        [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
        private static void GetSqlTextFromResource(string shortResourceName, IDbCommand command)
        {
            using (TextReader rdr = SchemaTools.CreateResourceStreamReader(SchemaTools.ThisAssembly, SchemaTools.ResourcePrefix + shortResourceName))
            {
                command.CommandText = rdr.ReadToEnd();
                command.CommandType = CommandType.Text;
            }
        }

        [SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "spaddextendedproperty")]
        protected virtual void ValidateScript(Assembly resourceAssembly, string resourceName)
        {
            using (TextReader reader = SchemaTools.CreateResourceStreamReader(resourceAssembly, resourceName))
            {
                /* Scan the file and check for restricted commands/phrases. */
                int line = 0;
                for (string strLine = reader.ReadLine(); strLine != null; strLine = reader.ReadLine())
                {
                    ++line;
                    foreach (string option in _setOptionList)
                    {
                        // The test is "> 0", not ">= 0", so an option name at the very start of a
                        // line is not rejected; matching is by substring, so any mention of one,
                        // even in a comment, is rejected.
                        if (strLine.IndexOf(option, StringComparison.OrdinalIgnoreCase) > 0)
                        {
                            throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "Scripts are not allowed to modify SET options.  Option {0} specified in {1}, line {2}.",
                                option, resourceName, line));
                        }
                    }
                    if (strLine.Contains(@"@level0type=N'SCHEMA'"))
                    {
                        throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "{0} line {1} says @level0type=N'SCHEMA', which is SQL 2005 only.  Change to @level0type=N'USER'",
                            resourceName, line));
                    }
                    if (strLine.Contains("sys.sp_addextendedproperty"))
                    {
                        throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "{0} line {1} says sys.sp_addextendedproperty, which is SQL 2005 only.  Change to sp_addextendedproperty",
                            resourceName, line));
                    }
                    if (strLine.Contains("PERSISTED"))
                    {
                        throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "{0} line {1} says 'PERSISTED' (presumably for a computed column), which is SQL 2005 only.  Remove the 'PERSISTED' qualifier; SQL 2000 enables persistence for computed columns when you put an index on them.",
                            resourceName, line));
                    }
                }
            }
        }

        #endregion Support

        #region Constraint management

        /// <summary>
        /// Capture foreign key constraint information.
        /// </summary>
        /// <param name='command' href="#DbCommand">&nbsp;</param>
        /// <returns href="#DataTable">&nbsp;</returns>
        [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
        protected DataTable GetForeignKeyConstraints(DbCommand command)
        {
            if (command == null)
                throw new ArgumentNullException("command");

            ResetCommandObject(command);
            command.CommandText = SchemaTools.LoadResourceString("SQL.ListForeignKeyConstraints.sql");
            command.CommandTimeout = command.CommandTimeout * 3;
            // Dispose on a DataTable does not clear its rows, so the returned table remains
            // readable after the using block.
            using (DataTable foreignKeys = new DataTable())
            using (DbDataReader r = command.ExecuteReader()) { foreignKeys.Locale = CultureInfo.InvariantCulture; foreignKeys.Load(r); return foreignKeys; }
        }

        /// <summary>
        /// Drops all foreign key constraints.
        /// </summary>
        /// <param name='command' href="#DbCommand">&nbsp;</param>
        /// <returns href="#int">&nbsp;</returns>
        [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
        protected int DropAllForeignKeyConstraints(DbCommand command)
        {
            if (command == null)
                throw new ArgumentNullException("command");

            DataTable foreignKeys = GetForeignKeyConstraints(command);

            ResetCommandObject(command);
            // The constraints are listed before any is dropped, so the command is not reused while
            // its own reader is open.
            foreach (DataRow row in foreignKeys.Rows)
            {
                command.CommandText = string.Format(CultureInfo.InvariantCulture, "ALTER TABLE dbo.[{0}] DROP CONSTRAINT [{1}]",
                    QuoteIdentifier(Convert.ToString(row["TABLE_NAME"], CultureInfo.InvariantCulture)),
                    QuoteIdentifier(Convert.ToString(row["CONSTRAINT_NAME"], CultureInfo.InvariantCulture)));
                command.ExecuteNonQuery();
            }
            return foreignKeys.Rows.Count;
        }

        /// <summary>
        /// Drops all procedures.
        /// </summary>
        /// <param name='command' href="#DbCommand">&nbsp;</param>
        /// <returns href="#int">&nbsp;</returns>
        [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
        protected int DropAllProceduresAndFunctions(DbCommand command)
        {
            if (command == null)
                throw new ArgumentNullException("command");

            int nDropped = 0;
            ResetCommandObject(command);
            GetSqlTextFromResource("SQL.ListProceduresAndFunctions.sql", command);
            command.CommandTimeout = command.CommandTimeout * 3;
            using (DataTable tbl = new DataTable())
            {
                // The reader is read fully into the table by Load before the loop reuses the same
                // command for the drops.
                using (DbDataReader reader = command.ExecuteReader()) { tbl.Locale = CultureInfo.InvariantCulture; tbl.Load(reader);
                    // The list holds functions as well as procedures, so the server picks the drop
                    // statement that fits each object.
                    DbParameter objectName = AddParameter(command, "@object_name", DbType.String);
                    foreach (DataRow row in tbl.Rows)
                    {
                        string name = QuoteIdentifier(Convert.ToString(row["SPECIFIC_NAME"], CultureInfo.InvariantCulture));
                        objectName.Value = "dbo.[" + name + "]";
                        command.CommandText = string.Format(CultureInfo.InvariantCulture, "if objectproperty(object_id(@object_name), 'IsProcedure') = 1 drop procedure dbo.[{0}] else drop function dbo.[{0}]", name);
                        command.ExecuteNonQuery();
                        ++nDropped;
                    }
                }
            }
            return nDropped;
        }

        protected internal static void ExecuteScriptResource(IDbCommand command,
            Assembly assembly, string resourceName)
        {
            SchemaTools.ExecuteScriptResource(command, assembly, resourceName);
        }

        internal static Version FindBranchVersion(Version branchVersion, IEnumerable<Version> versions)
        {
            foreach (Version v in versions)
            {
                if (DatabaseSchemaBranch.VersionIsInBranch(v, branchVersion))
                    return v;
            }
            // When no version in the list falls in the branch, the bare branch version stands for
            // a branch with no recorded steps.
            return branchVersion;
        }

        #endregion Constraint management

        private int _step;
        private int _totalSteps;

        private DbConnection _connection;
        private DbTransaction _transaction;
        private int _commandTimeout;
        private DateTime _updateKey;
        private readonly CultureInfo _language;
    }
}
