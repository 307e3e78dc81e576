/*
 * Keeps the work item that is active at construction from being deactivated until this object is
 * disposed, so a using block around code holds it active. The constructor hooks a handler that
 * cancels every Deactivating event and sets a flag in that work item's State. Dispose removes both
 * and calls ChangeStatus on the activation service.
 */
using System;
using Microsoft.Practices.CompositeUI;
using System.ComponentModel;
using TelveTro.Common.Controls.CommonShell;
using TelveTro.Common.Services;

namespace TelveTro.Common.Controls.CommonShell
{
    public class ActiveWorkItemPreserver : IDisposable
    {
        private bool _disposed = false;
        private readonly WorkItem _activeWorkItem;
        private readonly CancelableWorkItemActivationService _workItemActivationService = null;

        public ActiveWorkItemPreserver(WorkItem parentWorkItem)
            : this(parentWorkItem, false)
        {
        }

        public ActiveWorkItemPreserver(WorkItem parentWorkItem, bool allowActiveWorkItemToDeactivate)
        {
            if (!allowActiveWorkItemToDeactivate)
            {
                this._workItemActivationService = parentWorkItem.Services.Get<IWorkItemActivationService>()
                    as CancelableWorkItemActivationService;
                // If no activation service is registered, or it is not the cancelable kind,
                // _activeWorkItem stays null and Dispose does nothing.
                if (this._workItemActivationService != null)
                {
                    this._activeWorkItem = this._workItemActivationService.ActiveWorkItem;
                }
                if (this._activeWorkItem != null)
                {
                    this._activeWorkItem.Deactivating += ParentWorkItemDeactivating;
                    this._activeWorkItem.State["topic://continueactivatingnewworkitemanyways"] = true;
                }
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool disposing)
        {
            // A repeated Dispose returns here, so ChangeStatus runs at most once.
            if (_disposed)
            {
                return;
            }
            if (disposing && this._activeWorkItem != null)
            {
                this._activeWorkItem.Deactivating -= ParentWorkItemDeactivating;
                this._workItemActivationService.ChangeStatus(this._activeWorkItem);
                this._activeWorkItem.State.Remove("topic://continueactivatingnewworkitemanyways");
            }

            _disposed = true;
        }

        /// <summary>
        /// Cancelling every Deactivating event is what keeps the captured work item active.
        /// </summary>
        private static void ParentWorkItemDeactivating(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
        }
    }
}
