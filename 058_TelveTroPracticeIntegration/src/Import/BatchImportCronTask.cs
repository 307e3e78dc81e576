using System;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Log;
using TelveTro.Common.ProgressDialog;

namespace TelveTro.Practice.Integration.Import
{
    /// <summary>
    /// Schedules the batch import: one BatchImportAsyncOperation, built once, is restarted on every
    /// firing.
    /// </summary>
    public class BatchImportCronTask : CronTaskChime, IDisposable
    {
        #region TaskState Enumeration

        private enum TaskState
        {
            None,
            Processing,
            Done,
        }

        #endregion

        private TaskState _state;
        private bool _disposed;
        private BatchImportAsyncOperation _operation;
        /// <summary>
        /// Static, so the configured delay is read once and shared by all instances; for example,
        /// 300 seconds places each later firing five minutes after its base time.
        /// </summary>
        private static readonly TimeSpan _waitTimeSpan = TimeSpan.FromSeconds(AppConfigFile.IntegrationAutoImportDelaySeconds);
        private Form _target = new Form();

        #region Constructors and Destructor

        public BatchImportCronTask()
        {
            // Create the operation.
            _operation = new BatchImportAsyncOperation(_target, IntegrationDataFacade.GetAutomaticallyImportedTypes());
            _operation.Completed += Operation_Completed;
            _operation.Cancelled += Operation_Cancelled;
            _operation.Failed += Operation_Failed;
            _operation.Imported += Operation_Imported;

            // This is done to ensure the handle has been created for the main thread of execution.
            // BatchImportAsyncOperation is our __worker thread__.
            var handle = _target.Handle;

            // Run the operation at the next cron execution.
            this.NextFireTime = DateTime.Now;
        }

        ~BatchImportCronTask()
        {
            Dispose(false);
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        public event ImportedEventHandler Imported;

        public override void ComputeNextFireTime(DateTime baseTime)
        {
            switch (_state)
            {
            case TaskState.None:

                // The first time through, set the beginning time to the baseTime.
                // The fact that the import may take forever isn't a factor.
                // I can't count on the system not being busy at startup,
                // so running immediately is the only way to go.
                NextFireTime = baseTime;
                break;
                
            // _state never returns to None, so only the first firing is immediate; a firing that
            // lands while a run is still going returns early in TaskAction.
            case TaskState.Processing:
                
            case TaskState.Done:
                
                NextFireTime = baseTime + _waitTimeSpan;
                break;
            } // switch
        }

        public override void CancelTask()
        {
            // Nothing happens unless a run is in progress.
            if (_state == TaskState.Processing)
            {
                // Attempt to cancel the task.
                _operation.CancelAndWait();
            } // if
        }

        protected override void TaskAction()
        {
            // Completed, Cancelled and Failed are the only handlers that set Done, so a run that
            // never raises one of them blocks every later firing.
            if (_state == TaskState.Processing)
            {
                // Do not start another operation while there is already one running.
                return;
            } // if

            _state = TaskState.Processing;

            // Start processing.
            try
            {
                _operation.Start();
            }
            catch (AsyncOperation.AlreadyRunningException ex)
            {
                Logger.Info(ex.Message);
                // A run already in progress will still raise one of the completion events that
                // sets Done.
                _state = TaskState.Processing;
            } // try
        }

        /// <summary>
        /// Handlers are removed first so a run finishing during disposal does not touch this task.
        /// Cancel does not wait, so the form is disposed only if the run has already ended. The
        /// finalizer path touches nothing.
        /// </summary>
        protected virtual void Dispose(Boolean disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // Unsubscribe from events.
                    _operation.Completed -= Operation_Completed;
                    _operation.Cancelled -= Operation_Cancelled;
                    _operation.Failed -= Operation_Failed;
                    _operation.Imported -= Operation_Imported;

                    // Cancel the operation.
                    _operation.Cancel();

                    // Dispose the target form if the operation has terminated.
                    if (_operation.IsDone && _target != null)
                    {
                        _target.Dispose();
                    } // if

                    _target = null;
                } // if

                _disposed = true;
            } // if
        }

        private void OnImported(ImportedEventArgs e)
        {
            if (Imported != null)
            {
                Imported(this, e);
            } // if
        }

        private void Operation_Completed(object sender, EventArgs e)
        {
            _state = TaskState.Done;
        }

        private void Operation_Cancelled(object sender, EventArgs e)
        {
            _state = TaskState.Done;
        }

        private void Operation_Failed(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            _state = TaskState.Done;

            Logger.Warning(e.Exception);
        }

        private void Operation_Imported(object sender, ImportedEventArgs e)
        {
            OnImported(e);
        }
    }
}
