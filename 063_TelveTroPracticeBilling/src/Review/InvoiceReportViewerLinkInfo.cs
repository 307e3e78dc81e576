/*
 * Opens the invoice report viewer screen for a set of invoice rows. DoLink builds one report
 * request per invoice from the invoice report definitions and stops if any request is missing. It
 * then loads every invoice into one review facade and lets that facade fill an update data set for
 * each request row. Finally it passes both data sets to a new link info and links the parent's
 * screen container to the viewer screen.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Annotations;
using TelveTro.Common;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.DataService;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Reports;
using TelveTro.Practice.Reports.ReportViewer;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Billing.Review
{
    public class InvoiceReportViewerLinkInfo : ReportViewerLinkInfo
    {
		internal InvoiceReportViewerLinkInfo(
            Control parentControl, DataSet reportInformation, DataSet updateData,
            EventHandler<ReportUpdateDataExceptionEventArgs> updateDataExceptionHandler)
			:
                base(parentControl, reportInformation, updateData, updateDataExceptionHandler)
		{
		}

		/// <summary>
		/// Displays the invoice report viewer view.
		/// </summary>
		/// <returns><code>true</code>, if the invoices can be displayed in the report viewer.</returns>
		public static bool DoLink([NotNull] IEnumerable<DataRow> invoiceRows, [NotNull] Control parentControl)
		{
			// invoiceRows is enumerated here and again when keys are read below, so it must yield
			// the same rows both times. A false return leaves the screen unchanged.
			var reportRequests = BuildReportRequests(invoiceRows);
			if (ReportRequestBuilder.MissingReportRequests(reportRequests))
			{
				return false;
			}
			var reportUpdateData = InvariantCulture.NewDataSet(null);

			var billingInvoiceFacade = new BillingReviewInvoicesFacade();
			billingInvoiceFacade.Initialize();
			// Each row must hold a non-null int in invoice_KEY, because the unboxing cast throws
			// otherwise.
			foreach (int invoiceKey in invoiceRows.Cast<DataRow>().Select(invoiceRow => (int)invoiceRow["invoice_KEY"]))
			{
				billingInvoiceFacade.Load(invoiceKey);
			}

			var reportRequestRows = reportRequests.Tables["ReportRequest"].Rows;
			// Update data is produced per request row, so each invoice's request gets its own
			// entries in reportUpdateData.
			for (int i = 0; i < reportRequestRows.Count; ++i)
			{
				ReviewInvoicesView.ApprovePostReportData(
                    billingInvoiceFacade,
				    reportRequestRows[i],
				    reportUpdateData);
			}

			var reviewInvoicesViewerLinkInfo = new InvoiceReportViewerLinkInfo(
				parentControl, reportRequests, reportUpdateData,
				new EventHandler<ReportUpdateDataExceptionEventArgs>(ReviewInvoicesView.ReportUpdateDataExceptionHandler));
			ScreenContainerPanel.GetMyScreenContainer(parentControl).DoLink(
				typeof(InvoiceReportViewerScreen), reviewInvoicesViewerLinkInfo);
            return true;
		}

		[NotNull]
        public static DataSet BuildReportRequests([NotNull]IEnumerable<DataRow> invoiceRows)
		{
			// Starts from the report definitions of the invoice report type, then adds the request
			// schema so that BuildInvoiceRequest can append one request per invoice to the same
			// data set.
			var reportRequests =
				ServiceManager.CurrentDataService.Get("Report_Definition", null,
					NameValuePair.Build("report_type_KEY", ReportType.Invoice));
            ReportRequestEntity.Instance.FillSchema(reportRequests, false);
            foreach (var invoiceRow in invoiceRows)
            {
                ReportRequestBuilder.BuildInvoiceRequest(reportRequests, invoiceRow, false, false);
            }

            return reportRequests;
		}
	}
}
