/*
 * Loads and clears the signed-in staff member's phone messages on a background worker and hands
 * the results to the view. Refresh and clear requests from the view start the same worker. A clear
 * passes the selected interaction keys, so the worker first marks them cleared and then requeries.
 * A request arriving while the worker is busy is dropped rather than queued. The completed handler
 * binds the returned dataset to the view under the "PhoneMessage" name or rethrows the worker's
 * error.
 */
namespace TelveTro.Practice.Infolets
{
    using System;

    using JetBrains.Annotations;

    using TelveTro.Practice.Presentation.Setup.ManageClients;
    using TelveTro.PracticeSchema;

    /// <summary>
    /// Provides the Presenter functionality for working with the <see cref="PhoneMessagePortlet"/>.
    /// </summary>
    public class PhoneMessagePortletPresenter
        : IDisposable
    {
        private readonly System.ComponentModel.BackgroundWorker worker;
        private readonly IViewPhoneMessagePortlet view;
        private readonly ITaskPhoneMessage task;

        /// <summary>
        /// Initializes a new instance of the <see cref="PhoneMessagePortletPresenter"/> class.
        /// </summary>
        /// <param name="portletView">The <see cref="IViewPhoneMessagePortlet"/>.</param>
        public PhoneMessagePortletPresenter([NotNull]IViewPhoneMessagePortlet portletView)
        {
            if (portletView == null)
            {
                throw new ArgumentNullException("portletView");
            }

            // The task is created against whichever data service is current at construction time.
            this.task = new PhoneMessagePortletTask(ServiceManager.CurrentDataService);

            this.view = portletView;
            this.view.RefreshRequested += this.view_RefreshRequested;
            this.view.MessagesCleared += this.view_MessagesCleared;

            this.worker = new System.ComponentModel.BackgroundWorker();
            this.worker.DoWork += this.worker_DoWork;
            this.worker.RunWorkerCompleted += this.worker_RunWorkerCompleted;
        }

        private void worker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            var staffKey = ServiceManager.CurrentAuthorization.StaffKey;

            // guard against no return values
            if (e.Argument != null)
            {
                var messageKeys = (int[])e.Argument;
                this.task.ClearPhoneMessages(messageKeys);
            }

            // Runs after any clearing, so the returned set already excludes messages just cleared;
            // null means no extra filter.
            e.Result = this.task.GetStaffPhoneMessages(staffKey, null);
        }

        private void worker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                // Wraps the worker's exception and throws it from the completion handler.
                throw new BackgroundThreadException(e.Error);
            }

            this.view.SetInteractionBinding(e.Result, "PhoneMessage");
        }

        private void view_RefreshRequested(object sender, EventArgs e)
        {
            // RunWorkerAsync throws when the worker is already running, so overlapping requests
            // are ignored.
            if (this.worker.IsBusy) { return; }

            this.worker.RunWorkerAsync();
        }

        private void view_MessagesCleared(object sender, PhoneMessageViewEventArgs e)
        {
            if (this.worker.IsBusy) { return; }

            this.worker.RunWorkerAsync(e.SelectedInteractionKeys);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.worker.Dispose();
            }
        }
    }
}
