/*
 * Shows an invoice report viewer as an application screen and makes it printable through a helper.
 * On show, the screen's link info is passed to the viewer; on screen change, the viewer gets the
 * same link info object through GetLinkInfo before the print helper and base class handle the
 * change.
 */
using System;
using System.Windows.Forms;

using TelveTro.Common.Controls;
using TelveTro.Common.Controls.IUI;
using TelveTro.Practice.Reports.ReportViewer;

namespace TelveTro.Practice.Billing.Review
{
	public partial class InvoiceReportViewerScreen : ApplicationScreenBase, IPrintableScreen
	{
		private readonly PrintableScreenHelper _printableScreenHelper;

		public InvoiceReportViewerScreen()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// The helper wraps the viewer, so it must be created after InitializeComponent has
			// made the viewer.
			_printableScreenHelper = new PrintableScreenHelper(this, _invoiceReportViewer);
		}

		protected override void OnShowScreen()
		{
			base.OnShowScreen();

			InvoiceReportViewerLinkInfo linkInfo = (InvoiceReportViewerLinkInfo)(object)LinkInfo;
			// A null link info skips the viewer update.
			if (linkInfo != null)
			{
				_invoiceReportViewer.SetLinkInfo(linkInfo);
			}
		}

		protected override void OnScreenChanging(ScreenChangingEventArgs e)
		{
			InvoiceReportViewerLinkInfo linkInfo = (InvoiceReportViewerLinkInfo)LinkInfo;
			if (linkInfo != null)
			{
				_invoiceReportViewer.GetLinkInfo(linkInfo);
			}

			_printableScreenHelper.OnScreenChanging();

			base.OnScreenChanging(e);
		}

		public override void PerformTranslation()
		{
			base.PerformTranslation();

			Text = BillingStrings.Review_PreviewInvoices;
			_invoiceReportViewer.PerformTranslation();
		}

		#region IPrintableScreen Members

		public event EventHandler AllowPrintingChanged;
		public bool AllowPrinting
		{
			get
			{
				return _printableScreenHelper.AllowPrinting;
			}
		}

		public void Print()
		{
			_printableScreenHelper.Print();
		}

		public void OnAllowPrintingChanged()
		{
			// Raises the event only when a handler is attached.
			if (AllowPrintingChanged!=null)
			{
				AllowPrintingChanged(this, EventArgs.Empty);
			}
		}
		#endregion
	}
}
