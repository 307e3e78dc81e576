/*
 * Wraps an IDataReader and adds computed columns, each a name paired with a parameterless
 * function, exposing base and computed columns together as one record sorted by name. Base columns
 * become closures that read the wrapped reader's current row on demand, and computed values are
 * likewise produced only when GetValue is called. Read advances the wrapped reader and then runs
 * an optional callback, and the open or closed state comes from the wrapped reader.
 */
namespace CyvaVio.MobileCs.Common {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    internal class ExtendedDataReader : DataRecordBase, IDataReader {
        public ExtendedDataReader(IDataReader baseReader, IEnumerable<KeyValuePair<string, Func<object>>> extensionFunctions) : this(baseReader, extensionFunctions, null) {
        }

        public ExtendedDataReader(IDataReader baseReader, IEnumerable<KeyValuePair<string, Func<object>>> extensionFunctions, Action onNewRow) {
            _baseReader = baseReader;
            _onNewRow = onNewRow;
            // Union keeps base columns ahead of extensions and OrderBy is stable, so when a name
            // appears in both, the base column sorts first and is the one GetOrdinal finds;
            // ordinals therefore differ from the wrapped reader's.
            var typedColumns = Enumerable.Range(0, baseReader.FieldCount).Select(i => new { Column = new KeyValuePair<string, Func<object>>(baseReader.GetName(i), MakeRetriever(baseReader, i)), Type = baseReader.GetFieldType(i) }).Union(extensionFunctions.Select(f => new { Column = f, Type = f.Value.Method.ReturnType })).OrderBy(c => c.Column.Key).ToArray();
            _columns = typedColumns.Select(c => c.Column).ToArray();
            // Types are carried with their columns so each index lines up with
            // _columns; an extension's type is its delegate's declared return type.
            _columnDataTypes = typedColumns.Select(c => c.Type).ToArray();
            _disposed = false;
        }

        private readonly IDataReader _baseReader;
        private readonly Action _onNewRow;
        private readonly KeyValuePair<string, Func<object>>[] _columns;
        private readonly Type[] _columnDataTypes;
        private bool _disposed;

        private static Func<object> MakeRetriever(IDataRecord reader, int i) {
            // Captures the reader and index rather than a value, so each call returns the field
            // from whatever row the reader is on at that moment.
            return () => reader.GetValue(i);
        }

        private void AssertIsOpen() {
            if (IsClosed) {
                throw new InvalidOperationException("Reader is closed.");
            }
        }

        public override String GetName(int i) {
            AssertIsOpen();
            AssertValidColumnIndex(i);
            return _columns[i].Key;
        }

        public override string GetDataTypeName(int i) {
            AssertIsOpen();
            AssertValidColumnIndex(i);
            return _columnDataTypes[i].Name;
        }

        public override Type GetFieldType(int i) {
            AssertIsOpen();
            AssertValidColumnIndex(i);
            return _columnDataTypes[i];
        }

        public override object GetValue(int i) {
            // An index past the end, or the -1 that GetOrdinal returns for an unknown name, yields
            // null instead of throwing, so reading an unknown name through the indexer gives null;
            // other negative indexes reach the array and throw.
            if (i >= FieldCount || i == -1) {
                return null;
            }
            AssertIsOpen();
            AssertValidColumnIndex(i);
            return _columns[i].Value();
        }

        public override int GetOrdinal(string name) {
            AssertIsOpen();
            int i = 0;
            // Linear scan using case-sensitive ordinal string equality; returns -1 rather than
            // throwing when no column matches.
            foreach (KeyValuePair<string, Func<object>> column in _columns) {
                if (column.Key == name) {
                    return i;
                }
                i++;
            }
            return -1;
        }

        public override int FieldCount {
            get {
                AssertIsOpen();
                return _columns.Length;
            }
        }

        public void Dispose() {
            Dispose(true);
        }

        private void Dispose(bool disposing) {
            if (_disposed) {
                return;
            }
            if (disposing) {
                // Besides _disposed there is no closed flag here; IsClosed reads the wrapped
                // reader, so every open check depends on that reader reporting closed after
                // disposal.
                _baseReader.Dispose();
            }
            _disposed = true;
        }

        public void Close() {
            Dispose(true);
        }

        public DataTable GetSchemaTable() {
            AssertIsOpen();
            // The open check comes first, so a closed reader throws InvalidOperationException
            // instead of NotSupportedException.
            throw new NotSupportedException();
        }

        public bool NextResult() {
            AssertIsOpen();
            return _baseReader.NextResult();
        }

        public bool Read() {
            AssertIsOpen();
            bool result = _baseReader.Read();
            // The callback runs after every Read, including the last one that returns false, so
            // per-row state can be refreshed before computed columns are read.
            if (_onNewRow != null)
                _onNewRow();
            return result;
        }

        public int Depth {
            get {
                AssertIsOpen();
                return _baseReader.Depth;
            }
        }

        public bool IsClosed {
            get { return _baseReader.IsClosed; }
        }

        public int RecordsAffected {
            get {
                AssertIsOpen();
                return _baseReader.RecordsAffected;
            }
        }
    }
}
