/*
 * Presents a collection of a derived type as a collection of its base type, both generic and
 * non-generic, by forwarding every call to the wrapped ICollection<DERIVED_CLASS>. Reads pass
 * items out unchanged, because each derived item already is a base item. Calls that take an item
 * in convert it with as, so changes made through the wrapper land in the wrapped collection.
 * Enumeration goes through a nested enumerator that forwards to the wrapped collection's own
 * enumerator.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace TelveTro.Common
{
    public class CollectionAsBaseType<DERIVED_CLASS, BASE_CLASS>
            : ICollection<BASE_CLASS>, ICollection
            where DERIVED_CLASS : class, BASE_CLASS
            where BASE_CLASS : class
    {
        private ICollection<DERIVED_CLASS> _collection;

        public CollectionAsBaseType(ICollection<DERIVED_CLASS> collection)
        {
            _collection = collection;
        }

        /// <summary>
        /// An item that is not a DERIVED_CLASS becomes null through as. Add then passes null on,
        /// Contains looks for null, and Remove tries to remove null.
        /// </summary>
        public void Add(BASE_CLASS item)
        {
            _collection.Add(item as DERIVED_CLASS);
        }

        public void Clear()
        {
            _collection.Clear();
        }

        public bool Contains(BASE_CLASS item)
        {
            return _collection.Contains(item as DERIVED_CLASS);
        }

        /// <summary>
        /// Copies through a temporary derived array, which Array.Copy then places into the base
        /// array. The target must have room for Count items starting at arrayIndex.
        /// </summary>
        public void CopyTo(BASE_CLASS[] array, int arrayIndex)
        {
            var derivedArray = new DERIVED_CLASS[_collection.Count];
            _collection.CopyTo(derivedArray, 0);
            Array.Copy(derivedArray, 0, array, arrayIndex, derivedArray.Length);
        }

        public int Count
        {
            get
            {
                return _collection.Count;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return _collection.IsReadOnly;
            }
        }

        public bool Remove(BASE_CLASS item)
        {
            return _collection.Remove(item as DERIVED_CLASS);
        }

        public IEnumerator<BASE_CLASS> GetEnumerator()
        {
            return new CollectionAsBaseTypeEnumerator(_collection);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new CollectionAsBaseTypeEnumerator(_collection);
        }

        /// <summary>
        /// If the wrapped collection does not implement non-generic ICollection, nothing is copied
        /// and no error is raised. In the same case IsSynchronized reports false and SyncRoot
        /// returns null.
        /// </summary>
        public void CopyTo(Array array, int index)
        {
            var coll = _collection as ICollection;

            if (coll != null)
            {
                coll.CopyTo(array, index);
            }
        }

        public bool IsSynchronized
        {
            get
            {
                var coll = _collection as ICollection;
                return (coll != null) && (coll.IsSynchronized);
            }
        }

        public object SyncRoot
        {
            get
            {
                var coll = _collection as ICollection;

                if (coll == null)
                {
                    return null;
                }
                return coll.SyncRoot;
            }
        }

        /// <summary>
        /// Disposing only sets _disposed. The wrapped enumerator is not disposed, and Current,
        /// MoveNext and Reset do not check the flag.
        /// </summary>
        private class CollectionAsBaseTypeEnumerator : IEnumerator<BASE_CLASS>
        {
            public CollectionAsBaseTypeEnumerator(IEnumerable<DERIVED_CLASS> enumerableparent)
            {
                _enumeratorParent = enumerableparent.GetEnumerator();
            }

            public BASE_CLASS Current
            {
                get
                {
                    return _enumeratorParent.Current;
                }
            }

            public bool MoveNext()
            {
                return _enumeratorParent.MoveNext();
            }

            public void Reset()
            {
                _enumeratorParent.Reset();
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            ~CollectionAsBaseTypeEnumerator()
            {
                Dispose(false);
            }

            protected virtual void Dispose(bool disposing)
            {
                if (!_disposed)
                {
                    _disposed = true;
                }
            }

            /// <summary>
            /// These non-generic members behave exactly like the generic ones above.
            /// </summary>
            object IEnumerator.Current
            {
                get
                {
                    return _enumeratorParent.Current;
                }
            }

            bool IEnumerator.MoveNext()
            {
                return _enumeratorParent.MoveNext();
            }

            void IEnumerator.Reset()
            {
                _enumeratorParent.Reset();
            }

            private bool _disposed;
            private IEnumerator<DERIVED_CLASS> _enumeratorParent;
        }
    }
}
