/*
 * Keeps an ordered list of SourceDataFilter items behind the non-generic ICollection interface. It
 * adds a strongly typed enumerator, a case-insensitive search on filter values, and Clone, which
 * deep-copies each filter and its chain through the copy constructor. The enumerator reads the
 * live list by index, so items added during a loop are visited.
 */
using System.Collections;
using TelveTro.Common;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Reports.Variables.Data
{
    public class SourceDataFiltersCollection : ICollection
    {
        private readonly ArrayList _sourceDataFilters = new ArrayList();

        // ReSharper disable once IndexerNameIndexParameterMismatch
        public SourceDataFilter this[int index] => _sourceDataFilters[index] as SourceDataFilter;

        public bool IsSynchronized => false;

        public int Count => _sourceDataFilters.Count;

        public object SyncRoot => this;

        public void CopyTo(System.Array array, int index)
        {
            _sourceDataFilters.CopyTo(array, index);
        }

        /// <summary>
        /// The interface method hands off to the public typed one, so foreach over this class gets
        /// SourceDataFilter items without casts.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public Enumerator GetEnumerator()
        {
            return new Enumerator(this);
        }

        [CanBeNull]
        public SourceDataFilter FindFieldValue([NotNull] string fieldValue)
        {
            foreach (SourceDataFilter sourceDataFilter in _sourceDataFilters)
                if (StringOrdinal.ContainsIgnoreCase(sourceDataFilter.FieldValue, fieldValue))
                    return sourceDataFilter;
            return null;
        }

        /// <summary>
        /// Each filter goes through the copy constructor, so editing a clone's filters or their
        /// chains leaves this collection unchanged.
        /// </summary>
        public SourceDataFiltersCollection Clone()
        {
            var clone = new SourceDataFiltersCollection();
            foreach (SourceDataFilter sourceDataFilter in _sourceDataFilters)
                clone.Add(new SourceDataFilter(sourceDataFilter));
            return clone;
        }

        public void Add(SourceDataFilter sourceDataFilter)
        {
            _sourceDataFilters.Add(sourceDataFilter);
        }

        public void Clear()
        {
            _sourceDataFilters.Clear();
        }

        public void Remove(SourceDataFilter sourceDataFilter)
        {
            _sourceDataFilters.Remove(sourceDataFilter);
        }

        /// <summary>
        /// Removes through Remove, which takes out the first item equal to this one.
        /// SourceDataFilter does not override Equals, so this compares references: if one instance
        /// was added twice, the earlier entry is removed, not necessarily the one at this index.
        /// </summary>
        public void RemoveAt(int index)
        {
            Remove(this[index]);
        }


        public class Enumerator : IEnumerator
        {
            private readonly SourceDataFiltersCollection _sourceDataFilters;
            /// <summary>
            /// -1 stands for before the first item. Current read before MoveNext, or past the end,
            /// throws from the ArrayList indexer.
            /// </summary>
            private int _position = -1;

            public Enumerator(SourceDataFiltersCollection sourceDataFilters)
            {
                _sourceDataFilters = sourceDataFilters;
            }

            public SourceDataFilter Current => _sourceDataFilters[_position];

            object IEnumerator.Current => _sourceDataFilters[_position];

            public void Reset()
            {
                _position = -1;
            }

            /// <summary>
            /// Advances only while a next index exists. Count is read on each call, so the loop
            /// follows additions and removals made while it runs.
            /// </summary>
            public bool MoveNext()
            {
                if (_position < _sourceDataFilters.Count - 1)
                {
                    _position++;
                    return true;
                }
                return false;
            }
        }
    }
}
