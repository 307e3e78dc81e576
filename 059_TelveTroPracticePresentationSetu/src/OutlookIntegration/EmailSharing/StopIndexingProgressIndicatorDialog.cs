/*
 * Shows a progress dialog that waits until it can take the exclusive "SharedEmailIndexer" app
 * lock, the same lock SharedEmailIndexer obtains before it indexes. When activated, it polls for
 * the lock until it succeeds or the user cancels, then closes. OnClosed sets DialogResult to OK
 * only if the lock is held. After an OK result the lock stays held, and the caller must call
 * ReleaseAppLock to free it.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using TelveTro.Common.DataService;
using TelveTro.Common.ProgressDialog;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.EmailSharing
{
    class StopIndexingProgressIndicatorDialog : ProgressIndicatorDialog
    {
        private bool _canceled;
        private IAppLock _appLock;

        public StopIndexingProgressIndicatorDialog() : base(null)
        {
        }

        /// <summary>
        /// Does nothing when no lock is held.
        /// </summary>
        public void ReleaseAppLock()
        {
            ReleaseExclusiveEmailIndexingRights();
        }

        private bool GetExclusiveEmailIndexingRights()
        {
            if (_appLock != null)
            {
                // Already have exclusive rights.
                return true;
            }

            try
            {
                _appLock = ServiceManager.CurrentDataService.ObtainAppLock("SharedEmailIndexer", AppLockMode.Exclusive, PracticeAppConfigFile.AppLockTimeoutMilliseconds);

                if (_appLock != null)
                {
                    return true;
                }
            }
            catch (AppLockException)
            {
                // Do nothing b/c we'll try again after sleeping.
            }

            return false;
        }

        /// <summary>
        /// The wait runs on the UI thread. Application.DoEvents lets the cancel handler run and set
        /// _canceled, and the 50 ms sleep spaces out the lock attempts. Each attempt is itself
        /// given the configured lock timeout.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);

            _appLock = null;

            // Loop until this dialog closes or we get the exclusive rights.
            while (!_canceled && _appLock == null)
            {
                if (GetExclusiveEmailIndexingRights())
                {
                    break;
                }

                Application.DoEvents();

                Thread.Sleep(50);
            }

            // Closes whether or not the lock was obtained; OnClosed turns that outcome into the
            // dialog result.
            base.Close();
        }

        protected override void OnCanceled(EventArgs e)
        {
            base.OnCanceled(e);

            _canceled = true;

            base.DialogResult = DialogResult.Cancel;
        }

        private void ReleaseExclusiveEmailIndexingRights()
        {
            if (_appLock != null)
            {
                try
                {
                    _appLock.Dispose();
                }
                catch (Exception)
                {
                    // If the lock can't be released, that's ok since we're disposing the db connection which frees all 
                    // locks anyway.
                }

                _appLock = null;
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            // Holding the lock means the indexer cannot take it, so the caller gets OK; without
            // the lock the result is Cancel.
            if (_appLock != null)
            {
                // We have rights to index, so allow
                base.DialogResult = DialogResult.OK;
            }
            else
            {
                base.DialogResult = DialogResult.Cancel;
            }
        }
    }
}
