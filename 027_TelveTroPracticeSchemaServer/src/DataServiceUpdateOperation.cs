/*
 * Runs one save action that must not be abandoned midway, retrying it until it succeeds or is
 * cancelled. ExecuteAsynchronously builds the operation and calls OnExecute, which tries the
 * action inline and starts the progress dialog only if it fails. DoWork then retries while showing
 * an indeterminate saving message. Exceptions are sorted by
 * DataServiceOperationBase.HandleException, and a cancelled dialog invokes the caller's
 * onCancellation callback instead of throwing.
 */
using System;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.ProgressIndicator;
using TelveTro.Practice.Resources;

namespace TelveTro.PracticeSchema.Server
{
    // short-lived executor of a single uninterruptible "action" function
    public class DataServiceUpdateOperation : AsyncOperation
    {
        private readonly Func<bool> _action;
        private readonly Action _onCancellation;
        /// <summary>
        /// Set when DoWork fails so the Abort branch can rethrow it.
        /// </summary>
        private Exception _exception;

        private DataServiceUpdateOperation(Func<bool> action, Action onCancellation) : base(DataServiceOperationBase.InvocationTarget)
        {
            _action = action;
            _onCancellation = onCancellation;
        }

        protected override void DoWork() // operation that cannot be interrupted
        {
            try
            {
                OnProgressChanged(new ProgressIndicatorChangedEventArgs(-1, Strings.DataServiceUpdateOperation_SavingDataProgressMessage));
                // retry operation if failed and attempt to success, as aborting operation will leave the data in inconsistent state
                while (!TryOperation())
                    if (CancelRequested)
                    {
                        AcknowledgeCancel();
                        break;
                    }
            }
            catch (Exception e)
            {
                _exception = e;
                throw;
            }
        }

        private void OnExecute()
        {
            // do not start a dialog unless operation fails
            if (TryOperation()) return;

            var result = StartDialog();
            switch (result)
            {
                case DialogResult.Cancel:
                    // Cancellation is reported through the callback rather than an exception, so
                    // the caller returns normally.
                    _onCancellation();
                    break;

                case DialogResult.Abort:
                    ReflectionTools.PreserveStackTrace(_exception);
                    throw _exception;
            }
        }

        private bool TryOperation()
        {
            while (true)
                try
                {
                    // A false return from the action counts as failure just like a fall-through
                    // exception, so OnExecute starts the dialog and DoWork retries.
                    return _action();
                }
                catch (Exception e)
                {
                    switch (DataServiceOperationBase.HandleException(e))
                    {
                        case DataServiceOperationBase.HandleExceptionResult.UnhandledException:
                            throw;

                        case DataServiceOperationBase.HandleExceptionResult.FallThrough:
                            return false;
                    }
                }
        }

        public static void ExecuteAsynchronously(Func<bool> action, Action onCancellation)
        {
            var operation = new DataServiceUpdateOperation(action, onCancellation);
            operation.OnExecute();
        }
    }
}
