/*
 * Hosts a document editor for a composed invoice above a grid of totals labels, and hands loading,
 * saving, validation and closing to the ComposeInvoicePresenter reached through the Presenter
 * cast, which OnLoad gives a reference back to this view. While attached, handlers on the
 * invoice's PropertyChanged and on the Sheet_Entry and Billing_Decision tables of the invoice's
 * DataSet forward each pending column change or row deletion to the presenter.
 * EnsureModelUsesCurrentDSRow detaches and then reattaches those handlers before saving or after
 * navigation, and Close detaches them. UpdateHashTotals writes expected, computed and difference
 * amounts into the labels and builds one error message from the first failing check.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using Infragistics.Practices.CompositeUI.WinForms;
using Microsoft.Practices.CompositeUI.EventBroker;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Common.Models;
using TelveTro.Practice.Billing.DetailBilling.Compose;
using TelveTro.Common;
using System.Collections.Generic;

namespace TelveTro.Practice.Billing.DetailBilling
{
    public partial class ComposeInvoiceView : DetailBillingViewBase,
        IComposeInvoiceView, ITranslator
    {
        /// <summary>
        /// Set only by UsePortletMode and never cleared here; once set, OpenComposedInvoice makes
        /// every document it opens read-only, even for an editable invoice.
        /// </summary>
        private bool _usePortletMode;

        public ComposeInvoiceView()
        {
            InitializeComponent();

            // Every amount label shows a formatted zero until UpdateHashTotals writes real
            // validation results.
            string amount = Formatter
                .FormatCurrencyWithoutSymbol(
                    decimal.Zero,
                    Formatter.CurrentCulture);
            _invoiceExpectedAmount.Text = amount;
            _invoiceComputedAmount.Text = amount;
            _invoiceDifferenceAmount.Text = amount;
            _sectionExpectedAmount.Text = amount;
            _sectionComputedAmount.Text = amount;
            _sectionDifferenceAmount.Text = amount;
        }

        public bool ReadOnly
        {
            get { return _editor.ReadOnly; }
        }

        public string ViewerSelectedText
        {
            get { return _editor.ViewerSelectedFieldText; }
        }

        /// <summary>
        /// The previous cursor is restored in finally, so it comes back even when the presenter's
        /// load throws.
        /// </summary>
        public void OpenOrCreateComposedInvoice()
        {
            Cursor current = this.Cursor;
            this.Cursor = Cursors.WaitCursor;
            try
            {
                PresenterDBCompose.LoadComposedInvoice();
            }
            finally
            {
                this.Cursor = current;
            }
        }

        /// <summary>
        /// The editor is enabled only when the presenter reports a loaded document, and it is
        /// read-only in portlet mode or when the invoice is not editable with applications. The
        /// date and client key are copied only after the document is opened.
        /// </summary>
        public void OpenComposedInvoice()
        {
            Cursor current = this.Cursor;
            this.Cursor = Cursors.WaitCursor;
            try
            {
                if (PresenterDBCompose.IsLoaded)
                {
                    _editor.Enabled = true;
                    _editor.ReadOnly = _usePortletMode
                        || !Invoice.IsEditableInvoiceWithApplications;
                    _editor.OpenDocument(
                         PresenterDBCompose.Document);
                    _editor.DocumentDate =
                         PresenterDBCompose.Invoice.InvoiceDate;
                    _editor.InvoiceClientKey =
                        PresenterDBCompose.Invoice.Client.ClientKEY;
                }
                else
                {
                    _editor.Enabled = false;
                }
            }
            finally
            {
                this.Cursor = current;
            }
        }

        public bool SaveComposedInvoice()
        {
            Cursor current = this.Cursor;
            this.Cursor = Cursors.WaitCursor;
            try
            {
                // Rebinds the data-change handlers to the invoice's current data row before the
                // presenter saves; the presenter's result is returned as is.
                EnsureModelUsesCurrentDSRow();
                return PresenterDBCompose.Save();
            }
            finally
            {
                this.Cursor = current;
            }
        }

        /// <summary>
        /// Undo history is cleared and the editor disabled even when no document was loaded, so the
        /// editor is always reset before the presenter closes.
        /// </summary>
        public void CloseComposedInvoice()
        {
            if (_editor.IsLoaded)
            {
                _editor.CloseDocument();
            }
            _editor.EditControl.ClearAllUndos();
            _editor.Enabled = false;
            PresenterDBCompose.Close();
        }

        public void Close()
        {
            // Handlers come off first, so DataSet changes made during or after closing no longer
            // reach the presenter.
            DetachBillingDecisionEventHandlers();
            CloseComposedInvoice();
        }

        public void HandleException(Exception e)
        {
            // A null or empty message skips the dialog in ShowError, but the exception is still
            // logged.
            ShowError(e.Message);
            Logger.Warning(e);
        }

        public void ShowError(string error)
        {
            if (string.IsNullOrEmpty(error))
            {
                return;
            }

            MessageBox.Show(this,
                error,
                BrandManager.GetProductName(Formatter.CurrentUICulture),
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }

        public void HandleFailedSave()
        {
            // A failed save detaches the data handlers and closes the document, the same as Close.
            Close();
        }

        /// <summary>
        /// The hidden panel is shown and repainted only on the first call, under a wait cursor;
        /// every call then reloads the document.
        /// </summary>
        public void ReloadData()
        {
            if (!smartPanelControl.Visible)
            {
                Cursor current = this.Cursor;
                this.Cursor = Cursors.WaitCursor;

                try
                {
                    smartPanelControl.Show();
                    Refresh();
                }
                finally
                {
                    this.Cursor = current;
                }
            }
            OpenOrCreateComposedInvoice();
        }

        /// <summary>
        /// Sets every row style except the editor's to zero height, which collapses the totals rows
        /// below the editor.
        /// </summary>
        public void UsePortletMode(ContextMenu contextMenu)
        {
            RowStyle style = tableLayoutPanel1.RowStyles[
                tableLayoutPanel1.GetRow(_editor)];
            foreach (RowStyle otherStyle in tableLayoutPanel1.RowStyles)
            {
                if (otherStyle != style)
                {
                    otherStyle.Height = 0;
                }
            }

            _usePortletMode = true;

            _editor.ReadOnly = true;
            _editor.Visible = true;
            _editor.UsePortletMode(contextMenu);
        }

        /// <summary>
        /// The old document closes first and the handlers rebind to the new current row; a hidden
        /// view does not reopen the document and waits for ReloadData.
        /// </summary>
        public void HandleNavigateEvent()
        {
            CloseComposedInvoice();
            EnsureModelUsesCurrentDSRow();
            if (Visible)
            {
                OpenOrCreateComposedInvoice();
            }
        }

        /// <summary>
        /// Each entry fills either the invoice or the section labels, so a later entry of the same
        /// kind overwrites the amounts of an earlier one. Only the first non-null message is kept,
        /// and true means no entry had a difference. Example: an invoice entry with difference 0
        /// returns null and a section entry with difference 12.50 returns a message, so the result
        /// is false and, with showError set, the section message is shown.
        /// </summary>
        internal bool UpdateHashTotals(
            List<DocumentValidationInfo> validationList,
            bool showError)
        {
            string error = null;
            foreach (DocumentValidationInfo validationInfo in validationList)
            {
                string amountError = validationInfo.IsInvoiceValidation
                    ? HandleValidationInfo(
                        validationInfo,
                        BillingStrings
                            .ComposeInvoiceView_HighlightedRowAmountsDoNotEqualTotalBillAmountPrompt,
                        _invoiceExpectedLabel, _invoiceExpectedAmount,
                        _invoiceComputedLabel, _invoiceComputedAmount,
                        _invoiceDifferenceLabel, _invoiceDifferenceAmount)
                    : HandleValidationInfo(
                        validationInfo,
                        BillingStrings
                            .ComposeInvoiceView_HighlightedRowAmountsDoNotEqualSubTotalAmountPrompt,
                        _sectionExpectedLabel, _sectionExpectedAmount,
                        _sectionComputedLabel, _sectionComputedAmount,
                        _sectionDifferenceLabel, _sectionDifferenceAmount);
                if (error == null)
                {
                    error = amountError;
                }
            }

            if (error == null)
            {
                return true;
            }

            if (showError)
            {
                ShowError(error);
            }
            return false;
        }

        /// <summary>
        /// Invoice labels stay visible whatever the result, while the section labels are shown only
        /// for a nonzero difference. It returns null when the difference is zero; otherwise it
        /// returns the message, a blank line, and three caption/amount lines, each pair separated
        /// by two spaces.
        /// </summary>
        private static string HandleValidationInfo(
            DocumentValidationInfo validationInfo, 
            string message,
            Label expectedLabel, Label expectedAmount,
            Label computedLabel, Label computedAmount,
            Label differenceLabel, Label differenceAmount)
        {
            expectedAmount.Text = Formatter
                .FormatCurrencyWithoutSymbol(
                    validationInfo.ExpectedAmount,
                    Formatter.CurrentCulture);
            computedAmount.Text = Formatter
                .FormatCurrencyWithoutSymbol(
                    validationInfo.ComputedAmount,
                    Formatter.CurrentCulture);
            differenceAmount.Text = Formatter
                .FormatCurrencyWithoutSymbol(
                    validationInfo.DifferenceInError,
                    Formatter.CurrentCulture);
            bool visible = validationInfo.DifferenceInError != decimal.Zero;
            if (!validationInfo.IsInvoiceValidation)
            {
                differenceLabel.Visible = differenceAmount.Visible = expectedLabel.Visible = expectedAmount.Visible =
                    computedLabel.Visible = computedAmount.Visible = visible;
            }

            if (!visible)
            {
                return null;
            }

            // The captions come from the label texts set by PerformTranslation, so they are empty
            // if translation has not run yet.
            return StringFormatter.Format(
                "{0}\r\n\r\n{1}  {2}\r\n{3}  {4}\r\n{5}  {6}",
                message,
                expectedLabel.Text, expectedAmount.Text,
                computedLabel.Text, computedAmount.Text,
                differenceLabel.Text, differenceAmount.Text);
        }

        /// <summary>
        /// Presenter registration and editor event wiring happen only at run time, never while the
        /// control is hosted in the designer.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!this.DesignMode)
            {
                PresenterDBCompose.View = this;

                _editor.ReloadDocument += Editor_ReloadDocument;
                _editor.DocumentModified += Editor_DocumentModified;
                _editor.ValidateDocument += Editor_ValidateDocument;
            }
        }

        /// <summary>
        /// Removing before adding keeps a single subscription per event when this runs again for
        /// the same data row.
        /// </summary>
        private void EnsureModelUsesCurrentDSRow()
        {
            DetachBillingDecisionEventHandlers();
            AttachBillingDecisionEventHandlers();
        }

        /// <summary>
        /// The table names must match the invoice's DataSet. Without a DataSourceRow only the
        /// invoice's PropertyChanged subscription is touched.
        /// </summary>
        private void DetachBillingDecisionEventHandlers()
        {
            PresenterDBCompose.Invoice.PropertyChanged -= Invoice_PropertyChanged;

            if (PresenterDBCompose.Invoice.DataSourceRow != null)
            {
                PresenterDBCompose.Invoice.DataSourceRow.Table.DataSet
                    .Tables["Sheet_Entry"]
                    .ColumnChanging -= SheetEntry_ColumnChanging;

                PresenterDBCompose.Invoice.DataSourceRow.Table.DataSet
                    .Tables["Billing_Decision"]
                    .ColumnChanging -= BillingDecision_ColumnChanging;

                PresenterDBCompose.Invoice.DataSourceRow.Table.DataSet
                    .Tables["Billing_Decision"]
                    .RowDeleting -= BillingDecision_RowDeleting;
            }
        }

        private void AttachBillingDecisionEventHandlers()
        {
            PresenterDBCompose.Invoice.PropertyChanged += Invoice_PropertyChanged;
            
            if (PresenterDBCompose.Invoice.DataSourceRow != null)
            {
                PresenterDBCompose.Invoice.DataSourceRow.Table.DataSet
                    .Tables["Sheet_Entry"]
                    .ColumnChanging += SheetEntry_ColumnChanging;

                PresenterDBCompose.Invoice.DataSourceRow.Table.DataSet
                    .Tables["Billing_Decision"]
                    .ColumnChanging += BillingDecision_ColumnChanging;

                PresenterDBCompose.Invoice.DataSourceRow.Table.DataSet
                    .Tables["Billing_Decision"]
                    .RowDeleting += BillingDecision_RowDeleting;
            }
        }

        /// <summary>
        /// Null when the presenter is of another type, and the members here dereference it without
        /// a check.
        /// </summary>
        private ComposeInvoicePresenter PresenterDBCompose
        {
            get
            {
                return this.Presenter as ComposeInvoicePresenter;
            }
        }

        /// <summary>
        /// Only an explicit Yes continues; any other answer leaves the current document open and
        /// unchanged.
        /// </summary>
        private void Editor_ReloadDocument(object sender, EventArgs e)
        {
            // Ask user before proceeding with the reload operation.
            DialogResult decideToReload = MessageBox
                .Show(BillingStrings.ComposeInvoiceView_RebuildComposeDataPrompt,
                    BrandManager
                        .GetProductName(Formatter.CurrentUICulture),
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question);

            // If there is no go, do not proceed.
            if (decideToReload != DialogResult.Yes)
            {
                return;
            }

            // The current document is closed before a freshly built one is loaded.
            CloseComposedInvoice();
            //  Open a new compose document
            PresenterDBCompose.LoadNewComposedInvoice();
        }

        private void Editor_DocumentModified(object sender, EventArgs e)
        {
            // Any edit in the editor marks the invoice as needing a save.
            PresenterDBCompose.Invoice.IsDirty = true;
        }

        private void Editor_ValidateDocument(object sender, EventArgs e)
        {
            PresenterDBCompose.ValidateComposedInvoice();
        }

        /// <summary>
        /// Equals compares boxed values, so the type key must be a boxed Int32 for 2 or 3 to match;
        /// other entry types are ignored.
        /// </summary>
        private void SheetEntry_ColumnChanging(object sender, DataColumnChangeEventArgs e)
        {
            object sheetEntryTypeKey = e.Row["sheet_entry_type_KEY"];
            bool isTimeEntry = sheetEntryTypeKey.Equals(2);
            if (!isTimeEntry &&
                !sheetEntryTypeKey.Equals(3))
            {
               return;
            }

            // Changes to the dates and the rate key are not forwarded.
            if (e.Column.ColumnName == "sheet_date"
                || e.Column.ColumnName == "entry_date"
                || e.Column.ColumnName == "staff_billing_rate_KEY")
            {
                return;
            }

            // Each billing decision that references this sheet entry gets its own call carrying
            // the decision's guid, the column name, the current value and the proposed value.
            object sheetEntryKey = e.Row["sheet_entry_KEY"];
            DataRow[] decisions = Array.FindAll(
                PresenterDBCompose.Invoice.BillingDecisions.DataRows,
                delegate(DataRow d) { return d["sheet_entry_KEY"].Equals(sheetEntryKey); });
            foreach (DataRow decision in decisions)
            {
                PresenterDBCompose.HandleSheetEntryValueChange(
                    decision["billing_decision_guid"],
                    e.Column.ColumnName, e.Row[e.Column], e.ProposedValue);
            }
        }

        private void Invoice_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The date is pushed to the editor only while a document is loaded.
            if (_editor.IsLoaded && e.PropertyName == "InvoiceDate")
            {
                _editor.DocumentDate = PresenterDBCompose.Invoice.InvoiceDate;
            }
        }

        private void BillingDecision_ColumnChanging(object sender, DataColumnChangeEventArgs e)
        {
            // ColumnChanging fires before the change is committed, so e.Row[e.Column] still holds
            // the old value beside the proposed one.
            PresenterDBCompose.HandleBillingDecisionValueChange(
                e.Row["billing_decision_guid"],
                e.Column.ColumnName, e.Row[e.Column], e.ProposedValue);
        }

        private void BillingDecision_RowDeleting(object sender, DataRowChangeEventArgs e)
        {
            // RowDeleting fires before the row is removed, so its guid can still be read.
            PresenterDBCompose.HandleBillingDecisionAddDeleteChange(
                e.Row["billing_decision_guid"], e.Action);
        }

        public void PerformTranslation()
        {
            // The invoice and section difference rows share the same caption text.
            this._totalsHeaderLabel.Text =
                BillingStrings.ComposeInvoiceView_TotalsHeaderText;
            this._invoiceExpectedLabel.Text =
                BillingStrings.ComposeInvoiceView_TotalBillAmountLabelText;
            this._invoiceComputedLabel.Text =
                BillingStrings.ComposeInvoiceView_ComposeTotalLabelText;
            this._invoiceDifferenceLabel.Text =
                BillingStrings.ComposeInvoiceView_DifferenceLabelText;
            this._sectionExpectedLabel.Text =
                BillingStrings.ComposeInvoiceView_SubTotalAmountLabelText;
            this._sectionComputedLabel.Text =
                BillingStrings.ComposeInvoiceView_SectionSubTotalLabelText;
            this._sectionDifferenceLabel.Text =
                BillingStrings.ComposeInvoiceView_DifferenceLabelText;
        }
    }
}
