using System;
using System.Windows.Forms;
using TelveTro.Practice.Reports.ReportOutput;
using DataDynamics.ActiveReports;
using CADRichTextBox = DataDynamics.ActiveReports.RichTextBox;

namespace TelveTro.Practice.Reports.Custom
{
	/// <summary>
	/// Provides a pattern of usage for loading a blob into a <see cref="CADRichTextBox" /> in
	/// a report, presenting output options, and outputting the report.
	/// </summary>
	public static class RichTextReport
	{
		/// <summary>
		/// Presents the report output options modal form and outputs the report using the <see cref="CADRichTextBox" />.
		/// </summary>
		public static void ShowOptionsAndPrint(string richText, Control reportOutputSender)
		{
			var titleFormatString = ReportStrings.RichTextReport_Title;
			// The title is formatted for the current culture with today's date.
			var title = CurrentCulture.GetReportTitle(titleFormatString, DateTime.Today);

			// Width 6.5in fills a Letter page of 8.5in less 1in margins on each side; other paper
			// sizes keep this width.
			var richTextBox = new CADRichTextBox
			{
				Name = "RichTextBox",
				Height = 2,
				Width = 6.5F, // 8.5 - 2 (1in margins on left and right)
				RTF = richText
			};

			var report = ReportUtility.GenerateSimpleReport(title, richTextBox, null);
			// Output waits for the user's choice in the modal options form.
			ReportOutputManager.ShowOptionsAndOutputReport(report, reportOutputSender);
		}
	}
}
