using System.Collections.Generic;
using System;
using System.Linq;

namespace TelveTro.Common.Collections
{
    /// <summary>
    /// A List that supports multiple "default values" for the otherwise-empty elements.
    /// Note that since an IndexOf (and, thus, all other elements of IList<> class) compare
    /// the arguments using "object.Equals()", differentiating one element from another is only
    /// possible (with IndexOf( )) for things that overload "is" with a type-sensitive "Equals" method.
    /// You can compare, say, StringBuilder, but if you compare two `object`s, only exact identity
    /// will be mis-identified as "equals" by the underlying system.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public sealed class SparseList<T> : IList<T>
    {
        /// <summary>
        /// Every vector must have some type of collection as the "storage medium"
        /// for the items.
        /// </summary>
        private readonly IDictionary<int, T> _data;

        /// <summary>
        /// The "keys" of the dictionary are the integers of  every known
        /// element in the Vector _that_isn't the defaultValue_; the "Count" of
        /// this vector is maintained separately, so that "DefaultItemValue" can
        /// be set during the vector's lifetime (not crashing on GetEnumerator
        /// if DefaultItemValue is changed while iterating through this vector.)
        /// </summary>
        private int _count;

        /// <summary>
        /// Default Getter and Setter for DefaultItemValue, which is the object
        /// returned by the indexer if the index is "valid" but there isn't something
        /// directly recorded in the locator table.  Though it might be cheaper to 
        /// sort and find "the next index" for the non-defaulted elements, the programmer
        /// specifies the default value early on, then starts filling the vector with
        /// interesting values (so that the JIT doesn't stall while we're filling it with
        /// (say) string references.)
        /// </summary>
        public T DefaultItemValue { get; private set; }


        /// <summary>
        /// Get the set of keys in a storage dictionary that are >= the value specified, so that
        /// the caller can then perform operations on the items without getting confused during a
        /// conventional foreach loop.
        /// </summary>
        /// <param name="index"></param>
        /// <returns>
        /// The IList (ordinal numbers) of the locations in the vector that index on "items found
        /// on or after the one specified."
        /// </returns>
        private IEnumerable<int> GetKeysStartingAt(int index)
        {
            // The keys are copied into a list first, so that callers can remove or move dictionary
            // entries while looping without invalidating the dictionary's enumerator.
            var keyList = new List<int>();
            foreach (var key in _data.Keys)
            {
                if (key >= index) 
                    keyList.Add(key);
            }
            return keyList;
        }




        //--------------------------------------------------------------------------------------------------
        //   Constructors
        //--------------------------------------------------------------------------------------------------

        /// <summary>
        /// Construct a SparseList with both a storage collection and a default item value (that
        /// the caller wants to use for "unoccupied items".
        /// </summary>
        /// <param name="storage">
        /// The dictionary to use to represent the sparse elements in this vector.  The vector
        /// takes "complete control" of the specified object when you call this constructor.
        /// </param>
        /// <param name="defaultItemValue">
        /// The item to return when an index property is specified for a location in the vector that
        /// has no known value; by default, this will be NULL, but that's probably none of the
        /// sensible choices for the programmer in a real program - struct/int are common.
        /// </param>
        public SparseList(IDictionary<int, T> storage, T defaultItemValue)
        {
            _data = storage;
            DefaultItemValue = defaultItemValue;
        }


        /// <summary>
        /// Construct a SparseList with a storage collection; unoccupied items have the
        /// default value of T.
        /// </summary>
        /// <param name="storage">
        /// The dictionary to use to represent the sparse elements in this vector.  The vector
        /// takes "complete control" of the specified object when you call this constructor.
        /// </param>
        public SparseList(IDictionary<int, T> storage)
        {
            // _count starts at zero, even if storage already holds entries. Those entries stay
            // invisible until Count grows to cover their keys.
            _data = storage;
        }

        /// <summary>
        /// Construct a SparseList with a default item value (that
        /// the caller wants to use for "unoccupied items".
        /// </summary>
        /// <param name="defaultItemValue">
        /// The item to return when an index property is specified for a location in the vector that
        /// has no known value; by default, this will be NULL, but that's probably none of the
        /// sensible choices for the programmer in a real program - struct/int are common.
        /// </param>
        public SparseList(T defaultItemValue)
        {
            _data = new Dictionary<int, T>();
            DefaultItemValue = defaultItemValue;
        }


        /// <summary>
        /// Construct an empty SparseList whose unoccupied items have the default value of T.
        /// </summary>
        public SparseList()
        {
            _data = new Dictionary<int, T>();
        }

        /// <summary>
        /// Get an enumerator for the length of this vector, from 0..n-1 - this includes items
        /// that are part of this (because of a get/set on the vector) but that currently have the
        /// DefaultItemValue "stored" in them.
        /// </summary>
        /// <returns></returns>
        public IEnumerator<T> GetEnumerator()
        {
            var i = 0;
            while (i < Count)
            {
                // Slots that are not stored return DefaultItemValue, so enumeration always gives
                // exactly Count items.
                yield return this[i];
                i++;
            }
        }


        /// <summary>
        /// Non-generic enumerator, implementing IEnumerable.
        /// </summary>
        /// <returns></returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }


        /// <summary>
        /// Version of Add to directly support VECTORS - adds items to the end of the Vector -
        /// note that "where" are the contents of this _before_ we insert something!
        /// </summary>
        /// <param name="item">
        /// What to append to the end of the Vector.
        /// </param>
        public void Add(T item)
        {
            if (IsReadOnly)
                throw new NotSupportedException("This SparseList<T> object is read-only; Add() not supported.");

            // Add stores the item even when it equals DefaultItemValue. Only the indexer setter
            // keeps default values out of storage.
            _data.Add(_count, item);
            _count++;
        }

        /// <summary>
        /// Reset the count to zero.
        /// </summary>
        public void Clear()
        {
            // Setting Count to zero goes through the Count setter, which removes every stored key.
            Count = 0;
        }

        /// <summary>
        /// See if the list contains an element that would indexOf.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool Contains(T item)
        {
            var ret = IndexOf(item);
            return ret >= 0;
        }

        /// <summary>
        /// Copy to
        /// </summary>
        /// <param name="array"></param>
        /// <param name="arrayIndex"></param>
        public void CopyTo(T[] array, int arrayIndex)
        {
            for (var i = 0; i < Count; i++)
            {
                // Every item of the list is copied, starting at array[arrayIndex].
                array[arrayIndex + i] = this[i];
            }
        }


        /// <summary>
        /// Returns true if the caller requests "Remove" 
        /// for something that was actually found in the collection.
        /// </summary>
        /// <param name="item"></param>
        /// <returns>
        /// True, if the item was found and removed, otherwise, false.
        /// </returns>
        public bool Remove(T item)
        {
            if (IsReadOnly)
                throw new NotSupportedException("This SparseList<T> object is read-only; Remove() is not supported.");

            var index = IndexOf(item);
            if (index < 0)
                return false;
            RemoveAt(index);
            return true;
        }



        /// <summary>
        /// Count is a way for us to know how "long" the vector is.
        /// </summary>
        public int Count
        {
            get
            {
                return _count;
            }
            set
            {
                if (value > _count)
                {
                    // Growing only raises the count. The new slots read as DefaultItemValue
                    // without using any storage.
                    _count = value;
                }
                else if (value < _count)
                {
                    // Shrinking removes every stored key at or above the new count, so that
                    // growing again later shows defaults and not stale values.
                    foreach (var key in GetKeysStartingAt(value))
                    { 
                        _data.Remove(key);
                    }
                    _count = value;
                }
            }
        }


        /// <summary>
        /// The vector is readonly "if the collection is readonly".
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return _data.IsReadOnly;
            }
        }



        /// <summary>
        /// Find the target item in the vector - returns -1 for "can't find it",
        /// or the ordinal number of the first item in the vector that object-compares
        /// "as equal" with the m argument.  Note that a `foreach(i]` iteration
        /// on this collection can include VECTORS with _indexer access_ to locations that
        /// have never been set; i.e., the built-in collections classes will "create" empty
        /// slots in the vector to "maintain" the vector abstraction of [0] .. [Count - 1], 
        /// even though you don't see the "implementation" that's pretending this is true.
        /// So, IndexOf(DefaultItemValue) will return the _implied_ index if the converse (a get-indexer
        /// on an empty slot returns DefaultValue).  (Note that if this item happens to have many of the same
        /// value, the result is "the first one in the vector, regardless of whether it's also
        /// an implied placeholder - so an "issue" only when DefaultItemValue.Equals(MOST_DEFAULT_VALUE).
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public int IndexOf(T item)
        {
            // Default values are mostly not stored, so the first gap in the sorted keys is the
            // first slot holding the default. For example, with keys {0, 1, 3} the result is 2.
            if (object.Equals(item, DefaultItemValue))
            {
                // check for an opening
                var previousPosition = 0;
                foreach (var n in _data.Keys.OrderBy(k => k))
                {
                    if (n > previousPosition)
                        return previousPosition;
                    // This records the slot just after the stored run. Note that a stored value
                    // that equals the default is never found by this search.
                    previousPosition = n + 1;
                }
                // With no gaps before the last key, the first slot after it is the first default
                // only if it is still inside Count.
                if (previousPosition >= Count)
                    return -1;

                // Otherwise, "found" at the end of the list there!
                return previousPosition;
            }

            // The keys are sorted so that the lowest matching index is returned, since dictionary
            // order is not defined.
            var keyList = new List<int>(_data.Keys);
            keyList.Sort();
            foreach (var n in keyList)
            {
                if (object.Equals(_data[n], item))
                    return n;
            }
            return -1;
        }


        /// <summary>
        /// "Move" all of the indexes from "index" on up - so that n becomes n+1... etc - then put "item"
        /// at "index".  If there are fewer elements in the list than the "index"
        /// specified, we just throw the "error exception"
        /// </summary>
        /// <param name="index"></param>
        /// <param name="item"></param>
        public void Insert(int index, T item)
        {
            if (IsReadOnly)
                throw new NotSupportedException("This SparseList<T> object is read-only; Insert() is not supported.");
            // Inserting at Count appends. Anything beyond Count is rejected, so there are no gaps
            // past the end.
            if (index > Count)
                throw new ArgumentOutOfRangeException(nameof(index));

            if (index < Count)
            {
                // Keys are shifted from the highest down, so moving key to key + 1 never
                // overwrites an entry that has not moved yet. For example, with keys {2, 3}, key 3
                // moves to 4 first, then key 2 moves to 3.
                foreach (var key in GetKeysStartingAt(index).OrderByDescending(k => k))
                {
                    _data[key + 1] = _data[key];
                    _data.Remove(key);
                }
            }
            // Add cannot hit an existing key, because index was freed by the shift or is at or
            // above Count, where no key is stored.
            _data.Add(index, item);
            _count++;
        }


        /// <summary>
        /// Remove the item at the index specified, and then shift all of the items after it down one,
        /// decrementing the Count of the vector.
        /// </summary>
        /// <param name="index"></param>
        public void RemoveAt(int index)
        {
            if (IsReadOnly)
                throw new NotSupportedException("This SparseList<T> object is read-only; RemoveAt() is not supported.");
            if (index >= Count)
                throw new ArgumentOutOfRangeException(nameof(index));

            // The slot is removed first, so the downward shift has room. A default slot that is
            // not stored makes this call do nothing.
            _data.Remove(index);
            // Keys are shifted from the lowest up, so moving key to key - 1 lands on a slot that
            // was already freed. For example, with keys {4, 6} and index 3, key 4 moves to 3, then
            // key 6 moves to 5.
            foreach (var key in GetKeysStartingAt(index + 1).OrderBy(k => k))
            {
                _data[key - 1] = _data[key];
                _data.Remove(key);
            }
            _count--;
        }


        /// <summary>
        /// Note that the exception happens for "get" or "set" if the index is past the end
        /// of the list!  Setting an element to DefaultItemValue removes it from the storage.
        /// </summary>
        /// <param name="index">
        /// The element in the collection to retrieve or set.
        /// </param>
        /// <returns>
        /// The current value of the location.
        /// </returns>
        public T this[int index]
        {
            get
            {
                // Only the upper bound is checked. A negative index misses the dictionary and
                // returns DefaultItemValue.
                if (index >= Count)
                    throw new ArgumentOutOfRangeException(nameof(index));

                if (_data.TryGetValue(index, out var result))
                {
                    return result;
                }
                return DefaultItemValue;
            }
            set
            {
                if (index >= Count)
                    throw new ArgumentOutOfRangeException(nameof(index));

                if (IsReadOnly)
                    throw new NotSupportedException("This SparseList<T> object is read-only; changing elements is not supported.");

                // Default values are not stored, which keeps storage small and keeps the gap
                // search in IndexOf working.
                if (object.Equals(value, DefaultItemValue))
                {
                    _data.Remove(index);
                    return;
                }
                _data[index] = value;
            }
        }
    }
}
