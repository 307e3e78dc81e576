/*
 * Non-generic, unsynchronized collection of FieldFormula items backed by an ArrayList, with a
 * hand-written enumerator that walks it by index.
 */
using System;
using System.Collections;

namespace TelveTro.Common.DataAccess.SqlServer
{
    public class FieldFormulasCollection : ICollection, IEnumerable
    {
        private readonly ArrayList _fieldFormulas;

        public FieldFormulasCollection()
        {
            this._fieldFormulas = new ArrayList();
        }

        /// <summary>
        /// Returns null for an entry that is not a FieldFormula; an out-of-range index throws from
        /// the ArrayList.
        /// </summary>
        public FieldFormula this[int index]
        {
            get
            {
                return this._fieldFormulas[index] as FieldFormula;
            }
        }

        public bool IsSynchronized
        {
            get
            {
                return false;
            }
        }

        public int Count
        {
            get
            {
                return this._fieldFormulas.Count;
            }
        }

        public object SyncRoot
        {
            get
            {
                // The collection itself serves as the lock object, and nothing in this class takes
                // the lock.
                return this;
            }
        }

        public void CopyTo(Array array, int index)
        {
            this._fieldFormulas.CopyTo(array, index);
        }

        public IEnumerator GetEnumerator()
        {
            return new FieldFormulasCollection.Enumerator(this);
        }

        public void Add(FieldFormula fieldFormula)
        {
            this._fieldFormulas.Add(fieldFormula);
        }

        public void Clear()
        {
            this._fieldFormulas.Clear();
        }

        public void Remove(FieldFormula fieldFormula)
        {
            this._fieldFormulas.Remove(fieldFormula);
        }

        /// <summary>
        /// Removes by value, so with duplicates the first equal entry is removed, which may sit at
        /// a lower index than the one given.
        /// </summary>
        public void RemoveAt(int index)
        {
            this.Remove(this[index]);
        }

        /// <summary>
        /// Reads through the collection's indexer on each step, so changes made during enumeration
        /// show up instead of being detected; there is no version check.
        /// </summary>
        public class Enumerator : IEnumerator
        {
            private readonly FieldFormulasCollection _fieldFormulas;
            private int _position = -1;

            public Enumerator(FieldFormulasCollection fieldFormulas)
            {
                this._fieldFormulas = fieldFormulas;
            }

            public FieldFormula Current
            {
                get
                {
                    // Before the first MoveNext the position is -1, so reading Current throws from
                    // the ArrayList.
                    return this._fieldFormulas[this._position];
                }
            }

            object IEnumerator.Current
            {
                get
                {
                    return this._fieldFormulas[this._position];
                }
            }

            public void Reset()
            {
                this._position = -1;
            }

            public bool MoveNext()
            {
                // Advances only while another item exists. For an empty collection -1 >= -1 holds,
                // so it returns false at once.
                if (this._position >= this._fieldFormulas.Count - 1)
                    return false;
                ++this._position;
                return true;
            }
        }
    }
}
