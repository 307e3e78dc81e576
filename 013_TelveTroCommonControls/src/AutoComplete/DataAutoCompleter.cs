/*
 * Finds the row that best matches typed text by building query expressions over one table and
 * running them through a data service, either on a BackgroundWorker or synchronously on the
 * caller's thread. Each search tries up to four queries in turn: exact match under all filters,
 * prefix match under all filters, exact match without the user filter, and exact match with only
 * the required filter. The first row found is raised through MatchFound. Only one search runs at a
 * time: a request made during a search is parked as the single pending search, the running worker
 * is asked to cancel, and the completion handler starts the parked request. BuildOrderBy
 * recomputes ordering and selected columns whenever descriptors or grid settings change, and every
 * search unions one subquery per search column, tagged with an index that ranks which column
 * matched.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.Log;
using TelveTro.Common.Settings.Client;
using TelveTro.Common.TypedDataSets;

namespace TelveTro.Common.Controls.AutoComplete
{
	public class DataAutoCompleter : IAutoCompleter
	{
		/// <summary>
		/// Added to every unioned subquery to record which search column produced the row, so
		/// ordering by it ranks matches by column.
		/// </summary>
		private const string UnionIndexColumnName = "union_index";
		/// <summary>
		/// Read once per instance. DoWork sleeps this long before its first query, so a newer
		/// request arriving in that window cancels the work before any query runs.
		/// </summary>
		private readonly int _delay = TelveTro.Common.AppConfigFile.AutoCompleteDelayMilliseconds;

		private readonly string _tableName;
		private readonly string _primaryKeyName;
		private readonly string[] _searchColumnNames;
		private readonly string[] _requiredColumnNames;
		/// <summary>
		/// Rebuilt by BuildOrderBy; these are the columns each search subquery keeps besides the
		/// key, "complete" and union_index.
		/// </summary>
		private string[] _selectColumnNames;
		private CommonGridSettings _commonGridSettings;
		private DropDownSearchFilterIntializer _dropDownSearchFilterInfo;
		private GridColumnDescriptor[] _columnDescriptors;

		private OrderingListElement[] _orderByList;
		/// <summary>
		/// Data column name of the leading sort column, or null; set only through
		/// SetPrimarOrderByColumn and read by both query builders.
		/// </summary>
		private string _primaryOrderByColumn;
		private Expression _baseExpression;
		private readonly string _defaultSortColumn;
		private readonly bool? _defaultSortColumnDescending;

		/// <summary>
		/// Guards _nextSearch and _searching together, so the check-and-start in DoComplete and the
		/// hand-off in the completion handler cannot interleave.
		/// </summary>
		private readonly object _nextSearchAndSearchingLock = new object();
		/// <summary>
		/// Holds only the newest waiting request; a later request overwrites an earlier one that
		/// never started.
		/// </summary>
		private AutoCompleteArgument _nextSearch;
		private bool _searching;
		private FilterConfigurationDataSet.FilterRow _userFilter;
		private Expression _systemFilter;
		private Expression _requiredFilter;
		private ICommonDataService _dataService;

		private readonly BackgroundWorker _worker = new BackgroundWorker();

		/// <summary>
		/// BuildOrderBy runs last because it reads the table, key, search and required column
		/// names, and it must run at all because BuildSearchSql needs _selectColumnNames. The
		/// static UseTableNameAsTableReference is read only here, so changing it affects instances
		/// created afterwards.
		/// </summary>
		public DataAutoCompleter(string tableName, string primaryKeyName, string[] searchColumnNames, string[] requiredColumnNames = null, string defaultSortColumn = null, bool? defaultSortColumnDescending = null)
		{
			// Needed because DoComplete calls CancelAsync, which BackgroundWorker rejects with an
			// InvalidOperationException when cancellation support is off.
			_worker.WorkerSupportsCancellation = true;
			_worker.DoWork += worker_DoWork;
			_worker.RunWorkerCompleted += worker_RunWorkerCompleted;
			_tableName = tableName;
			BaseExpression = new PhysicalTableReference(tableName);
			if (UseTableNameAsTableReference)
				BaseExpressionOverride = new TableReference(tableName);
			_primaryKeyName = primaryKeyName;
			_searchColumnNames = searchColumnNames;
			_requiredColumnNames = requiredColumnNames ?? new string[0];
			_defaultSortColumn = defaultSortColumn;
			_defaultSortColumnDescending = defaultSortColumnDescending;

			BuildOrderBy();
		}

		/// <summary>
		/// A cancelled run logs nothing and raises nothing. Checking Cancelled and Error before
		/// reading Result matters, because RunWorkerCompletedEventArgs.Result throws when either is
		/// set.
		/// </summary>
		private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (e.Error != null && !e.Cancelled)
				Logger.Error(e.Error);
			if (e.Error == null && !e.Cancelled && e.Result != null)
				OnMatchFound((AutoCompleteEventArgs)e.Result);

			// If a new search occurred while this one was running, then start a new search.
			// Otherwise indicate that we are done.
			lock (_nextSearchAndSearchingLock)
			{
				// Takes and clears the pending request in one step. If one exists, _searching
				// stays true and the worker restarts with it, so IsPending remains true across the
				// whole chain.
				AutoCompleteArgument argument = Interlocked.Exchange(ref _nextSearch, null);
				if (argument == null)
				{
					_searching = false;
					return;
				}
				_worker.RunWorkerAsync(argument);
			}
		}

		public string[] SearchColumnNames
		{
			get { return _searchColumnNames; }
		}

		public OrderingListElement[] OrderByList
		{
			get { return _orderByList; }
		}

		/// <summary>
		/// Falls back to the current service from CommonServiceManager on first read and caches it
		/// for later reads.
		/// </summary>
		public ICommonDataService DataService
		{
			get
			{
				if (_dataService == null)
					_dataService = CommonServiceManager.CurrentDataService;

				return _dataService;
			}
			set { _dataService = value; }
		}

		public FilterConfigurationDataSet.FilterRow UserFilter
		{
			get { return _userFilter; }
			set { _userFilter = value; }
		}

		public Expression SystemFilter
		{
			get { return _systemFilter; }
			set { _systemFilter = value; }
		}

		public Expression RequiredFilter
		{
			get { return _requiredFilter; }
			set { _requiredFilter = value; }
		}

		/// <summary>
		/// Rebuilds ordering only when a different reference is assigned; the descriptor list is
		/// copied into an array at that point.
		/// </summary>
		public DropDownSearchFilterIntializer DropDownSearchFilterInfo
		{
			get { return _dropDownSearchFilterInfo; }
			set
			{
				if (_dropDownSearchFilterInfo != value)
				{
					_dropDownSearchFilterInfo = value;
					if (_dropDownSearchFilterInfo != null)
						_columnDescriptors = _dropDownSearchFilterInfo.Columns.ToArray();
					else
						_columnDescriptors = null;
					BuildOrderBy();
				}
			}
		}

		/// <summary>
		/// Unlike DropDownSearchFilterInfo, this rebuilds ordering on every assignment, even of the
		/// same object.
		/// </summary>
		public CommonGridSettings CommonGridSettings
		{
			get { return _commonGridSettings; }
			set
			{
				_commonGridSettings = value;
				BuildOrderBy();
			}
		}

		public bool IsPending
		{
			get
			{
				lock (_nextSearchAndSearchingLock)
					return _searching;
			}
		}

		public string TableName
		{
			get { return _tableName; }
		}

		public string PrimaryKeyName
		{
			get { return _primaryKeyName; }
		}

		/// <summary>
		/// The override wins whenever it is set. The cast to object makes the null test a plain
		/// reference check, bypassing any == operator Expression may define.
		/// </summary>
		public Expression BaseExpression
		{
			get
			{
				if ((object)BaseExpressionOverride != null)
					return BaseExpressionOverride;

				return _baseExpression;
			}

			set { _baseExpression = value; }
		}

		public Expression BaseExpressionOverride { get; set; }

		public static bool UseTableNameAsTableReference { get; set; }

		public void AutoComplete(string value, bool forceForegroundMatch = false)
		{
			DoComplete(false, value, forceForegroundMatch);
		}

		public void ExactComplete(string value, bool forceForegroundMatch = false)
		{
			DoComplete(true, value, forceForegroundMatch);
		}

		/// <summary>
		/// Runs synchronously. It applies the system and required filters but not the user filter,
		/// and asks for a single row under the current ordering.
		/// </summary>
		public bool HasData()
		{
			var query = BaseExpression;
			var primaryMember = new FieldReference(PrimaryKeyName);
			if ((object)_systemFilter != null)
				query = query.Restrict(primaryMember.In(_systemFilter));

			if ((object)_requiredFilter != null)
				query = query.Restrict(primaryMember.In(_requiredFilter));

			query = query.Quota(1, _orderByList);

			return DataService.QueryTable(query).Rows.Count > 0;
		}

		/// <summary>
		/// BeforeAutoCompleteStart fires for every request, including one that is only parked.
		/// forceForegroundMatch is honoured only when nothing is running; otherwise the request is
		/// queued for the background worker like any other.
		/// </summary>
		private void DoComplete(bool exactMatch, string value, bool forceForegroundMatch)
		{
			OnBeforeAutoCompleteStart();

			// Wrap the arguments up
			var argument = new AutoCompleteArgument(exactMatch, value);

			// If this is the only thing being autocompleted, begin processing it.
			// Otherwise stow it for later.
			lock (_nextSearchAndSearchingLock)
			{
				if (!_searching)
				{
					_searching = true;

					// The foreground search runs while holding the lock, so MatchFound handlers
					// execute inside it; _searching is reset in finally even if a query throws.
					if (forceForegroundMatch)
					{
						try
						{
							object result;
							if (DoWork(argument, out result))
							{
								if (result is AutoCompleteEventArgs)
									OnMatchFound((AutoCompleteEventArgs)result);
							}
						}
						finally
						{
							_searching = false;
						}
					}
					else
					{
						_worker.RunWorkerAsync(argument);
					}
				}
				else
				{
					// CancelAsync only sets a flag that DoWork polls between queries. If the
					// running search finishes first, its result is still raised, and the parked
					// request runs after it.
					_nextSearch = argument;
					_worker.CancelAsync();
				}
			}
		}

		/// <summary>
		/// Builds one subquery: rows whose searchColumn matches text through LIKE, tagged with
		/// unionIndex. It also exposes the matched value as "complete", coerced to a nullable
		/// 4000-character string with the case-insensitive Latin1_General_CI_AS collation, so every
		/// unioned subquery returns the same columns with the same types.
		/// </summary>
		private Expression BuildSearchSql(int unionIndex, string searchColumn, string searchText, bool includeQuota = false, string sortedColumn = null)
		{
			var query = BaseExpression;
			query = query.Restrict(new FieldReference(searchColumn).Like((Expression)searchText));
			query = query.Extend(new FieldReference(UnionIndexColumnName), unionIndex);
			query = query.Extend(new FieldReference("complete"), new FieldReference(searchColumn).Coerce(new CommonScalarType(clrType: typeof(string), precision: 4000, allowsNull: true)).Collate("Latin1_General_CI_AS"));
			query = query.DropAllBut(_selectColumnNames.Union(new[] { PrimaryKeyName, "complete", UnionIndexColumnName }).Select(name => new FieldReference(name)));

			// Only BuildLikeQuery passes true, when SearchByColumnForLikeMatches is set. Each
			// subquery then gets its own filters and single-row ordering. Example: with sortable
			// search column "name", primary order column "code" and key "id", the order is name,
			// code, id.
			if (includeQuota)
			{
				var orderByList = new List<string>();

				if (DropDownSearchFilterIntializer.ColumnSupportsSorting(_columnDescriptors, searchColumn))
					orderByList.Add(sortedColumn ?? searchColumn);

				if (!string.IsNullOrEmpty(_primaryOrderByColumn) && !orderByList.Contains(_primaryOrderByColumn))
					orderByList.Add(_primaryOrderByColumn);

				if (!orderByList.Contains(_primaryKeyName))
					orderByList.Add(_primaryKeyName);

				var orderByArray = new List<OrderingListElement>();
				foreach (string name in orderByList)
					orderByArray.Add(new FieldReference(name));

				Expression userFilterExpression = null;
				if (UserFilter != null)
					userFilterExpression = DataService.FilterToExpression(UserFilter);

				query = BuildQuery(query, userFilterExpression, SystemFilter, RequiredFilter, orderByArray);
			}

			return query;
		}

		public event EventHandler BeforeAutoCompleteStart;

		protected virtual void OnBeforeAutoCompleteStart()
		{
			var beforeAutoCompleteStart = BeforeAutoCompleteStart;
			beforeAutoCompleteStart?.Invoke(this, EventArgs.Empty);
		}

		public event EventHandler<AutoCompleteEventArgs> MatchFound;

		protected virtual void OnMatchFound(AutoCompleteEventArgs e)
		{
			var matchFound = MatchFound;
			matchFound?.Invoke(this, e);
		}

		/// <summary>
		/// A false return from DoWork means cancellation, so the completion handler ignores the
		/// result.
		/// </summary>
		private void worker_DoWork(object sender, DoWorkEventArgs e)
		{
			object result;
			e.Cancel = !DoWork(e.Argument as AutoCompleteArgument, out result);
			e.Result = result;
		}

		/// <summary>
		/// Returns false only when cancellation is seen between queries. Text is LIKE-escaped, so
		/// user wildcards match literally. Empty escaped text yields a no-match result without
		/// querying.
		/// </summary>
		private bool DoWork(AutoCompleteArgument autoCompleteArgument, out object result)
		{
			result = null;
			if (autoCompleteArgument != null)
			{
				bool exactMatch = autoCompleteArgument.ExactMatch;
				string originalText = autoCompleteArgument.Text;
				string searchByText = StringTools.EscapeForSqlLike(originalText);

				if (string.IsNullOrEmpty(searchByText))
				{
					result = new AutoCompleteEventArgs(originalText, null, AutoCompleteMatchedFilters.None);
					return true;
				}

				try
				{
					Expression userFilterExpression = null;
					if (UserFilter != null)
						userFilterExpression = DataService.FilterToExpression(UserFilter);

					// First step, find any exact matches that pass both the system and user allowed filters.
					Expression query = BuildExactQuery(searchByText, userFilterExpression, _systemFilter, _requiredFilter);
					// The delay applies only before the first query.
					if (_delay > 0)
						Thread.Sleep(_delay);

					if (_worker.CancellationPending)
						return false;

					DataRow row = DataService.QueryRow(query);
					if (row != null)
					{
						result = new AutoCompleteEventArgs(originalText, row, AutoCompleteMatchedFilters.Both);
						return true;
					}

					// Prefix tier: appending % to the escaped text turns "ab" into LIKE 'ab%'. It
					// is skipped for ExactComplete.
					if (!exactMatch)
					{
						// Second step, find greedy matches that pass both the system and user allowed filters.
						query = BuildLikeQuery(searchByText + "%", userFilterExpression, _systemFilter, _requiredFilter);
						if (_worker.CancellationPending)
							return false;
						row = DataService.QueryRow(query);
						if (row != null)
						{
							result = new AutoCompleteEventArgs(originalText, row, AutoCompleteMatchedFilters.Both);
							return true;
						}
					}

					if (_worker.CancellationPending)
						return false;

					// Skipped without a user filter, because that query would repeat the first
					// tier.
					if ((object)userFilterExpression != null)
					{
						// Third step, find exact matches that pass the system filters only.
						query = BuildExactQuery(searchByText, null, _systemFilter, _requiredFilter);
						if (_worker.CancellationPending)
							return false;
						row = DataService.QueryRow(query);
						if (row != null)
						{
							result = new AutoCompleteEventArgs(originalText, row, AutoCompleteMatchedFilters.System);
							return true;
						}
					}

					if (_worker.CancellationPending)
						return false;

					// Skipped without a system filter, because that query would repeat the
					// previous exact tier. The required filter still applies, and the match is
					// reported as None.
					if ((object)_systemFilter != null)
					{
						// Fourth step, find exact matches without any filtering.
						query = BuildExactQuery(searchByText, null, null, _requiredFilter);
						if (_worker.CancellationPending)
							return false;
						row = DataService.QueryRow(query);
						if (row != null)
						{
							result = new AutoCompleteEventArgs(originalText, row, AutoCompleteMatchedFilters.None);
							return true;
						}
					}
				}
				finally
				{
					// Every exit leaves a result: a cancelled return, and a thrown exception,
					// which reaches e.Error on the worker path. A search with no match therefore
					// still raises MatchFound with a null row.
					if (result == null)
						result = new AutoCompleteEventArgs(originalText, null, AutoCompleteMatchedFilters.None);
				}
			}

			// A null argument leaves result null, so the completion handler raises nothing.
			return true;
		}

		/// <summary>
		/// Ordering is built in layers. Descriptor-required sort columns come first. Then comes
		/// either the default sort column or the saved grid sort. The primary key is appended last
		/// unless already present, so ties are always broken. Column names used for ordering are
		/// tracked to avoid duplicates and are also added to the select list.
		/// </summary>
		private void BuildOrderBy()
		{
			var orderByColumns = new List<string>();

			// ColumnSortCollection may not be set.
			var orderByList = new List<OrderingListElement>();
			if (_columnDescriptors != null)
			{
				foreach (var columnDescriptor in _columnDescriptors)
				{
					if (columnDescriptor.RequiredSortColumn)
					{
						string name = DropDownSearchFilterIntializer.GetSortColumnName(_columnDescriptors, columnDescriptor.DataColumnDescriptor.ColumnName);
						orderByList.Add(columnDescriptor.RequiredSortColumnDirection == Infragistics.Win.UltraWinGrid.SortIndicator.Descending ? Expression.Descending(new FieldReference(name)) : new FieldReference(name));
						orderByColumns.Add(name);
					}
				}
			}

			GridSettings gridSettings = null;
			if (_commonGridSettings != null)
			{
				string tableName = _tableName;
				// Grid settings are looked up without a trailing "_View": "Orders_View" becomes
				// "Orders", dropping the five characters of the suffix.
				if (tableName.EndsWith("_View", StringComparison.Ordinal))
					tableName = tableName.Substring(0, tableName.Length - 5);

				gridSettings = _commonGridSettings.GetGridSettings(tableName);
			}

			// The default column is chosen from the constructor argument, then the descriptors' id
			// column, then their description column. Descending order applies only when the
			// constructor's own column was chosen and its flag is true.
			if (CommonGridSettings.UseDefaultSort(gridSettings))
			{
				string name = _defaultSortColumn;
				if (String.IsNullOrEmpty(name))
					name = DropDownSearchFilterIntializer.GetIdColumnName(_columnDescriptors);

				if (String.IsNullOrEmpty(name))
					name = DropDownSearchFilterIntializer.GetDescriptionColumnName(_columnDescriptors);

				if (!string.IsNullOrEmpty(name))
				{
					var sortColumnName = DropDownSearchFilterIntializer.GetSortColumnName(_columnDescriptors, name);
					SetPrimarOrderByColumn(name);
					if (!orderByColumns.Contains(sortColumnName))
					{
						if (name == _defaultSortColumn && _defaultSortColumnDescending == true)
							orderByList.Add(Expression.Descending(new FieldReference(sortColumnName)));
						else
							orderByList.Add(new FieldReference(sortColumnName));

						orderByColumns.Add(sortColumnName);
					}
				}
			}
			else if (gridSettings != null && gridSettings.ColumnSortCollection.Length > 0)
			{
				_primaryOrderByColumn = null;
				foreach (string columnKey in gridSettings.ColumnSortCollection)
				{
					ColumnSettings columnSettings = gridSettings.ColumnSettingsCollection[columnKey];
					if (_columnDescriptors == null || _columnDescriptors.Any(c => c.DataColumnDescriptor.ColumnName == columnSettings.Key && !c.NeverSortColumn))
					{
						string name = DropDownSearchFilterIntializer.GetSortColumnName(_columnDescriptors, columnSettings.Key);
						if (_primaryOrderByColumn == null)
							SetPrimarOrderByColumn(columnSettings.Key);
						if (!orderByColumns.Contains(name))
						{
							if (columnSettings.SortIndicator == Infragistics.Win.UltraWinGrid.SortIndicator.Descending)
								orderByList.Add(Expression.Descending(new FieldReference(name)));
							else
								orderByList.Add(new FieldReference(name));

							orderByColumns.Add(name);
						}
					}
				}
			}

			if (!orderByColumns.Contains(PrimaryKeyName))
				orderByList.Add(new FieldReference(PrimaryKeyName));

			_orderByList = orderByList.ToArray();
			_selectColumnNames = BuildSelectColumnNames(orderByColumns);
		}

		/// <summary>
		/// Without descriptors any key is accepted. With descriptors, the key is accepted only if
		/// its descriptor has a nonzero Width. Otherwise the current value is cleared only when it
		/// equals key, so a different earlier value stays.
		/// </summary>
		private void SetPrimarOrderByColumn(string key)
		{
			if (_columnDescriptors == null)
			{
				_primaryOrderByColumn = key;
				return;
			}

			var columnDescriptor = _columnDescriptors.FirstOrDefault(d => d.DataColumnDescriptor.ColumnName == key);
			if (columnDescriptor != null && columnDescriptor.Width != 0)
			{
				_primaryOrderByColumn = key;
				return;
			}

			if (_primaryOrderByColumn == key)
				_primaryOrderByColumn = null;
		}

		/// <summary>
		/// Order: each search column followed by its sort column when that differs, then the
		/// required columns, then any ordering columns not yet listed. Example: search "name" with
		/// sort column "name_sort", required "code", ordering name_sort and id gives name,
		/// name_sort, code, id.
		/// </summary>
		private string[] BuildSelectColumnNames(IEnumerable<string> additionalSelectColumns)
		{
			var nameList = new List<string>();
			foreach (var columnName in _searchColumnNames)
			{
				nameList.Add(columnName);
				var sortName = DropDownSearchFilterIntializer.GetSortColumnName(_columnDescriptors, columnName);
				if (!sortName.Equals(columnName))
					nameList.Add(sortName);
			}
			nameList.AddRange(_requiredColumnNames);
			foreach (var columnName in additionalSelectColumns)
			{
				if (!nameList.Contains(columnName))
					nameList.Add(columnName);
			}
			return nameList.ToArray();
		}

		/// <summary>
		/// Each filter is an expression yielding key values; the row's key must appear in every
		/// filter given, and a null filter is skipped.
		/// </summary>
		private Expression BuildQuery(Expression expression, Expression userFilter, Expression systemFilter, Expression requiredFilter, IEnumerable<OrderingListElement> orderBy)
		{
			var userFilterMember = new FieldReference(PrimaryKeyName);
			if ((object)userFilter != null)
				expression = expression.Restrict(userFilterMember.In(userFilter));

			if ((object)systemFilter != null)
				expression = expression.Restrict(userFilterMember.In(systemFilter));

			if ((object)requiredFilter != null)
				expression = expression.Restrict(userFilterMember.In(requiredFilter));

			expression = expression.Quota(1, orderBy);

			return expression;
		}

		/// <summary>
		/// The first search column always gets union index 0, and the leading order column gets
		/// index 1 when it differs. The remaining search columns get j+1, and the leading order
		/// column is skipped. Example: columns code, name, alias with leading column "name" gives
		/// code 0, name 1, alias 3. When a union exists, union_index is the first sort key.
		/// </summary>
		private Expression BuildExactQuery(string text, Expression userFilter, Expression systemFilter, Expression requiredFilter)
		{
			bool useIndex = false;

			var primaryOrderByColumn = _searchColumnNames[0];
			var query = BuildSearchSql(0, primaryOrderByColumn, text);

			if (primaryOrderByColumn != _primaryOrderByColumn && !string.IsNullOrEmpty(_primaryOrderByColumn))
			{
				query = query.Union(BuildSearchSql(1, _primaryOrderByColumn, text));
				useIndex = true;
			}

			for (int j = 1; j < _searchColumnNames.Length; j++)
			{
				var column = _searchColumnNames[j];
				if (column != _primaryOrderByColumn)
				{
					query = query.Union(BuildSearchSql(j + 1, column, text));
					useIndex = true;
				}
			}

			IEnumerable<OrderingListElement> orderBy = _orderByList;
			if (useIndex)
				orderBy = new OrderingListElement[] { new FieldReference(UnionIndexColumnName) }.Concat(_orderByList);

			return BuildQuery(query, userFilter, systemFilter, requiredFilter, orderBy);
		}

		/// <summary>
		/// When set to one of the search columns, prefix searches try that column first and order
		/// its subquery by its sort column. Any non-null value also gives each subquery its own
		/// filters and single-row ordering.
		/// </summary>
		public string SearchByColumnForLikeMatches { get; set; }

		private Expression BuildLikeQuery(string likeText, Expression userFilter, Expression systemFilter, Expression requiredFilter)
		{
			var searchByColumn = SearchByColumnForLikeMatches != null;
			bool union = false;

			// If the chosen column is taken first, the enumerator is not advanced, so the loop
			// below revisits every column and skips the chosen one by comparison. Example: columns
			// code, name searched by "name" gives name 0 and code 1.
			var enumerator = _searchColumnNames.GetEnumerator();

			Expression query;
			// First column.
			if (SearchByColumnForLikeMatches != null && _searchColumnNames.Contains(SearchByColumnForLikeMatches))
			{
				var name = DropDownSearchFilterIntializer.GetSortColumnName(_columnDescriptors, SearchByColumnForLikeMatches);
				query = BuildSearchSql(0, SearchByColumnForLikeMatches, likeText, searchByColumn, name);
			}
			else
			{
				enumerator.MoveNext();
				query = BuildSearchSql(0, enumerator.Current.ToString(), likeText, searchByColumn);
			}

			// Additional columns.
			int i = 1;
			while (enumerator.MoveNext())
			{
				if (SearchByColumnForLikeMatches != enumerator.Current.ToString())
				{
					query = query.Union(BuildSearchSql(i++, enumerator.Current.ToString(), likeText, searchByColumn));
					union = true;
				}
			}

			IEnumerable<OrderingListElement> orderBy = _orderByList;
			// Without a chosen column, union_index follows the normal ordering and only breaks
			// ties; with one, it leads, so a match in the chosen column wins.
			if (union)
			{
				if (SearchByColumnForLikeMatches == null)
					orderBy = _orderByList.Concat(new OrderingListElement[] { new FieldReference(UnionIndexColumnName) });
				else
					orderBy = new OrderingListElement[] { new FieldReference(UnionIndexColumnName) }.Concat(_orderByList);
			}

			return BuildQuery(query, userFilter, systemFilter, requiredFilter, orderBy);
		}

		/// <summary>
		/// Immutable pair of match mode and raw text, handed to DoWork through the worker or
		/// directly.
		/// </summary>
		private class AutoCompleteArgument
		{
			private readonly bool _exactMatch;
			private readonly string _text;

			public AutoCompleteArgument(bool exactMatch, string text)
			{
				_text = text;
				_exactMatch = exactMatch;
			}

			public bool ExactMatch
			{
				get { return _exactMatch; }
			}

			public string Text
			{
				get { return _text; }
			}
		}
	}
}
