/*
 * Pages through a query result for a consumer on one foreground thread, typically a UI. A
 * background refresh first loads an index table: only the key, ordering and cached columns of the
 * whole result, in sort order. Page reads then number a window of that index by row and left-join
 * it back to the full query. Initialize, Refresh and SetOrderByColumns queue a request; at most
 * one BackgroundWorker runs, and a newer request makes the running one's result be ignored.
 * Completion, posted through the synchronization context, replaces the index, clears the cached
 * page, raises Initialized once and then IndexBuilt. GetRecord and GetPagedData then pick a window
 * around the wanted row, load it and raise PageRetrievedEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Threading;
using System.Diagnostics;
using System.Globalization;
using System.Data;
using System.Data.SqlClient;
using JetBrains.Annotations;

namespace TelveTro.Common.DataService.DataPaging
{
    public class DataPager : IDataPager, IDisposable
    {
        #region members

        /// <summary>
        /// Never queried directly: each background request and each page load works on its own
        /// Clone of this service.
        /// </summary>
        private readonly ICommonDataService _currentDataService;

        /// <summary>
        /// The one refresh currently running, or null when idle; it is cleared only in the
        /// completion handler.
        /// </summary>
        private BackgroundWorker _backgroundWorker;
        private bool _isDisposed;

        /// <summary>
        /// Name given to the page query's result table; OnPagedRetrieved looks the table up by this
        /// name.
        /// </summary>
        public const string PAGE_DATA_TABLE_NAME = "PageDataTableName";
        /// <summary>
        /// Column holding a row's 1-based position in the sorted index table; it is the primary key
        /// of every loaded page.
        /// </summary>
        public static readonly FieldReference RowNumberField = new FieldReference("row_number");

        private readonly FieldReference[] _columnsToRetrieve;
        /// <summary>
        /// The full query as supplied; _effectiveDataExpression is this query narrowed to
        /// ColumnsToRetrieve by UpdateQueryExpression.
        /// </summary>
        private Expression _dataExpression;
        private Expression _effectiveDataExpression;
        private string[] _orderBy;
        private int _totalRecords;
        private DataSet _currentPageData;
        /// <summary>
        /// Sorted index from the last completed refresh. Its row order defines row numbers, and its
        /// primary key is the key columns.
        /// </summary>
        private DataTable _tempDataTable;
        private bool _isInitialized;

        /// <summary>
        /// The thread that constructed the pager; the invariant checks compare the calling thread
        /// against it.
        /// </summary>
        private readonly int _foregroundThreadId;
        private readonly List<FieldReference> _tableKeyColumns;
        private readonly List<FieldReference> _tempTableColumns;

        /// <summary>
        /// Set only when ColumnsToCacheInTempTable is non-empty; if a join field is given, page
        /// reads query this expression instead of the effective one.
        /// </summary>
        private readonly Expression _simplifiedDataExpression;
        private readonly FieldReference _simplifiedJoinField;


        #endregion

        public event PageRetrievedEventHandler PageRetrievedEvent;
        public event EventHandler Initialized;
        public event EventHandler IndexBuilt;
        public event EventHandler RefreshRequested;
        public event EventHandler RefreshFinished;

        public static string RowNumberFieldName
        {
            get { return RowNumberField.Name; }
        }

        /// <summary>
        /// Rows loaded per page; changing it discards the cached page.
        /// </summary>
        private int _pageSize = 100;

        /// <summary>
        /// Validates and stores the settings and narrows the query, but runs no query; the first
        /// load happens on Initialize. Throws InvalidOperationException from UpdateQueryExpression
        /// when no data service is supplied.
        /// </summary>
        public DataPager(ConstructorParameters constructorParameters)
        {
            // The cast to object makes this a reference test that bypasses any == operator defined
            // on Expression.
            if ((object) constructorParameters.DataExpression == null)
            {
                throw new ArgumentNullException("constructorParameters", "A non-null query expression is required when constructing a DataPager.");
            }
            if (constructorParameters.TableKeyColumnDescriptors == null || constructorParameters.TableKeyColumnDescriptors.Count == 0)
            {
                throw new ArgumentNullException("constructorParameters", "A non-empty key definition is required when constructing a DataPager.");
            }

            _foregroundThreadId = Thread.CurrentThread.ManagedThreadId;
            _currentDataService = constructorParameters.DataService;
            _dataExpression = constructorParameters.DataExpression;
            _orderBy = constructorParameters.OrderBy;
            _columnsToRetrieve = constructorParameters.ColumnsToRetrieve;
            _convertColumnNameToColumnNames = constructorParameters.Converter;

            var tableKeyColumnDescriptors = new List<FieldReference>(constructorParameters.TableKeyColumnDescriptors.Count);
            foreach (var descriptor in constructorParameters.TableKeyColumnDescriptors)
            {
                tableKeyColumnDescriptors.Add(new FieldReference(descriptor.ColumnName));
            }

            _tableKeyColumns = tableKeyColumnDescriptors;

            // Without cache columns, _tempTableColumns and the simplified fields stay null, so
            // page reads join the effective expression on the key columns.
            if(constructorParameters.ColumnsToCacheInTempTable != null && constructorParameters.ColumnsToCacheInTempTable.Length > 0)
            {
                _tempTableColumns = new List<FieldReference>(constructorParameters.ColumnsToCacheInTempTable);
                _simplifiedDataExpression = constructorParameters.SimplifiedDataExpression;
                _simplifiedJoinField = constructorParameters.SimplifiedJoinField;
            }

            UpdateQueryExpression();
        }

        public bool BuildingIndex
        {
            get
            {
                AssertInstanceInvariant();
                var backgroundWorker = _backgroundWorker;
                // Read once into a local because the completion handler may set the field to null
                // between the two checks.
                return backgroundWorker != null && backgroundWorker.IsBusy;
            }
        }

        public FieldReference[] ColumnsToRetrieve
        {
            get { return _columnsToRetrieve; }
        }

        public Expression DataExpression
        {
            get
            {
                AssertInstanceInvariant();
                return _dataExpression;
            }
        }

        public string[] OrderByColumns
        {
            get
            {
                AssertInstanceInvariant();
                return _orderBy;
            }
        }

        /// <summary>
        /// The getter works before initialization, and the setter checks the thread and disposal
        /// only once the pager is initialized.
        /// </summary>
        public int PageSize
        {
            get
            {
                AssertUninitializedInstanceInvariant();
                return _pageSize;
            }
            set
            {
                if (value <= 0)
                {
                    throw new Exception("PageSize must be greater than zero.");
                }
                if (_isInitialized)
                {
                    AssertInstanceInvariant();
                }
                // An unchanged size keeps the loaded page; any other value clears it, so the next
                // GetRecord reloads with the new window size.
                if (value == _pageSize)
                {
                    return;
                }
                ResetCachedData();
                _pageSize = value;
            }
        }

        /// <summary>
        /// A value of -1 in both bounds marks "no page loaded". GetRecord then treats every row as
        /// uncached, and GetPagedData centres the next window instead of moving it in a direction.
        /// </summary>
        private void ResetCachedData()
        {
            _pagedDataStartingRowNumber = _pagedDataLastRowNumber = -1;
            if (_currentPageData != null)
            {
                _currentPageData.Clear();
            }
        }

        public int TotalRecords
        {
            get
            {
                AssertInstanceInvariant();
                return _totalRecords;
            }
            private set
            {
                _totalRecords = value;
            }
        }

        /// <summary>
        /// Reads the schema of the first table of the current page data, so a page must have been
        /// loaded first.
        /// </summary>
        public IEnumerable<Tuple<string, Type>> Columns
        {
            get
            {
                return _currentPageData.Tables[0].Columns.Cast<DataColumn>()
                    .Select(dc => new Tuple<string, Type>(dc.ColumnName, dc.DataType)); 
            }
        }

        public string KeyFieldName
        {
            get
            {
                AssertInstanceInvariant();
                // Only a single-column key has a field name; a composite key yields null.
                return _tableKeyColumns.Count == 1 && (object) _tableKeyColumns[0] != null
                    ? _tableKeyColumns[0].Name
                    : null;
            }
        }

        public bool IsInitialized => _isInitialized;

        public bool SupportExpressionsForRefresh
        {
            get { return true; }
        }

        /// <summary>
        /// Starts the first background refresh; IsInitialized becomes true only when it completes.
        /// </summary>
        public void Initialize()
        {
            AssertUninitializedInstanceInvariant();
            RefreshAsync();
        }

        /// <summary>
        /// Takes a 0-based index into the sorted index table and returns null when it is out of
        /// range or no index exists. It does no thread or initialization check.
        /// </summary>
        [CanBeNull]
        public object[] GetKey(int rowIndex)
        {
            if (rowIndex >= 0 && _tempDataTable != null && rowIndex < _tempDataTable.Rows.Count)
            {
                var dataRow = _tempDataTable.Rows[rowIndex];
                // When the index holds only key columns, the whole item array is the key; cached
                // columns force a by-name selection.
                if (dataRow.ItemArray.Length == _tableKeyColumns.Count)
                {
                    return dataRow.ItemArray;
                }

                //have to explicitly select key columns if we have a simplified temp table.
                var key = new object[_tableKeyColumns.Count];
                for (var i = 0; i < _tableKeyColumns.Count; ++i)
                {
                    key[i] = dataRow[_tableKeyColumns[i].Name];
                }
                return key;
            }
            return null;
        }

        /// <summary>
        /// Returns the 0-based position of a key in the current sort order, or -1 when there is no
        /// index or the key is absent.
        /// </summary>
        public int GetRowIndex(params object[] keyValues)
        {
            AssertInstanceInvariant();
            if (_tempDataTable == null)
            {
                return -1;
            }
            if (keyValues == null || keyValues.Length != _tableKeyColumns.Count)
            {
                throw new ArgumentException("must specify all key values for the row we're looking for");
            }
            // Find depends on the primary key set on the index table when the refresh completed.
            var row = _tempDataTable.Rows.Find(keyValues);
            return row == null ? -1 : _tempDataTable.Rows.IndexOf(row);
        }

        /// <summary>
        /// Takes a 1-based row number and returns the DataRow from the page table, loading a new
        /// page when the number falls outside the cached bounds.
        /// </summary>
        public object GetRecord(int rowNumber)
        {
            AssertInstanceInvariant();
            var rowNumberIsInPagedData = rowNumber >= _pagedDataStartingRowNumber
                && rowNumber <= _pagedDataLastRowNumber;
            // Numbers above TotalRecords load nothing, so the lookup below searches the old page
            // and usually returns null.
            if (!rowNumberIsInPagedData && rowNumber <= _totalRecords)
            {
                GetPagedData(rowNumber);
            }
            if (_currentPageData != null && _currentPageData.Tables.Count > 0)
            {
                var row = _currentPageData.Tables[0].Rows.Find(rowNumber);
                return row;
            }
            return null;
        }

        /// <summary>
        /// Loads the page that contains the given 1-based row number and returns the Cancel flag
        /// set by PageRetrievedEvent handlers.
        /// </summary>
        public bool GetPagedData(int rowNumber)
        {
            AssertInstanceInvariant();

            if (rowNumber < 0)
            {
                throw new ArgumentOutOfRangeException("rowNumber", "rowNumber must be greater than or equal to zero.");
            }

            if (_currentPageData == null)
            {
                _currentPageData = new DataSet { Locale = CultureInfo.InvariantCulture };
            }

            if (_currentDataService != null)
            {
                //try to center the data on the given rowNumber, but if that would cause us to 
                //query past the end of the data, then back up so that we get the right number of rows.
                int startingRowNumber = rowNumber - (_pageSize / 2);

                // After a page has been loaded, the window moves in the direction of travel rather
                // than being centred.
                if (_pagedDataStartingRowNumber != -1)
                {
                    var recordsViewedOverride = _pageSize / 2;
                    if(GetNumberOfRecordsViewed != null)
                    {
                        var recordsViewed = GetNumberOfRecordsViewed.Invoke();
                        recordsViewedOverride = recordsViewed.HasValue 
                            ? recordsViewed.Value 
                            : recordsViewedOverride;
                    }
                    if (rowNumber < _pagedDataStartingRowNumber)
                    {
                        // Moving backwards keeps recordsViewedOverride rows after the target. For
                        // example, size 100, override 30 and row 200 give start 130 and rows
                        // 131–230.
                        startingRowNumber = rowNumber + recordsViewedOverride - _pageSize;
                    }
                    else if (rowNumber > _pagedDataLastRowNumber)
                    {
                        // Moving forwards puts the target near the top of the window. For example,
                        // override 30 and row 401 give start 371, so rows 372–471 load.
                        startingRowNumber = rowNumber - recordsViewedOverride;
                    }
                }

                // Clamps so the window never runs past the end. For example, 250 index rows, size
                // 100 and start 200 become 150 (rows 151–250). With fewer rows than a page the
                // value goes negative and is raised to 0 below.
                var regularizedRowNumber = _tempDataTable.Rows.Count - _pageSize;
                if (startingRowNumber > regularizedRowNumber)
                {
                    startingRowNumber = regularizedRowNumber;
                }
                if (startingRowNumber < 0)
                {
                    startingRowNumber = 0;
                }

                LoadPageForSimpleTable(startingRowNumber);
            }

            return OnPagedRetrieved(_currentPageData);
        }

        /// <summary>
        /// Re-queries the index with the current expression and ordering; this needs no prior
        /// initialization.
        /// </summary>
        public void Refresh()
        {
            AssertUninitializedInstanceInvariant();
            RefreshAsync();
        }

        /// <summary>
        /// Only replaces and narrows the query; the new data is loaded on the next Refresh.
        /// </summary>
        public void UpdateDataExpression(Expression dataExpression)
        {
            AssertUninitializedInstanceInvariant();
            if ((object) dataExpression == null)
            {
                throw new ArgumentNullException("dataExpression", "The DataExpression of a DataPager may not be null.");
            }

            _dataExpression = dataExpression;
            UpdateQueryExpression();
        }

    

        public void UpdateDataTerms(string search, SearchStringOptions searchStringOptions, IEnumerable<DataColumnDescriptor> searchFields, List<object> savedKeyValues)
        {
            throw new NotSupportedException("Method not supported in this implementation.");
        }

        /// <summary>
        /// Before any refresh has started, the new ordering is just stored and applies to the first
        /// refresh.
        /// </summary>
        public void SetOrderByColumns(string[] orderBy)
        {
            AssertUninitializedInstanceInvariant();
            _orderBy = orderBy;
            if (_refreshAsyncCalled)
            {
                RefreshAsync();
            }
        }

        /// <summary>
        /// Raises PageRetrievedEvent with every row of the page table; a handler can set Cancel on
        /// the shared event args to affect the returned value.
        /// </summary>
        protected virtual bool OnPagedRetrieved(DataSet resultDataSet)
        {
            AssertInstanceInvariant();
            var dataRows = resultDataSet.Tables[PAGE_DATA_TABLE_NAME].Select();
            var eventArgs = new PagedRetrievedEventArgs(dataRows);
            var eventHandler = PageRetrievedEvent;
            if (eventHandler != null)
            {
                eventHandler(this, eventArgs);
            }
            return eventArgs.Cancel;
        }

        protected virtual void OnInitialized()
        {
            // The flag is set before the check because AssertInstanceInvariant would otherwise
            // throw.
            _isInitialized = true;
            AssertInstanceInvariant();

            var eventHandler = Initialized;
            if (eventHandler != null)
            {
                eventHandler(this, EventArgs.Empty);
            }
        }

        protected virtual void OnIndexBuilt()
        {
            AssertInstanceInvariant();

            var eventHandler = IndexBuilt;
            if (eventHandler != null)
            {
                eventHandler(this, EventArgs.Empty);
            }
        }

        

        /// <summary>
        /// A null ColumnsToRetrieve keeps the full query; otherwise every other column is dropped.
        /// </summary>
        private void UpdateQueryExpression()
        {
            if (_currentDataService == null)
            {
                throw new InvalidOperationException("The data service has not been initialized.");
            }

            if (ColumnsToRetrieve == null)
            {
                
                _effectiveDataExpression = _dataExpression;
                return;
            }

            _effectiveDataExpression = _dataExpression.DropAllBut(ColumnsToRetrieve);
            
        }

      
        
        /// <summary>
        /// Cancels any running refresh and queues a new request built from the current expression,
        /// ordering and key. The new request starts at once when no worker is busy.
        /// </summary>
        private void RefreshAsync()
        {
            // Only a derived context, such as a UI one, is accepted, because the base
            // SynchronizationContext runs posted completions on thread-pool threads, possibly at
            // the same time.
            if (SynchronizationContext.Current == null ||
                SynchronizationContext.Current.GetType() == typeof(SynchronizationContext))
            {
                throw new InvalidOperationException(
                    "DataPager must be used in a synchronization context that guarantees sequential execution of BackgroundWorker completion events.");
            }

            if (!_refreshAsyncCalled)
            {
                _refreshAsyncCalled = true;
            }

            CancelRefreshAsync();

            var refreshRequested = RefreshRequested;
            if (refreshRequested != null)
            {
                refreshRequested(this, EventArgs.Empty);
            }
            // The ordering list always ends with every key column not already ordered, which gives
            // the index a fixed row order.
            _pendingRequest = new BackgroundQueryRequest(_currentDataService.Clone(), _effectiveDataExpression, _tableKeyColumns, _tempTableColumns,
                DataPagerHelper.BuildOrderingList(_orderBy, _convertColumnNameToColumnNames, _tableKeyColumns));
          
            MaybeStartBackgroundRefresh();
        }

        /// <summary>
        /// Starts a worker only when none is running, a request is waiting and the pager is not
        /// disposed. A waiting request otherwise starts from the completion handler.
        /// </summary>
        private void MaybeStartBackgroundRefresh()
        {
            if (_backgroundWorker != null)
            {
                return;
            }
            if (_pendingRequest == null)
            {
                return;
            }
            if (_isDisposed)
            {
                return;
            }

            _backgroundWorker = new BackgroundWorker
            {
                WorkerSupportsCancellation = true
            };

            _backgroundWorker.DoWork += _backgroundWorker_DoWork;
            _backgroundWorker.RunWorkerCompleted += BackgroundWorker_RunWorkerCompleted;
            _backgroundWorker.RunWorkerAsync(_pendingRequest);
            // Cleared so the completion handler can tell whether a newer request arrived while
            // this one ran.
            _pendingRequest = null;
        }

        private void CancelRefreshAsync()
        {
            if (_backgroundWorker == null)
            {
                return;
            }
            _backgroundWorker.CancelAsync();
        }

        /// <summary>
        /// Runs on the worker thread and touches only the request object, never the pager's fields.
        /// </summary>
        private static void _backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (Thread.CurrentThread.Name == null)
            {
                Thread.CurrentThread.Name = "DataPager background worker";
            }
            var worker = (BackgroundWorker)sender;
            var request = (BackgroundQueryRequest)e.Argument;
            if (worker.CancellationPending)
            {
                e.Cancel = true;
                return;
            }



            // The query keeps the key columns, the ordering columns needed to sort and any cached
            // columns; the ordering-only columns are removed again on completion.
            var columnsToInclude = new List<FieldReference>(request.KeyColumns);

            foreach (var orderingListElement in request.OrderBy)
            {
                columnsToInclude.Add((FieldReference)orderingListElement.Expression);
            }

            if (request.TempTableColumns != null)
            {
                columnsToInclude.AddRange(request.TempTableColumns);
            }


            var queryExpr = request.QueryExpr.DropAllBut(columnsToInclude);

            try
            {
                request.Result = request.DataService.QueryTable("Data_Pager",
                    queryExpr, request.OrderBy);
            }
            catch (SqlException ex)
            {
                // Attaches the expression text and the generated SQL to the exception before
                // rethrowing, so they reach the foreground thread with it.
                ex.Data.Add("Expression", queryExpr.ToString(Int32.MaxValue, Int32.MaxValue, false));
                ex.Data.Add("SQL Query", request.DataService.ExpressionToQueryText(queryExpr));
                throw;
            }
            e.Result = request;
        }

        /// <summary>
        /// Runs on the synchronization context's thread; the worker is disposed at the end.
        /// </summary>
        private void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            using (var completedWorker = (BackgroundWorker)sender)
            {
                // The result is dropped when a newer request is waiting, when this worker is not
                // the current one or when the pager was disposed.
                var ignore = completedWorker != _backgroundWorker || _pendingRequest != null ||
                              _isDisposed;

                if (completedWorker == _backgroundWorker)
                {
                    _backgroundWorker = null;
                }
                else
                {
                    Trace.Assert(false, "Unknown DataPager background worker completed.");
                }

                // Starts the next queued request before anything else, so a superseded result
                // never delays it.
                MaybeStartBackgroundRefresh();

                var refreshFinished = RefreshFinished;
                // RefreshFinished fires only when no newer worker was started, and before the
                // index table is replaced.
                if (_backgroundWorker == null && refreshFinished != null)
                {
                    refreshFinished(this, EventArgs.Empty);
                }

                if (e.Cancelled)
                {
                    return;
                }
                // Errors are rethrown here even for ignored results, because this check comes
                // before the ignore test.
                if (e.Error != null)
                {
                    ReflectionTools.PreserveStackTrace(e.Error);
                    throw e.Error;
                }
                if (ignore)
                {
                    return;
                }

                if (_tempDataTable != null)
                {
                    _tempDataTable.Dispose();
                }
                _tempDataTable = null;
                var dataTable = ((BackgroundQueryRequest)e.Result).Result;
                if (dataTable != null)
                {
                    _tempDataTable = dataTable;

                    // Columns that are neither key nor cached were needed only for sorting and are
                    // removed.
                    var columnsNamesToRemove = new List<string>();
                    foreach (DataColumn dc in _tempDataTable.Columns)
                    {
                        if (!_tableKeyColumns.Exists(columnDescriptor => columnDescriptor.Name == dc.ColumnName))
                        {
                            if (_tempTableColumns == null ||
                                !_tempTableColumns.Exists(columnDescriptor => columnDescriptor.Name == dc.ColumnName))
                            {
                                columnsNamesToRemove.Add(dc.ColumnName);
                            }
                        }
                    }

                    foreach (var columnName in columnsNamesToRemove)
                    {
                        _tempDataTable.Columns.Remove(columnName);
                    }

                    _tempDataTable.PrimaryKey = _tableKeyColumns.Select(columnDescriptor => _tempDataTable.Columns[columnDescriptor.Name]).ToArray();
                    // TotalRecords changes only when a table was returned; a null result clears
                    // the index but keeps the previous count.
                    TotalRecords = dataTable.Rows.Count;
                }

                // Any page from the old index is stale, so the bounds return to -1.
                ResetCachedData();

                // Initialized is raised only after the first completed refresh; IndexBuilt is
                // raised after every one.
                if (!IsInitialized)
                {
                    OnInitialized();
                }

                OnIndexBuilt();
            }

        }



        /// <summary>
        /// Checks disposal and the thread only, for members allowed before initialization.
        /// </summary>
        private void AssertUninitializedInstanceInvariant()
        {
            Assert(!_isDisposed, "DataPager was accessed after disposal.");
            Assert(_foregroundThreadId == Thread.CurrentThread.ManagedThreadId,
                "DataPager was accessed from an incorrect thread.");
        }

        private void AssertInstanceInvariant()
        {
            AssertUninitializedInstanceInvariant();
            Assert(_isInitialized, "DataPager was accessed prior to initialization.");
        }

        private static void Assert(bool success, string message)
        {
            if (!success)
            {
                throw new InvalidOperationException(message);
            }
        }

        /// <summary>
        /// Builds the numbered page table, queries it left-joined to the full query in row-number
        /// order and swaps the result in as the current page.
        /// </summary>
        private void LoadPageForSimpleTable(int startingRowNumber)
        {
            var sessionDataService = _currentDataService.Clone();

            var pageTable = GetPageTable(startingRowNumber);
            if ((object) pageTable == null)
            {
                return;
            }

            // With a simplified join field, the page joins the simplified expression on that one
            // field; otherwise it joins the effective expression on the key columns.
            var joinOnSimplified = (object) _simplifiedJoinField != null;
            var queryExpression = joinOnSimplified ? _simplifiedDataExpression : _effectiveDataExpression;
            var joinFields = joinOnSimplified ?
                new List<FieldReference> {_simplifiedJoinField} :
            _tableKeyColumns;

            // The optional hook may rewrite the page query; it receives the same ordering list the
            // index was built with.
            var alterExpressionForPageRead = AlterExpressionForPageRead;
            if (alterExpressionForPageRead != null)
            {
                var orderingList =
                            DataPagerHelper.BuildOrderingList(_orderBy, _convertColumnNameToColumnNames, _tableKeyColumns);
                queryExpression = alterExpressionForPageRead(queryExpression, orderingList);
            }

            // A left join keeps every numbered index row even when the joined query returns no
            // match for it.
            var expression = pageTable.LeftJoin(queryExpression,
                joinFields);
            // DataSet.Clone copies only the schema, so the old page rows are not carried over.
            var newData = _currentPageData.Clone();
            var result = sessionDataService.QueryTable(PAGE_DATA_TABLE_NAME, expression,
                new[] { (OrderingListElement)RowNumberField });
            newData.Merge(result);
            // The row-number key lets GetRecord find rows with Rows.Find(rowNumber).
            if (newData.Tables.Count == 1 && newData.Tables[0].PrimaryKey.Length == 0)
            {
                newData.Tables[0].PrimaryKey = new[] { newData.Tables[0].Columns[RowNumberField.Name] };
            }

            SetCurrentPageData(newData);
        }

        /// <summary>
        /// These start at 0, but each completed refresh sets them to -1 before IsInitialized
        /// becomes true.
        /// </summary>
        int _pagedDataStartingRowNumber;
        int _pagedDataLastRowNumber;

        /// <summary>
        /// Copies index rows into a table with row numbers. For example, start 150, size 100 and
        /// 250 rows give row numbers 151–250 from index positions 150–249. Returns null when there
        /// is no index.
        /// </summary>
        private Expression GetPageTable(int startingRowNumber)
        {
            if (_tempDataTable == null)
            {
                return null;
            }

            var begin = startingRowNumber;
            var end = begin + _pageSize;
            if (end >= _tempDataTable.Rows.Count)
            {
                end = _tempDataTable.Rows.Count;
            }

            var table = _tempDataTable.Clone();

            var rowNumberColumn = new DataColumn(RowNumberField.Name, typeof(Int32)) { AllowDBNull = false };
            table.Columns.Add(rowNumberColumn);
            table.PrimaryKey = new[] { rowNumberColumn };

            // These bounds hold the 1-based row numbers of the first and last rows loaded.
            _pagedDataStartingRowNumber = begin + 1;
            _pagedDataLastRowNumber = end;

            // Pre-increment turns the 0-based start into the first 1-based row number, and each
            // number n copies index row n-1.
            while (++startingRowNumber <= end)
            {
                var newRow = table.NewRow();
                newRow[rowNumberColumn] = startingRowNumber;
                var tempDataRow = _tempDataTable.Rows[startingRowNumber - 1];
                foreach (DataColumn dataColumn in _tempDataTable.Columns)
                {
                    newRow[dataColumn.ColumnName] = tempDataRow[dataColumn];
                }
                table.Rows.Add(newRow);
            }

            return new Expression(table);
        }

        #region disposal

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Can be called more than once. Cancelling the worker is enough, because its completion
        /// sees _isDisposed and neither uses the result nor starts a queued request.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (_isDisposed)
            {
                return;
            }

            if (isDisposing)
            {
                CancelRefreshAsync();
                SetCurrentPageData(null);
                if (_tempDataTable != null)
                {
                    _tempDataTable.Dispose();
                    _tempDataTable = null;
                }
            }
            _isDisposed = true;
        }

        #endregion

        /// <summary>
        /// Disposes the previous page set before replacing it; null just releases the current one.
        /// </summary>
        private void SetCurrentPageData(DataSet currentPageData)
        {
            if (_currentPageData != null)
            {
                _currentPageData.Dispose();
            }
            _currentPageData = currentPageData;
        }

        public class ConstructorParameters
        {
            public ICommonDataService DataService { get; set; }
            public Expression DataExpression { get; set; }

            public ICollection<DataColumnDescriptor> TableKeyColumnDescriptors { get; set; }

            public FieldReference[] ColumnsToRetrieve { get; set; }

            public FieldReference[] ColumnsToCacheInTempTable { get; set; }

            public Expression SimplifiedDataExpression { get; set; }
            public FieldReference SimplifiedJoinField { get; set; }
            public string[] OrderBy { get; set; }
            public DataPagerHelper.ConvertColumnNameToColumnNamesDelegate Converter { get; set; }
        }

        /// <summary>
        /// The newest request waiting for the running worker to finish; only the latest one is
        /// kept.
        /// </summary>
        BackgroundQueryRequest _pendingRequest;
        /// <summary>
        /// Becomes true on the first refresh, after which SetOrderByColumns re-queries at once.
        /// </summary>
        bool _refreshAsyncCalled;
        private readonly DataPagerHelper.ConvertColumnNameToColumnNamesDelegate _convertColumnNameToColumnNames;

        /// <summary>
        /// Optional hook for how far the window moves on a directional page load; returning null
        /// keeps half the page size.
        /// </summary>
        public Func<int?> GetNumberOfRecordsViewed = null;
        /// <summary>
        /// Optional hook that can rewrite the page-read query given the ordering list.
        /// </summary>
        public Func<Expression, IList<OrderingListElement>, Expression> AlterExpressionForPageRead = null;
        /// <summary>
        /// Helper class for communicating a request to the background query thread.
        /// </summary>
        class BackgroundQueryRequest
        {
            /// <summary>
            /// A cloned service, so the worker thread does not share the foreground instance.
            /// </summary>
            public readonly ICommonDataService DataService;
            public readonly Expression QueryExpr;
            public readonly List<FieldReference> KeyColumns;
            public readonly List<FieldReference> TempTableColumns;
            public readonly IList<OrderingListElement> OrderBy;
            /// <summary>
            /// Set by DoWork on the worker thread and read by the completion handler.
            /// </summary>
            public DataTable Result;


            public BackgroundQueryRequest(ICommonDataService dataService,
                Expression queryExpr, List<FieldReference> keyColumns, List<FieldReference> tempTableColumns, IList<OrderingListElement> orderBy)
            {
                DataService = dataService;
                QueryExpr = queryExpr;
                KeyColumns = keyColumns;
                TempTableColumns = tempTableColumns;
               
                OrderBy = orderBy;

            }
        }
    }
}
