/*
 * Keeps PredefinedReportGroup items in insertion order in an untyped ArrayList, with a typed
 * indexer and a typed public enumerator. Clone builds a separate collection of new group objects
 * with the same three values, so editing a cloned group leaves the original untouched. The
 * collection is not synchronized. Its enumerator reads positions live, so changes during iteration
 * go undetected.
 */
using System.Collections;

namespace TelveTro.Practice.Reports.CustomLayout
{
    #region PredefinedReportGroupsCollection

    public class PredefinedReportGroupsCollection : ICollection
    {
        #region Private Members

        /// <summary>
        /// Only Add inserts items, so entries are PredefinedReportGroup instances or null.
        /// </summary>
        private readonly ArrayList _predefinedReportGroups = new ArrayList();

        #endregion Private Members

        #region Properties

        public PredefinedReportGroup this[int index]
        {
            get { return _predefinedReportGroups[index] as PredefinedReportGroup; }
        }

        #endregion Properties

        #region ICollection Members

        public bool IsSynchronized
        {
            get { return false; }
        }

        public int Count
        {
            get { return _predefinedReportGroups.Count; }
        }

        public object SyncRoot
        {
            get { return this; }
        }

        public void CopyTo(System.Array array, int index)
        {
            _predefinedReportGroups.CopyTo(array, index);
        }
        #endregion ICollection Members

        #region IEnumerable Members

        public Enumerator GetEnumerator()
        {
            return new Enumerator(this);
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// A deep copy in group order. Each copy gets GroupBy, GroupLevel and SortOn, and no group
        /// object is shared between the two collections.
        /// </summary>
        public PredefinedReportGroupsCollection Clone()
        {
            var result = new PredefinedReportGroupsCollection();

            // The foreach cast yields null for a null entry, and the property reads below would
            // then throw a NullReferenceException.
            foreach (PredefinedReportGroup predefinedReportGroup in _predefinedReportGroups)
            {
                var newPredefinedReportGroup = new PredefinedReportGroup();
                newPredefinedReportGroup.GroupBy = predefinedReportGroup.GroupBy;
                newPredefinedReportGroup.GroupLevel = predefinedReportGroup.GroupLevel;
                newPredefinedReportGroup.SortOn = predefinedReportGroup.SortOn;

                // Goes through Add, so the clone keeps the same order, for example levels 1, 2, 3
                // stay 1, 2, 3.
                result.Add(newPredefinedReportGroup);
            }

            return result;
        }

        #endregion IEnumerable Members

        #region PredefinedReportGroupsCollection Methods

        public void Add(PredefinedReportGroup predefinedReportGroup)
        {
            _predefinedReportGroups.Add(predefinedReportGroup);
        }

        public void Clear()
        {
            _predefinedReportGroups.Clear();
        }

        public void Remove(PredefinedReportGroup predefinedReportGroup)
        {
            // Only the first occurrence is removed, and a missing group is ignored.
            _predefinedReportGroups.Remove(predefinedReportGroup);
        }

        public void RemoveAt(int index)
        {
            _predefinedReportGroups.RemoveAt(index);
        }
        #endregion PredefinedReportGroupsCollection Methods

        #region Enumerator

        public class Enumerator : IEnumerator
        {
            private readonly PredefinedReportGroupsCollection _predefinedReportGroups;
            /// <summary>
            /// Starts at -1, before the first item.
            /// </summary>
            private int _position = -1;

            public Enumerator(PredefinedReportGroupsCollection predefinedReportGroups)
            {
                _predefinedReportGroups = predefinedReportGroups;
            }

            public PredefinedReportGroup Current
            {
                get { return _predefinedReportGroups[_position]; }
            }

            #region IEnumerator Members

            object IEnumerator.Current
            {
                get { return _predefinedReportGroups[_position]; }
            }

            public void Reset()
            {
                _position = -1;
            }

            public bool MoveNext()
            {
                // Live bound: with Count 2, MoveNext succeeds twice and then returns false.
                if (_position < _predefinedReportGroups.Count - 1)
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

    #endregion PredefinedReportGroupsCollection
}
