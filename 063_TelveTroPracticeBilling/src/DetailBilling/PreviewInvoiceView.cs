/*
 * Previews the current invoice in a report viewer hosted inside smartPanelControl, and prints it
 * through ReportOutputManager. OpenPreview checks the presenter's invoice totals and creates and
 * docks a single MultiReportViewer on first use, then reuses it. It then has the presenter prepare
 * data and passes the resulting report information to the viewer. Print keeps the generator info
 * in _printInvoiceInfo only while the output manager runs, because the IReportOutputSender
 * callbacks read it during that call. Errors are shown in a message box and logged through
 * HandleException, and a print with no errors raises InvoicePrinted.
 */
using System;
using System.Windows.Forms;
using System.Data;

using TelveTro.Common.Log;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.Common.DataService;
using TelveTro.Common.Controls.SmartControls.UserControl;

using TelveTro.Practice.Reports;
using TelveTro.Practice.Reports.ReportOutput;
using TelveTro.Practice.Reports.ReportViewer;

namespace TelveTro.Practice.Billing.DetailBilling
{
    /// <summary>
    /// Summary description for PreviewInvoiceView.
    /// </summary>
    public class PreviewInvoiceView : DetailBillingViewBase, IPreviewInvoiceView, IReportOutputSender, ITranslator
    {
        #region Fields (5) 

        /// <summary>
        /// Stays null until the first OpenPreview. After that the same instance is kept, and
        /// ClosePreview only terminates its report.
        /// </summary>
        private MultiReportViewer _reportViewer;
        /// <summary>
        /// Set only while Print is inside ShowOptionsAndOutputReports. Outside that window the
        /// sender callbacks see null.
        /// </summary>
        private ReportGeneratorInfo _printInvoiceInfo;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Panel _panel;

        #endregion Fields 

        #region Constructors (1) 

        public PreviewInvoiceView()
        {
            //
            // Required designer support
            //
            InitializeComponent();
        }

        #endregion Constructors 

        #region Events (1) 

        public event EventHandler InvoicePrinted;

        #endregion Events 

        #region Properties (2) 

        public bool IsLoaded
        {
            get
            {
                // OpenPreview and HandleNavigateEvent use this to decide whether an existing
                // report must be closed first.
                return _reportViewer != null && _reportViewer.Document != null;
            }
        }

        /// <summary>
        /// Get this views Presenter with its proper type.
        /// </summary>
        private PreviewInvoicePresenter TypedPresenter
        {
            // This is null if the presenter is some other type, and OnLoad and OpenPreview
            // dereference it without a check.
            get { return this.Presenter as PreviewInvoicePresenter; }
        } 

        #endregion Properties 

        #region Methods (17) 

        // Public Methods (10) 

        /// <summary>
        /// Load the preview report from the generated report Information.
        /// </summary>
        public void OpenPreview()
        {
            // Turn on the Wait Cursor
            Cursor previousCursor = this.Cursor;
            this.Cursor = Cursors.WaitCursor;

            // Prefix for the messages built in the catch blocks. Details from the caught exception
            // are appended after the newline.
            string error = BillingStrings.DetailBilling_PreviewFailedPrompt + Environment.NewLine;

            try
            {
                if (this.IsLoaded)
                    this.ClosePreview();

                // The missing-total check wins: the invalid-total check runs only when TotalBilled
                // has a value. Either case shows its own prompt and stops before any report is
                // generated.
                bool errorTest = false;
                if (!this.TypedPresenter.Invoice.TotalBilled.HasValue)
                {
                    errorTest = true;
                    this.ShowError(BillingStrings.DetailBilling_PreviewMissingBillingAmountsPrompt);
                }
                else
                {
                    if (this.TypedPresenter.Invoice.IsTotalBilledInvalid)
                    {
                        errorTest = true;
                        this.ShowError(BillingStrings.DetailBilling_PreviewInvalidBillingAmountsPrompt);
                    }
                }
                

                // the viewer will remain the same between tabs so we dont need anything below here if the errors are hit
                if (_reportViewer == null)
                {
                    // The viewer is created even when a total check failed, so the tab still hosts
                    // a viewer.
                    _reportViewer = new MultiReportViewer();
                    this.InitializeReportViewer();
                    _reportViewer.PerformTranslation();
                    _reportViewer.Show();
                    this.Refresh();
                }

                // Leaving early here still runs the finally block, which restores the cursor.
                if (errorTest)
                {
                    return;
                }
                
                this.TypedPresenter.PreparePreview();

                // Here the flag is always true, while Print passes true only for a dirty invoice.
                // The using block disposes the info once PreviewReports returns.
                using (ReportGeneratorInfo info = this.TypedPresenter.GetReportGeneratorInfo(true))
                {
                    _reportViewer.PreviewReports(this, info.ReportInformation, info.ReportUpdateData, ReportUpdateDataExceptionHandler);
                }
            }
            catch (ReportUpdateDataException exc)
            {
                // The per-request error data sets are appended when present. Otherwise only the
                // generic prompt is shown.
                if (exc.UpdateDataWithErrors != null)
                    error += PreviewInvoicePresenter.GetConcatenatedErrors(exc.UpdateDataWithErrors);
                HandleException(new System.ApplicationException(error, exc));
            }
            catch (System.ApplicationException exc)
            {
                // Exceptions that are not ApplicationExceptions are not caught here. They
                // propagate after the cursor is restored.
                HandleException(new System.ApplicationException(error + exc.Message, exc));
            }
            // Turn off the Wait cursor
            finally
            {
                this.Cursor = previousCursor;
            }
        }

        /// <summary>
        /// Dispose of the preview report.
        /// </summary>
        public void ClosePreview()
        {
            // The viewer control stays in the panel, so a later OpenPreview reuses it.
            if (_reportViewer != null)
                _reportViewer.TerminateReport();
        }

        /// <summary>
        /// Print all reports in the preview report.
        /// </summary>
        public void Print()
        {
            // A clean invoice reuses the already prepared data. Only a dirty one is prepared again
            // before the report info is fetched.
            bool reportRefreshNeeded = this.Invoice.IsDirty;
            if (reportRefreshNeeded)
                this.TypedPresenter.PreparePreview();

            _printInvoiceInfo = this.TypedPresenter.GetReportGeneratorInfo(reportRefreshNeeded);
            try
            {
                // While this call runs, the output manager calls back into BuildReportRequests,
                // GetUpdateDataForReportRequest, HandleUpdateDataWithErrors and
                // DoPostPrintProcessing on this view.
                ReportOutputManager.ShowOptionsAndOutputReports(this, TelveTro.PracticeSchema.Enumerations.ReportType.PreInvoice);
            }
            finally
            {
                // Cleared even if output throws, so later callbacks return null.
                _printInvoiceInfo = null;
            }
        }

        public void HandleException(System.Exception e)
        {
            // The user sees only the message, while the logger receives the whole exception
            // including the inner one.
            ShowError(e.Message);
            Logger.Warning(e);
        }

        /// <summary>
        /// Sets the cursor to the default cursor and refreshes screen data.
        /// </summary>
        public void ReloadData()
        {
            // Turn on the Wait Cursor
            Cursor previousCursor = this.Cursor;
            this.Cursor = Cursors.WaitCursor;

            try
            {
                // InitializeComponent starts the panel hidden, so the first reload makes it
                // visible before the preview is built.
                if (!this.smartPanelControl.Visible)
                {
                    this.smartPanelControl.Show();
                    this.smartPanelControl.Refresh();
                }
                this.OpenPreview();
            }
            finally
            {
                // Turn off the Wait cursor
                this.Cursor = previousCursor;
            }
        }

        /// <summary>
        /// Any loaded preview is closed on navigation. It is regenerated only when this view is
        /// visible, so hidden tabs do no report work.
        /// </summary>
        public void HandleNavigateEvent()
        {
            if (this.IsLoaded)
                this.ClosePreview();

            if (this.Visible)
                this.ReloadData();
        }

        public void HandleFailedSave()
        {
            this.ClosePreview();
        }

        public void ShowError(string error)
        {
            // A null or empty message produces no dialog at all.
            if (string.IsNullOrEmpty(error))
                return;

            string messageBoxTitle;
            // The dialog title is the product name for the current UI culture.
            messageBoxTitle = TelveTro.Common.BrandManager.GetProductName(Formatter.CurrentUICulture);

            MessageBox.Show(this, error, messageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        // Protected Methods (2) 

        /// <summary>
        /// Attaches the presenter for this view.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The presenter is connected to this view only after the base load has run.
            TypedPresenter.View = this;
        }

        protected virtual void OnInvoicePrinted(EventArgs e)
        {
            // Nothing is raised when no handler is attached.
            if (this.InvoicePrinted != null)
                this.InvoicePrinted(this, e);
        } 

        #region Component Designer generated code 

        private void InitializeReportViewer()
        {
            // Callers must create the viewer first.
            if (_reportViewer == null)
                throw new System.InvalidOperationException();

            // If the viewer is already connected to the UI, we dont need to initialize it
            if (_reportViewer.Parent != null)
                return;

            this.smartPanelControl.SuspendLayout();
            this.SuspendLayout();

            this.smartPanelControl.Controls.Add(_reportViewer);
            _reportViewer.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _reportViewer.Location = new System.Drawing.Point(0, 0);
            _reportViewer.Name = "_reportViewer";
            _reportViewer.ReportViewer.AllowSplitter = false;
            _reportViewer.TabIndex = 0;
            // The viewer is sized to the view minus 27 pixels, the height of _panel docked at the
            // bottom. At the designed 667x349, for example, the viewer becomes 667x322 and leaves
            // the panel uncovered.
            _reportViewer.Size = this.Size;
            _reportViewer.Height -= 27;

            this.smartPanelControl.ResumeLayout(true);
            this.ResumeLayout(true);
        }

        /// <summary>
        /// Handler passed to PreviewReports. The event's exception, or its error data, may be null,
        /// and only the prompt is shown then.
        /// </summary>
        private void ReportUpdateDataExceptionHandler(object sender, ReportUpdateDataExceptionEventArgs e)
        {
            string errorMsg = BillingStrings.DetailBilling_PreviewErrorsPrompt + Environment.NewLine;
            if (e.ReportUpdateDataException != null && e.ReportUpdateDataException.UpdateDataWithErrors != null)
                errorMsg += PreviewInvoicePresenter.GetConcatenatedErrors(e.ReportUpdateDataException.UpdateDataWithErrors);
            HandleException(new System.ApplicationException(errorMsg, e.ReportUpdateDataException));
        }

        #endregion

        #region IReportOutputSender Members

        public System.Data.DataSet BuildReportRequests()
        {
            // This returns null when called outside a Print call.
            if (_printInvoiceInfo == null)
                return null;
            return _printInvoiceInfo.ReportInformation;
        }

        /// <summary>
        /// The reportRequest row is not used: every request receives the same update data.
        /// </summary>
        public System.Data.DataSet GetUpdateDataForReportRequest(System.Data.DataRow reportRequest)
        {
            if (_printInvoiceInfo == null)
                return null;
            return _printInvoiceInfo.ReportUpdateData;
        }

        /// <summary>
        /// The owner argument is not used; the dialog is owned by this view.
        /// </summary>
        public void HandleUpdateDataWithErrors(System.Data.DataSet updateDataWithErrors, System.Windows.Forms.IWin32Window owner)
        {
            if (updateDataWithErrors == null)
                return;
            this.ShowError(BillingStrings.DetailBilling_PreviewPrintingFailedPrompt + Environment.NewLine + PreviewInvoicePresenter.GetConcatenatedErrors(updateDataWithErrors));
        }

        public void DoPostPrintProcessing(System.Data.DataSet updateDataWithErrors)
        {
            // Any error rows suppress InvoicePrinted. A null data set counts as success.
            if (updateDataWithErrors != null && updateDataWithErrors.HasErrors)
                return;

            this.OnInvoicePrinted(System.EventArgs.Empty);
        }

        #endregion

        #region ITranslator Members

        /// <summary>
        /// The view has no text of its own to translate.
        /// </summary>
        public void PerformTranslation()
        {
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
                // Covers disposal while a print is still in progress.
                if (_printInvoiceInfo != null)
                {
                    _printInvoiceInfo.Dispose();
                    _printInvoiceInfo = null;
                }
            }
            base.Dispose(disposing);
        }

        #region Component designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._panel = new System.Windows.Forms.Panel();
            this.smartPanelControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // smartPanelControl
            // 
            this.smartPanelControl.BackColor = System.Drawing.Color.Transparent;
            this.smartPanelControl.Controls.Add(this._panel);
            this.smartPanelControl.ImpliedDecimal = TelveTro.Common.ImpliedDecimalType.General;
            this.smartPanelControl.Size = new System.Drawing.Size(667, 349);
            this.smartPanelControl.Visible = false;
            // 
            // panel
            // 
            this._panel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._panel.Location = new System.Drawing.Point(0, 322);
            this._panel.Name = "_panel";
            this._panel.Size = new System.Drawing.Size(667, 27);
            this._panel.TabIndex = 1;
            // 
            // ViewDBPreview
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ViewDBPreview";
            this.Size = new System.Drawing.Size(667, 349);
            this.smartPanelControl.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        #endregion Methods 
    }
}
