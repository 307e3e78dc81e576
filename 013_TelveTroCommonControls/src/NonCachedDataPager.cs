using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TelveTro.Common.DataService;
using TelveTro.Common.DataService.DataPaging;

namespace TelveTro.Common.Controls
{
    /// <summary>
    /// Provides a datasource that has the ability to specify a range of rows
    /// to pull from an underlying data source instead of getting all rows.
    /// </summary>
    public class NonCachedDataPager : IDataPager, IDisposable
    {
        private string _permanentFilter;
        private string[] _orderBy;
        private string _orderyByString;

        private readonly DataColumnDescriptor[] _columnsToRetrieve;
        private readonly string _keyFieldName;
        private readonly BindingSource _data;
        private DataView _dataView;
        private bool _isInitialized;
        private int _totalRecords = -1;
        private readonly DataPagerHelper.ConvertColumnNameToColumnNamesDelegate _convertColumnNameToColumnNames;
        private bool _isDisposed;
        private string _rowFilter;
        private readonly DataColumnDescriptor[] _tableKeyColumnDescriptors;

        /// <summary>
        /// Constructs the NonCachedDataPager.
        /// </summary>
        /// <param name="data">The binding source containing the data.</param>
        /// <param name="keyFieldName">The name of the primary key field in the bindingsource.</param>
        /// <param name="tableKeyColumnDescriptors">The descriptors for the primary key fields.</param>
        /// <param name="columnsToRetrieve">The columns that should be returned to the user.</param>
        /// <param name="permanentFilter">The filter that is always applied to the data.</param>
        /// <param name="converter">The converter to use.</param>
        /// <remarks>
        /// Since the wrapped <paramref name="data"/> can be updated via BindingSource/Datacontext
        /// but this class does not listen to updates, we only should rely on the <paramref name="keyFieldName"/> if there
        /// is only one key.
        /// </remarks>
        public NonCachedDataPager(BindingSource data, string keyFieldName, DataColumnDescriptor[] tableKeyColumnDescriptors,
            DataColumnDescriptor[] columnsToRetrieve, string permanentFilter, DataPagerHelper.ConvertColumnNameToColumnNamesDelegate converter)
        {
            _data = data;
            _keyFieldName = keyFieldName;
            _rowFilter = _permanentFilter = permanentFilter;

            // If a permanent filter was not specified but the binding source has a dataview
            // with a row filter, use it as the permanent filter.
            if (string.IsNullOrEmpty(_permanentFilter))
            {
                DataView dataView = _data.DataSource as DataView;
                if (dataView != null)
                {
                    _rowFilter = _permanentFilter = dataView.RowFilter;
                }
            }

            _columnsToRetrieve = columnsToRetrieve;

            if (tableKeyColumnDescriptors == null || tableKeyColumnDescriptors.Length == 0)
                throw new ArgumentNullException("tableKeyColumnDescriptors", "You must provide at least one key for the requested data.");
            _tableKeyColumnDescriptors = tableKeyColumnDescriptors;
            // In case a key has not been specified name, we will use the first key descriptor for comparison.
            if (_tableKeyColumnDescriptors.Length == 1 && _tableKeyColumnDescriptors[0] != null)
                _keyFieldName = _tableKeyColumnDescriptors[0].ColumnName;

            _convertColumnNameToColumnNames = converter;
        }

        /// <summary>
        /// Fires when a page has been retrieved.
        /// </summary>
        public event PageRetrievedEventHandler PageRetrievedEvent;
        /// <summary>
        /// Fires when an index has been built - important when your query only returns a rowid.
        /// </summary>
        public event EventHandler IndexBuilt;

        /// <summary>
        /// Returns true if this component has been initialized.
        /// </summary>
        /// <remarks>
        /// You MUST call initialize before you can fire an event
        /// for the first page to be retrieved.
        /// </remarks>
        public bool IsInitialized
        {
            get { return _isInitialized; }
        }

        /// <summary>
        /// Returns true if this component is building the index (used for validating a rowid).
        /// </summary>
        public bool BuildingIndex
        {
            get { return false; }
        }
        /// <summary>
        /// Gets or sets the total records of the non-paged resultset.
        /// </summary>
        public int TotalRecords
        {
            get
            {
                return _totalRecords;
            }
            private set
            {
                _totalRecords = value;
            }
        }

        /// <summary>
        /// Returns all the columns for the dataset.
        /// </summary>
        public IEnumerable<Tuple<string, Type>> Columns
        {
            get
            {
                DataView dataView = _data.DataSource as DataView;
                DataTable table = _data.DataSource as DataTable;
                if (table == null && dataView != null)
                    table = dataView.Table;
                if (table != null)
                    return table.Columns.Cast<DataColumn>().Select(
                        dc => new Tuple<string, Type>(dc.ColumnName, dc.DataType));
                else
                    throw new InvalidOperationException("Operation not currently supported.");
            }
        }

        /// <summary>
        /// Gets the temporary table name (not used by this implementation).
        /// </summary>
        public string TemporaryTableName
        {
            get { return null; }
        }

        /// <summary>
        /// Indicates whether expressions are supported for refresh or not.
        /// </summary>
        public bool SupportExpressionsForRefresh
        {
            get { return false; }
        }

        /// <summary>
        /// Initialize the data pager and call the data pager event handler.
        /// </summary>
        /// <remarks>
        /// This MUST be called before any events will be fired.
        /// This also MUST be called after the columns property has been addressed and before the pager is requested to get data.
        /// </remarks>
        public void Initialize()
        {
            CreateTempData();
        }

        /// <summary>
        /// Gets the zero-based index for the provided primary key(s).
        /// </summary>
        /// <param name="keyValues">A comma-separated list of key values for the record we're looking for.</param>
        /// <returns>The zero-based index of the record, or -1 if it was not found.</returns>
        public int GetRowIndex(params object[] keyValues)
        {
            int rowIndex = 0;
            foreach (DataRowView rowView in _dataView)
            {
                int keyIndex = 0;
                for (; keyIndex < _tableKeyColumnDescriptors.Length; keyIndex++)
                {
                    if (keyValues[keyIndex].Equals(rowView[_tableKeyColumnDescriptors[keyIndex].ColumnName]))
                        continue;

                    break;
                }

                if (keyIndex == _tableKeyColumnDescriptors.Length)
                    return rowIndex;

                rowIndex++;
            }
            return -1;
        }

        /// <summary>
        /// Gets the record at the specified row.
        /// </summary>
        /// <param name="rowNumber">The row number for the desired record (1-based, one more than the index from GetRowIndex).</param>
        /// <returns>The row that was found (or null).</returns>
        public object GetRecord(int rowNumber)
        {
            if (rowNumber > 0 && rowNumber <= _dataView.Count)
                return _dataView[rowNumber - 1].Row;
            return null;
        }

        /// <summary>
        /// Refreshes the datapager.
        /// </summary>
        public void Refresh()
        {
            CreateTempData();
        }

        /// <summary>
        /// Update the datapager using the supplied expression.
        /// </summary>
        /// <param name="dataExpression">The expression to use when querying the data.</param>
        public void UpdateDataExpression(Expression dataExpression)
        {
            throw new NotSupportedException("Method not supported in this implementation.");
        }

        /// <summary>
        /// Updates the datapager with search information.
        /// </summary>
        /// <param name="search">The user's search string.</param>
        /// <param name="searchStringOptions">The search options to use.</param>
        /// <param name="searchFields">The columns to execute the search w/r/t.</param>
        /// <param name="savedKeyValues">Key values of records that should be kept in the result.</param>
        public void UpdateDataTerms(string search, SearchStringOptions searchStringOptions, IEnumerable<DataColumnDescriptor> searchFields, List<object> savedKeyValues)
        {
            string searchAsSql = GetSearchAsSqlString(search, searchStringOptions, searchFields);
            string keyValuesAgs = GetKeyValuesAsSqlString(savedKeyValues);

            // If not specified in the user's terms, default to what was passed in as a filter.
            if (string.IsNullOrEmpty(searchAsSql))
                searchAsSql = _permanentFilter;
            // If a filter was specified with the call, append it to the user's terms.
            else if (!string.IsNullOrEmpty(_permanentFilter))
                searchAsSql = StringFormatter.Format("(({0}) AND ({1}))", searchAsSql, _permanentFilter);

            // Combine search terms and saved key values.
            if (string.IsNullOrEmpty(searchAsSql) && string.IsNullOrEmpty(keyValuesAgs))
                _rowFilter = null;
            else if (string.IsNullOrEmpty(searchAsSql) && !string.IsNullOrEmpty(keyValuesAgs))
                _rowFilter = null;
            else if (!string.IsNullOrEmpty(searchAsSql) && string.IsNullOrEmpty(keyValuesAgs))
                _rowFilter = searchAsSql;
            else
                _rowFilter = StringFormatter.Format("({0}) OR ({1})", searchAsSql, keyValuesAgs);

            CreateTempData();
        }

        /// <summary>
        /// Gets or sets the permanent filter.
        /// </summary>
        public string PermanentFilter
        {
            get
            {
                return _permanentFilter;
            }
            set
            {
                _permanentFilter = value;
            }
        }

        /// <summary>
        /// Returns the search string as a searechable SQL string.
        /// </summary>
        /// <param name="search">The search string.</param>
        /// <param name="searchStringOptions">The search options to use.</param>
        /// <param name="searchFields">The columns to execute the search w/r/t.</param>
        /// <returns>The filter expression for the search, or null if there is no search string.</returns>
        private string GetSearchAsSqlString(string search, SearchStringOptions searchStringOptions, IEnumerable<DataColumnDescriptor> searchFields)
        {
            if (string.IsNullOrEmpty(search))
                return null;

            StringBuilder allSearchCriteria = new StringBuilder();

            StringBuilder encodedSearchString = new StringBuilder();

            foreach (char ch in search)
            {
                switch (ch)
                {
                    case '%':
                    case '*':
                    case '[':
                    case ']':
                        encodedSearchString.Append('[');
                        encodedSearchString.Append(ch);
                        encodedSearchString.Append(']');
                        break;

                    case '\'':
                        encodedSearchString.Append("''");
                        break;

                    default:
                        encodedSearchString.Append(ch);
                        break;
                }
            }

            string completeSearchString;
            if (searchStringOptions == SearchStringOptions.BeginsWith)
                completeSearchString = StringFormatter.Format("{0}%", encodedSearchString.ToString());
            else if (searchStringOptions == SearchStringOptions.Contains)
                completeSearchString = StringFormatter.Format("%{0}%", encodedSearchString.ToString());
            else if (searchStringOptions == SearchStringOptions.EndsWith)
                completeSearchString = StringFormatter.Format("%{0}", encodedSearchString.ToString());
            else if (searchStringOptions == SearchStringOptions.Exact)
                completeSearchString = StringFormatter.Format("{0}", encodedSearchString.ToString());
            else
                throw new InvalidOperationException("Using an unknown search option.");

            foreach (DataColumnDescriptor column in searchFields)
            {
                if (column.IsStringDataType())
                {
                    // If we're trying to search on a column that's not visible, this could be
                    // a malicious attempt to find out a user's ssn or etc.
                    if (!_columnsToRetrieve.Contains(column))
                        throw new InvalidOperationException("There is a mismatch between the columns you're searching on and the columns this list contains.");

                    string searchStringForColumn = StringFormatter.Format("{0} LIKE '{1}'", column.ColumnName, completeSearchString);
                    if (allSearchCriteria.Length > 0)
                        allSearchCriteria.Append(" OR ");
                    allSearchCriteria.Append(searchStringForColumn);
                }
            }

            return allSearchCriteria.ToString();
        }

        private string GetKeyValuesAsSqlString(IEnumerable<object> savedKeyValues)
        {
            if (savedKeyValues == null)
                return null;

            StringBuilder allKeyCriteria = new StringBuilder();

            foreach (var keyValue in savedKeyValues)
            {
                object keyLiteral = keyValue;
                if (keyValue is string)
                    keyLiteral = "'" + ((string)keyValue).Replace("'", "''") + "'";
                else if (keyValue is Guid)
                    keyLiteral = "CONVERT('" + keyValue + "', 'System.Guid')";
                string keyValueForColumn = string.Format(CultureInfo.InvariantCulture, "{0} = {1}", _keyFieldName, keyLiteral);
                if (allKeyCriteria.Length > 0)
                    allKeyCriteria.Append(" OR ");
                allKeyCriteria.Append(keyValueForColumn);
            }

            return allKeyCriteria.ToString();
        }

        /// <summary>
        /// Sets the columns that should be used for ordering the data.
        /// </summary>
        /// <param name="orderBy">The list of columns to order by.</param>
        public void SetOrderByColumns(string[] orderBy)
        {
            _orderBy = orderBy;

            _orderyByString = GetOrderByAsSqlString();
            CreateTempData();
        }

        private string GetOrderByAsSqlString()
        {
            if (_orderBy == null || _orderBy.Length == 0)
                return _keyFieldName;

            string orderByString = string.Empty;

            bool keyFound = false;

            string key = _keyFieldName;
            string keyDesc = _keyFieldName + " DESC";

            foreach (string tentativeOrderBy in _orderBy)
            {
                if (tentativeOrderBy == key || tentativeOrderBy == keyDesc)
                    keyFound = true;

                orderByString = ExtendOrderByStatement(orderByString, tentativeOrderBy);
            }

            // It was necessary to add the key to the list because it wasn't specified.
            if (!keyFound)
                orderByString = ExtendOrderByStatement(orderByString, _keyFieldName);

            return orderByString.Substring(0, orderByString.Length - 2);
        }

        private string ExtendOrderByStatement(string orderByStatement, string orderByColumn)
        {
            if (_convertColumnNameToColumnNames == null)
            {
                orderByStatement += StringFormatter.Format("{0}, ", orderByColumn);
                return orderByStatement;
            }

            string orderByColumnName;
            string orderByAscOrDescClause = string.Empty;

            string[] nameParts = orderByColumn.Split(' ');

            orderByColumnName = nameParts[0];

            if (nameParts.Length > 1)
                orderByAscOrDescClause = " " + nameParts[1];

            foreach (string outputColumnName in _convertColumnNameToColumnNames(orderByColumnName))
            {
                if (!outputColumnName.EndsWith(" DESC", StringComparison.OrdinalIgnoreCase) &&
                    !outputColumnName.EndsWith(" ASC", StringComparison.OrdinalIgnoreCase))
                {
                    orderByStatement += StringFormatter.Format("{0}{1}, ", outputColumnName, orderByAscOrDescClause);
                }
                else
                {
                    orderByStatement += StringFormatter.Format("{0}, ", outputColumnName);
                }
            }

            return orderByStatement;
        }

        /// <summary>
        /// Public dispose pattern - calls virtual Dispose(true).
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Called from IDisposable.Dispose and the finalizer.
        /// </summary>
        /// <param name="isDisposing">True when called from Dispose.</param>
        protected virtual void Dispose(bool isDisposing)
        {
            if (_isDisposed)
                return;

            _isDisposed = true;
        }

        /// <summary>
        /// Creates the initial data.
        /// </summary>
        private void CreateTempData()
        {
            string rowFilterToUse = _rowFilter ?? string.Empty;
            string orderByStringToUse = _orderyByString ?? string.Empty;

            DataView d = _data.DataSource as DataView;
            DataTable table = _data.DataSource as DataTable;
            if (table == null && d != null)
                table = d.Table;

            if (table == null)
                throw new InvalidOperationException("Operation not currently supported.");

            _dataView = new DataView(table, rowFilterToUse, orderByStringToUse, DataViewRowState.CurrentRows);
            TotalRecords = _dataView.Count;
            _isInitialized = true;

            // It's important to immediately fire the index built event so that we can find a recordid
            // if it's on the first page of the result set.
            IndexBuilt?.Invoke(this, EventArgs.Empty);

            PagedRetrievedEventArgs eventArgs = new PagedRetrievedEventArgs(_dataView.ToTable().Select());
            if (PageRetrievedEvent != null)
                PageRetrievedEvent(this, eventArgs);
        }
    }
}
