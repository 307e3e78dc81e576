/*
 * Exposes a DataSet whose tables hold rows grouped by parent-key columns as a tree of forward-only
 * IDataReader objects. CreateTopReader adds a one-row table named "" as the root, builds one
 * HierarchicalCursor per sub-query, and wraps the root reader in an ExtendedDataReader whose named
 * sub-readers are produced by the cursors. Each cursor keeps a row index into its table and the
 * key of the current parent row. When the parent moves to a row with a different key,
 * NextParentRow skips the old group and records the new key. Grouping relies on each table being
 * sorted by its key columns, so every group's rows are contiguous.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using CyvaVio.MobileCs.Common.DataServiceContracts;

namespace CyvaVio.MobileCs.Common
{
    /// <summary>
    /// Surfaces a hierarchical <see cref="DataSet"/> as a forward-only
    /// <see cref="IDataReader"/>, with each sub-query surfacing as a nested <see cref="IDataReader"/>.
    /// </summary>
    /// <remarks>
    /// It is assumed that each table-collection in the <see cref="DataSet"/>
    /// is sorted by its parent column(s)!
    /// Because the sub-collections are contiguous, reading them can be done by a single-pass query with
    /// the cost O(number-of-rows-read), with no extra storage needed (except fot a single pointer into
    /// each sub-collection).  Also, buffering of only a single parent-group is needed.
    /// </remarks>
    [Obsolete]
    public static class HierarchicalForwardDataSetReader
    {
        private class HierarchicalCursor
        {
            /// <summary>
            /// Key of the parent row whose group is current. It stays null when the table is
            /// missing or the parent table has no rows, and IsGroupMember then rejects every row.
            /// </summary>
            private readonly object[] _currentParentValues;
            /// <summary>
            /// Parallel to _childColumnIndices: position i pairs a parent column ordinal with the
            /// ordinal of the same-named column in this table.
            /// </summary>
            private readonly int[] _parentColumnIndices;
            private readonly int[] _childColumnIndices;
            
            public DataTable Table { get; private set; }
            public System.Collections.Generic.IEnumerable<HierarchicalCursor> SubCursors { get; private set; }
            public int CurrentRowIndex { get; private set; }


            /// <summary>
            /// Copies the position and key, and recursively the sub-cursors, so the copy can
            /// advance without moving the original. The index arrays can be shared because they are
            /// readonly and their elements are never written after construction.
            /// </summary>
            public HierarchicalCursor(HierarchicalCursor other)
            {
                this.Table = other.Table;
                this.SubCursors = other.SubCursors.Select(c => new HierarchicalCursor(c)).ToArray();
                this.CurrentRowIndex = other.CurrentRowIndex;

                // The key is copied element by element so that TakeNewParentValues on the copy
                // does not overwrite the original's key.
                this._currentParentValues = other._currentParentValues == null ? null :
                    other._currentParentValues.Select(o => o).ToArray();

                    this._parentColumnIndices = other._parentColumnIndices;
                    this._childColumnIndices = other._childColumnIndices;
            }

            public HierarchicalCursor(DataTable parentTable, DataSet dataSet, HierarchicalQueryDescriptor query)
            {
                this.CurrentRowIndex = 0;

                this.Table = dataSet.Tables[query.Name];
                // A missing table becomes an empty placeholder with no columns, sub-cursors or key
                // columns, so any reader over it ends on its first Read.
                if (this.Table == null)
                {
                    this.Table = new DataTable(query.Name);
                    this.SubCursors = new HierarchicalCursor[] {};
                    this._parentColumnIndices = new int[0];
                    this._childColumnIndices = new int[0];
                    return;
                }
                

                this.CurrentRowIndex = 0;

                // Sub-cursors are built recursively, with this table as their parent table.
                this.SubCursors = query.SubQueries
                    .Select(subQuery => new HierarchicalCursor(this.Table, dataSet, subQuery)).ToArray();

                // Every column name shared with the parent becomes a key column. Example: parent
                // (OrderId, Name) and child (LineId, OrderId) give one pair with ParentIndex 0 and
                // ChildIndex 1.
                var columnPairs = Table.Columns.Cast<DataColumn>()
                    .Select(col => new { col, parentIndex = parentTable.Columns.IndexOf(col.ColumnName) })
                    .Where(a => a.parentIndex != -1)
                    .Select(a => new { ParentIndex = a.parentIndex, ChildIndex = Table.Columns.IndexOf(a.col.ColumnName) })
                    .ToArray();

                this._parentColumnIndices = columnPairs.Select(pair => pair.ParentIndex).ToArray();
                this._childColumnIndices = columnPairs.Select(pair => pair.ChildIndex).ToArray();

                // Taking the key from the parent's first row makes the first group start at row 0
                // of this table.
                if (parentTable.Rows.Count > 0)
                {
                    this._currentParentValues = new object[this._parentColumnIndices.Count()];
                    this.TakeNewParentValues(parentTable.Rows[0]);
                }
            }

            public string TableName { get { return Table.TableName; } }

            /// <summary>
            /// The reader copies the sub-cursors, so reading it never moves this cursor. Without
            /// sub-queries the plain row reader is returned. Otherwise it is wrapped with one
            /// reader factory per sub-table, keyed by table name, built over the reader's own
            /// sub-cursor copies.
            /// </summary>
            public IDataReader GetCurrentGroupReader()
            {
                var baseReader = new DataRowSubsequenceReader(this);

                if (baseReader.SubCursors.Count() == 0)
                {
                    return baseReader;
                }

                var subReaders = baseReader.SubCursors
                    .Select(c => new { Name = c.TableName, GetReader = (Func<object>)c.GetCurrentGroupReader })
                    .ToArray();

                var reader = new ExtendedDataReader(baseReader, subReaders.Select(a
                    => new System.Collections.Generic.KeyValuePair<string, Func<object>>(a.Name, a.GetReader)));
                return reader;
            }


            /// <summary>
            /// An unchanged key keeps the current group. Example: child keys [1,1,3], index 0, key
            /// 1: parent key 2 skips to index 2 and records key 2, whose group is empty because row
            /// 2 has key 3. Parent key 3 then skips nothing, since row 2 is not in group 2, and
            /// records key 3.
            /// </summary>
            public void NextParentRow(IDataRecord parentRow)
            {
                if (Enumerable.Range(0, this._parentColumnIndices.Length)
                    .All(i => object.Equals(_currentParentValues[i], parentRow[_parentColumnIndices[i]])))
                {
                    return;
                }

                MoveToNextGroup();
                TakeNewParentValues(parentRow);
            }

            /// <summary>
            /// Same logic as the IDataRecord overload, for rows taken directly from the parent
            /// DataTable.
            /// </summary>
            public void NextParentRow(DataRow parentRow)
            {
                if (Enumerable.Range(0, this._parentColumnIndices.Length)
                    .All(i => object.Equals(_currentParentValues[i], parentRow[_parentColumnIndices[i]])))
                {
                    return;
                }

                MoveToNextGroup();
                TakeNewParentValues(parentRow);
            }

            /// <summary>
            /// Advances past the rows of the current key. Each newly reached row is pushed to the
            /// sub-cursors so their groups follow this table's rows. The break stops indexing past
            /// the last row.
            /// </summary>
            private void MoveToNextGroup()
            {
                while (this.CurrentRowIndex < Table.Rows.Count && IsGroupMember(Table.Rows[this.CurrentRowIndex]))
                {
                    this.CurrentRowIndex++;
                    if (this.CurrentRowIndex >= Table.Rows.Count)
                    {
                        break;
                    }

                    foreach (var sub in SubCursors)
                    {
                        sub.NextParentRow(Table.Rows[this.CurrentRowIndex]);
                    }
                }
            }

            private void TakeNewParentValues(IDataRecord parentRow)
            {
                for (int i = 0; i < _parentColumnIndices.Length; i++)
                {
                    _currentParentValues[i] = parentRow[_parentColumnIndices[i]];
                }
            }
            private void TakeNewParentValues(DataRow parentRow)
            {
                for (int i = 0; i < _parentColumnIndices.Length; i++)
                {
                    _currentParentValues[i] = parentRow[_parentColumnIndices[i]];
                }
            }

            /// <summary>
            /// Compares each key value with the matching child column using object.Equals. With
            /// zero key columns and a non-null key array, every row matches.
            /// </summary>
            public bool IsGroupMember(DataRow row)
            {
                if (_currentParentValues == null)
                {
                    return false;
                }

                return !_currentParentValues
                    .Where((t, i) => !Equals(t, row[_childColumnIndices[i]]))
                    .Any();
            }
        }

        /// <summary>
        /// Reads the contiguous run of rows from the cursor's current index while they match the
        /// cursor's key. It keeps its own index, so the cursor does not move as rows are read.
        /// </summary>
        class DataRowSubsequenceReader : DataRecordBase, IDataReader
        {
            private State _state;

            private readonly DataTable _table;
            private int _currentRowIndex;
            public readonly System.Collections.Generic.IEnumerable<HierarchicalCursor> SubCursors;
            private readonly Func<DataRow, bool> _isGroupMember;

            enum State
            {
                Start,
                Valid,
                AtEnd,
                Closed
            }

            public DataRowSubsequenceReader(HierarchicalCursor cursor)
            {
                this._table = cursor.Table;
                // The delegate is bound to the cursor object, so membership is tested against
                // whatever key the cursor holds at each Read.
                this._isGroupMember = new Func<DataRow, bool>(cursor.IsGroupMember);
                this._currentRowIndex = cursor.CurrentRowIndex;
                // The reader's own copies of the sub-cursors. Read advances these, and
                // GetCurrentGroupReader builds nested readers from them.
                this.SubCursors = cursor.SubCursors.Select(c => new HierarchicalCursor(c)).ToArray();
                this._state = State.Start;
            }

            void AssertValidRow()
            {
                // Only a Read that returned true sets Valid. Before the first Read, after the end
                // or after Close, value access throws.
                if (_state != State.Valid) { throw new InvalidOperationException("Not on a valid row."); }
            }

            #region DataRecordBase overrides

            public override string GetName(int i)
            {
                AssertValidColumnIndex(i);
                return _table.Columns[i].ColumnName;
            }

            public override string GetDataTypeName(int i)
            {
                AssertValidColumnIndex(i);
                return _table.Columns[i].DataType.Name;
            }

            public override Type GetFieldType(int i)
            {
                AssertValidColumnIndex(i);
                return _table.Columns[i].DataType;
            }

            public override object GetValue(int i)
            {
                AssertValidColumnIndex(i);
                AssertValidRow();
                // Reads the live DataRow, so later edits to the table are visible.
                return _table.Rows[this._currentRowIndex][i];
            }

            #endregion

            #region IDataRecord methods


            public override int GetOrdinal(string name)
            {
                // DataColumnCollection.IndexOf returns -1 for an unknown name instead of throwing.
                return _table.Columns.IndexOf(name);
            }

            public override int FieldCount
            {
                get { return _table.Columns.Count; }
            }

            #endregion
            #region IDataReader implementation

            public void Dispose()
            {
                Close();
            }

            public void Close()
            {
                this._state = State.Closed;
            }

            public DataTable GetSchemaTable()
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// There is only one result set, so asking for another ends this reader.
            /// </summary>
            public bool NextResult()
            {
                this._state = State.AtEnd;
                return false;
            }

            /// <summary>
            /// The first Read uses the starting index as it is, and later Reads advance by one.
            /// Reaching the table end or the first row of another group makes AtEnd permanent. Each
            /// accepted row is pushed to the sub-cursors so nested readers see that row's children.
            /// </summary>
            public bool Read()
            {
                if (this._state == State.Closed)
                {
                    throw new InvalidOperationException("Reader is closed.");
                }

                if (this._state == State.AtEnd)
                {
                    return false;
                }

                if (this._state == State.Valid)
                {
                    _currentRowIndex += 1;
                }

                if (_currentRowIndex >= _table.Rows.Count || !_isGroupMember(_table.Rows[_currentRowIndex]))
                {
                    this._state = State.AtEnd;
                    return false;
                }

                this._state = State.Valid;

                foreach (var subCursor in SubCursors)
                {
                    subCursor.NextParentRow(_table.Rows[_currentRowIndex]);
                }

                return true;
            }

            public int Depth
            {
                get { return 0; }
            }

            public bool IsClosed
            {
                get { return this._state == State.Closed; }
            }

            public int RecordsAffected
            {
                get { return 0; }
            }

            #endregion
        }

        #region public stuff

        public static IDataReader CreateTopReader(DataSet dataSet, HierarchicalQueryDescriptor topQuery)
        {
            // Only a nameless top query is accepted, because it stands for the root table added
            // below.
            if (topQuery.Name != "")
            {
                throw new ArgumentOutOfRangeException("topQuery");
            }

            // This adds a table to the caller's DataSet. Its one row has no columns, so
            // sub-cursors get no key columns and every row of each top-level table belongs to its
            // single group.
            var dummyTable = dataSet.Tables.Add("");
            dummyTable.Rows.Add();
            var baseReader = new DataTableReader(dummyTable);

            // Without sub-queries the caller gets a plain reader over the single empty row.
            if (topQuery.SubQueries.Count() == 0)
            {
                return baseReader;
            }

            var cursors = topQuery.SubQueries
                .Select(q => new HierarchicalCursor(dummyTable, dataSet, q))
                .ToArray();

            var subReaders = cursors.Select(
                c => new KeyValuePair<string, Func<object>>(c.TableName, c.GetCurrentGroupReader))
                .ToArray();

            // The callback hands the root reader to each cursor. With zero key columns,
            // NextParentRow finds the key unchanged and returns at once.
            var reader = new ExtendedDataReader(baseReader, subReaders, () =>
                {
                    foreach (var cursor in cursors)
                    {
                        cursor.NextParentRow(baseReader);
                    }
                });

            return reader;
        }

        #endregion
    }
}
