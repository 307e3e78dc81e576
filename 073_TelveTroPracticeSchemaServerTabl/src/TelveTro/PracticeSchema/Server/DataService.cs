/*
 * Serves one practice database: reads and writes run inside request contexts created here, and all
 * of them reach the database through one Gateway that is built on first use from the
 * authorization's data source and catalog. A save first passes a license check, then opens a write
 * context, starts a changeset and lets per-table modules adjust the incoming DataSet. It commits
 * only when no row errors remain, after which queued actions store recorded events, send emails
 * and refresh firm settings or option lists. Isolation levels come from the configuration file and
 * from two scoped flags that some callers set while seizing a context. Database administration,
 * report preparation in rolled-back transactions, benefit-year closing and static retry helpers
 * complete the class.
 */
#region using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataAccess.SqlServer;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.License;
using TelveTro.Common.Log;
using TelveTro.Common.Schema;
using TelveTro.Common.Security;
using TelveTro.Common.TypedDataSets;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.License;
using TelveTro.PracticeSchema.Online;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.Server.TableModules;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;
using TelveTro.PracticeSchema.Reports.Variables.Data;

#endregion // using Directives

namespace TelveTro.PracticeSchema.Server
{
    /// <summary>
    ///     Data service.
    /// </summary>
    public sealed class DataService : CommonDataService, IDataService
    {

        #region static Constructor

        /// <summary>
        /// Runs once per process, before any instance exists, so the constraint assembly and the
        /// translated columns are registered before the first Gateway or query is built.
        /// </summary>
        static DataService()
        {
            // Registers this assembly with Gateway so that constraints defined in it are known to
            // every gateway created later.
            Gateway.AddConstraintAssembly(Assembly.GetExecutingAssembly());
            ConfigureQueryBuildingTools();
        }

        #endregion // static Constructor

        #region Public Static Methods

        /// <summary>
        /// Public so the same translation setup can be applied outside the static constructor; each
        /// call marks the two description columns as needing translation when queries are built.
        /// </summary>
        public static void ConfigureQueryBuildingTools()
        {
            QueryBuildingTools.ColumnNeedsTranslation(PrivilegeEntity.Description);
            QueryBuildingTools.ColumnNeedsTranslation(StaffGroupingTypeEntity.Description);
        }

        #endregion // Public Static Methods

        #region Constructors

        /// <summary>
        /// Each instance built here gets a fresh TimeZoneCache, while clones reuse the cache of the
        /// instance they came from.
        /// </summary>
        public DataService(AuthorizationToken authorization, PracticeLicenseData license, IServiceLocator services, IConnectionManager connectionManager) : this(authorization, license, new TimeZoneCache(), services, connectionManager)
        {
        }



        /// <summary>
        ///     Internal constructor for creating data service instances.
        /// </summary>
        /// <param name="authorization"> Authorization token </param>
        /// <param name="license"> Practice license </param>
        /// <param name="timeZoneCache"> Shared time zone cache </param>
        /// <param name="services"> Application services </param>
        /// <param name="connectionManager"> Connection manager </param>
        private DataService([NotNull] AuthorizationToken authorization, [NotNull] PracticeLicenseData license, [NotNull] TimeZoneCache timeZoneCache,
            [NotNull] IServiceLocator services, [NotNull] IConnectionManager connectionManager) : base(services)
        {
            // All five arguments are checked before any field is assigned, so a failed check never
            // leaves a half-built service.
            if(authorization == null)
            {
                throw new ArgumentNullException(nameof(authorization));
            }
            if(license == null)
            {
                throw new ArgumentNullException(nameof(license));
            }
            if(timeZoneCache == null)
            {
                throw new ArgumentNullException(nameof(timeZoneCache));
            }
            if(services == null)
            {
                throw new ArgumentNullException(nameof(services));
            }
            if(connectionManager == null)
            {
                throw new ArgumentNullException(nameof(connectionManager));
            }

            _connectionManager = connectionManager;
            _license = license;
            _authorization = authorization;
            _timeZoneCache = timeZoneCache;
        }

        #endregion // Constructors

        #region Private Members

        /// <summary>
        /// Runs the integrity check with informational messages suppressed and all errors reported,
        /// so any SqlException it raises is an integrity finding; used only by the CheckDatabase
        /// operation.
        /// </summary>
        private const string DBCCCHECKDB_COMMAND_TEXT = "DBCC CHECKDB WITH NO_INFOMSGS, ALL_ERRORMSGS, DATA_PURITY;";

        /// <summary>
        /// Shared with every clone made through Clone, so time zone lookups cached by one instance
        /// are visible to the others.
        /// </summary>
        private readonly TimeZoneCache _timeZoneCache;
        /// <summary>
        /// Scoped flag read by DefaultWriteIsolationLevel: while it is bound to true, a newly
        /// seized write context uses the read isolation level instead.
        /// </summary>
        private readonly DynamicallyBindable<bool> _useReadForWriteIsolation = new DynamicallyBindable<bool>(false);
        /// <summary>
        /// Scoped flag read by DefaultWriteIsolationLevel: while it is bound to true, a newly
        /// seized write context uses the time-entry isolation level. The read flag above is checked
        /// first and wins when both are set.
        /// </summary>
        private readonly DynamicallyBindable<bool> _useTimeEntryLevelForWriteIsolation = new DynamicallyBindable<bool>(false);
        /// <summary>
        /// Created lazily by the Gateway property and never replaced, so one instance keeps one
        /// gateway for its whole life; a clone starts with null and builds its own.
        /// </summary>
        private Gateway _gateway;
        private readonly AuthorizationToken _authorization;
        private readonly PracticeLicenseData _license;
        private readonly IConnectionManager _connectionManager;

        #endregion // Private Members

        #region Public Properties

        /// <summary>
        ///     Whether the server appears to be a managed instance in Azure SQL Database.
        /// </summary>
        public bool RunningInManagedAzure
        {
            get
            {
                // Asks the data access provider each time it is read; nothing is cached here.
                return ManagedAzureCheckerServer.RunningInManagedAzure(DataAccessProvider);
            }
        }

        #endregion // Public Properties

        #region Private Properties

        /// <summary>
        /// Builds the gateway on first access from the authorization's data source Id and catalog
        /// name. The last argument is true only when the connection manager's version mode is
        /// OpenCurrentOrUpgradeToCurrent.
        /// </summary>
        private Gateway Gateway
        {
            get
            {
                if(_gateway == null)
                {
                    _gateway = new Gateway(this, _connectionManager.GetConnectionString(
                        base.Authorization.DataSourceId, Authorization.CatalogName),
                        _connectionManager.VersionMode == VersionMode.OpenCurrentOrUpgradeToCurrent);
                }
                return _gateway;
            }
        }

        #endregion // Private Properties

        #region ICommonDataService protected method implementations

        protected override AuthorizationToken GetAuthorization()
        {
            return _authorization;
        }

        #endregion ICommonDataService protected method implementations

        #region CommonDataService protected property implementations

        protected override IsolationLevel DefaultReadIsolationLevel
        {
            get
            {
                // Reads the configured key, with "Snapshot" as the default. Snapshot is used only
                // when the key says Snapshot (in any letter case) and the gateway reports snapshot
                // support. Anything else gives Serializable, so a configured "ReadCommitted" also
                // ends up as Serializable.
                var isolationLevel = AppConfigFile.GetKeyData("DefaultReadIsolationLevel", "Snapshot");
                if(String.Equals(isolationLevel, "Snapshot", StringComparison.OrdinalIgnoreCase) &&
                    this.Gateway.SupportsSnapshotIsolation)
                {
                    return IsolationLevel.Snapshot;
                }
                return IsolationLevel.Serializable;
            }
        }

        protected override IsolationLevel DefaultWriteIsolationLevel
        {
            get
            {
                // Both configuration keys are parsed before the scoped flags are checked, so an
                // unrecognised value throws even when a flag would pick another level. The write
                // level defaults to the base class value, and the time-entry level defaults to the
                // parsed write level. With only "DefaultWriteIsolationLevel" set to ReadCommitted,
                // both are ReadCommitted.
                if (!Enum.TryParse<IsolationLevel>(AppConfigFile.GetKeyData("DefaultWriteIsolationLevel", base.DefaultWriteIsolationLevel.ToString()), out var writeIsolationLevel))
                {
                    throw new InvalidOperationException("DefaultWriteIsolationLevel improperly specified in configuration file.  The configured value is not recognized.");
                }
                if (!Enum.TryParse<IsolationLevel>(AppConfigFile.GetKeyData("DefaultTimeEntryWriteIsolationLevel", writeIsolationLevel.ToString()), out var timeEntryWriteIsolationLevel))
                {
                    throw new InvalidOperationException("DefaultTimeEntryWriteIsolationLevel improperly specified in configuration file.  The configured value is not recognized.");
                }

                // The read flag is checked before the time-entry flag. Because a flag is bound
                // only while a context is being seized, it affects only the isolation chosen at
                // that moment.
                if(_useReadForWriteIsolation.Value)
                {
                    return DefaultReadIsolationLevel;
                }
                if(_useTimeEntryLevelForWriteIsolation.Value)
                {
                    return timeEntryWriteIsolationLevel;
                }
                return writeIsolationLevel;
            }
        }

        #endregion ICommonDataService protected property implementations

        #region IDataService Members

        /// <summary>
        ///     An object that represents the status of the Practice license.
        /// </summary>
        public PracticeLicenseData License
        {
            get
            {
                return _license;
            }
        }

        /// <summary>
        ///     Gets interface to physical data store (typically a database server).
        /// </summary>
        /// <value>
        ///     The physical data store interface.
        /// </value>
        public override IDataAccessProvider DataAccessProvider
        {
            get
            {
                return Gateway;
            }
        }

        /// <summary>
        ///      Hint to whether schema entities should be used instead of the old hard-coded CS entities.
        /// </summary>
        public override bool UseSchemaInsteadOfEntities
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Always true for this service; the base class reads it to choose its behaviour.
        /// </summary>
        protected override bool UsePracticeCSBehavior
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        ///     Create a new Practice database on the specified data source.
        /// </summary>
        /// <param name="newCatalogName"> Name of new catalog </param>
        /// <param name="dataSourceId"> Current data source Id </param>
        /// <param name="catalogName"> Current catalog Name </param>
        /// <param name="applicationName"> Current Practice application name </param>
        public void CreateDatabase(string newCatalogName, int dataSourceId, string catalogName, string applicationName)
        {
            // Refused when the connection manager opens any schema version, as it is for every
            // write context.
            RequireWriteSupport();

            // The caller's privileges must include the new-firm role; otherwise the localized
            // error is formatted with "<Firm>" as its argument.
            if(this._authorization.Privileges.HasRole(Privileges.CSP_File_New_Firm) == false)
            {
                throw new DataServiceAdministrationException(TelveTro.Common.StringFormatter.Format(ServerStrings.DataService_CreateFirmError(Services.GetInstance<ILanguageProvider>().Language), "<Firm>"));
            }

            // Uses a separate gateway built for the given data source and catalog rather than the
            // service's own, so the new database can be created on a server other than the current
            // one. Its third argument is always true, unlike the lazily built gateway.
            var connectionString = _connectionManager.GetConnectionString(dataSourceId, catalogName);
            var gateway = new Gateway(this, connectionString, true);
            // An existing catalog with the requested name is rejected before anything is created.
            if(gateway.DatabaseExists(newCatalogName))
            {
                throw new DataServiceAdministrationException(ServerStrings.DataService_NameInUse(Services.GetInstance<ILanguageProvider>().Language));
            }
            gateway.CreateDatabase(newCatalogName, connectionString, applicationName, RunningInManagedAzure);
        }

        /// <summary>
        /// Routes the base-class clone through the explicit interface implementation so both return
        /// the same kind of object.
        /// </summary>
        public override ICommonDataService Clone()
        {
            return ((IDataService)this).Clone();
        }

        IDataService IDataService.Clone()
        {
            if (_authorization == null)
            {
                throw new NullReferenceException("No authorization context for data service in Clone().");
            }

            // The new instance shares authorization, license, time zone cache, services and
            // connection manager, but its gateway is built anew on first use.
            return new DataService(Authorization, _license, _timeZoneCache, Services, _connectionManager);
        }

        /// <summary>
        ///     Performs an implied execution of the DataService.GetList().Tables.Count > 0 
        ///     expression.
        /// </summary>
        /// <param name="expression"> Any expression. </param>
        /// <returns>
        ///     True - if and only if the expression would return one or more rows.
        /// </returns>
        public bool Exists(Expression expression)
        {
            // Keeps no source columns, summarizes with an empty list of grouping fields, and adds
            // a constant true column named rows_exist, so the query reduces to a single scalar
            // flag.
            var columnOfInterest = new FieldReference("rows_exist");
            var existenceExpression =
                expression
                    .DropAllBut()
                    .SummarizeBy(Enumerable.Empty<FieldReference>())
                    .Extend(columnOfInterest, true);

            var value = QueryScalar(existenceExpression);

            // Only a value equal to the boxed true counts as found; null or any other value gives
            // false.
            return Equals(true, value);
        }

        /// <summary>
        ///     Performs an implied execution of the DataService.GetList().Tables.Count > 0 
        ///     expression.
        /// </summary>
        /// <param name="primaryTable"> Table to be searched. </param>
        /// <param name="keyValue"> Primary key value for search </param>
        /// <returns>
        ///     True - if and only if a row with the specified primary key is found.
        /// </returns>
        public bool Exists(string primaryTable, int keyValue)
        {
            // The read context stays open across the entity lookup and the nested Exists call, so
            // both run under the same request.
            using(SeizeReadRequestContext())
            {
                TryGetEntity(primaryTable, out var tableEntity);
                // The table must have a named primary key whose column is SQL int; otherwise the
                // exception text lists the table and the key in invariant culture, for example
                // ("Client", 42).
                if(String.IsNullOrEmpty(tableEntity.PrimaryKeyName) ||
                    tableEntity.ColumnDescriptors[tableEntity.PrimaryKeyName].DataType != SqlDbType.Int)
                {
                    throw new ArgumentException(StringFormatter.Format(
                        "IDataService.Exists(string, int) may only be called to look up a row in an entity table having a single-column, integer primary key. " +
                        "(\"{0}\", {1})", primaryTable, keyValue.ToString(CultureInfo.InvariantCulture)));
                }
                return Exists(new TableReference(tableEntity.TableName).Restrict(
                    new FieldReference(tableEntity.PrimaryKeyName) == keyValue));
            }
        }

        /// <summary>
        ///     Performs an implied execution of the DataService.GetList().Tables.Count > 0 
        ///     expression.
        /// </summary>
        /// <param name="primaryTable"> Table to be searched. </param>
        /// <param name="keyName"> Unique field name for search </param>
        /// <param name="keyValue"> Unique key value for search </param>
        /// <returns>
        ///     True - if and only if a row with the specified primary key is found.
        /// </returns>
        public bool Exists(string primaryTable, string keyName, object keyValue)
        {
            // Unlike the integer overload, the field name is not checked against the entity; the
            // restriction compares keyName with keyValue wrapped as an expression.
            using(SeizeReadRequestContext())
            {
                TryGetEntity(primaryTable, out var tableEntity);
                return Exists(new TableReference(tableEntity.TableName).Restrict(
                    new FieldReference(keyName) == new Expression(keyValue)));
            }
        }

        /// <summary>
        ///     Get all rows of the specified table.
        /// </summary>
        /// <param name="primaryTable">
        ///     The primary table to be queried.
        /// </param>
        /// <returns>
        ///     All rows of the specified table(s) are returned as a DataSet.
        /// </returns>
        public DataSet GetList(string primaryTable)
        {
            // The list is read inside the context's current transaction, which is released when
            // the using block ends.
            using(CommonRequestContext context = this.SeizeReadRequestContext())
            {
                return Gateway.GetList(context.CurrentTransaction, primaryTable);
            }
        }

        /// <summary>
        /// Uses a stored procedure when the schema metadata has usage-view information for the
        /// table, and generated SQL otherwise. Both run inside the same read context.
        /// </summary>
        public DataSet GetUsage(string primaryTable, int keyValue)
        {
            if(primaryTable == null)
            {
                throw new ArgumentNullException(nameof(primaryTable));
            }

            using(CommonRequestContext context = SeizeReadRequestContext())
            {
                if (SchemaMetadata.GetUsageViewInfo(primaryTable) != null)
                {
                    var usageEntity = UsageEntity.Instance;
                    var dataSet = usageEntity.GetEmpty();
                    using (var command = DataAccessProvider.CreateCommand())
                    {
                        // For table "Client" the procedure called is dp_Client_usage, and its
                        // single parameter takes its name from the key column derived from the
                        // table name, with the key value as its value.
                        var primaryKeyColumnName = StringTools.GetKeyColumnNameFromTableName(primaryTable);
                        command.CommandType = CommandType.StoredProcedure;
                        command.CommandText = StringFormatter.Format("dp_{0}_usage", primaryTable);
                        command.Parameters.Add(DataAccessProvider.CreateParameter(primaryKeyColumnName, keyValue));
                        command.Transaction = context.CurrentTransaction;
                        // The connection is taken from the context's transaction so that the
                        // procedure runs inside that transaction.
                        command.Connection = command.Transaction.Connection;
                        using (var reader = command.ExecuteReader())
                        {
                            // The reader's rows go into the first table of an empty usage DataSet,
                            // so the result always has the usage entity's shape even when no rows
                            // come back.
                            dataSet.Tables[0].Load(reader);
                        }
                    }
                    return dataSet;
                }

                return GetUsageViaGeneratedSql(primaryTable, keyValue);
            }
        }

        /// <summary>
        ///     Get a row from the specified table including related tables.
        /// </summary>
        /// <param name="primaryTable">
        ///     The primary table to be queried.
        /// </param>
        /// <param name="relatedTables">
        ///     Related tables to be included in the qurery.
        /// </param>
        /// <param name="keyName">
        ///     Primary Key Name.
        /// </param>
        /// <param name="keyValue">
        ///     Primary Key Value.
        /// </param>
        /// <returns>
        ///     If the specified row was located; a non-empty DataSet is returned.  Otherwise, an
        ///     empty DataSet or DataSet that contains no rows is returned.
        /// </returns>
        public DataSet GetByKey(string primaryTable, RelatedTableInfo[] relatedTables, string keyName, 
            object keyValue)
        {
            // Wraps the single key in an array and delegates to Get, which filters on all given
            // pairs.
            var keys = new NameValuePair(keyName, keyValue);

            return Get(primaryTable, relatedTables, new[] { keys });
        }

        /// <summary>
        ///     Get a row from the specified table including related tables.
        /// </summary>
        /// <param name="primaryTable">
        ///     The primary table to be queried.
        /// </param>
        /// <param name="keyName">
        ///     Primary Key Name.
        /// </param>
        /// <param name="keyValue">
        ///     Primary Key Value.
        /// </param>
        /// <returns>
        ///     If the specified row was located; a non-empty DataSet is returned.  Otherwise, an
        ///     empty DataSet or DataSet that contains no rows is returned.
        /// </returns>
        public DataSet GetByKey(string primaryTable, string keyName, object keyValue)
        {
            var keys = new NameValuePair(keyName, keyValue);

            return Get(primaryTable, RelatedTableInfo.Empty, new NameValuePair[] { keys });
        }

        /// <summary>
        ///     Get the specified table from the database, including related tables.
        /// </summary>
        /// <param name="primaryTable">
        ///     The primary table to be queried.
        /// </param>
        /// <param name="relatedTables">
        ///     Related tables to be included in the qurery.
        /// </param>
        /// <param name="filterCriteria">
        ///     A data set containing one or more filter configurations.
        /// </param>
        /// <param name="filterId">
        ///     Id of a specific filter configuration within the filterCriteria
        ///  data set.  If null, the first filter configuration will be used.
        /// </param>
        /// <param name="keys">
        ///     Primary Key Name/Value pairs.
        /// </param>
        public override DataSet Get(string primaryTable, RelatedTableInfo[] relatedTables, FilterConfigurationDataSet filterCriteria, int filterId, NameValuePair[] keys)
        {
            // A null table name is rejected inside the read context, before the base lookup runs.
            using(SeizeReadRequestContext())
            {
                if(primaryTable == null)
                {
                    throw new InvalidOperationException("An obsolete method of getting data has been encountered.  The name of primaryTable is required.");
                }

                return base.Get(primaryTable, relatedTables, filterCriteria, filterId, keys);
            }
        }

        public DateTime GetCurrentTimestamp()
        {
            // Reads the timestamp through the gateway inside a read transaction.
            using(var context = SeizeReadRequestContext())
            {
                return Gateway.GetCurrentTimestamp(context.CurrentTransaction);
            }
        }

        public void PerformServerOperation(ServerOperation operation)
        {
            // must be a write context because we're going to potentially do full exclusive database locking work
            using(CommonRequestContext context = SeizeWriteRequestContext())
            {
                // Each branch runs inside the same write context, and the Commit after the chain
                // is reached only when no branch throws. Statistics are updated through the
                // gateway without passing the context's transaction.
                if(operation == ServerOperation.UpdateStatistics)
                {
                    this.Gateway.UpdateStatistics();
                }
                else if(operation == ServerOperation.RebuildClientDateCacheTable)
                {
                    this.Gateway.ExecuteNonQueryProcedure(context.CurrentTransaction, "dbo.up_Rebuild_Client_Date_Cache");
                }
                else if (operation == ServerOperation.RebuildScheduleItemAssignmentListCacheTable)
                {
                    // A nonzero return code is first committed, so whatever the procedure wrote is
                    // kept. It is then logged and raised as an InconsistentDataException whose
                    // message includes the code.
                    int retcode = this.Gateway.ExecuteNonQueryProcedure(context.CurrentTransaction, "dbo.up_Rebuild_Schedule_Item_Assignment_List_Cache");
                    if (retcode != 0)
                    {
                        context.Commit();
                        var message = StringFormatter.Format(ServerStrings.DataService_AssignmentListCacheError(context.DataService.LanguageProvider.Language), retcode.ToString(CultureInfo.InvariantCulture));
                        var e = new InconsistentDataException(message);
                        Logger.Error(e);
                        throw e;
                    }
                }
                else if(operation == ServerOperation.CheckDatabase)
                {
                    try
                    {
                        // Any SqlException raised by the integrity check becomes a
                        // DatabaseFileIntegrityException whose message names the command and which
                        // wraps the original error.
                        this.Gateway.ExecuteNonQuerySql(context.CurrentTransaction, DBCCCHECKDB_COMMAND_TEXT);
                    }
                    catch(SqlException

                    ex)
                    {
                        throw new DatabaseFileIntegrityException(
                            StringFormatter.Format(ServerStrings.DataService_ErrorWhenRunning(Services.GetInstance<ILanguageProvider>().Language), DBCCCHECKDB_COMMAND_TEXT), ex);
                    }
                }
                else if (operation == ServerOperation.UpdateOptionListTableEnums)
                {
                    // Glossary terms are refreshed before use so that option descriptions are
                    // translated with current terms.
                    var terms = this.GetGlossaryTerms();
                    terms.Refresh();
                    this.UpdateOptionListEnumerations(context.CurrentTransaction, terms);
                }
                else
                {
                    // Values not handled above throw here, so the context is never committed for
                    // them.
                    throw new InvalidOperationException("Unknown operation: " + operation.ToString());
                }
                context.Commit();
            }
        }

        /// <summary>
        ///     Updates the Option_List table to add any missing enumeration values, and update any
        ///     descriptions that may have changed.
        /// </summary>
        /// <param name="glossaryTerms">
        ///     The provider for glossary translations.
        /// </param>
        /// <param name="transaction">
        ///     The transaction to use during the update. 
        /// </param>
        public void UpdateOptionListEnumerations(DbTransaction transaction, GlossaryTerms glossaryTerms)
        {
            // The table name "DT" and the attribute mapping of every column make WriteXml produce
            // /DocumentElement/DT elements with attributes. This is the path and the '@...' column
            // patterns that OPENXML reads below, so names and mapping must stay in step with the
            // SQL.
            var optionListTable = new DataTable("DT") { Locale = CultureInfo.InvariantCulture };
            optionListTable.Columns.AddRange(new DataColumn[]
            {
                new DataColumn(OptionListEntity.TableInformationKey, typeof(int)),
                new DataColumn(OptionListEntity.OptionValue, typeof(int)),
                new DataColumn(OptionListEntity.Locale, typeof(string)),
                new DataColumn(OptionListEntity.Description, typeof (string))
            });
            foreach(DataColumn column in optionListTable.Columns)
            {
                column.ColumnMapping = MappingType.Attribute;
            }

            // Adds two rows per value and culture, skipping empty descriptions. For culture
            // "en-US" and value 3 it adds (key, 3, "en-US", translation with the last flag false)
            // and (key, 3, "en-US-standard", translation with the last flag true).
            Action<TableInfo, CultureInfo, int, string> addOptionList = (TableInfo tableInfo, CultureInfo cultureInfo, int enumValue, string description) =>
            {
                if( String.IsNullOrEmpty(description) )
                {
                    return;
                }
                var dbLanguage = cultureInfo.Name;
                var terms = new[] { (locale: dbLanguage, description: glossaryTerms.Translate(description, cultureInfo, false)),
                                    (locale: dbLanguage + "-standard", description: glossaryTerms.Translate(description, cultureInfo, true)) };
                
                foreach(var termPair in terms)
                {
                    var dataRow = optionListTable.NewRow();
                    dataRow[OptionListEntity.TableInformationKey] = tableInfo.TableInformationKey;
                    dataRow[OptionListEntity.OptionValue] = enumValue;
                    dataRow[OptionListEntity.Locale] = termPair.locale;
                    dataRow[OptionListEntity.Description] = termPair.description;

                    optionListTable.Rows.Add(dataRow);
                }
            };

            // Only table keys already present in Option_List are refreshed; a table with no rows
            // there gets none from this method.
            var existingOptionListIDs = new List<int>();
            var script = this.DataAccessProvider.CreateScript();
            script.ReadQueries(new[] { new OrderedQuery(Entities.OptionList.Distinct(Fields.TableInformationKey)) });
            using (var reader = this.DataAccessProvider.ExecuteScriptReader(script, transaction))
            {
                while(reader.Read())
                {
                    existingOptionListIDs.Add(reader.GetInt32(0));
                }
                // Moves the reader past the first result set before it is disposed.
                reader.NextResult();
            }

            // Rows are produced for every supported language and every existing table key.
            // Enum-mapped tables take their values from the enum; the month table takes them from
            // the culture's month names.
            foreach (var language in BrandManager.SupportedLanguages)
            {
                foreach(var existingOptionListID in existingOptionListIDs)
                {
                    var tableInfo = TableInfo.ForKey(existingOptionListID);
                    var enumForTableName = EnumerationTableMapping.EnumForTableName(tableInfo.Name);
                    if(enumForTableName != null)
                    {
                        Array enumValues = Enum.GetValues(enumForTableName);
                        // Aliases repeat a value, which gets its rows once.
                        foreach (Enum item in enumValues.Cast<Enum>().Distinct())
                        {
                            string baseEnumDescription = EnumerationExtensions.GetBaseEnumDescription(language, item, null);
                            addOptionList(tableInfo, language, Convert.ToInt32(item, CultureInfo.InvariantCulture), baseEnumDescription);
                        }
                        continue;
                    }

                    if(tableInfo.TableInformationKey == TableInfo.MonthInfo.TableInformationKey)
                    {
                        // DateTimeFormatInfo.MonthNames has 13 entries, so values 1 to 13 are
                        // tried. For a twelve-month calendar the 13th name is empty and
                        // addOptionList skips it.
                        string[] monthNames = language.DateTimeFormat.MonthNames;
                        for(int i = 0; i < monthNames.Length; ++i)
                        {
                            addOptionList(tableInfo, language, i + 1, monthNames[i]);
                        }
                    }
                }
            }

            // The whole table is serialised to one XML string, so the update below is a single
            // command whatever the number of rows.
            var stringBuilder = new StringBuilder();
            using (var writer = new StringWriter(stringBuilder, CultureInfo.InvariantCulture))
            {
                optionListTable.WriteXml(writer);
            }

            // A size of -1 makes the parameter nvarchar(max), so a large XML document is not
            // truncated.
            var param = new SqlParameter("@doc", SqlDbType.NVarChar, -1) { Value = stringBuilder.ToString() };
            using (var command = this.DataAccessProvider.CreateCommand(transaction))
            {
                // The MERGE matches on table key, option value and locale, updates the description
                // of matching rows and inserts the others; existing rows are never deleted. The
                // XML handle is then released, and the database property that flags a pending
                // Option_List update is cleared to FALSE.
                command.CommandText = @"
DECLARE @idoc int
EXEC sp_xml_preparedocument @idoc OUTPUT, @doc;

MERGE dbo.Option_List AS destination
	using (SELECT table_information_KEY, option_value, locale, description
				FROM   OPENXML (@idoc, '/DocumentElement/DT',2)
				WITH (table_information_KEY int           '@table_information_KEY',
					  option_value          int           '@option_value',
					  locale                nvarchar(128) collate Latin1_General_CI_AS '@locale',
					  description           nvarchar(250) collate Latin1_General_CI_AS '@description')) as source (table_information_KEY, option_value, locale, description)
    ON (destination.table_information_KEY = source.table_information_KEY AND destination.option_value = source.option_value AND destination.locale = source.locale)
    WHEN MATCHED THEN 
        UPDATE SET description = source.description
	WHEN NOT MATCHED THEN	
	    INSERT (table_information_KEY, option_value, locale, description)
	    VALUES (table_information_KEY, option_value, locale, description);

EXEC sp_xml_removedocument @idoc;

UPDATE dbo.Database_Property SET property_value = 'FALSE' 
	WHERE property_name = 'Option_List Update Required' AND property_value <> 'FALSE';
";

                command.Parameters.Add(param);
                command.ExecuteNonQuery();
            }
        }

        public DataSet UpdateTimeEntry(DataSet dataSet)
        {
            // The time-entry flag is bound only while the context is seized, so just this context
            // gets the time-entry write isolation; the binding is undone before the lambda
            // returns.
            Func<CommonRequestContext> makeContext = () =>
            {
                using(_useTimeEntryLevelForWriteIsolation.BoundTo(true))
                {
                    return this.SeizeWriteRequestContext(); 
                }
            };
            DataSet result;
            using(var context = makeContext())
            {
                // Update opens its own write context inside the outer one, and the outer context
                // is committed only when the returned DataSet has no errors.
                result = Update(dataSet);
                if(!result.HasErrors)
                {
                    context.Commit();
                }
            }
            
            return result;
        }

        public override DataSet Update(DataSet dataSet)
        {
            if(dataSet == null)
            {
                throw new ArgumentNullException(nameof(dataSet));
            }

            // The license check runs before any context is opened. When it adds row errors, the
            // same DataSet is returned with nothing written.
            if (AddLicenseErrorsForUpdate(dataSet))
            {
                return dataSet;
            }
            
            DataSet workingDataSet;
            using(var context = this.SeizeWriteRequestContext())
            {
                ((ServerTableModuleContext)context).CreateChangeset();
                
                // invokes base class so we can gain control before committing the transaction
                workingDataSet = base.Update(dataSet);
                
                // A DataSet with row errors leaves the context uncommitted, and the caller sees
                // the errors in the returned set.
                if(!workingDataSet.HasErrors)
                {
                    context.Commit();
                }
            }
            return workingDataSet;
        }

        protected override void PreUpdateProcessing(DataSet dataSet)
        {
            // The base processing runs first, then whitespace trimming, then each table module in
            // this fixed order, all against the current request context.
            base.PreUpdateProcessing(dataSet);            
            
            new DataSetWhitespaceTrimmer(this).CleanAndTrimModifiedWhitespaceFromDataSet(dataSet);            

            if(dataSet.Tables.Contains("Attachment_Content"))
            {
                new AttachmentContentModule(dataSet, GetCurrentRequestContext()).PerformPreUpdateModifications();
            }
            if(dataSet.Tables.Contains("Contact"))
            {
                new ContactModule(dataSet, GetCurrentRequestContext()).PerformPreUpdateModifications();
            }
            if(dataSet.Tables.Contains("Custom_Field"))
            {
                new CustomFieldModule(dataSet, GetCurrentRequestContext()).PerformPreUpdateModifications();
            }
            if(dataSet.Tables.Contains("Invoice"))
            {
                new InvoiceModule(dataSet, GetCurrentRequestContext()).PerformPreUpdateModifications();
            }
            if (dataSet.Tables.Contains("Sheet_Entry"))
            {
                new SheetEntryModule(dataSet, GetCurrentRequestContext()).PerformPreUpdateModifications();
            }
            if (dataSet.Tables.Contains("Project"))
            {
                var projectModule = new ProjectModule(dataSet, GetCurrentRequestContext());
                // The project module prepares its event recorder before its modifications, while
                // the schedule item module below does the opposite; the two orders are kept as
                // written.
                projectModule.PrepareEventRecorder();
                projectModule.PerformPreUpdateModifications();
            }
            if(dataSet.Tables.Contains("Project_Extension"))
            {
                new ProjectExtensionModule(dataSet, GetCurrentRequestContext()).PerformPreUpdateModifications();
            }
            if(dataSet.Tables.Contains("Task"))
            {
                new TaskModule(dataSet, GetCurrentRequestContext()).PerformPreUpdateModifications();
            }
            if(dataSet.Tables.Contains("Schedule_Item"))
            {
                var schedule_itemModule = new ScheduleItemModule(dataSet, GetCurrentRequestContext());

                schedule_itemModule.PerformPreUpdateModifications();
                schedule_itemModule.PrepareEventRecorder();
            }
            // Firm settings are refreshed only after a commit that included Firm changes, so a
            // rolled-back save leaves the cached settings unchanged.
            if(dataSet.Tables.Contains("Firm") && DataSetTools.HasChanges(dataSet.Tables["Firm"]))
            {
                this.GetCurrentRequestContext().EnqueuePostCommitAction(() =>
                {
                    FirmSettings.Refresh(this);
                });
            }
            // Term changes alter the glossary used for option descriptions, so the Option_List
            // rebuild is queued to run after the commit, in its own write context.
            if(dataSet.Tables.Contains("Term") && DataSetTools.HasChanges(dataSet.Tables["Term"]))
            {
                this.GetCurrentRequestContext().EnqueuePostCommitAction(() =>
                {
                    this.PerformServerOperation(ServerOperation.UpdateOptionListTableEnums);
                });
            }
        }

        /// <summary>
        ///     Throw an ArgumentOutOfRangeException if any filter in the given
        ///       filter data set contains an invalid criteria.
        /// </summary>
        /// <param name="filterData">
        ///     A filter configuration data set.
        /// </param>
        public void ValidateFilters(FilterConfigurationDataSet filterData)
        {
            // The filters are saved only temporarily to validate them, and the write context is
            // rolled back afterwards, so nothing persists.
            ExecuteInWriteRequestContextThenRollback(() =>
            {
                ReportDataManager.ValidateFiltersWithTemporarySave(filterData, this);
            });
        }

        /// <summary>
        ///     Gets the TimeZoneInfo instance for the given time zone key.
        /// </summary>
        public TimeZoneInfo GetTimeZoneInfo(short timeZoneKey)
        {
            // The cache indexer receives this service, so a missing entry can be loaded through
            // it; the cache is shared with clones.
            return _timeZoneCache[this, timeZoneKey];
        }

        /// <summary>
        ///     Gets the TimeZoneKey for the TimeZoneInfo instance.
        /// </summary>
        public short GetTimeZoneKey(TimeZoneInfo timeZoneInfo)
        {
            return _timeZoneCache[this, timeZoneInfo];
        }

        public void CloseCurrentBenefitYear(DateTime currentYearEndDate, DateTime newYearEndDate)
        {
            // Both dates must be at midnight, and the new end date must be later than the current
            // one; otherwise ArgumentOutOfRangeException names the offending argument.
            if( currentYearEndDate.TimeOfDay != TimeSpan.Zero )
            {
                throw new ArgumentOutOfRangeException(nameof(currentYearEndDate));
            }
            if( newYearEndDate.TimeOfDay != TimeSpan.Zero || newYearEndDate <= currentYearEndDate )
            {
                throw new ArgumentOutOfRangeException(nameof(newYearEndDate));
            }

            using(var context = this.SeizeWriteRequestContext())
            {
                // Schemas for Firm, Firm_Date and Staff_Benefit_Entry go into one DataSet, so all
                // changes are saved by a single Update call in this write context.
                var dataSet = new DataSet() { Locale = CultureInfo.InvariantCulture };
                FirmEntity.Instance.FillSchema(dataSet, false);
                FirmDateEntity.Instance.FillSchema(dataSet, false);
                StaffBenefitEntryEntity.Instance.FillSchema(dataSet, false);

                var firmTable = dataSet.Tables["Firm"];
                var firmDateTable = dataSet.Tables["Firm_Date"];
                var staffBenefitEntryTable = dataSet.Tables["Staff_Benefit_Entry"];

                firmTable.Merge(QueryTable(Entities.Firm), false, MissingSchemaAction.Ignore);

                // Expects the Firm table to contain at least one row and uses the first. If its
                // stored end date differs from the caller's, another change has happened, and
                // DBConcurrencyException is thrown before any edit.
                var firmRow = firmTable.Rows[0];
                DateTime currentFirmYearEndDate = firmRow.Field<DateTime>("benefit_year_end_date");
                if( currentFirmYearEndDate != currentYearEndDate )
                {
                    throw new DBConcurrencyException(StringFormatter.Format(ServerStrings.DataService_BenefitYearEndDateChanged(context.DataService.LanguageProvider.Language), context.DataService.GetGlossaryTerms().GetGlossaryTerm(CustomTerm.LeaveBenefit).Singular));
                }

                // The new year begins the day after the current end date: a current end of day D
                // gives a begin date of D + 1 and an end date of newYearEndDate.
                firmRow.SetField("benefit_year_begin_date", currentYearEndDate.AddDays(1));
                firmRow.SetField("benefit_year_end_date", newYearEndDate);

                var firmDateRow = firmDateTable.NewRow();
                firmDateRow.SetField(FirmDateEntity.FirmDateTypeKey, FirmDateType.BenefitYear);
                firmDateRow.SetField(FirmDateEntity.EndingDate, newYearEndDate);

                firmDateTable.Rows.Add(firmDateRow);

                // Pairs each staff benefit with its benefit's maximum carryover, only for benefits
                // flagged to use one.
                var carryoverEntities = Entities.StaffBenefit.Physical().DropAllBut(Fields.StaffBenefitKey, Fields.BenefitKey).Join(Entities.Benefit.Physical().Restrict(Fields.UseMaximumCarryover).DropAllBut(Fields.BenefitKey, Fields.MaximumCarryover), Fields.BenefitKey);
                // Sums hours per staff benefit up to the current year end, computes maximum
                // carryover minus that sum, and keeps only negative results. With a maximum of 40
                // and 55 hours the value is -15; with 30 hours it is +10 and no row is kept.
                var expression = Entities.StaffBenefitEntry.Join(carryoverEntities, Fields.StaffBenefitKey).Restrict(Fields.EntryDate <= currentYearEndDate).SummarizeBy(new FieldReference[] { Fields.StaffBenefitKey, Fields.MaximumCarryover }, Fields.Hours.DefinedAs(Fields.MaximumCarryover - Expression.Sum(Fields.Hours))).Restrict(Fields.Hours < 0m);
                var carryoverData = this.QueryTable(expression);
                foreach (var row in carryoverData.AsEnumerable())
                {
                    var staffBenefitEntryRow = staffBenefitEntryTable.NewRow();

                    // Each kept excess becomes a carryover adjustment dated at the current year
                    // end; its hours are the negative amount, which brings the balance down to the
                    // maximum.
                    staffBenefitEntryRow[StaffBenefitEntryEntity.StaffBenefitEntryKey] = AllocateUniqueIdentifier(StaffBenefitEntryEntity.Instance);
                    staffBenefitEntryRow[StaffBenefitEntryEntity.StaffBenefitKey] = row.Field<int>(Fields.StaffBenefitKey.Name);
                    staffBenefitEntryRow[StaffBenefitEntryEntity.SheetDate] = currentYearEndDate;
                    staffBenefitEntryRow[StaffBenefitEntryEntity.EntryDate] = currentYearEndDate;
                    staffBenefitEntryRow[StaffBenefitEntryEntity.BenefitEntryTypeKey] = BenefitEntryType.CarryoverAdjustment;
                    staffBenefitEntryRow[StaffBenefitEntryEntity.Comments] = String.Empty;
                    staffBenefitEntryRow[StaffBenefitEntryEntity.HoursEntered] = row.Field<decimal>(Fields.Hours.Name);
                    staffBenefitEntryRow[StaffBenefitEntryEntity.Hours] = row.Field<decimal>(Fields.Hours.Name);

                    staffBenefitEntryTable.Rows.Add(staffBenefitEntryRow);
                }

                // Any row error in the combined save throws with the concatenated messages, so the
                // context is committed only when the whole year-close succeeds.
                var returnValue = Update(dataSet);
                if (returnValue.HasErrors)
                {
                    throw new InvalidOperationException(DataSetTools.GetConcatenatedErrors(returnValue, Services.GetInstance<ILanguageProvider>().Language));
                }
                context.Commit();
            }
        }

        public string GenerateBackupFileName()
        {
            return Gateway.SuggestBackupFileName();
        }

        private DataSet PrepareReportsCore([NotNull] CommonRequestContext reqContext, DataSet reportInformation, DataSet context)
        {
            if(reqContext == null)
            {
                throw new ArgumentNullException(nameof(reqContext));
            }

            // Raises the command timeout on the shared gateway to the extended setting for the
            // report run. The finally block restores the previous value even when preparation
            // throws.
            var gateway = Gateway;
            int oldSqlCommandTimeout = gateway.DefaultCommandTimeout;
            try
            {
                gateway.DefaultCommandTimeout = AppConfigFile.ExtendedSqlCommandTimeoutSeconds;
                return gateway.PrepareReports(reqContext.CurrentTransaction, reportInformation, context);
            }
            finally
            {
                gateway.DefaultCommandTimeout = oldSqlCommandTimeout;
            }
        }
        
        [SuppressMessage("Microsoft.Security", "CA2100:ReviewSqlQueriesForSecurityVulnerabilities", Justification = "The proper way of assembling the SQL command is through C# parameters, which is what we're doing here.")]
        public DataSet PrepareReports(
            DataSet reportInformation,
            DataSet context)
        {
            // The configuration key decides whether a read or a write context is used. Either way,
            // the finally block rolls the context back, so nothing written during preparation is
            // kept.
            bool useWriteRequest = AppConfigFile.GetKeyData("UseWriteRequestForReports", false);
            using(var dataCntx = useWriteRequest ? this.SeizeWriteRequestContext() : this.SeizeReadRequestContext())
            {
                try
                {
                    return PrepareReportsCore(dataCntx, reportInformation, context);
                }
                finally
                {
                    dataCntx.Rollback();
                }
            }
        }

        [SuppressMessage("Microsoft.Security", "CA2100:ReviewSqlQueriesForSecurityVulnerabilities", Justification = "The proper way of assembling the SQL command is through C# parameters, which is what we're doing here.")]
        public DataSet PrepareReports(DataSet updateData, 
            DataSet reportInformation,
            DataSet context)
        {
            if( reportInformation == null )
            {
                throw new ArgumentNullException(nameof(reportInformation));
            }

            // Either configuration key enables real write isolation. Otherwise the write context
            // is seized while bound to the read isolation level, which lets unsaved data be
            // written but read under read isolation.
            bool useWriteRequest = AppConfigFile.GetKeyData("UseWriteRequestForReports", false) ||
                                       AppConfigFile.GetKeyData("UseWriteRequestForReportsWithUpdate", false);

            Func<CommonRequestContext> makeContext = () =>
            {
                using(_useReadForWriteIsolation.BoundTo(!useWriteRequest))
                {
                    return this.SeizeWriteRequestContext();
                }
            };
            using(var dataCntx = makeContext())
            {
                // This one time, we want to run the report against the (optional) and (likely) unsaved
                // update data first.
                int oldSqlCommandTimeout = this.Gateway.DefaultCommandTimeout;
                this.Gateway.DefaultCommandTimeout = AppConfigFile.ExtendedSqlCommandTimeoutSeconds;
                try
                {
                    // The extra column is added to the caller's Invoice table only for the Update
                    // call and removed again afterwards, so the caller's table keeps its shape.
                    DataTable updatedInvoice = updateData.Tables["Invoice"];
                    if(updatedInvoice != null)
                    {
                        updatedInvoice.Columns.Add("Bypass_Approval_Security_532AJ5G");
                    }
                    var updatedDataResult = Update(updateData);
                    if(updatedInvoice != null)
                    {
                        updatedInvoice.Columns.Remove("Bypass_Approval_Security_532AJ5G");
                    }
                    // Errors in the unsaved data stop the report, and the whole result is passed
                    // on inside ReportUpdateDataException.
                    if(updatedDataResult.HasErrors)
                    {
                        throw new ReportUpdateDataException(updatedDataResult);
                    }
                    // update key on unsaved invoice to latest key, but only for unsaved invoices.
                    updatedInvoice = updatedDataResult.Tables["Invoice"];
                    if(updatedInvoice != null)
                    {
                        updatedInvoice.Columns.Remove("Bypass_Approval_Security_532AJ5G");
                        if( updatedInvoice.Rows.Count == 1 )
                        {
                            object invoiceKey = null;
                            bool bypassModification = false;
                            // The first report parameter row decides: if it has no
                            // InvoiceUnsavedOriginalNumber option the loop stops, and a negative
                            // original number (for example -1) makes every row receive the invoice
                            // key that Update just assigned as InvoiceKeyNextAvailable.
                            foreach( DataRow reportInfo in reportInformation.Tables["Report_Parameter"].Rows )
                            {
                                var userOptions = UserReportOptions.Deserialize((string)reportInfo["user_options"], this);
                                if(invoiceKey == null)
                                {
                                    var originalNumberOption = userOptions.CustomOptions["InvoiceUnsavedOriginalNumber"];
                                    if(originalNumberOption == null)
                                    {
                                        break;
                                    }
                                    invoiceKey = updatedInvoice.Rows[0]["invoice_KEY"];
                                    bypassModification = (originalNumberOption.ValueAsInt32 < 0);
                                }
                                if(bypassModification)
                                {
                                    userOptions.AddCustomOption("InvoiceKeyNextAvailable", (int)invoiceKey);
                                    reportInfo["user_options"] = UserReportOptions.Serialize(userOptions);
                                }
                            }
                        }
                    }
                    
                    // The report runs against the data just written in this transaction.
                    return PrepareReportsCore(dataCntx, reportInformation, context);
                }
                finally
                {
                    this.Gateway.DefaultCommandTimeout = oldSqlCommandTimeout;
                    // The rollback undoes the update of the unsaved data as well, so it exists
                    // only while the reports are prepared.
                    dataCntx.Rollback();
                }
            }
        }

        /// <summary>
        ///     Updates the oldest report definition that requires an update.  If all report
        ///       definitions are up-to-date, nothing is changed.
        /// </summary>
        /// <returns>
        ///     True - if a definition was updated.
        /// </returns>
        public bool UpdateNextReportDefinition()
        {
            using(var context = this.SeizeWriteRequestContext())
            {
                // Commits only when a definition was changed; when none needed updating, the
                // context ends without a commit.
                var updated = Gateway.UpdateNextReportDefinition(context.CurrentTransaction);
                if( updated )
                {
                    context.Commit();
                }
                return updated;
            }
        }

        protected override IServerTableModule GetServerTableModule(string tableName, DataSet data)
        {
            // Table modules are created against the current request context, so they share its
            // transaction and recorded events.
            return ServerTableModuleFactory.GetModule(tableName, data, GetCurrentRequestContext());
        }

        private bool AddLicenseErrorsForUpdate(DataSet dataSet)
        {
            // Errors are added only when the practice product license has expired. An expiring
            // license names its expiry date as a short date in this service's format, and any
            // other expiry gives the version error; both include the sales phone number.
            if(_license.IsExpired(PracticeProductInformation.PracticeProductCode))
            {
                var language = Services.GetInstance<ILanguageProvider>().Language;

                if(_license.IsExpiring(PracticeProductInformation.PracticeProductCode))
                {
                    DataSetTools.AddErrorToAllChangedRows(
                        StringFormatter.Format(ServerStrings.DataService_LicenseErrorNoSaves(language), BrandManager.GetProductName(language),
                                        _license.GetLicense(PracticeProductInformation.PracticeProductCode).ExpirationDate.ToString("d", this.GetFormatProvider()),
                                        BrandManager.GetString("SalesRepPhone", language)),
                        dataSet, language);
                }
                else
                {
                    DataSetTools.AddErrorToAllChangedRows(
                        StringFormatter.Format(ServerStrings.DataService_LicenseVersionError(language), BrandManager.GetProductName(language),
                            BrandManager.GetString("SalesRepPhone", language)), dataSet, language);
                }
            }
            // Returns HasErrors rather than the license outcome, so a DataSet that already carried
            // row errors also blocks the save.
            return dataSet.HasErrors;
        }

        protected override CommonRequestContext CreateReadRequestContext(IsolationLevel isolation)
        {
            // The user session is renewed each time a read context is created.
            this.Services.GetInstance<ISecurityService>().RenewUserSession(Authorization.AuthorizationString);
            return new ServerTableModuleContext(this, Gateway, isolation);
        }

        protected override CommonRequestContext CreateWriteRequestContext(IsolationLevel isolation)
        {
            // Write contexts are refused under the HazardouslyOpenAnySchema version mode before
            // the session is renewed.
            RequireWriteSupport();

            Services.GetInstance<ISecurityService>().RenewUserSession(Authorization.AuthorizationString);
            var serverTableModuleContext = new ServerTableModuleContext(this, Gateway, isolation);
            // After a commit, recorded events are saved. Email rows are copied and removed first
            // so that they are sent rather than written by Update. That Update opens its own write
            // context, whose events are handled the same way after its own commit.
            serverTableModuleContext.EnqueuePostCommitAction(() =>
            {
                if (serverTableModuleContext.HasRecordedEvents)
                {
                    var eventData = serverTableModuleContext.RecordedEvents;
                    var emailData = eventData.Tables["Email"];
                    if (emailData != null)
                    {
                        emailData = emailData.Copy();
                        eventData.Tables.Remove("Email");
                    }
                    Update(eventData);
                    if (emailData != null)
                    {
                        foreach (DataRow row in emailData.Rows)
                        {
                            SendEmail(row["email_address"].ToString(), row["subject"].ToString(), row["body"].ToString());
                        }
                    }
                }
            });
            return serverTableModuleContext;
        }

        private void RequireWriteSupport()
        {
            if(_connectionManager.VersionMode == VersionMode.HazardouslyOpenAnySchema)
            {
                throw new NotSupportedException("Writes are disabled.");
            }
        }

        /// <summary>
        /// An empty address only logs; send failures are logged and not rethrown, so a failed
        /// notification never fails the save that queued it.
        /// </summary>
        private void SendEmail(string email, string subject, string body)
        {
            if (String.IsNullOrEmpty(email))
            {
                Logger.Info("Email Notification not sent because the contact does not have an email address");
            }
            else
            {
                try
                {
                    var emailService = Services.GetInstance<IEmailSendingService>();
                    // The body is translated with the glossary terms before it is sent as plain
                    // text.
                    emailService.SendPlaintextEmail(email, subject, this.GetGlossaryTerms().Translate(body, null));
                }
                catch (Exception e)
                {
                    e.Data.Add("IT 353171", "Email Notification email not sent");
                    e.Data.Add("email address", email);
                    Logger.Error(e);
                }
            }
        }

        public override ICommonDataAdapter CreateDataAdapter(DataSet modelDataSet, string topTableName, bool? preferSmallQueries = null,
            int lineNumber = 0, [CallerMemberName] string memberName = "<unknown>", [CallerFilePath] string filePath = "<unknown>")
        {
            // The adapter built by the base class is wrapped in this project's DataAdapter, with
            // the caller's line, member and file passed on.
            return new DataAdapter(base.CreateDataAdapter(modelDataSet, topTableName, preferSmallQueries, lineNumber, memberName, filePath));
        }

        private ServerTableModuleContext GetCurrentRequestContext()
        {
            // The cast holds because both context factories in this class create
            // ServerTableModuleContext.
            return (ServerTableModuleContext)base.GetCurrentRequestContext();
        }

        protected override void WriteSelectedDataTableChanges(ICollection<string> tableNames, DataSet dataSet)
        {
            // Follows the same order as Update: license check, write context, changeset, base
            // write, then commit only when no row errors remain.
            if(AddLicenseErrorsForUpdate(dataSet))
            {
                return;
            }

            using(var requestContext = SeizeWriteRequestContext())
            {
                ((ServerTableModuleContext)requestContext).CreateChangeset();

                base.WriteSelectedDataTableChanges(tableNames, dataSet);
                
                if(!dataSet.HasErrors)
                {
                    requestContext.Commit();
                }
            }
        }

        protected override DataViewRowState GetRefreshRowState(string tableName)
        {
            var rowState = base.GetRefreshRowState(tableName);
            // For these four tables the refresh also includes unchanged rows; for "Client", a base
            // state of Added | ModifiedCurrent becomes Added | ModifiedCurrent | Unchanged.
            if ( tableName == "Client" ||
                 tableName == "Invoice" ||
                 tableName == "Staff" ||
                 tableName == "Staff_Rate_Table" )
            {
                rowState |= DataViewRowState.Unchanged;
            }
            return rowState;
        }

        public void CreateRemoteTimeEntryDataByClient(int[] clientKeys, string exportFile)
        {
            // The export runs inside a write context, and this method does not call Commit on it.
            using (CommonRequestContext context = this.SeizeWriteRequestContext())
            {
                TimeEntryExport.GetTimeEntryDataByClient(this, context, clientKeys, exportFile);
            }
        }

        public static bool IsTransientException(Exception exception)
        {
            const int ClientCertificateNotAcceptedByServer = 17142;
            const int InsufficientResourcesBeingConsumed = 4060;
            const int DatabaseConfigurationEventsCompleted = 6005;
            // Connection failures are always treated as transient. SQL errors are transient when
            // their severity class is above 19 (for example 20) or their number is one of the
            // three named constants.
            if( exception is ConnectionFailedException )
            {
                return true;
            }
            var asSqlException = exception as SqlException;
            if(asSqlException != null)
            {
                if(asSqlException.Class > 19 || asSqlException.Number == ClientCertificateNotAcceptedByServer ||
                   asSqlException.Number == InsufficientResourcesBeingConsumed || asSqlException.Number == DatabaseConfigurationEventsCompleted)
                {
                    return true;
                }
            }
            return false;
        }

        public static bool CanRetryFrom(Exception exception)
        {
            // Any DbException counts, and a SqlException is one, so every SQL error is retryable
            // under this rule.
            return exception is ConnectionFailedException || exception is DbException;
        }

        public static int FallThroughDelay(Exception exception)
        {
            // The SQL error number comes either from a SqlException or from a FallThroughException
            // that carries an extended row error; any other exception passes null, which gives -1.
            int? sqlExceptionNumber = null;
            var asSqlException = exception as SqlException;
            if (asSqlException != null)
            {
                sqlExceptionNumber = asSqlException.Number;
            }
            else if (exception is FallThroughException asFallThroughException && asFallThroughException.ExtendedRowError != null)
            {
                sqlExceptionNumber = asFallThroughException.ExtendedRowError.Number;
            }
            return FallThroughDelay(sqlExceptionNumber);
        }

        public static int FallThroughDelay(int? sqlExceptionNumber)
        {
            const int SessionTerminated = 233;
            const int DeadlockVictim = 1205;
            const int SnapshotIsolationUpdateConflict = 3960;
            const int UnableToServiceClient = 10054;

            if (sqlExceptionNumber.HasValue)
            {
                // Returns a delay in milliseconds: -2 gives 1000, the two named connection errors
                // give 200, and the deadlock and snapshot-conflict errors give ten times the
                // configured command timeout (30 gives 300). Any other number, or null, gives -1.
                switch (sqlExceptionNumber.Value)
                {
                    case -2:
                        return 1000;
                    case SessionTerminated:
                    case UnableToServiceClient:
                        return 200;
                    case DeadlockVictim:
                    case SnapshotIsolationUpdateConflict:
                        return AppConfigFile.SqlCommandTimeoutSeconds * 10;
                }
            }
            return -1;
        }

        public static int ShouldRetryInMS(Exception exception)
        {
            // A specific delay is used when one is known. Otherwise retryable exceptions wait 1000
            // and others return -1. A SqlException numbered 1205 gives ten times the command
            // timeout, while one with an unlisted number falls through, counts as a DbException
            // and gets 1000.
            int result = FallThroughDelay(exception);
            if (result >= 0)
            {
                return result;
            }
            return CanRetryFrom(exception) ? 1000 : -1;
        }

        #endregion // IDataService Members
    }
}
