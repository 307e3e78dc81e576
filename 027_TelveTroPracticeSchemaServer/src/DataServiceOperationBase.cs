/*
 * Runs data-service calls with retries and user prompts around failures. ExecuteAsynchronously
 * wraps a delegate in a DataServiceOperation<T>, whose OnExecute tries it once inline and only on
 * failure starts the AsyncOperation dialog, where DoWork keeps retrying. TryOperation and the
 * shared static HandleException sort each exception into fall-through, repeat or unhandled. One
 * static lock both limits the retry confirmation to one message box at a time and guards lazy
 * creation of the Form used as invocation target.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.ProgressDialog;

namespace TelveTro.PracticeSchema.Server
{
    [CLSCompliant(false)]
    public abstract class DataServiceOperationBase : AsyncOperation
    {
        private static readonly object _asyncLock = new object();
        private static ISynchronizeInvoke _target;
        /// <summary>
        /// Holds the exception that ended DoWork so OnExecute can rethrow or wrap it after the
        /// dialog closes.
        /// </summary>
        private Exception _exception;

        protected DataServiceOperationBase() : base(InvocationTarget)
        {

        }

        protected override void DoWork()
        {
            try
            {
                // Keeps the cancel-and-close prompt to at most one showing; if the user declines,
                // retries go on regardless of further cancel requests.
                var cancelAndKillPromptShown = false;
                // retry operation if failed. better to let SQL Server and Windows work on it while user is unaware
                while (!TryOperation())
                    if (!cancelAndKillPromptShown && CancelRequested)
                    {
                        var info = Formatter.CurrentUICulture;
                        var productName = BrandManager.GetProductName(info);

                        // Answering Yes ends the whole process at once rather than cancelling just
                        // this operation.
                        if (MessageBox.Show(null,
                                string.Format(Formatter.CurrentCulture, SqlServer.SqlServerStrings.DataServiceOperationBase_CancelAndClosePrompt(info), productName),
                                productName,
                                MessageBoxButtons.YesNo) == DialogResult.Yes)
                            Process.GetCurrentProcess().Kill();
                        cancelAndKillPromptShown = true;
                    }
            }
            catch (Exception e)
            {
                _exception = e;
                throw;
            }
        }

        protected abstract bool Operation();

        private void OnExecute()
        {
            // do not start a dialog unless operation fails
            if (TryOperation())
                return;

            var result = StartDialog();
            // Any result other than Cancel or Abort returns normally, leaving whatever result the
            // operation stored.
            switch (result)
            {
                case DialogResult.Cancel:
                    // Wraps the stored exception, which stays null if DoWork never threw.
                    throw new ApplicationException(SqlServer.SqlServerStrings.DataServiceOperationBase_UserCancelledOperationError(Formatter.CurrentUICulture), _exception);

                case DialogResult.Abort:
                    ReflectionTools.PreserveStackTrace(_exception);
                    throw _exception;
            }
        }

        private bool TryOperation()
        {
            // RepeatOperation has no case below, so it leaves the switch and the loop calls
            // Operation again; only UnhandledException escapes and only FallThrough yields false.
            while (true)
                try
                {
                    return Operation();
                }
                catch (Exception e)
                {
                    switch (HandleException(e))
                    {
                        case HandleExceptionResult.UnhandledException:
                            throw;

                        case HandleExceptionResult.FallThrough:
                            return false;
                    }
                }
        }

        internal static HandleExceptionResult HandleException(Exception exception)
        {
            // A non-negative value from FallThroughDelay means the error is to be waited out: the
            // thread sleeps for that value and the caller gets false without any prompt.
            var seconds = DataService.FallThroughDelay(exception);
            if (seconds >= 0)
            {
                Thread.Sleep(seconds);
                return HandleExceptionResult.FallThrough;
            }

            if (DataService.CanRetryFrom(exception))
            {
                // Only the thread that gets the lock shows the prompt; concurrent failures block
                // on the lock until that message box closes, then sleep and repeat without asking.
                if (Monitor.TryEnter(_asyncLock))
                {
                    try
                    {
                        var info = Formatter.CurrentUICulture;
                        var productName = BrandManager.GetProductName(info);
                        if (MessageBox.Show(null,
                                string.Format(Formatter.CurrentCulture, SqlServer.SqlServerStrings.DataServiceOperationBase_HandleExceptionPrompt(info), productName, exception.Message),
                                productName,
                                MessageBoxButtons.YesNo) == DialogResult.No)
                        {
                            // Declining a non-transient error lets it escape to the caller;
                            // declining a transient one kills the process.
                            if (!DataService.IsTransientException(exception))
                                return HandleExceptionResult.UnhandledException;
                            
                            Process.GetCurrentProcess().Kill();
                        }
                    }
                    finally
                    {
                        Monitor.Exit(_asyncLock);
                    }
                }
                else
                    lock (_asyncLock)
                    {
                        //just wait until callers of previous confirmation dialog close and release lock to avoid displaying more than one dialog to user
                    }
                // Reached after Yes, or after waiting out another thread's prompt; pauses one
                // second before the caller repeats.
                Thread.Sleep(1000);
                return HandleExceptionResult.RepeatOperation;
            }

            return HandleExceptionResult.UnhandledException;
        }

        public static bool IsFallThroughMessage(int? sqlExceptionNumber) => DataService.FallThroughDelay(sqlExceptionNumber) >= 0;

        /// <summary>
        /// True only for SQL error number 64.
        /// </summary>
        public static bool IsSqlWarningMessage(SqlException sqlException) => sqlException.Number == 64;

        #region result

        internal enum HandleExceptionResult
        {
            UnhandledException,
            RepeatOperation,
            FallThrough = 3
        }

        #endregion result

        #region Asynchronous operation implementation

        internal static ISynchronizeInvoke InvocationTarget
        {
            get
            {
                // Creates the Form on first access from whichever thread reads it; it shares
                // _asyncLock with the retry prompt, so a reader waits while that message box is
                // open.
                lock (_asyncLock)
                    if (_target == null)
                        _target = new Form();
                return _target;
            }
        }

        private class DataServiceOperation<T> : DataServiceOperationBase
        {
            private readonly Func<T> _op;
            private T _result;

            public DataServiceOperation(Func<T> op) => _op = op;

            /// <summary>
            /// Stores the delegate's result and reports success; failures arrive only as exceptions
            /// handled by TryOperation.
            /// </summary>
            protected override bool Operation()
            {
                _result = _op.Invoke();
                return true;
            }

            public T Execute()
            {
                OnExecute();
                return _result;
            }
        }

        internal static T ExecuteAsynchronously<T>(Func<T> op)
        {
            var operation = new DataServiceOperation<T>(op);
            return operation.Execute();
        }

        /// <summary>
        /// Adapts an Action to the generic path by returning a placeholder true that is discarded.
        /// </summary>
        internal static void ExecuteAsynchronously(Action op) => ExecuteAsynchronously(() =>
                                                                                       {
                                                                                           op();
                                                                                           return true;
                                                                                       });

        #endregion Asynchronous operation implementation
    }
}
