using System;
using System.Windows.Forms;
using System.ComponentModel;

using TelveTro.Common;
using TelveTro.Common.ProgressIndicator;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.Controls.SmartControls.UserControl;

namespace TelveTro.Practice.Presentation.File.Import
{
    /// <summary>
    /// Base class for file import views.
    /// </summary>
    /// <seealso cref="IImportView">Import view interface definition.</seealso>
    public class ImportViewBase : SmartUserControl, IImportView
    {
        #region Class Variables
        private IContainer components;

        /// <summary>
        /// One proxy lives as long as the view. The dialog it wraps may be created and destroyed
        /// many times.
        /// </summary>
        private readonly ProgressIndicatorProxy _progressIndicator =
            new ProgressIndicatorProxy();
        #endregion

        #region Construction and Finalization
        public ImportViewBase()
        {
            InitializeComponent();
        }
        #endregion

        #region IImportView Implementation
        public virtual void CleanUp()
        {
        }

        public event EventHandler LoadData;

        public event EventHandler Import;

        public IProgressIndicator ProgressIndicator
        {
            get { return _progressIndicator; }
        }

        /// <summary>
        /// Always reports true and ignores assignment. Subclasses override it to gate importing.
        /// </summary>
        public virtual bool AllowImport
        {
            get { return true; }
            set { }
        }

        /// <summary>
        /// Initial interface.
        /// </summary>
        public virtual void LoadView()
        {
            // Focus is taken before LoadData is raised, so handlers that load data run with this
            // view focused.
            ResetFocus();

            // Broadcast our intent to load data, allowing an external component
            // to load any dependent data.
            OnLoadData(EventArgs.Empty);
        }

        public void ShowInformation(string info)
        {
            MessageBox.Show(this,
                            info,
                            BrandManager.GetProductName(Formatter.CurrentUICulture),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Information);
        }

        public void ShowError(string error)
        {
            MessageBox.Show(this,
                            error,
                            BrandManager.GetProductName(Formatter.CurrentUICulture),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
        }

        /// <summary>
        /// Shows a progress indicator, indicating there is work being done.
        /// </summary>
        public void IndicateProgress(bool indicate)
        {
            if (indicate)
            {
                // Display the progress.
                _progressIndicator.ShowDialog(this);
            }
            else
            {
                // Does nothing if no dialog is open.
                _progressIndicator.Close();
            }
        }

        public void IndicateWait(bool indicate)
        {
            if (indicate)
            {
                // Setting Cursor here does not restore itself; IndicateWait(false) must be called
                // to restore it.
                Cursor = Cursors.WaitCursor;
            }
            else
            {
                ResetCursor();
            }
        }
        #endregion

        #region Protected Methods
        protected virtual void ResetFocus()
        {
            if (CanFocus)
            {
                Focus();
            }
        }
        #endregion

        #region Event Firing
        /// <summary>
        /// Fires the LoadData event, indicating that external data needs to be
        /// loaded.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnLoadData(EventArgs e)
        {
            var handler = LoadData;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Fires the Import event, indicating that rows are ready to be
        /// imported.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected virtual void OnImport(EventArgs e)
        {
            var handler = Import;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        #endregion

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // Dispose of our presenter, if applicable.
            if (disposing)
            {
                // The presenter is disposed with the view, so it must not be used after this
                // point.
                if (Presenter is IDisposable)
                {
                    ((IDisposable)Presenter).Dispose();
                }

                // Dispose of progress indicator, if applicable.
                if (_progressIndicator != null)
                {
                    _progressIndicator.Dispose();
                }
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // smartPanelControl
            // 
            this.smartPanelControl.BackColor = System.Drawing.SystemColors.Control;
            this.smartPanelControl.Size = new System.Drawing.Size(825, 675);
            // 
            // ImportViewBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ImportViewBase";
            this.Size = new System.Drawing.Size(825, 675);
            this.ResumeLayout(false);

        }
        #endregion

        #region Nested Types
        /// <summary>
        /// Class to handle showing the progress indicator dialog.  This is required because 
        /// the dialog may have to be re-created many times if the dialog is closed by an error.
        /// </summary>
        private class ProgressIndicatorProxy : Component, IProgressIndicator
        {
            #region Class Variables
            ProgressIndicatorDialog _progressIndicator;

            private string _statusMessage = String.Empty;
            private bool _allowCancel;
            private bool _immediateUpdating;
            #endregion

            #region Properties
            /// <summary>
            /// The setters store each value in a field as well as on the dialog, so a dialog
            /// created later picks them up. The getters read the dialog and may create one.
            /// </summary>
            public bool AllowCancel
            {
                get { return ProgressIndicator.AllowCancel; }
                set { ProgressIndicator.AllowCancel = _allowCancel = value; }
            }

            public event EventHandler Canceled;

            public bool ImmediateUpdating
            {
                get { return ProgressIndicator.ImmediateUpdating; }
                set { ProgressIndicator.ImmediateUpdating = _immediateUpdating = value; }
            }

            public int PercentComplete
            {
                get { return ProgressIndicator.PercentComplete; }
                // The percentage is not stored in a field, so a new dialog starts without the last
                // value.
                set { ProgressIndicator.PercentComplete = value; }
            }
            public void PerformCancel()
            {
                ProgressIndicator.PerformCancel();
            }

            public string StatusMessage
            {
                get { return ProgressIndicator.StatusMessage; }
                set { ProgressIndicator.StatusMessage = _statusMessage = value; }
            }
            #endregion

            #region Methods
            public void UpdateProgress(object sender, ProgressChangedEventArgs e)
            {
                ProgressIndicator.UpdateProgress(sender, e);
            }

            public void UpdateProgress(object sender, ProgressIndicatorChangedEventArgs e)
            {
                ProgressIndicator.UpdateProgress(sender, e);
            }

            public void ShowDialog(IWin32Window owner)
            {
                ProgressIndicator.ShowDialog(owner);
                // Runs once the modal dialog returns, so every ShowDialog uses a dialog with no
                // leftover state.
                DisposeProgressIndicator();
            }
            public void Close()
            {
                if (_progressIndicator != null)
                {
                    _progressIndicator.Close();
                }
            }
            #endregion

            #region Event Firing
            protected virtual void OnCanceled(EventArgs e)
            {
                if (Canceled != null)
                {
                    Canceled(this, e);
                }
            }
            #endregion

            #region Dispose
            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    DisposeProgressIndicator();
                }

                base.Dispose(disposing);
            }
            #endregion

            #region Private Methods
            private ProgressIndicatorDialog ProgressIndicator
            {
                get
                {
                    // Created on first use, and again after each dispose, carrying over the stored
                    // message, cancel and updating settings.
                    if (_progressIndicator == null)
                    {
                        _progressIndicator = new ProgressIndicatorDialog();

                        // Initialize our new progress indicator with any persisted values that 
                        // were previously set.
                        _progressIndicator.StatusMessage = _statusMessage;
                        _progressIndicator.AllowCancel = _allowCancel;
                        _progressIndicator.ImmediateUpdating = _immediateUpdating;

                        // Forwards the dialog's cancel to the proxy's Canceled event, so
                        // subscribers stay attached across new dialogs.
                        _progressIndicator.Canceled += new EventHandler(ProgressIndicator_Canceled);
                    }

                    return _progressIndicator;
                }
            }

            private void DisposeProgressIndicator()
            {
                if (_progressIndicator == null)
                {
                    return;
                }

                // It's possible that our progress indicator is still being displayed.  If we get an exception while
                // importing ProgressIndicator may kill itself while we are displaying a dialog to the user.  To make 
                // sure that the form closes so we can display a message box hide it now.
                _progressIndicator.Hide();

                // Unhooks the handler so a disposed dialog cannot raise Canceled on the proxy.
                _progressIndicator.Canceled -= new EventHandler(ProgressIndicator_Canceled);
                _progressIndicator.Dispose();
                // Cleared so the next access creates a new dialog instead of reusing the disposed
                // one.
                _progressIndicator = null;
            }
            #endregion

            #region Event Handlers
            private void ProgressIndicator_Canceled(object sender, EventArgs e)
            {
                OnCanceled(e);
            }
            #endregion
        }
        #endregion
    }
}
