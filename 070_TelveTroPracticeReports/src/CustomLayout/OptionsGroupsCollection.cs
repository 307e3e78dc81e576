/*
 * Keeps OptionsGroup items in insertion order in an untyped ArrayList, behind a typed indexer and
 * a typed public enumerator so foreach yields OptionsGroup directly. The collection is not
 * synchronized and holds no other state. The enumerator walks positions live through the indexer
 * and Count, so adding or removing during a foreach shifts or skips items without an error.
 */
using System.Collections;

namespace TelveTro.Practice.Reports.CustomLayout
{
    #region OptionsGroupsCollection

    public class OptionsGroupsCollection : ICollection
    {
        #region Private Members

        /// <summary>
        /// Filled only through Add, so the indexer's "as" cast returns the group, or null if null
        /// was added.
        /// </summary>
        private readonly ArrayList _optionsGroups = new ArrayList();

        #endregion Private Members

        #region Properties

        public OptionsGroup this[int index]
        {
            // An index outside 0..Count-1 throws from the ArrayList indexer.
            get { return _optionsGroups[index] as OptionsGroup; }
        }

        #endregion Properties

        #region ICollection Members

        public bool IsSynchronized
        {
            get { return false; }
        }

        public int Count
        {
            get { return _optionsGroups.Count; }
        }

        public object SyncRoot
        {
            get { return this; }
        }

        public void CopyTo(System.Array array, int index)
        {
            _optionsGroups.CopyTo(array, index);
        }

        #endregion ICollection Members

        #region IEnumerable Members

        /// <summary>
        /// The concrete return type lets foreach use the typed Current instead of object.
        /// </summary>
        public Enumerator GetEnumerator()
        {
            return new Enumerator(this);
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        #endregion IEnumerable Members

        #region OptionsGroupsCollection Methods

        public void Add(OptionsGroup optionsGroup)
        {
            _optionsGroups.Add(optionsGroup);
        }

        public void Clear()
        {
            _optionsGroups.Clear();
        }

        public void Remove(OptionsGroup optionsGroup)
        {
            // Removes the first matching entry only, and does nothing if the group is absent.
            _optionsGroups.Remove(optionsGroup);
        }

        public void RemoveAt(int index)
        {
            _optionsGroups.RemoveAt(index);
        }

        #endregion OptionsGroupsCollection Methods

        #region Enumerator

        public class Enumerator : IEnumerator
        {
            private readonly OptionsGroupsCollection _optionsGroups;
            /// <summary>
            /// Starts before the first item. Current is valid only after MoveNext has returned
            /// true.
            /// </summary>
            private int _position = -1;

            public Enumerator(OptionsGroupsCollection optionsGroups)
            {
                _optionsGroups = optionsGroups;
            }

            public OptionsGroup Current
            {
                get { return _optionsGroups[_position]; }
            }

            #region IEnumerator Members

            object IEnumerator.Current
            {
                get { return _optionsGroups[_position]; }
            }

            public void Reset()
            {
                _position = -1;
            }

            public bool MoveNext()
            {
                // Rechecked on each call against the current Count. An empty collection returns
                // false at once.
                if (_position < _optionsGroups.Count - 1)
                {
                    _position++;
                    return true;
                }
                return false;
            }

            #endregion IEnumerator Members
        }

        #endregion Enumerator
    }

    #endregion OptionsGroupsCollection
}
