/*
 * Base for the row-wrapping objects. It holds the wrapped DataRow, gives subclasses a string
 * setter that normalises blanks and can truncate, and provides a dispose pattern that drops the
 * row reference.
 */
using System;
using System.Data;

namespace TelveTro.Practice.Integration.Digita
{
    public abstract class BOBase : IDisposable
    {
        private bool isDisposed = false;

        public DataRow DataSource { get; protected set; }

        /// <summary>
        /// Blank or whitespace input becomes an empty string. If the column rejects the value with
        /// ArgumentException, as a DataColumn does for a string longer than MaxLength, the value is
        /// cut to MaxLength when truncate is true. Otherwise the exception is swallowed and the
        /// column keeps its previous value. Example: with MaxLength 10 and truncate true, a
        /// 14-character value stores its first 10 characters.
        /// </summary>
        protected void SetStringValue(string columnName, string value, bool truncate)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    DataSource[columnName] = string.Empty;
                }
                else
                {
                    DataSource[columnName] = value;
                }
            }
            catch (ArgumentException)
            {
                var column = DataSource.Table.Columns[columnName];
                if (value.Length > column.MaxLength && truncate)
                {
                    DataSource[columnName] = value.Substring(0, column.MaxLength);
                }
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                // Only an explicit Dispose clears DataSource; the finalizer path just sets the
                // flag.
                if (disposing)
                {
                    this.DataSource = null;
                }

                isDisposed = true;
            }
        }

        ~BOBase()
        {
            Dispose(false);
        }

        #endregion
    }
}
