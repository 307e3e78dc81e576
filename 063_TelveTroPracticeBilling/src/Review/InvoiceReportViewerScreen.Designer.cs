using System.Windows.Forms;

using TelveTro.Common.Controls;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Services;

namespace TelveTro.Practice.Billing.Review
{
	[Screen("Review Invoices Viewer Screen", typeof(InvoiceReportViewerLinkInfo), "tbd", false, true, false)]
	public partial class InvoiceReportViewerScreen
	{
		private InvoiceReportViewer _invoiceReportViewer;

		private void InitializeComponent()
		{
			this._invoiceReportViewer = new TelveTro.Practice.Billing.Review.InvoiceReportViewer();
			this.SuspendLayout();
			// 
			// _invoiceReportViewer
			// 
			this._invoiceReportViewer.Dock = System.Windows.Forms.DockStyle.Fill;
			this._invoiceReportViewer.Location = new System.Drawing.Point(0, 0);
			this._invoiceReportViewer.Name = "_invoiceReportViewer";
			this._invoiceReportViewer.Size = new System.Drawing.Size(728, 456);
			this._invoiceReportViewer.TabIndex = 0;
			// 
			// InvoiceReportViewerScreen
			// 
			this.Controls.Add(this._invoiceReportViewer);
			this.Name = "InvoiceReportViewerScreen";
			this.Size = new System.Drawing.Size(728, 456);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
	}
}
