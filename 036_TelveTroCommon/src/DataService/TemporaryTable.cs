/*
 * Abstract base for a named database table with a read-only snapshot of its characteristics.
 * Derived types supply Delete, Insert and Replace, and put cleanup in Dispose(bool). Dispose and
 * the finalizer both route through Dispose(bool).
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace TelveTro.Common.DataService
{
    public abstract class TemporaryTable : PhysicalTableReference, IDisposable
    {
        protected TemporaryTable(string dbTableName, IEnumerable<TableCharacteristic> characteristics)
            : base(dbTableName)
        {
            // Runs after the base constructor, so a null or empty name is rejected only once the
            // base has already received it.
            if (string.IsNullOrEmpty(dbTableName))
            {
                throw new ArgumentNullException("dbTableName");
            }
            if (characteristics == null)
            {
                throw new ArgumentNullException("characteristics");
            }
            // Copies the sequence, so later changes to the caller's collection do not alter
            // Characteristics.
            Characteristics = new ReadOnlyCollection<TableCharacteristic>(new List<TableCharacteristic>(characteristics));
        }

        public IEnumerable<TableCharacteristic> Characteristics { get; private set; }
        public abstract void Delete(Expression which);
        public abstract void Insert(Expression what, IEnumerable<OrderingListElement> order);
        public abstract void Replace(Expression what, IEnumerable<OrderingListElement> order);

        /// <summary>
        /// Calls Dispose(false) so cleanup still runs if Dispose() was never called.
        /// </summary>
        ~TemporaryTable()
        {
            Dispose(false);
        }

        /// <summary>
        /// The params overloads let callers list ordering elements inline; omitting them passes an
        /// empty array.
        /// </summary>
        public void Insert(Expression what, params OrderingListElement[] order)
        {
            Insert(what, (IEnumerable<OrderingListElement>)order);
        }

        public void Replace(Expression what, params OrderingListElement[] order)
        {
            Replace(what, (IEnumerable<OrderingListElement>)order);
        }

        public void Dispose()
        {
            Dispose(true);
            // After explicit disposal, the finalizer is suppressed so Dispose(bool) does not run a
            // second time.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
