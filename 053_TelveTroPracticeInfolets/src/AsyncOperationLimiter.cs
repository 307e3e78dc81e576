using System;
using System.ComponentModel;
using System.Threading;
using TelveTro.Common.ProgressDialog;
using System.Windows.Forms;

namespace TelveTro.Practice.Infolets
{
    /// <summary>
    /// Limits an AsyncOperation object to at most one in-process operation.
    /// 
    /// Starting while an operation is in process cancels it and restarts the operation once it has finished.
    /// The Completed, Cancelled and Failed events are dispatched on the target supplied to the constructor.
    /// </summary>
    internal class AsyncOperationLimiter : IDisposable
    {
        /// <summary>
        /// True from Start until a completion that does not restart. Read and written only under
        /// the lock.
        /// </summary>
        private bool _running;
        private readonly AsyncOperation _asyncOperation;
        private readonly ISynchronizeInvoke _target;
        /// <summary>
        /// Any number of Start calls during one run collapse into a single restart.
        /// </summary>
        private bool _refreshAgain;
        private bool _disposed;
        /// <summary>
        /// One lock covers both flags, so a Start racing a completion is either seen by that
        /// completion or begins a new run.
        /// </summary>
        private readonly object _runningAndRefreshAgainLock = new object();

        /// <summary>
        /// Constructor.  The specified AsyncOperation will be used to handle the actual update and the supplied target
        /// will be used to dispatch the user interface event handler.  Generally, the target will be a form or control.
        /// </summary>
        /// <param name="asyncOperation">AsyncOperation instance to manage</param>
        /// <param name="asyncOperationTarget">The ISynchronizeInvoke object to use "BeginInvoke" on to dispatch the 
        /// completed, cancelled and failed user-interface events.</param>
        public AsyncOperationLimiter(AsyncOperation asyncOperation, ISynchronizeInvoke asyncOperationTarget)
        {
            _asyncOperation = asyncOperation;
            _target = asyncOperationTarget;

            _asyncOperation.Cancelled += _asyncOperation_Cancelled;
            _asyncOperation.Completed += _asyncOperation_Completed;
            _asyncOperation.Failed += _asyncOperation_Failed;
        }

        /// <summary>
        /// Either starts the background operation or marks that the operation should be restarted when the in-process operation completes if 
        /// there is a in-process operation.
        /// </summary>
        public void Start()
        {
            lock (_runningAndRefreshAgainLock)
            {
                if (_running == false)
                {
                    _running = true;

                    _asyncOperation.Start();
                }
                else 
                {
                    _refreshAgain = true;

                    // The cancelled run's completion will then restart the operation instead of
                    // notifying the user interface.
                    _asyncOperation.Cancel();
                }
            }
        }

        /// <summary>
        /// Common operation performed after the background operation has completed:  Either restarts the operation or
        /// dispatches the specified event.
        /// </summary>
        /// <param name="fireHandler">Fire the specified user interface handler</param>
        /// <param name="handler">User interface event handler</param>
        private void DealWithCompletion(bool fireHandler, MethodInvoker handler)
        {
            lock (_runningAndRefreshAgainLock)
            {
                // The result of a superseded run, whether completed, cancelled or failed, never
                // reaches the handlers.
                if (_refreshAgain == true)
                {
                    _refreshAgain = false;

                    _asyncOperation.Start();
                    return;
                }

                // Cleared only when no restart is pending, so a later Start begins a new run.
                _running = false;
            }

            // The handler is queued on the target outside the lock and runs later on the target's
            // thread.
            if (fireHandler == true)
            {
                _target.BeginInvoke(handler, null);
            }
        }

        #region Handling of background-operation events
        private void _asyncOperation_Failed(object sender, ThreadExceptionEventArgs e)
        {
            DealWithCompletion(Failed != null, () => { Failed(sender, e); });
        }

        private void _asyncOperation_Completed(object sender, EventArgs e)
        {
            DealWithCompletion(Completed != null, () => { Completed(sender, e); });
        }

        private void _asyncOperation_Cancelled(object sender, EventArgs e)
        {
            DealWithCompletion(Cancelled != null, () => { Cancelled(sender, e); });
        }

        public event EventHandler Cancelled;
        public event EventHandler Completed;
        public event ThreadExceptionEventHandler Failed;
        #endregion
        ~AsyncOperationLimiter()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only an explicit Dispose unsubscribes and cancels; the finalizer path touches no other
        /// object.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                if (disposing)
                {
                    ReleaseAsyncOperation();
                }
                this._disposed = true;
            }
        }

        private void ReleaseAsyncOperation()
        {
            AsyncOperation temp = this._asyncOperation;

            if (temp != null)
            {
                temp.Cancelled -= this._asyncOperation_Cancelled;
                temp.Completed -= this._asyncOperation_Completed;
                temp.Failed -= this._asyncOperation_Failed;

                // Unsubscribed first, so the Cancelled event raised by this cancel does not reach
                // the limiter.
                this._asyncOperation.Cancel();
            }
        }
    }
}
