using System;
using System.Data;
using System.Text;
using TelveTro.Common;
using TelveTro.Common.Services;
using TelveTro.Practice.AppCommon;
using TelveTro.Practice.Billing.Properties;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Presentation;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Practice.Reports.Design;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables;

namespace TelveTro.Practice.Billing.DetailBilling {
    public class PreviewInvoicePresenter : DetailBillingPresenterBase {
        private IPreviewInvoiceView _view;
        public IPreviewInvoiceView View {
            get { return _view; }
            set {
                // Reassigning the same view returns early so the InvoicePrinted handler is never
                // attached twice.
                if (_view == value) {
                    return;
                }
                // Detaching from the old view first means a replaced view no longer marks invoices
                // as printed through this presenter.
                if (_view != null) {
                    _view.InvoicePrinted -= View_InvoicePrinted;
                }
                _view = value;
                if (_view != null) {
                    _view.InvoicePrinted += View_InvoicePrinted;
                }
            }
        }
        #region Methods
        /// <summary>
        /// Wraps ArgumentException from building the report settings into an ApplicationException
        /// carrying the user-facing billing prompt, keeping the original as the inner exception.
        /// </summary>
        public ReportGeneratorInfo GetReportGeneratorInfo(bool enableDraftOption) {
            try {
                return new ReportGeneratorInfo(Invoice, enableDraftOption);
            } catch (ArgumentException e) {
                throw new ApplicationException(BillingStrings.DetailBilling_ReportGenerationFailedPrompt, e);
            }
        }

        public void PreparePreview()
        {
			// Pending edits on the compose tab are applied before the preview so the report
			// reflects them; if the compose tab has no ComposeInvoicePresenter, the preview goes
			// ahead without applying anything.
			var composeInvoice = WorkItem.Items.Get<ComposeInvoiceView>("ComposeTab").Presenter as ComposeInvoicePresenter;
			if (composeInvoice != null) {
				composeInvoice.ApplyPendingBillingChanges();
			}
		}

        /// <summary>Returns a string containing all error messages present within a DataSet (sequentially within a StringBuilder).
        /// </summary>
        /// <param name="dataSet">The <see cref="DataSet"/> whose errors will be extracted.</param>
        /// <returns>An empty string if the data set has no errors, otherwise a string containing the individual error messages in each row -- 
        /// each error message being on its own line, and the string ending with a NEWLINE character. </returns>
        public static string GetConcatenatedErrors(DataSet dataSet)
        {
            var errorString = new StringBuilder();
            foreach (DataTable table in dataSet.Tables) {
                // GetErrors returns only rows that have errors; each row can contribute its row
                // error and then one line per column in error, and empty messages are skipped.
                foreach (DataRow row in table.GetErrors()) {
                    string columnError = row.RowError;
                    if (columnError.Length > 0)
                        errorString.AppendLine(columnError);
                    foreach(DataColumn column in row.GetColumnsInError()) {
                        columnError = row.GetColumnError(column);
                        if (columnError.Length > 0)
                            errorString.AppendLine(columnError);
                    }
                }
            }
            return errorString.ToString();
        }

        private void View_InvoicePrinted(object sender, EventArgs e) {
            // If no DetailBillingPresenter is registered as "presenter", the print event is
            // ignored and nothing is marked.
            var binvoicePresenter = WorkItem.Items["presenter"] as DetailBillingPresenter;
            if (binvoicePresenter == null) return;
            binvoicePresenter.MarkInvoiceAsPrinted();
        }
        #endregion
    }
}
