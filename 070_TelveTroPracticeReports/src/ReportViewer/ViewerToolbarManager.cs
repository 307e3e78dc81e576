/*
 * Customizes the ActiveReports toolbar of a MultiReportViewer and keeps it in step with the report
 * on show. The constructor checks the toolbar layout, swaps button images, hides some built-in
 * tools and inserts its own print, continuous-scroll, first-page and last-page buttons plus a
 * hidden report list. HandleToolClick acts on clicks of those buttons and UpdateToolbarButtons
 * refreshes their enabled states. Zoom, page and scroll offset are saved to and restored from a
 * CachedGeneratedReport, converting offsets between normal and continuous-scroll views, and in
 * continuous scroll an Application.Idle handler derives the current page from the scroll offset.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Reports.ReportOutput;
using DataDynamics.ActiveReports.Toolbar;
using DataDynamics.ActiveReports.Viewer;

namespace TelveTro.Practice.Reports.ReportViewer
{
  /// <summary>
  /// The ViewerToolbarManager maps certain ActiveReports Viewer tool buttons to other handlers
  /// displays certain ActiveReports Viewer tools based on ContinuousScroll or SinglePage mode
  /// and adds some tool buttons and appends some custom tool buttons
  /// </summary>
  internal class ViewerToolbarManager: ITranslator
  {
    #region Private constants

    /// <summary>
    /// Ids of the viewer's own tools, looked up with ToolById so their positions can shift when
    /// custom buttons are inserted.
    /// </summary>
    private const int TableOfContentsButtonToolId = 0;
    private const int CopyButtonToolId            = 4;
    private const int FindButtonToolId            = 6;
    private const int SinglePageViewButtonToolId  = 8;
    private const int MultiplePageViewButtonToolId= 9;
    private const int ZoomOutButtonToolId         = 11;
    private const int ZoomInButtonToolId          = 12;
    private const int ZoomValueComboBoxToolId     = 13;
    private const int PreviousPageButtonToolId    = 15;
    private const int NextPageButtonToolId        = 16;
    private const int PageIndexTextBoxToolId      = 17;

    /// <summary>
    /// Ids for tools this class adds; they must differ from the ids already on the toolbar for
    /// ToolById and HandleToolClick to tell them apart.
    /// </summary>
    private const int CustomPrintButtonToolId     = 3100;
    private const int CustomContinuousScrollButtonToolId = 3200;
    private const int CustomFirstPageButtonToolId = 3300;
    private const int CustomLastPageButtonToolId  = 3400;
    private const int CustomReportListSeparatorToolId = 3500;
    private const int CustomReportListDropDownToolId = 3600;

    #endregion

    #region Private fields

    private readonly MultiReportViewer Viewer;
    private readonly ReportViewerObject ReportViewer;
    private readonly ToolbarObject Toolbar;
    /// <summary>
    /// The Windows Forms strip that renders Toolbar; its items are expected to line up one to one
    /// with Toolbar.Tools.
    /// </summary>
    private readonly System.Windows.Forms.ToolStrip ToolStrip;
    private readonly ToolStripComboBox _zoomValue;
    /// <summary>
    /// Non-numeric zoom entries taken from the list; ZoomValue_Leave compares typed text against
    /// them before parsing a percentage.
    /// </summary>
    private readonly string _zoomValuePageWidth;
    private readonly string _zoomValueWholePage;
    private readonly ToolStripTextBox _pageIndex;
    /// <summary>
    /// Text recorded on LostFocus, or null when PageIndex_Leave should read the box directly.
    /// </summary>
    private string _pageIndexLostFocusText;

    /// <summary>
    /// Top-margin offset added back when the idle handler resets PageOffset after a page change.
    /// </summary>
    private int _adjustedOffset;
    /// <summary>
    /// PageOffset seen on the last idle pass; the page is recomputed only when the offset has
    /// moved.
    /// </summary>
    private int _priorPageOffset;
    /// <summary>
    /// Negative page height set by ContinuousScrollReset; zero, by default or from
    /// ContinuousScrollBypass, switches idle page tracking off.
    /// </summary>
    private int _wholePageOffset;
    /// <summary>
    /// False until CheckInstalledPrinters runs, which keeps the print button disabled.
    /// </summary>
    private bool _gotInstalledPrinters;

    private readonly Tool _tableOfContentsButtonTool;
    private readonly Tool _copyButtonTool;
    private readonly Tool _findButtonTool;
    private readonly Tool _singlePageViewButtonTool;
    private readonly Tool _multiplePageViewButtonTool;
    private readonly Tool _zoomOutButtonTool;
    private readonly Tool _zoomInButtonTool;
    private readonly Tool _zoomValueComboBoxTool;
    private readonly Tool _previousPageButtonTool;
    private readonly Tool _nextPageButtonTool;
    private readonly Tool _pageIndexTextBoxTool;
    private readonly Tool _customPrintButtonTool;
    private readonly Tool _customContinuousScrollButtonTool;
    private readonly Tool _customFirstPageButtonTool;
    private readonly Tool _customLastPageButtonTool;
    private readonly Tool _customReportListSeparatorTool;
    private readonly Tool _customReportListDropDownTool;

    #endregion

    internal ViewerToolbarManager(MultiReportViewer viewer, CommonDropDownList reportDropDownList)
    {
      this.Viewer        = viewer;
      this.ReportViewer  = viewer.ReportViewer;
      this.Toolbar       = viewer.Toolbar;

      // The loop stops at the first ToolStrip; if none is found the field ends up null from the
      // failed casts and the check below throws.
      foreach (Control control in viewer.Controls)
      {
        this.ToolStrip = control as System.Windows.Forms.ToolStrip;
        if (this.ToolStrip != null)
        {
          // Items 14 and 18 are the zoom combo and page box, the same positions the tool table
          // below gives for Zoom Value and Page Index.
          this._zoomValue = this.ToolStrip.Items[14] as ToolStripComboBox;
          this._pageIndex = this.ToolStrip.Items[18] as ToolStripTextBox;
          break;
        }
      }

      // Each check confirms the layout this class indexes into; any mismatch throws instead of
      // wiring the wrong controls.
      if (this.ToolStrip          == null ||
          this._zoomValue         == null ||
          this._zoomValue.Items.Count != 10 ||
          this._pageIndex         == null ||
          this.ToolStrip.Items.Count  != this.Toolbar.Tools.Count)
        throw new InvalidOperationException(nameof(ToolStrip));

      this._zoomValuePageWidth = (string)this._zoomValue.Items[8];
      this._zoomValueWholePage = (string)this._zoomValue.Items[9];

      // Item 7 must read 800 % and the last two entries must carry no percent sign, so they can be
      // told apart from typed percentages.
      if ((string)this._zoomValue.Items[7] != "800 %"       ||
          StringOrdinal.Contains(this._zoomValuePageWidth, "%") ||
          StringOrdinal.Contains(this._zoomValueWholePage, "%"))
        throw new InvalidOperationException("ZoomValue");

      _zoomValue.Leave += this.ZoomValue_Leave;

      // LostFocus records the text so Leave can use it if the box text has changed in between.
      // Leaving by keyboard raises LostFocus after Leave, and switching windows raises LostFocus
      // alone, so GotFocus drops what such a loss of focus recorded.
      this._pageIndex.GotFocus    += (sender, e) => this._pageIndexLostFocusText = null;
      this._pageIndex.Leave       += this.PageIndex_Leave;
      this._pageIndex.LostFocus   += this.PageIndex_LostFocus;

      // Keyed by tool id; the image index says what happens to each tool: a value of 0 or more
      // replaces its image, NoImage leaves it, HideTool hides it and HideToolAndSeparator also
      // hides the tool just before it. Entries built with an image name load that image into the
      // toolbar list here.
      Dictionary<long, ToolInfo> visibleToolInfo = new Dictionary<long, ToolInfo>
      {
        { TableOfContentsButtonToolId,  new ToolInfo(0,  "Table Of Contents",   "ReportViewerTableOfContents", this) },
        { 2,                            new ToolInfo(2,  "Print...", ToolInfo.HideTool) },
        { CopyButtonToolId,             new ToolInfo(4,  "Copy",                "ReportViewerCopy", this) },
        { FindButtonToolId,             new ToolInfo(6,  "Find",                "ReportViewerFind", this) },
        { SinglePageViewButtonToolId,   new ToolInfo(8,  "Single Page View",    "ReportViewerSinglePage", this) },
        { MultiplePageViewButtonToolId, new ToolInfo(9,  "Multiple Page View",  "ReportViewerMultiplePage", this) },
        { 21,                           new ToolInfo(10, "Continuous  Scroll",  ToolInfo.HideTool) },
        { ZoomOutButtonToolId,          new ToolInfo(12, "Zoom Out",            "ReportViewerZoomOut", this) },
        { ZoomInButtonToolId,           new ToolInfo(13, "Zoom In",             "ReportViewerZoomIn", this) },
        { ZoomValueComboBoxToolId,      new ToolInfo(14, "Zoom Value",          ToolInfo.NoImage) },
        { PreviousPageButtonToolId,     new ToolInfo(16, "Previous Page",       "ReportViewerPreviousPage", this) },
        { NextPageButtonToolId,         new ToolInfo(17, "Next Page",           "ReportViewerNextPage", this) },
        { PageIndexTextBoxToolId,       new ToolInfo(18, "Page Index",          ToolInfo.NoImage) },
        { 19,                           new ToolInfo(20, "Backward", ToolInfo.HideToolAndSeparator) },
        { 20,                           new ToolInfo(21, "Forward",  ToolInfo.HideTool) },
        { 22,                           new ToolInfo(23, "Annotations", ToolInfo.HideToolAndSeparator) }
      };
      ToolInfo customLastPageToolInfo   = new ToolInfo(18, null, "ReportViewerLastPage", this);
      ToolInfo customFirstPageToolInfo  = new ToolInfo(16, null, "ReportViewerFirstPage", this);
      // Reads the image of built-in tool 21 before the loop below hides it, so the custom
      // continuous-scroll button reuses that picture.
      ToolInfo customContinuousScroll   = new ToolInfo(10, null, this.ToolById(21).ImageIndex);
      ToolInfo customPrintButtonToolInfo= new ToolInfo(2, null, "ReportViewerPrint", this);
      // Listed from the highest insert position to the lowest so an insertion does not shift the
      // positions still to come; print and continuous scroll go in at the positions the table
      // gives for the hidden Print... and Continuous Scroll tools.
      Dictionary<int, ToolInfo> customToolInfo = new Dictionary<int, ToolInfo>
      {
        { CustomLastPageButtonToolId,  customLastPageToolInfo },
        { CustomFirstPageButtonToolId, customFirstPageToolInfo },
        { CustomContinuousScrollButtonToolId, customContinuousScroll},
        { CustomPrintButtonToolId, customPrintButtonToolInfo }
      };

      for (int index = 0; index < this.Toolbar.Tools.Count; index++)
      {
        Tool tool = this.Toolbar.Tools[index];
        // Tools with id -1 are not looked up; they change only when the tool right after them is
        // marked HideToolAndSeparator.
        if (tool.Id != -1)
        {
          visibleToolInfo.TryGetValue(tool.Id, out ToolInfo toolInfo);
          if (toolInfo.ImageIndex >= 0) tool.ImageIndex = toolInfo.ImageIndex;
          else if (toolInfo.ImageIndex <= ToolInfo.HideTool)
          {
            tool.Visible = false;
            if (toolInfo.ImageIndex == ToolInfo.HideToolAndSeparator)
            {
              this.Toolbar.Tools[index - 1].Visible = false;
            }
          }
        }
      }

      // Appended hidden; ShowReportDropDownList shows or hides the separator and report list
      // together.
      this.Toolbar.Tools.Add(new Separator{ Id = CustomReportListSeparatorToolId, Visible = false });
      this.Toolbar.Tools.Add(new PlaceHolder{ Id = CustomReportListDropDownToolId, Visible = false, Control = reportDropDownList });
      foreach (KeyValuePair<int, ToolInfo> keyValuePair in customToolInfo)
        this.InsertToolbarButton(keyValuePair.Key, keyValuePair.Value.ImageIndex, keyValuePair.Value.ToolIndex);

      // Looked up by id after every insertion, so these references do not depend on final
      // positions.
      this._tableOfContentsButtonTool   = this.ToolById(TableOfContentsButtonToolId);
      this._copyButtonTool              = this.ToolById(CopyButtonToolId);
      this._findButtonTool              = this.ToolById(FindButtonToolId);
      this._singlePageViewButtonTool    = this.ToolById(SinglePageViewButtonToolId);
      this._multiplePageViewButtonTool  = this.ToolById(MultiplePageViewButtonToolId);
      this._zoomOutButtonTool           = this.ToolById(ZoomOutButtonToolId);
      this._zoomInButtonTool            = this.ToolById(ZoomInButtonToolId);
      this._zoomValueComboBoxTool       = this.ToolById(ZoomValueComboBoxToolId);
      this._previousPageButtonTool      = this.ToolById(PreviousPageButtonToolId);
      this._nextPageButtonTool          = this.ToolById(NextPageButtonToolId);
      this._pageIndexTextBoxTool        = this.ToolById(PageIndexTextBoxToolId);
      this._customPrintButtonTool       = this.ToolById(CustomPrintButtonToolId);
      this._customContinuousScrollButtonTool               = this.ToolById(CustomContinuousScrollButtonToolId);
      this._customFirstPageButtonTool   = this.ToolById(CustomFirstPageButtonToolId);
      this._customLastPageButtonTool    = this.ToolById(CustomLastPageButtonToolId);
      this._customReportListSeparatorTool     = this.ToolById(CustomReportListSeparatorToolId);
      this._customReportListDropDownTool      = this.ToolById(CustomReportListDropDownToolId);
    }

#region Public methods

    /// <summary>
    /// Sets tooltips on each cached tool except the report list separator from the current
    /// ReportStrings.
    /// </summary>
    public void PerformTranslation()
    {
      this._tableOfContentsButtonTool.ToolTip   = ReportStrings.ReportViewer_TableOfContents;
      this._copyButtonTool.ToolTip              = ReportStrings.ReportViewer_Copy;
      this._findButtonTool.ToolTip              = ReportStrings.ReportViewer_Find;
      this._singlePageViewButtonTool.ToolTip    = ReportStrings.ReportViewer_SinglePageView;
      this._multiplePageViewButtonTool.ToolTip  = ReportStrings.ReportViewer_MultiplePageView;
      this._zoomOutButtonTool.ToolTip           = ReportStrings.ReportViewer_ZoomOut;
      this._zoomInButtonTool.ToolTip            = ReportStrings.ReportViewer_ZoomIn;
      this._zoomValueComboBoxTool.ToolTip       = ReportStrings.ReportViewer_ZoomValue;
      this._previousPageButtonTool.ToolTip      = ReportStrings.ReportViewer_PreviousPage;
      this._nextPageButtonTool.ToolTip          = ReportStrings.ReportViewer_NextPage;
      this._pageIndexTextBoxTool.ToolTip        = ReportStrings.ReportViewer_PageIndex;
      this._customPrintButtonTool.ToolTip       = ReportStrings.ReportViewer_Print;
      this._customContinuousScrollButtonTool.ToolTip       = ReportStrings.ReportViewer_ContinuousScroll;
      this._customFirstPageButtonTool.ToolTip   = ReportStrings.ReportViewer_FirstPage;
      this._customLastPageButtonTool.ToolTip    = ReportStrings.ReportViewer_LastPage;
      this._customReportListDropDownTool.ToolTip= ReportStrings.ReportViewer_ReportSelection;
    }

    internal void CheckInstalledPrinters()
    {
      // Queries printers once and caches the answer for UpdateToolbarButtons.
      this._gotInstalledPrinters = ReportOutputManager.GotInstalledPrinters(ReportOutputManager.GetInstalledPrinters(null));
    }

    internal void UpdateToolbarButtons()
    {
      // Print needs at least one page and a printer; the toolbar is shown once there are two or
      // more pages and is never hidden here.
      int pageCount = this.DocumentPageCount;
      this._customPrintButtonTool.Enabled = pageCount > 0 && this._gotInstalledPrinters;
      this.UpdatePageButtons();
      if (pageCount > 1 && !this.Toolbar.Visible)
        this.Toolbar.Visible = true;
    }

    internal void UpdatePageButtons()
    {
      // Continuous scroll follows the table-of-contents button's enabled state; last page stays
      // enabled while the document reports InProgress, even on the current last page.
      this._customContinuousScrollButtonTool.Enabled = this._tableOfContentsButtonTool.Enabled;
      int pageNumber = this.ReportViewer.CurrentPage;
      this._customFirstPageButtonTool.Enabled = pageNumber > 1;
      this._customLastPageButtonTool.Enabled = pageNumber < this.DocumentPageCount || this.Viewer.Document.InProgress;
    }

    internal void MoveToPageOne()
    {
      this.MoveToPage(1);
    }

    /// <summary>
    /// Returns true when the click is handled here, false for ids this class leaves to the caller.
    /// </summary>
    internal bool HandleToolClick(long toolId, CachedGeneratedReport cachedReport)
    {
      switch (toolId)
      {
        case CustomPrintButtonToolId:
        {
          // Printing is skipped when the viewer disallows it, yet the click still counts as
          // handled.
          if (this.Viewer.AllowPrintingForCurrentReport())
            ReportOutputManager.SendReportToPrinter(cachedReport, this.Viewer);
          return true;
        }
        case CustomContinuousScrollButtonToolId:
        {
          // The mode is captured before switching. Both saved offsets are set to the ruler offset,
          // and loading with the old mode turns it into the new view's offset: from normal it
          // becomes that value plus the top-margin adjustment, from scroll it is the current
          // page's start minus that value plus the adjustment.
          bool isViewTypeNormal = this.IsViewTypeNormal;
          int rulerOffset = this.RulerPageOffsetPerZoom;
          SaveReportViewerInfo(cachedReport, rulerOffset, rulerOffset);
          this.ReportViewer.ViewType = isViewTypeNormal ? ViewType.ContinuousScroll : ViewType.Normal;
          LoadReportViewerInfo(cachedReport, isViewTypeNormal);
          // Subscribes the idle page tracker when the new view is continuous scroll and drops it
          // otherwise.
          ContinuousScrollSubscribe();
          return true;
        }
        case CustomFirstPageButtonToolId:
        {
          MoveToPageOne();
          return true;
        }
        case CustomLastPageButtonToolId:
        {
          MoveToPage(this.DocumentPageCount);
          return true;
        }
        case PreviousPageButtonToolId:
        {
          // Previous and next only refresh the first and last buttons' enabled state here.
          UpdatePageButtons();
          return true;
        }
        case NextPageButtonToolId:
        {
          UpdatePageButtons();
          return true;
        }
      }
      return false;
    }

    internal void ShowReportDropDownList(bool isListVisible)
    {
      this._customReportListSeparatorTool.Visible = isListVisible;
      this._customReportListDropDownTool.Visible = isListVisible;
    }

    /// <summary>
    /// In normal view the current offset is PageOffset itself and the scroll offset is the current
    /// page's start minus the ruler offset. Example: zoom 1.5, PageOffset -50, page 2, paper height
    /// 11: ruler is -50 - 5 = -55, page start is -1594, so NormalPageOffset -50 and
    /// ScrollPageOffset -1539.
    /// </summary>
    internal void SaveReportViewerInfo(CachedGeneratedReport cachedReport)
    {
      if (cachedReport != null)
        SaveReportViewerInfo(cachedReport, this.GetPageOffsetPerZoom(this.IsViewTypeNormal ?  0 : 10),
                                                 this.GetCurrentPageOffsetPerZoom(cachedReport) - this.RulerPageOffsetPerZoom);
    }

    /// <summary>
    /// Records zoom and page, then stores currentPageOffset in the slot for the active view and
    /// otherPageOffset in the other one.
    /// </summary>
    private void SaveReportViewerInfo(CachedGeneratedReport cachedReport, int currentPageOffset, int otherPageOffset)
    {
      if (cachedReport != null)
      {
        cachedReport.ZoomFactor = this.ReportViewer.Zoom;
        cachedReport.CurrentPageNumber = this.ReportViewer.CurrentPage;
        cachedReport.NormalPageOffset = this.IsViewTypeNormal ? currentPageOffset : otherPageOffset;
        cachedReport.ScrollPageOffset = !this.IsViewTypeNormal ? currentPageOffset : otherPageOffset;
      }
    }

    internal void LoadReportViewerInfo(CachedGeneratedReport cachedReport)
    {
      LoadReportViewerInfo(cachedReport, this.IsViewTypeNormal);
    }

    private void LoadReportViewerInfo(CachedGeneratedReport cachedReport, bool isViewTypeNormal)
    {
      if (cachedReport != null)
      {
        // Zoom and page are restored first because the scroll formula below reads both; each is
        // written only when it differs.
        if (this.ReportViewer.Zoom != cachedReport.ZoomFactor)
          this.ReportViewer.Zoom = cachedReport.ZoomFactor;
        if (this.ReportViewer.CurrentPage != cachedReport.CurrentPageNumber)
          this.ReportViewer.CurrentPage = cachedReport.CurrentPageNumber;
        // Example, continuous scroll: zoom 1, page 3, paper height 11, ScrollPageOffset 0, top
        // margin 0.5: page start is 2 * -1066 = -2132 and the adjustment -58, giving PageOffset
        // -2190.
        int adjustedOffset = GetAdjustedOffset(cachedReport.TopMargin);
        int pageOffset = isViewTypeNormal ? cachedReport.NormalPageOffset + adjustedOffset
                                          : this.GetCurrentPageOffsetPerZoom(cachedReport) -
                                            cachedReport.ScrollPageOffset + adjustedOffset;
        if (this.ReportViewer.PageOffset != pageOffset)
          this.ReportViewer.PageOffset = pageOffset;
      }
    }

    internal void ContinuousScrollBypass()
    {
      this._wholePageOffset = 0;
    }

    /// <summary>
    /// Any paper height of zero or more gives a negative whole-page offset, turning idle tracking
    /// on; clearing the prior offset makes the next idle pass recompute the page unless PageOffset
    /// is 0.
    /// </summary>
    internal void ContinuousScrollReset(float paperHeight, float topMargin)
    {
      this._adjustedOffset = GetAdjustedOffset(topMargin);
      this._priorPageOffset = 0;
      this._wholePageOffset = GetWholePageOffset(paperHeight);
    }

    internal void ContinuousScrollSubscribe()
    {
      if (!this.IsViewTypeNormal)
        Application.Idle += this.ApplicationIdle_ContinuousScroll;
      else
        this.ContinuousScrollUnsubscribe();
    }

    internal void ContinuousScrollUnsubscribe()
    {
      Application.Idle -= this.ApplicationIdle_ContinuousScroll;
    }

    /// <summary>
    /// Add a new tool button after the custom list items tool button.
    /// </summary>
    internal void AddToolbarButton(int newToolId, Image image)
    {
      // A null image gives -1, so the button is added with text style.
      int imageIndex = this.LoadToolbarImage(image);
      this.InsertToolbarButton(newToolId, imageIndex, -1 /* last item */);
    }

    /// <summary>
    /// Load a new tool button image in the toolbar image list.
    /// </summary>
    private int LoadToolbarImage(Image image)
    {
      if (image == null)
        return -1;

      // Make a larger button bitmap that has the source bitmap centered within.
      Bitmap buttonBitmap = new Bitmap(18, 18);
      using (Graphics graphics = Graphics.FromImage(buttonBitmap))
      {
        graphics.FillRectangle(SystemBrushes.Control, 0, 0, buttonBitmap.Width, buttonBitmap.Height);
        graphics.DrawImage(image, new Rectangle(1, 1, buttonBitmap.Width - 1, buttonBitmap.Height - 1),
                           0, 0, image.Width, image.Height, GraphicsUnit.Pixel);
      }

      // The control color is passed as the transparent color, so the filled background blends with
      // the toolbar; the returned position is the new image index.
      return this.Toolbar.Images.Images.Add(buttonBitmap, SystemColors.Control);
    }

    /// <summary>
    /// Add a new tool button to the toolbar.
    /// </summary>
    /// <param name="newToolId">The new ID value to be assigned to the tool.</param>
    /// <param name="imageIndex">The image in the image list; or -1 if an image is not needed.</param>
    /// <param name="insertIndex">The tool position to insert at; or -1 to append the tool.</param>
    private void InsertToolbarButton(int newToolId, int imageIndex, int insertIndex)
    {
      DataDynamics.ActiveReports.Toolbar.Button newButton = new DataDynamics.ActiveReports.Toolbar.Button
      {
        Id = newToolId,
        ImageIndex = imageIndex,
        ButtonStyle = imageIndex >= 0 ? ButtonStyle.Icon : ButtonStyle.Text
      };
      // A negative insert index appends after the last tool.
      this.Toolbar.Tools.Insert(insertIndex >= 0 ? insertIndex : this.Toolbar.Tools.Count, newButton);
    }

    /// <summary>
    /// Get the tool object associated with an ID value.
    /// </summary>
    private Tool ToolById(int toolId)
    {
      return this.Toolbar.Tools.ToolById(toolId);
    }

#endregion

#region Private methods

    private void MoveToPage(int pageNumber)
    {
      try
      {
        // When the swallowed exception fires, the page buttons are not refreshed.
        this.ReportViewer.CurrentPage = pageNumber;
        this.UpdatePageButtons();
      }
      catch (NullReferenceException) // Bug in ActiveReports.
      {
      }
    }

    private int GetPageOffsetPerZoom(int zoomAdjustment)
    {
      // Shifts PageOffset by (Zoom - 1) * zoomAdjustment, rounded. Example: zoom 2, adjustment
      // -10, PageOffset -100 gives -110.
      return this.ReportViewer.PageOffset + Convert.ToInt32((this.ReportViewer.Zoom - 1) * zoomAdjustment);
    }

    private int GetCurrentPageOffsetPerZoom(CachedGeneratedReport cachedReport)
    {
      int wholePageOffset = GetWholePageOffset(cachedReport.PaperHeight);
      // Offset of the current page's top: (page - 1) pages of the zoomed page height.
      return (this.ReportViewer.CurrentPage - 1) * GetWholePageOffsetPerZoom(wholePageOffset);
    }

    private int GetWholePageOffsetPerZoom(int wholePageOffset)
    {
      // The 10 added in GetAdjustedOffset is taken out before scaling by zoom and put back after.
      // Example: -1066 at zoom 0.5 gives 0.5 * -1056 - 10 = -538.
      return Convert.ToInt32(this.ReportViewer.Zoom * (wholePageOffset + 10) - 10);
    }

    private static int GetWholePageOffset(float paperHeight)
    {
      return GetAdjustedOffset(paperHeight);
    }

    private static int GetAdjustedOffset(float offset)
    {
      // Multiplies by 96, rounds, adds 10 and negates, so any non-negative input comes out at -10
      // or below. Example: 11 gives -1066, 0.5 gives -58.
      return -(Convert.ToInt32(offset * 96) + 10);
    }

#endregion

#region Toolbar Event Handlers

    private void ZoomValue_Leave(object sender, EventArgs e)
    {
      // Only typed text, with no list item selected, is handled.
      if (this._zoomValue.SelectedItem != null)
        return;

      string text = this._zoomValue.Text.Trim();
      if (text == this._zoomValuePageWidth || text == this._zoomValueWholePage)
      {
        this._zoomValue.SelectedItem = text;
        return;
      }

      decimal percentage;
      if (CurrentCulture.TryParseDecimal(text.Replace("%", string.Empty), out percentage))
      {
        // Clamped to 10 through 800 percent. Example: 250 % gives zoom 2.5, 5 gives 0.1 and 1200
        // gives 8.
        percentage = (percentage < 10) ? 10 : (percentage > 800) ? 800 : percentage;
        float zoom = Convert.ToSingle(percentage / 100);

        if (this.ReportViewer.Zoom != zoom)
        {
          this.ReportViewer.Zoom = zoom;
          this._zoomValue.Text = CurrentCulture.ToPercentString(this.ReportViewer.Zoom); // Get formatted Zoom.
        }
      }
      else
        this._zoomValue.Text = CurrentCulture.ToPercentString(this.ReportViewer.Zoom); // Restore to prior Zoom.
    }

    private void PageIndex_Leave(object sender, EventArgs e)
    {
      string text = this._pageIndex.Text;
      // Prefers the text recorded on LostFocus and clears it so it is used once.
      if (this._pageIndexLostFocusText != null)
      {
        text = this._pageIndexLostFocusText;
        this._pageIndexLostFocusText = null;
      }

      // Only the part before a slash is parsed. Example: 3/12 gives page 3; text that does not
      // parse, or names the current page, causes no move.
      int separatorIndex = text.IndexOf('/');
      string digits = separatorIndex == -1 ? text : text.Substring(0, separatorIndex);
      int pageNumber;
      if (InvariantCulture.TryParseToInt32(digits, out pageNumber) && pageNumber != this.ReportViewer.CurrentPage)
        this.MoveToPage(pageNumber);
    }

    private void PageIndex_LostFocus(object sender, EventArgs e)
    {
      this._pageIndexLostFocusText = this._pageIndex.Text;
    }

#endregion

#region Private event handlers

    private void ApplicationIdle_ContinuousScroll(object sender, EventArgs e)
    {
      if (this.IsViewTypeNormal)
      {
        this.ContinuousScrollUnsubscribe();
        return;
      }

      // Runs only while tracking is on and PageOffset has moved since the last pass.
      if (this._wholePageOffset < 0 && this._priorPageOffset != this.ReportViewer.PageOffset)
      {
        this._priorPageOffset = this.ReportViewer.PageOffset;
        int wholePageOffsetPerZoom = this.GetWholePageOffsetPerZoom(this._wholePageOffset);
        // Both offsets are negative, so the division yields whole pages scrolled. Example: zoom 1,
        // paper height 11 gives -1066; PageOffset -2200 gives 2200 / 1066 = 2, so page 3.
        int pageNumber = this.ReportViewer.PageOffset / wholePageOffsetPerZoom + 1;
        if (pageNumber != this.ReportViewer.CurrentPage)
        {
          this.ReportViewer.CurrentPage = pageNumber;
          // PageOffset is rebuilt from the viewer's offset read after the page change, less the
          // recorded offset, plus the top-margin adjustment; the recorded offset stays as it was,
          // so the next idle pass checks the result again.
          this.ReportViewer.PageOffset = this.GetPageOffsetPerZoom(-10) - this._priorPageOffset + this._adjustedOffset;
        }
      }
    }

#endregion

#region Properties

    private bool IsViewTypeNormal
    {
      get
      {
        return this.ReportViewer.ViewType == ViewType.Normal;
      }
    }

    private int DocumentPageCount
    {
      get
      {
        // Zero when no document is loaded.
        return this.Viewer.Document == null ? 0 : this.Viewer.Document.Pages.Count;
      }
    }

    private int RulerPageOffsetPerZoom
    {
      get
      {
        // Normal view shifts PageOffset by -(Zoom - 1) * 10, rounded; continuous scroll uses
        // PageOffset as it is.
        return this.GetPageOffsetPerZoom(this.IsViewTypeNormal ? -10 : 0);
      }
    }
#endregion

#region Private class

    /// <summary>
    /// Holds one tool's position, tooltip and image index; negative sentinel values in ImageIndex
    /// mark tools to leave alone or hide.
    /// </summary>
    private class ToolInfo
    {
      internal readonly string ToolTip;
      internal readonly int ToolIndex;
      internal readonly int ImageIndex;

      internal const int NoImage = -1;
      internal const int HideTool = -100;
      internal const int HideToolAndSeparator = -200;

      /// <summary>
      /// Loads the named resource into the toolbar image list; if the loaded image is null the
      /// index is -1, the same as NoImage, so the tool keeps its existing image.
      /// </summary>
      internal ToolInfo(int toolIndex, string toolTip, string imageName, ViewerToolbarManager manager)
        : this(toolIndex, toolTip, manager.LoadToolbarImage(ResourceLoader.LoadImage(imageName)))
      {
      }

      internal ToolInfo(int toolIndex, string toolTip, int imageIndex)
      {
        this.ToolTip = toolTip;
        this.ToolIndex = toolIndex;
        this.ImageIndex = imageIndex;
      }
    }
#endregion
  }
}
