using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;


namespace TelveTro.Common.DataService {
    /// <summary>
    /// Similar to <see cref="QueryAsList"/>, but instead of performing all of the work one record
    /// at a time, we batch and perform it all upfront.
    /// </summary>
    public sealed class QueryAsReadOnlyListUsingIndexTable : IDisposable, IList<DataRow>, IIndexedQueryResult<DataRow> {
        /// <summary>
        /// Identity column of the index table; its values give each key row a position, and the
        /// list is ordered by it.
        /// </summary>
        private static readonly FieldReference _rowNumberColumn = new FieldReference("_row_number");

        /// <summary>
        /// Builds a temporary table that holds only the key columns and a row number, then fills it
        /// in the requested order.
        /// </summary>
        private static TemporaryTable MakeIndex(ICommonDataService dataService, Expression baseQueryExpression, ICollection<FieldReference> keyColumns, IEnumerable<OrderingListElement> order) {
            // Restrict(false) keeps the column shape of the query but no rows, so the table is
            // created empty.
            TemporaryTable indexTable = dataService.CreateTemporaryTable(
                new TableQuery(
                    "QueryAsReadOnlyList_IndexTable",
                    baseQueryExpression.DropAllBut(keyColumns).Restrict(false)
                ),
                new IdentityColumn(_rowNumberColumn),
                new PrimaryKey(_rowNumberColumn),
                new Key(keyColumns)
            );
            try {
                // Inserting in the given order lets the identity column record each row's position
                // in that order.
                indexTable.Insert(baseQueryExpression, order);
            } catch (Exception) {
                // Disposes the table if the insert fails, since the caller never receives it to
                // clean it up.
                indexTable.Dispose();
                throw;
            }

            return indexTable;
        }

        /// <summary>
        /// Constructs a read-only list for the passed query, backed by a temporary index table. 
        /// </summary>
        /// <param name="dataService">The parent dataservice this object is attached to.</param>
        /// <param name="queryExpression">The expression query object that we're going to run.</param>
        /// <param name="key">The key columns that we will use to coallate the results.</param>
        /// <param name="order">An optional ordering built as additional parameters for the query.</param>
        public QueryAsReadOnlyListUsingIndexTable(ICommonDataService dataService, Expression queryExpression, ICollection<FieldReference> key, IEnumerable<OrderingListElement> order) {
            _keyColumns = key;
            // The index must exist before the join below can refer to it.
            _indexTable = MakeIndex(dataService, queryExpression, _keyColumns, order);
            // Joining back on the key columns brings in the full rows, and the row number orders
            // them.
            _queryAsList = new QueryAsReadOnlyList(dataService, _indexTable.Join(queryExpression, _keyColumns), _rowNumberColumn);
            _sentry = new Disposable();
        }

        /// <summary>
        /// Constructs a read-only list for the passed query, backed by a temporary index table. 
        /// </summary>
        /// <param name="dataService">The parent dataservice this object is attached to.</param>
        /// <param name="queryExpression">The expression query object that we're going to run.</param>
        /// <param name="key">The key columns that we will use to coallate the results.</param>
        /// <param name="order">An optional ordering built as additional parameters for the query.</param>
        public QueryAsReadOnlyListUsingIndexTable(ICommonDataService dataService, Expression queryExpression, ICollection<FieldReference> key, params OrderingListElement[] order): this(dataService, queryExpression, key, (IEnumerable<OrderingListElement>)order) {}

        #region Implementation of IDisposable

        /// <summary>
        /// Disposes of this object.
        /// </summary>
        public void Dispose() {
            // Repeat calls do nothing.
            if (_disposed) {
                return;
            }

            if ((object) _indexTable != null) {
                _indexTable.Dispose();
                // Cleared so the temporary table is not disposed twice.
                _indexTable = null;
            }
            if (_sentry != null) {
                _sentry.Dispose();
            }
            _disposed = true;
        }

        #endregion

        #region Implementation of IEnumerable

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>A <see cref="T:System.Collections.Generic.IEnumerator`1"/> that can be used to iterate through the collection.</returns>
        public IEnumerator<DataRow> GetEnumerator() {
            // Reads are delegated to the inner list, which keeps working against the temporary
            // table, so they are only meaningful before Dispose.
            return _queryAsList.GetEnumerator();
        }

        #endregion

        #region Implementation of IEnumerable

        System.Collections.IEnumerator IEnumerable.GetEnumerator() {
            return this.GetEnumerator();
        }

        #endregion

        #region Implementation of ICollection<T>

        /// <summary>
        /// This method is not supported for <see cref="QueryAsReadOnlyListUsingIndexTable"/>
        /// </summary>
        /// <param name="item">The object to add to the list.</param><exception cref="T:System.NotSupportedException">This list is read only.</exception>
        public void Add(DataRow item) {
            throw new NotSupportedException();
        }

        /// <summary>
        /// This method is not supported for <see cref="QueryAsReadOnlyListUsingIndexTable"/>
        /// </summary>
        /// <exception cref="T:System.NotSupportedException">This list is read only.</exception>
        public void Clear() {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Determines whether a record is contained in this list.
        /// </summary>
        /// <param name="item">The <see cref="DataRow"/> to locate in this list.</param>
        /// <returns>
        /// True if the record is found.
        /// </returns>
        public bool Contains(DataRow item) {
            return _queryAsList.Contains(item);
        }

        /// <summary>
        /// Copies the elements of the <see cref="T:System.Collections.Generic.ICollection`1"/> to an <see cref="T:System.Array"/>, starting at a particular <see cref="T:System.Array"/> index.
        /// </summary>
        /// <param name="array">The one-dimensional <see cref="T:System.Array"/> that is the destination of the elements copied from <see cref="T:System.Collections.Generic.ICollection`1"/>. The <see cref="T:System.Array"/> must have zero-based indexing.</param><param name="arrayIndex">The zero-based index in <paramref name="array"/> at which copying begins.</param><exception cref="T:System.ArgumentNullException"><paramref name="array"/> is null.</exception><exception cref="T:System.ArgumentOutOfRangeException"><paramref name="arrayIndex"/> is less than 0.</exception><exception cref="T:System.ArgumentException"><paramref name="arrayIndex"/> is equal to or greater than the length of <paramref name="array"/>.-or-The number of elements in the source <see cref="T:System.Collections.Generic.ICollection`1"/> is greater than the available space from <paramref name="arrayIndex"/> to the end of the destination <paramref name="array"/>.</exception>
        public void CopyTo(DataRow[] array, int arrayIndex) {
            _queryAsList.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// This method is not supported for <see cref="QueryAsReadOnlyListUsingIndexTable"/>
        /// </summary>
        /// <param name="item">The <see cref="DataRow"/> to remove from the list.</param>
        /// <exception cref="T:System.NotSupportedException">This list is read only.</exception>
        public bool Remove(DataRow item) {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets the number of records contained in the list.
        /// </summary>
        public int Count {
            get {
                // The count comes from the joined query, not from the index table.
                return this._queryAsList.Count;
            }
        }

        /// <summary>
        /// Returns a sequential band of records.
        /// </summary>
        /// <param name="index">The starting index to fetch from.</param>
        /// <param name="count">The quantity to read starting at <paramref name="index"/>.</param>
        /// <returns>A list of the items represented here.</returns>
        public IList<DataRow> GetSubsequence(int index, int count) {
            // Lets a caller fetch a range of rows together instead of reading them one at a time.
            return _queryAsList.GetSubsequence(index, count);
        }

        /// <summary>
        /// Always true; this list is read only.
        /// </summary>
        public bool IsReadOnly {
            get {
                return true;
            }
        }
        #endregion

        #region Implementation of IList<T>

        /// <summary>
        /// Determines the index of a specific record in the list.
        /// </summary>
        /// <param name="item">The object to locate in the list.</param>
        /// <returns>
        /// The index of <paramref name="item"/> if found in the list; otherwise, -1.
        /// </returns>
        public int IndexOf(DataRow item) {
            return _queryAsList.IndexOf(item);
        }

        /// <summary>
        /// This method is not supported because record contents are read from the database and cannot be reordered.
        /// </summary>
        /// <param name="index">The zero-based index at which item should be inserted.</param>
        /// <param name="item">The object to insert into the list.</param>
        /// <exception cref="T:System.NotSupportedException">This list is read only.</exception>
        public void Insert(int index, DataRow item) {
            throw new NotSupportedException();
        }

        /// <summary>
        /// This method is not supported because record contents are read from the database and cannot be reordered.
        /// </summary>
        /// <param name="index">The object to remove from the list.</param>
        /// <exception cref="T:System.NotSupportedException">This list is read only.</exception>
        public void RemoveAt(int index) {
            throw new NotSupportedException();
        }

        #endregion

        #region Implementation of IIndexedQueryResult<DataRow>

        /// <summary>
        /// Provides indexed access to a result set.
        /// </summary>
        /// <param name="index">The index to retrieve results from.</param>
        /// <returns>The record that was made available by this query and the provided index.</returns>
        public DataRow this[int index] {
            get {
                // The index is a zero-based position in the requested order; the setter always
                // throws.
                return _queryAsList[index];
            }
            set {
                throw new NotSupportedException();
            }
        }
        #endregion

        #region fields
        /// <summary>
        /// Not readonly because Dispose sets it to null.
        /// </summary>
        private TemporaryTable _indexTable;
        private readonly ICollection<FieldReference> _keyColumns;
        private readonly QueryAsReadOnlyList _queryAsList;
        private bool _disposed;
        private readonly Disposable _sentry;
        #endregion
    }
}
