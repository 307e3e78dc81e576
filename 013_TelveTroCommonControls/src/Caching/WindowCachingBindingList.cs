#define TRACE
#define TraceActivity

using TelveTro.Common.Collections;
using TelveTro.Common.DataService;
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Threading;

namespace TelveTro.Common.Controls.Caching
{
    // This is used where we need to transform individual item types
    // without incurring the overhead of copying into an intermediate
    // container.
    public class TransformingIndexedQueryResult<T,U> : Disposable, IIndexedQueryResult<U>
    {
        /// <summary>
        /// Wraps a result and converts each item only as it is fetched, so no converted copy of the
        /// whole result is kept.
        /// </summary>
        public TransformingIndexedQueryResult(IIndexedQueryResult<T> baseResult, Func<T,U> transform)
        {
            _baseResult = baseResult;
            _transform = transform;
        }

        ~TransformingIndexedQueryResult()
        {
            Dispose(false);
        }

        #region IIndexedQueryResult Members

        public int Count
        {
            get { return _baseResult.Count; }
        }
        
        public IList<U> GetSubsequence(int index, int count)
        {
            var iList = _baseResult.GetSubsequence(index, count);
            // Sized to the requested count; if the base returns fewer items, the remaining slots
            // keep default(U).
            var tList = new U[count];
            var j = 0;
            foreach (var item in iList)
            {
                tList[j++] = _transform(item);
            }
            return tList;
        }

        #endregion
        /// <summary>
        /// The wrapped result is disposed only on an explicit Dispose, never from the finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Dispose _baseResult if it is disposable.
                var baseAsDisposable = _baseResult as IDisposable;
                if (baseAsDisposable != null)
                    baseAsDisposable.Dispose();

                GC.SuppressFinalize(this);
            }

            base.Dispose(disposing);
        }

        private readonly IIndexedQueryResult<T> _baseResult;
        private readonly Func<T, U> _transform;
    }

    // This represents a trivial instance of an IIndexedQueryResult that
    // contains 0 items.
    internal class EmptyIndexedQueryResult<T> : IIndexedQueryResult<T>
    {
        #region IIndexedQueryResult Members

        public int Count
        {
            get { return 0; }
        }

        public IList<T> GetSubsequence(int index, int count)
        {
            // Only an empty request at index 0 is valid, since there are no items.
            if (index != 0)
                throw new ArgumentOutOfRangeException("index");
            if (count != 0)
                throw new ArgumentOutOfRangeException("count");
            return new List<T>();
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion
    }

    // Clients can use this to deal with populating large grids.
    // It gives a virtualized list with a sliding window cache that makes it
    // look like your data is available up-front so you can bind a binding
    // source or bind grids directly.
    public abstract class WindowCachingBindingList<T> : BindingList<T>, IDisposable
    {
        #region Cache Window
        /// <summary>
        /// A range of rows, first and last inclusive, that is being loaded or is held in the cache.
        /// </summary>
        private class CacheWindow
        {
            public CacheWindow(Int32 first, Int32 last)
            {
                FirstIndex = first;
                LastIndex = last;
                DataLoadPending = true;
            }

            public readonly Int32 FirstIndex;
            public readonly Int32 LastIndex;
            /// <summary>
            /// Volatile because the background load reads it while the UI thread clears it on
            /// removal.
            /// </summary>
            public volatile Boolean DataLoadPending;

            public override string ToString()
            {
                return string.Format(CultureInfo.InvariantCulture,
                    "CacheWindow<{0}> ({1}-{2})", typeof(T).Name, FirstIndex, LastIndex);
            }
        }
        #endregion

        private Boolean _disposed = false;
        private readonly Disposable _disposeSentry;
        private readonly BackgroundTaskQueue _taskQueue;

        private readonly SparseList<T> _cache;
        private readonly NotifyingListAdapter<T> _notifier;
        private readonly List<CacheWindow> _windowQueue;
        /// <summary>
        /// While above zero, element reads do not start cache loads, because the count and source
        /// are about to be replaced.
        /// </summary>
        private Int32 _sourceListChangesPending;

        // Trace messages
        [Conditional("TraceActivity")]
        private void TraceMsg(String fmt, params Object[] args)
        {
            Trace.WriteLine(String.Format(CultureInfo.InvariantCulture, "[{0}] {1}: {2}", Thread.CurrentThread.ManagedThreadId,
                GetType().Name, string.Format(CultureInfo.InvariantCulture, fmt, args)));
        }

        private void TraceReference(object sender, ListElementAccessEventArgs<T> e)
        {
            TraceMsg("Element {0} referenced", e.Index);
        }

        #region lifecycle management
        /// <summary>
        /// The binding list reads through the notifier, so every element read raises
        /// RetrievingListElement and can start a window load.
        /// </summary>
        private WindowCachingBindingList(IIndexedQueryResult<T> sourceList, SparseList<T> cache, NotifyingListAdapter<T> notifier)
            : base(notifier)
        {
            _disposeSentry = new Disposable();

            // We need to enforce a synchronization context model here.
            // Access to the cache is thread protected, and it must be an
            // implementation whose context (say, the UI thread) guarantees
            // every callback runs in order.
            if (SynchronizationContext.Current == null ||
                SynchronizationContext.Current.GetType() == typeof(SynchronizationContext))
                throw new InvalidOperationException("WindowCachingBindingList must be used in a synchronization context that guarantees sequential execution of completion callbacks.");

            _cache = cache;
            _taskQueue = new BackgroundTaskQueue();
            _notifier = notifier;
            _windowQueue = new List<CacheWindow>();

            // Set a default configuration for the cache that keeps two windows around once the user has first viewed the first window.
            // This gives the user a bit of bidirectional inertia before cache windows are aggressively released.
            CacheWindowSize = 200;
            // 51 is about a quarter of the 200-row window, inside the limit
            // SetCacheWindowSizeAndMargins enforces of half the size.
            CacheWindowTriggerMargin = 51;
            CacheWindowsKept = 2;

            // Hook the element access notifier and subscribe to the
            // source list.
            SourceList = sourceList;
            MonitorCacheActivity();

            // Add TraceMsg
            _notifier.RetrievingListElement += TraceReference;
        }

        protected WindowCachingBindingList(IIndexedQueryResult<T> sourceList, SparseList<T> cache)
            : this(sourceList, cache, new NotifyingListAdapter<T>(cache))
        {
        }

        ~WindowCachingBindingList()
        {
            Dispose(false);
        }
        #endregion

        #region management of cache activity
        private void MonitorCacheActivity()
        {
            _notifier.RetrievingListElement += HandleCacheReference;
        }

        private void IgnoreCacheActivity()
        {
            _notifier.RetrievingListElement -= HandleCacheReference;
        }
        #endregion

        #region querying the underlying datasource
        [CanBeNull]
        protected IIndexedQueryResult<T> SourceList { get; private set; }

        // We could be smarter and do an intelligent reset of the changed source list.
        // Right now we treat it as a complete refresh of the data.
        protected virtual void OnSourceListChanged()
        {
            ResetBindings();
        }
        #endregion querying the underlying datasource

        #region query window management
        public Int32 CacheWindowSize { get; private set; }
        public Int32 CacheWindowTriggerMargin { get; private set; }

        public void SetCacheWindowSizeAndMargins(Int32 size, Int32 margins)
        {
            if (size <= 0)
                throw new ArgumentOutOfRangeException("size", "The cache window size must be >= 0.");
            // Twice the margin may not exceed the size, or every read would fall inside a margin
            // and start a new load.
            if (margins < 0 || 2 * margins > size)
                throw new ArgumentOutOfRangeException("margins", "The cache window trigger margin must be greater than zero and less than half the cache window size.");

            CacheWindowSize = size;
            CacheWindowTriggerMargin = margins;
        }

        public Int32 CacheWindowsKept { get; set; }

        private void ClearCache()
        {
            while (_windowQueue.Count > 0)
            {
                var window = _windowQueue[_windowQueue.Count-1];
                RemoveCacheWindow(window);
            }

            _cache.Clear();
        }

        private void HandleCacheReference(object sender, ListElementAccessEventArgs<T> e)
        {
            // We don't respond to cache hits when reconciling
            // source list changes.
            if (_sourceListChangesPending > 0)
                return;

            // Null means a recent window already covers the index with enough margin.
            var window = CalculateNewCacheWindowTriggeredByReference(e.Index);

            // If the window already exists, it will pop itself up to
            // the top of the list as a more recent window to fault in.
            if (window == null)
                return;

            AddCacheWindow(window);
        }

        private CacheWindow CalculateNewCacheWindowTriggeredByReference(Int32 index)
        {
            // If there's enough margin around our window, there's no need to pull new data
            // based on a user's gaze.
            for (var i = 0; i < Math.Min(CacheWindowsKept, _windowQueue.Count); ++i)
            {
                var window = _windowQueue[i];
                if (window.FirstIndex == 0 || index >= window.FirstIndex + CacheWindowTriggerMargin)
                    if (window.LastIndex == _notifier.Count - 1 || index <= window.LastIndex - CacheWindowTriggerMargin)
                        return null;
            }

            // OK, we've triggered over some half-margin.  Pull a window centered
            // on that index and draw extra padding from the opposite direction
            // if we start too close to the front or the end.
            var first = index - CacheWindowSize / 2;
            var last = index + CacheWindowSize / 2 - 1;

            if (first < 0)
            {
                last -= first;
                first = 0;
            }

            if (last >= _notifier.Count)
            {
                // Shifted back only as far as index 0, so a list shorter than the window gives
                // 0..Count-1.
                var shift = Math.Min(first, last - _notifier.Count + 1);
                first -= shift;
                last = _notifier.Count - 1;
            }

            return new CacheWindow(first, last);
        }

        private void AddCacheWindow(CacheWindow window)
        {
            // The newest window goes to the front; windows at the back are purged first.
            _windowQueue.Insert(0, window);
            TraceMsg("Added cache window ({0}, {1}).", window.FirstIndex, window.LastIndex);
            T[] data = null;
            _taskQueue.EnqueueTask(
                cancelled =>
                {
                    TraceMsg("Starting background load of cache window ({0}, {1}).", window.FirstIndex, window.LastIndex);
                    if (cancelled() || !window.DataLoadPending || SourceList == null)
                        return;

                    var count = window.LastIndex - window.FirstIndex + 1;
                    data = new T[count];
                    SourceList.GetSubsequence(window.FirstIndex, count).CopyTo(data, 0);
                },
                cancelled =>
                {
                    TraceMsg("Completing background load of cache window ({0}, {1}).", window.FirstIndex, window.LastIndex);
                    // Dropped if cancelled or removed meanwhile, so stale data never overwrites
                    // rows reset by a removal.
                    if (cancelled || !window.DataLoadPending || !_windowQueue.Contains(window))
                        return;

                    window.DataLoadPending = false;

                    TraceMsg("Caching data for ({0}, {1}).", window.FirstIndex, window.LastIndex);
                    // Writes are made while reads are ignored, so filling the cache cannot start
                    // further loads.
                    RunWhileIgnoringCacheActivity(() =>
                        {
                            for (var j = 0; j < data.Length; ++j)
                                SetItem(j + window.FirstIndex, data[j]);
                        });

                    // Purged only after the data arrives, so the older windows stay visible until
                    // the new one replaces them.
                    PurgeStaleCacheWindows();
                });
        }
        #endregion

        /// <summary>
        /// Builds a new source in the background, then clears the cache and swaps in the source and
        /// count on the UI thread. postProcessing receives true for cancelled, then the old and new
        /// source.
        /// </summary>
        protected void EnqueueSourceListChange(Func<IIndexedQueryResult<T>> sourceListGenerator, Action<Boolean, IIndexedQueryResult<T>, IIndexedQueryResult<T>> postProcessing)
        {
            TraceMsg("Enqueueing a source list change.");

            // Any outstanding source list change tasks must be cancelled.
            // If there's an outstanding change, it means the user is 
            // searching, sorting, or filtering quickly and we just want the answer
            // to the latest change.
            _taskQueue.CancelAllTasksAsync();

            IIndexedQueryResult<T> newSourceList = null;
            var newCount = 0;

            _taskQueue.EnqueueTask(
                cancelled =>
                {
                    TraceMsg("Beginning a source list change.");
                    if (cancelled())
                        return;

                    newSourceList = sourceListGenerator();
                    if (cancelled())
                        return;

                    newCount = newSourceList.Count;
                },
                cancelled =>
                {
                    TraceMsg("Completing a source list change.");
                    // Decremented on both the cancelled and the completed path, which keeps it
                    // balanced with the increment below.
                    _sourceListChangesPending--;
                    var oldSourceList = SourceList;

                    if (cancelled)
                    {
                        // Notify so the callback can know we never completed successfully.
                        postProcessing(true, oldSourceList, newSourceList);
                        return;
                    }

                    // Any changes to the underlying list mean we need to throw away the cache
                    // and get new data on demand.
                    ClearCache();

                    // Update the source list and count.
                    SourceList = newSourceList;
                    // The count is set before the callback and the reset, so bindings see the new
                    // length.
                    _cache.Count = newCount;

                    // Notify so the callback knows we're ready for a list change.
                    postProcessing(false, oldSourceList, newSourceList);

                    // Notify anyone who wants to know the source list has been changed.
                    OnSourceListChanged();
                });

            // Counted after enqueueing; the completion cannot run before this because callbacks
            // run in order on this context.
            _sourceListChangesPending++;
        }

        #region cache growth management
        private void PurgeStaleCacheWindows()
        {
            // Windows are dropped from the back, the oldest first, until only CacheWindowsKept
            // remain.
            while (_windowQueue.Count > CacheWindowsKept)
            {
                var window = _windowQueue[_windowQueue.Count - 1];
                RemoveCacheWindow(window);

            }
        }

        private void RunWhileIgnoringCacheActivity(Action action)
        {
            IgnoreCacheActivity();
            try
            {
                action();
            }
            finally
            {
                MonitorCacheActivity();
            }
        }

        private void RemoveCacheWindow(CacheWindow window)
        {
            // Set even when the window is already gone, so a load still in flight discards its
            // data.
            window.DataLoadPending = false;

            // Bail early if the window has already been removed.
            if (!_windowQueue.Remove(window))
                return;

            TraceMsg("Removing window ({0}, {1}).", window.FirstIndex, window.LastIndex);

            // In order to shrink the cache without shrinking the list, we have
            // to reset all the list items to the initial default loading
            // necessarily this has to generate some traffic, but if we didn't,
            // the grid would be confused by the list length reducing and the
            // Count property of the cache being much less.

            // Modify the range bit-by-bit to give current queries priority over stale ones.
            var first = window.FirstIndex;
            var last = window.LastIndex;

            // Rows in the window that are still covered by a newer kept window are skipped, so
            // only uncovered runs are reset to the default value. Each pass resets one uncovered
            // run and moves past it.
            while (true)
            {
                var count = Math.Min(CacheWindowsKept, _windowQueue.Count);
                for (int i = 0; i < count; ++i)
                {
                    var otherWindow = _windowQueue[i];
                    if (first >= otherWindow.FirstIndex && first <= otherWindow.LastIndex)
                        first = Math.Max(first, _windowQueue[i].LastIndex + 1);
                    if (last >= otherWindow.FirstIndex && last <= otherWindow.LastIndex)
                        last = Math.Min(last, _windowQueue[i].FirstIndex - 1);
                }
                // The loop ends once the start has moved past the window's end.
                if (first > window.LastIndex)
                    break;

                if (first > last)
                {
                    // Scanning backwards, we didn't kill anything.
                    // Reset so we go forwards and overlap.
                    last = window.LastIndex;
                    continue;
                }

                // If we open a range, remove it and keep scanning the
                // rest of the window.
                RunWhileIgnoringCacheActivity(() =>
                {
                    for (int j = first; j <= last; ++j)
                        base[j] = _cache.DefaultItemValue;
                });
                first = last + 1;
                last = window.LastIndex;
            }
        }
        #endregion

        #region IDisposable Members

        protected virtual void Dispose(Boolean disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                ClearCache();
                // The cache is cleared before pending tasks are cancelled; the finalizer path
                // touches no managed members.
                _taskQueue.CancelAllTasksAsync();

                _notifier.RetrievingListElement -= TraceReference;

                _disposeSentry.Dispose();
            }

            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
