/*
 * Keeps an ordered list of ReportGroup items behind the non-generic ICollection interface, stored
 * in an ArrayList. The indexer casts each item with "as". The nested Enumerator walks the list by
 * index through that indexer and reads the live collection, not a snapshot. Because of that,
 * changes made during a loop show up in the items visited.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;

namespace TelveTro.PracticeSchema.Reports.Variables.Data
{
    public class ReportGroupsCollection : ICollection
    {
        public ReportGroupsCollection()
        {
            _reportGroups = new ArrayList();
        }


        // ReSharper disable once IndexerNameIndexParameterMismatch
        public ReportGroup this[int index] => _reportGroups[index] as ReportGroup;

        public bool IsSynchronized => false;

        public int Count => _reportGroups.Count;

        /// <summary>
        /// The collection itself is the lock object, and IsSynchronized is false, so callers must
        /// lock around shared use.
        /// </summary>
        public object SyncRoot => this;

        public void CopyTo(Array array, int index)
        {
            _reportGroups.CopyTo(array, index);
        }

        public IEnumerator GetEnumerator()
        {
            return new Enumerator(this);
        }

        public void Add(ReportGroup reportGroup)
        {
            _reportGroups.Add(reportGroup);
        }

        public void Clear()
        {
            _reportGroups.Clear();
        }

        public void Remove(ReportGroup reportGroup)
        {
            _reportGroups.Remove(reportGroup);
        }

        public void RemoveAt(int index)
        {
            _reportGroups.RemoveAt(index);
        }


        private readonly ArrayList _reportGroups;


        public class Enumerator : IEnumerator
        {
            private readonly ReportGroupsCollection _reportGroups;
            /// <summary>
            /// -1 stands for before the first item. Reading Current there, or on an empty list,
            /// makes the ArrayList indexer throw.
            /// </summary>
            private int _position = -1;


            public Enumerator(ReportGroupsCollection reportGroups)
            {
                _reportGroups = reportGroups;
            }

            public ReportGroup Current => _reportGroups[_position];

            object IEnumerator.Current => _reportGroups[_position];

            public void Reset()
            {
                _position = -1;
            }

            /// <summary>
            /// Advances only while another index exists. After the end it stays on the last item
            /// and keeps returning false. Count is read on every call, so items added during the
            /// loop are also visited.
            /// </summary>
            public bool MoveNext()
            {
                if (_position < _reportGroups.Count - 1)
                {
                    _position++;
                    return true;
                }
                return false;
            }
        }
    }
}
