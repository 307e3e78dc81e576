/*
 * Runs a list import either on the calling thread or on a BackgroundWorker, reporting progress and
 * completion through events. ImportArgument wraps the items, ImportResult holds the outcome for
 * one item, and WorkerCancellation exposes the worker's cancel flag. Subclasses of ImporterBase
 * implement DoWork(A), call ReportProgress and poll Cancellation.Pending. Both entry points pass
 * through the private DoWork(DoWorkEventArgs), which does the type check and the cancellation
 * check. A lock guards each busy check and start, and the _isWorking flag lets cancellation and
 * Dispose wait for a running DoWork to end.
 */
using System;
using System.Threading;
using System.ComponentModel;

using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.File.Import
{
    /// <summary>
    /// Contains a generic list of items.
    /// </summary>
    /// <typeparam name="T">The type of the items contained in the list.</typeparam>
    public class ImportArgument<T>
    {
        private readonly System.Collections.Generic.List<T> _items;

        /// <summary>
        /// With this constructor Items returns null.
        /// </summary>
        public ImportArgument()
        {
        }

        public ImportArgument(System.Collections.Generic.List<T> items)
        {
            _items = items;
        }

        public System.Collections.Generic.List<T> Items
        {
            get { return _items; }
        }
    }

    /// <summary>
    /// The results of importing a generic list of items.
    /// </summary>
    public class ImportResult
    {
        private bool _success;
        private string _id = String.Empty;
        private string _message = String.Empty;

        /// <summary>
        /// Values are stored as given, so the defaults of String.Empty are replaced even when null
        /// is passed.
        /// </summary>
        public ImportResult(string id, bool success, string message)
        {
            _id = id;
            _success = success;
            _message = message;
        }

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public bool Success
        {
            get { return _success; }
            set { _success = value; }
        }

        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }
    }

    /// <summary>
    /// Lets import code poll for cancellation without holding the BackgroundWorker itself.
    /// </summary>
    public class WorkerCancellation : ICancellation
    {
        private readonly BackgroundWorker _worker;

        public WorkerCancellation(BackgroundWorker worker)
        {
            _worker = worker;
        }

        public bool Pending
        {
            get { return _worker.CancellationPending; }
        }
    }


    /// <summary>
    /// A is the import argument type and R the progress payload type; the class constraints allow
    /// the "as A" check in DoWork.
    /// </summary>
    public abstract class ImporterBase<A, R> : Component where A : class where R : class
    {
        private readonly BackgroundWorker _worker = new BackgroundWorker();
        private readonly ICancellation _cancellation;
        private readonly object _lock = new object();
        private bool _disposed;
        /// <summary>
        /// Set and cleared on the worker thread in Worker_DoWork; CancelImportAsync(true) polls it
        /// to wait for the end of a run.
        /// </summary>
        private bool _isWorking;

        #region Construction and Finalization

        protected ImporterBase()
        {
            _worker.WorkerReportsProgress = true;
            _worker.WorkerSupportsCancellation = true;
            _worker.DoWork += Worker_DoWork;
            _worker.ProgressChanged += Worker_ProgressChanged;
            _worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            _cancellation = new WorkerCancellation(_worker);
        }

        #endregion

        #region Events

        public event AsyncCompletedEventHandler ImportCompleted;
        public event ProgressChangedEventHandler ImportProgressChanged;

        #endregion

        #region Properties

        public bool IsBusy
        {
            get { lock (_lock) { return _worker.IsBusy; } }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs on the caller's thread and raises no ImportCompleted, so exceptions go straight to
        /// the caller. It returns silently while an async run is busy. The lock is held for the
        /// whole import, so IsBusy and the other entry points block until it finishes.
        /// </summary>
        public void Import(A argument)
        {
            lock (_lock)
            {
                if (_worker.IsBusy)
                {
                    return;
                }

                // Wrapping the argument reuses the same type and cancellation checks as the async
                // path.
                DoWork(new DoWorkEventArgs(argument));
            }
        }

        public void ImportAsync(A argument)
        {
            lock (_lock)
            {
                if (_worker.IsBusy)
                {
                    return;
                }

                // DoWork then runs on a thread-pool thread; BackgroundWorker raises progress and
                // completion on the context that started it.
                _worker.RunWorkerAsync(argument);
            }
        }

        public void CancelImportAsync()
        {
            CancelImportAsync(false);
        }

        /// <summary>
        /// This only requests cancellation, so DoWork must poll Cancellation.Pending to stop early.
        /// With wait set, it checks _isWorking once a second while holding the lock; an import that
        /// ends 200 ms after the request returns after about 1 s.
        /// </summary>
        public void CancelImportAsync(bool waitUntilCancelled)
        {
            lock (_lock)
            {
                if (_worker.IsBusy)
                {
                    _worker.CancelAsync();
                    if (waitUntilCancelled)
                    {
                        while (_isWorking)
                        {
                            Thread.Sleep(1000);
                        }
                    }
                }
            }
        }

        protected virtual void OnImportCompleted(AsyncCompletedEventArgs e)
        {
            if (ImportCompleted != null)
            {
                ImportCompleted(this, e);
            }
        }

        protected virtual void OnImportProgressChanged(ProgressChangedEventArgs e)
        {
            if (ImportProgressChanged != null)
            {
                ImportProgressChanged(this, e);
            }
        }

        #endregion

        #region Dispose

        /// <summary>
        /// _disposed makes repeated calls harmless. IsBusy can stay true after DoWork returns until
        /// RunWorkerCompleted has run, and in that case the worker is not disposed here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !_disposed)
            {
                lock (_lock)
                {
                    CancelImportAsync(true);

                    if (!_worker.IsBusy)
                    {
                        _worker.Dispose();
                    }

                    _disposed = true;
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Template Methods
        /// <summary>
        /// The subclass hook; on the async path it runs off the UI thread.
        /// </summary>
        [UsedImplicitly]
        protected abstract void DoWork(A argument);
        protected virtual void HandleProgress(R result) { }
        /// <summary>
        /// Reaches ImportProgressChanged through the worker, with the result carried in UserState.
        /// </summary>
        protected void ReportProgress(int percent, R result)
        {
            _worker.ReportProgress(percent, result);
        }

        #endregion

        #region Helper Members

        protected ICancellation Cancellation
        {
            get { return _cancellation; }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// An argument of the wrong type throws ArgumentException; on the async path this arrives
        /// as the Error in ImportCompleted.
        /// </summary>
        private void DoWork(DoWorkEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            if (_worker.CancellationPending)
            {
                e.Cancel = true;
                return;
            }

            var argument = e.Argument as A;
            if (argument == null)
            {
                throw new ArgumentException(
                    "The argument passed is not of the correct type.");
            }

            DoWork(argument);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Cancellation is checked before the error. DoWorkEventArgs is never exposed to
        /// subclasses, so e.Result and the resulting UserState stay null.
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            AsyncCompletedEventArgs args;

            if (e.Cancelled)
            {
                args = new AsyncCompletedEventArgs(null, true, null);
            }
            else if (e.Error != null)
            {
                args = new AsyncCompletedEventArgs(e.Error, false, null);
            }
            else
            {
                args = new AsyncCompletedEventArgs(null, false, e.Result);
            }

            OnImportCompleted(args);
        }

        private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            OnImportProgressChanged(e);
        }

        /// <summary>
        /// The finally block clears _isWorking even when DoWork throws, so a cancel wait cannot
        /// spin forever. The check after DoWork marks the run cancelled if cancellation was
        /// requested while it ran, even when the work completed.
        /// </summary>
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            _isWorking = true;
            try
            {
                DoWork(e);
                if (_worker.CancellationPending)
                {
                    e.Cancel = true;
                }
            }
            finally
            {
                _isWorking = false;
            }
        }

        #endregion
    }
}
