/*
 * Provides an abstract IDataRecord in which every typed getter goes through the subclass's
 * GetValue and casts the boxed result. A subclass therefore supplies only the field count, names,
 * type information, ordinal lookup and raw values. Byte and char reads share one generic helper
 * that treats the field as an array.
 */
using System;
using System.Data;

namespace TelveTro.Common.DataAccess.Server
{
    /// <summary>
    /// A helper base class for implementors of <see cref="System.Data.IDataRecord"/> one might implement
    /// to simulate the behavior of a value row.
    /// </summary>
    public abstract class DataRecordBase : IDataRecord
    {
        public int GetValues(object[] values)
        {
            if (values == null)
                throw new ArgumentNullException("values");

            // Copies as many fields as both the array and the record can hold. For example, a
            // 3-slot array on a 5-field record receives fields 0 to 2, and the method returns 3.
            int copyCount = values.Length < FieldCount ? values.Length : FieldCount;

            for (int i = 0; i < copyCount; ++i)
                values[i] = GetValue(i);

            return copyCount;
        }

        public abstract string GetName(int i);

        public abstract string GetDataTypeName(int i);

        public abstract Type GetFieldType(int i);

        public abstract object GetValue(int i);

        /// <summary>
        /// Each getter is an unboxing cast, so the stored value must be exactly that type. For
        /// example, a boxed int read through GetInt64 throws InvalidCastException.
        /// </summary>
        public bool GetBoolean(int i)
        {
            return (bool)GetValue(i);
        }

        public byte GetByte(int i)
        {
            return (byte)GetValue(i);
        }

        public char GetChar(int i)
        {
            return (char)GetValue(i);
        }

        /// <summary>
        /// With a null buffer, returns the whole array's length so a caller can size its buffer.
        /// Otherwise, copies up to length items starting at fieldOffset and returns how many it
        /// took.
        /// </summary>
        private long GetArrayItems<T>(int i, long fieldOffset, T[] buffer, int bufferOffset, int length)
        {
            if (fieldOffset < 0)
                throw new ArgumentOutOfRangeException("fieldOffset");

            if (length < 0)
                throw new ArgumentOutOfRangeException("length");

            // A nonzero bufferOffset must be below buffer.Length when a buffer is given. Array.Copy
            // still throws if the target range overruns.
            if (bufferOffset < 0 || (buffer != null && bufferOffset > 0 && bufferOffset >= buffer.Length))
                throw new ArgumentOutOfRangeException("bufferOffset");

            var array = (T[])GetValue(i);

            if (buffer == null)
                return array.Length;

            // For example, a 10-item array read from offset 4 with length 8 yields 6. If the
            // offset lies at or past the end, the count is not positive and nothing is copied.
            var copyCount = Math.Min(checked(array.Length - fieldOffset), length);

            if (copyCount > 0)
                Array.Copy(array, fieldOffset, buffer, bufferOffset, copyCount);

            return copyCount;
        }

        public virtual long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferOffset, int length)
        {
            return GetArrayItems(i, fieldOffset, buffer, bufferOffset, length);
        }

        public virtual long GetChars(int i, long fieldOffset, char[] buffer, int bufferOffset, int length)
        {
            return GetArrayItems(i, fieldOffset, buffer, bufferOffset, length);
        }

        public Guid GetGuid(int i)
        {
            return (Guid)GetValue(i);
        }

        public Int16 GetInt16(int i)
        {
            return (Int16)GetValue(i);
        }

        public Int32 GetInt32(int i)
        {
            return (Int32)GetValue(i);
        }

        public Int64 GetInt64(int i)
        {
            return (Int64)GetValue(i);
        }

        public float GetFloat(int i)
        {
            return (float)GetValue(i);
        }

        public double GetDouble(int i)
        {
            return (double)GetValue(i);
        }

        public String GetString(int i)
        {
            return (String)GetValue(i);
        }

        public Decimal GetDecimal(int i)
        {
            return (Decimal)GetValue(i);
        }

        public DateTime GetDateTime(int i)
        {
            return (DateTime)GetValue(i);
        }

        public IDataReader GetData(int i)
        {
            return (IDataReader)GetValue(i);
        }

        public bool IsDBNull(int i)
        {
            // Only DBNull.Value counts here, so a plain null from GetValue reports false.
            return GetValue(i) == DBNull.Value;
        }

        public abstract int FieldCount { get; }

        object IDataRecord.this[int i]
        {
            get { return GetValue(i); }
        }

        object IDataRecord.this[String name]
        {
            get
            {
                // The name is resolved to an ordinal first, so an unknown name fails in whatever
                // way the subclass's GetOrdinal does.
                return GetValue(GetOrdinal(name));
            }
        }

        public abstract int GetOrdinal(string name);
    }
}
