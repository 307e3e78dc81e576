// Stand-in for the missing StringInterningDataReader, written from SqlDataAccessProvider's use: a reader that hands
// on another reader's rows, giving back one shared instance for equal strings (fewer copies in string-heavy tables).
using System;
using System.Collections.Generic;
using System.Data;

namespace TelveTro.Common.DataAccess.SqlServer
{
    internal sealed class StringInterningDataReader : IDataReader
    {
        private readonly IDataReader _reader;
        /// <summary>
        /// Maps each string seen to the first instance read. The comparison is ordinal, so strings
        /// that differ only in case stay separate. Nothing clears it, so it grows with the distinct
        /// strings read over the reader's life.
        /// </summary>
        private readonly Dictionary<string, string> _pool = new Dictionary<string, string>(StringComparer.Ordinal);

        public StringInterningDataReader(IDataReader reader)
        {
            _reader = reader ?? throw new ArgumentNullException(nameof(reader));
        }

        /// <summary>
        /// Non-string values, DBNull included, pass through unchanged. The first occurrence of a
        /// text becomes the shared instance. Example: two rows holding "Open" return one object for
        /// both.
        /// </summary>
        private object Intern(object value)
        {
            var text = value as string;
            if (text == null)
                return value;
            if (_pool.TryGetValue(text, out var shared))
                return shared;
            _pool.Add(text, text);
            return text;
        }

        public object this[int i] => GetValue(i);
        /// <summary>
        /// The by-name indexer interns as well; the by-ordinal one goes through GetValue.
        /// </summary>
        public object this[string name] => Intern(_reader[name]);
        public int Depth => _reader.Depth;
        public bool IsClosed => _reader.IsClosed;
        public int RecordsAffected => _reader.RecordsAffected;
        public int FieldCount => _reader.FieldCount;
        public void Close() => _reader.Close();
        public void Dispose() => _reader.Dispose();
        public DataTable GetSchemaTable() => _reader.GetSchemaTable();
        public bool NextResult() => _reader.NextResult();
        /// <summary>
        /// The pool is kept across rows and result sets, so an equal string in a later row reuses
        /// an earlier instance.
        /// </summary>
        public bool Read() => _reader.Read();
        /// <summary>
        /// The typed getters other than GetString, and the chunked GetBytes and GetChars, pass
        /// values through without pooling.
        /// </summary>
        public bool GetBoolean(int i) => _reader.GetBoolean(i);
        public byte GetByte(int i) => _reader.GetByte(i);
        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length) => _reader.GetBytes(i, fieldOffset, buffer, bufferoffset, length);
        public char GetChar(int i) => _reader.GetChar(i);
        public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length) => _reader.GetChars(i, fieldoffset, buffer, bufferoffset, length);
        public IDataReader GetData(int i) => _reader.GetData(i);
        public string GetDataTypeName(int i) => _reader.GetDataTypeName(i);
        public DateTime GetDateTime(int i) => _reader.GetDateTime(i);
        public decimal GetDecimal(int i) => _reader.GetDecimal(i);
        public double GetDouble(int i) => _reader.GetDouble(i);
        public Type GetFieldType(int i) => _reader.GetFieldType(i);
        public float GetFloat(int i) => _reader.GetFloat(i);
        public Guid GetGuid(int i) => _reader.GetGuid(i);
        public short GetInt16(int i) => _reader.GetInt16(i);
        public int GetInt32(int i) => _reader.GetInt32(i);
        public long GetInt64(int i) => _reader.GetInt64(i);
        public string GetName(int i) => _reader.GetName(i);
        public int GetOrdinal(string name) => _reader.GetOrdinal(name);
        /// <summary>
        /// The cast holds for any string, since Intern returns either that string or an equal
        /// pooled one.
        /// </summary>
        public string GetString(int i) => (string) Intern(_reader.GetString(i));
        public object GetValue(int i) => Intern(_reader.GetValue(i));
        public bool IsDBNull(int i) => _reader.IsDBNull(i);

        /// <summary>
        /// The inner reader filled only the first count entries, so only those are interned.
        /// </summary>
        public int GetValues(object[] values)
        {
            int count = _reader.GetValues(values);
            for (int i = 0; i < count; i++)
                values[i] = Intern(values[i]);
            return count;
        }
    }
}
