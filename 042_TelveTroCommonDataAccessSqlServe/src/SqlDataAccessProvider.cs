/*
 * Implements a SQL Server data access provider that builds the T-SQL text for adapter delete,
 * insert and update commands, compiles and runs data access scripts, loads an entity with its
 * related child tables, runs filter queries, and creates global temporary tables from query
 * expressions. All provider instances for the same server and catalog share one MetadataCache. It
 * holds the dynamic schema metadata, the temporary table registry, the unique-identifier block
 * cache and a single lazily opened connection, all guarded by a reentrant monitor lock. When the
 * outermost lock holder releases and no temporary tables remain, that connection is closed.
 * Snapshot-isolation support is probed once per connection string and kept in a static dictionary.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataAccess.Server.SqlCompiler;
using TelveTro.Common.DataService;
using TelveTro.Common.Log;
using TelveTro.Common.Reports.Formulas;
using TelveTro.Common.TypedDataSets;
using JetBrains.Annotations;
using CommonDalOptions = TelveTro.Common.DataAccess.Server.CommonDalOptions;

namespace TelveTro.Common.DataAccess.SqlServer
{
    /// <summary>
    /// Derived classes must supply CreateFormulaEngine, which is handed as a delegate to the
    /// QueryBuildingTools helpers. TryGetEntity here resolves only temporary tables registered in
    /// the shared cache, and it is virtual so derived providers can add their own entities.
    /// </summary>
    public abstract class SqlDataAccessProvider : SqlServerAccessProvider, IDataAccessProvider, IExpressionContext, IServerAccessProvider
    {
        #region Snapshot

        /// <summary>
        /// Keyed by the full connection string and shared by every instance in the process. Two
        /// strings that differ only in option order or spacing get separate entries. ClearCache
        /// does not remove entries from it.
        /// </summary>
        private static readonly IDictionary<string, bool> _snapshotIsolationSupport = new ConcurrentDictionary<string, bool>();

        #endregion

        /// <summary>
        /// Takes the previous engine, or null, and returns a fresh one. Filter and ad hoc query
        /// building go through it so that each query starts from a new engine.
        /// </summary>
        protected abstract CommonFormulaEngine CreateFormulaEngine(CommonFormulaEngine oldFormulaEngine);

        /// <summary>
        /// Turns the constraint assemblies into test schedulers with LoadConstraintTestSchedulers
        /// and materializes them with ToArray before chaining to the main constructor.
        /// </summary>
        protected SqlDataAccessProvider([NotNull] string connectionString,
                                        [NotNull] ISchemaMetadata baseSchema,
                                        [NotNull] IEnumerable<Assembly> constraintAssemblies,
                                        [CanBeNull] ILanguageProvider language)
            : this(connectionString, baseSchema, SchemaMetadataExtensions.LoadConstraintTestSchedulers(constraintAssemblies).ToArray(), language)
        {
        }

        protected SqlDataAccessProvider([NotNull] string connectionString,
                                        [NotNull] ISchemaMetadata baseSchema,
                                        [NotNull] ICollection<IDataConstraintTestScheduler> dataConstraintTestSchedulers,
                                        [CanBeNull] ILanguageProvider language)
            : base(connectionString)
        {
            ConnectionString = connectionString;

            // The builder parses the connection string. Its DataSource and InitialCatalog are used
            // here and in MetadataCache.Get to pick the shared cache.
            var builder = new System.Data.SqlClient.SqlConnectionStringBuilder(ConnectionString);

            // A catalog is required because the shared metadata cache is keyed by server and
            // catalog, and temporary table names embed the database id read from that catalog.
            if (string.IsNullOrEmpty(builder.InitialCatalog))
                throw new ArgumentOutOfRangeException("connectionString", DoNotTranslate.ErrorMessage_ConnectionStringMissingCatalogName);

            Options = new CommonDalOptions();
            StaticSchemaMetadata = baseSchema;
            ConstraintTestSchedulers = dataConstraintTestSchedulers;
            // Get reuses any cache that already exists for this server and catalog. In that case
            // the baseSchema and language given here are ignored, and the ones from the first
            // provider created for that database stay in effect.
            _metadataCache = MetadataCache.Get(builder, baseSchema, language);
        }

        /// <summary>
        /// Returns true if the database we are connected to supports SNAPSHOT isolation
        /// </summary>
        public bool SupportsSnapshotIsolation
        {
            get
            {
                // Compared field by field: a server reporting 9.0.3042 is below 9.0.4035 and
                // counts as unsupported, while 10.50.1600.1 passes because 10 is greater than 9.
                var minimumProductVersion = new Version(9, 0, 4035); // SQL Server 2005 SP 2.

                bool snapshotSupported;
                // The cache is a ConcurrentDictionary read and written without a lock, so concurrent
                // first calls may each query the server.
                if (_snapshotIsolationSupport.TryGetValue(ConnectionString, out snapshotSupported))
                    return snapshotSupported;

                // A separate connection is opened and disposed for this probe, so the shared
                // MetadataCache connection and its lock are not involved.
                using (var useOnceConnection = CreateConnection(ConnectionString))
                using (var cmd = useOnceConnection.CreateCommand())
                {
                    useOnceConnection.Open();
                    cmd.Connection = useOnceConnection;
                    cmd.CommandType = CommandType.Text;
                    // Each SELECT assigns its output variable only when a row matches. A database
                    // without snapshot enabled therefore leaves @supported NULL, which comes back
                    // as DBNull and fails the Equals test below.
                    cmd.CommandText =
                        "SELECT @supported = 1 FROM sys.databases WHERE name = DB_NAME() AND snapshot_isolation_state_desc = 'ON';\n" +
                        "SELECT @tempdb_supported = 1 FROM sys.databases  WHERE name = N'tempdb' AND snapshot_isolation_state_desc = 'ON';\n" +
                        "SELECT @product_version = CONVERT(nvarchar(128), SERVERPROPERTY('ProductVersion'));";

                    var supported = cmd.CreateParameter();
                    supported.ParameterName = "@supported";
                    supported.DbType = DbType.Int32;
                    supported.Direction = ParameterDirection.Output;
                    cmd.Parameters.Add(supported);

                    var tempDbSupported = cmd.CreateParameter();
                    tempDbSupported.ParameterName = "@tempdb_supported";
                    tempDbSupported.DbType = DbType.Int32;
                    tempDbSupported.Direction = ParameterDirection.Output;
                    cmd.Parameters.Add(tempDbSupported);

                    var productVersion = cmd.CreateParameter();
                    productVersion.ParameterName = "@product_version";
                    productVersion.DbType = DbType.String;
                    // The size of 128 matches the nvarchar(128) that the version string is
                    // converted to in the batch.
                    productVersion.Size = MAX_IDENTIFIER_LENGTH;
                    productVersion.Direction = ParameterDirection.Output;
                    cmd.Parameters.Add(productVersion);

                    cmd.ExecuteNonQuery();

                    var serverVersionString = productVersion.Value as string;
                    // An empty or missing version string counts as unsupported. A non-empty string
                    // that is not in dotted numeric form makes the Version constructor throw, and
                    // then nothing is cached.
                    var productSupported = !string.IsNullOrEmpty(serverVersionString) && new Version(serverVersionString) >= minimumProductVersion;

                    // All three conditions must hold: the current database has snapshot on, tempdb
                    // has snapshot on, and the server version is new enough. Each failing
                    // condition logs its own warning.
                    snapshotSupported = Equals(supported.Value, 1) && Equals(tempDbSupported.Value, 1) && productSupported;
                    if (!Equals(supported.Value, 1))
                        Logger.Warning(InvariantCulture.Format(DoNotTranslate.ErrorFormat_SnapshotNotEnabledForDatabase, useOnceConnection.Database));
                    if (!Equals(tempDbSupported.Value, 1))
                        Logger.Warning(DoNotTranslate.ErrorMessage_SnapshotNotEnabledForTempDb);
                    if (!Equals(productSupported, true))
                        Logger.Warning(DoNotTranslate.ErrorMessage_SnapshotNotEnabledForOldServer);
                }

                // The result is stored only after a successful query. An exception above leaves
                // the cache empty, so the next call probes again.
                _snapshotIsolationSupport[ConnectionString] = snapshotSupported;

                return snapshotSupported;
            }
        }

        public string ConnectionString { get; private set; }

        public CommonDalOptions Options { get; set; }

        /// <summary>
        /// Returns the same object as Options, so changing one changes what the script compiler
        /// sees through the other.
        /// </summary>
        protected CommonDalOptions SqlGenerationOptions
        {
            get { return Options; }
        }

        /// <summary>
        /// Builds "delete dbo.&lt;table&gt; where ...", with the where clause and its
        /// original-version parameters coming from AddWhereClauseForAdapterCommand. Existing
        /// parameters are cleared first so the command can be reused for another entity.
        /// </summary>
        public virtual void PrepareDeleteCommand(DbCommand cmd, IEntity entity, IEnumerable<string> selectionColumns)
        {
            if (cmd == null)
                throw new ArgumentNullException("cmd");
            if (entity == null)
                throw new ArgumentNullException("entity");

            cmd.Parameters.Clear();

            var sb = new StringBuilder();
            // NOCOUNT OFF makes the server report affected-row counts, which a data adapter reads
            // after each command.
            sb.AppendLine("set nocount off");
            sb.AppendLine();
            sb.AppendLine("delete");
            // The table name is written unquoted after dbo. exactly as the entity reports it.
            sb.AppendFormat("  dbo.{0}", entity.TableName);
            sb.AppendLine();

            AddWhereClauseForAdapterCommand(cmd, entity, selectionColumns, sb);

            cmd.CommandText = sb.ToString();
            cmd.CommandType = CommandType.Text;
            cmd.CommandTimeout = DefaultCommandTimeout;
        }

        /// <summary>
        /// Builds an insert whose column list and values list are produced by two passes over
        /// writeColumns that skip the same columns in the same order. Server-managed date columns
        /// get getdate() and getutcdate(), and an optional sortable key is computed in T-SQL. When
        /// exactly one row is inserted, the row is then selected back.
        /// </summary>
        public void PrepareInsertCommand(DbCommand cmd, IEntity entity, IEnumerable<KeyValuePair<string, object>> writeColumns)
        {
            if (cmd == null)
                throw new ArgumentNullException("cmd");
            if (entity == null)
                throw new ArgumentNullException("entity");

            cmd.Parameters.Clear();

            var sb = new StringBuilder();
            sb.AppendLine("set nocount off");
            sb.AppendLine();

            var tableDescriptor = SchemaMetadata.GetTableDescriptor(entity.TableName);
            var keyedColumns = tableDescriptor.Columns;

            // The column set comes from the schema metadata's table descriptor, not from the
            // entity. A date column is treated as server-managed only when the physical table has
            // it.
            var hasUpdateDate = keyedColumns.Contains("update_date");
            var hasUpdateDateUtc = keyedColumns.Contains("update_date_utc");

            // tableName holds whatever GetIdColumnNameFromTableName returns, and the sortable
            // column's name is that value followed by _sortable.
            var tableName = StringTools.GetIdColumnNameFromTableName(entity.TableName);
            var primaryKeySortableName = tableName + "_sortable";

            // Both columns must exist for the sortable value to be generated. The generated script
            // reads a parameter named after the id column, which is only added to the command if
            // writeColumns contains that column.
            var populatePrimaryKeySortable = keyedColumns.Contains(tableName) && keyedColumns.Contains(primaryKeySortableName);
            if (populatePrimaryKeySortable)
            {
                const string ScriptFormat =
                    "declare @{0} varchar(48)\r\nset @{0} = dbo.sf_Generate_Sortable_Id(@{1})\r\n\r\n";

                sb.AppendFormat(ScriptFormat, primaryKeySortableName, tableName);
            }

            // Build insert command
            sb.AppendLine("insert");
            sb.AppendFormat("\tdbo.{0}", entity.TableName);
            sb.AppendLine();
            sb.AppendLine("(");

            var firstColumn = 0;
            // The input is materialized so that the column pass and the values pass enumerate the
            // same sequence in the same order.
            writeColumns = writeColumns as ICollection<KeyValuePair<string, object>> ?? writeColumns.ToArray();
            foreach (var pair in writeColumns)
            {
                if (populatePrimaryKeySortable && pair.Key == primaryKeySortableName)
                    continue;

                if (hasUpdateDate && pair.Key == "update_date")
                    continue;

                if (hasUpdateDateUtc && pair.Key == "update_date_utc")
                    continue;

                // firstColumn counts the entries written so far, and the date columns are slipped
                // in just before the second written column. For writable a and b with both date
                // columns present, the list becomes a, update_date, update_date_utc, b, and the
                // values pass mirrors this with getdate() and getutcdate().
                if (firstColumn == 0)
                {
                    sb.Append("\t");
                }
                else
                {
                    if (firstColumn == 1)
                    {
                        if (hasUpdateDate)
                        {
                            ++firstColumn;
                            sb.AppendLine("\t, update_date");
                        }

                        if (hasUpdateDateUtc)
                        {
                            ++firstColumn;
                            sb.AppendLine("\t, update_date_utc");
                        }
                    }

                    sb.Append("\t, ");
                }

                ++firstColumn;
                sb.AppendLine(pair.Key);
            }

            // The sortable column always goes last, matching the @variable appended last in the
            // values list.
            if (populatePrimaryKeySortable)
            {
                sb.AppendLine("\t, " + primaryKeySortableName);
            }

            sb.AppendLine(")");
            sb.AppendLine("values");
            sb.AppendLine("(");

            // The counter is reset so the values pass reproduces the exact positions of the column
            // pass.
            firstColumn = 0;
            foreach (var pair in writeColumns)
            {
                // The descriptor is looked up before the skip tests, so even a column that is
                // about to be skipped must exist on the entity or the method throws.
                var colDes = entity.ColumnDescriptors[pair.Key];

                if (colDes == null)
                    throw new InvalidOperationException(InvariantCulture.Format(DoNotTranslate.ErrorFormat_EntityColumnNotFound, entity.TableName, pair.Key));

                if (populatePrimaryKeySortable && pair.Key == primaryKeySortableName)
                    continue;

                if (hasUpdateDate && pair.Key == "update_date")
                    continue;

                if (hasUpdateDateUtc && pair.Key == "update_date_utc")
                    continue;

                if (firstColumn == 0)
                {
                    sb.Append("\t");
                }
                else
                {
                    if (firstColumn == 1)
                    {
                        if (hasUpdateDate)
                        {
                            ++firstColumn;
                            sb.AppendLine("\t, getdate()");
                        }

                        if (hasUpdateDateUtc)
                        {
                            ++firstColumn;
                            sb.AppendLine("\t, getutcdate()");
                        }
                    }

                    sb.Append("\t, ");
                }

                ++firstColumn;

                // With a null value, the parameter is built from the column descriptor and the
                // current row version. Otherwise it is built from the column name and the supplied
                // value.
                var param = pair.Value == null ? CreateParameter(colDes, DataRowVersion.Current) : CreateParameter(pair.Key, pair.Value);
                cmd.Parameters.Add(param);
                // For ntext columns, the CASE stores NULL instead of an empty string.
                if (colDes.DataType == SqlDbType.NText)
                {
                    sb.AppendFormat("case when {0} like N'' then null else {0} end", param.ParameterName);
                }
                else
                {
                    sb.Append(param.ParameterName);
                }
                sb.AppendLine();
            }

            if (populatePrimaryKeySortable)
            {
                sb.AppendLine("\t, @" + primaryKeySortableName);
            }

            sb.AppendLine(")");
            sb.AppendLine();

            // The select-back runs only when the insert affected exactly one row, so a failed
            // insert returns no result set.
            sb.AppendLine("if (@@rowcount = 1)");
            sb.AppendLine("begin");

            // A table with no single primary key name but with declared keys is read back by every
            // column of its first key. The command therefore needs parameters named @<column> for
            // each of those columns.
            if (string.IsNullOrEmpty(entity.PrimaryKeyName) && tableDescriptor.Keys.Count > 0)
            {
                sb.AppendLine(BuildMultiKeySelect(entity, tableDescriptor));
            }
            else
            {
                // Build select
                sb.AppendLine("\tdeclare @new_KEY int");
                sb.Append("\tselect @new_KEY = ");

                if (tableDescriptor.AutoNumColumnName != null)
                {
                    sb.AppendLine("scope_identity()");
                }
                else
                {
                    sb.AppendLine("@" + entity.PrimaryKeyName);
                }

                sb.Append("\t");
                sb.AppendLine(BuildTrivialSelectForEntity(entity, "@new_KEY"));
            }

            sb.AppendLine("end");

            cmd.CommandText = sb.ToString();
            cmd.CommandType = CommandType.Text;
            cmd.CommandTimeout = DefaultCommandTimeout;
        }

        /// <summary>
        /// Mirrors PrepareInsertCommand for updates. Server-managed columns are skipped from
        /// writeColumns and assigned getdate() and getutcdate() at the second position, and the
        /// sortable key is recomputed. The where clause matches on the original values, and a
        /// single updated row is selected back.
        /// </summary>
        public void PrepareUpdateCommand(DbCommand cmd, IEntity entity, IEnumerable<string> selectionColumns, IEnumerable<KeyValuePair<string, object>> writeColumns)
        {
            if (cmd == null)
                throw new ArgumentNullException("cmd");
            if (entity == null)
                throw new ArgumentNullException("entity");

            cmd.Parameters.Clear();

            var sb = new StringBuilder();
            sb.AppendLine("set nocount off");
            sb.AppendLine();

            var tableDescriptor = SchemaMetadata.GetTableDescriptor(entity.TableName);
            var keyedColumns = tableDescriptor.Columns;

            var hasUpdateDate = keyedColumns.Contains("update_date");
            var hasUpdateDateUtc = keyedColumns.Contains("update_date_utc");

            var tableName = StringTools.GetIdColumnNameFromTableName(entity.TableName);
            var primaryKeySortableName = tableName + "_sortable";

            var populatePrimaryKeySortable = keyedColumns.Contains(tableName) && keyedColumns.Contains(primaryKeySortableName);
            if (populatePrimaryKeySortable)
            {
                const string ScriptFormat =
                    "declare @{0} varchar(48)\r\nset @{0} = dbo.sf_Generate_Sortable_Id(@{1})\r\n\r\n";

                sb.AppendFormat(ScriptFormat, primaryKeySortableName, tableName);
            }

            sb.AppendLine("update");
            sb.AppendLine(InvariantCulture.Format("\tdbo.{0}", entity.TableName));
            sb.AppendLine("set");

            var firstColumn = 0;
            // The input is materialized because it is enumerated again by the Contains test that
            // picks the select-back parameter.
            writeColumns = writeColumns as ICollection<KeyValuePair<string, object>> ?? writeColumns.ToArray();
            foreach (var pair in writeColumns)
            {
                var name = pair.Key;

                if (populatePrimaryKeySortable && name == primaryKeySortableName)
                    continue;

                if (hasUpdateDate && name == "update_date")
                    continue;

                if (hasUpdateDateUtc && name == "update_date_utc")
                    continue;

                var colDes = entity.ColumnDescriptors[name];

                var param = pair.Value == null ? CreateParameter(colDes, DataRowVersion.Current) : CreateParameter(name, pair.Value);
                cmd.Parameters.Add(param);

                if (firstColumn == 0)
                {
                    sb.Append("\t");
                }
                else
                {
                    // This uses the same second-position slot as the insert. For writable a and b,
                    // the set list reads a = @pa, update_date = getdate(), b = @pb.
                    if (firstColumn == 1)
                    {
                        if (hasUpdateDate)
                        {
                            sb.AppendLine("\t, update_date = getdate()");
                            ++firstColumn;
                        }

                        if (hasUpdateDateUtc)
                        {
                            sb.AppendLine("\t, update_date_utc = getutcdate()");
                            ++firstColumn;
                        }
                    }

                    sb.Append("\t, ");
                }

                ++firstColumn;
                sb.Append(name);
                sb.Append(" = ");
                // This case-insensitive match only sees update_date when it was not skipped above,
                // which means the table descriptor lacks that column. The value is then forced to
                // getdate().
                if (StringOrdinal.EqualsIgnoreCase(name, "update_date"))
                {
                    sb.Append("getdate()");
                }
                else if (colDes.DataType == SqlDbType.NText)
                {
                    sb.AppendFormat("case when {0} like N'' then null else {0} end", param.ParameterName);
                }
                else
                {
                    sb.Append(param.ParameterName);
                }
                sb.AppendLine();
            }

            if (populatePrimaryKeySortable)
            {
                // The recomputed sortable value is assigned after all other set items and before
                // the where clause.
                sb.AppendLine(InvariantCulture.Format("\t, {0} = @{0}", primaryKeySortableName));
            }

            // The where-clause parameters are inserted at the front of the parameter list, ahead
            // of the set parameters already added.
            AddWhereClauseForAdapterCommand(cmd, entity, selectionColumns, sb);

            sb.AppendLine();
            sb.AppendLine("if (@@rowcount = 1)");
            sb.AppendLine("begin");

            // Build select
            if (string.IsNullOrEmpty(entity.PrimaryKeyName) && tableDescriptor.Keys.Count > 0)
            {
                sb.AppendLine(BuildMultiKeySelect(entity, tableDescriptor));
            }
            else
            {
                // KeyValuePair equality compares both key and value, so this matches only when the
                // primary key is written with a null value. For example, with key order_id written
                // as null on a table without identity, the row is re-read with @order_id.
                // Otherwise the command must contain a parameter with the @old$_ prefix for the
                // key.
                var parameterName = (tableDescriptor.AutoNumColumnName == null && writeColumns.Contains(new KeyValuePair<string, object>(entity.PrimaryKeyName, null))) ?
                                        "@" :
                                        "@old$_";

                sb.AppendLine(BuildTrivialSelectForEntity(entity, parameterName + entity.PrimaryKeyName));
            }

            sb.AppendLine("end");

            cmd.CommandText = sb.ToString();
            cmd.CommandType = CommandType.Text;
            cmd.CommandTimeout = DefaultCommandTimeout;
        }

        /// <summary>
        /// Hands out ids from blocks reserved through a stored procedure. For example, if the block
        /// starts at 101 with size 10, LastIdentifierUsed is set to 100 and LastIdentifierInBlock
        /// to 110. The next ten calls return 101 to 110, and the eleventh call reserves a new block
        /// first.
        /// </summary>
        public int AllocateUniqueIdentifier(IEntity entity)
        {
            int uniqueKey;
            UniqueIdentifierCacheEntry cacheEntry;
            // The shared cache lock is held across the database round trip. Allocations for all
            // providers on the same database are therefore serialized, and no two callers can
            // receive the same id from a block.
            using (_metadataCache.GetLock())
            {
                // Entries are keyed by the entity object itself. The first request for an entity
                // opens a short-lived connection to reserve its first block.
                if (!_metadataCache.UniqueIdentifierCache.TryGetValue(entity, out cacheEntry))
                {
                    using (var connection = CreateConnection(ConnectionString))
                    {
                        connection.Open();

                        cacheEntry = new UniqueIdentifierCacheEntry();
                        cacheEntry.Update(entity, connection);
                        _metadataCache.UniqueIdentifierCache.Add(entity, cacheEntry);
                    }
                }
                else if (cacheEntry.LastIdentifierUsed >= cacheEntry.LastIdentifierInBlock)
                {
                    using (var connection = CreateConnection(ConnectionString))
                    {
                        connection.Open();
                        cacheEntry.Update(entity, connection);
                    }
                }

                uniqueKey = ++cacheEntry.LastIdentifierUsed;
            }
            return uniqueKey;
        }

        #region Format and execute

        /// <summary>
        /// Virtual, so derived providers can return a script subtype. Every script built in this
        /// class comes from here.
        /// </summary>
        public virtual DataAccessScript CreateScript()
        {
            return new DataAccessScript();
        }

        /// <summary>
        /// Compiles a script suitable for reader use.
        /// </summary>
        /// <param name="script">The script to compile.</param>
        /// <param name="txn">Ignored.  This parameter only exists for compatibility with other methods in this interface.</param>
        /// <returns>A reusable compiled version of the script.</returns>
        [NotNull]
        public DataAccessScriptReaderExecutor CompileScriptReader([NotNull] DataAccessScript script, DbTransaction txn = null)
        {
            if (script == null)
                throw new ArgumentNullException("script");

            // A new compiler is created for each call using ServerVersion, so compiled results are
            // not shared between calls.
            var compiler = new SqlDataAccessScriptCompiler(this, ServerVersion);
            return compiler.CompileScript(script, Options);
        }

        [NotNull]
        public DataAccessScriptExecutor CompileScript([NotNull] DataAccessScript script, DbTransaction txn = null)
        {
            if (script == null)
                throw new ArgumentNullException("script");

            var compiler = new SqlDataAccessScriptCompiler(this, ServerVersion);
            var scriptReader = compiler.CompileScript(script, Options);

            // The returned delegate runs the compiled reader and disposes it at once, discarding
            // any result sets.
            return (command, args) =>
            {
                using (scriptReader.Invoke(command, args))
                {
                }
            };
        }

        public void ExecuteScript([NotNull] DataAccessScript script, [NotNull] DbTransaction txn, params object[] arguments)
        {
            // The command is bound to the transaction's connection and disposed after the script
            // runs.
            using (var cmd = CreateCommand())
            {
                cmd.Connection = txn.Connection;
                cmd.Transaction = txn;
                ExecuteScript(script, cmd, arguments);
            }
        }

        public void ExecuteScript([NotNull] DataAccessScript script, [NotNull] DbCommand command, params object[] arguments)
        {
            if (command == null)
                throw new ArgumentNullException("command");

            // The script is recompiled on every execution, and the compiled delegate is used only
            // for this one call.
            var compiled = CompileScript(script);
            compiled(command, arguments);
        }

        [NotNull]
        public IDataReader ExecuteScriptReader([NotNull] DataAccessScript script, [NotNull] DbTransaction txn, params object[] arguments)
        {
            if (txn == null)
                throw new ArgumentNullException("txn");

            // The command is bound to the transaction and its connection. The reader that comes
            // back is returned to the caller, who must dispose it.
            using (var cmd = CreateCommand())
            {
                cmd.Connection = txn.Connection;
                cmd.Transaction = txn;
                return ExecuteScriptReader(script, cmd, arguments);
            }
        }

        [NotNull]
        public IDataReader ExecuteScriptReader([NotNull] DataAccessScript script, [NotNull] DbCommand command, params object[] arguments)
        {
            if (script == null)
                throw new ArgumentNullException("script");
            if (command == null)
                throw new ArgumentNullException("command");

            // CompileScriptReader checks the script again, and the txn argument is not passed
            // because compilation ignores it.
            var compiled = CompileScriptReader(script);
            return compiled(command, arguments);
        }

        #endregion

        #region Converting filters and formulas to SQL

        public string BuildAnyEqualsFilterText([NotNull] DbTransaction transaction, CommonFormulaEngine engine, string filterFormula, string filterValue)
        {
            // Passes CreateFormulaEngine along so the helper can build fresh engines as needed.
            return QueryBuildingTools.BuildAnyEqualsFilterText(transaction, CreateFormulaEngine, engine, filterFormula, filterValue);
        }

        #endregion

        public string ExpressionToQueryText(Expression expr)
        {
            // Produces standalone SQL text for a single query expression, using the same compiler
            // that executes scripts.
            var compiler = new SqlDataAccessScriptCompiler(this, ServerVersion);

            var script = CreateScript();
            script.ReadQuery(expr);

            // Automatic parameterization of expression queries is switched off for this compile
            // only, and the provider's Options object is left unchanged.
            var options = new CommonDalOptions(Options)
            {
                AutomaticallyParameterizeExpressionQueries = false,
            };

            return compiler.CompileScriptToText(script, options);
        }

        #region Get

        /// <summary>
        /// Loads one entity into its empty DataSet shape, through its dp_&lt;table&gt;_get stored
        /// procedure when the keys allow it and through a generated SELECT otherwise. Related
        /// tables are then merged in by GetRelatedData.
        /// </summary>
        public DataSet Get(DbTransaction transaction, [NotNull] string primaryTable, [CanBeNull] RelatedTableInfo[] relatedTables, [CanBeNull] NameValuePair[] keys)
        {
            if (primaryTable == null)
                throw new ArgumentNullException("primaryTable");

            // After this replacement, an empty key list still selects the stored procedure
            // whenever one exists, because All over no keys is true, and the procedure is then
            // called with no parameters.
            if (keys == null)
                keys = new NameValuePair[0];

            IEntity entity;
            // The lookup goes through the virtual TryGetEntity, so which names resolve depends on
            // the concrete provider.
            if (!TryGetEntity(primaryTable, out entity))
                throw new ArgumentOutOfRangeException("primaryTable", InvariantCulture.Format(DoNotTranslate.ErrorFormat_EntityNotFound, primaryTable));

            var ds = entity.GetEmpty();
            var getSprocParameters = SchemaMetadata.GetGetSprocInfo(entity.TableName);

            // only use the sproc if keys match sproc parameters
            var canUseSproc = getSprocParameters != null && keys.All(key => getSprocParameters.Contains(key.Name));

            var adapter = CreateAdapter();
            // The adapter's default source table "Table" is mapped to the primary table so that
            // Fill writes into the entity's table in ds.
            adapter.TableMappings.Add("Table", primaryTable);

            using (var cmd = transaction.Connection.CreateCommand())
            {
                cmd.Connection = transaction.Connection;
                cmd.Transaction = transaction;
                adapter.SelectCommand = cmd;
                if (!canUseSproc)
                {
                    PrepareSelectTextCommand(entity, cmd, keys);
                }
                else
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    // The procedure name uses primaryTable as passed in, not entity.TableName.
                    cmd.CommandText = InvariantCulture.Format("dp_{0}_get", primaryTable);

                    // Load the parameters for the sproc
                    foreach (var param in keys.Select(pair => CreateParameter(pair.Name, pair.Value)))
                    {
                        cmd.Parameters.Add(param);
                    }
                }

                // Fill runs on the transaction's already open connection, so the adapter leaves
                // that connection open.
                adapter.Fill(ds);
            }
            GetRelatedData(transaction, ds, primaryTable, relatedTables);

            return ds;
        }

        #endregion

        #region Filters

        /// <summary>
        /// Turns a saved filter into a query reference. The filter is compiled to an ad hoc query
        /// over its lookup list, and the single field the engine recorded names the key column.
        /// </summary>
        public Expression FilterToExpression(ICommonDataService relatedDataService, FilterConfigurationDataSet.FilterRow filter)
        {
            var lookupTableName = filter.FilterTypeRow.ListName;
            IEntity relatedEntity;
            if (!relatedDataService.TryGetEntity(lookupTableName, out relatedEntity))
            {
                throw new EntityNotFoundException(lookupTableName);
            }

            // A lookup list without a primary key name is rejected because the resulting query
            // reference must project onto that key.
            if (string.IsNullOrEmpty(relatedEntity.PrimaryKeyName))
            {
                throw new InvalidOperationException(
                    InvariantCulture.Format(DoNotTranslate.ErrorFormat_FilterTableMissingPrimaryKeyName, filter.FilterTypeRow.ListName));
            }

            // Get a columns-only query expression for the filter and its dependents.
            CommonFormulaEngine engine;
            var query = QueryBuildingTools.BuildAdHocQuery(out engine, CreateFormulaEngine, relatedDataService, filter.FilterConfigurationDataSet, filter.FilterID);

            // A filter query should always represent a projection on a single dimension: the key of that type.  But the filter may have more than one
            // displayable column, and the key may or may not be one of the visible columns; so check the field Hash to find the key.
            FieldReference key = null;
            // Exactly one recorded field is required. A field such as "Customer.customer_id"
            // yields the key "customer_id", the text after the first dot. Entries that are not
            // strings, have no dot, or have nothing after the dot are skipped, and the method then
            // throws below.
            if (engine.FieldHash.Count == 1)
            {
                foreach (DictionaryEntry fieldEntry in engine.FieldHash)
                {
                    var field = fieldEntry.Key as string;
                    if (field == null)
                        continue;

                    var offset = StringOrdinal.IndexOf(field, ".");
                    if (offset < 0)
                        continue;

                    var candidate = field.Substring(offset + 1);
                    if (string.IsNullOrEmpty(candidate))
                        continue;

                    key = new FieldReference(candidate);
                    break;
                }
            }

            // The cast to object forces a reference test, because == on expression types builds an
            // expression instead, as in the TABLE_NAME restriction further down.
            if ((object) key == null)
            {
                throw new InvalidOperationException(DoNotTranslate.ErrorMessage_InternalErrorFilterAssumptions);
            }

            return new QueryReference(query, key);
        }

        /// <summary>
        /// Finds the data type of a filter line's display value. With a range type it reads the
        /// lookup list's display column. Without one it asks a fresh formula engine for the type of
        /// the base column. It returns null when neither can be resolved.
        /// </summary>
        [CanBeNull]
        public CommonScalarType FilterLineDisplayMemberDataType([NotNull] ICommonDataService relatedDataService, [NotNull] FilterConfigurationDataSet.FilterBaseTypeRow baseType,
            [CanBeNull] FilterConfigurationDataSet.FilterRangeTypeRow rangeType)
        {
            if (rangeType != null)
            {
                IEntity lookupEntity;
                if (relatedDataService.TryGetEntity(rangeType.FilterLineTypeRow.LookupListName, out lookupEntity))
                {
                    var displayMemberDescriptor = lookupEntity.ColumnDescriptors[rangeType.LookupDisplayMember];
                    if (displayMemberDescriptor != null)
                    {
                        return new CommonScalarType
                        (
                            SqlDataTypeTools.TypeOf(displayMemberDescriptor.DataType),
                            null,
                            null,
                            true
                        );
                    }
                }
            }
            else
            {
                // Built with no previous engine, so the type lookup does not depend on any earlier
                // query state.
                CommonFormulaEngine engine = QueryBuildingTools.CreateFormulaEngine_DisableAliasing_ResetEngineData(CreateFormulaEngine, null);

                var sqlType = CommonVariable.GetDataType(baseType.FilterColumn, engine);
                if (sqlType != null)
                {
                    return new CommonScalarType
                    (
                        SqlDataTypeTools.TypeOf(sqlType.Value),
                        null,
                        null,
                        true
                    );
                }
            }

            return null;
        }

        #endregion

        #region Entities

        /// <summary>
        /// The out value is null whenever the method returns false. A match returns the entity
        /// object held by the registered temporary table.
        /// </summary>
        public virtual bool TryGetEntity(string name, out IEntity entity)
        {
            entity = null;

            // Look in the temp tables.
            using (_metadataCache.GetLock())
            {
                SqlTemporaryTable tempTable;
                if (!_metadataCache.TryGetTemporaryTable(name, out tempTable))
                    return false;

                entity = tempTable.Entity;
            }

            return true;
        }

        public IEntity GetEntity(string name)
        {
            IEntity entity;
            if (TryGetEntity(name, out entity))
                return entity;

            // GetEntity goes through the virtual TryGetEntity, so overrides extend both methods.
            throw new EntityNotFoundException(name);
        }

        #endregion

        public IAppLock ObtainLifetimeAppLock(string resourceName, AppLockMode lockMode, int millisecondsTimeout)
        {
            // The lock is taken with the provider's own connection string, not the shared cache
            // connection.
            return SqlAppLock.Obtain(resourceName, lockMode, ConnectionString, millisecondsTimeout);
        }

        public IServerAccessProvider GetServerAccessProvider(string connectionString, ILanguageProvider language)
        {
            // The language argument is not used here. The returned provider is a plain
            // SqlServerAccessProvider for the given connection string.
            return new SqlServerAccessProvider(connectionString);
        }

        #region Temporary tables

        /// <summary>
        /// Creates one global temporary table per query. The empty tables are created under the
        /// cache lock, in a read-uncommitted transaction on the shared connection. They are then
        /// filled outside the lock, so a slow insert does not block other cache users. tableQueries
        /// and characteristicsLists are paired by position.
        /// </summary>
        public IList<TemporaryTable> CreateTemporaryTables(DbTransaction owningTransaction, IsolationLevel readIsolationLevel, IList<TableQuery> tableQueries, IList<IEnumerable<TableCharacteristic>> characteristicsLists)
        {
            // A caller's snapshot transaction is refused before any work is done.
            if (owningTransaction != null && owningTransaction.IsolationLevel == IsolationLevel.Snapshot)
                throw new NotSupportedException(DoNotTranslate.ErrorMessage_SnapshotCannotCreateTempTable);

            List<SqlTemporaryTable> tables;
            using (_metadataCache.GetLock())
            {
                // Create the empty temp tables.
                using (var readTxn = _metadataCache.GetOpenedConnection().BeginTransaction(IsolationLevel.ReadUncommitted))
                {
                    tables = CreateEmptyTemporaryTables(readTxn, readIsolationLevel, owningTransaction, characteristicsLists, tableQueries);
                    // The committed table definitions remain in place even if the data load below
                    // fails. The catch block then disposes every table created so far.
                    readTxn.Commit();
                }
            }

            try
            {
                // Insert the data outside of the lock
                var tableEnumerator = tables.GetEnumerator();
                // tables was built from the same tableQueries sequence, so advancing its
                // enumerator keeps the two in step.
                foreach (var tq in tableQueries)
                {
                    tableEnumerator.MoveNext();
                    var qe = tq.QueryExpression;
                    // A table for an empty query is left empty and is still returned.
                    if (ExpressionTools.IsEmptyQuery(qe))
                        continue;

                    tableEnumerator.Current.Insert(qe, tq.Order);
                }
            }
            catch (Exception)
            {
                foreach (var table in tables)
                    table.Dispose();

                throw;
            }

            return tables.ConvertAll(tt => (TemporaryTable)tt);
        }

        /// <summary>
        /// Reuses one command on the given transaction for every table and gives each table a fresh
        /// unique name. characteristicsLists is read in step with tableQueries.
        /// </summary>
        private List<SqlTemporaryTable> CreateEmptyTemporaryTables(DbTransaction transaction,
                                                                   IsolationLevel readIsolationLevel,
                                                                   DbTransaction owningTransaction,
                                                                   IEnumerable<IEnumerable<TableCharacteristic>> characteristicsLists,
                                                                   IEnumerable<TableQuery> tableQueries)
        {
            var retVal = new List<SqlTemporaryTable>();
            using (var cmd = transaction.Connection.CreateCommand())
            {
                cmd.Transaction = transaction;
                cmd.Connection = transaction.Connection;
                cmd.CommandTimeout = DefaultCommandTimeout;

                var charNames = characteristicsLists.GetEnumerator();
                foreach (var tableQuery in tableQueries)
                {
                    charNames.MoveNext();
                    var tableDbName = CreateTemporaryTableName(tableQuery.TableName);
                    var characteristics = charNames.Current;
                    var tempTable = CreateEmptyTemporaryTable(cmd, owningTransaction, readIsolationLevel, tableDbName, tableQuery.QueryExpression, characteristics);
                    retVal.Add(tempTable);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Reads the temporary table's column details from COMMON_Temp_Column_Characteristics_View,
        /// filtered by the real table name passed as the script's only parameter.
        /// CreateTemporaryTableEntity turns them into an entity.
        /// </summary>
        private IEntity GetTemporaryTableEntity(DbTransaction txn, string trueTableName)
        {
            var script = CreateScript();

            script.DefineParameter(_entityParamName, new CommonScalarType(typeof(string), null, null, true));
            script.ReadQuery
            (
                new PhysicalTableReference("COMMON_Temp_Column_Characteristics_View")
                .Restrict
                (
                    new FieldReference("TABLE_NAME") == _entityParamName
                )
            );

            using (var rdr = ExecuteScriptReader(script, txn, trueTableName))
            {
                var entity = CreateTemporaryTableEntity(trueTableName, rdr);

                // The reader is advanced past the result set before it is disposed.
                rdr.NextResult();

                return entity;
            }
        }

        /// <summary>
        /// These error numbers are the only SQL errors that make RunAdHocQuery retry at the next
        /// temporary table build level.
        /// </summary>
        private const int MAX_TABLES_EXCEEDED = 4414;
        private const int QUERY_EXCEEDED_TABLE_LIMIT = 4408;

        /// <summary>
        /// Shapes a new temporary table after likeExpr. It classifies the characteristics, probes
        /// the query's result heading, adds any defaulted columns missing from it, then emits
        /// CREATE TABLE plus an ALTER/INDEX work queue in one batch. The descriptor is registered
        /// in the dynamic schema metadata before the entity is built. The add script and the
        /// matching drop script go to the new SqlTemporaryTable.
        /// </summary>
        private SqlTemporaryTable CreateEmptyTemporaryTable(DbCommand cmd,
                                                           [CanBeNull] DbTransaction owningTransaction,
                                                            IsolationLevel readIsolationLevel,
                                                            string tempTableName,
                                                            Expression likeExpr,
                                                            IEnumerable<TableCharacteristic> characteristics)
        {
            var indexes = new List<IList<string>>();

            List<Symbol> primaryKey = null;
            var defaults = new Dictionary<Symbol, Expression>();
            var readOnly = new List<FieldReference>();
            FieldReference identity = null;
            var indexedGroupings = new List<IList<FieldReference>>();
            var collations = new Dictionary<Symbol, string>();

            // Materialized because the characteristics are enumerated again when the key
            // constraints are built.
            characteristics = characteristics as ICollection<TableCharacteristic> ?? characteristics.ToArray();

            // Inspect the table characteristics first, to extract the keys and defaults
            foreach (var c in characteristics)
            {
                // There is no continue here. A primary key is also a Key, as the OfType<Key> query
                // below shows, so it falls into the next branch and is recorded in indexes as
                // well.
                var primaryKeyC = c as PrimaryKey;
                if (primaryKeyC != null)
                {
                    primaryKey = primaryKeyC.Columns.Select(fr => Symbol.Intern(fr.Name)).ToList();
                }

                var keyC = c as Key;
                if (keyC != null)
                {
                    var fields = keyC.Columns;
                    var columns = new List<string>(fields.Count);
                    foreach (var col in fields)
                        columns.Add(col.Name);
                    indexes.Add(columns);
                    continue;
                }

                var defaultC = c as DefaultColumnValue;
                if (defaultC != null)
                {
                    // The column expression's Data is the column's Symbol. A second default for
                    // the same column makes Dictionary.Add throw, and the same holds for duplicate
                    // collations.
                    defaults.Add((Symbol)((Expression)defaultC.Column).Data, defaultC.ValueExpression);
                    continue;
                }

                var identityC = c as IdentityColumn;
                if (identityC != null)
                {
                    identity = identityC.Column;
                    continue;
                }

                var readOnlyC = c as ReadOnlyColumn;
                if (readOnlyC != null)
                {
                    readOnly.Add(readOnlyC.Column);
                    continue;
                }

                var indexC = c as Index;
                if (indexC != null)
                {
                    indexedGroupings.Add(indexC.Columns);
                    continue;
                }

                var collationC = c as ColumnCollation;
                if (collationC != null)
                {
                    collations.Add(Symbol.Intern(collationC.Column.Name), collationC.CollationName);
                    continue;
                }
                // Any characteristic type not handled above is rejected instead of being ignored.
                throw new ArgumentException(InvariantCulture.Format(DoNotTranslate.ErrorFormat_UnexpectedCharacteristicType, c));
            }

            // Use FMTONLY to get the table's description without touching the disk.
            var scriptCompiler = new SqlDataAccessScriptCompiler(this, ServerVersion);

            var script = CreateScript();
            // FMTONLY is switched back off in the same script so that later statements on this
            // command and connection run normally.
            script.ExecuteLiterally("SET FMTONLY ON;");
            script.ReadQuery(likeExpr);
            script.ExecuteLiterally("SET FMTONLY OFF;");
            var readOptions = new CommonDalOptions(Options)
            {
                AutomaticallyParameterizeExpressionQueries = false,
            };
            IDictionary<Symbol, CommonScalarType> heading;
            // Runs on the caller's read transaction. The schema table gives the column names and
            // types, and NextResult consumes the result set before the reader closes.
            using (var queryResults = scriptCompiler.CompileScript(script, readOptions).Invoke(cmd))
            {
                heading = SchemaTableToHeading(queryResults.GetSchemaTable());
                queryResults.NextResult();
            }

            // More awful hackery.  If the heading returned by SQL Server didn't include all of the fields with explicit default values, add those fields.
            // We have to do this because there's no good way to add default constraints via TSQL.  We're at the mercy of whatever statement we're extending.
            // This is really only a problem when extending trivial queries, like a STUB query; because in those cases the only output column is the default.
            var extraDefaults = false;
            foreach (var p in defaults)
            {
                if (heading.ContainsKey(p.Key))
                    continue;

                extraDefaults = true;
                // For example, a stub query with no output columns and a default x = 0 has no x in
                // its heading, so x is added through Extend with the default expression as its
                // value.
                likeExpr = likeExpr.Extend((FieldReference)p.Key, p.Value);
            }

            if (extraDefaults)
            {
                // Rerun the query with the new columns we've added in (and all rows removed, so it runs fast).
                script = CreateScript();
                script.ReadQuery(likeExpr.Restrict((Expression)false));

                using (var queryResults = scriptCompiler.CompileScript(script, readOptions).Invoke(cmd))
                {
                    heading = SchemaTableToHeading(queryResults.GetSchemaTable());
                    queryResults.NextResult();
                }
            }

            var quotedTableName = SqlCompiler.ToQuotedSqlIdentifier(tempTableName);

            var sbCreate = new StringBuilder();
            sbCreate.Append("CREATE TABLE dbo.");
            sbCreate.Append(quotedTableName);
            sbCreate.Append("\r\n(\r\n  ");

            // The identity column is declared ahead of the probed columns, as a plain int IDENTITY
            // independent of the heading.
            if ((object) identity != null)
            {
                sbCreate.Append(SqlCompiler.ToQuotedSqlIdentifier(identity.Name));
                sbCreate.Append("  int IDENTITY,\r\n  ");
            }

            var tempDefaults = new Dictionary<string, Expression>();

            // The heading indexer throws KeyNotFoundException if a collation names a column the
            // probed query does not produce.
            foreach (var kvp in collations)
            {
                heading[kvp.Key] = new CommonScalarType(heading[kvp.Key], collation: kvp.Value);
            }
            // SQL Server requires primary key columns to be NOT NULL, so those columns are made
            // non-nullable. Key columns missing from the heading are passed over silently.
            if (primaryKey != null)
            {
                foreach (var colSymbol in primaryKey)
                {
                    CommonScalarType column;
                    if (heading.TryGetValue(colSymbol, out column))
                    {
                        heading[colSymbol] = new CommonScalarType(column, allowsNull: false);
                    }
                }
            }

            // first becomes true once a column has been written, so every later column is preceded
            // by a comma.
            var first = false;
            foreach (var col in heading)
            {
                if (first)
                {
                    sbCreate.Append(",\r\n  ");
                }
                else
                {
                    first = true;
                }

                Symbol name = col.Key;
                CommonScalarType type = col.Value;
                sbCreate.Append(SqlDataAccessScriptCompiler.MakeSqlTableColumnDefinition(name.Name, type));

                Expression defaultExpression;
                if (!defaults.TryGetValue(name, out defaultExpression))
                    continue;

                // Only defaults that render as a literal become named DEFAULT constraints, called
                // DF_<table>__<column>. Other default expressions stay out of the DDL and are kept
                // in tempDefaults for the column descriptors.
                var defaultLiteralText = TSqlGenerationContext.LiteralToText(defaultExpression);
                if (defaultLiteralText == null)
                {
                    tempDefaults.Add(name.Name, defaultExpression);
                }
                else
                {
                    sbCreate.Append(" CONSTRAINT ");
                    sbCreate.Append(SqlCompiler.ToQuotedSqlIdentifier("DF_" + tempTableName + "__" + name.Name));
                    sbCreate.Append(" DEFAULT ");
                    sbCreate.Append(defaultLiteralText);
                }
            }

            var primaryKeyClustering = Options.TsqlUseClusteredTemporaryTablePrimaryKey ? "CLUSTERED" : "NONCLUSTERED";
            // When the preserve option is set, the primary key is declared inside CREATE TABLE,
            // and the filter below keeps it out of the add and drop scripts. Otherwise it is added
            // through ALTER TABLE together with the unique keys.
            if (primaryKey != null && Options.TsqlPreserveTemporaryTablePrimaryKeyOnReplace)
            {
                sbCreate.Append(",\r\n  CONSTRAINT ");
                sbCreate.Append(SqlCompiler.ToQuotedSqlIdentifier(MakeIndexName("PK_", tempTableName, primaryKey.Select(k => k.Name))));
                sbCreate.AppendFormat(" PRIMARY KEY {0} (", primaryKeyClustering);
                sbCreate.Append(StringTools.ToSeparatedList(primaryKey, ", ", s => SqlCompiler.ToQuotedSqlIdentifier(s.Name)));
                sbCreate.Append(")");
            }
            sbCreate.Append("\r\n);\r\n");

            // Each name is built and already quoted by MakeIndexName. A primary key yields PK_...
            // with the configured clustering, and every other key yields a nonclustered unique
            // constraint named UK_....
            var constraints = characteristics.OfType<Key>().Where(key => !Options.TsqlPreserveTemporaryTablePrimaryKeyOnReplace || !(key is PrimaryKey))
                .Select(key =>
            {
                var isPrimary = key is PrimaryKey;
                var namePrefix = isPrimary ? "PK_" : "UK_";
                var keyDefinition = isPrimary ? "PRIMARY KEY " + primaryKeyClustering : "UNIQUE NONCLUSTERED";
                return new
                {
                    Name = MakeIndexName(namePrefix, tempTableName, key.Columns.Select(c => c.Name)),
                    Definition = InvariantCulture.Format(" {0} ({1})",
                                                         keyDefinition,
                                                         StringTools.ToSeparatedList(key.Columns.Select(c => c.Name), ", ", c => SqlCompiler.ToQuotedSqlIdentifier(c)))
                };
            }).ToList();

            var sbComments = new StringBuilder();
            var sbWorkQueue = new StringBuilder();

            // sbWorkQueue collects the statements that add the constraints and indexes, and
            // sbComments collects the matching DROP statements in the same order. Both texts go to
            // the SqlTemporaryTable.
            if (constraints.Count > 0)
            {
                sbWorkQueue.Append("ALTER TABLE dbo.");
                sbWorkQueue.Append(quotedTableName);
                sbWorkQueue.Append(" ADD\r\n  ");
                sbWorkQueue.Append(StringTools.ToSeparatedList(constraints, ",\r\n  ", key => "CONSTRAINT " + key.Name + key.Definition));
                sbWorkQueue.Append(";\r\n");

                sbComments.Append("ALTER TABLE dbo.");
                sbComments.Append(quotedTableName);
                sbComments.Append(" DROP\r\n  ");
                sbComments.Append(StringTools.ToSeparatedList(constraints, ",\r\n  ", key => "CONSTRAINT " + key.Name));
                sbComments.Append(";\r\n");
            }

            foreach (var grouping in indexedGroupings)
            {
                var indexName = MakeIndexName("IX_", tempTableName, grouping.Select(field => field.Name));
                var indexColumns = StringTools.ToSeparatedList(grouping, ", ", field => SqlCompiler.ToQuotedSqlIdentifier(field.Name));

                sbWorkQueue.Append("CREATE NONCLUSTERED INDEX ");
                sbWorkQueue.Append(indexName);
                sbWorkQueue.Append(" ON dbo.");
                sbWorkQueue.Append(quotedTableName);
                sbWorkQueue.Append(" (");
                sbWorkQueue.Append(indexColumns);
                sbWorkQueue.Append(");\r\n");

                sbComments.Append("DROP INDEX ");
                sbComments.Append(indexName);
                sbComments.Append(" ON dbo.");
                sbComments.Append(quotedTableName);
                sbComments.Append(";\r\n");
            }

            // The work queue is appended so that the table, its constraints and its indexes are
            // created by one ExecuteNonQuery.
            sbCreate.Append(sbWorkQueue);

            // Build the table using the cmd
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = sbCreate.ToString();
            // The command is being reused from the probe scripts, so any parameters left on it are
            // cleared first.
            cmd.Parameters.Clear();
            cmd.ExecuteNonQuery();

            // Describe the new table in the schema metadata
            var columnDescriptors = new List<ColumnDescriptor>();
            if ((object) identity != null)
            {
                // The identity column is described separately, and its value may not be supplied
                // on add.
                columnDescriptors.Add(new ColumnDescriptor(identity.Name, ColumnValueOnAdd.Disallowed, CommonScalarType.Integer, true, null, null));
            }

            foreach (var columnName in heading.Keys)
            {
                var valueOnAdd = ColumnValueOnAdd.Optional;
                Expression tempDefault;
                if (!tempDefaults.TryGetValue(columnName.Name, out tempDefault) && defaults.ContainsKey(columnName))
                    valueOnAdd = ColumnValueOnAdd.Optional;

                // tempDefault is the non-literal default kept above for this column, or null when
                // the default was written into the DDL or there is none.
                columnDescriptors.Add(new ColumnDescriptor(columnName.Name, valueOnAdd, heading[columnName], false, tempDefault, null));
            }

            // The key list passed here is indexes, which was built from the Key characteristics,
            // and the identity column's name becomes the auto-number column.
            var tableDescriptor = new TableDescriptor(tempTableName, TableType.Temporary, columnDescriptors, indexes, (object) identity == null ? null : identity.Name, null);
            // The descriptor has to be registered before the entity is built, because
            // CreateTemporaryTableEntity looks the table up in SchemaMetadata.
            _metadataCache.SchemaMetadata.AddTableDescriptor(tableDescriptor);

            var entity = GetTemporaryTableEntity(cmd.Transaction, tempTableName);
            var tempTable = new SqlTemporaryTable(this, ConnectionString, tempTableName, characteristics, entity, sbComments.ToString(), sbWorkQueue.ToString(), owningTransaction, readIsolationLevel);

            // Add the table to the cache
            using (_metadataCache.GetLock())
            {
                _metadataCache.RegisterTemporaryTable(tempTable);
            }

            return tempTable;
        }

        /// <summary>
        /// Joins the prefix, table name and columns with double underscores, for example
        /// IX_&lt;table&gt;__a__b. The plain name is cut to 128 characters before it is quoted, so
        /// long names lose their trailing columns.
        /// </summary>
        private static string MakeIndexName(string prefix, string tempTableName, IEnumerable<string> key)
        {
            var sb = new StringBuilder(prefix);
            sb.Append(tempTableName);
            foreach (var col in key)
            {
                sb.Append("__");
                sb.Append(col);
            }

            if (sb.Length > MAX_IDENTIFIER_LENGTH)
                sb.Length = MAX_IDENTIFIER_LENGTH;

            return SqlCompiler.ToQuotedSqlIdentifier(sb.ToString());
        }

        /// <summary>
        /// Copies the heading into a mutable dictionary so that callers can replace entries, for
        /// example to add a collation or drop nullability.
        /// </summary>
        internal static IDictionary<Symbol, CommonScalarType> SchemaTableToHeading(DataTable schemaTable)
        {
            var retVal = new Dictionary<Symbol, CommonScalarType>();

            // Get editable heading
            foreach (var kvp in TSqlScriptGenerationContext.HeadingFromDataReaderSchemaTable(schemaTable))
                retVal.Add(kvp.Key, kvp.Value);

            return retVal;
        }

        /// <summary>
        /// Builds an entity from the characteristics-view rows. Each TYPE_NAME is parsed
        /// case-insensitively into SqlDbType, and Enum.Parse throws on an unknown name. A NULL
        /// scale becomes 0. The entity's key is the descriptor's first key, flagged as
        /// auto-numbered only when that key is the single auto-number column.
        /// </summary>
        private IEntity CreateTemporaryTableEntity(string tableName, IDataReader rdr)
        {
            var descriptor = SchemaMetadata.GetTableDescriptor(tableName);

            // Loop to get the columns and their descriptors
            var cols = new List<DataColumnDescriptor>();
            var nameOrd = rdr.GetOrdinal("COLUMN_NAME");
            var typeOrd = rdr.GetOrdinal("TYPE_NAME");
            var precOrd = rdr.GetOrdinal("COLUMN_PRECISION");
            var scaleOrd = rdr.GetOrdinal("COLUMN_SCALE");
            var collationOrd = rdr.GetOrdinal("COLUMN_COLLATION");
            var isNullOrd = rdr.GetOrdinal("IS_NULLABLE");
            while (rdr.Read())
            {
                var options = rdr.GetBoolean(isNullOrd) ? DataColumnDescriptorOptions.AllowDBNull : DataColumnDescriptorOptions.None;
                cols.Add(new DataColumnDescriptor
                (
                    rdr.GetString(nameOrd),
                    (SqlDbType)Enum.Parse(typeof(SqlDbType), rdr.GetString(typeOrd), true),
                    rdr.GetInt32(precOrd),
                    rdr.IsDBNull(scaleOrd) ? 0 : rdr.GetInt32(scaleOrd),
                    rdr.IsDBNull(collationOrd) ? null : rdr.GetString(collationOrd),
                    null,
                    options
                )
                );
            }

            // Build an entity for the temp table
            return new TemporaryTableEntity(tableName, this, descriptor.Keys[0], (descriptor.Keys[0].Count == 1) && (descriptor.Keys[0][0] == descriptor.AutoNumColumnName), new DataColumnDescriptorCollection(cols));
        }

        /// <summary>
        /// Builds prefix + core + "_" + 32 hex digits. With DbId 7 the prefix "##DB7_" has 6
        /// characters, which leaves 128 - 6 - 32 - 1 = 89 characters for the core name, and a
        /// longer core is cut. A null core gives prefix + "_" + guid.
        /// </summary>
        private string CreateTemporaryTableName(string coreName)
        {
            if (coreName == null)
                coreName = string.Empty;

            var prefix = TemporaryTableNamePrefix();
            var uniqueId = Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture);
            var maxNameLength = MAX_IDENTIFIER_LENGTH - prefix.Length - uniqueId.Length - 1;
            var shorterName = coreName.Substring(0, Math.Min(maxNameLength, coreName.Length));

            return InvariantCulture.Format("{0}{1}_{2}", prefix, shorterName, uniqueId);
        }

        /// <summary>
        /// Removes the descriptor first and the registry entry second, both under the cache lock.
        /// If the table was never registered, the descriptor is still removed before the registry
        /// call throws.
        /// </summary>
        internal void UnregisterTemporaryTable(SqlTemporaryTable table)
        {
            if ((object) table == null)
                throw new ArgumentNullException("table");

            // Attempt to remove the table and its descriptor.
            using (_metadataCache.GetLock())
            {
                _metadataCache.SchemaMetadata.RemoveTableDescriptor(table.Name);
                _metadataCache.UnregisterTemporaryTable(table.Name);
            }
        }

        #endregion

        #region IFilterProvider Members

        /// <summary>
        /// Runs a saved filter and records its matches in filterCriteria.FilterResult. With keys,
        /// the entity rows come from Get and only those found among the filter's results are kept.
        /// Without keys, each provided column becomes a formula field and the filter query fills
        /// the entity's table directly.
        /// </summary>
        protected DataSet GetFilteredData(DbTransaction transaction, ICommonDataService relatedDataService, FilterConfigurationDataSet filterCriteria, int filterId, NameValuePair[] keys)
        {
            if (relatedDataService == null)
                throw new InvalidOperationException(DoNotTranslate.ErrorMessage_FiltersNotSupported);

            if (keys == null)
                keys = new NameValuePair[0];

            // Get the schema for the result.
            var result = filterCriteria.Filter.FindByFilterID(filterId);
            IEntity entity;
            if (!relatedDataService.TryGetEntity(result.FilterTypeRow.ListName, out entity))
            {
                throw new InvalidOperationException(DoNotTranslate.ErrorMessage_InternalErrorFilterReferences);
            }

            var ds = InvariantCulture.NewDataSet();
            entity.FillSchema(ds, false);

            // Get the query and field formulas we would need for the filter.
            CommonFormulaEngine engine = QueryBuildingTools.CreateFormulaEngine_DisableAliasing_ResetEngineData(CreateFormulaEngine, null);
            FieldFormulasCollection collection;
            var processedFilterIds = new Dictionary<int, bool>();
            var filterQuery = BuildFilterQuery(transaction, filterCriteria, filterId, engine, out collection, processedFilterIds, relatedDataService, false);

            // In this branch the first column of each filter result row is treated as the primary
            // key value for Rows.Find. Find throws if the loaded table has no primary key.
            if (keys.Length != 0)
            {
                // Get the specific items to load.
                var limitingDataSet = Get(transaction, entity.TableName, null, keys);
                var specificItems = InvariantCulture.NewDataSet();

                // Get the filtered results.
                RunAdHocQuery(transaction, engine, collection, filterQuery, specificItems);

                // Copy the specific rows.
                var destination = ds.Tables[entity.TableName];
                var source = limitingDataSet.Tables[entity.TableName];
                foreach (var targetRow in specificItems.Tables[0].Rows.Cast<DataRow>())
                {
                    var datarow = source.Rows.Find(targetRow[0]);
                    if (datarow != null)
                    {
                        destination.ImportRow(datarow);
                        filterCriteria.FilterResult.AddFilterResultRow(result, Convert.ToString(targetRow[0], CultureInfo.InvariantCulture));
                    }
                }
            }
            else
            {
                // Underscores become spaces to form the names used in the field formulas.
                var tableName = entity.TableName.Replace("_", " ");

                // Retrieve the results of the filter directly into the dataset.
                foreach (DataColumnDescriptor descriptor in entity.ColumnDescriptors)
                {
                    if (!descriptor.Provided)
                        continue;

                    // For table sales_order and column order_id this builds "[sales order order
                    // id(sales order)]".
                    var qualifiedTableName = InvariantCulture.Format("[{0} {1}({0})]", tableName, descriptor.ColumnName.Replace("_", " "));
                    collection.Add(new FieldFormula(descriptor.ColumnName, qualifiedTableName, engine));
                }
                // The adapter maps its default table to entity.TableName, because ds already holds
                // the schema table created by FillSchema.
                ds = RunAdHocQuery(transaction, engine, collection, filterQuery, ds, entity.TableName, TempTableBuildLevel.None);

                // this should be the only filter result from this process
                ds.Tables[0].TableName = entity.TableName;
                foreach (DataRow dr in ds.Tables[entity.TableName].Rows)
                {
                    filterCriteria.FilterResult.AddFilterResultRow(result, Convert.ToString(dr[entity.PrimaryKeyName], CultureInfo.InvariantCulture));
                }
            }

            return ds;
        }

        /// <summary>
        /// Loads the requested child tables of a loaded primary table. Each requested table must be
        /// reachable through one of the entity's relations, or the method throws after loading the
        /// rest. DataSet relations are added at the end.
        /// </summary>
        protected void GetRelatedData(DbTransaction transaction, DataSet ds, [NotNull] string primaryTable, [CanBeNull] RelatedTableInfo[] relatedTables)
        {
            if (relatedTables == null || relatedTables.Length == 0)
                return;

            if (primaryTable == null)
                throw new ArgumentNullException("primaryTable");

            IEntity entity;
            if (!TryGetEntity(primaryTable, out entity))
                throw new ArgumentException(InvariantCulture.Format(DoNotTranslate.ErrorFormat_EntityNotFound, primaryTable), "primaryTable");

            // When the primary table has no rows, only the empty shapes of the related tables are
            // merged in and nothing is queried.
            if (ds.Tables[entity.TableName].Rows.Count <= 0)
            {
                ds.Merge(entity.GetEmpty(relatedTables));
                return;
            }

            var relationsToLoad = new List<string>();
            foreach (var rti in relatedTables)
                relationsToLoad.Add(rti.TableName);

            foreach (var rel in entity.RelatedTables)
            {
                foreach (var rti in relatedTables)
                {
                    if (rti.TableName == rel.ChildTableName)
                    {
                        GetRelatedDataForTable(transaction, ds, rel, rti);

                        // Data is loaded for every matching relation, but the name is removed from
                        // relationsToLoad only once. A table requested twice therefore leaves one
                        // copy behind unless two relations point to it, and the check below then
                        // throws.
                        if (!relationsToLoad.Contains(rel.ChildTableName))
                            break;

                        relationsToLoad.Remove(rel.ChildTableName);
                        break;
                    }
                }
            }

            if (relationsToLoad.Count > 0)
            {
                var unrelatedTableText = new StringBuilder();
                foreach (var childTableName in relationsToLoad)
                {
                    unrelatedTableText.Append(" ");
                    unrelatedTableText.Append(childTableName);
                }

                throw new ApplicationException(
                    InvariantCulture.Format(DoNotTranslate.ErrorFormat_FailedToLoadUnrelatedTables, primaryTable, unrelatedTableText));
            }

            // The relations are resolved through TryGetEntity, so they depend on which entities
            // the provider can see.
            EntityTools.AddRelations(TryGetEntity, ds);
        }

        /// <summary>
        /// Builds the filter's query text. The engine the helper creates is discarded.
        /// </summary>
        protected string BuildAdHocQuery(ICommonDataService relatedDataService, FilterConfigurationDataSet filterCriteria, int filterId)
        {
            CommonFormulaEngine engine;
            return QueryBuildingTools.BuildAdHocQuery(out engine, CreateFormulaEngine, relatedDataService, filterCriteria, filterId);
        }

        protected string BuildAdHocQuery([NotNull] DbTransaction transaction,
                                         CommonFormulaEngine engine,
                                         FieldFormulasCollection fieldFormulas,
                                         string whereClause)
        {
            // Uses the None build level, the first level RunAdHocQuery tries.
            return QueryBuildingTools.BuildAdHocQuery(transaction, engine, fieldFormulas, whereClause, TempTableBuildLevel.None);
        }

        protected void RunAdHocQuery(DbTransaction transaction, CommonFormulaEngine engine, FieldFormulasCollection fieldFormulas, string whereClause, DataSet dataSet)
        {
            // An empty table name makes RunAdHocQuery either fill the dataset's existing default
            // table or create a new one.
            RunAdHocQuery(transaction, engine, fieldFormulas, whereClause, dataSet, string.Empty, TempTableBuildLevel.None);
        }

        protected string BuildFilterQuery(DbTransaction transaction, FilterConfigurationDataSet filterCriteria, int filterId, CommonFormulaEngine engine,
                                          out FieldFormulasCollection fieldFormulas, Dictionary<int, bool> processedFilterIds, ICommonDataService relatedDataService, bool forReports)
        {
            // processedFilterIds is passed through to the helper, which receives it together with
            // the filter id.
            return QueryBuildingTools.BuildFilterQuery(transaction, CreateFormulaEngine, filterCriteria, filterId, engine, out fieldFormulas, processedFilterIds, relatedDataService,
                                                       forReports);
        }

        #endregion

        #region Compose queries

        /// <summary>
        /// Returns either a call to the entity's dp_&lt;table&gt;_get procedure, when that
        /// procedure takes the primary key, or a select filtered by primary key =
        /// testKeyParameterName. The insert and update scripts use it to read the written row back.
        /// </summary>
        protected string BuildTrivialSelectForEntity(IEntity entity, string testKeyParameterName)
        {
            var sb = new StringBuilder();

            var getSprocParameters = SchemaMetadata.GetGetSprocInfo(entity.TableName);

            // Do we have a get sproc for the entity?
            if (getSprocParameters != null && getSprocParameters.Contains(entity.PrimaryKeyName))
            {
                sb.AppendFormat("execute dbo.dp_{0}_get @{1} = {2}", entity.TableName, entity.PrimaryKeyName, testKeyParameterName);
            }
            else
            {
                // Build the select
                sb.Append(BuildSelect(entity));
                sb.AppendLine("where");
                sb.AppendFormat("  {0} = {1}", entity.PrimaryKeyName, testKeyParameterName);
                sb.AppendLine();
            }

            return sb.ToString();
        }

        private string BuildMultiKeySelect(IEntity entity, TableDescriptor tableDescriptor)
        {
            var sb = new StringBuilder();

            sb.Append(BuildSelect(entity));
            sb.AppendLine("where");

            var first = false;
            foreach (var columnName in tableDescriptor.Keys[0])
            {
                if (first)
                    sb.AppendLine("and");

                sb.AppendFormat("  {0} = @{0}", columnName);
                sb.AppendLine();

                first = true;
            }

            return sb.ToString();
        }

        /// <summary>
        /// Lists only the columns the entity marks as provided, then reads from dbo.&lt;read
        /// source&gt; as chosen by DetermineReadSource.
        /// </summary>
        private StringBuilder BuildSelect(IEntity entity)
        {
            var sb = new StringBuilder();

            // Build the select
            sb.AppendLine("select");

            var firstColumn = true;
            foreach (var cDescriptor in entity.ColumnDescriptors)
            {
                if (!cDescriptor.Provided)
                    continue;

                if (firstColumn)
                {
                    sb.Append("    ");
                    firstColumn = false;
                }
                else
                {
                    sb.Append("  , ");
                }

                sb.AppendLine(cDescriptor.ColumnName);
            }
            sb.AppendLine("from");

            sb.AppendFormat("  dbo.{0}", DetermineReadSource(entity));
            sb.AppendLine();

            return sb;
        }

        private string DetermineReadSource(IEntity entity)
        {
            //If the entity defines a readsource use it
            if (!string.IsNullOrEmpty(entity.ReadSource))
                return entity.ReadSource;

            //Otherwise check for a table_X_View, and if it exists, use it
            var viewName = entity.TableName + "_View";
            TableDescriptor td;
            if (SchemaMetadata.TryGetTableDescriptor(viewName, out td) && td.Type == TableType.View) 
                return viewName;

            // Fall through, we don't expect to use the *_View convention because entities specify it with readsource.
            Trace.Assert(td == null, "Entity " + entity.TableName + " does not have ReadSource defined, and there is a /table/ (not a view) named " + entity.TableName +
                "_View. Please fix this confusing situation.");

            //If not, use the entity tablename
            return entity.TableName;
        }

        // Builds the command to select a record
        private void PrepareSelectTextCommand(IEntity entity, DbCommand command, NameValuePair[] keys)
        {
            // Writes a select over the entity's provided columns, followed by an AND-joined
            // equality on each key, with one parameter per key.
            command.CommandType = CommandType.Text;

            var sb = new StringBuilder();

            // Clear paramaters
            command.Parameters.Clear();

            // Build the select
            sb.Append(BuildSelect(entity));

            if (keys != null && keys.Length > 0)
            {
                sb.AppendLine("WHERE");

                // Sort the keys by name.
                Array.Sort(keys, (x, y) => string.CompareOrdinal(x.Name, y.Name));

                // Add the where clause
                var first = true;
                foreach (var key in keys)
                {
                    if (first)
                        first = false;
                    else
                        sb.AppendLine("AND");

                    var paramName = "@" + key.Name;
                    sb.AppendLine(InvariantCulture.Format("     {0} = {1}", paramName, key.Name));

                    // Add the parameter
                    var param = command.CreateParameter();
                    // No DbType is set, so the parameter type is inferred from the value.
                    param.ParameterName = "@" + key.Name;
                    param.Value = key.Value;
                    command.Parameters.Add(param);
                }
            }

            command.CommandText = sb.ToString();
        }

        /// <summary>
        /// The distinct parent values form the IN list. Rows holding 5, 5 and 7 give [5, 7], and
        /// DBNull counts as a value. A parent table with no rows returns null so the caller can
        /// skip the query.
        /// </summary>
        private static IEnumerable<Expression> GetColumnValues([NotNull] DataTable parentTable, [NotNull] string columnName)
        {
            var column = parentTable.Columns[columnName];
            var keys = new HashSet<object>(parentTable.Rows.Cast<DataRow>().Select(row => row[column]));
            if (keys.Count == 0)
                return null;

            return keys.Select(value => new Expression(value));
        }

        /// <summary>
        /// Adds the child table's schema to ds and merges in the child rows. The rows are limited
        /// to those whose child key is among the parent key values, or the whole table is loaded
        /// when the relation has no child key.
        /// </summary>
        private void GetRelatedDataForTable(DbTransaction transaction, DataSet ds, RelatedTableEntry relatedTableEntry, RelatedTableInfo tableInfo)
        {
            var parentTable = ds.Tables[relatedTableEntry.ParentTableName];
            if (parentTable == null)
                throw new ApplicationException(InvariantCulture.Format(DoNotTranslate.ErrorFormat_TableNotFound, relatedTableEntry.ParentTableName));

            IEntity relatedEntity;
            if (!TryGetEntity(relatedTableEntry.ChildTableName, out relatedEntity))
                throw new ArgumentException(InvariantCulture.Format(DoNotTranslate.ErrorFormat_EntityNotFound, relatedTableEntry.ChildTableName), "relatedTableEntry");

            // The schema is filled before the early return below, so ds has the child table even
            // when no rows are loaded.
            relatedEntity.FillSchema(ds, tableInfo);

            Expression restriction;
            if (relatedTableEntry.ChildKeyName == null)
            {
                // Table has no foreign keys.  Just load the whole table.
                restriction = null;
            }
            else
            {
                // Build an "In list" using the values from the parent column, and filter the child table on that column.

                // Get the set of values the in list will allow.  If there aren't any, don't bother running the query.
                var inListValues = GetColumnValues(parentTable, relatedTableEntry.ParentKeyName);
                if (inListValues == null)
                    return;

                restriction = new FieldReference(relatedTableEntry.ChildKeyName).In(inListValues);
            }

            ds.Merge(GetFilteredViewAsDataSet(transaction, relatedEntity, tableInfo, restriction));
        }

        /// <summary>
        /// Reads a related table through a script into a new DataTable named after info.TableName
        /// and wraps it in a DataSet for merging. The requested fields default to all of the
        /// entity's columns.
        /// </summary>
        private DataSet GetFilteredViewAsDataSet(DbTransaction transaction, [NotNull] IEntity relatedEntity, [NotNull] RelatedTableInfo info, [CanBeNull] Expression restriction)
        {
            IEnumerable<string> fieldNames;
            if (info.Fields.Count <= 0)
            {
                // Select columns from the table
                fieldNames = relatedEntity.ColumnDescriptors.Select(cd => cd.ColumnName);
            }
            else
            {
                // Select columns from info.Fields
                var potentialFields = info.Fields;
                fieldNames = potentialFields;
            }

            // A plain TableReference is used, not a PhysicalTableReference, so GetTableDescriptor
            // may resolve it to a <name>_View descriptor.
            var queryForm = new TableReference(info.TableName).Restrict(restriction).DropAllBut(fieldNames.Select(name => new FieldReference(name)));
            var script = CreateScript();
            script.Comment("Get related data");
            script.ReadQuery(queryForm);

            var retVal = InvariantCulture.NewDataTable(info.TableName);

            // The script defines no parameters, so it runs with an empty argument list on the
            // caller's transaction.
            using (var rdr = ExecuteScriptReader(script, transaction))
            {
                retVal.Load(rdr);
            }

            return InvariantCulture.NewDataSet(retVal);
        }

        /// <summary>
        /// Runs filter or ad hoc query text into dataSet. If SQL Server rejects the query with one
        /// of the two table-limit errors, the method calls itself with the next build level: None,
        /// then SubQueries, then TableFunctions, then Views. The default case throws, so there are
        /// at most three retries.
        /// </summary>
        private DataSet RunAdHocQuery(DbTransaction transaction, CommonFormulaEngine engine, FieldFormulasCollection fieldFormulas, string whereClause, DataSet dataSet, string tableName, TempTableBuildLevel buildLevel)
        {
            var trace = new TimingTrace();
            trace.Begin("BuildAdHocQuery()", TimingTrace.ShowTrace);

            var queryText = QueryBuildingTools.BuildAdHocQuery(transaction, engine, fieldFormulas, whereClause, buildLevel);
            trace.End();

            trace.Begin("RunAdHocQuery()", TimingTrace.ShowTrace);

            // Create the command
            using (var cmd = CreateCommand(CommandType.Text, queryText))
            {
                cmd.Connection = transaction.Connection;
                cmd.Transaction = transaction;
                // The query's parameter values come from the same engine that generated the text.
                QueryBuildingTools.AddQueryParameters(cmd, engine);

                // Create the adapter
                var adapter = CreateAdapter();
                cmd.CommandType = CommandType.Text;
                adapter.SelectCommand = cmd;

                var tablesTrace = new TimingTrace();
                tablesTrace.Begin("configure table", TimingTrace.ShowTrace);

                // Get and set tableName
                DataTable stringishTable = null;
                // tableName must be non-null. An existing dataset with a named target gets a
                // mapping. On a retry above None with no name, neither branch runs, and Fill uses
                // the table named "Table" created on the first attempt.
                if (dataSet.Tables.Count > 0 && tableName.Length > 0)
                {
                    adapter.TableMappings.Add("Table", tableName);
                }
                else if (buildLevel == TempTableBuildLevel.None)
                {
                    var singleView = InvariantCulture.NewDataTable("Table");
                    dataSet.Tables.Add(singleView);

                    // Opportunistically load the table in a special way if it would improve performance.  This is not yet a catch-all case and may not be correct.
                    if (!engine.AddEntityFieldFormula)
                    {
                        // For special-case string improvements.
                        stringishTable = singleView;
                    }

                    // The engine adds its own data columns first. The formula loop then adds any
                    // remaining fields as object-typed columns.
                    engine.AddDataColumnsToTable(singleView);

                    foreach (FieldFormula formula in fieldFormulas)
                    {
                        if (!singleView.Columns.Contains(formula.FieldName))
                        {
                            var col = singleView.Columns.Add(formula.FieldName, typeof(object));
                            // A formula that needs evaluation but is not recalculated on row
                            // change is evaluated once and stored as the column's DefaultValue.
                            // Every loaded row then gets that value without further evaluation.
                            if (formula.NeedsEvaluation && !formula.TextWithFormulas.ShouldRecalculate(CurrentRowChangedReason.Instance))
                            {
                                col.DefaultValue = FormulaEngine.EvaluateResult(formula.TextWithFormulas.Value);
                                formula.NeedsEvaluation = false;
                            }
                        }
                    }
                }
                tablesTrace.End();

                tablesTrace.Begin("access database", TimingTrace.ShowTrace);
                try
                {
                    var stopwatch = Stopwatch.StartNew();
                    // Only the table created above for an engine without entity field formulas is
                    // loaded through the string-interning reader. Every other case uses
                    // adapter.Fill.
                    if (stringishTable == null)
                    {
                        adapter.Fill(dataSet);
                    }
                    else
                    {
                        LoadWithStringInterningDataReader(cmd, stringishTable);
                    }

                    stopwatch.Stop();

                    Logger.Info(InvariantCulture.Format(DoNotTranslate.ErrorFormat_RunAdHocQueryElapsedMilliseconds, stopwatch.ElapsedMilliseconds));
                }
                catch (System.Data.SqlClient.SqlException ex)
                {
                    // The query text is attached to the exception under SqlExceptionAdHocQuery, so
                    // handlers further up can see it even when the error is rethrown.
                    ex.Data["SqlExceptionAdHocQuery"] = queryText;
                    Logger.Warning(InvariantCulture.Format(DoNotTranslate.ErrorFormat_QueryCausedSqlException, queryText));

                    if (ex.Number == MAX_TABLES_EXCEEDED || ex.Number == QUERY_EXCEEDED_TABLE_LIMIT)
                    {
                        // This isn't supposed to happen, but it does.  Rerun the query with a different build level.
                        // BEWARE OF INFINITE LOOPS HERE.
                        Logger.Warning(InvariantCulture.Format(DoNotTranslate.ErrorFormat_TempTableBuildLevelLoggerWarning, buildLevel, ex.Number));
                        TempTableBuildLevel newLevel;
                        switch (buildLevel)
                        {
                            case TempTableBuildLevel.None:
                                newLevel = TempTableBuildLevel.SubQueries;
                                break;
                            case TempTableBuildLevel.SubQueries:
                                newLevel = TempTableBuildLevel.TableFunctions;
                                break;
                            case TempTableBuildLevel.TableFunctions:
                                newLevel = TempTableBuildLevel.Views;
                                break;
                            default:
                                throw new NotImplementedException(InvariantCulture.Format(DoNotTranslate.ErrorFormat_TempTableBuildLevelCannotProcess, buildLevel), ex);
                        }
                        return RunAdHocQuery(transaction, engine, fieldFormulas, whereClause, dataSet, tableName, newLevel);
                    }

                    throw;
                }

                tablesTrace.End();
            }
            trace.End();
            return dataSet;
        }

        /// <summary>
        /// Loads the data using an <see cref="StringInterningDataReader"/>, which saves a small amount of memory when loading a string-heavy table.
        /// </summary>
        /// <param name="command">The command whose results shall be read.</param>
        /// <param name="table">The data table to populate.</param>
        private static void LoadWithStringInterningDataReader(DbCommand command, DataTable table)
        {
            // Every result column must already exist in the table, or the method throws. Each
            // column's DataType is reset to the reader's CLR type, which DataTable allows only
            // while the table has no rows, so the table must still be empty.
            using (var rdr = new StringInterningDataReader(command.ExecuteReader()))
            {
                for (var i = 0; i < rdr.FieldCount; ++i)
                {
                    var name = rdr.GetName(i);
                    var clrType = rdr.GetFieldType(i);
                    var addedColumn = table.Columns[name];
                    if (addedColumn != null)
                    {
                        addedColumn.DataType = clrType;
                    }
                    else
                    {
                        throw new InvalidOperationException(DoNotTranslate.ErrorMessage_TableMissingQueryColumn);
                    }
                }

                table.Load(rdr);
            }
        }

        #endregion

        #region Helpers

        private void AddWhereClauseForAdapterCommand(DbCommand cmd, IEntity entity, IEnumerable<string> selectionColumns, StringBuilder sb)
        {
            sb.AppendLine("where");

            // Add the selection columns to the where clause.
            var first = true;
            var firstParam = 0;
            foreach (var colName in selectionColumns)
            {
                var param = CreateParameter(entity.ColumnDescriptors[colName], DataRowVersion.Original);
                cmd.Parameters.Insert(firstParam++, param);

                if (!first)
                    sb.AppendLine("and");

                if (entity.ColumnDescriptors[param.SourceColumn].AllowDBNull)
                {
                    sb.AppendFormat("\t(({0} = {1}) OR ({0} IS NULL AND {1} IS NULL))", param.SourceColumn, param.ParameterName);
                }
                else
                {
                    sb.AppendFormat("\t{0} = {1}", param.SourceColumn, param.ParameterName);
                }

                sb.AppendLine();
                first = false;
            }
        }

        #endregion

        #region Facts about the database

        /// <summary>
        /// SQL Server identifiers are limited to 128 characters. This caps temporary table names,
        /// index names and the version output parameter.
        /// </summary>
        private const int MAX_IDENTIFIER_LENGTH = 128;

        #endregion

        /// <summary>
        /// Drops the shared metadata cache for this server and catalog, so the next provider for it
        /// starts a new cache. It also clears every SqlClient connection pool in the process, not
        /// only this database's. Providers created earlier keep their reference to the removed
        /// cache.
        /// </summary>
        public static void ClearCache(string serverName, string catalogName)
        {
            MetadataCache.Remove(serverName, catalogName);
            System.Data.SqlClient.SqlConnection.ClearAllPools();
        }

        #region MetadataCache Nested Type

        /// <summary>
        /// Holds the shared per-database state. Callers wrap every access in GetLock, and the same
        /// thread may nest locks. The single shared connection is opened on demand and closed when
        /// the outermost lock is released with no temporary tables registered.
        /// </summary>
        private class MetadataCache
        {
            #region Static Management

            private static readonly object _staticSynch = new object();
            private static readonly IDictionary<string, IDictionary<string, MetadataCache>> _staticMetadataCache = new Dictionary<string, IDictionary<string, MetadataCache>>();

            /// <summary>
            /// Looks up or creates the cache in a two-level dictionary keyed by DataSource, then
            /// InitialCatalog. A newly created cache is returned without verification. An existing
            /// one is verified under its own lock after the static lock is released, so the
            /// database round trip does not block other lookups.
            /// </summary>
            public static MetadataCache Get(System.Data.SqlClient.SqlConnectionStringBuilder connectionString, ISchemaMetadata baseMetadata, ILanguageProvider languageProvider)
            {
                var serverName = connectionString.DataSource;
                var catalogName = connectionString.InitialCatalog;

                MetadataCache retVal;
                lock (_staticSynch)
                {
                    IDictionary<string, MetadataCache> cachesForServer;
                    if (!_staticMetadataCache.TryGetValue(serverName, out cachesForServer))
                    {
                        cachesForServer = new Dictionary<string, MetadataCache>();
                        _staticMetadataCache.Add(serverName, cachesForServer);
                    }

                    if (!cachesForServer.TryGetValue(catalogName, out retVal))
                    {
                        retVal = new MetadataCache(connectionString, baseMetadata, languageProvider);
                        cachesForServer.Add(catalogName, retVal);
                        return retVal;
                    }
                }


                using (retVal.GetLock())
                {
                    retVal.Verify();
                }

                return retVal;
            }

            public static void Remove(string serverName, string catalogName)
            {
                MetadataCache removed;
                lock (_staticSynch)
                {
                    // Monitor is reentrant, so this inner lock simply re-enters the lock already
                    // held.
                    lock (_staticSynch)
                    {
                        IDictionary<string, MetadataCache> cachesForServer;
                        if (!_staticMetadataCache.TryGetValue(serverName, out cachesForServer))
                            return;

                        if (!cachesForServer.TryGetValue(catalogName, out removed))
                            return;

                        cachesForServer.Remove(catalogName);
                    }

                    // Only the registry is cleared and the shared connection closed. The
                    // SqlTemporaryTable objects themselves are not disposed here.
                    removed._temporaryTables.Clear();
                    removed.EnsureConnectionClosed();
                }
            }

            #endregion

            private readonly object _synch = new object();
            private readonly ILanguageProvider _languageProvider;
            private readonly System.Data.SqlClient.SqlConnectionStringBuilder _connectionString;
            private DbConnection _connection;
            private DatabaseIdentifier _instanceIdentifier;
            /// <summary>
            /// Counts the nested GetLock holds of the thread that owns _synch. It is used both to
            /// assert the lock is held and to decide when the connection can close.
            /// </summary>
            private int _lockCount;
            private readonly ConcurrentDictionary<string, SqlTemporaryTable> _temporaryTables;

            /// <summary>
            /// Wraps the base schema from the first provider created for this database and receives
            /// the temporary table descriptors added and removed at runtime.
            /// </summary>
            public readonly DynamicSchemaMetadata SchemaMetadata;

            private MetadataCache(System.Data.SqlClient.SqlConnectionStringBuilder connectionString, ISchemaMetadata baseSchema, ILanguageProvider languageProvider)
            {
                _connectionString = connectionString;
                _temporaryTables = new ConcurrentDictionary<string, SqlTemporaryTable>();
                UniqueIdentifierCache = new Dictionary<IEntity, UniqueIdentifierCacheEntry>();
                SchemaMetadata = new DynamicSchemaMetadata(baseSchema);
                _languageProvider = languageProvider;
            }

            /// <summary>
            /// Checks only when an identity has been recorded. GetOpenedConnection compares
            /// identities only when it has to reopen the connection, so an already open connection
            /// is not rechecked. A changed database with registered temporary tables makes it
            /// throw.
            /// </summary>
            private void Verify()
            {
                Trace.Assert(_lockCount != 0);

                // If we've never opened a connection, who cares?
                if ((object)_instanceIdentifier == null)
                    return;

                // Verify that the database is the same as the last time we saw it.  If not, free up temp tables, and throw.
                GetOpenedConnection();
            }

            /// <summary>
            /// Identifies the database by server data source, name, id and creation date. Servers
            /// reporting version 9.0 or later are queried through sys.databases, and older ones
            /// through master..sysdatabases.
            /// </summary>
            private static DatabaseIdentifier GetId(DbConnection connection)
            {
                var cmd = connection.CreateCommand();

                if (connection.ServerVersion != null && new Version(connection.ServerVersion) >= new Version(9, 0))
                {
                    cmd.CommandText = "SELECT name, database_id, create_date FROM sys.databases WHERE database_id = DB_ID();";
                }
                else
                {
                    // Compatibility mode for SQL Server 2000.
                    cmd.CommandText = "SELECT name, CONVERT(int, dbid) AS database_id, crdate as create_date FROM master..sysdatabases WHERE name = DB_NAME();";
                }
                cmd.CommandType = CommandType.Text;
                
                using (var rdr = cmd.ExecuteReader())
                {
                    // The database has to be visible in the catalog view, or the method throws.
                    if (!rdr.Read())
                        throw new Exception(DoNotTranslate.ErrorMessage_InternalErrorCannotReadDatabase);

                    var retValName = rdr.GetString(0);
                    var retValId = rdr.GetInt32(1);
                    var retValDate = rdr.GetDateTime(2);
                    return new DatabaseIdentifier(connection.DataSource, retValName, retValId, retValDate);
                }
            }

            #region Locking

            /// <summary>
            /// Must be disposed on the same thread that acquired it, because Monitor.Exit in
            /// OnRelease throws a SynchronizationLockException on any other thread.
            /// </summary>
            public IDisposable GetLock()
            {
                Monitor.Enter(_synch);
                ++_lockCount;
                return new Sentinel(this);
            }

            private class Sentinel : IDisposable
            {
                private readonly MetadataCache _cache;

                public Sentinel(MetadataCache cache)
                {
                    _cache = cache;
                }

                public void Dispose()
                {
                    _cache.OnRelease();
                }
            }

            /// <summary>
            /// The connection is closed before Monitor.Exit, so no other thread can be using it at
            /// that moment.
            /// </summary>
            private void OnRelease()
            {
                --_lockCount;
                if (_lockCount == 0 && _temporaryTables.Count == 0)
                    EnsureConnectionClosed();

                Monitor.Exit(_synch);
            }

            #endregion

            /// <summary>
            /// Reading it opens the shared connection if no identity is known yet. The lock must
            /// already be held.
            /// </summary>
            public DatabaseIdentifier InstanceIdentifier
            {
                get
                {
                    Trace.Assert(_lockCount != 0);

                    if (_instanceIdentifier == null)
                        GetOpenedConnection();

                    return _instanceIdentifier;
                }
            }

            /// <summary>
            /// Names are expected to be unique, which the GUID in each generated name provides, and
            /// a duplicate throws.
            /// </summary>
            public void RegisterTemporaryTable(SqlTemporaryTable table)
            {
                if (!_temporaryTables.TryAdd(table.Name, table))
                    throw new InvalidOperationException(InvariantCulture.Format(DoNotTranslate.ErrorFormat_CannotRegisterDuplicateTempTable, table.Name));
            }

            /// <summary>
            /// Throws for a name that is not registered, so each table can be unregistered only
            /// once.
            /// </summary>
            public void UnregisterTemporaryTable(string tableName)
            {
                SqlTemporaryTable tempTable;
                if (!_temporaryTables.TryRemove(tableName, out tempTable))
                    throw new InvalidOperationException(InvariantCulture.Format(DoNotTranslate.ErrorFormat_CannotUnregisterUnknownTempTable, tableName));
            }

            public bool TryGetTemporaryTable(string name, out SqlTemporaryTable table)
            {
                return _temporaryTables.TryGetValue(name, out table);
            }

            /// <summary>
            /// A plain Dictionary that AllocateUniqueIdentifier reads and writes only while holding
            /// this cache's lock.
            /// </summary>
            public Dictionary<IEntity, UniqueIdentifierCacheEntry> UniqueIdentifierCache { get; private set; }

            /// <summary>
            /// Creates the connection lazily from the stored connection string. Each time it has to
            /// be opened, the database identity is read again. If a database was dropped and
            /// recreated under the same name, its creation date differs, and
            /// OnDatabaseInstanceChanged is called.
            /// </summary>
            public DbConnection GetOpenedConnection()
            {
                Trace.Assert(_lockCount != 0);

                if (_connection == null)
                    _connection = new System.Data.SqlClient.SqlConnection(_connectionString.ToString());

                if (_connection.State != ConnectionState.Open)
                {
                    _connection.Open();
                    var newId = GetId(_connection);
                    if (_instanceIdentifier == null)
                    {
                        _instanceIdentifier = newId;
                    }
                    else if (newId != _instanceIdentifier)
                    {
                        OnDatabaseInstanceChanged(newId);
                    }
                }

                return _connection;
            }

            private void EnsureConnectionClosed()
            {
                if (_connection == null)
                    return;

                _connection.Dispose();
                _connection = null;
            }

            /// <summary>
            /// With no temporary tables registered, the new identity is adopted silently. Otherwise
            /// the connection is closed and the method throws, because the registered temporary
            /// tables were created under the previous identity.
            /// </summary>
            private void OnDatabaseInstanceChanged(DatabaseIdentifier newIdentifier)
            {
                if (_temporaryTables.Count == 0)
                {
                    _instanceIdentifier = newIdentifier;
                    return;
                }

                EnsureConnectionClosed();
                throw new Exception(StringFormatter.Format(SqlServerStrings.ErrorFormat_DatabaseChangedMustRestart(_languageProvider.Language), _instanceIdentifier.CatalogName, _instanceIdentifier.ServiceName));
            }
        }

        /// <summary>
        /// Two identifiers are equal only when data source, catalog name, database id and creation
        /// date all match. The hash uses only data source and id, which is consistent because equal
        /// identifiers share those.
        /// </summary>
        private class DatabaseIdentifier
        {
            private readonly DateTime _creationDate;

            public DatabaseIdentifier(string serviceName, string catalogName, int dbId, DateTime creationDate)
            {
                _creationDate = creationDate;
                ServiceName = serviceName;
                CatalogName = catalogName;
                DbId = dbId;
            }

            public override bool Equals(object obj)
            {
                var other = obj as DatabaseIdentifier;
                if (other == null)
                    return false;

                return DbId == other.DbId && ServiceName == other.ServiceName && CatalogName == other.CatalogName && _creationDate == other._creationDate;
            }

            public override int GetHashCode()
            {
                return ServiceName.GetHashCode() ^ DbId;
            }

            /// <summary>
            /// Handles nulls before calling Equals, so comparing an identifier with null, as the
            /// cache code does, returns false without throwing.
            /// </summary>
            public static bool operator ==(DatabaseIdentifier a, DatabaseIdentifier b)
            {
                if (ReferenceEquals(a, b))
                    return true;

                if ((object)a == null || (object)b == null)
                    return false;

                return a.Equals(b);
            }

            public static bool operator !=(DatabaseIdentifier a, DatabaseIdentifier b)
            {
                return !(a == b);
            }

            /// <summary>
            /// The text shows only the data source and id, not the catalog name or creation date.
            /// </summary>
            public override string ToString()
            {
                return InvariantCulture.Format("DatabaseIdentifier(\"{0}\", {1})", ServiceName, DbId);
            }

            public string ServiceName { get; private set; }
            public string CatalogName { get; private set; }
            public int DbId { get; private set; }
        }

        #endregion

        #region UniqueIdentifierCacheEntry Nested Type

        /// <summary>
        /// LastIdentifierUsed is the last id handed out, and LastIdentifierInBlock is the last id
        /// in the reserved block. A new entry starts both at 0.
        /// </summary>
        private class UniqueIdentifierCacheEntry
        {
            public int LastIdentifierUsed;
            public int LastIdentifierInBlock;

            /// <summary>
            /// Reserves a block through dbo.COMMON_dp_Allocate_Unique_Identifiers in a serializable
            /// transaction on the caller's open connection. A first value of 201 with block size 50
            /// sets LastIdentifierUsed to 200 and LastIdentifierInBlock to 250.
            /// </summary>
            internal void Update(IEntity entity, DbConnection cxn)
            {
                int? firstValue = null;
                int? blockSize = null;

                using (var txn = cxn.BeginTransaction(IsolationLevel.Serializable))
                using (var cmd = cxn.CreateCommand())
                {
                    cmd.Transaction = txn;
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = "dbo.COMMON_dp_Allocate_Unique_Identifiers";

                    var tableParam = cmd.CreateParameter();
                    var blockSizeParam = cmd.CreateParameter();
                    var firstValueParam = cmd.CreateParameter();

                    tableParam.ParameterName = "@table_name";
                    tableParam.Value = entity.TableName;

                    blockSizeParam.ParameterName = "@block_size";
                    blockSizeParam.Direction = ParameterDirection.Output;
                    blockSizeParam.DbType = DbType.Int32;

                    firstValueParam.ParameterName = "@first_value";
                    firstValueParam.Direction = ParameterDirection.Output;
                    firstValueParam.DbType = DbType.Int32;

                    cmd.Parameters.Add(tableParam);
                    cmd.Parameters.Add(blockSizeParam);
                    cmd.Parameters.Add(firstValueParam);

                    cmd.ExecuteNonQuery();

                    // A DBNull first value means the procedure returned no block for this table,
                    // and blockSize is then left unread.
                    if (!(firstValueParam.Value is DBNull))
                    {
                        firstValue = (int)firstValueParam.Value;
                        blockSize = (int)blockSizeParam.Value;
                    }

                    // The transaction is committed before the unsupported-table check, so that
                    // check throws after the commit.
                    txn.Commit();

                    if (!firstValue.HasValue)
                        throw new ArgumentOutOfRangeException("entity", InvariantCulture.Format(DoNotTranslate.ErrorFormat_EntityUniqueIdentifierNotSupported, entity.TableName));

                    var lastValue = firstValue.Value + blockSize.Value - 1;
                    // The new block must end past the previous one. For a new entry the previous
                    // end is 0, so any block ending at 1 or higher is accepted.
                    if (lastValue <= LastIdentifierInBlock)
                        throw new Exception(InvariantCulture.Format(DoNotTranslate.ErrorFormat_UniqueIdentifierCacheOutOfSynch, entity.TableName));

                    LastIdentifierUsed = firstValue.Value - 1;
                    LastIdentifierInBlock = lastValue;
                }
            }
        }

        #endregion

        #region Miscellaneous

        /// <summary>
        /// Only the true-table and false-table symbols have a binding type here, and any other name
        /// throws. Derived providers can override this to add more.
        /// </summary>
        public virtual ICommonType GetValueBindingType(Symbol name)
        {
            if (name == Symbols.TrueTable || name == Symbols.FalseTable)
                return CommonTableType.EmptyHeadingInstance;

            throw new ArgumentException(InvariantCulture.Format(DoNotTranslate.ErrorFormat_BindingNotFoundForSymbol, name));
        }

        /// <summary>
        /// Resolves a table reference to a descriptor. Unless the reference is physical or already
        /// ends in _View, an existing &lt;name&gt;_View descriptor is preferred. For example, a
        /// reference to orders returns the orders_View descriptor when one exists, without checking
        /// whether it is really a view. An unknown name throws.
        /// </summary>
        public TableDescriptor GetTableDescriptor(TableReference tableReference)
        {
            TableDescriptor retVal;

            var skipView = tableReference is PhysicalTableReference;

            // It would be nice if the client declared whether referenced tables were actually views and whether queries were over base tables or views; but those
            // are big features with more fairly deep architecture needs.  In the meantime we can apply a heuristic in the case that the transform didn't
            // catch it, which checks whether we have a view for the table (named x_View) or we have a base table where we expected a view.
            // Typically this is because the client is using DIRECT syntax without a view, typically trying to save time because they don't know they need to
            // do something different for advanced features like ledgers.
            if (!skipView && !StringOrdinal.EndsWith(tableReference.Name, "_View"))
            {
                TableDescriptor viewDescriptor;
                var viewName = tableReference.Name + "_View";
                if (SchemaMetadata.TryGetTableDescriptor(viewName, out viewDescriptor))
                {
                    return viewDescriptor;
                }
            }

            if (!SchemaMetadata.TryGetTableDescriptor(tableReference.Name, out retVal))
                throw new ArgumentException(InvariantCulture.Format(DoNotTranslate.ErrorFormat_TableReferenceNotDefined, tableReference));

            return retVal;
        }

        #endregion

        #region Script Command Execution

        /// <summary>
        /// With database id 12 the prefix is "##DB12_". Reading InstanceIdentifier may open the
        /// shared connection, and that is why the lock is taken here.
        /// </summary>
        private string TemporaryTableNamePrefix()
        {
            using (_metadataCache.GetLock())
                return InvariantCulture.Format("##DB{0}_", _metadataCache.InstanceIdentifier.DbId);
        }

        private readonly MetadataCache _metadataCache;
        /// <summary>
        /// A single generated symbol shared by all instances, used as the only parameter of the
        /// temporary table characteristics query.
        /// </summary>
        private static readonly Symbol _entityParamName = Symbol.Generate("entityName");

        #endregion

        /// <summary>
        /// Returns the shared dynamic metadata, meaning the base schema plus any registered
        /// temporary tables, so every provider for the same database sees the same descriptors.
        /// </summary>
        public ISchemaMetadata SchemaMetadata
        {
            get
            {
                return _metadataCache.SchemaMetadata;
            }
        }
        /// <summary>
        /// The base schema passed to this instance's constructor, kept as given even when the
        /// shared cache was built from another provider's schema.
        /// </summary>
        public ISchemaMetadata StaticSchemaMetadata
        {
            get;
            private set;
        }

        /// <summary>
        /// Set once in the constructor from the schedulers passed in or loaded from the constraint
        /// assemblies.
        /// </summary>
        public ICollection<IDataConstraintTestScheduler> ConstraintTestSchedulers
        {
            get;
            private set;
        }
    }
}
