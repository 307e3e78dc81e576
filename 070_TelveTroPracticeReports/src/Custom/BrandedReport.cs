using System.Drawing.Printing;
using TelveTro.Practice.Reports.CustomLayout;
using DataDynamics.ActiveReports;

namespace TelveTro.Practice.Reports.Custom
{
	/// <summary>
	/// Inherits from <see cref="ActiveReport" /> to automatically take company branding into account.
	/// <para>See also: <see cref="ReportUtility.IsDigitaPracticeManagement" /></para>
	/// </summary>
	public class BrandedReport : ActiveReport
	{
		/// <summary>
		/// Default paper size follows the edition: A4 when the Garrirel check is true, Letter
		/// otherwise.
		/// </summary>
		internal BrandedReport()
			: this(ReportUtility.IsDigitaPracticeManagement ? PaperKind.A4 : PaperKind.Letter)
		{
		}

		internal BrandedReport(CustomReportLayout customLayout)
			: this(customLayout.Report.PageSettings.PaperKind)
		{
		}

		private BrandedReport(PaperKind paperKind)
		{
			PageSettings.PaperKind = paperKind;
			// Sets the printer document's paper too, so print output matches the page layout.
			Document.SetPrinterPaperKind(paperKind);
		}
	}
}
