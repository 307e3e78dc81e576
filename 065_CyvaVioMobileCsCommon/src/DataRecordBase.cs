/*
 * Implements the typed IDataRecord accessors on top of a few abstract members, so a subclass only
 * supplies names, field types, ordinals, the field count and GetValue. Every typed getter,
 * GetValues, IsDBNull and both indexers fetch through GetValue, so its result decides what each
 * returns. The typed getters cast the stored object directly with no conversion, and GetBytes and
 * GetChars share one copy routine that reads the field as a byte array.
 */
namespace CyvaVio.MobileCs.Common {
    using System;
    using System.Data;

    public abstract class DataRecordBase : IDataRecord {
        public int GetValues(object[] values) {
            if (values == null) {
                throw new ArgumentNullException("values");
            }

            // Copies only as many fields as both the array and the record hold: a 3-slot array on
            // a 5-field record gets fields 0 to 2 and the method returns 3, while extra slots in a
            // larger array are left untouched.
            int count = values.Length < FieldCount ? values.Length : FieldCount;
            for (int i = 0; i < count; i++) {
                values[i] = GetValue(i);
            }
            return count;
        }

        public bool GetBoolean(int i) {
            // An unboxing cast needs the exact stored type, so a field holding a boxed int makes
            // this and the other value-type getters throw InvalidCastException unless the
            // requested type matches.
            return (bool) GetValue(i);
        }

        public byte GetByte(int i) {
            return (byte) GetValue(i);
        }

        public char GetChar(int i) {
            return (char) GetValue(i);
        }
        
        private long GetArrayItems<T>(int i, long fieldOffset, T[] buffer, int bufferOffset, int length) {
            // Arguments are checked before the field is read, so bad offsets or lengths throw
            // without calling GetValue.
            if (fieldOffset < 0) {
                throw new ArgumentOutOfRangeException("fieldOffset");
            }
            if (length < 0) {
                throw new ArgumentOutOfRangeException("length");
            }
            if (bufferOffset < 0 || buffer != null && bufferOffset > buffer.Length) {
                // The offset must lie within the buffer; offset 2 with length 2 is accepted
                // when the buffer is larger.
                throw new ArgumentOutOfRangeException("bufferOffset");
            }
            byte[] bytes = (byte[]) GetValue(i);
            // A null buffer asks for the field's full length, which lets a caller size a buffer
            // before copying.
            if (buffer == null) {
                return bytes.Length;
            }
            // The count is the smaller of the bytes left after fieldOffset and length: 10 bytes,
            // offset 4, length 8 copies 6. An offset past the end copies nothing and returns
            // zero.
            long dataLength = Math.Max(0L, Math.Min(bytes.Length - fieldOffset, length));
            if (dataLength > 0) {
                // Array.Copy still throws if bufferOffset plus the copied count runs past the end
                // of the buffer.
                Array.Copy(bytes, fieldOffset, buffer, bufferOffset, dataLength);
            }
            return dataLength;
        }
        public virtual long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferOffset, int length) {
            return GetArrayItems(i, fieldOffset, buffer, bufferOffset, length);
        }

        public virtual long GetChars(int i, long fieldOffset, char[] buffer, int bufferOffset, int length) {
            return GetArrayItems(i, fieldOffset, buffer, bufferOffset, length);
        }

        public Guid GetGuid(int i) {
            return (Guid) GetValue(i);
        }

        public short GetInt16(int i) {
            return (short) GetValue(i);
        }

        public int GetInt32(int i) {
            return (int) GetValue(i);
        }

        public long GetInt64(int i) {
            return (long) GetValue(i);
        }

        public float GetFloat(int i) {
            return (float) GetValue(i);
        }

        public double GetDouble(int i) {
            return (double) GetValue(i);
        }

        public string GetString(int i) {
            return (string) GetValue(i);
        }

        public decimal GetDecimal(int i) {
            return (decimal) GetValue(i);
        }

        public DateTime GetDateTime(int i) {
            return (DateTime) GetValue(i);
        }

        public IDataReader GetData(int i) {
            return (IDataReader) GetValue(i);
        }

        public bool IsDBNull(int i) {
            // Compares by reference to the DBNull singleton, so a field whose value is plain null
            // is not reported as DBNull.
            return GetValue(i) == DBNull.Value;
        }

        public abstract string GetName(int i);

        public abstract string GetDataTypeName(int i);

        public abstract Type GetFieldType(int i);

        public abstract object GetValue(int i);

        /// <summary>
        /// Both indexers are explicit interface members, reachable only through an IDataRecord
        /// reference.
        /// </summary>
        object IDataRecord.this[int i] {
            get { return GetValue(i); }
        }

        object IDataRecord.this[string name] {
            // Reads by name through GetOrdinal, so the lookup rules and the result for an unknown
            // name come from the subclass.
            get { return GetValue(GetOrdinal(name)); }
        }

        public abstract int GetOrdinal(string name);

        protected void AssertValidColumnIndex(int i) {
        }

        public abstract int FieldCount { get; }
    }
}
