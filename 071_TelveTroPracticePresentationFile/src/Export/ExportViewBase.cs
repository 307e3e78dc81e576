/*
 * A Windows Forms user control that serves as the base for export views. It raises LoadData and
 * Export events for a presenter to handle, shows information and error message boxes, switches a
 * wait cursor, and shows or closes a modal progress dialog. The dialog is reached through a
 * private proxy that records AllowCancel, ImmediateUpdating and StatusMessage, and creates the
 * real ProgressIndicatorDialog only on first use, seeded with those recorded values. After
 * ShowDialog returns, the proxy disposes the dialog, so the next use builds a fresh one from the
 * last recorded state. On disposal the control also disposes its designer components, a presenter
 * that implements IDisposable, and the proxy.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.SmartControls.UserControl;
using TelveTro.Common.Glossary;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.ProgressIndicator;
namespace TelveTro.Practice.Presentation.File.Export
{
    /// <summary>
    /// Provides a base class for Presentation.File-based export views.
    /// </summary>
    /// <remarks>
    /// Since function-specific behavior is to be defined in derived classes, this type provides no method of closing the form.
    /// </remarks>
    public class ExportViewBase :
        SmartUserControl,
        IExportView
    {
        #region Inner Classes

        /// <summary>
        /// Provides an <see cref="IProgressIndicator"/> implementation for various view types in the export feature.
        /// </summary>
        private sealed class ProgressIndicatorProxy :
            Component,
            IProgressIndicator
        {
            #region Fields

            /// <summary>
            /// Null until the ProgressIndicator getter first creates the dialog.
            /// DisposeProgressIndicator sets it back to null, so each showing can start with a new
            /// instance.
            /// </summary>
            private ProgressIndicatorDialog _progressIndicator;
            /// <summary>
            /// Recorded copies of the settings, used to seed a dialog created later or recreated
            /// after a previous ShowDialog. StatusMessage starts empty.
            /// </summary>
            private string _statusMessage = string.Empty;

            private bool _allowCancel;
            private bool _immediateUpdating;

            #endregion

            #region Events

            /// <summary>
            /// Subscribers attach here rather than to the dialog, so they stay attached while the
            /// underlying dialog is disposed and recreated.
            /// </summary>
            public event EventHandler Canceled;

            #endregion

            #region Properties

            // This will be set into ProgressIndicator if and when that property has been lazy-initialized.

            public bool AllowCancel
            {
                // Even reading goes through ProgressIndicator, so a read creates the dialog if
                // none exists yet.
                get { return this.ProgressIndicator.AllowCancel; }
                set { this.ProgressIndicator.AllowCancel = this._allowCancel = value; }
            }

            public bool ImmediateUpdating
            {
                get { return this.ProgressIndicator.ImmediateUpdating; }
                set { this.ProgressIndicator.ImmediateUpdating = this._immediateUpdating = value; }
            }

            // These properties have no mediation.

            public int PercentComplete
            {
                // Unlike the other settings, the percentage is not recorded, so a value set on a
                // previous dialog is not carried over to a recreated one.
                get { return this.ProgressIndicator.PercentComplete; }
                set { this.ProgressIndicator.PercentComplete = value; }
            }

            public String StatusMessage
            {
                get { return this.ProgressIndicator.StatusMessage; }
                set { this.ProgressIndicator.StatusMessage = this._statusMessage = value; }
            }

            /// <summary>
            /// Lazily creates the dialog with a null constructor argument, then applies the
            /// recorded status, cancel and updating settings before anything else touches it.
            /// </summary>
            private ProgressIndicatorDialog ProgressIndicator
            {
                get
                {
                    if (this._progressIndicator == null)
                    {
                        this._progressIndicator = new ProgressIndicatorDialog(null)
                        {
                            StatusMessage = this._statusMessage,
                            AllowCancel = this._allowCancel,
                            ImmediateUpdating = this._immediateUpdating
                        };

                        // Relays the dialog's cancel to this proxy's Canceled event. It is
                        // unsubscribed before disposal in DisposeProgressIndicator.
                        this._progressIndicator.Canceled += this.ProgressIndicator_Canceled;
                    }

                    return this._progressIndicator;
                }
            }

            #endregion

            #region Public Methods

            // These all merely forward to ProgressIndicator, which will cause lazy-initialization.
            // If ProgressIndicator doesn't exist, it will be initialized with the current state.

            public void PerformCancel()
            {
                this.ProgressIndicator.PerformCancel();
            }

            public void UpdateProgress(object sender, ProgressChangedEventArgs e)
            {
                this.ProgressIndicator.UpdateProgress(sender, e);
            }

            public void UpdateProgress(object sender, ProgressIndicatorChangedEventArgs e)
            {
                this.ProgressIndicator.UpdateProgress(sender, e);
            }

            /// <summary>
            /// ShowDialog blocks until the dialog is closed. The dialog is then disposed, so the
            /// next call creates a new one from the recorded state.
            /// </summary>
            public void ShowDialog(IWin32Window owner)
            {
                this.ProgressIndicator.ShowDialog(owner);

                DisposeProgressIndicator();
            }

            /// <summary>
            /// Unlike the other members, Close does not create a dialog. With nothing shown it does
            /// nothing.
            /// </summary>
            public void Close()
            {
                if (this._progressIndicator != null)
                {
                    this._progressIndicator.Close();
                }
            }

            /// <summary>
            /// Raises the <see cref="Canceled"/> event.
            /// </summary>
            /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
            private void OnCanceled(EventArgs e)
            {
                if (this.Canceled != null)
                {
                    this.Canceled(this, e);
                }
            }

            #endregion

            #region Event Handlers

            private void ProgressIndicator_Canceled(object sender, EventArgs e)
            {
                this.OnCanceled(e);
            }

            #endregion

            #region IDisposable Overrides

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

            /// <summary>
            /// Hides, unhooks and disposes the dialog, then clears the field so the getter will
            /// create a fresh one. It returns early when no dialog exists, so repeated calls, such
            /// as after ShowDialog and again on Dispose, do nothing further.
            /// </summary>
            private void DisposeProgressIndicator()
            {
                if (this._progressIndicator == null)
                {
                    return;
                }

                this._progressIndicator.Hide();

                this._progressIndicator.Canceled -= this.ProgressIndicator_Canceled;
                this._progressIndicator.Dispose();
                this._progressIndicator = null;
            }

            #endregion
        }

        #endregion

        #region Designer Variables

        private System.ComponentModel.IContainer components;

        #endregion

        #region Fields

        /// <summary>
        /// One proxy per view, created with the control and released in Dispose.
        /// </summary>
        private readonly ProgressIndicatorProxy _progressIndicator = new ProgressIndicatorProxy();

        #endregion

        #region Ctor

        /// <summary>
        /// Glossary handling on the panel is turned off because translation is left to the
        /// presenter.
        /// </summary>
        public ExportViewBase()
        {
            this.InitializeComponent();

            // ReSharper disable once VirtualMemberCallInConstructor
            this.smartPanelControl.HandleGlossaryChanges = false;

            // This control will not implement translation since that will be presenter-driven.
        }

        #endregion

        #region Properties

        public IProgressIndicator ProgressIndicator
        {
            get { return this._progressIndicator; }
        }

        #endregion

        #region Events

        public event EventHandler LoadData;

        public event EventHandler Export;

        #endregion

        #region Public Methods

        /// <summary>Runs the action later on the UI thread (queued behind pending messages).</summary>
        protected void BeginInvokeAction(Action action)
        {
            BeginInvoke(action);
        }

        public virtual void CleanUp()
        {
        }

        #endregion

        #region Explicit Implementations of IExportView

        /// <summary>
        /// The base always reports true and ignores assignments. Derived views override this to
        /// actually enable or disable export.
        /// </summary>
        public virtual bool AllowExport
        {
            get
            {
                return true;
            }
            set
            {
            }
        }

        /// <summary>
        /// Focus is reset before LoadData is raised, so handlers run with the view focused whenever
        /// it can take focus.
        /// </summary>
        public virtual void LoadView()
        {
            this.ResetFocus();

            this.OnLoadData(EventArgs.Empty);
        }

        public void ShowInformation(string info)
        {
            // The box is owned by this control and titled with the product name for the current UI
            // culture.
            MessageBox.Show(this, info, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public void ShowError(string error)
        {
            MessageBox.Show(this, error, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Passing true does not return until the dialog closes, for example through a later call
        /// with false reaching the proxy's Close.
        /// </summary>
        public void IndicateProgress(bool indicate)
        {
            if (indicate)
            {
                this._progressIndicator.ShowDialog(this);
            }
            else
            {
                this._progressIndicator.Close();
            }
        }

        public void IndicateWait(bool indicate)
        {
            if (indicate)
            {
                this.Cursor = Cursors.WaitCursor;
            }
            else
            {
                this.ResetCursor();
            }
        }

        #endregion

        #region Protected Methods

        protected virtual void ResetFocus()
        {
            if (this.CanFocus)
            {
                this.Focus();
            }
        }

        /// <summary>
        /// Raises the <see cref="LoadData"/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnLoadData(EventArgs e)
        {
            if (this.LoadData != null)
            {
                this.LoadData(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="Export"/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnExport(EventArgs e)
        {
            if (this.Export != null)
            {
                this.Export(this, e);
            }
        }

        #endregion

        #region IDisposable Overrides

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.UserControl"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Designer components are disposed first, then the presenter and progress proxy, and
            // base disposal runs last.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            if (disposing)
            {
                // The presenter is disposed only when it implements IDisposable; otherwise it is
                // left alone.
                if (this.Presenter is IDisposable)
                {
                    ((IDisposable)this.Presenter).Dispose();
                }

                if (this._progressIndicator != null)
                {
                    this._progressIndicator.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer Generated Code

        /// <summary>
        /// Designer layout fixes both the control and its panel at 825 by 675 and gives the panel
        /// the system control back colour.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // smartPanelControl
            //
            this.smartPanelControl.BackColor = System.Drawing.SystemColors.Control;
            //
            // ExportViewBase
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ExportViewBase";
            this.smartPanelControl.Size = new System.Drawing.Size(825, 675);
            this.Size = new System.Drawing.Size(825, 675);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
