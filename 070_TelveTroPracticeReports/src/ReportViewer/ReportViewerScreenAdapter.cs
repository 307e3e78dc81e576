using System;
using TelveTro.Common.DataService;
using TelveTro.Practice.Reports.ReportOutput;
using TelveTro.Practice.AppCommon;
using System.Windows.Forms;
using TelveTro.Common.Security;

namespace TelveTro.Practice.Reports.ReportViewer
{

  /// <summary>
  /// EventArgs for report ready.  May contain an exception related to report generation
  /// </summary>
  internal class ReportReadyEventArgs : EventArgs
  {
    private readonly object _reportRequestKey;
    private readonly ReportUpdateDataExceptionEventArgs _reportUpdateDataExceptionEventArgs;

    /// <summary>
    /// Both members stay null when the generator has no cached report or no update exception.
    /// </summary>
    internal ReportReadyEventArgs(ReportPreviewGenerator generator)
    {
      if (generator.CachedReport != null)
        _reportRequestKey = generator.CachedReport.ReportRequestKey;
      // The exception is wrapped so it can be raised as a ReportUpdateDataExceptionEventArgs.
      if (generator.ReportUpdateDataException != null)
        _reportUpdateDataExceptionEventArgs = new ReportUpdateDataExceptionEventArgs(generator.ReportUpdateDataException);
    }

    internal object ReportRequestKey
    {
      get { return _reportRequestKey; }
    }

    internal ReportUpdateDataExceptionEventArgs ReportUpdateDataExceptionEventArgs
    {
      get { return _reportUpdateDataExceptionEventArgs; }
    }
  }

  /// <summary>
  /// Carries a report data update failure; Owner can be set by a handler to own any dialog shown
  /// for it.
  /// </summary>
  public class ReportUpdateDataExceptionEventArgs : EventArgs
  {
    private readonly ReportUpdateDataException _reportUpdateDataException;

    public ReportUpdateDataExceptionEventArgs(ReportUpdateDataException reportUpdateDataException)
    {
      _reportUpdateDataException = reportUpdateDataException;
    }

    public ReportUpdateDataException ReportUpdateDataException
    {
      get { return _reportUpdateDataException; }
    }

    /// <summary>
    /// Gets or sets the <see cref="T:System.Windows.Forms.IWin32Window"/> representing the owner window when displaying the dialog box.
    /// </summary>
    /// <returns>
    /// An implementation of <see cref="T:System.Windows.Forms.IWin32Window"/> that will own the modal dialog box.
    /// </returns>
    public IWin32Window Owner { get; set; }
  }
}
