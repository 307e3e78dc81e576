using System;
using System.Windows.Forms;
using System.Threading;

using TelveTro.Common.ProgressDialog;
using JetBrains.Annotations;
using TelveTro.Common.ProgressIndicator;

namespace TelveTro.Common.Controls
{
    /// <summary>
    /// Provides usefull tooling for multi-threading
    /// </summary>
    public static class ThreadTools
    {
        /// <summary>
        /// Execute a given function on a background thread while blocking the user, and displaying a
        /// busy indicator. In the case of an exception from the operation
        /// the exception will be re-thrown.
        /// </summary>
        /// <typeparam name="ResultType">The type of result to expect from the function</typeparam>
        /// <param name="operation">The function to call</param>
        /// <param name="busyStatusMessage">Optional status message that is displayed in the progress dialog.</param>
        /// <returns>The result of the operation (re-thrown if the operation threw an exception)</returns>
        [CanBeNull]
        public static ResultType CallWithModalBusyIndicator<ResultType>([NotNull] Func<ResultType> operation, [CanBeNull] string busyStatusMessage = null)
        {
            if (null == operation) throw new ArgumentNullException("operation");

            // The worker writes this and it is read only after the operation has finished. If the
            // operation throws, the exception is rethrown, so this default is never returned.
            ResultType result = default(ResultType);
            // A lambda with no parameter binds to the MethodInvoker overload, so there is no
            // owner, no cancel and a 3000 ms delay.
            CallWithModalBusyIndicator(() =>
                                           {
                                               result = operation();
                                           }, busyStatusMessage);
            return result;
        }

        /// <summary>
        /// Execute a given method on a background thread while blocking the user with a modal
        /// progress dialog. If the cancel parameter is specified, the user can cancel the operation
        /// and it will be abandonned (not necessarily stopped). In the case of an exception
        /// from the operation the exception will be re-thrown.
        /// </summary>
        /// <param name="operation">Delegate to be executed on another thread.</param>
        /// <param name="cancel">Delegate to be called if the user cancels the operation</param>
        /// <param name="owner">The form that will own the busy indicator dialog (or null/Application.Mainform)</param>
        /// <param name="busyStatusMessage">Optional status message that is displayed in the progress dialog.</param>
        public static void CallWithModalBusyIndicator(
            [NotNull]Action<ReportProgress> operation,
            [CanBeNull]Action cancel,
            [CanBeNull]Form owner,
            [CanBeNull]string busyStatusMessage = null)
        {
            // The dialog appears only if the operation runs longer than 3000 ms.
            CallWithModalBusyIndicator(operation, cancel, owner, 3000, busyStatusMessage);
        }

        /// <summary>
        /// Execute a given method on a background thread while blocking the user with a modal
        /// busy indicator window. If the cancel parameter is specified, the user
        /// can cancel the operation and it will be abandonned (not necessarily stopped).
        /// In the case of an exception from the operation the exception will be re-thrown.
        /// </summary>
        /// <param name="operation">Delegate to be executed on another thread.</param>
        /// <param name="cancel">Delegate to be called if the user cancels the operation</param>
        /// <param name="owner">The form that will own the progress dialog (or null/Application.Mainform)</param>
        /// <param name="initialDelay">The initial delay (in ms) before showing the dialog (glass).  Use 0 for no delay, -1 to never show the dialog.</param>
        /// <param name="busyStatusMessage">Optional status message that is displayed in the busy indicator.</param>
        public static void CallWithModalBusyIndicator(
            [NotNull]Action<ReportProgress> operation,
            [CanBeNull]Action cancel,
            [CanBeNull]Form owner,
            int initialDelay,
            [CanBeNull]string busyStatusMessage = null)
        {
            // The dialog is shown modal to the owner, so the owner must still have a live window
            // handle.
            if ((null != owner) && (owner.IsDisposed))
                throw new ArgumentException("owner is disposed.", "owner");
            if ((null != owner) && (!owner.IsHandleCreated))
                throw new ArgumentException("owner has no handle.", "owner");
            if (initialDelay == -1)
                throw new ArgumentException("initialDelay must be >= 0");

            Cursor currentCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            // operationCompleted lets the caller skip the dialog when the work ends within
            // initialDelay. dialogSkippedOrActive is set either when the dialog is activated or in
            // the finally below when no dialog was shown.
            var operationCompleted = new ManualResetEvent(false);
            var dialogSkippedOrActive = new ManualResetEvent(false);

            Exception exception = null;
            ProgressIndicatorDialog busyDialog = null;
            ProgressIndicatorChangedEventArgs lastProgressChange = null;


            // Before the dialog is active, only the latest report is kept in lastProgressChange
            // and applied when the dialog is built. Afterwards each report is marshalled to the
            // dialog's thread with Invoke. If the dialog was skipped, busyDialog stays null and
            // reports are dropped.
            ReportProgress report = delegate(int percentComplete, string statusMessage)
            {
                if (dialogSkippedOrActive.WaitOne(0, false))
                {
                    ProgressIndicatorDialog toNotify;
                    // This pairs with the lock in the Activated handler so the worker sees
                    // busyDialog once it is published.
                    lock (dialogSkippedOrActive)
                        toNotify = busyDialog;
                    if (null != toNotify)
                        toNotify.Invoke(new ProgressIndicatorChangedEventHandler(toNotify.UpdateProgress),
                                        new object[] { null, new ProgressIndicatorChangedEventArgs(percentComplete, statusMessage) });
                }
                else
                    lastProgressChange = new ProgressIndicatorChangedEventArgs(percentComplete, statusMessage);
            };

            WaitCallback threadProc =
                delegate
                {
                    try
                    {
                        operation(report);
                    }
                    catch (Exception oopsy)
                    {
                        exception = oopsy;
                    }
                    finally
                    {
                        // Completion is signalled first so the caller can skip the dialog. The
                        // worker then waits until the dialog is active or skipped. Without that
                        // wait busyDialog could still be null, and the dialog would never be
                        // closed.
                        operationCompleted.Set();
                        dialogSkippedOrActive.WaitOne();
                        ProgressIndicatorDialog dialog;
                        lock (dialogSkippedOrActive)
                        {
                            dialog = busyDialog;
                        }
                        try
                        {
                            if (null != dialog)
                                dialog.Invoke(new MethodInvoker(() => (dialog).DialogResult = DialogResult.OK));
                        }
                        catch (InvalidOperationException)
                        {
                            // The dialog was already closed and disposed, so there is nothing to close.
                        }
                    }
                };

            try
            {
                if (!ThreadPool.QueueUserWorkItem(threadProc))
                    throw new ApplicationException("Internal failure: Failed to enqueue work on thread pool.");

                // True means the operation finished within initialDelay, so no dialog is shown at
                // all. With 0 the dialog appears unless the work is already done.
                if (!operationCompleted.WaitOne(initialDelay, false))
                {
                    // The dialog is created on the caller's thread. Only its Activated handler
                    // hands it to the worker, so Invoke never targets a window without a handle.
                    using (var dialog = new ProgressIndicatorDialog(null))
                    {
                        // dialog has been shown by WaitOne(initialDelay) timeout, so now is the
                        // right time to notify it using worker thread. Otherwise, we get:
                        // "Current thread is not owner".
                        dialog.Activated += (s, e) =>
                        {
                            lock (dialogSkippedOrActive)
                                busyDialog = dialog;
                            dialogSkippedOrActive.Set();
                        };

                        if (null != cancel)
                        {
                            // Cancel only runs the callback. Nothing here stops the worker thread.
                            dialog.Canceled += (s, e) => cancel();
                            dialog.AllowCancel = true;
                        }

                        // The value is copied once because the worker may replace
                        // lastProgressChange at any time before activation.
                        ProgressIndicatorChangedEventArgs progressChange = lastProgressChange;
                        if (progressChange != null)
                        {
                            dialog.ImmediateUpdating = true;
                            dialog.UpdateProgress(null, progressChange);
                            dialog.ImmediateUpdating = false;
                            lastProgressChange = null;
                        }
                        if (!string.IsNullOrEmpty(busyStatusMessage))
                        {
                            dialog.StatusMessage = busyStatusMessage;
                        }
                        dialog.ShowDialog(owner);
                        lock (dialogSkippedOrActive)
                            busyDialog = null;
                    }
                }
            }
            finally
            {
                // This is set in finally so a worker waiting at the end is released when no dialog
                // was shown or when showing it threw. Otherwise that pool thread would block
                // forever.
                dialogSkippedOrActive.Set();
            }
            Cursor.Current = currentCursor;

            if (null != exception)
            {
                // Use this technique, rather than generic throw to preserve the stack trace correctly.
                ReflectionTools.PreserveStackTrace(exception);
                throw exception; // <------------- Exception rethrown here on user's thread!
            }
        }


        /// <summary>
        /// Call a MethodInvoker using the modal duplicator dialog box to prevent the user from cancelling.
        /// </summary>
        /// <param name="operation">The operation to perform using a MethodInvoker.</param>
        /// <param name="busyStatusMessage">Optional status message that is displayed in the progress dialog.</param>
        public static void CallWithModalBusyIndicator([NotNull]MethodInvoker operation, [CanBeNull]string busyStatusMessage = null)
        {
            if (operation == null)
            {
                throw new ArgumentNullException("operation");
            }

            // The progress reporter is ignored. The call uses no cancel, no owner and the default
            // 3000 ms delay.
            CallWithModalBusyIndicator(progressChangedHandler => operation.Invoke(), null, null, busyStatusMessage);
        }
    }
}
