using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace TelveTro.Common.DataService.DataPaging
{
	/// <summary>
	/// Provides paging services for data.
	/// </summary>
	public class LimitedDataPager : IDataPager
	{
		private int											_limitResultSetBy;
		private readonly int								_originalLimitSize;
		private bool										_isDisposed;
		private bool										_isInitialized;
		private int											_totalRecords;
		private bool										_areResultsLimited;
		private readonly ICollection<DataColumnDescriptor>	_tableKeyColumnDescriptors;
		private readonly List<FieldReference>				_tableKeyColumns;
		private readonly ICommonDataService					_currentDataService;
		private Expression 									_dataExpression;
		private Expression 									_effectiveDataExpression;
		private readonly FieldReference[] 					_columnsToRetrieve;
		private string[] 									_orderBy;
		private readonly DataPagerHelper.ConvertColumnNameToColumnNamesDelegate _convertColumnNameToColumnNames;
		private readonly DataSet							_pagedData;
		private const string								PAGE_DATA_TABLE_NAME = "PageDataTableName";

		/// <summary>
		/// Creates a new instance of <see cref="LimitedDataPager"/>.
		/// </summary>
		/// <param name="dataService">The data service.</param>
		/// <param name="dataExpression">The data expression.</param>
		/// <param name="tableKeyColumnDescriptors">The table key column descriptors.</param>
		/// <param name="columnsToRetrieve">The columns to retrieve.</param>
		/// <param name="orderBy">The order by.</param>
		/// <param name="limitResultSet">The result set size at which results will be limited.</param>
		public LimitedDataPager(ICommonDataService dataService, Expression dataExpression, ICollection<DataColumnDescriptor> tableKeyColumnDescriptors, FieldReference[] columnsToRetrieve, string[] orderBy, DataPagerHelper.ConvertColumnNameToColumnNamesDelegate converter, int limitResultSet)
		{
			if ((object) dataExpression == null)
				throw new ArgumentNullException("dataExpression", "A non-null query expression is required when constructing a data pager.");

			if (tableKeyColumnDescriptors == null || tableKeyColumnDescriptors.Count == 0)
				throw new ArgumentNullException("tableKeyColumnDescriptors", "A non-empty key definition is required when constructing a data pager.");

			_currentDataService						= dataService;
			_dataExpression							= dataExpression;
			_columnsToRetrieve						= columnsToRetrieve;
			_orderBy                                = orderBy;
			_convertColumnNameToColumnNames			= converter;
			_limitResultSetBy						= limitResultSet;
			_originalLimitSize						= limitResultSet;
			_tableKeyColumnDescriptors				= tableKeyColumnDescriptors;

			// this just converts the select fields into a field reference
			var tableKeyColumns						= new List<FieldReference>(tableKeyColumnDescriptors.Count);
			// Key columns are always part of the ordering list, which gives the sort a
			// deterministic tie-break.
			foreach (var selectField in tableKeyColumnDescriptors)
				tableKeyColumns.Add(new FieldReference(selectField.ColumnName));
			_tableKeyColumns						= tableKeyColumns;

			// initialize the table
			_pagedData								=	new DataSet { Locale = CultureInfo.InvariantCulture };

			UpdateQueryExpression();
		}

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// A method to support Disposable objects.
		/// </summary>
		protected virtual void Dispose(bool isDisposing)
		{
			if (_isDisposed)
				return;

			// Nothing is released; the flag only makes repeated calls harmless and is never
			// checked by other members.
			_isDisposed									= true;
		}

		/// <summary>
		/// Occurs when a page of data has been retrieved.
		/// </summary>
		public event PageRetrievedEventHandler PageRetrievedEvent;

		/// <summary>
		/// Occurs when the index is built.
		/// </summary>
		public event EventHandler IndexBuilt;

		/// <summary>
		/// Gets a value indicating whether this <see cref="LimitedDataPager"/> is initialized.
		/// </summary>
		/// <value><see langword="true" /> if initialized; otherwise, <see langword="false" />.</value>
		public bool IsInitialized
		{
			get { return _isInitialized; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance is building index.
		/// </summary>
		/// <value>
		/// <see langword="true" /> if this instance is building index; otherwise, <see langword="false" />.
		/// </value>
		public bool BuildingIndex
		{
			get { return false; }
		}

		/// <summary>
		/// Gets the total records.
		/// </summary>
		public int TotalRecords
		{
			get { return _totalRecords; }
			private set	{ _totalRecords = value; }
		}

		/// <summary>
		/// Gets the columns to retrieve.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Design", "CA1819:PropertiesShouldNotReturnArrays" )]
		public FieldReference[] ColumnsToRetrieve
		{
			get { return _columnsToRetrieve; }
		}

		/// <summary>
		/// Gets the order by columns.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Design", "CA1819:PropertiesShouldNotReturnArrays" )]
		public string[] OrderByColumns
		{
			get { return _orderBy; }
		}

		/// <summary>
		/// Gets the enumerable list of columns available from the index.
		/// </summary>
		/// <value>The columns.</value>
		public IEnumerable<Tuple<string, Type>> Columns
		{
			get
			{
				// Throws until a load has merged a table into _pagedData, so call Initialize
				// first.
				return _pagedData.Tables[0].Columns.Cast<DataColumn>().Select(dc => new Tuple<string, Type>(dc.ColumnName, dc.DataType));
			}
		}

		/// <summary>
		/// Gets the temporary table name.
		/// </summary>
		/// <value>The temporary table name.</value>
		public string TemporaryTableName
		{
			get { return null; }
		}

		/// <summary>
		/// Gets a value indicating whether or not this <see cref="LimitedDataPager"/> supports refreshing data
		/// using the expression members of <see cref="IDataPager.UpdateDataTerms"/>
		/// </summary>
		public bool SupportExpressionsForRefresh
		{
			get { return true; }
		}

		/// <summary>
		/// Gets a value indicating whether or not the internally-held record set was too large for the configured limits and
		/// was therefore truncated.
		/// </summary>
		public bool AreResultsLimited
		{
			get { return _areResultsLimited; }
		}

		/// <summary>
		/// Initializes this <see cref="LimitedDataPager"/>.
		/// </summary>
		public void Initialize()
		{
			CreateTempData();
		}

		/// <summary>
		/// Gets the row index from the given key values.
		/// </summary>
		/// <param name="keyValues">The key values.</param>
		/// <returns>The current zero-based index. A value of -1 is returned if not found.</returns>
		public int GetRowIndex(params object[] keyValues)
		{
			int currentIndex = 0;
			foreach (DataRow row in _pagedData.Tables[0].Rows)
			{
				int i = 0;
				foreach (DataColumnDescriptor scd in _tableKeyColumnDescriptors)
				{
					// keyValues must hold at least as many values as there are key descriptors, in
					// descriptor order; fewer throws IndexOutOfRangeException, and a null value
					// throws NullReferenceException.
					if(!keyValues[i].Equals(row[scd.ColumnName]))
						break;
					++i;
				}
				
				// A row matches only when every key column compared equal; the first match wins
				// and the scan is linear in the held rows, sentinel row included.
				if(i == _tableKeyColumnDescriptors.Count)
					return currentIndex;
				++currentIndex;
			}

			return -1;
		}

		/// <summary>
		/// Gets the record given the row number.
		/// </summary>
		/// <param name="rowNumber">The row number.</param>
		/// <returns>The record object.</returns>
		public object GetRecord(int rowNumber)
		{
			// rowNumber is one-based here, unlike the zero-based index from GetRowIndex; zero,
			// negatives and values past the row count give null.
			if (rowNumber > 0 && rowNumber <= _pagedData.Tables[0].Rows.Count)
				return _pagedData.Tables[0].Rows[rowNumber - 1];
			else
				return null;
		}

		/// <summary>
		/// Refreshes the index for the currently-held columns.
		/// </summary>
		public void Refresh()
		{
			CreateTempData();
		}

		/// <summary>
		/// Updates the data expression of this <see cref="LimitedDataPager"/>.
		/// </summary>
		/// <param name="dataExpression">The data expression.</param>
		public void UpdateDataExpression(Expression dataExpression)
		{
			if ((object) dataExpression == null)
				throw new ArgumentNullException("dataExpression", "The DataExpression of a data pager may not be null.");

			_dataExpression = dataExpression;
			// Only the effective expression is rebuilt; the held rows are not reloaded until
			// Refresh or Initialize.
			UpdateQueryExpression();
		}

		/// <summary>
		/// Updates the data terms of this <see cref="LimitedDataPager"/>.
		/// </summary>
		/// <param name="search">The search string.</param>
		/// <param name="searchStringOptions">The search string options.</param>
		/// <param name="searchFields">The search fields.</param>
		/// <param name="savedKeyValues">A zero-length array, but will be populated with the last primary keys visible</param>
		public void UpdateDataTerms(string search, SearchStringOptions searchStringOptions, IEnumerable<DataColumnDescriptor> searchFields, List<object> savedKeyValues)
		{
			throw new NotSupportedException("Method not supported in this implementation.");
		}

		/// <summary>
		/// Sets the order by columns for this pager.
		/// </summary>
		/// <param name="orderBy">The order by names.</param>
		public void SetOrderByColumns(string[] orderBy)
		{
			_orderBy = orderBy;
			CreateTempData();
		}

		/// <summary>
		/// The number of records we should pull into memory for our internal working dataset
		/// </summary>
		public int LimitResultSetBy
		{
			get { return _limitResultSetBy; }
			// Setting the limit reloads data at once, unlike ResetLimitResultSet, which only
			// stores the value and waits for the next load.
			set
			{
				_limitResultSetBy = value;
				CreateTempData();
			}
		}

		/// <summary>
		/// Restores the LimitResultSetBy value back to the default it was configured with at initialization
		/// </summary>
		public void ResetLimitResultSet()
		{
			// No reload happens here; the old limit stays in effect until Refresh, Initialize,
			// SetOrderByColumns or the LimitResultSetBy setter runs.
			_limitResultSetBy = _originalLimitSize;
		}

		/// <summary>
		/// Updates the query expression, to take into account any administrator overrides.
		/// </summary>
		private void UpdateQueryExpression()
		{
			// A null service is rejected here rather than in the argument checks, so the
			// constructor throws InvalidOperationException for it.
			if (_currentDataService == null)
				throw new InvalidOperationException("The data service has not been initialized.");

			if (ColumnsToRetrieve == null)
				_effectiveDataExpression = _dataExpression;
			else
				_effectiveDataExpression = _dataExpression.DropAllBut(ColumnsToRetrieve);

		}

		/// <summary>
		/// Builds the temporary data using the given query expression and sort.
		/// </summary>
		private void CreateTempData()
		{
			//Build order by list
			IList<OrderingListElement> orderingList		= DataPagerHelper.BuildOrderingList(_orderBy, _convertColumnNameToColumnNames, _tableKeyColumns);
			// Each load queries through a clone of the service, never the held instance.
			var queryService							= _currentDataService.Clone();

			//just going to grab one more record than the limit size so we can report that the limit was achieved
			Expression limitedExpression				=	_effectiveDataExpression.Quota(_limitResultSetBy + 1, orderingList);
			DataTable result							= queryService.QueryTable(PAGE_DATA_TABLE_NAME, limitedExpression, orderingList);

			//Clear of data.
			_pagedData.Clear();
			_pagedData.Merge(result);

			//index is built
			_areResultsLimited							= result.Rows.Count > _limitResultSetBy;
			// The extra sentinel row stays in _pagedData and in result, so row counts there can be
			// one higher than TotalRecords; callers should go by TotalRecords.
			TotalRecords								= _areResultsLimited ? _limitResultSetBy : result.Rows.Count;
			_isInitialized								= true;
			// IndexBuilt fires before the page array is built, so handlers see the new totals and
			// _pagedData but no page yet.
			if (IndexBuilt != null)
				IndexBuilt(this, EventArgs.Empty);

			//extract the order that our data should come out as
			var order									= string.Empty;
			foreach (var o in orderingList)
			{
				if (!string.IsNullOrEmpty(order))
					order								+= ", ";
				order									+= o.Expression.Data + (o.IsAscending ? " ASC" : " DESC");
			}

            //Data.Select() respects our order and does a true deferred execution:  executes at execution of foreach
		    //We wrap it in an array and do a constrained copy just in case we have an infinite loop (hopefully never)
			var pageData								= new DataRow[TotalRecords];
			// Select re-sorts the fetched rows by the same ordering list the query used, then only
			// the first TotalRecords rows are copied, which drops the sentinel row. The copy
			// length equals the array length, so the source must hold at least TotalRecords rows
			// or ConstrainedCopy throws.
			Array.ConstrainedCopy(result.Select( @"", order), 0, pageData, 0, TotalRecords);
			
            //fire event
			var e										= new PagedRetrievedEventArgs(pageData);
			if (PageRetrievedEvent != null)
				PageRetrievedEvent(this, e);
		}
	}
}
