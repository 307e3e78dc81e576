/*
 * Label report screen that passes the grouping-label report type and its screen name to
 * ReportingScreen and registers through the Screen attribute.
 */
namespace TelveTro.Practice.Reports.PrintScreen
{
  using System.Windows.Forms;
  using TelveTro.Common.Controls.IUI;
  using TelveTro.PracticeSchema.Enumerations;

  [Screen("Label Screen", typeof(ReportingLinkInfo), "tbd", false, true, true)]
  public partial class PrintLabelScreen : ReportingScreen
  {
    public PrintLabelScreen()
      : base(ReportType.GroupingLabel, "PrintLabelScreen")
    {
      InitializeComponent();
    }
  }
}
