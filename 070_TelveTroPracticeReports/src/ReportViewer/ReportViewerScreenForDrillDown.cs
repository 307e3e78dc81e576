/*
 * Drill-down variant of the report viewer screen that answers help requests with the default help
 * and differs otherwise only in its name.
 */
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.IUI;
using TelveTro.PracticeSchema.Resources;

namespace TelveTro.Practice.Reports.ReportViewer {
  [Screen("Report Viewer Screen", typeof(ReportViewerLinkInfo), "tbd", false, true, false)]
  public class ReportViewerScreenForDrillDown : ReportViewerScreen {
    public ReportViewerScreenForDrillDown() {
      InitializeComponent();
    }

    protected override void OnHelpRequested(HelpEventArgs hevent) {
      ZenlelixHelp.Default.RequestHelp();
      // Marking the event handled stops it from travelling further.
      hevent.Handled = true;
    }

    #region Windows Form Designer generated code

    private void InitializeComponent() {
      SuspendLayout();
      // 
      // ReportViewerScreenForDrillDown
      // 
      Name = "ReportViewerScreenForDrillDown";
      ResumeLayout(false);
    }
    #endregion
  }
}
