using System;
using System.Collections.Generic;

namespace TelveTro.Common.DataService.DataPaging
{
	/// <summary>
	/// Provides paging services for data.
	/// </summary>
	public interface IDataPager : IDisposable
	{
		/// <summary>
		/// Occurs when a page of data has been retrieved.
		/// </summary>
		event PageRetrievedEventHandler PageRetrievedEvent;

		/// <summary>
		/// Occurs when the index is built.
		/// </summary>
		event EventHandler IndexBuilt;

		/// <summary>
		/// Gets a value indicating whether this instance is initialized.
		/// </summary>
		/// <value><see langword="true" /> if this instance is initialized; otherwise, <see langword="false" />.</value>
		bool IsInitialized { get; }

		/// <summary>
		/// Gets a value indicating whether this instance is building index.
		/// </summary>
		/// <value>
		/// <see langword="true" /> if this instance is building index; otherwise, <see langword="false" />.
		/// </value>
		bool BuildingIndex { get; }

		/// <summary>
		/// Gets the total records.
		/// </summary>
		int TotalRecords { get; }

		/// <summary>
		/// Gets the enumerable list of columns available from the index.
		/// </summary>
		/// <value>The columns.</value>
		IEnumerable<Tuple<string, Type>> Columns { get; }

		/// <summary>
		/// Gets a value indicating whether or not an implementation of <see cref="IDataPager"/>
		/// supports refreshing data using the expression members of <see cref="UpdateDataTerms"/>
		/// </summary>
		bool SupportExpressionsForRefresh { get; }

		/// <summary>
		/// Initializes this data pager.
		/// </summary>
		void Initialize();

		/// <summary>
		/// Gets the row index from the given key values.
		/// </summary>
		/// <param name="keyValues">The key values.</param>
		/// <returns>The current zero-based index. A value of -1 is returned if not found.</returns>
		int GetRowIndex(params object[] keyValues);

		/// <summary>
		/// Gets the record given the row number.
		/// </summary>
		/// <param name="rowNumber">The row number.</param>
		/// <returns>The record object.</returns>
		object GetRecord(int rowNumber);

		/// <summary>
		/// Refreshes the index for the currently-held columns.
		/// </summary>
		void Refresh();

		/// <summary>
		/// Updates the data expression.
		/// </summary>
		/// <param name="dataExpression">The data expression.</param>
		void UpdateDataExpression(Expression dataExpression);

		/// <summary>
		/// Updates the data terms.
		/// </summary>
		/// <param name="search">The search string.</param>
		/// <param name="searchStringOptions">The search string options.</param>
		/// <param name="searchFields">The search fields.</param>
		/// <param name="savedKeyValues">A zero-length array, but will be populated with the last primary keys visible</param>
		void UpdateDataTerms(string search, SearchStringOptions searchStringOptions, IEnumerable<DataColumnDescriptor> searchFields, List<object> savedKeyValues);

		/// <summary>
		/// Sets the order by columns for this pager.
		/// </summary>
		/// <param name="orderBy">The order by.</param>
		void SetOrderByColumns(string[] orderBy);
	}
}
