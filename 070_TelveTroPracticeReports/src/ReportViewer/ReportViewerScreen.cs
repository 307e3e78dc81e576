/*
 * Screen that fills itself with a MultiReportViewer and exchanges the screen's
 * ReportViewerLinkInfo with it. On show, the link info is passed in so previews start or resume.
 * When leaving, it is taken back so the selected report is stored. Printing is delegated to a
 * PrintableScreenHelper built around the viewer.
 */
using System;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Glossary;

namespace TelveTro.Practice.Reports.ReportViewer {
  [Screen("Report Viewer Screen", typeof(ReportViewerLinkInfo), "tbd", false, true, false)]
  public class ReportViewerScreen : ApplicationScreenBase, IPrintableScreen {
    private readonly PrintableScreenHelper _printableScreenHelper;

    private MultiReportViewer _multiReportViewer;

    private void InitializeComponent() {
      _multiReportViewer = new MultiReportViewer();
      SuspendLayout();
      // 
      // _multiReportViewer
      // 
      _multiReportViewer.Dock     = DockStyle.Fill;
      _multiReportViewer.Location = new System.Drawing.Point(0, 0);
      _multiReportViewer.Name     = "_multiReportViewer";
      _multiReportViewer.Size     = new System.Drawing.Size(728, 456);
      _multiReportViewer.TabIndex = 0;
      // 
      // ReportViewerScreen
      // 
      Controls.Add(_multiReportViewer);
      Name = "ReportViewerScreen";
      Size = new System.Drawing.Size(728, 456);
      ResumeLayout(false);
    }
    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing) {
      base.Dispose(disposing);
    }

    public MultiReportViewer ReportViewer {
      get { return _multiReportViewer; }
    }

    public ReportViewerScreen() {
      InitializeComponent();
      _printableScreenHelper = new PrintableScreenHelper(this, _multiReportViewer);
    }

    protected override void OnShowScreen() {
      base.OnShowScreen();
      // Without link info the viewer is left as it is.
      var linkInfo = (ReportViewerLinkInfo) LinkInfo;
      if ( linkInfo != null ) {
        _multiReportViewer.SetLinkInfo(linkInfo);
      }
    }

    protected override void OnScreenChanging(ScreenChangingEventArgs e) {
      var linkInfo = (ReportViewerLinkInfo) LinkInfo;
      if (linkInfo != null) {
        // The selection is stored before the print helper and the base class react to the change.
        _multiReportViewer.GetLinkInfo(linkInfo);
      }
      _printableScreenHelper.OnScreenChanging();
      base.OnScreenChanging(e);
    }

    public override void PerformTranslation() {
      base.PerformTranslation();
      Text = ReportStrings.ReportViewer_Preview;
    }

    public event EventHandler AllowPrintingChanged;

    public bool AllowPrinting {
      get {
        return _printableScreenHelper.AllowPrinting;
      }
    }

    public void Print() {
      _printableScreenHelper.Print();
    }

    public void OnAllowPrintingChanged() {
      if (AllowPrintingChanged != null) {
        AllowPrintingChanged(this, EventArgs.Empty);
      }
    }
  }
}
