/*
 * Mirrors the viewer's per-report print permission for a screen: each AllowFileMenuPrint event
 * re-queries the viewer and notifies the screen only when the cached flag changes, while Print
 * forwards to the viewer.
 */
using System;

namespace TelveTro.Practice.Reports.ReportViewer
{
  /// <summary>
  /// Used by reportViewerScreen to hook into the AllowPrintingForCurrentReport stuff.
  /// </summary>
  public class PrintableScreenHelper
  {
    private IPrintableScreen _printableScreen;
    private MultiReportViewer _multiReportViewer;
    private bool _allowPrinting;

    public PrintableScreenHelper(IPrintableScreen printableScreen, MultiReportViewer multiReportViewer)
    {
      _printableScreen = printableScreen;
      _multiReportViewer = multiReportViewer;
      _multiReportViewer.AllowFileMenuPrint += MultiReportViewer_AllowFileMenuPrint;
    }

    private void MultiReportViewer_AllowFileMenuPrint(object sender, EventArgs e)
    {
      // Only fire event if the value actually changed.
      if (_allowPrinting != _multiReportViewer.AllowPrintingForCurrentReport())
      {
        // Flipping equals assigning the new value, since the two just proved to differ.
        _allowPrinting = !_allowPrinting;
        _printableScreen.OnAllowPrintingChanged();
      }
    }

    public bool AllowPrinting
    {
      get
      {
        return _allowPrinting;
      }
    }

    public void Print()
    {
      _multiReportViewer.PrintCurrentReport();
    }

    public void OnScreenChanging()
    {
      // Cleared without notifying the screen, so the next event that reports true notifies again.
      _allowPrinting = false;
    }
  }
}
