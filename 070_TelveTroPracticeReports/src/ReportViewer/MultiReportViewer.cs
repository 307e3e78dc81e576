/*
 * Shows one of several report previews that are generated in the background, with a drop-down list
 * to pick which one is displayed. PreviewReports or SetLinkInfo binds a ReportViewerLinkInfo,
 * subscribes to its preview thread manager's ReportReady event and starts or resumes generation.
 * As each report finishes, ReportReady enables its drop-down row and, if it is the selected
 * request, loads its cached document. Selecting a request key saves toolbar state for the outgoing
 * report, then shows the cached document, the still-rendering preview, or a shared blank report.
 * GetLinkInfo and SetLinkInfo hand the selected key back to the link info when the screen is left
 * and re-entered.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Document;
using DataDynamics.ActiveReports.Toolbar;
using DataDynamics.ActiveReports.Viewer;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.Practice.AppCommon;
using TelveTro.Practice.Reports.Custom;
using TelveTro.Practice.Reports.ReportOutput;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.Reports.Records;
using JetBrains.Annotations;

namespace TelveTro.Practice.Reports.ReportViewer {
  public class MultiReportViewer : Viewer, ITranslator {
    /// <summary>
    /// Not created when running inside Visual Studio, because the constructor returns before
    /// building it.
    /// </summary>
    private readonly ViewerToolbarManager _viewerToolbarManager;

    private TelveTro.Common.Controls.Grid.CommonDropDownList _reportDropDownList;
    /// <summary>
    /// Set on the first accepted hyperlink click so that repeated clicks start only one drill-down;
    /// reset by PreviewReset and DrilledDownToModalDialog.
    /// </summary>
    private bool                                                       _drilledDownToAnotherScreen;
    private ReportViewerLinkInfo                                       _linkInfo;
    /// <summary>
    /// The report still rendering; its in-progress document can be shown before it is cached.
    /// </summary>
    private CustomReport                                               _currentPreviewBeingGenerated;
    private object                                                     _currentReportRequestKey;

    private void InitializeComponent() {
      var appearance1 = new Infragistics.Win.Appearance();
      _reportDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
      ((ISupportInitialize) _reportDropDownList).BeginInit();
      SuspendLayout();
      // 
      // _reportDropDownList
      // 
      _reportDropDownList.AllowPopupMenu   = false;
      _reportDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
      appearance1.BackColor                = SystemColors.Control;
      _reportDropDownList.DisplayLayout.Override.RowAlternateAppearance = appearance1;
      _reportDropDownList.DropDownStyle    = Infragistics.Win.UltraWinGrid.UltraComboStyle.DropDownList;
      _reportDropDownList.Location         = new Point(0, 0);
      _reportDropDownList.Name             = "_reportDropDownList";
      _reportDropDownList.Size             = new Size(240, 22);
      _reportDropDownList.TabIndex         = 0;
      _reportDropDownList.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(ReportList_InitializeLayout);
      _reportDropDownList.ValueChanged     += new EventHandler(ReportList_ValueChanged);
      // 
      // MultiReportViewer
      // 
      BackColor                             = SystemColors.Control;
      Name                                  = "MultiReportViewer";
      ReportViewer.CurrentPage              = 0;
      ReportViewer.MultiplePageCols         = 3;
      ReportViewer.MultiplePageRows         = 2;
      ReportViewer.UseHyperLinkSettings     = false;
      ReportViewer.ViewType                 = DataDynamics.ActiveReports.Viewer.ViewType.Normal;
      TableOfContents.Width                 = 200;
      TabTitleLength                        = 35;
      Toolbar.Font                          = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte) (0)));
      ToolClick                            += new ToolClickEventHandler(MultiReportViewer_ToolClick);
      HyperLink                            += new HyperLinkEventHandler(MultiReportViewer_HyperLink);
      TableOfContentsAfterSelect           += new TreeViewEventHandler(MultiReportViewer_TableOfContentsAfterSelect);
      MouseDown                            += new MouseEventHandler(MultiReportViewer_MouseDown);
      ((ISupportInitialize) _reportDropDownList).EndInit();
      ResumeLayout(false);
      PerformLayout();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">
    /// true if managed resources should be disposed; otherwise,
    /// false.
    /// </param>
    protected override void Dispose(bool disposing) {
      // The toolbar scroll subscription and the find dialog are released only on a managed
      // dispose.
      if (disposing) {
        _viewerToolbarManager.ContinuousScrollUnsubscribe();
        this.DisposeReportViewerFindDialog();
      }
      base.Dispose(disposing);
    }

    internal event EventHandler AllowFileMenuPrint;

    /// <summary>
    /// Used for a report still rendering; its paper height and top margin reset the
    /// continuous-scroll calculation.
    /// </summary>
    internal void SetViewerDocument(ActiveReport report) {
      SetViewerDocument(report.Document, report.GetPaperHeight(), report.PageSettings.Margins.Top);
    }

    internal void MoveToPageOne() {
      _viewerToolbarManager.MoveToPageOne();
    }

    internal static void ClearViewerAndReportAssociation(MultiReportViewer viewer) {
      if (viewer != null) {
        ClearViewerAndReportAssociation(viewer, viewer._currentPreviewBeingGenerated);
      }
    }

    /// <summary>
    /// Clears only when the given report is the one being tracked, so a late call for an older
    /// report does not detach the newer one.
    /// </summary>
    internal static void ClearViewerAndReportAssociation(MultiReportViewer viewer, CustomReport customReport) {
      if (viewer != null && customReport == viewer._currentPreviewBeingGenerated) {
        viewer.SetViewerAndReportAssociation(customReport, true);
      }
    }

    internal static void SetViewerAndReportAssociation(MultiReportViewer viewer, CustomReport customReport) {
      if (viewer != null) {
        viewer.SetViewerAndReportAssociation(customReport, false);
      }
    }

    /// <summary>
    /// With clear set, both links are removed; a null report still resets the tracked field.
    /// </summary>
    private void SetViewerAndReportAssociation(CustomReport customReport, bool clear) {
      if (customReport != null) {
        customReport.Viewer = clear ? null : this;
      }
      _currentPreviewBeingGenerated = clear ? null : customReport;
    }

    /// <summary>
    /// True when the link info's parent control is itself a MultiReportViewer.
    /// </summary>
    internal bool IsDrillingDownToAnotherReport {
      get {
        return _linkInfo.ParentControl is MultiReportViewer;
      }
    }

    /// <summary>
    /// Returns the rendering report only when its request key matches the current key, so a preview
    /// for another request is never shown.
    /// </summary>
    internal CustomReport CurrentReportRequestPreviewBeingGenerated {
      get {
        var customReport = _currentPreviewBeingGenerated;
        return customReport != null && CurrentReportRequestKeyEquals((int) customReport.ReportRequest[ReportRequest.BaseColumns.Report_request_KEY])
          ? customReport
          : null;
      }
    }

    public event EventHandler CurrentReportRequestKeyChanged;

    /// <summary>
    /// The setter order matters: toolbar state is saved against the outgoing report before the new
    /// report is loaded, and the event fires last.
    /// </summary>
    public object CurrentReportRequestKey {
      get {
        return _currentReportRequestKey;
      }
      set {
        if (_currentReportRequestKey != value) {
          _currentReportRequestKey = value;
          _viewerToolbarManager.SaveReportViewerInfo(_linkInfo.CurrentReport);
          SetCurrentReportAndDocument();
          if (CurrentReportRequestKeyChanged != null) {
            CurrentReportRequestKeyChanged(this, EventArgs.Empty);
          }
        }
      }
    }

    /// <summary>
    /// Uses the drop-down's selected row when the list is visible; otherwise it looks up the
    /// current key in the minimal table. It returns -1 unless exactly one row matches.
    /// </summary>
    protected int CurrentInvoiceKey {
      get {
        DataRow row;
        if (_reportDropDownList.SelectedRow != null && _reportDropDownList.Visible) {
          row = _reportDropDownList.SelectedRow.ListObject is DataRowView rowView ? rowView.Row : null;
        }
        else {
          var foundRows = _linkInfo.MinimalReportRequestDataTable.Select(PracticeFormula.FormatSelectEquals(ReportRequest.Columns.Report_request_KEY, CurrentReportRequestKey ?? 0));
          row = foundRows.Length == 1 ? foundRows[0] : null;
        }
        return row != null ? (int) row[ReportRequest.Columns.Invoice_KEY] : -1;
      }
    }

    /// <summary>
    /// A null key never matches any request.
    /// </summary>
    private bool CurrentReportRequestKeyEquals(int reportRequestKey) {
      var x = CurrentReportRequestKey;
      return x != null && (int) x == reportRequestKey;
    }

    public MultiReportViewer() {
      InitializeComponent();
      // In the designer the toolbar manager is not built.
      if (ZenlelixEnvironment.InVisualStudio) return;

      _viewerToolbarManager = new ViewerToolbarManager(this, _reportDropDownList);
    }

    protected override void OnLoad(EventArgs e) {
      if (!DesignMode) {
        // Starts the shared blank report outside the designer; CachedBlankReport.Instance waits
        // for it.
        CachedBlankReport.Initialize();
      }
      base.OnLoad(e);
    }

    public virtual void PerformTranslation() {
      _viewerToolbarManager.PerformTranslation();
      TableOfContents.Text = ReportStrings.ReportViewer_Contents;
    }

    /// <summary>
    /// Re-enables hyperlink drill-down after a modal dialog closes.
    /// </summary>
    public void DrilledDownToModalDialog() {
      _drilledDownToAnotherScreen = false;
    }

    /// <summary>
    /// Called when the screen is left. The same link info must be passed back. The viewer stops
    /// listening for finished reports and stores the selected key so SetLinkInfo can restore it. It
    /// expects a non-null current key, since the key is cast to int.
    /// </summary>
    public void GetLinkInfo(ReportViewerLinkInfo reportViewerLinkInfo) {
      if (_linkInfo != reportViewerLinkInfo) {
        throw new InvalidOperationException(DoNotTranslate.Error_ReportViewerLinkInfoReferenceInvalid);
      }
      _linkInfo.PreviewThreadManager.ReportReady -= ReportReady;
      _linkInfo.SelectedReportRequestKey = (int) CurrentReportRequestKey;
      _viewerToolbarManager.ContinuousScrollUnsubscribe();
      // Clearing the key saves the toolbar state and shows the blank report.
      CurrentReportRequestKey = null;
    }

    public void SetLinkInfo(ReportViewerLinkInfo reportViewerLinkInfo) {
      // A different link info for the same parent replaces the old one, so the old previews are
      // told to stop.
      if (_linkInfo != null && _linkInfo != reportViewerLinkInfo && _linkInfo.ParentControl == reportViewerLinkInfo.ParentControl) {
        _linkInfo.PreviewThreadManager.TerminateReportPreviews = true; // abort previous report processing activity, if still looping lower in the stack
      }
      PreviewReset(reportViewerLinkInfo);

      // If previews have not started yet they are launched. Otherwise the list is rebuilt so only
      // already-cached reports are enabled, and the stored selection is restored.
      if (_linkInfo.PreviewThreadManager.StartReportPreviews) {
        PreviewReports();
      }
      else {
        if (MadeReportDropDownListVisible()) {
          ResetReportDropDownListFilter();
          foreach (var row in _reportDropDownList.Rows) {
            var reportRequestKey = (int) row.Cells[ReportRequest.BaseColumns.Report_request_KEY].Value;
            if (_linkInfo.GetCachedReport(reportRequestKey) != null) {
              UpdateReportDropDownListFilter(reportRequestKey);
            }
          }
        }
        CurrentReportRequestKey = _linkInfo.SelectedReportRequestKey;
        _linkInfo.PreviewThreadManager.HandleReportUpdateDataException();
      }
      // Subscribed only after the document for this link info is set.
      _viewerToolbarManager.ContinuousScrollSubscribe();
    }

    public void PreviewReports(Control parentControl, DataSet reportInformation, DataSet updateData, EventHandler<ReportUpdateDataExceptionEventArgs> updateDataExceptionHandler) {
      // Request validation comes before any viewer state is replaced.
      ReportRequestBuilder.ValidateReportRequests(reportInformation);
      PreviewReset(new ReportViewerLinkInfo(parentControl, reportInformation, updateData, updateDataExceptionHandler));
      PreviewReports();
    }

    public void PrintCurrentReport() {
      ReportOutputManager.ShowOptionsAndOutputReport(_linkInfo.CurrentReport, this);
    }

    /// <summary>
    /// Printing needs a key and a current report. When the drop-down has an active row, that row
    /// must not be filtered out, since a filtered row is a report not yet generated.
    /// </summary>
    public bool AllowPrintingForCurrentReport() {
      return CurrentReportRequestKey != null && _linkInfo.CurrentReport != null &&
             (_reportDropDownList.ActiveRow == null || !_reportDropDownList.ActiveRow.IsFilteredOut);
    }

    public void TerminateReport() {
      if (_linkInfo != null) {
        _linkInfo.PreviewThreadManager.TerminateReportPreviews = true;
        // Clearing the key swaps in the blank report after the stop flag is set.
        CurrentReportRequestKey = null;
      }
    }

    protected void AddToolbarButton(int newToolId, Image image) {
      _viewerToolbarManager.AddToolbarButton(newToolId, image);
    }

    protected virtual void UpdateToolbarButtons() {
      _viewerToolbarManager.UpdateToolbarButtons();
    }

    /// <summary>
    /// Virtual so derived viewers can handle tool ids such as those added through AddToolbarButton.
    /// </summary>
    protected virtual bool HandleToolClick(long toolId) {
      return _viewerToolbarManager.HandleToolClick(toolId, _linkInfo.CurrentReport);
    }

    /// <summary>
    /// Only the title column is shown. Filtered-out rows are disabled rather than hidden, so
    /// reports not yet generated are listed but cannot be picked.
    /// </summary>
    private void ReportList_InitializeLayout(object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e) {
      e.Layout.Bands[0].ColHeadersVisible          = false;
      e.Layout.Bands[0].Override.RowFilterAction   = Infragistics.Win.UltraWinGrid.RowFilterAction.DisableFilteredOutRows;
      foreach (Infragistics.Win.UltraWinGrid.UltraGridColumn column in e.Layout.Bands[0].Columns) {
        if (column.Key != ReportRequest.Columns.Report_title) {
          column.Hidden = true;
        }
      }
    }

    private void ReportList_ValueChanged(object sender, EventArgs e) {
      // A null value is ignored, so an empty list never clears the current key.
      if (_reportDropDownList.Value != null) {
        CurrentReportRequestKey = _reportDropDownList.Value;
      }
    }

    /// <summary>
    /// Raised by the preview thread manager, possibly off the UI thread. The disposal and
    /// termination checks run before marshalling. An update-data failure blanks the viewer.
    /// Otherwise the report's row is enabled and, if it is the selected one, it is displayed.
    /// </summary>
    private void ReportReady(object sender, ReportReadyEventArgs e) {
      if (Parent == null || Parent.IsDisposed) return;
      if (_linkInfo.PreviewThreadManager.TerminateReportPreviews) return;
      if (InvokeRequired) {
        this.InvokeSafely(() => ReportReady(sender, e));
        return;
      }

      if (e.ReportUpdateDataExceptionEventArgs != null) {
        ClearCurrentReportAndDocument();
        _linkInfo.PreviewThreadManager.HandleReportUpdateDataException(e.ReportUpdateDataExceptionEventArgs);
        return;
      }

      var reportRequestKey = (int) e.ReportRequestKey;
      if (_linkInfo.GotMultipleReports) UpdateReportDropDownListFilter(reportRequestKey);
      if (CurrentReportRequestKeyEquals(reportRequestKey)) SetCurrentReportAndDocument();
    }

    private void MultiReportViewer_MouseDown(object sender, MouseEventArgs e)
    {
      // Right-clicks open the control's context menu at the pointer.
      if (e.Button == MouseButtons.Right && ContextMenu != null)
        ContextMenu.Show(this, e.Location);
    }

    /// <summary>
    /// Right-clicks are ignored. A drill-down is accepted only when the document is complete, a
    /// current report exists and none is already running. The flag is set before handling, so a
    /// second click cannot start another.
    /// </summary>
    private void MultiReportViewer_HyperLink(object sender, HyperLinkEventArgs e) {
      if (e.Button == MouseButtons.Right) {
          return;
      }
      if (!Document.InProgress && _linkInfo.CurrentReport != null && !_drilledDownToAnotherScreen) {
        _drilledDownToAnotherScreen = true;
        var                  hyperLink  = e.HyperLink;
        var                  drillDown  = _linkInfo.CurrentReport.GetDrillDown(hyperLink);
        if (drillDown != null) {
          var iDrillDownToReport = drillDown as IDrillDownToReport;
          if (iDrillDownToReport != null) {
            // Report drill-downs open a new previewer for the linked report information.
            ReportRequestBuilder.DisplayReportPreviewerForDrillDown(this, iDrillDownToReport.ReportInformation);
            return;
          }

          // The first factory that claims the link handles it, and the rest are skipped.
          foreach (var factory in ReportFactories.Factories) {
            if (factory.CanHandleHyperlink(hyperLink, drillDown)) {
              factory.HandleHyperlink(hyperLink, drillDown, this);
              break;
            }
          }
        }
      }
    }

    private void MultiReportViewer_ToolClick(object sender, ToolClickEventArgs e) {
      HandleToolClick(e.Tool.Id);
    }

    private void MultiReportViewer_TableOfContentsAfterSelect(object sender, TreeViewEventArgs e) {
      _viewerToolbarManager.UpdatePageButtons();
    }

    /// <summary>
    /// Detaches the current report. When pages are showing, the blank report is swapped in and its
    /// pages are cleared, leaving an empty viewer.
    /// </summary>
    private void ClearCurrentReportAndDocument() {
      _linkInfo.CurrentReport = null;
      if (Document.Pages.Count > 0) {
        SetViewerDocumentWithNewBlankReportRetry(CachedBlankReport.Instance, CachedBlankReport.ReplaceCurrentReportWithNewBlankReport);
        Document.Pages.Clear(); // remove all pages
      }
    }

    /// <summary>
    /// The cached report is preferred. Failing that, the same request's preview is shown while it
    /// is still rendering, and otherwise the blank report. The toolbar and print availability are
    /// then refreshed in every case.
    /// </summary>
    private void SetCurrentReportAndDocument() {
      var setNoReport = true;
      var currentReportRequestKey = CurrentReportRequestKey;
      if (currentReportRequestKey != null) {
        var cachedReport = _linkInfo.GetCachedReport((int) currentReportRequestKey);
        if (cachedReport != null) {
          _linkInfo.CurrentReport = cachedReport;
          SetViewerDocumentWithNewBlankReportRetry(cachedReport, _linkInfo.ReplaceCurrentReportWithNewBlankReport);
          setNoReport = false;
        }
        else {
          var previewBeingGenerated = CurrentReportRequestPreviewBeingGenerated;
          if (previewBeingGenerated != null && previewBeingGenerated.Document.InProgress) {
            SetViewerDocument(previewBeingGenerated);
            this.AdjustReportViewerForDocumentInProgress();
            setNoReport = false;
          }
        }
      }
      if (setNoReport) { // reset to blank report
        ClearCurrentReportAndDocument();
      }
      UpdateToolbarButtons();
      OnAllowFileMenuPrint();
    }

    /// <summary>
    /// If the report's temp file is missing, a blank report derived from it is fetched, the caller
    /// swaps it into its own storage, and it is shown instead. Other exceptions propagate.
    /// </summary>
    private void SetViewerDocumentWithNewBlankReportRetry([NotNull] CachedGeneratedReport cachedReport,
                                                          [NotNull] Action<CachedGeneratedReport> replaceCurrentReportWithNewBlankReport) {
      try {
        SetViewerDocument(cachedReport);
      }
      catch (System.IO.FileNotFoundException) {
        var cachedBlankReport = CachedGeneratedReport.GetCachedBlankReport(cachedReport);
        if (cachedBlankReport != null) {
          replaceCurrentReportWithNewBlankReport(cachedBlankReport);
          SetViewerDocument(cachedBlankReport);
        }
      }
    }

    private void SetViewerDocument([NotNull] CachedGeneratedReport cachedReport) {
      // Marshals to the UI thread, then returns early when the viewer already shows this document.
      if (InvokeRequired) {
        this.InvokeSafely(() => SetViewerDocument(cachedReport));
        return;
      }
      if (ReportDocumentName.IsSameDocument(Document, cachedReport)) {
        return;
      }

      // The table-of-contents worker is stopped before the document is replaced.
      this.KillTheTableOfContentsTreeWorkerThread();
      var viewerDoc = cachedReport.NewDocumentLoadedFromTempFile(false);
      if (viewerDoc == null) {
        return;
      }
      var currentDoc = Document;
      var inProgress = currentDoc.InProgress;
      // The outgoing document is kept so it can be disposed only after the new one is assigned;
      // the viewer never holds a disposed document.
      SetViewerDocument(viewerDoc, cachedReport.PaperHeight,cachedReport.TopMargin);

      if (ReportDocumentName.IsCachedDocument(currentDoc)) {
        currentDoc.Dispose(); // dispose after assigning Document
      }
      if (cachedReport == CachedBlankReport.Instance) {
        if (inProgress) {
          // When the replaced document was still rendering, clearing the contents is deferred by
          // BeginInvoke until the current message finishes.
          BeginInvoke((MethodInvoker) ClearTableOfContents);
        }
        _viewerToolbarManager.ContinuousScrollBypass();
      }
      else {
        // Real reports get their saved page and toolbar state back; the blank report instead
        // bypasses continuous scrolling.
        _viewerToolbarManager.LoadReportViewerInfo(cachedReport);
      }
    }

    private void SetViewerDocument(Document viewerDoc, float paperHeight, float topMargin) {
      // Skipped once disposed, so a late marshalled call does nothing.
      if (!IsDisposed) {
        Document = viewerDoc;
        _viewerToolbarManager.ContinuousScrollReset(paperHeight, topMargin);
      }
    }

    private void ClearTableOfContents() {
      if (!IsDisposed) {
        TableOfContents.Clear();
      }
    }

    /// <summary>
    /// A new link info resets the drill-down guard and starts receiving ReportReady from its thread
    /// manager.
    /// </summary>
    private void PreviewReset(ReportViewerLinkInfo reportViewerLinkInfo) {
      _linkInfo = reportViewerLinkInfo;
      _linkInfo.PreviewThreadManager.ReportReady += ReportReady;
      _drilledDownToAnotherScreen = false;
    }

    private void PreviewReports() {
      // With the ruler shown, the display units follow the stored designer setting when one
      // exists.
      if (ReportViewer.RulerVisible) {
        var designerRulerUnits = ReportUtility.DesignerRulerUnitsRegistryValue;
        if (designerRulerUnits != null)
          ReportViewer.DisplayUnits = designerRulerUnits.Value;
      }

      if (MadeReportDropDownListVisible()) {
        // The two-way binding to CurrentReportRequestKey is added only once, even if previews run
        // again.
        if (_reportDropDownList.DataBindings.Count == 0) {
          _reportDropDownList.DataBindings.Add("Value", this, "CurrentReportRequestKey");
          _reportDropDownList.DisplayMember = ReportRequest.BaseColumns.Report_title;
          _reportDropDownList.ValueMember   = ReportRequest.BaseColumns.Report_request_KEY;
        }
        ResetReportDropDownListFilter();
      }
      ClearCurrentReportAndDocument();
      _viewerToolbarManager.CheckInstalledPrinters();
      // The viewer starts blank while the preview thread produces reports.
      _linkInfo.PreviewThreadManager.LaunchReportThread(this);
    }

    /// <summary>
    /// Shows the list only when the link info holds several reports, and returns that flag.
    /// </summary>
    private bool MadeReportDropDownListVisible() {
      var gotMultipleReports = _linkInfo.GotMultipleReports;
      _viewerToolbarManager.ShowReportDropDownList(gotMultipleReports);
      return gotMultipleReports;
    }

    /// <summary>
    /// Rebinds the table and leaves one condition, key equals 0, ORed with any added later. After
    /// reports 12 and 15 finish, the filter reads 0 OR 12 OR 15, so only those rows are enabled.
    /// </summary>
    private void ResetReportDropDownListFilter() {
      _reportDropDownList.DataSource = _linkInfo.MinimalReportRequestDataTable;
      var columnFilter = _reportDropDownList.DisplayLayout.Bands[0].ColumnFilters[ReportRequest.BaseColumns.Report_request_KEY];
      columnFilter.FilterConditions.Clear();
      columnFilter.LogicalOperator = Infragistics.Win.UltraWinGrid.FilterLogicalOperator.Or;
      columnFilter.FilterConditions.Add(Infragistics.Win.UltraWinGrid.FilterComparisionOperator.Equals, 0);
    }

    /// <summary>
    /// Adds an OR condition that enables this request's row.
    /// </summary>
    private void UpdateReportDropDownListFilter(int reportRequestKey) {
      _reportDropDownList.DisplayLayout.Bands[0].ColumnFilters[ReportRequest.BaseColumns.Report_request_KEY].FilterConditions.Add(Infragistics.Win.UltraWinGrid.FilterComparisionOperator.Equals, reportRequestKey);
    }

    private void OnAllowFileMenuPrint() {
      if (AllowFileMenuPrint != null) {
        AllowFileMenuPrint(this, EventArgs.Empty);
      }
    }

    // ReSharper disable ClassNeverInstantiated.Local
    private static class CachedBlankReport {
      // ReSharper restore ClassNeverInstantiated.Local
      private static CachedGeneratedReport _cachedBlankReport;

      /// <summary>
      /// Waits for Initialize: up to nine checks with a 100 ms sleep each, about 0.9 s, then throws
      /// on the tenth check.
      /// </summary>
      internal static CachedGeneratedReport Instance {
        get {
          var retryCount = 0;
          while (_cachedBlankReport == null) {
            if (++retryCount > 9) {
              throw new InvalidOperationException(DoNotTranslate.Error_ReportViewerFailedToCreateBlankReport);
            }
            System.Threading.Thread.Sleep(0);
            System.Threading.Thread.Sleep(100);
          }
          return _cachedBlankReport;
        }
      }

      internal static void Initialize() {
        // Created once; later calls keep the existing instance.
        if (_cachedBlankReport == null) {
          _cachedBlankReport = CachedGeneratedReport.GetCachedBlankReport(null);
        }
      }

      /// <summary>
      /// The replacement is verified and is accepted only after Initialize has run.
      /// </summary>
      internal static void ReplaceCurrentReportWithNewBlankReport([NotNull] CachedGeneratedReport cachedBlankReport) {
        CachedGeneratedReport.VerifyCachedBlankReport(cachedBlankReport);
        if (_cachedBlankReport == null) {
          throw new InvalidOperationException(DoNotTranslate.Error_ReportViewerBlankReportNotInitialized);
        }
        _cachedBlankReport = cachedBlankReport;
      }
    }
  }
}
