/*
 * Bundles the inputs of an apply-filter request: a filter configuration data set, an optional
 * filter row and search row from that set, a search string, a default key value, search options
 * and extra search fields. The constructor checks that any rows given belong to the same data set
 * instance. It turns a null search into an empty string and copies the extra fields into a
 * read-only list. Nothing changes after construction, and the getters hide the nullable search and
 * field state behind non-null results.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TelveTro.Common.DataService;
using TelveTro.Common.TypedDataSets;
using JetBrains.Annotations;

namespace TelveTro.Common.Controls.Filters
{
	public class ApplyFilterEventArgs : EventArgs
	{
		[NotNull]
		private readonly FilterConfigurationDataSet _filterDataSet;
		[NotNull]
		private readonly string _search;
		[CanBeNull]
		private readonly FilterConfigurationDataSet.FilterRow _filterFilterRow;
		[CanBeNull]
		private readonly FilterConfigurationDataSet.FilterRow _searchFilterRow;
		[CanBeNull]
		private readonly ReadOnlyCollection<DataColumnDescriptor> _selectedAdditionalSearchFields;
		[CanBeNull]
		private readonly object _defaultKeyValue;
		private readonly SearchStringOptions _searchOption;

		public ApplyFilterEventArgs([NotNull] FilterConfigurationDataSet filterDataSet,
			[CanBeNull] FilterConfigurationDataSet.FilterRow filterFilterRow,
			[CanBeNull] FilterConfigurationDataSet.FilterRow searchFilterRow, [CanBeNull] string search,
			[CanBeNull] object defaultKeyValue, SearchStringOptions searchOption,
			[CanBeNull] IEnumerable<DataColumnDescriptor> selectedAdditionalSearchFields)
		{
			if (filterDataSet == null) throw new ArgumentNullException("filterDataSet");
			// The check is by reference, so a row from a different data set instance is rejected
			// even if its contents are identical.
			if (filterFilterRow != null && !ReferenceEquals(filterFilterRow.FilterConfigurationDataSet, filterDataSet))
				throw new ArgumentException("Row does not belong to specified FilterConfigurationDataSet.",
					"filterFilterRow");
			if (searchFilterRow != null && !ReferenceEquals(searchFilterRow.FilterConfigurationDataSet, filterDataSet))
				throw new ArgumentException("Row does not belong to specified FilterConfigurationDataSet.",
					"searchFilterRow");

			_filterDataSet = filterDataSet;
			// Storing an empty string here lets Search keep its non-null contract without checks
			// in the getter.
			_search = search ?? string.Empty;
			_defaultKeyValue = defaultKeyValue;
			_filterFilterRow = filterFilterRow;
			_searchFilterRow = searchFilterRow;
			if (selectedAdditionalSearchFields != null)
			{
				// ToList copies the sequence now, so later changes to the caller's collection are
				// not seen, and AsReadOnly blocks changes through the stored list.
				_selectedAdditionalSearchFields = selectedAdditionalSearchFields.ToList().AsReadOnly();
			}
			_searchOption = searchOption;
		}

		[NotNull]
		public FilterConfigurationDataSet FilterDataSet
		{
			get { return _filterDataSet; }
		}

		public int FilterId
		{
			get
			{
				// With no filter row, the result is 0 rather than an exception.
				if (_filterFilterRow == null)
					return 0;
				return _filterFilterRow.FilterID;
			}
		}

		[NotNull]
		public string Search
		{
			get { return _search; }
		}

		public SearchStringOptions SearchOption
		{
			get { return _searchOption; }
		}

		[CanBeNull]
		public FilterConfigurationDataSet.FilterRow FilterFilterRow
		{
			get { return _filterFilterRow; }
		}

		[CanBeNull]
		public FilterConfigurationDataSet.FilterRow SearchFilterRow
		{
			get { return _searchFilterRow; }
		}

		[CanBeNull]
		public object DefaultKeyValue
		{
			get { return _defaultKeyValue; }
		}

		[NotNull]
		public IEnumerable<DataColumnDescriptor> SelectedAdditionalSearchFields
		{
			// A null argument to the constructor leaves the field null, and here it becomes an
			// empty sequence so callers can enumerate without a null check.
			get { return _selectedAdditionalSearchFields ?? Enumerable.Empty<DataColumnDescriptor>(); }
		}
	}
}
