/*
 * Presents a sequence of a derived reference type as a sequence of one of its base types without
 * copying it. Each GetEnumerator call opens a fresh enumerator on the wrapped sequence, and a
 * private adapter forwards MoveNext, Reset and Current to it. Enumeration stays deferred, so
 * changes to the wrapped source show up in later enumerations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace TelveTro.Common
{
    /// <summary>
    /// Provides a clean way to convert an enumerable of a derived class into an enumerable of a base class.
    /// Useful, for instance, to convert an enumerable of MailItem into an enumerable of RecordBase.
    /// </summary>
    public class EnumerableAsBaseType<DERIVED_CLASS, BASE_CLASS>
         : IEnumerable<BASE_CLASS>
        where DERIVED_CLASS : class, BASE_CLASS
        where BASE_CLASS : class
    {
        /// <summary>
        /// Held as given, not copied. A null here only fails once enumeration starts, when the
        /// adapter calls GetEnumerator on it.
        /// </summary>
        private IEnumerable<DERIVED_CLASS> _enumerable;

        public EnumerableAsBaseType(IEnumerable<DERIVED_CLASS> enumerable)
        {
            _enumerable = enumerable;
        }

        #region IEnumerable<BASE_CLASS> Members

        public IEnumerator<BASE_CLASS> GetEnumerator()
        {
            // Each call builds a new adapter, so nested or repeated loops over the same wrapper
            // advance independently.
            return new EnumerableAsBaseTypeEnumerator(_enumerable);
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new EnumerableAsBaseTypeEnumerator(_enumerable);
        }

        #endregion

        private class EnumerableAsBaseTypeEnumerator : IEnumerator<BASE_CLASS>
        {
            private bool _disposed;
            private IEnumerator<DERIVED_CLASS> _enumeratorParent;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="enumerableparent">The enumerable of the parent type. The enumerator is taken from this one.</param>
            public EnumerableAsBaseTypeEnumerator(IEnumerable<DERIVED_CLASS> enumerableparent)
            {
                _enumeratorParent = enumerableparent.GetEnumerator();
            }

            #region IEnumerator<BASE_CLASS> Members

            public BASE_CLASS Current
            {
                // The as cast cannot fail because DERIVED_CLASS is constrained to derive from
                // BASE_CLASS; a null element comes through as null.
                get { return _enumeratorParent.Current as BASE_CLASS; }
            }

            #endregion

            #region IEnumerator Members

            public bool MoveNext()
            {
                return _enumeratorParent.MoveNext();
            }

            public void Reset()
            {
                // Reset works only as far as the wrapped enumerator supports it, and any exception
                // it throws passes through.
                _enumeratorParent.Reset();
            }

            #endregion

            #region IDisposable Support

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            ~EnumerableAsBaseTypeEnumerator()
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

            #endregion

            object IEnumerator.Current
            {
                get { return _enumeratorParent.Current; }
            }

            /// <summary>
            /// These explicit non-generic members repeat the public ones, so callers using either
            /// interface drive the same wrapped enumerator.
            /// </summary>
            bool IEnumerator.MoveNext()
            {
                return _enumeratorParent.MoveNext();
            }

            void IEnumerator.Reset()
            {
                _enumeratorParent.Reset();
            }
        }
    }

}
