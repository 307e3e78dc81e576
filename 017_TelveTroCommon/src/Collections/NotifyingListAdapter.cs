/*
 * Wraps BaseList so that every element read or write made through the indexer first passes through
 * handlers, which can replace the value. Reads raise RetrievingListElement and return whatever
 * value the event args hold afterwards. Writes raise ChangingListElement and store the resulting
 * value. Add, Insert, Remove, RemoveAt and Clear throw NotSupportedException, so the wrapper can
 * replace elements but never change how many there are. IndexOf and Contains query BaseList
 * directly and raise no events.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace TelveTro.Common.Collections {
    public class ListElementAccessEventArgs<T> : EventArgs {
        internal ListElementAccessEventArgs (int index, T value) {
            Index    = index;
            Value    = value;
            // Assigning Value above ran its setter, which set Overridden to true; resetting it
            // here means Overridden becomes true only when a handler assigns Value.
            Overridden = false;
        }

        private T _value;

        public bool Overridden { get; private set; }

        public int Index { get; set; }
        public T Value {
            get { return _value; }
            set {
                _value = value;
                Overridden = true;
            }
        }
    }


    /// <summary>
    /// Provides a wrapped list that allows to monitor and/or (post)-process its read/written values.
    /// </summary>
    public class NotifyingListAdapter<T> : IList<T>, IList  {
        /// <summary>
        /// Invoked by the indexer getter after the base element is read; a handler may substitute
        /// the returned value by setting the args' Value.
        /// </summary>
        public ListElementAccessEventHandler<T> RetrievingListElement;
        public ListElementAccessEventHandler<T> ChangingListElement;

        public NotifyingListAdapter (IList<T> baseList) {
            BaseList = baseList;
        }


        protected virtual void OnElementRetrieved (ListElementAccessEventArgs<T> e) {
            // The delegate is read into a local once, so the null check and the invocation use the
            // same handler list.
            ListElementAccessEventHandler<T> evt = RetrievingListElement;
            evt?.Invoke(this, e);
        }


        protected virtual void OnElementChanging(ListElementAccessEventArgs<T> e) {
            ListElementAccessEventHandler<T> evt = ChangingListElement;
            evt?.Invoke(this, e);
        }


        #region IList<T> and IList implementation
        public IList<T> BaseList { get; set; }

        public int IndexOf(T item) {
            return BaseList.IndexOf(item);
        }

        public void Insert (int index, T item) {
            throw new NotSupportedException();
        }

        public void RemoveAt (int index) {
            throw new NotSupportedException();
        }

        public T this[int index] {
            get {
                // The base element is read before handlers run; for example, a handler that sets
                // Value to 0 makes this[3] return 0 while BaseList[3] keeps its value.
                ListElementAccessEventArgs<T> eventArgs = new ListElementAccessEventArgs<T>(index, BaseList[index]);
                OnElementRetrieved(eventArgs);
                return eventArgs.Value;
            }
            set {
                // Handlers see the incoming value before it is stored, and BaseList receives
                // whatever eventArgs.Value holds after they return.
                ListElementAccessEventArgs<T> eventArgs = new ListElementAccessEventArgs<T>(index, value);
                OnElementChanging(eventArgs);
                BaseList[index] = eventArgs.Value;
            }
        }


        public IEnumerator<T> GetEnumerator() {
            // Each element is fetched through this[i], so enumerating raises RetrievingListElement
            // once per element.
            for (int i = 0; i < Count; i++)
                yield return this[i];
        }


        public void Add (T item) {
            throw new NotSupportedException();
        }


        public int Add (object value) {
            throw new NotSupportedException();
        }


        public bool Contains (object value) {
            // A value that is not a T makes this cast throw instead of returning false.
            return Contains((T)value);
        }


        public void Clear() {
            throw new NotSupportedException();
        }


        public int IndexOf (object value) {
            return IndexOf((T)value);
        }


        public void Insert (int index, object value) {
            throw new NotSupportedException();
        }


        public void Remove (object value) {
            throw new NotSupportedException();
        }


        public bool Contains (T item) {
            return BaseList.Contains(item);
        }


        public void CopyTo (T[] array, int arrayIndex) {
            // The loop runs over Count elements from index 0 and writes from arrayIndex
            // onward, so it is bounded by Count rather than by the destination.
            for (int i = 0; i < Count; i++)
                array[i + arrayIndex] = this[i];
        }


        public bool Remove (T item) {
            throw new NotSupportedException();
        }


        public void CopyTo (Array array, int index) {
            // Elements are read through the indexer, so retrieval handlers also shape what is
            // copied.
            for (int i = 0; i < Count; i++)
                array.SetValue(this[i], i + index);
        }


        public int Count {
            get { return BaseList.Count; }
        }

        private object _syncRoot;
        public object SyncRoot {
            // The lock object is created on the first read and reused afterwards.
            get { return _syncRoot ?? (_syncRoot = new object()); }
        }

        public bool IsSynchronized { get { return false; } }

        object IList.this[int index] {
            get { return this[index]; }
            // The value is cast to T and routed through the typed indexer, so non-generic writes
            // also raise ChangingListElement.
            set { this[index] = (T) value; }
        }

        public bool IsReadOnly {
            get { return BaseList.IsReadOnly; }
        }

        public bool IsFixedSize {
            get { return IsReadOnly; }
        }
        #endregion
        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }
}
