/*
 * Wizard form whose constructor passes the Label report type and its name to WizardStandardForm.
 */
namespace TelveTro.Practice.Reports.Design
{
    internal class WizardLabelForm : WizardStandardForm
    {
        internal WizardLabelForm()
            : base(PracticeSchema.Enumerations.ReportType.Label,
                "WizardLabelForm")
        { }
    }
}
