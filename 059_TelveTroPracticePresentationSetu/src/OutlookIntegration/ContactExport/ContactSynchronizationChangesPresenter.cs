/*
 * Coordinates one contact synchronization between practice contacts and an Outlook folder through
 * a single shared instance. CalculateChangesAsync starts a fast or slow change-calculation
 * operation; its Completed handler hands the changes to the view, and the view's commit request
 * starts an apply operation on the view's Changes. The ManualResetEvent _calculating is reset
 * while a run is active and set again when an operation is cancelled or fails, when the apply
 * completes, or when Shutdown runs, so a new calculation first cancels and waits out the previous
 * one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Log;
using TelveTro.Common.ProgressDialog;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.ContactExport {
    internal class ContactSynchronizationChangesPresenter : IDisposable {
        #region Type Members

        /// <summary>
        /// Created once by the static constructor and exposed through Instance; the private
        /// constructor prevents other instances, so every caller shares the fields below.
        /// </summary>
        private static readonly ContactSynchronizationChangesPresenter _instance;

        #endregion

        static ContactSynchronizationChangesPresenter() {
            _instance = new ContactSynchronizationChangesPresenter();
        }

        private ContactSynchronizationChangesPresenter() {
        }

        public static ContactSynchronizationChangesPresenter Instance {
            get { return _instance; }
        }

        #region Private Members

        private OutlookFolderReference _folder;
        private IList<int> _practiceContactsToSync;
        private ContactType _importAsContactType;
        private ApplyChangesAsyncOperation _applyChangesOperation;
        private ChangeCalculatorBaseAsyncOperation _calculateChangesOperation;
        private ISynchronizeInvoke _mainThreadInvoker;
        private int _staffKey;
        private bool _showDialog;
        private Form _owner;
        private ContactSynchronizationChangesForm _view;
        private bool _disposed;
        /// <summary>
        /// Signaled means idle; it starts signaled so the first CalculateChangesAsync call does not
        /// wait.
        /// </summary>
        private readonly ManualResetEvent _calculating = new ManualResetEvent(true);
        /// <summary>
        /// Serializes the check, cancel and reset steps so two concurrent callers cannot both pass
        /// the idle check before either resets the event.
        /// </summary>
        private readonly object _cancelCalculatingLock = new object();


        #endregion

        #region Public Interface

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the managed path, with disposing true, cancels running operations and closes the
        /// event; the finalizer path just marks the object disposed. Shutdown runs before _disposed
        /// is set, because Shutdown returns early once the flag is true.
        /// </summary>
        private void Dispose(bool disposing) {
            if(_disposed) {
                return;
            }
            if(disposing) {
                Shutdown();
                _calculating.Close();
            }
            _disposed = true;
        }

        ~ContactSynchronizationChangesPresenter() {
            Dispose(false);
        }

        public void CalculateChangesAsync([NotNull] ContactSynchronizationChangesForm view, int staffKey, [NotNull] OutlookFolderReference folder, [NotNull] IList<int> practiceContactKeys, ContactType importAsContactType, [NotNull] Form owner, [NotNull] ISynchronizeInvoke mainThreadInvoker, bool preferFastSync, bool showDialog) {
            if(_disposed) {
                return;
            }
            // If a run is still active, Shutdown cancels and waits for both operations and sets
            // the event in its finally block, so the following WaitOne returns; Reset then marks
            // this call's run as active.
            lock (_cancelCalculatingLock) {
                if(!_calculating.WaitOne(0, false)) {
                    Shutdown();
                    _calculating.WaitOne();
                }
                _calculating.Reset();
            }
            _folder = folder;
            _practiceContactsToSync = practiceContactKeys;
            _owner = owner;
            _mainThreadInvoker = mainThreadInvoker;
            _importAsContactType = importAsContactType;
            _staffKey = staffKey;
            // Unhooks the previous view so its buttons no longer drive this presenter once it is
            // replaced.
            if(_view != null) {
                _view.ViewChangeDetails -= View_ViewChangeDetails;
                _view.CommitRequested -= View_CommitRequested;
                _view.CancelRequested -= View_CancelRequested;
            }
            _view = view;
            _view.ViewChangeDetails += View_ViewChangeDetails;
            _view.CommitRequested += View_CommitRequested;
            _view.CancelRequested += View_CancelRequested;
            // A fast calculation needs the time of the last slow sync as its baseline, so when no
            // time is recorded the slow path is used even if fast sync is preferred.
            if(preferFastSync && ContactSynchronizationMonitor.Instance.LastSlowSyncUtc != null) {
                _calculateChangesOperation = new ChangeCalculatorFastAsyncOperation(owner);
                _calculateChangesOperation.Initialize(_importAsContactType, _practiceContactsToSync, _folder, ContactSynchronizationMonitor.Instance.LastSlowSyncUtc.Value);
            } else {
                _calculateChangesOperation = new ChangeCalculatorSlowAsyncOperation(owner);
                _calculateChangesOperation.Initialize(_importAsContactType, _practiceContactsToSync, _folder, null);
            }
            _calculateChangesOperation.Cancelled += calculateChanges_Cancelled;
            _calculateChangesOperation.Completed += calculateChanges_Completed;
            _calculateChangesOperation.Failed += calculateChanges_Failed;
            // Kept because calculateChanges_Completed passes it on to ShowChanges.
            _showDialog = showDialog;
            if(_showDialog) {
                _calculateChangesOperation.StartDialog(owner);
            } else {
                _calculateChangesOperation.Start();
            }
        }

        /// <summary>
        /// Releases any previous apply operation first so its late events are not handled, then
        /// applies the view's Changes list, which calculateChanges_Completed assigned and the view
        /// holds.
        /// </summary>
        private void ApplyChangesAsync(IWin32Window owner) {
            ReleaseApplyChangesOperation();
            _applyChangesOperation = new ApplyChangesAsyncOperation(_mainThreadInvoker);
            _applyChangesOperation.Initialize(_mainThreadInvoker, _folder, _view.Changes);
            _applyChangesOperation.Cancelled += applyChanges_Cancelled;
            _applyChangesOperation.Completed += applyChanges_Completed;
            _applyChangesOperation.Failed += applyChanges_Failed;
            _applyChangesOperation.StartDialog(owner);
        }

        /// <summary>
        /// Shows the field-level detail of one change in a modal dialog owned by the view; the
        /// using block disposes the dialog once it closes.
        /// </summary>
        private void View_ViewChangeDetails(object sender, ViewChangeDetailsEventArgs e) {
            using(var dlg = new ContactSynchronizationFieldChangesForm()) {
                dlg.CurrentStaffKey = _staffKey;
                dlg.SynchronizationChange = e.SynchronizationChange;
                dlg.DisplayDoNotShowCheckbox = false;
                dlg.ShowDialog(_view);
            }
        }

        private void View_CancelRequested(object sender, EventArgs e) {
            _view.Close(DialogResult.Cancel);
        }

        private void View_CommitRequested(object sender, EventArgs e) {
            ApplyChangesAsync(_view);
        }



        /// <summary>
        /// Cancels and waits for both operations, then drops them and their handlers. The finally
        /// block sets _calculating even if a cancel throws, so a pending CalculateChangesAsync is
        /// not left waiting.
        /// </summary>
        public void Shutdown() {
            try {
                if(_disposed) {
                    return;
                }
                if(_calculateChangesOperation != null) {
                    _calculateChangesOperation.CancelAndWait();
                }
                if(_applyChangesOperation != null) {
                    _applyChangesOperation.CancelAndWait();
                }
                ReleaseCalculateChangesOperation();
                ReleaseApplyChangesOperation();
            } finally {
                _calculating.Set();
            }
        }

        private void ReleaseCalculateChangesOperation() {
            // Unsubscribing before clearing the field keeps the finished operation from calling
            // back into this presenter.
            if(_calculateChangesOperation != null) {
                _calculateChangesOperation.Cancelled -= calculateChanges_Cancelled;
                _calculateChangesOperation.Completed -= calculateChanges_Completed;
                _calculateChangesOperation.Failed -= calculateChanges_Failed;
                _calculateChangesOperation = null;
            }
        }

        private void ReleaseApplyChangesOperation() {
            if(_applyChangesOperation != null) {
                _applyChangesOperation.Cancelled -= applyChanges_Cancelled;
                _applyChangesOperation.Completed -= applyChanges_Completed;
                _applyChangesOperation.Failed -= applyChanges_Failed;
                _applyChangesOperation = null;
            }
        }

        private void applyChanges_Cancelled(object sender, EventArgs e) {
            // Ignores events from an operation that has since been replaced or released.
            if(!ReferenceEquals(sender, _applyChangesOperation)) {
                return;
            }
            _view.Close(DialogResult.Cancel);
            _calculating.Set();
        }

        private void applyChanges_Failed(object sender, ThreadExceptionEventArgs e) {
            var asyncOperation = sender as ApplyChangesAsyncOperation;
            if(asyncOperation == null || !ReferenceEquals(asyncOperation, _applyChangesOperation)) {
                return;
            }
            try {
                Logger.Warning(e.Exception);
                // Even on failure, any collected errors are shown and the view closes with OK; the
                // finally block marks the presenter idle.
                if(asyncOperation.Errors.Count > 0) {
                    _view.Errors = asyncOperation.Errors;
                    _view.ShowErrors(_view);
                }
                _view.Close(DialogResult.OK);
            }
            finally {
                _calculating.Set();
            }
        }

        private void applyChanges_Completed(object sender, EventArgs e) {
            var asyncOperation = sender as ApplyChangesAsyncOperation;
            if(asyncOperation == null || !ReferenceEquals(asyncOperation, _applyChangesOperation)) {
                return;
            }
            try {
                if(asyncOperation.Errors.Count > 0) {
                    _view.Errors = asyncOperation.Errors;
                    _view.ShowErrors(_view);
                }
                _view.Close(DialogResult.OK);
            } finally {
                _calculating.Set();
            }
        }

        private void calculateChanges_Cancelled(object sender, EventArgs e) {
            var asyncOperation = sender as ChangeCalculatorBaseAsyncOperation;
            if(asyncOperation == null || !ReferenceEquals(asyncOperation, _calculateChangesOperation)) {
                return;
            }
            try {
                // A cancelled calculation is dropped without updating the view, and the finally
                // block marks the presenter idle even if unsubscribing throws.
                ReleaseCalculateChangesOperation();
            } finally {
                _calculating.Set();
            }
        }

        private void calculateChanges_Failed(object sender, ThreadExceptionEventArgs e) {
            var asyncOperation = sender as ChangeCalculatorBaseAsyncOperation;
            if(asyncOperation == null || !ReferenceEquals(asyncOperation, _calculateChangesOperation)) {
                return;
            }
            try {
                Logger.Warning(e.Exception);
                ReleaseCalculateChangesOperation();
            } finally {
                _calculating.Set();
            }
        }

        private void calculateChanges_Completed(object sender, EventArgs e) {
            var asyncOperation = sender as ChangeCalculatorBaseAsyncOperation;
            if(asyncOperation == null || !ReferenceEquals(asyncOperation, _calculateChangesOperation)) {
                return;
            }
            // A non-null empty change list means both sides already match, so the current time is
            // recorded as the baseline for later fast calculations; a null list leaves the
            // baseline unchanged.
            if(asyncOperation.Changes != null && asyncOperation.Changes.Count == 0) {
                ContactSynchronizationMonitor.Instance.LastSlowSyncUtc = DateTime.UtcNow;
            }
            // _calculating is not set here: the run stays active while the view shows the changes,
            // until the apply operation ends or Shutdown runs.
            if(_view != null) {
                _view.Changes = asyncOperation.Changes;
                _view.ShowChanges(_owner, _showDialog);
            }
        }
        #endregion
    }
}
