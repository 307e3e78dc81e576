/*
 * Wizard form whose constructor passes the Report type and its name to WizardStandardForm.
 */
namespace TelveTro.Practice.Reports.Design
{
    internal class WizardReportForm : WizardStandardForm
    {
        internal WizardReportForm()
            : base(PracticeSchema.Enumerations.ReportType.Report,
                "WizardReportForm")
        { }
    }
}
