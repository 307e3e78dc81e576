using System;
using System.Collections.Generic;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;
using TelveTro.Common.TypedDataSets;
using TelveTro.PracticeSchema.License;
using JetBrains.Annotations;
using Tuple = System.Tuple;

namespace TelveTro.PracticeSchema.Server
{
    /// <summary>
    /// Implementation of <see cref="IDataService"/> that performs all operations asynchronously
    /// (but synchronously from the caller's perspective).
    /// </summary>
    public class AsyncDataService
        : CommonDataServiceBase, IDataService, IReportService, ICommonDataService
    {
        /// <summary>
        /// Construct an instance.
        /// </summary>
        /// <param name="authorization">The authorization. Never <c>null</c>.</param>
        /// <param name="license">The license. Never <c>null</c>.</param>
        /// <param name="services">Service locator. Never <c>null</c>.</param>
        /// <exception cref="ArgumentNullException">
        /// If any argument is <c>null</c>.
        /// </exception>
        public AsyncDataService(
            [NotNull] AuthorizationToken authorization,
            [NotNull] PracticeLicenseData license,
            [NotNull] IServiceLocator services)
            : this(new DataService(authorization, license, services, MyConnectionManager.Instance))
        {
        }

        /// <summary>
        /// Construct an instance.
        /// </summary>
        /// <param name="forwardService">The data service to forward to. 
        /// Never <c>null</c>.</param>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="forwardService"/> is <c>null</c>.
        /// </exception>
        private AsyncDataService([NotNull] IDataService forwardService)
            : base(forwardService.Services)
        {
            // The base constructor has already read forwardService.Services before this check
            // runs, so a null argument fails there first with a NullReferenceException rather than
            // this ArgumentNullException.
            if (forwardService == null)
            {
                throw new ArgumentNullException("forwardService");
            }
            _forwardService = forwardService;
        }

        [NotNull]
        private readonly IDataService _forwardService;

        /// <summary>
        /// Gets the connection string.
        /// </summary>
        /// <value>The connection string.</value>
        public string ConnectionString
        {
            get
            {
                // Only a concrete DataService exposes a provider; any other forwarded service, or
                // a missing provider, yields null rather than an error.
                DataService dataService = _forwardService as DataService;
                if (dataService != null && dataService.DataAccessProvider != null)
                {
                    return dataService.DataAccessProvider.ConnectionString;
                }
                return null;
            }
        }

        /// <summary>
        /// Creates a new database during data service administration backup/restore.
        /// </summary>
        /// <param name="newCatalogName">Name of the new catalog.</param>
        /// <param name="dataSourceId">The data source id.</param>
        /// <param name="catalogName">Name of the catalog.</param>
        /// <param name="applicationName">Name of the application.</param>
        /// <exception cref="T:System.ArgumentNullException">
        /// If <paramref name="newCatalogName"/> is <c>null</c>.</exception>
        /// <exception cref="T:System.ArgumentNullException">
        /// If <paramref name="applicationName"/> is <c>null</c>.</exception>
        /// <exception cref="T:System.ArgumentException">
        /// If <paramref name="dataSourceId"/> is invalid.</exception>
        /// <exception cref="T:System.ArgumentException">
        /// If <paramref name="newCatalogName"/> is not in the required format.</exception>
        /// <exception cref="T:System.ArgumentException">
        /// If <paramref name="applicationName"/> is only whitespace.</exception>
        public void CreateDatabase(string newCatalogName, int dataSourceId, string catalogName, string applicationName)
        {
            // Runs on the calling thread, not through the background executor, unlike most
            // operations here.
            ForwardService.CreateDatabase(newCatalogName, dataSourceId, catalogName, applicationName);
        }

        /// <summary>
        /// Clones this data service.
        /// </summary>
        /// <returns>
        /// The clone. 
        /// Never <c>null</c>.
        /// </returns>
        ICommonDataService ICommonDataService.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Creates the remote time entry data by client.
        /// </summary>
        /// <param name="clientKeys">The client keys.</param>
        /// <param name="exportFile">The export file.</param>
        public void CreateRemoteTimeEntryDataByClient(int[] clientKeys, string exportFile)
        {
            DataServiceOperationBase.ExecuteAsynchronously(() =>
                                                           ForwardService.CreateRemoteTimeEntryDataByClient(
                                                               clientKeys, exportFile));
        }

        /// <summary>
        /// Validate the filter dataset for possible inconsistencies caused by server-server
        /// synchronization.
        /// </summary>
        /// <param name="filterData">The filter dataset to validate.</param>
        /// <exception cref="T:System.ArgumentNullException">
        /// If <paramref name="filterData"/> is <c>null</c>.</exception>
        /// <exception cref="T:System.ArgumentException"> If <paramref name="filterData"/> is invalid.
        /// </exception>
        public void ValidateFilters(FilterConfigurationDataSet filterData)
        {
            DataServiceOperationBase.ExecuteAsynchronously(() => ForwardService.ValidateFilters(filterData));
        }

        /// <summary>
        /// Gets the time zone information for a given time zone key.
        /// </summary>
        /// <param name="timeZoneKey">The time zone key to get information about.</param>
        /// <returns>The information in .NET's <see cref="TimeZoneInfo"/> format.</returns>
        public TimeZoneInfo GetTimeZoneInfo(short timeZoneKey)
        {
            return DataServiceOperationBase.ExecuteAsynchronously(() => ForwardService.GetTimeZoneInfo(timeZoneKey));
        }

        /// <summary>
        /// Find the time zone key for a given time zone: one that exactly matches the display name,
        /// the base UTC offset, and the adjustment rules.
        /// </summary>
        /// <param name="timeZoneInfo">The time zone to find.</param>
        /// <returns>The matching time zone key or -1 if not found.</returns>
        /// <exception cref="T:System.ArgumentNullException">
        /// If <paramref name="timeZoneInfo"/> is <c>null</c>.</exception>
        public short GetTimeZoneKey(TimeZoneInfo timeZoneInfo)
        {
            return DataServiceOperationBase.ExecuteAsynchronously(() => ForwardService.GetTimeZoneKey(timeZoneInfo));
        }

        /// <summary>
        /// Performs the benefit-year-end actions. 
        /// The real implementation updates the <c>benefit_year_end_date</c> column in the <c>services</c>
        /// table and otherwise does nothing. 
        /// This method is here for compatibility and for synchronization with LT.
        /// </summary>
        /// <param name="currentYearEndDate">The end date for the current benefit year.</param>
        /// <param name="newYearEndDate">The new end date for the next benefit year.</param>
        public void CloseCurrentBenefitYear(DateTime currentYearEndDate, DateTime newYearEndDate)
        {
            DataServiceOperationBase.ExecuteAsynchronously(() => ForwardService.CloseCurrentBenefitYear(currentYearEndDate, newYearEndDate));
        }

        /// <summary>
        /// Generates the name of a backup file using this data service's catalog name and the current timestamp.
        /// </summary>
        /// <returns>The backup file name.</returns>
        public string GenerateBackupFileName()
        {
            return DataServiceOperationBase.ExecuteAsynchronously(() => ForwardService.GenerateBackupFileName());
        }

        /// <summary>
        /// Clone this data service, so that the clone and the original have separate internal state.
        /// Use where clones are being provided to threads, for example.
        /// </summary>
        /// <returns>The clone. Never <c>null</c>.</returns>
        public new IDataService Clone()
        {
            // The clone wraps a clone of the forwarded service, so the two wrappers never share
            // the inner service's state.
            return new AsyncDataService(_forwardService.Clone());
        }

        /// <summary>
        /// Checks to see whether an entity has any associated tables with records.
        /// </summary>
        /// <param name="expression">Expression identifying a single row of interest in a primary 
        /// table.</param>
        /// <returns>Indication of whether any usage of table items identified by the 
        /// <paramref name="expression"/> exists.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="expression"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// If <paramref name="expression"/> is not an expression that identifies a single primary 
        /// table row with a single column key.
        /// </exception>
        public bool Exists(Expression expression)
        {
            return DataServiceOperationBase.ExecuteAsynchronously(() => ForwardService.Exists(expression));
        }

        /// <summary>
        /// Checks to see whether an entity has any associated tables with records.
        /// </summary>
        /// <param name="primaryTable">Name of the table to check.</param>
        /// <param name="keyValue">Value of the primary key for the selected row.</param>
        /// <returns>Indication of whether any usage of <paramref name="keyValue"/> in 
        /// <paramref name="primaryTable"/> exists.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="primaryTable"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// If <paramref name="primaryTable"/> is not the name of a table with a single column key.
        /// </exception>
        public bool Exists(string primaryTable, int keyValue)
        {
            return DataServiceOperationBase.ExecuteAsynchronously(() => ForwardService.Exists(primaryTable, keyValue));
        }

        /// <summary>
        /// Checks to see whether an entity has any associated tables with records.
        /// </summary>
        /// <param name="primaryTable">Name of the table to check.</param>
        /// <param name="keyName">The name of the key in the table. If this is a 2-key table
        /// the key name must be ordered so that the "primary" key comes first and the "secondary" key appears second.</param>
        /// <param name="keyValue">Value of the primary key for the selected row.</param>
        /// <returns>Indication of whether any usage of <paramref name="keyValue"/> in 
        /// <paramref name="primaryTable"/> exists.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="primaryTable"/> is <c>null</c> or if <paramref name="keyName"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// If <paramref name="primaryTable"/> is not the name of a table.
        /// </exception>
        public bool Exists(string primaryTable, string keyName, object keyValue)
        {
            return DataServiceOperationBase.ExecuteAsynchronously(() => ForwardService.Exists(primaryTable, keyName, keyValue));
        }

        /// <summary>
        /// Gets the list.
        /// </summary>
        /// <param name="primaryTable">Name of the primary table. Never <c>null</c>.</param>
        /// <returns>The read-only dataset. Never <c>null</c>.</returns>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="primaryTable"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// If <paramref name="primaryTable"/> is not the name of a valid table.
        /// </exception>
        public DataSet GetList(string primaryTable)
        {
            return DataServiceOperationBase.ExecuteAsynchronously(() => ForwardService.GetList(primaryTable));
        }

        /// <summary>
        /// Gets the entity usage.
        /// </summary>
        /// <param name="primaryTable">
        /// The primary table. 
        /// Never <c>null</c>.</param>
        /// <param name="keyValue">The key value.</param>
        /// <returns>
        /// Schema for the primary table along with the defined foreign tables, with one row in each non-schema table identifying each record in the primary table that uses the requested job component. 
        /// Never <c>null</c>.
        /// </returns>
        public DataSet GetUsage(string primaryTable, int keyValue)
        {
            return DataServiceOperationBase.ExecuteAsynchronously(() => ForwardService.GetUsage(primaryTable, keyValue));
        }

        /// <summary>
        /// Gets the specified record by its primary key.
        /// </summary>
        /// <param name="primaryTable">
        /// The table name. 
        /// Never <c>null</c>.</param>
        /// <param name="relatedTables">
        /// The names of additional tables whose rows will be retrieved when the row(s) that match
        /// the expression are retrieved.
        /// Never <c>null</c>, but may be empty..
        /// </param>
        /// <param name="keyName">
        /// Name of the key. 
        /// Never <c>null</c>.</param>
        /// <param name="keyValue">The key value.</param>
        /// <returns>
        /// The read-only dataset. 
        /// Never <c>null</c>.
        /// </returns>
        /// <exception cref="System.ArgumentException">
        /// If <paramref name="keyName"/> is not the name of a primary key column.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// If <paramref name="primaryTable"/> is <c>null</c> or if <paramref name="keyName"/> is <c>null</c>.
        /// </exception>
        public DataSet GetByKey(string primaryTable, RelatedTableInfo[] relatedTables, string keyName, object keyValue)
        {
            return DataServiceOperationBase.ExecuteAsynchronously(() => ForwardService.GetByKey(primaryTable, relatedTables, keyName, keyValue));
        }

        /// <summary>
        /// Gets the specified record by its primary key.
        /// </summary>
        /// <param name="primaryTable">
        /// The table name. 
        /// Never <c>null</c>.</param>
        /// <param name="keyName">
        /// Name of the key. 
        /// Never <c>null</c>.</param>
        /// <param name="keyValue">The key value.</param>
        /// <returns>
        /// The read-only dataset. 
        /// Never <c>null</c>.
        /// </returns>
        /// <exception cref="System.ArgumentException">
        /// If <paramref name="keyName"/> is not the name of a primary key column.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// If <paramref name="primaryTable"/> is <c>null</c> or if <paramref name="keyName"/> is <c>null</c>.
        /// </exception>
        public DataSet GetByKey(string primaryTable, string keyName, object keyValue)
        {
            return DataServiceOperationBase.ExecuteAsynchronously(() => ForwardService.GetByKey(primaryTable, keyName, keyValue));
        }

        /// <summary>
        /// Gets the records in one standard "read" dataset that correspond to the
        /// primary table or any of the relevant tables.
        /// </summary>
        /// <param name="primaryTable">The primary table.</param>
        /// <param name="relatedTables">Additional related tables.
        /// If <c>null</c> an empty array is used.</param>
        /// <param name="filterCriteria">The criteria.</param>
        /// <param name="filterId">The filter id.</param>
        /// <param name="keys">The keys.</param>
        public override DataSet Get(string primaryTable, RelatedTableInfo[] relatedTables, FilterConfigurationDataSet filterCriteria, int filterId, NameValuePair[] keys)
        {
            // The cast selects the ICommonDataService overload of Get, which takes the filter id
            // and key pairs.
            return DataServiceOperationBase.ExecuteAsynchronously(()
                => ((ICommonDataService) ForwardService).Get(primaryTable, relatedTables, filterCriteria, filterId, keys));
        }

        /// <summary>
        /// Converts the expression to query text.
        /// </summary>
        /// <param name="expr">The expr.</param>
        public string ExpressionToQueryText(Expression expr)
        {
            // Runs on the calling thread without the background executor.
            return (ForwardService.ExpressionToQueryText(expr));
        }

        /// <summary>
        /// Gets the current timestamp. 
        /// </summary>
        /// <returns>
        /// Server current timestamp.
        /// </returns>
        public DateTime GetCurrentTimestamp()
        {
            return DataServiceOperationBase.ExecuteAsynchronously(() => ForwardService.GetCurrentTimestamp());
        }

        /// <summary>
        /// Gets the current UTC timestamp. 
        /// </summary>
        /// <returns>
        /// UTC timestamp for the current time.
        /// </returns>
        public DateTime GetCurrentUtcTimestamp()
        {
            return DataServiceOperationBase.ExecuteAsynchronously(() => ForwardService.GetCurrentUtcTimestamp());
        }

        /// <summary>
        /// Obtains an application lock on a resource.
        /// </summary>
        /// <param name="resourceName">Name of the resource being locked. 
        /// Never <c>null</c>.</param>
        /// <param name="lockMode">The lock mode.</param>
        /// <param name="millisecondsTimeout">The timeout. 
        /// If zero, the method returns immediately if the lock can't be obtained.</param>
        /// <exception cref="System.ArgumentNullException">
        /// If <paramref name="resourceName"/> is <c>null</c>.</exception>
        public IAppLock ObtainAppLock(string resourceName, AppLockMode lockMode, int millisecondsTimeout)
        {
            return DataServiceOperationBase.ExecuteAsynchronously(()
                => ForwardService.ObtainAppLock(resourceName, lockMode, millisecondsTimeout));
        }

        /// <summary>
        /// Checks all constraints in the database.
        /// </summary>
        /// <returns>The captured output of the check. Never <c>null</c>.</returns>
        public ICollection<string> CheckAllConstraints(bool executeTriggeredActions)
        {
            return DataServiceOperationBase.ExecuteAsynchronously(()
                => ForwardService.CheckAllConstraints(executeTriggeredActions));
        }

        /// <summary>
        /// Allocates a new unique identifier for the source key identified in 
        /// <paramref name="entity"/>.
        /// </summary>
        /// <param name="entity">The entity identifying the table-and-column that need a new 
        /// unique identifier value.</param>
        /// <returns>The new unique identifier.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// If <paramref name="entity"/> is <c>null</c>.</exception>
        public int AllocateUniqueIdentifier(IEntity entity)
        {
            return DataServiceOperationBase.ExecuteAsynchronously(
                () => ForwardService.AllocateUniqueIdentifier(entity));
        }

        /// <summary>
        /// Updates the time entry.
        /// </summary>
        /// <param name="dataSet">The data set.</param>
        /// <returns>
        /// Data set with resulting records and/or errors. 
        /// If the changes were successful <see cref="T:System.Data.DataTable"/> row errors
        /// will be empty.
        /// Never <c>null</c>.
        /// </returns>
        public DataSet UpdateTimeEntry(DataSet dataSet)
        {
            return DataServiceOperationBase.ExecuteAsynchronously(() => ForwardService.UpdateTimeEntry(dataSet));
        }

        /// <summary>
        /// Updates the specified update dataset.
        /// </summary>
        /// <param name="dataSet">
        /// The update dataset. 
        /// Never <c>null</c>.
        /// </param>
        /// <returns>
        /// Data set with resulting records and/or errors. 
        /// If the changes were successful <see cref="T:System.Data.DataTable"/> row errors
        /// will be empty.
        /// Never <c>null</c>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// If <paramref name="dataSet"/> is <c>null</c>.
        /// </exception>
        public DataSet Update(DataSet dataSet)
        {
            DataSet resultDataSet = null;
            // The update runs through the update-specific executor, which takes a cancellation
            // handler as well as the work; resultDataSet is filled by whichever of the two runs.
            DataServiceUpdateOperation.ExecuteAsynchronously(() =>
                {
                    // Do the update
                    DataSetTools.ClearErrors(dataSet);
                    resultDataSet = ForwardService.Update(dataSet);
                    // A null result is reported to the executor as false and leaves resultDataSet
                    // null, so the caller then receives null.
                    if (resultDataSet == null)
                    {
                        return false;
                    }
                    // Checked only after the save returns, so a matching SQL error recorded on a
                    // row surfaces as a FallThroughException instead of staying a row error in the
                    // returned set.
                    ThrowOnFallThroughError(resultDataSet);
                    return true;
                },
                // Cancellation handler
                () =>
                {
                    // On cancellation every row that is added, modified or deleted gets the
                    // cancelled message, so the caller can tell which changes were not saved;
                    // unchanged rows are left alone.
                    foreach (DataTable table in dataSet.Tables)
                    {
                        foreach (DataRow row in table.Rows)
                        {
                            if (row.RowState != DataRowState.Unchanged)
                            {
                                // Mark all changed rows as cancelled
                                row.RowError = Practice.Resources.Strings.AsyncDataService_UpdateCancelled;
                            }
                        }
                    }
                    // After cancellation the caller receives its own input dataset, now carrying
                    // the cancelled markers, instead of a server result.
                    resultDataSet = dataSet;
                }
            );
            return resultDataSet;
        }

        /// <summary>
        /// Updates the specified update dataset.
        /// </summary>
        /// <param name="dataSet">
        /// The read-only dataset with pending updates.
        /// Never <c>null</c>.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// If <paramref name="dataSet"/> is <c>null</c>.
        /// </exception>
        public void Update2(DataSet dataSet)
        {
            // Same pattern as Update, except the forwarded call changes the given dataset in
            // place, so errors are checked on that same dataset.
            DataServiceUpdateOperation.ExecuteAsynchronously(() =>
            {
                // Do the update:
                DataSetTools.ClearErrors(dataSet);
                ForwardService.Update2(dataSet);
                ThrowOnFallThroughError(dataSet);
                return true;
            },

            // Cancellation handler
            () =>
            {
                // Rows still pending a change are marked as cancelled; nothing is returned, so the
                // markers on the input dataset are the only sign of cancellation.
                foreach (DataTable table in dataSet.Tables)
                {
                    foreach (DataRow row in table.Rows)
                    {
                        if (row.RowState != DataRowState.Unchanged)
                        {
                            // Mark all changed rows as cancelled
                            row.RowError = Practice.Resources.Strings.AsyncDataService_UpdateCancelled;
                        }
                    }
                }
            }
            );
        }

        /// <summary>
        /// Produces the prepared report data for the requested reports.
        /// </summary>
        /// <param name="reportInformation">
        /// Dataset with the information required to update the persisted reports, if needed,
        /// and access the reports.
        /// Never <c>null</c>.
        /// </param>
        /// <param name="context">
        /// Contextual information for the reports, in a key-value pair instance format.
        /// </param>
        /// <returns>
        /// A typed data set of type <see cref="RelatedPrepareReportInfoHolder"/> with information about
        /// the prepared reports.
        /// </returns>
        public DataSet PrepareReports(DataSet reportInformation, DataSet context)
        {
            return DataServiceOperationBase.ExecuteAsynchronously(() => ForwardService.PrepareReports(reportInformation, context));
        }

        /// <summary>
        /// Produces the prepared report data for the requested reports. This overload uses updates the persisted
        /// reports with provided update information before producing the report data.
        /// </summary>
        /// <param name="updateData">
        /// Updates to apply to the persisted data 
        /// before accessing the data required for the reports.
        /// If <c>null</c>, no changes are applied.
        /// </param>
        /// <param name="reportInformation">
        /// Dataset with the information required to update the persisted reports, if needed,
        /// and access the reports.
        /// Never <c>null</c>.
        /// </param>
        /// <param name="context">
        /// Contextual information for the reports, in a key-value pair instance format.
        /// </param>
        /// <returns>
        /// A typed data set of type <see cref="RelatedPrepareReportInfoHolder"/> with information about
        /// the prepared reports.
        /// </returns>
        public DataSet PrepareReports(DataSet updateData, DataSet reportInformation, DataSet context)
        {
            return DataServiceOperationBase.ExecuteAsynchronously(() =>
            {
                // Errors left on the update data from a previous attempt are cleared so only this
                // run's errors are examined.
                DataSetTools.ClearErrors(updateData);
                try
                {
                    return ForwardService.PrepareReports(updateData, reportInformation, context);
                }
                catch (ReportUpdateDataException exception)
                {
                    // A report update failure that carries a matching SQL error becomes a
                    // FallThroughException; otherwise the original exception is rethrown
                    // unchanged.
                    ThrowOnFallThroughError(exception.UpdateDataWithErrors);
                    throw;
                }
            });
        }

        /// <summary>
        /// Creates a data adapter.
        /// </summary>
        /// <param name="modelDataSet">The model data set with table to adapt. 
        /// Never <c>null</c>.</param>
        /// <param name="topTableName">Name of the top table.</param>
        /// <param name="preferSmallQueries">Setting for the query size. 
        /// If <c>false</c> the query tries to minimize round trips to the database. 
        /// If <c>true</c> the query tries to reduce the amount of queried data per each trip to the database.</param>
        /// <param name="lineNumber">Line number for this data. 
        /// Set only by compiler-generated code.</param>
        /// <param name="memberName">Calling member for this data. 
        /// Set only by compiler-generated code.</param>
        /// <param name="filePath">Calling file for this data. 
        /// Set only by compiler-generated code.</param>
        /// <returns>The adapter.</returns>
        public override ICommonDataAdapter CreateDataAdapter(DataSet modelDataSet, string topTableName,
                                                             bool? preferSmallQueries = null,
                                                             int lineNumber = 0,
                                                             string memberName = "<unknown>",
                                                             string filePath = "<unknown>"
            )
        {
            // The adapter is created on the background thread and then wrapped so that its later
            // fills also run there.
            var adapter = DataServiceOperationBase.ExecuteAsynchronously(()
                => ForwardService.CreateDataAdapter(modelDataSet,
                    topTableName, preferSmallQueries, lineNumber, memberName, filePath));
            return new AsyncDataAdapter(adapter);
        }

        /// <summary>
        /// Performs the server operation.
        /// </summary>
        /// <param name="operation">The operation.</param>
        public void PerformServerOperation(ServerOperation operation)
        {
            // Runs on the calling thread without the background executor.
            ForwardService.PerformServerOperation(operation);
        }

        /// <summary>
        /// Performs queries on multiple tables.
        /// </summary>
        /// <param name="queries">Table queries. 
        /// Never <c>null</c> or empty.</param>
        /// <param name="lineNumber">Line number for this data. 
        /// Set only by compiler-generated code.</param>
        /// <param name="memberName">Calling member for this data. 
        /// Set only by compiler-generated code.</param>
        /// <param name="filePath">Calling file for this data. 
        /// Set only by compiler-generated code.</param>
        /// <returns >The dataset.</returns>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="queries"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException">
        /// If <paramref name="queries"/> is empty
        /// or if any table query contains an invalid table name.</exception>
        public override DataSet QueryTables(IEnumerable<TableQuery> queries, int lineNumber = 0, string memberName = "<unknown>", string filePath = "<unknown>")
        {
            return DataServiceOperationBase.ExecuteAsynchronously(
                () => ForwardService.QueryTables(queries, lineNumber, memberName, filePath));
        }

        /// <summary>
        /// Creates temporary tables in an automatically managed scope.
        /// </summary>
        /// <param name="tableQueries">Queries to execute to produce the tables. 
        /// Never <c>null</c> or empty.</param>
        /// <param name="characteristicsLists">Lists of characteristics to assign to each table. 
        /// Never <c>null</c> and must have the same number of entries as 
        /// <paramref name="tableQueries"/>.</param>
        /// <returns>The list of each  
        /// <see cref="TemporaryTable"/> corresponding 
        /// to each provided query. Never <c>null</c> and has exactly 
        /// the same number of entries as <paramref name="tableQueries"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="tableQueries"/> or <paramref name="characteristicsLists"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// If <paramref name="tableQueries"/> is empty or
        /// if <paramref name="tableQueries"/> and <paramref name="characteristicsLists"/> do not have the same number of entries,
        /// or if any table query contains an invalid table name.
        /// </exception>
        public override IList<TemporaryTable> CreateTemporaryTables(
            IList<TableQuery> tableQueries, IList<IEnumerable<TableCharacteristic>> characteristicsLists)
        {
            // Creation runs in the background; each returned table is then replaced in place by a
            // wrapper, so the returned list must allow element assignment.
            var syncTables = DataServiceOperationBase.ExecuteAsynchronously(() =>
                ForwardService.CreateTemporaryTables(tableQueries, characteristicsLists));
            for (int i = 0; i < syncTables.Count; i++)
            {
                syncTables[i] = new AsyncTemporaryTable(syncTables[i]);
            }
            return syncTables;
            }

        /// <summary>
        /// Used by service side administration. Calls stored procedure USP_UPDATE_NEXT_REPORT_DEFINITIONS
        /// to update the system_defined_reports table with any new versions. 
        /// The result from USP_UPDATE_NEXT_REPORT_DEFINITIONS is surfased: if any rows are appended to system_defined_reports, 
        /// then remove all user_modified_reports of the same type. This will leave the current definition as the one to use.         
        /// This method executes sp USP_UPDATE_NEXT_REPORT_DEFINITIONS and USP_CLEAR_MODIFIED_REPORTS_ON_NEW_REPORT_DEFINITION.         
        /// </summary>
        /// <returns>True if any reports were updated.</returns>
        public bool UpdateNextReportDefinition()
        {
            // Runs on the calling thread without the background executor.
            return ForwardService.UpdateNextReportDefinition();
        }

        /// <summary>
        /// Converts a filter configuration row to an expression.
        /// </summary>
        /// <param name="filter">The filter row.</param>
        /// <returns>An expression with constant values derived from filter row. Never <c>null</c>.</returns>
        public Expression FilterToExpression(FilterConfigurationDataSet.FilterRow filter)
        {
            return DataServiceOperationBase.ExecuteAsynchronously(() => ForwardService.FilterToExpression(filter));
        }

        /// <summary>
        /// Determines the scalar type of filter line's displayed value.
        /// </summary>
        /// <param name="baseType">Type of the base.</param>
        /// <param name="rangeType">Type of the range.</param>
        /// <returns>A scalar type that describes the filter's displayed value.</returns>
        [CanBeNull]
        public CommonScalarType FilterLineDisplayMemberDataType([NotNull] FilterConfigurationDataSet.FilterBaseTypeRow baseType, [CanBeNull] FilterConfigurationDataSet.FilterRangeTypeRow rangeType)
        {
            return DataServiceOperationBase.ExecuteAsynchronously(() => ForwardService.FilterLineDisplayMemberDataType(baseType, rangeType));
        }

        /// <summary>
        /// Tries to retrieve an entity about which the caller does not know in advance: table name 
        /// and key name(s).
        /// </summary>
        /// <param name="name">Name of a possible entity. 
        /// Never <c>null</c>.</param>
        /// <param name="entity">Returns the entity with key names. 
        /// Always <c>null</c> if not found.</param>
        /// <returns><c>true</c> if the entity was found; <c>false</c> otherwise.</returns>
        public bool TryGetEntity(string name, out IEntity entity)
        {
            // Runs on the calling thread; an out parameter cannot be assigned from inside the
            // lambda passed to the executor.
            return ForwardService.TryGetEntity(name, out entity);
        }

        /// <summary>
        /// Gets the license.
        /// </summary>
        /// <returns>
        /// License for this data service. 
        /// Never <c>null</c>.
        /// </returns>
        public PracticeLicenseData License
        {
            get { return ForwardService.License; }
        }

        /// <summary>
        /// Gets the authorization.
        /// </summary>
        /// <returns>
        /// Authorization token for this data service. 
        /// Never <c>null</c>.
        /// </returns>
        public AuthorizationToken Authorization
        {
            get { return ForwardService.Authorization; }
        }

        private IDataService ForwardService
        {
            get { return _forwardService; }
        }

        /// <summary>
        /// Gets a value indicating whether the application is running in Azure.
        /// </summary>
        /// <value><c>true</c> if the application is running in Azure; otherwise,
        /// <c>false</c></value>
        public bool RunningInManagedAzure
        {
            get { return ForwardService.RunningInManagedAzure; }
        }

        /// <summary>
        /// Raises a FallThroughException for the first error row whose extended error came from a
        /// SqlException with a number the base class treats as fall-through; otherwise returns
        /// quietly, leaving the row errors in place.
        /// </summary>
        private static void ThrowOnFallThroughError(DataSet resultDataSet)
        {
            if (!resultDataSet.HasErrors) return;
            {
                foreach (DataTable resultTable in resultDataSet.Tables)
                {
                    if (!resultTable.HasErrors) continue;
                    {
                        // Compared by type name because the extended row error records the
                        // exception name as text.
                        string exceptionName = typeof(System.Data.SqlClient.SqlException).Name;
                        ExtendedRowErrors rowErrors = DataSetTools.GetExtendedRowErrors(resultTable);
                        DataRow[] rowsInError = resultTable.GetErrors();
                        foreach (DataRow row in rowsInError)
                        {
                            string errorText = row.RowError;
                            // Extended errors are keyed by the row's error text; rows without an
                            // extended entry are skipped.
                            ExtendedRowError resultRowError = rowErrors[errorText];
                            if (resultRowError == null) continue;
                            if (resultRowError.ExceptionName == exceptionName &&
                                DataServiceOperationBase.IsFallThroughMessage(resultRowError.Number))
                            {
                                throw new FallThroughException(resultRowError);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// These explicit members route to the base class, which builds them from the overridden
        /// Get and QueryTables, so they still reach the forwarded service.
        /// </summary>
        ILanguageProvider ICommonDataService.LanguageProvider
        {
            get { return base.LanguageProvider; }
        }

        DataSet ICommonDataService.QueryTables(string[] tableNames, Expression[] queryExpressions, int lineNumber, string memberName, string filePath)
        {
            return base.QueryTables(tableNames, queryExpressions, lineNumber, memberName, filePath);
        }

        DataSet ICommonDataService.Get(string primaryTable, RelatedTableInfo[] relatedTables)
        {
            return base.Get(primaryTable, relatedTables);
        }

        DataSet ICommonDataService.Get(string primaryTable)
        {
            return base.Get(primaryTable);
        }

        DataSet ICommonDataService.Get(string primaryTable, NameValuePair[] keys)
        {
            return base.Get(primaryTable, keys);
        }

        DataSet ICommonDataService.Get(string primaryTable, RelatedTableInfo[] relatedTables, NameValuePair[] keys)
        {
            return base.Get(primaryTable, relatedTables, keys);
        }

        DataSet ICommonDataService.Get(string primaryTable, RelatedTableInfo[] relatedTables, FilterConfigurationDataSet filterCriteria, int filterId)
        {
            return base.Get(primaryTable, relatedTables, filterCriteria, filterId);
        }

        DataSet ICommonDataService.Get(string primaryTable, FilterConfigurationDataSet filterCriteria, int filterId)
        {
            return base.Get(primaryTable, filterCriteria, filterId);
        }

        IServiceLocator ICommonDataService.Services
        {
            get { return base.Services; }
        }
    }
}
