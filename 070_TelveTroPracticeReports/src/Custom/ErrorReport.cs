/*
 * Builds a report that shows either an error, with the report name, message and additional
 * details, or a list of diagnostic suggestions, using a layout loaded from an embedded rpx
 * resource. Both paths load the layout, bind the named fields by control position and validate
 * grow and shrink settings before filling in the text. A page footer handler writes the page
 * number on each page. Static helpers validate any report's grow and shrink settings and attach
 * report details to an exception's Data before it is logged.
 */
using System;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Log;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Reports.Variables;
using DataDynamics.ActiveReports;
using TelveTro.Practice.Reports.CustomLayout;
using TelveTro.Practice.Reports.ReportOutput;

namespace TelveTro.Practice.Reports.Custom
{
    internal class ErrorReport : BrandedReport
    {
        #region Fields
        /// <summary>
        /// All of these are assigned in InitializeReport from the loaded layout and are null until
        /// then.
        /// </summary>
        private PageHeader PageHeader;
        private TextBox PageHeader_ErrorReportTitle;
        private Detail Detail;
        private TextBox Detail_ErrorOccurredHeader;
        private TextBox Detail_ReportName;
        private TextBox Detail_ErrorLoggedHeader;
        private TextBox Detail_ErrorMessage;
        private TextBox Detail_AdditionalInfoHeader;
        private TextBox Detail_StackTrace;
        private PageFooter PageFooter;
        private TextBox PageFooter_PrintedBy;
        private TextBox PageFooter_PageNumber;
        private Line PageFooter_Line;
        #endregion

        #region Internal Constructors
        internal ErrorReport(Exception e, string reportName, CustomReportLayout customLayout)
            : base(customLayout)
        {
            // Diagnostics exceptions are shown as suggestions and are neither logged nor
            // annotated.
            if (e is ReportDiagnosticsException)
            {
                InitializeReportDiagnostics(e);
                return;
            }

            // Only the exact FilterStructureException type skips logging, so derived types are
            // still logged; for the skipped type a fixed message replaces the stack trace.
            var shouldLogException = e.GetType() != typeof(FilterStructureException);
            if (shouldLogException)
            {
                AddReportInfoToExceptionData(e, reportName, customLayout);
                Logger.Error(e);
            }

            InitializeReport(reportName, e.Message, shouldLogException ? e.StackTrace : ReportStrings.ErrorReport_NoAdditionalInformation);
        }

        /// <summary>
        /// This constructor uses the base constructor without a layout and logs nothing.
        /// </summary>
        internal ErrorReport(string reportName, string errorMessage, string additionalInfo)
        {
            InitializeReport(reportName, errorMessage, additionalInfo);
        }
        #endregion

        #region Private Methods
        private void InitializeReport(string reportName, string errorMessage, string additionalInfo)
        {
            InitializeReport();

            // Validation runs on the freshly loaded layout and throws InvalidOperationException if
            // any section or text box may shrink or may not grow.
            Validate(this);

            PageHeader_ErrorReportTitle.Text = ReportStrings.ErrorReport_Title;
            Detail_ErrorOccurredHeader.Text = ReportStrings.ErrorReport_AnErrorOccurredWhileGeneratingReport;
            Detail_ReportName.Text = reportName;
            Detail_ErrorLoggedHeader.Text = ReportStrings.ErrorReport_TheFollowingErrorHasBeenLogged;
            Detail_ErrorMessage.Text = errorMessage;
            Detail_AdditionalInfoHeader.Text = ReportStrings.ErrorReport_AdditionalInformation;
            Detail_StackTrace.Text = additionalInfo;
            PageFooter_PrintedBy.Text = LoggedInStaffVariable.PrintedByStaffDateTime(ServiceManager.CurrentDataService);
        }

        private void InitializeReportDiagnostics(Exception e)
        {
            InitializeReport();

            Validate(this);

            PageHeader_ErrorReportTitle.Text = "Report Diagnostics";
            Detail_ErrorOccurredHeader.Text = "The following are suggestions to optimize this report:";
            Detail_ReportName.Visible = false;
            Detail_ErrorLoggedHeader.Text = e.Message;
            Detail_ErrorMessage.Visible = false;
            Detail_AdditionalInfoHeader.Visible = false;
            Detail_StackTrace.Visible = false;
            PageFooter_PrintedBy.Text = LoggedInStaffVariable.PrintedByStaffDateTime(ServiceManager.CurrentDataService);
        }

        private void InitializeReport()
        {
            // The layout is read from an embedded resource by its full name.
            LoadLayout(GetType(), "TelveTro.Practice.Reports.Custom.ErrorReport.rpx");

            PageHeader = (PageHeader)Sections["PageHeader"];
            Detail = (Detail)Sections["Detail"];
            PageFooter = (PageFooter)Sections["PageFooter"];

            // Controls are taken by index, so their order in the rpx must match these assignments;
            // a control of another type throws InvalidCastException, and a reordered one puts text
            // in the wrong box.
            PageHeader_ErrorReportTitle = (TextBox)PageHeader.Controls[0];

            Detail_ErrorOccurredHeader = (TextBox)Detail.Controls[0];
            Detail_ReportName = (TextBox)Detail.Controls[1];
            Detail_ErrorLoggedHeader = (TextBox)Detail.Controls[2];
            Detail_ErrorMessage = (TextBox)Detail.Controls[3];
            Detail_AdditionalInfoHeader = (TextBox)Detail.Controls[4];
            Detail_StackTrace = (TextBox)Detail.Controls[5];

            PageFooter_Line = (Line)PageFooter.Controls[0];
            PageFooter_PrintedBy = (TextBox)PageFooter.Controls[1];
            PageFooter_PageNumber = (TextBox)PageFooter.Controls[2];

            // The page number is written in Format so that it reflects each page.
            PageFooter.Format += PageFooter_Format;
        }

        private void PageFooter_Format(object sender, EventArgs eArgs)
        {
            PageFooter_PageNumber.Text = CurrentCulture.Format(ReportStrings.ErrorReport_Format_PageNumber, PageNumber);
        }

        /// <summary>
        /// Validates the specified report.
        /// <list type="number">
        /// <listheader><term>Checks for the following conditions:</term></listheader>
        /// <item><description>Sections want to grow but not shrink.</description></item>
        /// <item><description>TextBoxes want to grow but not shrink.</description></item>
        /// </list>
        /// <para>Otherwise exceptions could get eaten by ActiveReports. This is to prevent that.</para>
        /// </summary>
        internal static void Validate(ActiveReport report)
        {
            // True when any section, or any text box in it, has CanGrow false or CanShrink true;
            // other control types are not checked.
            var cantShrink =
                report.Sections.Cast<Section>()
                .Any(section =>
                    !section.CanGrow
                    || section.CanShrink
                    || section.Controls.Cast<ARControl>()
                    .Select(control => control as TextBox)
                    .Any(textBox => textBox != null && (!textBox.CanGrow || textBox.CanShrink)));

            if (cantShrink)
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Writes entries under fixed keys, overwriting existing ones. The layout GUID and version
        /// are added only when a layout is given, and a null temporary folder path is stored as the
        /// text "null".
        /// </summary>
        internal static void AddReportInfoToExceptionData(Exception e, string reportName, CustomReportLayout customLayout = null)
        {
            e.Data["ReportName"] = reportName;

            if (customLayout != null)
            {
                e.Data["ReportGuid"] = customLayout.LicenseReportDefinitionGuid;
                e.Data["ReportVersion"] = customLayout.Version;
            }

            e.Data["TemporaryFolder"] = ReportOutputManager.GetTemporaryFolderPath() ?? "null";
        }
        #endregion
    }
}
