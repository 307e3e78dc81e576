/*
 * Presents a query result as a read-only list of rows addressed by a 1-based row-number column.
 * The constructor runs queries to fix Count and the column list, and every later read issues a
 * fresh query through the data service. Reads include the indexer, enumeration, IndexOf and range
 * fetches. Every mutating member throws NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;

namespace TelveTro.Common.DataService
{
    /// <summary>
    /// Implements IList(of DataRow) atop a query whose result carries a row-number column.
    /// 
    /// The query returns a read-only data structure.  Consequently items
    /// cannot be removed, added, inserted, or replaced.
    /// </summary>
    public sealed class QueryAsReadOnlyList : IList<DataRow>, IIndexedQueryResult<DataRow>
    {
        public QueryAsReadOnlyList(ICommonDataService dataService, Expression queryExpression, FieldReference rowNumberColumn)
        {
            if (dataService == null)
            {
                throw new ArgumentNullException("dataService");
            }
            if ((object) queryExpression == null)
            {
                throw new ArgumentNullException("queryExpression");
            }
            if ((object) rowNumberColumn == null)
            {
                throw new ArgumentNullException("rowNumberColumn");
            }
            DataService = dataService;
            QueryExpression = queryExpression;
            RowNumberColumn = rowNumberColumn;

            // Count is the largest row number, which matches the row count only if numbers run
            // from 1 without gaps.
            Expression maximum = queryExpression.SummarizeBy(new FieldReference[0], RowNumberColumn.DefinedAs(Expression.Max(RowNumberColumn)));
            // An empty query makes Max yield a database null (DBNull), so Count falls back to 0.
            Count = dataService.QueryScalar(maximum) as int? ?? 0;

            // Restricting to false returns no rows but still yields the column schema, minus the
            // row-number column.
            DataColumnCollection definedColumns =
                dataService.QueryTable(queryExpression.Drop(rowNumberColumn).Restrict(false)).Columns;
            List<FieldReference> columns = new List<FieldReference>(definedColumns.Count);
            foreach (DataColumn column in definedColumns)
            {
                columns.Add(new FieldReference(column.ColumnName));
            }
            Columns = new ReadOnlyCollection<FieldReference>(columns);
        }

        public Expression QueryExpression { get; private set; }

        public int Count { get; private set; }

        public ICommonDataService DataService { get; private set; }

        public IList<FieldReference> Columns { get; private set; }

        public FieldReference RowNumberColumn { get; private set; }

        /// <summary>
        /// Count is read once, then each row costs its own query.
        /// </summary>
        public IEnumerator<DataRow> GetEnumerator()
        {
            int n = Count;
            for (int i = 0; i < n; i = i + 1)
            {
                yield return this[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Add(DataRow item)
        {
            throw new NotSupportedException("Indexed query is read-only.");
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Builds an equality test for each listed column that the row's table also has, joined
        /// with AND.
        /// </summary>
        private Expression RowPredicate(DataRow row)
        {
            Expression eq = null;
            foreach (FieldReference column in Columns)
            {
                DataColumn rc = row.Table.Columns[column.Name];
                if (rc != null)
                {
                    eq &= (column == new Expression(row[rc]));
                }
            }
            return eq;
        }

        public bool Contains(DataRow item)
        {
            return IndexOf(item) > -1;
        }

        public void CopyTo(DataRow[] array, int arrayIndex)
        {
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }
            if (arrayIndex < 0)
            {
                throw new ArgumentOutOfRangeException("arrayIndex");
            }
            // Fills as many slots as fit from arrayIndex. For example, array length 10 and
            // arrayIndex 3 fetch row numbers 1 to 7; slots beyond Count stay null.
            int length = array.Length - arrayIndex;
            if (length <= 0)
            {
                return;
            }
            IList<DataRow> subset = GetSubsequence(0, length);
            subset.CopyTo(array, arrayIndex);
        }

        public bool Remove(DataRow item)
        {
            throw new NotSupportedException("Indexed query is read-only.");
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public int IndexOf(DataRow item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            // A null item is rejected, so Contains rejects one too. Row numbers are 1-based, so no
            // match makes QueryScalar return null, which becomes 0 and then -1. More than one
            // match makes QueryScalar throw.
            Expression query = QueryExpression.Restrict(RowPredicate(item)).DropAllBut(RowNumberColumn);
            int? retval = (int?) DataService.QueryScalar(query);
            return (retval.GetValueOrDefault() - 1);
        }

        public void Insert(int index, DataRow item)
        {
            throw new NotSupportedException("Indexed query is read-only.");
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException("Indexed query is read-only.");
        }

        public DataRow this[int index]
        {
            get
            {
                // Index 0 asks for row number 1. An index outside the numbering finds no row, and
                // QueryRow returns null.
                return DataService.QueryRow(QueryExpression.Restrict(RowNumberColumn == (Expression) (index + 1)).Drop(RowNumberColumn));
            }
            set
            {
                throw new NotSupportedException("Indexed query is read-only.");
            }
        }

        public IList<DataRow> GetSubsequence(int index, int count)
        {
            // For index 2 and count 3, row numbers 3 to 5 are fetched, and row number 4 lands at
            // result position 1.
            Expression topEx = QueryExpression.Restrict(RowNumberColumn >= (Expression) (index + 1)).Restrict((RowNumberColumn <= (Expression) (index + count)));
            DataTable subsequenceTable = DataService.QueryTable("IndexedQueryResult", topEx, new OrderingListElement[] { RowNumberColumn });
            DataColumn col = subsequenceTable.Columns[RowNumberColumn.Name];
            DataRow[] result = new DataRow[count];
            foreach (DataRow row in subsequenceTable.Rows)
            {
                int rn = ((int) row[col]) - 1;
                int rindex = rn - index;
                result[rindex] = row;   // may remain unassigned; but that doesn't occur in ordinary circumstances
            }
            // Removing the row-number column after placement makes the returned rows show only the
            // data columns.
            subsequenceTable.Columns.Remove(col);
            return result;
        }
    }
}
