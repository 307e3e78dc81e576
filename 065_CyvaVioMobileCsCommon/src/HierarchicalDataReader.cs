/*
 * Reads a DataSet table as an IDataReader in which each sub-query's table appears as a nested
 * reader over the child rows of the current row. The constructor builds a tree of
 * HierarchicalCursor nodes from the descriptor and adds a DataRelation for each sub-query with
 * parent key columns. RowSequenceReader walks rows and, on each Read, hands the current row to its
 * sub-cursors as their parent. A cursor's GetCurrentGroupReader then yields that row's children,
 * wrapped in ExtendedDataReader when deeper levels exist. Dispose removes the added relations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CyvaVio.MobileCs.Common
{
    public class HierarchicalDataReader : DataRecordBase, IDataReader
    {
        /// <summary>
        /// One node of the sub-query tree: the table it reads, the relation to its parent table,
        /// and the parent row whose children it yields next.
        /// </summary>
        private class HierarchicalCursor : IDisposable
        {
            private readonly DataTable _table;
            private readonly DataRelation _parentRelation;
            private readonly IEnumerable<HierarchicalCursor> _subCursors;
            /// <summary>
            /// Set only by the constructor that adds the relation, so Dispose removes that relation
            /// once and copies never remove it.
            /// </summary>
            private bool _ownsRelation;
            private DataRow _currentParentRow;
            
            public HierarchicalCursor(string parentRelationBaseName, DataTable parentTable, DataSet dataSet, DataServiceContracts.HierarchicalSubQueryDescriptor queryDescriptor)
            {
                // A sub-query whose table is absent gets an empty table of that name with no
                // relation and no sub-cursors, so its group reader yields no rows.
                _table = dataSet.Tables[queryDescriptor.Name];
                if (_table == null)
                {
                    // create new table
                    _table = new DataTable(queryDescriptor.Name);
                    dataSet.Tables.Add(_table);
                    _subCursors = new HierarchicalCursor[0];
                }
                else
                {
                    // a parent relation needs to be created
                    if (queryDescriptor.ParentKeyColumns.Any())
                    {
                        // Key columns are matched by name, so each name must exist in both the
                        // parent and the child table.
                        var parentColumns = queryDescriptor.ParentKeyColumns.Select(x => parentTable.Columns[x]).ToArray();
                        var childColumns = queryDescriptor.ParentKeyColumns.Select(x => _table.Columns[x]).ToArray();
                        
                        // Appending the relation count, or the next number after it that no
                        // relation uses yet, keeps names unique within the data set, e.g. base
                        // "HDR_Orders_" with 2 relations gives "HDR_Orders_2".
                        var relationIndex = dataSet.Relations.Count;
                        while (dataSet.Relations.Contains(parentRelationBaseName + relationIndex))
                            relationIndex++;
                        var relationName = parentRelationBaseName + relationIndex;
                        // With createConstraints false, no unique or foreign-key constraints are
                        // added, so duplicate parent keys or child rows without a parent don't
                        // make the add fail.
                        _parentRelation = dataSet.Relations.Add(relationName, parentColumns, childColumns, createConstraints: false);
                        _ownsRelation = true;
                    }

                    _subCursors = queryDescriptor.SubQueries
                        .Select(subQuery => new HierarchicalCursor(parentRelationBaseName, _table, dataSet, subQuery))
                        .ToArray();
                }
            }

            // used for copying the sub-hierarchy of the initial cursor
            internal HierarchicalCursor(HierarchicalCursor other)
            {
                _table = other._table;
                _subCursors = other._subCursors.Select(c => new HierarchicalCursor(c));
                // The copy shares the table and relation but not the current parent row, which
                // stays null until NextParentRow is called on it.
                _parentRelation = other._parentRelation;
            }

            public string TableName
            {
                get { return _table.TableName; }
            }

            public HierarchicalCursor GetSubCursor(string name)
            {
                return _subCursors.FirstOrDefault(x => x.TableName == name);
            }

            /// <summary>
            /// Resolves a column name to its table ordinal; failing that, a sub-query name to its
            /// position among the sub-cursors, counted from 0; otherwise -1. E.g. columns Id, Qty
            /// and sub-cursor Notes: Qty gives 1, Notes gives 0.
            /// </summary>
            public int GetOrdinal(string name)
            {
                var col = _table.Columns[name];
                if (col != null)
                    return col.Ordinal;
                var subCursorCol = _subCursors.Select((c, i) => new {c, i}).Where(p => p.c.TableName == name).FirstOrDefault();
                return subCursorCol == null ? -1 : subCursorCol.i;
            }

            /// <summary>
            /// This must be called once per parent data reader #Read call.
            /// </summary>
            public IDataReader GetCurrentGroupReader()
            {
                // With a relation, the rows are the children of the row last passed to
                // NextParentRow, which must come first; a cursor without a relation reads every
                // row of its table.
                IEnumerable<DataRow> rows;
                if (_parentRelation == null)
                {
                    rows = _table.Rows.Cast<DataRow>();
                }
                else
                {
                    rows = _currentParentRow.GetChildRows(_parentRelation);
                }
                var baseReader = new RowSequenceReader(_table.Columns, rows, _subCursors);
                if (baseReader.SubCursors.Count() == 0)
                {
                    return baseReader;
                }
                else
                {
                    // The child factories are bound to this reader's own sub-cursor copies, which
                    // its Read updates, so a grandchild group follows this reader's current row.
                    var subCursors = baseReader.SubCursors.Select(c => new KeyValuePair<string, Func<object>>(c.TableName, c.GetCurrentGroupReader)).ToArray();
                    return new ExtendedDataReader(baseReader, subCursors);
                }
            }

            public void NextParentRow(DataRow parentRow)
            {
                _currentParentRow = parentRow;
            }

            public void Dispose()
            {
                if (_ownsRelation) // if there is a parent relation (i.e. this isn't a top-level cursor)
                {
                    // Removing it keeps repeated readers over the same data set from piling up
                    // relations.
                    _parentRelation.DataSet.Relations.Remove(_parentRelation);
                    _ownsRelation = false;
                }
                foreach (HierarchicalCursor sub in _subCursors)
                {
                    sub.Dispose();
                }
            }
        }

        /// <summary>
        /// Forward-only reader over one row sequence, using the columns of its table; it has one
        /// result set, and values can be read only while it is on a row.
        /// </summary>
        private class RowSequenceReader : DataRecordBase, IDataReader
        {
            private readonly DataColumnCollection _columns;
            private readonly IEnumerator<DataRow> _cursor;
            public readonly IEnumerable<HierarchicalCursor> SubCursors;
            /// <summary>
            /// Goes from Start to Valid on the first successful Read, to AtEnd when rows run out or
            /// NextResult is called, and to Closed on Close; only Valid allows GetValue.
            /// </summary>
            private State _state;

            public DataRow CurrentRow
            {
                get {return _cursor.Current;}
            }

            public RowSequenceReader(DataColumnCollection columns, IEnumerable<DataRow> rows, IEnumerable<HierarchicalCursor> subCursors)
            {
                _state = State.Start;
                _columns = columns;
                _cursor = rows.GetEnumerator();

                // each reader works on its own copies of the sub cursors
                SubCursors = subCursors.Select(c => new HierarchicalCursor(c)).ToArray();
            }

            void AssertValidRow()
            {
                if (_state != State.Valid)
                    throw new InvalidOperationException("Not on a valid row.");
            }

            public override string GetName(int i)
            {
                AssertValidColumnIndex(i);
                return _columns[i].ColumnName;
            }

            public override string GetDataTypeName(int i)
            {
                AssertValidColumnIndex(i);
                return _columns[i].DataType.Name;
            }

            public override Type GetFieldType(int i)
            {
                AssertValidColumnIndex(i);
                return _columns[i].DataType;
            }

            public override object GetValue(int i)
            {
                AssertValidColumnIndex(i);
                AssertValidRow();
                if (_cursor.Current == null)
                    throw new Exception("Null DataRow!");
                return _cursor.Current[i];
            }

            /// <summary>
            /// DataColumnCollection.IndexOf returns -1 for an unknown name rather than throwing.
            /// </summary>
            public override int GetOrdinal(string name)
            {
                return _columns.IndexOf(name);
            }

            public override int FieldCount
            {
                get { return _columns.Count; }
            }

            public void Dispose()
            {
                Close();
            }

            enum State
            {
                Start,
                Valid,
                AtEnd,
                Closed
            }

            public void Close()
            {
                _state = State.Closed;
                _cursor.Dispose();
            }

            public DataTable GetSchemaTable()
            {
                throw new NotSupportedException();
            }

            public bool NextResult()
            {
                // With a single result set, this ends the current one, so later Read calls return
                // false.
                _state = State.AtEnd;
                return false;
            }

            public bool Read()
            {
                if (_state == State.Closed)
                {
                    throw new InvalidOperationException("Reader is closed.");
                }
                // AtEnd sticks: once rows run out, the enumerator isn't moved again.
                if (_state == State.AtEnd)
                    return false;
                if (!_cursor.MoveNext())
                {
                    _state = State.AtEnd;
                    return false;
                }
                _state = State.Valid;
                // Each new row becomes the parent of every sub-cursor copy, so their next
                // GetCurrentGroupReader yields that row's children.
                foreach (HierarchicalCursor sub in SubCursors)
                {
                    sub.NextParentRow(_cursor.Current);
                }
                return true;
            }

            public int Depth
            {
                get { return 0; }
            }

            public bool IsClosed
            {
                get { return _state == State.Closed; }
            }

            public int RecordsAffected
            {
                get { return 0; }
            }
        }

        /// <summary>
        /// A plain DataTableReader when there are no sub-queries, otherwise the composed reader
        /// over the top table.
        /// </summary>
        private readonly IDataReader _implementation;
        /// <summary>
        /// Top-level cursors keyed by table name; duplicate sub-query names make ToDictionary throw
        /// in the constructor.
        /// </summary>
        private readonly Dictionary<string, HierarchicalCursor> _cursors;
        private readonly DataTable _topTable;
        
        public HierarchicalDataReader(DataSet dataSet, DataServiceContracts.HierarchicalQueryDescriptor topQueryDescriptor)
        {
            _topTable = dataSet.Tables[topQueryDescriptor.Name];
            if (_topTable == null)
            {
                throw new ArgumentOutOfRangeException("topQueryDescriptor");
            }
            var relationBaseName = "HDR_" + topQueryDescriptor.Name + "_";

            _cursors = topQueryDescriptor.SubQueries
                .Select(q => new HierarchicalCursor(relationBaseName, _topTable, dataSet, q))
                .ToDictionary(x => x.TableName, x => x);

            if (_cursors.Any())
            {
                // baseReader's Read updates its own cursor copies, but the child factories below
                // use the originals in _cursors, and onNewRow points those at baseReader's current
                // row.
                var baseReader = new RowSequenceReader(_topTable.Columns, _topTable.Rows.Cast<DataRow>(), _cursors.Values);
                var childReaders = _cursors.Values.Select(c => new KeyValuePair<string, Func<object>>(c.TableName, c.GetCurrentGroupReader)).ToArray();
                _implementation = new ExtendedDataReader(baseReader, childReaders, 
                    onNewRow: () =>
                        {
                            foreach (var cursor in _cursors.Values)
                                cursor.NextParentRow(baseReader.CurrentRow);
                        });
            }
            else
            {
                // Without sub-queries no cursors or relations exist, so the table's own reader
                // serves directly.
                _implementation = _topTable.CreateDataReader();
            }
        }

        /// <summary>
        /// Resolves a path of names to an ordinal. One name is looked up on the top level;
        /// otherwise the first picks a top-level sub-query, each middle name a nested sub-query,
        /// and the last is resolved by that cursor's GetOrdinal. E.g. Lines, Notes, Text gives the
        /// ordinal of Text in the Notes table below Lines.
        /// </summary>
        public int GetOrdinal(IEnumerable<string> columnNameChain)
        {
            var e = columnNameChain.GetEnumerator();
            if (!e.MoveNext())
            {
                throw new ArgumentException("Sequence must not be empty.", "columnNameChain");
            }
            var columnName = e.Current;
            if (columnName == null)
            {
                throw new ArgumentOutOfRangeException("columnNameChain", "Null column name in chain.");
            }
            if (!e.MoveNext())
            {
                return GetOrdinal(columnName);
            }
            var objectName = columnName;
            HierarchicalCursor cursor;
            // An unknown name leaves cursor null, which the loop reports as
            // ArgumentOutOfRangeException.
            _cursors.TryGetValue(objectName, out cursor);
            columnName = e.Current;
            while (true)
            {
                if (cursor == null)
                {
                    throw new ArgumentOutOfRangeException("columnNameChain", "Non-terminal column name in chain does not reference a sub-query: " + columnName);
                }
                if (columnName == null)
                {
                    throw new ArgumentOutOfRangeException("columnNameChain", "Null column name in chain.");
                }
                if (!e.MoveNext())
                {
                    return cursor.GetOrdinal(columnName);
                }
                objectName = columnName;
                cursor = cursor.GetSubCursor(objectName);
                columnName = e.Current;
            }
        }

        /// <summary>
        /// Disposes the composed reader, then removes every relation the cursor tree added to the
        /// data set.
        /// </summary>
        public void Dispose()
        {
            _implementation.Dispose();
            foreach (var cursor in _cursors.Values)
            {
                cursor.Dispose();
            }
        }

        /// <summary>
        /// Closing keeps the relations in the data set until Dispose.
        /// </summary>
        public void Close()
        {
            _implementation.Close();
        }

        public DataTable GetSchemaTable()
        {
            return _implementation.GetSchemaTable();
        }

        public bool NextResult()
        {
            return _implementation.NextResult();
        }

        public bool Read()
        {
            return _implementation.Read();
        }

        public int Depth
        {
            get { return _implementation.Depth; }
        }

        public bool IsClosed
        {
            get { return _implementation.IsClosed; }
        }

        public int RecordsAffected
        {
            get { return _implementation.RecordsAffected; }
        }

        public override string GetName(int i)
        {
            return _implementation.GetName(i);
        }

        public override string GetDataTypeName(int i)
        {
            return _implementation.GetDataTypeName(i);
        }

        public override Type GetFieldType(int i)
        {
            return _implementation.GetFieldType(i);
        }

        public override object GetValue(int i)
        {
            // Avoid an exception when a missing field yields the ordinal -1
            if (i == -1)
                return null;
            return _implementation.GetValue(i);
        }

        /// <summary>
        /// Any exception from the lookup becomes -1, which GetValue turns into null instead of
        /// failing.
        /// </summary>
        public override int GetOrdinal(string name)
        {
            try
            {
                return _implementation.GetOrdinal(name);
            }
            catch (Exception)
            {
                return -1;
            }
        }

        public override int FieldCount
        {
            get { return _implementation.FieldCount; }
        }
    }
}
