/*
 * Pairs two sequences position by position into tuples. The constructor requires both to have the
 * same count, and enumeration stops when either sequence ends.
 */
namespace TelveTro.Practice.Core.Facade {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;

    public class MultipleEnumerableEnumerator<TFirstListItemType, TSecondListItemType> : IEnumerable<Tuple<TFirstListItemType, TSecondListItemType>> {
        private readonly IEnumerable<TFirstListItemType> _first;
        private readonly IEnumerable<TSecondListItemType> _second;

		public MultipleEnumerableEnumerator(IEnumerable<TFirstListItemType> firstList, IEnumerable<TSecondListItemType> secondList) {
			// Count() enumerates each sequence once here, before any pairing happens.
			if (firstList.Count() != secondList.Count()) {
				throw new ArgumentException("Both enumerations must be of the same length.");
			}

			_first = firstList;
			_second = secondList;
		}

        public IEnumerator<Tuple<TFirstListItemType, TSecondListItemType>> GetEnumerator() {
            IEnumerator<TFirstListItemType> firstEnumerator = _first.GetEnumerator();
            IEnumerator<TSecondListItemType> secondEnumerator = _second.GetEnumerator();
            // Both enumerators advance together. Because the first is moved before the second, the
            // first must also have an item for a pair to be yielded.
            while (firstEnumerator.MoveNext() && secondEnumerator.MoveNext()) {
                yield return Tuple.Create(firstEnumerator.Current, secondEnumerator.Current);    
            }
        }

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
	}
}
