/*
 * Builds and runs an ActiveReports report from a stored custom layout, a report request row and
 * user options, either as a main report or as one of its subreports. Construction reads the
 * options, adds source-data filters and loads the layout. LayoutLoaded then sorts each section's
 * special controls into per-section dictionaries, and ReportStart registers every formula with a
 * shared CachedResultFormulaEngine, caches the data and picks out the result rows. FetchData walks
 * those rows through a previous/current/next window, and each section's Format handler uses the
 * current evaluate row to apply print-when rules, duplicate hiding, bookmarks, decimal alignment,
 * drill-down links, subreports and charts. Subreports share the parent's engine, cache and
 * options, and are pointed at a new link value and restarted each time a parent section formats.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using TelveTro.Common;
using TelveTro.Common.DataAccess.SqlServer;
using TelveTro.Common.DataService;
using TelveTro.Common.Reports.Formulas;
using TelveTro.Practice.Controls.Filters;
using TelveTro.Practice.Images;
using TelveTro.Practice.Reports.CustomLayout;
using TelveTro.Practice.Reports.ReportOutput;
using TelveTro.Practice.Reports.ReportViewer;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Reports.Variables.DataEnumerations;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Chart;
using DataDynamics.ActiveReports.Chart.Graphics;
using DataDynamics.ActiveReports.Document;
using JetBrains.Annotations;

namespace TelveTro.Practice.Reports.Custom
{
   public class CustomReport : BrandedReport
   {
      /// <summary>
      /// Read once at construction. SummaryGroupOptimizer.Initialize checks it before calling
      /// OverrideDetailByFirmForImportLibraryTest on layouts that could have summarized the detail
      /// group but did not.
      /// </summary>
      private readonly bool _isLeadReportDeveloperDebugMachine =
         PracticeReportFormulaEngine.IsLeadReportDeveloperDebugMachine();

      /// <summary>
      /// Created by GetResultRows only when no zero-sum exclusion field is set. The main report
      /// also needs to have no charts, because RunCharts reads the whole result table while the
      /// report runs. It deletes rows that have already been handed out so that AcceptChanges can
      /// free their data.
      /// </summary>
      private FetchDataEmancipator _fetchDataEmancipator;
      /// <summary>
      /// Number of times FetchData hands out each row before moving on. It is 1 normally, or a full
      /// page of detail copies when FullPageOfTheSameLabel is selected (see
      /// CustomReport_LayoutLoaded).
      /// </summary>
      private int _repeatDataFactor = 1;
      /// <summary>
      /// Set only by SummaryGroupOptimizer.Initialize, which also enables engine aggregates. While
      /// it is true, GetAggregateFunction returns SQL aggregate names for summary TextBoxes, so
      /// their columns are computed per detail group.
      /// </summary>
      private bool _summarizeDetailGroup;
      /// <summary>
      /// Result column whose per-detail-group sum decides whether a whole detail group is skipped
      /// in FetchData. Empty turns skipping off. The _2 field holds the second detail line's column
      /// and stays empty unless DetailLine2 is selected.
      /// </summary>
      private string _excludeDetailGroupZeroSumsFieldName = string.Empty;
      private string _excludeDetailGroupZeroSumsFieldName_2 = string.Empty;
      /// <summary>
      /// PrintWhen text that marks sections tied to an include-detail option the user left
      /// unselected. Sections whose PrintWhen equals it exactly are hidden and get no controls set
      /// up. It stays null for report types without such an option.
      /// </summary>
      private string _includeDetailOptionPrintWhenSuppression;
      /// <summary>
      /// Appended to a TextBox name to name the generated TextBox that holds its align-decimals
      /// suffix. IsAlignDecimalsControl recognizes generated controls by this ending alone.
      /// </summary>
      private const string AlignDecimalsControlNameSuffix = "__6A5A116D_6010_46A1_9C76_220987632B68";

      /// <summary>
      /// Dispose sets _isDisposing on entry and _isDisposed at the end. A nested or repeated
      /// Dispose call therefore returns at once, for example a subreport reached again through its
      /// parent.
      /// </summary>
      private bool _isDisposed;
      private bool _isDisposing;
      /// <summary>
      /// Set by GatherPreviewData so that the later ReportStart skips LoadFormulasAndCachedData,
      /// which has already run on the viewer's behalf.
      /// </summary>
      private bool _gatheredPreviewData;
      /// <summary>
      /// Filled in lazily by HasData from the engine's result table and never recomputed for this
      /// report object.
      /// </summary>
      private bool? _hasData;
      private readonly IDataService _dataService;
      private readonly ReportBatchManager _reportBatchManager;
      private readonly CustomReportLayout _customLayout;
      private readonly UserReportOptions _userOptions;
      /// <summary>
      /// Request row shared with subreports. Its user_options, invoice_composed_data and
      /// report_title columns are read directly, and its table's ExtendedProperties carry the
      /// measured suffix width between Create passes.
      /// </summary>
      private readonly DataRow _reportRequest;
      /// <summary>
      /// Definitions table that GetReportDefinition searches by report_definition_guid to find
      /// subreport and drill-down layouts.
      /// </summary>
      private readonly DataTable _reportDefinitions;
      /// <summary>
      /// Result table name of the main report. Each subreport uses its SubReport control name
      /// instead, so every report in the tree reads its own table of CachedDataSet.
      /// </summary>
      private const string MainTableName = "MAIN";
      /// <summary>
      /// Null only for the main report, which is exactly what IsMainReport tests. Every subreport
      /// points at the report that created it in LoadSubReport.
      /// </summary>
      private readonly CustomReport _parentReport;
      /// <summary>
      /// Result column in this subreport's table that holds the child link. GetResultRows filters
      /// on it when no pre-sorted rows exist.
      /// </summary>
      private string _subReportLinkField;
      /// <summary>
      /// Parent link value for the current parent row, set by ResetSubReports. Null, which the
      /// parent produces for DBNull, makes ReportStart give the subreport no rows at all.
      /// </summary>
      private int? _subReportLinkValue;
      /// <summary>
      /// Non-null while a subreport without rows has all its sections hidden. It maps each section
      /// name to the visibility that RestartSubReport restores. DoPostFormat does nothing while it
      /// is set.
      /// </summary>
      private Dictionary<string, bool> _cancelSubReport;
      /// <summary>
      /// Shared by the main report and all subreports. It holds pre-sorted rows per result table,
      /// the optional main-table filter, and the PoundError and Unspecified display texts.
      /// </summary>
      private readonly CachedReportData _cachedReportData;
      /// <summary>
      /// Shared with every subreport and with the Excel copy, so formulas and cached data are
      /// registered once. Only the main report disposes it.
      /// </summary>
      private readonly CachedResultFormulaEngine _engine;
      private readonly string _resultTableName;
      /// <summary>
      /// Rows for this run in output order. FetchData reads it by _rowCount, and
      /// FetchDataEmancipator may null out slots that are already printed.
      /// </summary>
      private DataRow[] _resultRows;
      /// <summary>
      /// Sliding window over _resultRows. At each new row, FetchData moves current to previous and
      /// loads current and next from _rowCount. Past the last row, current becomes null.
      /// </summary>
      private DataRow _prevFetchedRow;
      private DataRow _currFetchedRow;
      private DataRow _nextFetchedRow;
      /// <summary>
      /// Rows that formulas are evaluated against. They normally equal the current and next fetched
      /// rows. A footer, however, formats after the row that ends its group has been fetched, so
      /// footer handlers shift these back one step to the previous and current fetched rows while
      /// they run.
      /// </summary>
      private DataRow _currEvaluateRow;
      private DataRow _nextEvaluateRow;
      /// <summary>
      /// Index in _resultRows of the row FetchData hands out next. It is also passed to
      /// CancelSession so a cancelled batch can stop mid-run.
      /// </summary>
      private int _rowCount;
      /// <summary>
      /// Copies of the current row handed out so far, from 0 to _repeatDataFactor - 1. Fields are
      /// evaluated only when it is 0.
      /// </summary>
      private int _repeatDataCount;
      /// <summary>
      /// Index in _groupInfo of the first detail-group level.
      /// CurrentAndPreviousFetchedRowsHaveSameGroupKeys compares keys from this level out to level
      /// 0.
      /// </summary>
      private int _excludeDetailGroupZeroSumsDetailIndex;
      /// <summary>
      /// True while FetchData_SkipRowsToExcludeDetailGroupZeroSums drives FetchData itself. Those
      /// nested calls then only move the row window: they neither evaluate fields nor start another
      /// skip.
      /// </summary>
      private bool _excludeDetailGroupZeroSumsInProgress;
      private ReportHeader _reportHeader;
      private PageHeader _pageHeader;
      private Detail _detail;
      private PageFooter _pageFooter;
      private ReportFooter _reportFooter;
      /// <summary>
      /// Carries a page break from an inner group footer that had to drop its own break to the next
      /// group footer that formats (see GroupFooter_Format).
      /// </summary>
      private bool _nextGroupFooterNeedsPageBreak;
      /// <summary>
      /// Main report only. It is created from the first open application form to measure suffix
      /// text, and disposed in Dispose.
      /// </summary>
      private System.Drawing.Graphics _graphics;
      /// <summary>
      /// Widest align-decimals suffix measured across the main report and its subreports. Every
      /// suffix TextBox is given this one width in FinishAlignDecimalsConfiguration, so decimal
      /// points line up between columns and reports.
      /// </summary>
      private float _maxOutputFormatSuffixWidth;
      /// <summary>
      /// Cloned definition row for the first drill-down destination requested.
      /// GetDrillDownToReportDestinationRow returns it on every later call.
      /// </summary>
      private DataRow _drillDownReportDefinition;
      /// <summary>
      /// Original sizes of sections and controls in a subreport that has shrinkable controls,
      /// recorded on the first rerun and put back before each later rerun so every parent row
      /// starts from layout sizes. Section entries store (height, 0); control entries store
      /// (height, top).
      /// </summary>
      private Dictionary<object, Tuple<float, float>> _subReportCanShrinkHeightTop;
      /// <summary>
      /// Culture data taken once from Formatter.CurrentCulture. Subreports copy these values from
      /// their parent instead of reading them again.
      /// </summary>
      private readonly CultureInfo _formatProvider;
      private readonly Dictionary<string, string> _outputFormatTypeToARMask;
      private readonly string _numberGroupSeparator;
      private readonly string _currencySymbol;
      /// <summary>
      /// Non-null only when the request asks for query feedback. LoadTextBox fills it through
      /// ValidateTextBox, and ProcessDiagnostics reports what it collected.
      /// </summary>
      private ReportDiagnostics _reportDiagnostics;
      private ReportEngineInfo _reportEngineInfo;
      private PracticeReportMinimalEngine _formulaEngine;
      /// <summary>
      /// Backslash-separated path of the last bookmark this report set. A subreport starts its
      /// bookmarks with the parent's value, so they nest under the parent's entry.
      /// </summary>
      private string _currentBookmark;
      private readonly bool _outputToExcel;
      /// <summary>
      /// In Excel output, PageHeader_Format sets this after the first page header, and later page
      /// headers then hide themselves.
      /// </summary>
      private bool _outputToExcelHidePageHeader;
      /// <summary>
      /// Set when the report header has printed. The next page start then shows the page header
      /// (PageHeaderPrintOnPages.NotWithReportHeader).
      /// </summary>
      private bool _showPageHeaderAfterReportHeader;
      private readonly bool _addInvoiceDraftImage;
      private const string InvoiceComposedSubReportName = "InvoiceComposedSubReport";
      private CustomReportInvoiceComposed _customReportInvoiceComposed;

      /// <summary>
      /// Maps every group header and footer name to (index in _groupInfo, index in that level's
      /// couple list). A header and its matching footer share the same pair.
      /// </summary>
      private readonly Dictionary<string, KeyValuePair<int, int>> _groupIndexPair =
         new Dictionary<string, KeyValuePair<int, int>>();

      /// <summary>
      /// One entry per group level, in header order from outermost inwards. Sub-section headers
      /// join an existing level as extra couples instead of adding an entry.
      /// </summary>
      private readonly List<GroupInfo> _groupInfo = new List<GroupInfo>();

      /// <summary>
      /// Page-footer TextBox text saved before the report header formats.
      /// PageFooter_Format_ResetTextBoxText puts it back into any footer TextBox whose Text has
      /// become null.
      /// </summary>
      private readonly Dictionary<TextBox, string> _pageFooterTextBoxText =
         new Dictionary<TextBox, string>();

      /// <summary>
      /// The per-section dictionaries below are keyed by section name and filled by SetUpControls.
      /// A section is absent when it has nothing of that kind, so a failed TryGetValue is the quick
      /// exit in each Format step.
      /// </summary>
      private readonly Dictionary<string, List<ParentChildControlRelationship>> _decimalSections =
         new Dictionary<string, List<ParentChildControlRelationship>>();

      /// <summary>
      /// A null entry in a list stands for the section's own PrintWhen. SetUpControls adds it
      /// first, and SetVisibilities skips it when handling controls.
      /// </summary>
      private readonly Dictionary<string, List<ReportControl>> _printWhenSections =
         new Dictionary<string, List<ReportControl>>();

      private readonly Dictionary<string, List<ReportControl>> _hyperLinkSections =
         new Dictionary<string, List<ReportControl>>();

      /// <summary>
      /// Filled only on the main report, because AddDrillDown routes subreport entries to the root.
      /// SortedDictionary.Add throws if the same guid arrives twice.
      /// </summary>
      private readonly SortedDictionary<Guid, DrillDownBase> _drillDowns =
         new SortedDictionary<Guid, DrillDownBase>();

      private readonly Dictionary<string, List<ReportControl>> _subReportSections =
         new Dictionary<string, List<ReportControl>>();

      /// <summary>
      /// Keyed by SubReport control name, which is also the child's result table name.
      /// </summary>
      private readonly Dictionary<string, CustomReport> _subReports = new Dictionary<string, CustomReport>();

      private readonly Dictionary<string, List<ReportControl>> _duplicateSections =
         new Dictionary<string, List<ReportControl>>();

      /// <summary>
      /// Control name mapped to the text it last showed, for duplicate hiding. ResetDuplicates
      /// removes entries when a group ends, so the next group shows its first value again.
      /// </summary>
      private readonly Dictionary<string, string> _duplicateHiders = new Dictionary<string, string>();

      /// <summary>
      /// Pairs each TextBox in a composable invoice section with a hidden RichTextBox that shows
      /// the text instead when it is RTF.
      /// </summary>
      private readonly Dictionary<string, List<Tuple<TextBox, RichTextBox>>> _composedSections =
         new Dictionary<string, List<Tuple<TextBox, RichTextBox>>>();

      private readonly Dictionary<string, List<ChartInfo>> _chartSections =
         new Dictionary<string, List<ChartInfo>>();

      /// <summary>
      /// Section name mapped to (TextBox name → formula text with {section.control} references).
      /// These fields cannot be computed by the engine and are evaluated in
      /// SpecialFieldSection_BeforePrint.
      /// </summary>
      private readonly Dictionary<string, Dictionary<string, string>> _specialFieldSections =
         new Dictionary<string, Dictionary<string, string>>();

      /// <summary>
      /// SetBookmark keeps these two in step: one bookmark segment per section that set one, in
      /// nesting order. Both are replaced, not edited, on each new bookmark.
      /// </summary>
      private Dictionary<string, string> _bookmarks = new Dictionary<string, string>();
      private List<string> _bookmarkSections = new List<string>();

      #region Constructors and Dispose Methods - and Event Handlers

      /// <param name="customLayout">
      ///    * This object is stored within the report object.
      ///      No need for caller not to dispose it in the normal case.
      ///    * This object is disposed when the report object is Disposed, even if the
      ///      report object initially throws an exception in its constructor!
      /// </param>
      private CustomReport([NotNull] CustomReportLayout customLayout, [NotNull] DataRow reportRequest,
                           [NotNull] DataTable reportDefinitions, bool previewReport, bool outputToExcel,
                           [NotNull] IDataService dataService, [NotNull] ReportBatchManager reportBatchManager,
                           [NotNull] CachedResultFormulaEngine engine)
         : base(customLayout)
      {
         // Main-report constructor. It runs the steps in order: read options, adjust the layout
         // for DetailLine2, handle invoice or preview specifics, then sorts and optimizer setup,
         // and finally Initialize, which loads the layout into ActiveReports.
         _outputToExcel = outputToExcel;
         _dataService = dataService;
         _reportBatchManager = reportBatchManager;
         _customLayout = customLayout;
         // The user_options column is cast straight to string, so the request row must hold a
         // non-null string there.
         _userOptions = UserReportOptions.Deserialize((string) reportRequest["user_options"],
                                                      dataService, null);
         _reportRequest = reportRequest;
         _reportDefinitions = reportDefinitions;
         _parentReport = null;
         _cachedReportData = new CachedReportData();
         _engine = engine;
         _resultTableName = MainTableName;
         _customLayout.AddTestSorts();
         // The main report passes itself here, while the subreport constructor passes null.
         _customLayout.AddTestControls(dataService, reportRequest, this);
         _formatProvider = Formatter.CurrentCulture;
         _outputFormatTypeToARMask =
            OutputFormatManager.MapOutputFormatTypeToARMask(_formatProvider);
         _numberGroupSeparator = _formatProvider.NumberFormat.NumberGroupSeparator;
         _currencySymbol = _formatProvider.NumberFormat.CurrencySymbol;
         // Computed before Initialize so that any layout change for the second detail line is
         // already made when the layout is loaded into the report.
         DetailLine2Info = _customLayout.GetDetailLine2Info(_userOptions);
         if (DetailLine2Info.IsSelected)
         {
            _customLayout.UpdateLayoutForDetailLine2(this);
         }
         // Adds ShowPageHeaderDate as selected when the saved options lack it. LoadReportFormulas
         // later reads it through IsCheckBoxSelected, so older options keep the date shown.
         if (_userOptions.CustomOptions["ShowPageHeaderDate"] == null)
         {
            _userOptions.AddCustomOption("ShowPageHeaderDate", true);
         }
         // Invoice detail layouts skip the preview drill-down setup below, so DrillDownSecurity
         // stays null and no hyperlinks are built for them.
         if (_customLayout.ReportType == ReportType.InvoiceDetail)
         {
            _addInvoiceDraftImage = _userOptions.IsCheckBoxSelected("InvoiceAddDraftImage");

            // used in [Include Formula()]
            Engine_AddFieldFormula("[Billing Decision billing decision guid(Billing Decision)]");

            string invoiceComposedData =
               InvariantCulture.ToString(_reportRequest["invoice_composed_data"]);
            // A composed invoice moves its group sections and detail into a generated subreport.
            // Otherwise the suffix width measured by Create's first pass over the compose data is
            // picked up from the request table.
            InvoiceFormat invoiceFormat = new InvoiceFormat(invoiceComposedData);
            if (invoiceFormat.IsComposed)
            {
               ConvertToComposedInvoice(invoiceComposedData);
            }
            else
            {
               // Create stores this value only when it got compose data with more than one
               // definition row. Otherwise the width keeps its default of 0 until suffixes are
               // measured.
               object maxOutputFormatSuffixWidthObject = reportRequest.Table.ExtendedProperties[
                  "maxOutputFormatSuffixWidth"];
               if (maxOutputFormatSuffixWidthObject != null)
               {
                  _maxOutputFormatSuffixWidth = (float) maxOutputFormatSuffixWidthObject;
               }
            }
         }
         else if (previewReport ||
                  ReportGeneratorTester.IsTesting &&
                  !_outputToExcel)
         {
            DrillDownSecurity = new DrillDownSecurity();

            // DrillDownToReport has to be able to respond to them correctly
            bool containsReportTitleOptionField =
               _customLayout.Sections.Cast<ReportSection>().Any(reportSection => reportSection.Controls.Cast<ReportControl>().Any(reportControl => reportControl.DrillDownType == "DrillDownToReport"));
            // A drill-down to another report needs the options' actual date range filled in from
            // the firm settings.
            if (containsReportTitleOptionField)
            {
               _userOptions.SetActualDateRange(FirmSettings.Instance);
            }
         }
         // Runs before SummaryGroupOptimizer.Initialize and Initialize, because it can add extra
         // sorts to the source data or set the suppression text that SetUpControls compares
         // against.
         IncludeDetailOption.UpdateAdditionalSortsIfSelected(this);
         SummaryGroupOptimizer.Initialize(this);
         Initialize();
      }

      /// <summary>
      /// Subreport constructor. It shares the parent's security, services, options, request, cache
      /// and engine, reads its own result table named after the SubReport control, and skips the
      /// main-only setup (sorts, optimizer, invoice handling).
      /// </summary>
      private CustomReport([NotNull] CustomReportLayout customLayout, [NotNull] CustomReport parentReport,
                           string subreportName)
         : base(customLayout)
      {
         DrillDownSecurity = parentReport.DrillDownSecurity;
         _outputToExcel = parentReport._outputToExcel;
         _dataService = parentReport._dataService;
         _reportBatchManager = parentReport._reportBatchManager;
         _customLayout = customLayout;
         _userOptions = parentReport._userOptions;
         _reportRequest = parentReport._reportRequest;
         _reportDefinitions = parentReport._reportDefinitions;
         _parentReport = parentReport;
         _cachedReportData = parentReport._cachedReportData;
         _engine = parentReport._engine;
         _resultTableName = subreportName;
         _customLayout.AddTestControls(parentReport._dataService, parentReport._reportRequest, null);
         _formatProvider = parentReport._formatProvider;
         _outputFormatTypeToARMask = parentReport._outputFormatTypeToARMask;
         _numberGroupSeparator = parentReport._numberGroupSeparator;
         _currencySymbol = parentReport._currencySymbol;
         Initialize();
      }

      /// <summary>
      /// Disposal locks the report, runs once, disposes subreports first and frees main-only
      /// resources. The finally block makes sure the base report is disposed and the flags are set
      /// even if a subreport throws.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         lock (this)
         {
            if (_isDisposed || _isDisposing)
               return;

            try
            {
               _isDisposing = true;

               if (disposing)
               {
                  // Each subreport's own Dispose skips the main-only branch, so the shared engine
                  // is disposed once, here, by the root.
                  foreach (var keyValuePair in _subReports)
                  {
                     keyValuePair.Value.Dispose();
                  }

                  if (IsMainReport)
                  {
                     // Dispose GDI+ handles now that their session is over
                     if (_graphics != null)
                     {
                        _graphics.Dispose();
                     }
                     _engine.Dispose();
                     _drillDownReportDefinition = null;
                     _resultRows = null;
                     _prevFetchedRow = null;
                     _currFetchedRow = null;
                     _nextFetchedRow = null;
                     _currEvaluateRow = null;
                     _nextEvaluateRow = null;
                     ReportExtensionReflectionMethods.RemoveDocumentPrintEvents(this);
                  }
               }
            }
            finally
            {
               // Base disposal runs before _isDisposed is set. While it runs, _isDisposing is
               // still true, so any re-entry returns.
               base.Dispose(disposing);
               _isDisposed = true;
               _isDisposing = false;
            }
         }
      }

      public CustomReportLayout CustomLayout => _customLayout;
      public UserReportOptions UserOptions => _userOptions;

      /// <summary>
      ///    For main report only, it contains the fully populated Detail contents
      ///    that is hidden from view within the PreviewControl.
      /// </summary>
      public DataSet CachedDataSet => _engine.CachedDataSet;

      public DrillDownSecurity DrillDownSecurity { get; private set; }

      /// <summary>
      /// Public factory for a non-preview, non-Excel report with its own batch manager and a fresh
      /// engine built from updateData.
      /// </summary>
      public static CustomReport Create(IDataService dataService, DataRow reportRequest, DataSet reportInformation,
                                        DataSet updateData = null, DataSet composeDocumentData = null)
      {
         // With more than one compose definition row, a throwaway report is first built from
         // composeDocumentData only to measure the widest align-decimals suffix. The value is
         // stored on the request table for the invoice constructor to read. PropertyCollection.Add
         // throws if the key is already there, so this pass runs at most once per request table.
         if (composeDocumentData != null && composeDocumentData.Tables["Report_Definition"].Rows.Count > 1)
         {
            using (CustomReport report = Create(dataService, reportRequest, composeDocumentData, null, null))
            {
               reportRequest.Table.ExtendedProperties.Add(
                  "maxOutputFormatSuffixWidth", report._maxOutputFormatSuffixWidth);
            }
         }
         // GetReportDefinitions returns the definitions table (Item1) and the row whose layout is
         // deserialized for this report (Item2).
         Tuple<DataTable, DataRow> definitions =
            ReportGenerator.GetReportDefinitions(reportRequest, reportInformation);
         CustomReportLayout customReportLayout =
            CustomReportLayout.Deserialize(definitions.Item2);
         return new CustomReport(customReportLayout, reportRequest, definitions.Item1,
                                 false, outputToExcel: false,
                                 updateData: updateData,
                                 dataService: dataService,
                                 reportBatchManager: ReportUtility.CreateReportBatchManager());
      }

      /// <summary>
      /// Used by Create: builds a new CachedResultFormulaEngine over updateData and the data
      /// service for this report tree.
      /// </summary>
      internal CustomReport([NotNull] CustomReportLayout customLayout, [NotNull] DataRow reportRequest,
                            [NotNull] DataTable reportDefinitions, bool previewReport, bool outputToExcel,
                            DataSet updateData, [NotNull] IDataService dataService, [NotNull] ReportBatchManager reportBatchManager)
         : this(
            customLayout, reportRequest, reportDefinitions, previewReport, outputToExcel, dataService, reportBatchManager, new CachedResultFormulaEngine(updateData, dataService))
      {
      }

      /// <summary>
      /// Excel output reuses the source report's request, definitions, services and engine, so
      /// cached data is not fetched again. Because outputToExcel is true, Initialize skips
      /// diagnostics and the page header and footer hide themselves after first use.
      /// </summary>
      internal CustomReport([NotNull] CustomReportLayout customLayout, [NotNull] CustomReport excelReport)
         : this(
            customLayout, excelReport._reportRequest, excelReport._reportDefinitions, false, outputToExcel: true,
            dataService: excelReport._dataService, reportBatchManager: excelReport._reportBatchManager,
            engine: excelReport._engine)
      {
      }

      private void ReportHeader_Format(object sender, EventArgs e)
      {
         DoPostFormat(_reportHeader);
      }

      /// <summary>
      /// Registered only for a cover sheet with a visible page footer, or a composed invoice with
      /// one. It snapshots footer text when the report header formats so later footers can be
      /// restored. Dictionary.Add expects each TextBox to be recorded once.
      /// </summary>
      private void ReportHeader_Format_ResetPageFooter(object sender, EventArgs e)
      {
         foreach (ARControl control in _pageFooter.Controls)
         {
            TextBox textBox = control as TextBox;
            if (textBox != null && textBox.Text != null)
            {
               _pageFooterTextBoxText.Add(textBox, textBox.Text);
            }
         }
      }

      /// <summary>
      /// For Excel, the first page header formats normally and every later one hides itself and
      /// unhooks this handler, so the header appears once.
      /// </summary>
      private void PageHeader_Format(object sender, EventArgs e)
      {
         if (_outputToExcel)
         {
            if (_outputToExcelHidePageHeader)
            {
               _pageHeader.Visible = false;
               _pageHeader.Format -= PageHeader_Format;
               return;
            }
            _outputToExcelHidePageHeader = true;
         }
         // A page header can format while no evaluate row is set, such as on the page after the
         // last row, when the current fetched row is already null. Evaluating against the previous
         // and current fetched rows then gives it the last data row; afterwards the normal window
         // is restored.
         bool hasNoEvaluateRow = _currEvaluateRow == null;
         if (hasNoEvaluateRow)
         {
            SetEvaluateRowsToPreviousFetchedRows();
         }
         DoPostFormat(_pageHeader);
         if (hasNoEvaluateRow)
         {
            SetEvaluateRowsToCurrentFetchedRows();
         }
      }

      private void GroupHeader_Format(object sender, EventArgs e)
      {
         GroupHeader groupHeader = sender as GroupHeader;
         DoPostFormat(groupHeader);
      }

      private void Detail_Format(object sender, EventArgs e)
      {
         DoPostFormat(_detail);
      }

      /// <summary>
      /// Formats a group footer against the group that just ended and decides its page break. Only
      /// the first couple of a level controls breaks. A break is dropped on the last row, and also
      /// when an outer group ends at the same row, in which case it is passed to the next footer.
      /// </summary>
      private void GroupFooter_Format(object sender, EventArgs e)
      {
         // Footers format after the next group's first row is fetched, so evaluation moves back
         // one row: the current evaluate row becomes the last row of the ending group and the next
         // evaluate row the following group's first row.
         SetEvaluateRowsToPreviousFetchedRows();
         GroupFooter groupFooter = (GroupFooter) sender;
         KeyValuePair<int, int> groupIndexPair = _groupIndexPair[groupFooter.Name];
         int groupInfoIndex = groupIndexPair.Key;
         int groupCoupleIndex = groupIndexPair.Value;
         bool isFirstGroupCouple = groupCoupleIndex == 0;
         GroupInfo groupInfo = _groupInfo[groupInfoIndex];
         GroupCouple groupCouple = groupInfo._groupCouple[groupCoupleIndex];
         if (isFirstGroupCouple)
         {
            // NewPage is put back to its layout value every time, because this handler overwrites
            // it on earlier rows.
            groupFooter.NewPage = groupCouple._groupFooterOriginalNewPage;
            if (groupFooter.NewPage == NewPage.After || groupInfo._pageBreaks || _nextGroupFooterNeedsPageBreak)
            {
               _nextGroupFooterNeedsPageBreak = false;
               // On the last row a break after the footer would only add an empty trailing page.
               if (CurrentEvaluateRowIsLastRow())
               {
                  groupFooter.NewPage = NewPage.None;
               }
               else
               {
                  groupFooter.NewPage = NewPage.After;
                  // If any outer level also changes key at this row, its footer formats next. The
                  // break then moves there through _nextGroupFooterNeedsPageBreak. Example: with
                  // Client (level 0) and Project (level 1) and breaks on Project, the last project
                  // of a client drops its break and sets the flag; the Client footer then breaks
                  // instead, unless it is on the last row.
                  for (int outerIndex = groupInfoIndex - 1; outerIndex >= 0; outerIndex--)
                  {
                     if (!CurrentAndNextEvaluateRowsHaveSameGroupKey(outerIndex))
                     {
                        groupFooter.NewPage = NewPage.None;
                        _nextGroupFooterNeedsPageBreak = true;
                        break;
                     }
                  }
               }
            }
         }
         DoPostFormat(groupFooter);
         // Detail-group levels keep their duplicate state. For other levels, the footer and header
         // are reset, and at the first couple so are the detail and every inner detail-group
         // couple, so the next group shows values again that the previous group had hidden as
         // duplicates.
         if (!groupInfo._isForDetailSection)
         {
            ResetDuplicates(groupFooter);
            ResetDuplicates(groupCouple._groupHeader);
            if (isFirstGroupCouple)
            {
               ResetDuplicates(_detail);
               for (int innerIndex = _groupInfo.Count - 1; innerIndex > groupInfoIndex; innerIndex--)
               {
                  GroupInfo innerGroupInfo = _groupInfo[innerIndex];
                  if (innerGroupInfo._isForDetailSection)
                  {
                     foreach (GroupCouple innerCouple in innerGroupInfo._groupCouple)
                     {
                        ResetDuplicates(innerCouple._groupFooter);
                        ResetDuplicates(innerCouple._groupHeader);
                     }
                  }
               }
            }
         }
         SetEvaluateRowsToCurrentFetchedRows();
      }

      /// <summary>
      /// Restores snapshotted text first. In Excel output with data the footer hides itself and
      /// unhooks on first use; with no data it still formats.
      /// </summary>
      private void PageFooter_Format(object sender, EventArgs e)
      {
         PageFooter_Format_ResetTextBoxText();
         if (_outputToExcel && HasData)
         {
            _pageFooter.Visible = false;
            _pageFooter.Format -= PageFooter_Format;
            return;
         }
         DoPostFormat(_pageFooter);
      }

      /// <summary>
      /// Puts saved text back into footer TextBoxes whose Text is null. When nothing needed
      /// restoring and there is no composed invoice, the snapshot is dropped so later pages skip
      /// this loop.
      /// </summary>
      private void PageFooter_Format_ResetTextBoxText()
      {
         if (_pageFooterTextBoxText.Count > 0)
         {
            bool textWasReset = false;
            foreach (ARControl control in _pageFooter.Controls)
            {
               TextBox textBox = control as TextBox;
               if (textBox != null && textBox.Text == null && _pageFooterTextBoxText.ContainsKey(textBox))
               {
                  textBox.Text = _pageFooterTextBoxText[textBox];
                  textWasReset = true;
               }
            }
            if (!textWasReset && _customReportInvoiceComposed == null)
            {
               _pageFooterTextBoxText.Clear();
            }
         }
      }

      /// <summary>
      /// For detail by firm outside invoices and statements, the report footer only shows its
      /// charts. RunChartsInReportFooter returns false when the footer has none, and the footer is
      /// then hidden.
      /// </summary>
      private void ReportFooter_Format(object sender, EventArgs e)
      {
         if (_userOptions.IsDetailByFirm() && !ReportDefinition.IsInvoiceOrStatement(_customLayout.ReportType))
         {
            if (!ChartControlUtility.RunChartsInReportFooter(this))
            {
               _reportFooter.Visible = false;
            }
            return;
         }
         // Same one-row shift as group footers, because the report footer formats after the fetch
         // that ran past the last row.
         SetEvaluateRowsToPreviousFetchedRows();
         DoPostFormat(_reportFooter);
         SetEvaluateRowsToCurrentFetchedRows();
      }

      /// <summary>
      /// Group headers align decimals here rather than in DoPostFormat, which skips GroupHeader
      /// sections for alignment.
      /// </summary>
      private void GroupHeader_BeforePrint(object sender, EventArgs e)
      {
         GroupHeader groupHeader = sender as GroupHeader;
         AlignDecimals(groupHeader, false);
      }

      /// <summary>
      /// Evaluates every special field of the section once. evaluatedFields also serves the
      /// recursive calls made for fields that reference each other. It then aligns decimals only
      /// for TextBoxes whose formula references other controls.
      /// </summary>
      private void SpecialFieldSection_BeforePrint(object sender, EventArgs e)
      {
         Section section = (Section) sender;
         Dictionary<string, string> specialFields = _specialFieldSections[section.Name];
         Dictionary<string, string> evaluatedFields = new Dictionary<string, string>();
         foreach (KeyValuePair<string, string> specialField in specialFields)
         {
            string textBoxName = specialField.Key;
            string textBoxText = specialField.Value;
            if (!evaluatedFields.ContainsKey(textBoxName))
            {
               EvaluateSpecialFieldText(section, specialFields, evaluatedFields, textBoxName, textBoxText);
            }
         }
         AlignDecimals(section, true);
      }

      private void ReportHeader_AfterPrint_ShowPageHeader(object sender, EventArgs e)
      {
         _showPageHeaderAfterReportHeader = true;
      }

      /// <summary>
      /// For PageHeaderPrintOnPages.NotWithReportHeader: pages that start before the report header
      /// has printed hide the page header. The first page start after it has printed shows the
      /// header and unhooks this handler. Example: page 1 starts hidden, the report header prints,
      /// page 2 starts visible.
      /// </summary>
      private void CustomReport_PageStart_ShowPageHeader(object sender, EventArgs e)
      {
         if (_showPageHeaderAfterReportHeader)
         {
            _pageHeader.Visible = true;
            PageStart -= CustomReport_PageStart_ShowPageHeader;
            return;
         }
         _pageHeader.Visible = false;
      }

      /// <summary>
      /// Draws the page footer by hand on the cover-sheet page. ConfigureSections reserved its
      /// height in the bottom margin and hooked this handler. It runs on the first page end only:
      /// it gives the margin back, unhooks itself and draws the footer's lines and text.
      /// </summary>
      private void CustomReport_PageEnd_DrawPageFooter(object sender, EventArgs e)
      {
         PageSettings.Margins.Bottom -= _pageFooter.Height;
         PageEnd -= CustomReport_PageEnd_DrawPageFooter;
         // The footer's top edge is worked out from the print height and the restored bottom
         // margin, less the footer height. Control coordinates are then offset from this top and
         // from the left gutter plus margin.
         float footerTop = this.GetPrintHeight() + PageSettings.Margins.Bottom - _pageFooter.Height;
         float footerLeft = PageSettings.Gutter + PageSettings.Margins.Left;
         Page page = CurrentPage;
         foreach (ARControl control in _pageFooter.Controls)
         {
            DataDynamics.ActiveReports.Line line = control as DataDynamics.ActiveReports.Line;
            if (line != null)
            {
               page.ForeColor = line.LineColor;
               page.PenStyle = line.LineStyle;
               page.PenWidth = (short) line.LineWeight;
               page.DrawLine(line.X1 + footerLeft, line.Y1 + footerTop, line.X2 + footerLeft, line.Y2 + footerTop);
            }
            else
            {
               TextBox textBox = control as TextBox;
               if (textBox != null)
               {
                  string text = textBox.Text;
                  if (text != null)
                  {
                     float left = textBox.Left + footerLeft +
                                  (textBox.Alignment == TextAlignment.Left ? 0.0125f : -0.00625f);
                     float top = textBox.Top + footerTop + 0.0125f;
                     // The cover sheet is always page 1, so the [Page Number] placeholder is
                     // replaced with the literal text.
                     text = text.Replace("[Page Number]", "1");
                     page.BackColor = textBox.BackColor;
                     page.ForeColor = textBox.ForeColor;
                     page.Font = textBox.Font;
                     page.RightToLeft = textBox.RightToLeft;
                     page.TextAlignment = textBox.Alignment;
                     page.VerticalTextAlignment = textBox.VerticalAlignment;
                     page.DrawText(text, left, top, textBox.Width, textBox.Height);
                  }
               }
            }
         }
      }

      /// <summary>
      /// Runs at the start of every run, including each subreport restart for a new parent row, so
      /// per-run counters are reset first. The main report loads formulas and data and picks its
      /// rows; a subreport only picks the rows for its current link value.
      /// </summary>
      private void CustomReport_ReportStart(object sender, EventArgs e)
      {
         TimingTrace timingTrace = new TimingTrace();
         timingTrace.Begin("CustomReport_ReportStart():  " + Document.Name, IsMainReport);
         _rowCount = 0;
         _repeatDataCount = 0;
         _nextGroupFooterNeedsPageBreak = false;
         _outputToExcelHidePageHeader = false;
         _showPageHeaderAfterReportHeader = false;
         if (IsMainReport)
         {
            // Registers formulas and caches data unless GatherPreviewData already did. A batch
            // cancellation right after that cancels the report before rows are taken.
            LoadFormulasAndCachedData();
            if (_reportBatchManager.CancelSession())
            {
               Cancel();
               return;
            }
            // Charts need the whole result table while the report runs, so rows are released only
            // for reports without charts.
            bool createFetchDataEmancipator = HasNoCharts;
            _resultRows = GetResultRows(createFetchDataEmancipator);
            ReportGeneratorTester.Verify(HasData, ReportGeneratorTester.VerifyCondition.NoData, _reportRequest);
            // Without data, group sections and the report footer are hidden, and the detail
            // becomes a single no-data TextBox. Each dictionary entry for those sections is
            // removed, so the Format steps find nothing to process there.
            if (!HasData)
            {
               _hyperLinkSections.Clear();
               foreach (Section section in Sections)
               {
                  switch (section.Type)
                  {
                     case SectionType.GroupHeader:
                     case SectionType.GroupFooter:
                     case SectionType.ReportFooter:
                        section.Visible = false;
                        _printWhenSections.Remove(section.Name);
                        break;
                     case SectionType.Detail:
                        NoDataSubReport.ReplaceDetailWithTextBox((Detail) section, PrintWidth);
                        _decimalSections.Remove(section.Name);
                        _printWhenSections.Remove(section.Name);
                        _subReportSections.Remove(section.Name);
                        _duplicateSections.Remove(section.Name);
                        _chartSections.Remove(section.Name);
                        _composedSections.Remove(section.Name);
                        if (_specialFieldSections.ContainsKey(section.Name))
                        {
                           _specialFieldSections.Remove(section.Name);
                           section.BeforePrint -= SpecialFieldSection_BeforePrint;
                        }
                        break;
                  }
               }
            }
            // The draft image is centered and clipped, and is set as the watermark with an empty
            // WatermarkPrintOnPages value.
            if (_addInvoiceDraftImage)
            {
               System.Drawing.Image draftImage = ResourceLoader.LoadImage("CustomFormatDraft");
               if (draftImage != null)
               {
                  Watermark = draftImage;
                  WatermarkAlignment = PictureAlignment.Center;
                  WatermarkPrintOnPages = string.Empty;
                  WatermarkSizeMode = SizeModes.Clip;
               }
            }
         }
         else
         {
            // A parent link that evaluated to DBNull gives this subreport no rows, and it is
            // cancelled below.
            if (!_subReportLinkValue.HasValue)
            {
               _resultRows = new DataRow[0];
            }
            else
            {
               // Rows from the previous parent row are released before the new ones are fetched.
               // The emancipator is created once per subreport, from the first run's table size.
               if (_fetchDataEmancipator != null && _resultRows != null)
               {
                  _fetchDataEmancipator.ReleaseRowsForSubReport(_resultRows);
               }
               bool createFetchDataEmancipator = _fetchDataEmancipator == null;
               _resultRows = GetResultRows(createFetchDataEmancipator, _subReportLinkValue);
            }
            // A subreport with no rows hides all its sections until the next RestartSubReport.
            if (_resultRows.Length == 0)
            {
               CancelSubReport();
            }
         }
         timingTrace.End();
      }

      /// <summary>
      /// Adds the report fields once. The handler unhooks itself, so restarts do not add them
      /// again.
      /// </summary>
      private void CustomReport_DataInitialize(object sender, EventArgs e)
      {
         DataInitialize -= CustomReport_DataInitialize;
         _engine.AddReportFields(this);
      }

      /// <summary>
      /// Hands out the next row. It slides the row window, releases printed rows, skips detail
      /// groups whose sums are zero, evaluates every field for the current row, and repeats rows
      /// for full-page labels. Zero-sum skipping calls it again with null arguments.
      /// </summary>
      private void CustomReport_FetchData(object sender, ActiveReport.FetchEventArgs eArgs)
      {
         // A cancelled batch ends the run by reporting end of file, or, for a nested call, by
         // emptying the current row, which stops the caller's loop.
         if (_reportBatchManager.CancelSession(_rowCount))
         {
            if (eArgs != null)
            {
               eArgs.EOF = true;
            }
            else
            {
               // A look-ahead re-entry has no args, so clearing the current row ends its loop.
               _currFetchedRow = null;
            }
            return;
         }
         // Both flags use _rowCount before it advances. Example with 3 rows at _rowCount 2:
         // hasCurrentRow is true and hasNextRow is false, so the next evaluate row is null and
         // CurrentEvaluateRowIsLastRow becomes true.
         bool hasCurrentRow = _rowCount < _resultRows.Length;
         bool hasNextRow = _rowCount < _resultRows.Length - 1;
         // Only the first copy of a row moves the window and evaluates fields. Later copies for
         // FullPageOfTheSameLabel reuse the field values already set.
         if (_repeatDataCount == 0)
         {
            _prevFetchedRow = _currFetchedRow;
            _currFetchedRow = hasCurrentRow ? _resultRows[_rowCount] : null;
            _nextFetchedRow = hasNextRow ? _resultRows[_rowCount + 1] : null;
            SetEvaluateRowsToCurrentFetchedRows();
            // Only the main report releases rows as it goes; it deletes the row ten places behind
            // the current one (see FetchDataEmancipator).
            if (_fetchDataEmancipator != null && IsMainReport)
            {
               _fetchDataEmancipator.ReleaseRowsForMainReport(_resultRows, _rowCount);
            }
            // During a zero-sum skip this call only had to move the window. The caller advances
            // _rowCount itself and reads the window.
            if (_excludeDetailGroupZeroSumsInProgress)
            {
               return;
            }
            if (hasCurrentRow)
            {
               // When the current row starts a detail group whose sums are zero, the skip has
               // already moved _rowCount past that group. Calling again fetches the first row
               // after it, and that row may itself start another zero group.
               if (FetchData_SkipRowsToExcludeDetailGroupZeroSums())
               {
                  CustomReport_FetchData(sender, eArgs);
                  return;
               }
               // Each field is evaluated from the engine's cached result for the current row, then
               // over-long strings are split into lines.
               foreach (Field field in Fields)
               {
                  object fieldValue = Engine_EvaluateFormulaForCurrentDataRow(field.Name);
                  field.Value = FetchData_AddLineBreaksToStringToAvoidExternalExceptionFromGDI(fieldValue);
               }
            }
         }
         // Advances to the next row only after _repeatDataFactor copies. Example: with a factor of
         // 3, row 0 is handed out three times, then _rowCount becomes 1.
         _repeatDataCount++;
         if (_repeatDataCount == _repeatDataFactor)
         {
            _repeatDataCount = 0;
            _rowCount++;
         }
         // End of file is reported once there is no current row, which is also the call that
         // leaves the previous fetched row on the last data row for footers.
         eArgs.EOF = !hasCurrentRow;
      }

      /// <summary>
      /// Hooks section handlers and pairs group headers with footers. The counter works as a stack:
      /// headers H1 and H2 get keys 1 and 2 and leave it at 3; footer F2 decrements it to 2 and
      /// takes H2's pair, and F1 then takes H1's. SetUpControls runs for each section, and
      /// ConfigureSections once all sections are known.
      /// </summary>
      private void CustomReport_LayoutLoaded(object sender, EventArgs e)
      {
         int groupHeaderCount = 1;
         int groupInfoIndex = 0;
         Dictionary<int, KeyValuePair<int, int>> groupHeaderIndexPairs = new Dictionary<int, KeyValuePair<int, int>>();
         bool printCoverSheet = false;
         foreach (Section section in Sections)
         {
            ReportSection reportSection = _customLayout.Sections[section.Name];
            switch (section.Type)
            {
               case SectionType.ReportHeader:
                  _reportHeader = (ReportHeader) section;
                  _reportHeader.Format += ReportHeader_Format;
                  printCoverSheet = _userOptions.IsCheckBoxSelected("PrintCoverSheet");
                  break;
               case SectionType.PageHeader:
                  _pageHeader = (PageHeader) section;
                  _pageHeader.Format += PageHeader_Format;
                  break;
               case SectionType.GroupHeader:
                  groupHeaderIndexPairs.Add(groupHeaderCount++,
                                            AddGroupHeaderToGroupInfo(section as GroupHeader, reportSection,
                                                                      ref groupInfoIndex));
                  section.Format += GroupHeader_Format;
                  section.BeforePrint += GroupHeader_BeforePrint;
                  break;
               case SectionType.Detail:
                  _detail = (Detail) section;
                  // A main-layout detail with no controls and zero height is hidden and gets no
                  // Format handler. The break skips the repeat-factor setup as well.
                  if (_customLayout.IsMainReportLayout() && _detail.Controls.Count == 0)
                  {
                     if (_detail.Height.Equals(0f))
                     {
                        _detail.Visible = false;
                        break;
                     }
                  }
                  _detail.Format += Detail_Format;
                  if (_userOptions.IsCheckBoxSelected("FullPageOfTheSameLabel") && _detail.Height > 0f)
                  {
                     // Fits whole detail rows on a page, times the column count. Example: print
                     // height 9 and detail height 1.5 give 6 rows, times 2 columns, so each row is
                     // handed out 12 times.
                     _repeatDataFactor = (int) (this.GetPrintHeight() / _detail.Height) * _detail.ColumnCount;
                  }
                  break;
               case SectionType.GroupFooter:
                  AddGroupFooterToGroupInfo(section as GroupFooter, reportSection,
                                            groupHeaderIndexPairs[--groupHeaderCount]);
                  section.Format += GroupFooter_Format;
                  break;
               case SectionType.PageFooter:
                  _pageFooter = (PageFooter) section;
                  _pageFooter.Format += PageFooter_Format;
                  break;
               case SectionType.ReportFooter:
                  _reportFooter = (ReportFooter) section;
                  _reportFooter.Format += ReportFooter_Format;
                  break;
            }
            SetUpControls(reportSection, section);
         }
         ConfigureSections(printCoverSheet);
      }

      #endregion

      #region internal

      internal MultiReportViewer Viewer { get; set; }

      internal Guid LicenseReportDefinitionGuid => _customLayout.LicenseReportDefinitionGuidValue;

      internal DetailLine2Info DetailLine2Info { get; private set; }

      internal bool SummarizeDetailGroupDisabledForTest { get; set; }

      internal bool SummarizeDetailGroup => SummaryGroupOptimizer.SummarizeDetailGroup(this);

      internal bool HasNoCharts => _chartSections.Count == 0;

      /// <summary>
      /// Asks the engine once whether this report's result table has rows and caches the answer.
      /// </summary>
      internal bool HasData
      {
         get
         {
            if (!_hasData.HasValue)
            {
               _hasData = _engine.ResultTableHasData(_resultTableName);
            }
            return _hasData.Value;
         }
      }

      internal DataRow ReportRequest => _reportRequest;

      internal bool IsMainReport => _parentReport == null;

      internal string ResultTableName => _resultTableName;

      internal DataRow CurrentEvaluateRow => _currEvaluateRow;

      internal SortedDictionary<Guid, DrillDownBase> PreviewDrillDowns => _drillDowns;

      /// <summary>
      ///    Calls LoadFormulasAndCachedData() when there is preview data to gather.
      /// </summary>
      internal void GatherPreviewData()
      {
         if (!IsMainReport || Viewer == null || !Viewer.InvokeRequired)
         {
            throw new InvalidOperationException();
         }
         LoadFormulasAndCachedData();
         _gatheredPreviewData = true;
      }

      internal ReportEngineInfo GetReportEngineInfo(bool aggregatesEnabled)
      {
         // A second call throws, unless a main-table filter was set in between by the zero-sum
         // optimization in LoadFormulasAndCachedData.
         if (_reportEngineInfo != null && _cachedReportData.MainTableSelectWithFilter == null)
         {
            throw new InvalidOperationException();
         }
         _reportEngineInfo = new ReportEngineInfo(
            LicenseReportDefinitionGuid.Equals(ReportDefinition.TimeExpenseListingGuid), aggregatesEnabled,
            SummarizeDetailGroup, SummaryGroupOptimizer.SummarizeDetailGroupForDetailByFirm(this),
            SummaryGroupOptimizer.SummarizeDetailGroupKnownUnitTestFailure(this), CustomLayout.SummaryGroupingList,
            CustomLayout.ReportType, DetailLine2Info, _cachedReportData);
         return _reportEngineInfo;
      }

      /// <summary>
      /// Builds a report only to cache the key and description formulas together with the detail-by
      /// and group-by formulas. It maps each formula's text to its column name in the data set's
      /// ExtendedProperties. Returns null when there is no data or on any exception.
      /// </summary>
      internal static DataSet GetMinimalCachedDataSet(DataRow reportRequest, DataSet reportInformation,
                                                      IDataService dataService, string keyFormula,
                                                      string descriptionFormula)
      {
         try
         {
            CustomReport report = Create(dataService, reportRequest, reportInformation);
            report.Engine_AddFieldFormula(keyFormula);
            report.Engine_AddFieldFormula(descriptionFormula);
            report.LoadDetailByFormulas(report);
            report.LoadGroupByFormulas();
            report.Engine_CacheData();
            if (!report.HasData)
            {
               return null;
            }
            PropertyCollection extendedProperties = report.CachedDataSet.ExtendedProperties;
            extendedProperties.Add(keyFormula, report.Engine_GetFieldName(keyFormula));
            extendedProperties.Add(descriptionFormula, report.Engine_GetFieldName(descriptionFormula));
            return report.CachedDataSet;
         }
         catch (Exception)
         {
            return null;
         }
      }

      /// <summary>
      /// Compares the single variable in the TextBox formula (held in Tag) with variableName. If
      /// the formula is a summary, it also checks the variable inside the summarized formula.
      /// Returns null when neither matches.
      /// </summary>
      public CommonVariable GetDrillDownToReportVariableMatch(TextBox textBox, string variableName)
      {
         string formulaText = (string) textBox.Tag;
         CommonVariable found = PracticeFormulaUtility.GetSingleVariableFromSingleFormula(formulaText,
                                                                                          FormulaEngine);
         if (found != null)
         {
            if (found.VariableName == variableName)
            {
               return found;
            }

            // Check if a summary
            formulaText = AggregateFunctionVariable.GetSummaryFormulaText(found as AggregateFunctionVariable);

            if (formulaText != null)
            {
               found = PracticeFormulaUtility.GetSingleVariableFromSingleFormula(formulaText, FormulaEngine);
               if (found != null && found.VariableName == variableName)
               {
                  return found;
               }
            }
         }
         return null;
      }

      /// <summary>
      /// Same as the variable match, but compares whole formula strings. The inner summary formula
      /// is only tried when the parsed formula has exactly one part, an aggregate, and is
      /// normalized first.
      /// </summary>
      public bool GotDrillDownToReportFormulaMatch(TextBox textBox, string summaryFormula)
      {
         string formulaText = (string) textBox.Tag;
         Formula found = PracticeFormulaUtility.GetSingleFormula(formulaText, FormulaEngine);
         if (found != null)
         {
            if (found.OriginalFormulaString == summaryFormula)
            {
               return true;
            }

            // Check if a summary
            formulaText = AggregateFunctionVariable.GetSummaryFormulaText(
               found.ParsedFormula.Count == 1 ? found.ParsedFormula[0] as AggregateFunctionVariable : null);

            if (formulaText != null)
            {
               formulaText = PracticeFormulaUtility.NormalizeTextWithFormulas(formulaText, FormulaEngine,
                                                                              enforceEquivalenceTest: false);
               found = PracticeFormulaUtility.GetSingleFormula(formulaText, FormulaEngine);
               if (found != null && found.OriginalFormulaString == summaryFormula)
               {
                  return true;
               }
            }
         }
         return false;
      }

      /// <summary>
      /// Looks up the destination definition once and caches it. Later calls return the cached row
      /// whatever reportGuid they pass.
      /// </summary>
      public DataRow GetDrillDownToReportDestinationRow(Guid reportGuid)
      {
         if (_drillDownReportDefinition == null)
         {
            DataRow destinationReportDefinitionRow = GetReportDefinition(reportGuid);

            // For paranoia.  Cloning into another table also avoids potential destruction of the original
            // when the Report per se is disposed of.
            if (destinationReportDefinitionRow != null)
            {
               // Clone copies only the schema, and ImportRow copies the row into the new table, so
               // the cached row is independent of _reportDefinitions.
               DataTable dataTable = _reportDefinitions.Clone();
               dataTable.ImportRow(destinationReportDefinitionRow);
               _drillDownReportDefinition = dataTable.Rows[0];
            }
         }
         return _drillDownReportDefinition;
      }

      /// <summary>
      /// A value that does not convert to a boolean counts as true, so a print-when that cannot be
      /// decided shows its section or control.
      /// </summary>
      public static bool EvaluatePrintWhenValue(object formulaValue)
      {
         bool? result = CustomFormula.ConvertFormulaValueToBoolean(formulaValue);
         return !result.HasValue || result.Value;
      }

      public static bool IsAlignDecimalsControl(string name)
      {
         return StringOrdinal.EndsWith(name, AlignDecimalsControlNameSuffix);
      }

      public void Engine_CacheData()
      {
         _engine.CacheData(_reportBatchManager);
      }

      public string Engine_AddFieldFormula(string formulaText)
      {
         return Engine_AddFieldFormula(formulaText, null);
      }

      public object Engine_EvaluateTextForCurrentDataRow(string formulaText)
      {
         return _engine.EvaluateTextForCurrentDataRow(this, formulaText);
      }

      #endregion

      #region private

      /// <summary>
      /// Created on first use. ReportGeneratorTester.ImportLibraryTest is turned off while the
      /// engine is built and reset in the layout's minimal engine, and restored afterwards even if
      /// construction throws.
      /// </summary>
      private PracticeReportMinimalEngine FormulaEngine
      {
         get
         {
            if (_formulaEngine == null)
            {
               bool importLibraryTest = ReportGeneratorTester.ImportLibraryTest;
               try
               {
                  ReportGeneratorTester.ImportLibraryTest = false;
                  _formulaEngine = new PracticeReportMinimalEngine(_dataService);
                  CustomReportLayout.MinimalEngine.Reset(_customLayout, _formulaEngine);
               }
               finally
               {
                  ReportGeneratorTester.ImportLibraryTest = importLibraryTest;
               }
            }
            return _formulaEngine;
         }
      }

      /// <summary>
      /// The aggregate function is looked up only when a TextBox is given. It is non-null only
      /// while the detail group is being summarized.
      /// </summary>
      private string Engine_AddFieldFormula(string formulaText, [CanBeNull] TextBox textBox)
      {
         return _engine.AddFieldFormula(_resultTableName, formulaText,
                                        textBox == null ? null : SummaryGroupOptimizer.GetAggregateFunction(this, textBox));
      }

      private object Engine_EvaluateFormulaForCurrentDataRow(string fieldName)
      {
         return _engine.EvaluateFormulaForCurrentDataRow(this, fieldName);
      }

      private string Engine_GetFieldName(string formulaText)
      {
         return Engine_GetFieldName(formulaText, null);
      }

      private string Engine_GetFieldName(string formulaText, [CanBeNull] TextBox textBox)
      {
         return _engine.GetFieldName(_resultTableName, formulaText,
                                     textBox == null ? null : SummaryGroupOptimizer.GetAggregateFunction(this, textBox));
      }

      /// <summary>
      /// Decides a print-when formula for the current row. With no data, a lone license variable is
      /// decided by its DataColumnExpression. {section.control} references are replaced with those
      /// controls' current text before the whole expression is evaluated.
      /// </summary>
      private bool Engine_EvaluatePrintWhen(string printWhen)
      {
         if (!HasData)
         {
            CommonVariable variable = PracticeFormulaUtility.GetSingleVariableFromSingleFormula(printWhen, FormulaEngine);
            if (variable is LicenseVariable)
            {
               return variable.DataColumnExpression == "1";
            }
         }
         string referenceText = null, sectionName = null, controlName = null;
         if (CustomFormula.ContainsReferencingFormula(printWhen))
         {
            string text = printWhen;
            int referenceIndex = StringOrdinal.IndexOf(text, "{");
            // A reference to a missing control, to one without text, or to one whose text still
            // holds a formula stops the loop and shows the item. Example: "{GroupFooter1.Total} >
            // 0" with Total showing "1,250.00" becomes "[1250.00 > 0]".
            while (referenceIndex >= 0)
            {
               CustomFormula.GetReferencedNames(text, referenceIndex, out referenceText, out sectionName, out controlName);
               Section referencedSection = Sections[sectionName];
               TextBox referencedTextBox = ReportUtility.GetTextBoxFromSection(referencedSection, controlName);
               string controlText = referencedTextBox == null ? null : referencedTextBox.Text;
               if (controlText == null || CustomFormula.ContainsConventionalFormula(controlText))
               {
                  return true;
               }
               text = ReplaceReferenceTextWithControlText(text, referenceText, controlText, referencedSection,
                                                          referencedTextBox);
               referenceIndex = StringOrdinal.IndexOf(text, "{");
            }
            printWhen = "[" + text + "]";
         }
         return EvaluatePrintWhenValue(Engine_EvaluateTextForCurrentDataRow(printWhen));
      }

      /// <summary>
      /// Shared setup for main reports and subreports: register with the engine, hook the report
      /// events, set up diagnostics, then add source filters. The filters must be in place before
      /// LoadLayoutIntoActiveReport.
      /// </summary>
      private void Initialize()
      {
         _engine.AddReport(this);
         LayoutLoaded += CustomReport_LayoutLoaded;
         ReportStart += CustomReport_ReportStart;
         DataInitialize += CustomReport_DataInitialize;
         FetchData += CustomReport_FetchData;
         if (!_outputToExcel)
         {
            // Outside Excel output, diagnostics are collected only when the request asks for query
            // feedback. Tests must always ask, except for letter layouts.
            if (ReportDataContext.GotReportQueryFeedbackRequest(_reportDefinitions.DataSet))
            {
               _reportDiagnostics = new ReportDiagnostics(this);
            }
            else if (ReportGeneratorTester.IsTesting && !ReportDefinition.IsLetterLayout(LicenseReportDefinitionGuid))
            {
               throw new InvalidOperationException("Tests should always request feedback!");
            }
         }
         // Adds ledger subtype exclusions by primary table when the ReportUtility flag is on. For
         // Billing_Decision it happens only in the main layout; for Ledger_Entry, subreports also
         // filter on the proforma link.
         if (ReportUtility.IsDigitaPracticeManagement)
         {
            string primaryTable = _customLayout.SourceData.PrimaryTable;
            if (primaryTable == "Accounts_Receivable_Detail")
            {
               AddDigitaProformaFilters(
                  "Key(Ledger Entry ledger entry subtype(Accounts Receivable Detail ledger entry(Accounts Receivable Detail)))",
                  "Key(Ledger Entry digita proforma  ledger entry(Accounts Receivable Detail ledger entry(Accounts Receivable Detail)))");
            }
            else if (primaryTable == "Billing_Decision")
            {
               if (_customLayout.IsMainReportLayout())
               {
                  AddDigitaProformaFilters(
                     "Key(Invoice ledger entry subtype(Billing Decision invoice(Billing Decision)))",
                     "Key(Ledger Entry digita proforma  ledger entry(Invoice ledger entry (Billing Decision invoice(Billing Decision))))");
               }
            }
            else if (primaryTable == "Billing_Decision_Collection")
            {
               AddDigitaProformaFilters(
                  "Key(Ledger Entry ledger entry subtype(Billing Decision Collection collection source  ledger entry(Billing Decision Collection)))",
                  false);
            }
            else if (primaryTable == "Billing_Decision_Taxing_Authority")
            {
               AddDigitaProformaFilters(
                  "Key(Invoice ledger entry subtype(Billing Decision invoice(Billing Decision Taxing Authority billing decision(Billing Decision Taxing Authority))))",
                  false);
            }
            else if (primaryTable == "Invoice")
            {
               AddDigitaProformaFilters("Key(Invoice ledger entry subtype(Invoice))", true);
            }
            if (primaryTable == "Ledger_Entry")
            {
               if (_customLayout.IsSubReport)
               {
                  AddDigitaProformaFilters("Key(Ledger Entry ledger entry subtype(Ledger Entry))",
                                           "Key(Ledger Entry digita proforma  ledger entry(Ledger Entry))");
               }
               else
               {
                  AddDigitaProformaFilters("Key(Ledger Entry ledger entry subtype(Ledger Entry))", false);
               }
            }
         }
         AddCreditNoteFilters();
         _customLayout.LoadLayoutIntoActiveReport(this);
      }

      /// <summary>
      /// With continuous supply on, only subtypes 13 and 15 are excluded, and an extra filter keeps
      /// rows whose proforma link is true or whose subtype is 16, 17 or 18 (the two conditions are
      /// joined with OR). Otherwise subtypes 13, 14 and 15 are excluded.
      /// </summary>
      private void AddDigitaProformaFilters(string fieldName, string proformaLink)
      {
         if (FirmSettings.Instance.DigitaUsingContinuousSupply)
         {
            AddDigitaProformaFilters(fieldName, true);
            SourceDataFilter proformaFilter = new SourceDataFilter(proformaLink, "=", "true") {IsCheckForNull = true};
            proformaFilter.AdditionalFilter = new SourceDataFilter(fieldName, "IN", "(16,17,18)");
            proformaFilter.AdditionalFilterUseOr = true;
            _customLayout.SourceData.SourceDataFilters.Add(proformaFilter);
            return;
         }
         AddDigitaProformaFilters(fieldName, false);
      }

      private void AddDigitaProformaFilters(string fieldName, bool includeProformaInvoices = false)
      {
         _customLayout.SourceData.AddFilterAsComparison(fieldName, "NOT IN",
                                                        includeProformaInvoices ? "(13,15)" : "(13,14,15)");
      }

      /// <summary>
      /// Excludes subtype 19 for the same primary tables as the proforma filters, whatever the
      /// ReportUtility flag. Ledger_Entry gets the same filter in both branches.
      /// </summary>
      private void AddCreditNoteFilters()
      {
         string primaryTable = _customLayout.SourceData.PrimaryTable;
         if (primaryTable == "Accounts_Receivable_Detail")
         {
            AddCreditNoteFilters(
               "Key(Ledger Entry ledger entry subtype(Accounts Receivable Detail ledger entry(Accounts Receivable Detail)))");
         }
         else if (primaryTable == "Billing_Decision")
         {
            if (_customLayout.IsMainReportLayout())
            {
               AddCreditNoteFilters("Key(Invoice ledger entry subtype(Billing Decision invoice(Billing Decision)))");
            }
         }
         else if (primaryTable == "Billing_Decision_Collection")
         {
            AddCreditNoteFilters(
               "Key(Ledger Entry ledger entry subtype(Billing Decision Collection collection source  ledger entry(Billing Decision Collection)))");
         }
         else if (primaryTable == "Billing_Decision_Taxing_Authority")
         {
            AddCreditNoteFilters(
               "Key(Invoice ledger entry subtype(Billing Decision invoice(Billing Decision Taxing Authority billing decision(Billing Decision Taxing Authority))))");
         }
         else if (primaryTable == "Invoice")
         {
            AddCreditNoteFilters("Key(Invoice ledger entry subtype(Invoice))");
         }
         if (primaryTable == "Ledger_Entry")
         {
            if (_customLayout.IsSubReport)
            {
               AddCreditNoteFilters("Key(Ledger Entry ledger entry subtype(Ledger Entry))");
               return;
            }
            AddCreditNoteFilters("Key(Ledger Entry ledger entry subtype(Ledger Entry))");
         }
      }

      private void AddCreditNoteFilters(string fieldName)
      {
         _customLayout.SourceData.AddFilterAsComparison(fieldName, "<>", "(19)");
      }

      /// <summary>
      /// Runs the shared per-section work in order: duplicate hiding, composed text, bookmark,
      /// visibility, decimal alignment, then links, subreports and charts if the section is still
      /// visible. Hidden shrinkable TextBoxes are then shown again with empty text, so CanShrink
      /// collapses them instead of leaving their space.
      /// </summary>
      private void DoPostFormat(Section section)
      {
         if (_cancelSubReport != null || _reportBatchManager.CancelSession())
         {
            return;
         }
         // Once the main report has more than one page, a preview being generated is moved to page
         // one. The viewer reference is then dropped, so this happens only once per run.
         if (Viewer != null && IsMainReport && Document.Pages.Count > 1)
         {
            if (Viewer.CurrentReportRequestPreviewBeingGenerated != null)
            {
               Viewer.MoveToPageOne();
            }
            Viewer = null;
         }
         List<TextBox> hiddenTextBoxCanShrink = new List<TextBox>();
         if (section.IsDetailOrGroupSection())
         {
            HideDuplicates(section, hiddenTextBoxCanShrink);
            HandleInvoiceComposedControls(section);
            // Group footers set no bookmark, so their bookmarks do not replace the path of the
            // rows they close.
            if (section.Type != SectionType.GroupFooter)
            {
               SetBookmark(section);
            }
         }
         SetVisibilities(section, hiddenTextBoxCanShrink);
         // Group headers are aligned in GroupHeader_BeforePrint instead.
         if (section.Type != SectionType.GroupHeader)
         {
            AlignDecimals(section, false);
         }
         if (section.Visible)
         {
            if (DrillDownSecurity != null)
            {
               SetDrillDownHyperLinks(section);
            }
            ResetSubReports(section);
            ChartControlUtility.RunCharts(this, section);
         }
         foreach (TextBox textBox in hiddenTextBoxCanShrink)
         {
            textBox.Text = string.Empty;
            textBox.Visible = true;
         }
      }

      /// <summary>
      /// Forgets the last shown text of this section's duplicate-hiding controls, so the next row
      /// shows them again.
      /// </summary>
      private void ResetDuplicates(Section section)
      {
         if (_duplicateHiders.Count == 0)
         {
            return;
         }
         List<ReportControl> duplicateControls;
         if (!_duplicateSections.TryGetValue(section.Name, out duplicateControls))
         {
            return;
         }
         foreach (ReportControl reportControl in duplicateControls)
         {
            _duplicateHiders.Remove(reportControl.Name);
         }
      }

      /// <summary>
      /// A control shows its text the first time and whenever the text changes, and is hidden while
      /// the text repeats. Example: texts A, A, B show, hide, show.
      /// </summary>
      private void HideDuplicates(Section section, List<TextBox> hiddenTextBoxCanShrink)
      {
         List<ReportControl> duplicateControls;
         if (!_duplicateSections.TryGetValue(section.Name, out duplicateControls))
         {
            return;
         }
         foreach (ReportControl reportControl in duplicateControls)
         {
            string previousText;
            TextBox textBox = (TextBox) section.Controls[reportControl.Name];
            if (_duplicateHiders.TryGetValue(textBox.Name, out previousText))
            {
               if (textBox.Text == previousText)
               {
                  SetControlVisibile(textBox, false, hiddenTextBoxCanShrink);
               }
               else
               {
                  textBox.Visible = true;
                  _duplicateHiders[textBox.Name] = textBox.Text;
               }
            }
            else
            {
               textBox.Visible = true;
               _duplicateHiders.Add(textBox.Name, textBox.Text);
            }
         }
      }

      /// <summary>
      /// Text starting with the RTF header is shown through the paired RichTextBox, and plain text
      /// through the TextBox. Exactly one of the two is visible.
      /// </summary>
      private void HandleInvoiceComposedControls(Section section)
      {
         List<Tuple<TextBox, RichTextBox>> composedControls;
         if (!_composedSections.TryGetValue(section.Name, out composedControls))
         {
            return;
         }
         foreach (Tuple<TextBox, RichTextBox> composedControl in composedControls)
         {
            TextBox textBox = composedControl.Item1;
            RichTextBox richTextBox = composedControl.Item2;
            bool isRtf = textBox.Text != null && StringOrdinal.StartsWith(textBox.Text, "{\\rtf1");
            textBox.Visible = !isRtf;
            richTextBox.Visible = isRtf;
            richTextBox.RTF = isRtf ? textBox.Text : string.Empty;
         }
      }

      /// <summary>
      /// Builds a bookmark path from the enclosing sections' segments. The section list is cut at
      /// this section, so deeper levels from the previous group are dropped. Example: GH1 "A" then
      /// GH2 "P1" gives "A\P1"; a detail with "X" gives "A\P1\X"; the next GH1 "B" gives just "B".
      /// </summary>
      private void SetBookmark(Section section)
      {
         ReportSection reportSection = _customLayout.Sections[section.Name];
         if (reportSection.BookmarkField.Length == 0)
         {
            return;
         }
         object bookmarkValue = Engine_EvaluateTextForCurrentDataRow(reportSection.BookmarkField);
         if (bookmarkValue != null)
         {
            string bookmarkText = InvariantCulture.ToString(bookmarkValue);
            StringBuilder bookmark = new StringBuilder();
            if (!IsMainReport)
            {
               bookmark.Append(_parentReport._currentBookmark);
               bookmark.Append("\\");
            }
            Dictionary<string, string> bookmarks = new Dictionary<string, string>();
            List<string> bookmarkSections = new List<string>();
            foreach (string bookmarkSection in _bookmarkSections)
            {
               if (bookmarkSection == section.Name)
               {
                  break;
               }
               bookmark.Append(_bookmarks[bookmarkSection]);
               bookmark.Append("\\");
               bookmarkSections.Add(bookmarkSection);
               bookmarks.Add(bookmarkSection, _bookmarks[bookmarkSection]);
            }
            bookmark.Append(bookmarkText);
            bookmarkSections.Add(section.Name);
            bookmarks.Add(section.Name, bookmarkText);
            _bookmarkSections = bookmarkSections;
            _bookmarks = bookmarks;
            _currentBookmark = bookmark.ToString();
            section.AddBookmark(_currentBookmark);
         }
      }

      /// <summary>
      /// Section-level PrintWhen decides the section first. Controls are checked only when the
      /// section remains visible.
      /// </summary>
      private void SetVisibilities(Section section, List<TextBox> hiddenTextBoxCanShrink)
      {
         List<ReportControl> printWhenControls;
         if (!_printWhenSections.TryGetValue(section.Name, out printWhenControls))
         {
            return;
         }
         ReportSection reportSection = _customLayout.Sections[section.Name];
         if (reportSection.PrintWhen.Length > 0)
         {
            section.Visible = Engine_EvaluatePrintWhen(reportSection.PrintWhen);
         }
         if (section.Visible)
         {
            foreach (ReportControl reportControl in printWhenControls)
            {
               if (reportControl != null)
               {
                  bool visible = true;
                  ARControl control = section.Controls[reportControl.Name];
                  // SuppressIfLastInGroup holds a 1-based group level; a control is hidden on the
                  // current level's last row. Example: 2 means _groupInfo[1], and the control
                  // hides when the next row has a different key there, or there is no next row. A
                  // level beyond the known groups throws.
                  if (reportControl.SuppressIfLastInGroup > 0)
                  {
                     int groupInfoIndex = reportControl.SuppressIfLastInGroup - 1;
                     if (groupInfoIndex >= _groupInfo.Count)
                     {
                        throw new InvalidOperationException(
                           InvariantCulture.Format(DoNotTranslate.ErrorFormat_SuppressIfLastInGroupInvalidGroupLevel,
                                                   reportControl.Name, reportControl.SuppressIfLastInGroup));
                     }
                     visible = CurrentAndNextEvaluateRowsHaveSameGroupKey(groupInfoIndex);
                  }
                  if (visible && reportControl.PrintWhen.Length > 0)
                  {
                     visible = Engine_EvaluatePrintWhen(reportControl.PrintWhen);
                  }
                  SetControlVisibile(control, visible, hiddenTextBoxCanShrink);
               }
            }
         }
      }

      /// <summary>
      /// The suffix TextBox follows its parent's visibility. The alignSpecialFieldText flag picks
      /// parents whose formulas reference other controls (in BeforePrint) or the others (in
      /// Format). The stored suffix has its ")" removed and put back only for negative values.
      /// Example: suffix ")" shows "" for 5 and ")" for -5.
      /// </summary>
      private void AlignDecimals(Section section, bool alignSpecialFieldText)
      {
         List<ParentChildControlRelationship> relationships;
         if (!_decimalSections.TryGetValue(section.Name, out relationships))
         {
            return;
         }
         foreach (ParentChildControlRelationship relationship in relationships)
         {
            relationship.Child.Visible = relationship.Parent.Visible;
            if (relationship.Child.Visible &&
                alignSpecialFieldText == CustomFormula.ContainsReferencingFormula((string) relationship.Parent.Tag))
            {
               bool isNegative = false;
               string suffix = (string) relationship.Child.Tag;
               string suffixWithoutParenthesis = suffix.Replace(")", string.Empty);
               // Special fields only have formatted text, so a leading "(" is what marks them
               // negative. Their suffix also takes the parent's current height.
               if (alignSpecialFieldText)
               {
                  relationship.Child.Height = relationship.Parent.Height;
                  isNegative = StringOrdinal.StartsWith(relationship.Parent.Text, "(");
               }
               else if (StringOrdinal.EndsWith(suffix, ")"))
               {
                  try
                  {
                     // A value that cannot be parsed as a decimal leaves isNegative false.
                     decimal value = InvariantCulture.ToDecimal(relationship.Parent.Value);
                     isNegative = value < decimal.Zero;
                  }
                  catch (FormatException)
                  {
                  }
               }
               relationship.Child.Text = suffixWithoutParenthesis + (isNegative ? ")" : string.Empty);
            }
         }
      }

      /// <summary>
      /// Sets each visible TextBox hyperlink to the guid string of its built drill-down, or to
      /// empty when building gave none. The same drill-down configuration within one section is
      /// built only once per pass.
      /// </summary>
      private void SetDrillDownHyperLinks(Section section)
      {
         if (!section.Visible)
         {
            return;
         }
         List<ReportControl> hyperLinkControls;
         if (!_hyperLinkSections.TryGetValue(section.Name, out hyperLinkControls))
         {
            return;
         }
         Dictionary<string, Guid> drillDownGuids = new Dictionary<string, Guid>();
         foreach (ReportControl reportControl in hyperLinkControls)
         {
            ARControl control = section.Controls[reportControl.Name];
            TextBox textBox = control as TextBox;
            if (textBox != null && control.Visible)
            {
               DrillDownBase drillDown = reportControl.DrillDown;
               string drillDownConfiguration = drillDown.DrillDownConfiguration;
               Guid drillDownGuid;
               if (!drillDownGuids.TryGetValue(drillDownConfiguration, out drillDownGuid))
               {
                  drillDown = drillDown.BuildDrillDown(this);
                  drillDownGuid = drillDown != null ? drillDown.DrillDownGuid : Guid.Empty;
                  if (!drillDownGuid.Equals(Guid.Empty))
                  {
                     AddDrillDown(this, drillDownGuid, drillDown);
                  }
                  drillDownGuids.Add(drillDownConfiguration, drillDownGuid);
               }
               textBox.HyperLink = drillDownGuid.Equals(Guid.Empty) ? string.Empty : drillDownGuid.ToString();
            }
         }
      }

      /// <summary>
      /// Walks up to the main report, so the preview sees every drill-down in one dictionary
      /// whichever report created it.
      /// </summary>
      private void AddDrillDown(CustomReport customReport, Guid drillDownGuid, DrillDownBase drillDown)
      {
         if (!customReport.IsMainReport)
         {
            AddDrillDown(customReport._parentReport, drillDownGuid, drillDown);
            return;
         }
         customReport._drillDowns.Add(drillDownGuid, drillDown);
      }

      /// <summary>
      /// Points each visible subreport at the parent row now formatting: evaluates the parent link,
      /// restores the subreport's original sizes and restarts it. The link formula must give an int
      /// or DBNull, because the value is unboxed as int?.
      /// </summary>
      private void ResetSubReports(Section section)
      {
         if (!section.Visible)
         {
            return;
         }
         List<ReportControl> subReportControls;
         if (!_subReportSections.TryGetValue(section.Name, out subReportControls))
         {
            return;
         }
         foreach (ReportControl reportControl in subReportControls)
         {
            ARControl control = section.Controls[reportControl.Name];
            if (control.Visible)
            {
               CustomReport subReport = _subReports[control.Name];
               if (subReport != null)
               {
                  object linkValue = Engine_EvaluateTextForCurrentDataRow(reportControl.ParentReportLink);
                  subReport._subReportLinkValue = linkValue is DBNull ? (int?) null : (int?) linkValue;
                  SubReport subReportControl = (SubReport) control;
                  subReportControl.Report = subReport;
                  subReport.ResetSubReportCanShrinkHeightTop();
                  subReport.RestartSubReport();
               }
            }
         }
      }

      /// <summary>
      /// The first call records, for each section that has a shrinkable TextBox, RichTextBox or
      /// SubReport, the section height (if the section can shrink) and every control's height and
      /// top. Later calls put those values back. The loop stops at the first shrinkable control,
      /// because all of that section's controls are already recorded.
      /// </summary>
      private void ResetSubReportCanShrinkHeightTop()
      {
         if (_subReportCanShrinkHeightTop == null)
         {
            _subReportCanShrinkHeightTop = new Dictionary<object, Tuple<float, float>>();
            foreach (Section section in Sections)
            {
               foreach (ARControl control in section.Controls)
               {
                  bool canShrink = false;
                  TextBox textBox = control as TextBox;
                  if (textBox != null)
                  {
                     canShrink = textBox.CanShrink;
                  }
                  else
                  {
                     RichTextBox richTextBox = control as RichTextBox;
                     if (richTextBox != null)
                     {
                        canShrink = richTextBox.CanShrink;
                     }
                     else
                     {
                        SubReport subReport = control as SubReport;
                        if (subReport != null)
                        {
                           canShrink = subReport.CanShrink;
                        }
                     }
                  }
                  if (canShrink)
                  {
                     if (section.CanShrink)
                     {
                        _subReportCanShrinkHeightTop.Add(section, new Tuple<float, float>(section.Height, 0f));
                     }
                     foreach (ARControl sectionControl in section.Controls)
                     {
                        _subReportCanShrinkHeightTop.Add(sectionControl,
                                                         new Tuple<float, float>(sectionControl.Height, sectionControl.Top));
                     }
                     break;
                  }
               }
            }
         }
         else
         {
            foreach (KeyValuePair<object, Tuple<float, float>> heightTop in _subReportCanShrinkHeightTop)
            {
               Section section = heightTop.Key as Section;
               if (section != null)
               {
                  section.Height = heightTop.Value.Item1;
               }
               else
               {
                  ARControl control = (ARControl) heightTop.Key;
                  control.Height = heightTop.Value.Item1;
                  control.Top = heightTop.Value.Item2;
               }
            }
         }
      }

      /// <summary>
      /// Reruns the subreport. If a previous run was cancelled for lack of rows, the section
      /// visibility saved by CancelSubReport is restored after Restart.
      /// </summary>
      private void RestartSubReport()
      {
         Restart();
         if (_cancelSubReport != null)
         {
            foreach (Section section in Sections)
            {
               section.Visible = _cancelSubReport[section.Name];
            }
            _cancelSubReport = null;
         }
      }

      /// <summary>
      /// Records each section's visibility and hides it, so a subreport without rows takes no
      /// space. The saved map also makes DoPostFormat skip its work.
      /// </summary>
      private void CancelSubReport()
      {
         _cancelSubReport = new Dictionary<string, bool>();
         foreach (Section section in Sections)
         {
            _cancelSubReport.Add(section.Name, section.Visible);
            section.Visible = false;
         }
      }

      /// <summary>
      /// Collects hidden shrinkable TextBoxes so that DoPostFormat can show them empty afterwards.
      /// </summary>
      private static void SetControlVisibile(ARControl control, bool visible, List<TextBox> hiddenTextBoxCanShrink)
      {
         control.Visible = visible;
         TextBox textBox = visible ? null : control as TextBox;
         if (textBox != null && textBox.CanShrink)
         {
            hiddenTextBoxCanShrink.Add(textBox);
         }
      }

      /// <summary>
      /// Produces the display text of one special field. It resolves {section.control} references,
      /// evaluating other special fields first through recursion that is memoized in
      /// evaluatedFields. Text starting with "=" that has arithmetic is evaluated by the engine.
      /// The result is formatted with the field's OutputFormat, stored and displayed.
      /// </summary>
      private string EvaluateSpecialFieldText(Section section, Dictionary<string, string> specialFields,
                                              Dictionary<string, string> evaluatedFields, string textBoxName,
                                              string textBoxText)
      {
         if (evaluatedFields.ContainsKey(textBoxName))
         {
            return evaluatedFields[textBoxName];
         }
         TextBox textBox = (TextBox) section.Controls[textBoxName];
         // A bound TextBox already holds its engine value, so its text is the starting point
         // instead of the formula.
         if (!string.IsNullOrEmpty(textBox.DataField))
         {
            textBoxText = textBox.Text;
         }
         object value = null;
         string dataText = textBoxText;
         int referenceIndex = StringOrdinal.IndexOf(dataText, "{");
         string referenceText = null, sectionName = null, controlName = null;
         while (referenceIndex >= 0)
         {
            CustomFormula.GetReferencedNames(dataText, referenceIndex, out referenceText, out sectionName, out controlName);
            Section referencedSection = Sections[sectionName];
            TextBox referencedTextBox = ReportUtility.GetTextBoxFromSection(referencedSection, controlName);
            // A reference to a missing control ends the substitution, and the field shows
            // PoundError.
            if (referencedTextBox == null)
            {
               value = _cachedReportData.PoundError;
               break;
            }
            string controlText;
            if (evaluatedFields.ContainsKey(controlName))
            {
               controlText = evaluatedFields[controlName];
            }
            else if (specialFields.ContainsKey(controlName))
            {
               controlText = EvaluateSpecialFieldText(section, specialFields, evaluatedFields, controlName,
                                                      specialFields[controlName]);
            }
            else
            {
               controlText = referencedTextBox.Text;
            }
            dataText = ReplaceReferenceTextWithControlText(dataText, referenceText, controlText, referencedSection,
                                                           referencedTextBox);
            referenceIndex = StringOrdinal.IndexOf(dataText, "{");
         }
         if (value == null)
         {
            // Example: "={GH1.Hours} * {GH1.Rate}" with texts "12.5" and "80.00" becomes "12.5 *
            // 80.00". Group separators are removed and the text is evaluated as "[12.5 * 80.00]".
            // Text without "=" or without an operator is shown as it is.
            if (StringOrdinal.StartsWith(dataText, "="))
            {
               dataText = dataText.Substring(1);
               if (ContainsArithmeticOperator(dataText))
               {
                  value = Engine_EvaluateTextForCurrentDataRow(
                     "[" + dataText.Replace(_numberGroupSeparator, string.Empty) + "]");
               }
            }
            if (value == null)
            {
               value = dataText;
            }
         }
         textBoxText = CurrentCulture.FormatWithARMask(textBox.OutputFormat, value);
         evaluatedFields.Add(textBoxName, textBoxText);
         textBox.Text = textBoxText;
         return textBoxText;
      }

      /// <summary>
      /// Swaps a {reference} for its control's text, turning numbers into invariant decimal text so
      /// formulas can use them. Null text removes the reference.
      /// </summary>
      private string ReplaceReferenceTextWithControlText(string dataText, string referenceText, string controlText,
                                                         Section referencedSection, TextBox referencedTextBox)
      {
         if (controlText == null)
         {
            return dataText.Replace("{" + referenceText + "}", string.Empty);
         }
         if (StringOrdinal.StartsWith(controlText, "="))
         {
            controlText = controlText.Substring(1);
         }
         // Text in exponent notation with a negative exponent is replaced by "0.00".
         if (StringOrdinal.Contains(controlText, "E-"))
         {
            controlText = "0.00";
         }
         else
         {
            string numberText = controlText.Replace("%", string.Empty);
            decimal number;
            List<ParentChildControlRelationship> relationships;
            // An align-decimals parent displays a negative value without its closing ")" (it sits
            // in the suffix TextBox), so it is added back before parsing. Example: "(1,234.50"
            // becomes "(1,234.50)".
            if (StringOrdinal.StartsWith(numberText, "(") && !StringOrdinal.EndsWith(numberText, ")") &&
                _decimalSections.TryGetValue(referencedSection.Name, out relationships) &&
                relationships.Any(relationship => referencedTextBox == relationship.Parent))
            {
               numberText += ")";
            }
            // Text that does not parse stays as it is, apart from the stripped "=" prefix.
            if (CurrentCulture.TryParseDecimal(numberText, out number))
            {
               controlText = InvariantCulture.ToString(number);
            }
         }
         return dataText.Replace("{" + referenceText + "}", controlText);
      }

      /// <summary>
      /// Any of + - * / counts, including the minus sign of a negative number.
      /// </summary>
      private static bool ContainsArithmeticOperator(string dataText)
      {
         return StringOrdinal.Contains(dataText, "+") || StringOrdinal.Contains(dataText, "-") ||
                StringOrdinal.Contains(dataText, "*") || StringOrdinal.Contains(dataText, "/");
      }

      /// <summary>
      /// Returns this run's rows. Pre-sorted rows are looked up by link value (0 for the main
      /// report) and that slot is cleared, so each link value's list is handed out once and then
      /// released. Without pre-sorted rows, the table is filtered on the link column, or fully
      /// selected for the main report.
      /// </summary>
      private DataRow[] GetResultRows(bool createFetchDataEmancipator, int? subReportLinkValue = null)
      {
         if (createFetchDataEmancipator && _excludeDetailGroupZeroSumsFieldName.Length == 0)
         {
            _fetchDataEmancipator = new FetchDataEmancipator(CachedDataSet.Tables[_resultTableName].Rows);
         }
         Dictionary<int, List<DataRow>> sortedRows;
         if (_cachedReportData.ResultTableSortedRows.TryGetValue(_resultTableName, out sortedRows))
         {
            int linkValue = subReportLinkValue.GetValueOrDefault();
            DataRow[] resultRows = sortedRows[linkValue].ToArray();
            sortedRows[linkValue] = null;
            return resultRows;
         }
         return CachedDataSet.Tables[_resultTableName].Select(
            !subReportLinkValue.HasValue
               ? string.Empty
               : PracticeFormula.FormatSelectEquals(_subReportLinkField, subReportLinkValue));
      }

      /// <summary>
      /// Registers every formula with the engine in order (sections and controls, detail-by,
      /// group-by), then resolves group key columns, chart formulas and zero-sum exclusion, and
      /// caches the data once. Group key columns can only be resolved after their formulas are
      /// registered.
      /// </summary>
      private void LoadFormulasAndCachedData()
      {
         if (_gatheredPreviewData)
         {
            return;
         }
         LoadReportFormulas(this);
         LoadDetailByFormulas(this);
         LoadGroupByFormulas();
         foreach (GroupInfo groupInfo in _groupInfo)
         {
            groupInfo._groupKeyFieldName = Engine_GetFieldName(groupInfo._groupKeyFormula);
         }
         ChartControlUtility.LoadChartFormulas(this);
         UserCustomOption excludeZeroSumsOption = _userOptions.GetCustomOptionIfSelected("ExcludeDetailGroupZeroSums");
         if (excludeZeroSumsOption != null)
         {
            DetailLine2Info detailLine2Info = DetailLine2Info;
            // Zero-sum exclusion works on the first detail-group level and needs both a formula
            // and a group key column there.
            int detailIndex = -1;
            for (int index = 0; index < _groupInfo.Count; index++)
            {
               if (_groupInfo[index]._isForDetailSection)
               {
                  detailIndex = index;
                  break;
               }
            }
            string formula = excludeZeroSumsOption.Formula;
            if (!string.IsNullOrEmpty(formula) && detailIndex != -1 &&
                _groupInfo[detailIndex]._groupKeyFieldName.Length != 0)
            {
               // Optimized path: a separate engine computes the detail-level sum. Example: detail
               // index 2 sums at level 3. The result becomes a "<column> <> 0" select filter on
               // the main table (joined with "or" for the second detail line), so zero groups
               // never reach FetchData.
               if (PracticeFormulaEngine.PerformOptimizationForDetailSummary)
               {
                  using (CachedResultFormulaEngine filterEngine = new CachedResultFormulaEngine(null, _dataService))
                  {
                     string strippedFormula = PracticeFormulaUtility.StripBrackets(formula);
                     string sumFormula = AggregateFunctionVariable.FormatSum(strippedFormula, detailIndex + 1);
                     string selectFilter = filterEngine.AddFieldFormula(_resultTableName, sumFormula, null) + " <> 0";
                     if (detailLine2Info.IsSelected)
                     {
                        // The second detail line's sum is the same formula with ", 2" added as a
                        // last argument.
                        sumFormula = sumFormula.Replace(")]", ", 2)]");
                        selectFilter = selectFilter + " or " +
                                       filterEngine.AddFieldFormula(_resultTableName, sumFormula, null) + " <> 0";
                     }
                     _cachedReportData.MainTableSelectWithFilter = selectFilter;
                     filterEngine.AddReport(this);
                     filterEngine.CacheData(_reportBatchManager);
                  }
               }
               else
               {
                  _excludeDetailGroupZeroSumsDetailIndex = detailIndex;
                  TextBox aggregateTextBox = SummaryGroupOptimizer.CreateAggregateTextBox();
                  string line1Formula = formula;
                  string line2Formula = null;
                  if (detailLine2Info.IsSelected)
                  {
                     line1Formula = detailLine2Info.GetDetailLine1Formula(formula);
                     line2Formula = detailLine2Info.GetDetailLine2Formula(formula);
                  }
                  _excludeDetailGroupZeroSumsFieldName = Engine_GetFieldName(line1Formula, aggregateTextBox);
                  if (line2Formula != null)
                  {
                     _excludeDetailGroupZeroSumsFieldName_2 = Engine_GetFieldName(line2Formula, aggregateTextBox);
                  }
               }
            }
         }
         // The data is cached only once per engine. The Excel copy and preview gathering therefore
         // reuse the cache and diagnostics are processed once.
         if (!_engine.GotCachedData)
         {
            Engine_CacheData();
            ProcessDiagnostics();
         }
      }

      /// <summary>
      /// Registers the SortOn formula of every selected group (GroupBy not empty).
      /// </summary>
      private void LoadGroupByFormulas()
      {
         foreach (ReportGroup reportGroup in _userOptions.ReportGroups)
         {
            if (reportGroup.GroupBy.Length > 0)
            {
               Engine_AddFieldFormula(reportGroup.SortOn);
            }
         }
      }

      /// <summary>
      /// The detail-by formulas belong to the main report when no subreport is named for them,
      /// otherwise only to the subreport whose result table matches. An aggregate sort may rewrite
      /// sortOn and then registers it with an aggregate TextBox.
      /// </summary>
      private void LoadDetailByFormulas(CustomReport customReport)
      {
         if (customReport.IsMainReport && _userOptions.DetailGroupForSubReport.Length == 0 ||
             customReport.ResultTableName == _userOptions.DetailGroupForSubReport)
         {
            string sortOn = _userOptions.DetailGroup.SortOn;
            TextBox aggregateTextBox = ReportSortBy.IsAggregateSort(ref sortOn)
                                          ? SummaryGroupOptimizer.CreateAggregateTextBox()
                                          : null;
            customReport.Engine_AddFieldFormula(_userOptions.DetailGroup.GroupBy);
            customReport.Engine_AddFieldFormula(sortOn, aggregateTextBox);
         }
      }

      /// <summary>
      /// Registers the formulas of every section of the given report. Sections tied to an
      /// unselected include-detail option are hidden on both the layout and the report, and their
      /// bookmark is dropped. For the others, hidden TextBoxes needed by special fields are added
      /// once by name, and a BeforePrint handler is hooked.
      /// </summary>
      private void LoadReportFormulas(CustomReport customReport)
      {
         bool isBillingWorksheet = IsBillingWorksheet();
         foreach (Section section in customReport.Sections)
         {
            ReportSection reportSection = customReport._customLayout.Sections[section.Name];
            if (IncludeDetailOption.HideAssociatedSectionsIfNotSelected(this, reportSection))
            {
               reportSection.BookmarkField = string.Empty;
               reportSection.Section.Visible = section.Visible = false;
            }
            else
            {
               SummaryGroupOptimizer.ClearSectionFormulasForDetailByFirm(customReport, reportSection);
               bool showPageHeaderDate = true;
               if (reportSection.Section.Type == SectionType.PageHeader)
               {
                  showPageHeaderDate = _userOptions.IsCheckBoxSelected("ShowPageHeaderDate");
               }
               else if (reportSection.Section.Type == SectionType.GroupHeader)
               {
                  GroupHeader groupHeader = section as GroupHeader;
                  // A group header with a conventional formula is bound to that formula's column
                  // through DataField.
                  if (groupHeader != null && CustomFormula.ContainsConventionalFormula(reportSection.Formula))
                  {
                     groupHeader.DataField = customReport.Engine_AddFieldFormula(reportSection.Formula);
                  }
               }
               if (reportSection.BookmarkField.Length > 0)
               {
                  customReport.Engine_AddFieldFormula(reportSection.BookmarkField);
               }
               Dictionary<string, string> specialFields = new Dictionary<string, string>();
               List<TextBox> specialFieldsHiddenTextBoxes = new List<TextBox>();
               if (reportSection.PrintWhen.Length > 0)
               {
                  customReport.Engine_AddFieldFormula(reportSection.PrintWhen);
               }
               LoadControlFormulas(customReport, section, reportSection, specialFieldsHiddenTextBoxes, specialFields,
                                   showPageHeaderDate, isBillingWorksheet);
               if (specialFields.Count > 0)
               {
                  List<string> addedNames = new List<string>();
                  foreach (TextBox hiddenTextBox in specialFieldsHiddenTextBoxes)
                  {
                     if (!addedNames.Contains(hiddenTextBox.Name))
                     {
                        section.Controls.Add(hiddenTextBox);
                        addedNames.Add(hiddenTextBox.Name);
                     }
                  }
                  customReport._specialFieldSections.Add(section.Name, specialFields);
                  section.BeforePrint += customReport.SpecialFieldSection_BeforePrint;
               }
            }
         }
      }

      /// <summary>
      /// Hides controls whose required option is not selected, or page-header date controls when
      /// ShowPageHeaderDate is off. The other controls get their PrintWhen and formulas registered.
      /// </summary>
      private void LoadControlFormulas(CustomReport customReport, Section section, ReportSection reportSection,
                                       List<TextBox> specialFields_HiddenTextBoxes,
                                       Dictionary<string, string> specialFields, bool showPageHeaderDate,
                                       bool isBillingWorksheet)
      {
         foreach (ARControl control in section.Controls)
         {
            ReportControl reportControl = reportSection.Controls[control.Name];
            if (reportControl != null)
            {
               TextBox textBox = control as TextBox;
               bool isTextBox = textBox != null;
               bool hideControl = !ShowControl(reportControl);
               if (!hideControl && !showPageHeaderDate && isTextBox)
               {
                  string formulaText = (string) textBox.Tag;
                  hideControl = formulaText == "[Report Date Header]" || formulaText == "[Detail Line Header(1)]" ||
                                formulaText == "[Detail Line Header(2)]";
               }
               if (hideControl)
               {
                  // Clearing PrintWhen keeps SetVisibilities from showing a hidden control again.
                  reportControl.PrintWhen = string.Empty;
                  if (isTextBox)
                  {
                     textBox.SetFormula(string.Empty, string.Empty);
                     // Outside the billing worksheet, DetailLine2 controls stay visible but empty,
                     // shrinkable and without summaries, so they collapse instead of leaving a
                     // gap.
                     if (!isBillingWorksheet && reportControl.RequiredOption == "DetailLine2")
                     {
                        textBox.CanShrink = true;
                        textBox.ClearSummaryProperties();
                     }
                     else
                     {
                        control.Visible = false;
                     }
                  }
                  else
                  {
                     control.Visible = false;
                  }
               }
               else
               {
                  if (reportControl.PrintWhen.Length > 0)
                  {
                     customReport.Engine_AddFieldFormula(reportControl.PrintWhen);
                  }
                  if (isTextBox)
                  {
                     string formulaText = (string) textBox.Tag;
                     if (reportControl.OutputOverride == OutputOverride.Description)
                     {
                        formulaText = _userOptions.GetActualReportDescription(formulaText);
                     }
                     string dataField;
                     ProcessReportFormula(customReport, formulaText, section.Name, specialFields_HiddenTextBoxes,
                                          specialFields, control.Name, textBox, out dataField);
                     if (dataField != null)
                     {
                        textBox.DataField = dataField;
                     }
                  }
               }
            }
         }
      }

      /// <summary>
      /// Rewrites the formula in stages: cross-section references become hidden local copies, then
      /// page and count formulas become hidden summary TextBoxes referenced by {}. Text that still
      /// has a conventional formula, or has no references, is bound to an engine column. Anything
      /// the engine cannot bind (null field) becomes a special field.
      /// </summary>
      private static void ProcessReportFormula(CustomReport customReport, string formulaText, string sectionName,
                                               List<TextBox> specialFields_HiddenTextBoxes,
                                               Dictionary<string, string> specialFields, string specialFieldName,
                                               [CanBeNull] TextBox textBox, out string dataField)
      {
         dataField = null;
         string actualFormulaText;
         AddHiddenTextBoxesForReferencedControls(out actualFormulaText, sectionName, specialFields_HiddenTextBoxes,
                                                 specialFields, customReport, formulaText);
         AddHiddenTextBoxesForPageFormulas(ref actualFormulaText, sectionName, specialFields_HiddenTextBoxes, true);
         AddHiddenTextBoxesForPageFormulas(ref actualFormulaText, sectionName, specialFields_HiddenTextBoxes, false);
         AddHiddenTextBoxesForCountFormulas(ref actualFormulaText, sectionName, specialFields_HiddenTextBoxes, true,
                                            customReport);
         AddHiddenTextBoxesForCountFormulas(ref actualFormulaText, sectionName, specialFields_HiddenTextBoxes, false,
                                            customReport);
         bool isSpecialField = CustomFormula.ContainsReferencingFormula(actualFormulaText);
         if (CustomFormula.ContainsConventionalFormula(actualFormulaText) || !isSpecialField)
         {
            dataField = customReport.Engine_AddFieldFormula(actualFormulaText, textBox);
            if (dataField == null)
            {
               isSpecialField = true;
            }
         }
         if (isSpecialField)
         {
            specialFields.Add(specialFieldName, actualFormulaText);
         }
      }

      /// <summary>
      /// Hidden helper TextBoxes sit at the origin and stay invisible. Only their values are read,
      /// through special-field references.
      /// </summary>
      private static void AddHiddenTextBox(List<TextBox> specialFields_HiddenTextBoxes, TextBox hiddenTextBox)
      {
         hiddenTextBox.Location = new PointF(0f, 0f);
         hiddenTextBox.Visible = false;
         specialFields_HiddenTextBoxes.Add(hiddenTextBox);
      }

      /// <summary>
      /// Gives every reference to another section a hidden copy in this section, named
      /// "&lt;section&gt;_&lt;referenced section&gt;_&lt;control&gt;". The reference is pointed at
      /// the copy. Example in GF1: "{RH.Total}" becomes "{GF1.GF1_RH_Total}". Same-section
      /// references are left unchanged.
      /// </summary>
      private static void AddHiddenTextBoxesForReferencedControls(out string actualFormulaText, string sectionName,
                                                                  List<TextBox> specialFields_HiddenTextBoxes,
                                                                  Dictionary<string, string> specialFields,
                                                                  CustomReport customReport, string formulaText)
      {
         actualFormulaText = formulaText;
         string remainingText = formulaText;
         int referenceIndex = StringOrdinal.IndexOf(remainingText, "{");
         string referenceText = null, referencedSectionName = null, controlName = null;
         while (referenceIndex >= 0)
         {
            CustomFormula.GetReferencedNames(remainingText, referenceIndex, out referenceText, out referencedSectionName,
                                             out controlName);
            if (referencedSectionName != sectionName)
            {
               Section referencedSection = customReport.Sections[referencedSectionName];
               TextBox referencedTextBox = ReportUtility.GetTextBoxFromSection(referencedSection, controlName);
               // A missing target stops the rewrite; EvaluateSpecialFieldText later shows
               // PoundError for it.
               if (referencedTextBox == null)
               {
                  return;
               }
               TextBox hiddenTextBox = ReportUtility.CreateTextBox();
               hiddenTextBox.Name = StringFormatter.Format("{0}_{1}_{2}", sectionName, referencedSectionName,
                                                           controlName);
               string hiddenFormulaText;
               string referencedFormulaText = (string) referencedTextBox.Tag;
               // A referenced control that itself has references is rewritten recursively, and its
               // copy becomes a special field. Otherwise the copy is bound to the engine column,
               // using the referenced TextBox's summary settings.
               if (CustomFormula.ContainsReferencingFormula(referencedFormulaText))
               {
                  AddHiddenTextBoxesForReferencedControls(out hiddenFormulaText, sectionName,
                                                          specialFields_HiddenTextBoxes, specialFields, customReport,
                                                          referencedFormulaText);
                  if (!specialFields.ContainsKey(hiddenTextBox.Name))
                  {
                     specialFields.Add(hiddenTextBox.Name, hiddenFormulaText);
                  }
               }
               else
               {
                  hiddenFormulaText = referencedFormulaText;
                  hiddenTextBox.DataField = customReport.Engine_AddFieldFormula(hiddenFormulaText, referencedTextBox);
               }
               hiddenTextBox.CopySummaryProperties(referencedTextBox);
               hiddenTextBox.Text = hiddenFormulaText;
               AddHiddenTextBox(specialFields_HiddenTextBoxes, hiddenTextBox);
               actualFormulaText = actualFormulaText.Replace(referenceText, sectionName + "." + hiddenTextBox.Name);
            }
            // Each handled reference is removed from the scan copy, so the loop moves on even when
            // actualFormulaText is not changed.
            remainingText = remainingText.Replace("{" + referenceText + "}", string.Empty);
            referenceIndex = StringOrdinal.IndexOf(remainingText, "{");
         }
      }

      /// <summary>
      /// Replaces [Page Count] or [Page Number] with a reference to one hidden PageCount summary
      /// TextBox per section. It is not running for the count and running for the number. Example
      /// in PageFooter: "Page [Page Number]" becomes "Page {PageFooter.PageFooter_Page_Number_}".
      /// </summary>
      private static void AddHiddenTextBoxesForPageFormulas(ref string actualFormulaText, string sectionName,
                                                            List<TextBox> specialFields_HiddenTextBoxes,
                                                            bool isPageCount)
      {
         string pageFormula = isPageCount ? "[Page Count]" : "[Page Number]";
         string nameSuffix = isPageCount ? "_Page_Count_" : "_Page_Number_";
         if (StringOrdinal.Contains(actualFormulaText, pageFormula))
         {
            TextBox hiddenTextBox = ReportUtility.CreateTextBox();
            hiddenTextBox.Name = sectionName + nameSuffix;
            hiddenTextBox.SummaryRunning = isPageCount ? SummaryRunning.None : SummaryRunning.All;
            hiddenTextBox.SummaryType = SummaryType.PageCount;
            AddHiddenTextBox(specialFields_HiddenTextBoxes, hiddenTextBox);
            actualFormulaText = actualFormulaText.Replace(pageFormula,
                                                          "{" + sectionName + "." + hiddenTextBox.Name + "}");
         }
      }

      /// <summary>
      /// Replaces each [Count(f)] or [Distinct Count(f)] with a reference to a hidden subtotal
      /// TextBox bound to f's column, counting all values or only distinct ones. Example:
      /// "[Count(Invoice amount(Invoice))]" counts "[Invoice amount(Invoice)]".
      /// </summary>
      private static void AddHiddenTextBoxesForCountFormulas(ref string actualFormulaText, string sectionName,
                                                             List<TextBox> specialFields_HiddenTextBoxes,
                                                             bool isDistinctCount, CustomReport customReport)
      {
         string countPrefix = isDistinctCount ? "[Distinct Count(" : "[Count(";
         string nameSuffix = isDistinctCount ? "_Distinct_Count_" : "_Count_";
         int prefixLength = countPrefix.Length;
         int countIndex = StringOrdinal.IndexOf(actualFormulaText, countPrefix);
         while (countIndex >= 0)
         {
            // The counted text ends at the first ")]" after the prefix. With nested calls such as
            // "(Invoice))]", that is the final pair.
            int length = StringOrdinal.IndexOf(actualFormulaText, ")]", countIndex + 1) - countIndex - prefixLength;
            string countedFormula = actualFormulaText.Substring(countIndex + prefixLength, length);
            TextBox hiddenTextBox = ReportUtility.CreateTextBox();
            hiddenTextBox.Text = "[" + countedFormula + "]";
            hiddenTextBox.DataField = customReport.Engine_AddFieldFormula(hiddenTextBox.Text);
            hiddenTextBox.DistinctField = isDistinctCount ? hiddenTextBox.DataField : null;
            hiddenTextBox.Name = sectionName + "_" + hiddenTextBox.DataField + nameSuffix;
            hiddenTextBox.SummaryFunc = isDistinctCount ? SummaryFunc.DCount : SummaryFunc.Count;
            hiddenTextBox.SummaryType = SummaryType.SubTotal;
            AddHiddenTextBox(specialFields_HiddenTextBoxes, hiddenTextBox);
            actualFormulaText = actualFormulaText.Replace(countPrefix + countedFormula + ")]",
                                                          "{" + sectionName + "." + hiddenTextBox.Name + "}");
            countIndex = StringOrdinal.IndexOf(actualFormulaText, countPrefix);
         }
      }

      /// <summary>
      /// Strings longer than 65535 characters are cut into lines of at most that length, each
      /// ending after its last space when there is one. Example: 70000 characters with a space at
      /// index 65000 give a 65001-character line, a line break, then the remaining 4999 characters.
      /// </summary>
      private static object FetchData_AddLineBreaksToStringToAvoidExternalExceptionFromGDI(object fieldValue)
      {
         string text = fieldValue as string;
         if (text == null || text.Length <= 65535)
         {
            return fieldValue;
         }
         StringBuilder builder = new StringBuilder(text.Length);
         do
         {
            string line = text.Substring(0, 65535);
            int lastSpace = StringOrdinal.LastIndexOf(line, " ");
            line = lastSpace == -1 ? line : line.Substring(0, lastSpace + 1);
            builder.Append(line);
            builder.AppendLine();
            text = text.Substring(line.Length);
         } while (text.Length > 65535);
         return builder.Append(text).ToString();
      }

      /// <summary>
      /// At the first row of a detail group, sums the exclusion columns over the whole group by
      /// driving FetchData. Returns true with _rowCount past the group when all sums are zero.
      /// Otherwise it restores the saved window and _rowCount, so the group prints from its first
      /// row.
      /// </summary>
      private bool FetchData_SkipRowsToExcludeDetailGroupZeroSums()
      {
         if (HasData && _excludeDetailGroupZeroSumsFieldName.Length > 0)
         {
            if (_prevFetchedRow == null || !CurrentAndPreviousFetchedRowsHaveSameGroupKeys())
            {
               DataRow prevFetchedRow = _prevFetchedRow;
               DataRow currFetchedRow = _currFetchedRow;
               DataRow nextFetchedRow = _nextFetchedRow;
               DataRow currEvaluateRow = _currEvaluateRow;
               DataRow nextEvaluateRow = _nextEvaluateRow;
               int rowCount = _rowCount;
               bool hasSecondLine = _excludeDetailGroupZeroSumsFieldName_2.Length > 0;
               decimal sum = 0.0m;
               decimal sum2 = 0.0m;
               try
               {
                  _excludeDetailGroupZeroSumsInProgress = true;
                  // Each nested FetchData(null, null) only moves the window, because the
                  // in-progress flag makes it return early. _rowCount is therefore advanced here.
                  // The loop ends at the end of the rows or at the first row with a different
                  // group key.
                  do
                  {
                     sum += InvariantCulture.ToDecimal(
                        Engine_EvaluateFormulaForCurrentDataRow(_excludeDetailGroupZeroSumsFieldName));
                     if (hasSecondLine)
                     {
                        sum2 += InvariantCulture.ToDecimal(
                           Engine_EvaluateFormulaForCurrentDataRow(_excludeDetailGroupZeroSumsFieldName_2));
                     }
                     _rowCount++;
                     CustomReport_FetchData(null, null);
                  } while (_currFetchedRow != null && CurrentAndPreviousFetchedRowsHaveSameGroupKeys());
                  // Example with rows 0-2 zero and row 3 starting the next group: the loop ends
                  // with _rowCount 3 and the current row 3. Stepping back to 2 and fetching again
                  // leaves row 2 in the current slot, so the caller's next fetch makes row 2 the
                  // previous row and row 3 the current one. Row 3 then tests as a new group start.
                  if (sum == 0.0m && sum2 == 0.0m)
                  {
                     _rowCount--;
                     CustomReport_FetchData(null, null);
                     _rowCount++;
                     return true;
                  }
               }
               finally
               {
                  _excludeDetailGroupZeroSumsInProgress = false;
               }
               _prevFetchedRow = prevFetchedRow;
               _currFetchedRow = currFetchedRow;
               _nextFetchedRow = nextFetchedRow;
               _currEvaluateRow = currEvaluateRow;
               _nextEvaluateRow = nextEvaluateRow;
               _rowCount = rowCount;
            }
         }
         return false;
      }

      private void SetEvaluateRowsToPreviousFetchedRows()
      {
         _currEvaluateRow = _prevFetchedRow;
         _nextEvaluateRow = _currFetchedRow;
      }

      private void SetEvaluateRowsToCurrentFetchedRows()
      {
         _currEvaluateRow = _currFetchedRow;
         _nextEvaluateRow = _nextFetchedRow;
      }

      /// <summary>
      /// True only on a real row with no row after it. Past the end, the current row is null and
      /// this is false.
      /// </summary>
      private bool CurrentEvaluateRowIsLastRow()
      {
         return _currEvaluateRow != null && _nextEvaluateRow == null;
      }

      /// <summary>
      /// On the last row this is false, so suppressions and breaks treat every level as ending
      /// there. A level without a key column never ends by key.
      /// </summary>
      private bool CurrentAndNextEvaluateRowsHaveSameGroupKey(int groupInfoIndex)
      {
         string groupKeyFieldName = _groupInfo[groupInfoIndex]._groupKeyFieldName;
         return !CurrentEvaluateRowIsLastRow() &&
                (groupKeyFieldName.Length == 0 ||
                 _currEvaluateRow[groupKeyFieldName].Equals(_nextEvaluateRow[groupKeyFieldName]));
      }

      /// <summary>
      /// Compares fetched rows at the detail level and every outer level. A differing key at any
      /// level means the current row starts a new detail group.
      /// </summary>
      private bool CurrentAndPreviousFetchedRowsHaveSameGroupKeys()
      {
         for (int index = _excludeDetailGroupZeroSumsDetailIndex; index >= 0; index--)
         {
            string groupKeyFieldName = _groupInfo[index]._groupKeyFieldName;
            if (groupKeyFieldName.Length > 0 &&
                !_currFetchedRow[groupKeyFieldName].Equals(_prevFetchedRow[groupKeyFieldName]))
            {
               return false;
            }
         }
         return true;
      }

      private bool ShowControl(ReportControl reportControl)
      {
         return _userOptions.IsRequiredOptionBlankOrSelected(reportControl.RequiredOption);
      }

      /// <summary>
      /// Sorts one section's controls into the per-section dictionaries used while formatting, and
      /// loads subreports, images, TextBoxes and charts. Sections hidden by an include-detail
      /// option register nothing.
      /// </summary>
      private void SetUpControls(ReportSection reportSection, Section section)
      {
         List<ParentChildControlRelationship> relationships = new List<ParentChildControlRelationship>();
         List<ReportControl> printWhenControls = new List<ReportControl>();
         List<ReportControl> hyperLinkControls = new List<ReportControl>();
         List<ReportControl> subReportControls = new List<ReportControl>();
         List<ReportControl> duplicateControls = new List<ReportControl>();
         List<Tuple<TextBox, RichTextBox>> composedControls = new List<Tuple<TextBox, RichTextBox>>();
         List<ChartInfo> chartControls = new List<ChartInfo>();
         if (IncludeDetailOption.HideAssociatedSectionsIfNotSelected(this, reportSection))
         {
            return;
         }
         if (reportSection.PrintWhen.Length > 0)
         {
            printWhenControls.Add(null);
         }
         bool isComposableSection = IsComposableSection(section);
         bool hasChart = false;
         foreach (ReportControl reportControl in reportSection.Controls)
         {
            switch (reportControl.ControlType)
            {
               case ReportControlType.SubReport:
                  LoadSubReport(section, reportControl, subReportControls);
                  break;
               case ReportControlType.Image:
                  LoadImage(section, reportControl);
                  break;
               case ReportControlType.TextBox:
                  LoadTextBox(section, reportControl, isComposableSection, composedControls, hyperLinkControls,
                              relationships);
                  break;
               case ReportControlType.Chart:
                  ChartControlUtility.LoadChart(this, section, reportControl, chartControls);
                  hasChart = true;
                  break;
               case ReportControlType.Line:
                  break;
               case ReportControlType.Shape:
                  break;
            }
            // SuppressIfLastInGroup only means something in detail and group sections, so it is
            // cleared elsewhere.
            if (reportControl.SuppressIfLastInGroup > 0 && !section.IsDetailOrGroupSection())
            {
               reportControl.SuppressIfLastInGroup = 0;
            }
            if (reportControl.SuppressIfLastInGroup > 0 || reportControl.PrintWhen.Length > 0 && ShowControl(reportControl))
            {
               printWhenControls.Add(reportControl);
            }
            if (reportControl.HideDuplicates && reportControl.ControlType == ReportControlType.TextBox)
            {
               duplicateControls.Add(reportControl);
            }
         }
         UpdateListDictionary(relationships, _decimalSections, reportSection);
         UpdateListDictionary(printWhenControls, _printWhenSections, reportSection);
         UpdateListDictionary(hyperLinkControls, _hyperLinkSections, reportSection);
         UpdateListDictionary(subReportControls, _subReportSections, reportSection);
         UpdateListDictionary(duplicateControls, _duplicateSections, reportSection);
         UpdateListDictionary(composedControls, _composedSections, reportSection);
         // A section with a registered chart is not kept together. A section whose charts were not
         // registered (no series formula or not shown) can shrink instead.
         if (UpdateListDictionary(chartControls, _chartSections, reportSection))
         {
            section.SetKeepTogether(false);
            return;
         }
         if (hasChart)
         {
            section.CanShrink = true;
         }
      }

      /// <summary>
      /// Adds only non-empty lists, so a section with nothing of a kind stays absent.
      /// Dictionary.Add requires each section name once per dictionary.
      /// </summary>
      private static bool UpdateListDictionary<T>(List<T> list, Dictionary<string, List<T>> dictionary,
                                                  ReportSection reportSection)
      {
         if (list.Count > 0)
         {
            dictionary.Add(reportSection.Name, list);
            return true;
         }
         return false;
      }

      private static void FinishAlignDecimalsConfiguration(
         Dictionary<string, List<ParentChildControlRelationship>> decimalSections, float maxOutputFormatSuffixWidth)
      {
         foreach (List<ParentChildControlRelationship> relationships in decimalSections.Values)
         {
            foreach (ParentChildControlRelationship relationship in relationships)
            {
               FinishAlignDecimalsConfiguration(relationship.Parent, relationship.Child, maxOutputFormatSuffixWidth);
            }
         }
      }

      /// <summary>
      /// Narrows the value control by the shared suffix width and places the suffix right after it,
      /// overlapping by 0.01375. Example: parent left 5, width 1.5, suffix width 0.1 gives parent
      /// width 1.4 and child left 6.38625 with width 0.1.
      /// </summary>
      private static void FinishAlignDecimalsConfiguration(ARControl parent, ARControl child,
                                                           float maxOutputFormatSuffixWidth)
      {
         parent.Width -= maxOutputFormatSuffixWidth;
         child.Width = maxOutputFormatSuffixWidth;
         child.Left = parent.Left + parent.Width - 0.01375f;
      }

      /// <summary>
      /// Runs after every section is set up. The main report finishes decimal alignment for itself
      /// and its subreports with one width, and drops group levels the user did not select. Both
      /// kinds of report then set up page-header and cover-sheet behavior.
      /// </summary>
      private void ConfigureSections(bool printCoverSheet)
      {
         if (IsMainReport)
         {
            foreach (CustomReport subReport in _subReports.Values)
            {
               FinishAlignDecimalsConfiguration(subReport._decimalSections, _maxOutputFormatSuffixWidth);
            }
            FinishAlignDecimalsConfiguration(_decimalSections, _maxOutputFormatSuffixWidth);
            // Composed invoice sections are printed by the composed subreport, so their alignment
            // is applied to its RichTextBox counterparts. They are then removed here so
            // AlignDecimals skips them in this report.
            if (_customReportInvoiceComposed != null)
            {
               foreach (Section section in _customReportInvoiceComposed.Sections)
               {
                  List<ParentChildControlRelationship> relationships;
                  if (_decimalSections.TryGetValue(section.Name, out relationships))
                  {
                     foreach (ParentChildControlRelationship relationship in relationships)
                     {
                        RichTextBox parent = CustomReportInvoiceComposed.GetRichTextBox(section, relationship.Parent);
                        RichTextBox child = CustomReportInvoiceComposed.GetRichTextBox(section, relationship.Child);
                        FinishAlignDecimalsConfiguration(parent, child, _maxOutputFormatSuffixWidth);
                     }
                     _decimalSections.Remove(section.Name);
                  }
               }
            }
            // Options' ReportGroups and _groupInfo are paired by position, so the layout must have
            // at least as many group levels as there are option groups.
            for (int index = 0; index < _userOptions.ReportGroups.Count; index++)
            {
               GroupInfo groupInfo = _groupInfo[index];
               ReportGroup reportGroup = _userOptions.ReportGroups[index];
               if (reportGroup.GroupBy.Length > 0)
               {
                  if (reportGroup.PageBreaks)
                  {
                     groupInfo._pageBreaks = true;
                  }
               }
               else if (!groupInfo._isForDetailSection)
               {
                  groupInfo._isNotSelected = true;
                  foreach (GroupCouple groupCouple in groupInfo._groupCouple)
                  {
                     groupCouple._groupHeader.Format -= GroupHeader_Format;
                     groupCouple._groupFooter.Format -= GroupFooter_Format;
                     Sections.Remove(groupCouple._groupHeader);
                     Sections.Remove(groupCouple._groupFooter);
                  }
               }
            }
         }
         if (_reportHeader != null)
         {
            if (IsPageHeaderVisible())
            {
               ReportSection pageHeaderSection = _customLayout.Sections["PageHeader"];
               if (pageHeaderSection != null &&
                   pageHeaderSection.PageHeaderPrintOnPages == PageHeaderPrintOnPages.NotWithReportHeader)
               {
                  PageStart += CustomReport_PageStart_ShowPageHeader;
                  _reportHeader.AfterPrint += ReportHeader_AfterPrint_ShowPageHeader;
               }
            }
            if (IsMainReport)
            {
               bool showPageFooter = !_outputToExcel && IsPageFooterVisible();
               // A cover sheet puts the report header on its own page. A visible footer gets its
               // height reserved in the bottom margin there, and it is drawn by hand at that
               // page's end.
               if (printCoverSheet)
               {
                  _reportHeader.NewPage = NewPage.After;
                  if (showPageFooter)
                  {
                     PageSettings.Margins.Bottom += _pageFooter.Height;
                     PageEnd += CustomReport_PageEnd_DrawPageFooter;
                     _reportHeader.Format += ReportHeader_Format_ResetPageFooter;
                  }
               }
               else if (showPageFooter && _customReportInvoiceComposed != null)
               {
                  _reportHeader.Format += ReportHeader_Format_ResetPageFooter;
               }
            }
         }
      }

      /// <summary>
      /// A header with SubSectionGroupLevel 0 starts a new level. A header with level n joins level
      /// n as another couple, and level n must already exist. Example: H1 (level 0) gets (0, 0); a
      /// following header with SubSectionGroupLevel 1 gets (0, 1).
      /// </summary>
      private KeyValuePair<int, int> AddGroupHeaderToGroupInfo(GroupHeader groupHeader, ReportSection reportSection,
                                                               ref int groupInfoIndex)
      {
         int index;
         if (reportSection.SubSectionGroupLevel == 0)
         {
            index = groupInfoIndex++;
            _groupInfo.Add(new GroupInfo(reportSection));
         }
         else
         {
            index = reportSection.SubSectionGroupLevel - 1;
            if (index >= _groupInfo.Count)
            {
               throw new InvalidOperationException(
                  InvariantCulture.Format(DoNotTranslate.ErrorFormat_SubSectionMissingParentGroupHeader,
                                          groupHeader.Name, reportSection.SubSectionGroupLevel));
            }
         }
         GroupInfo groupInfo = _groupInfo[index];
         groupInfo._groupCouple.Add(new GroupCouple(groupHeader));
         KeyValuePair<int, int> groupIndexPair = new KeyValuePair<int, int>(index, groupInfo._groupCouple.Count - 1);
         _groupIndexPair.Add(groupHeader.Name, groupIndexPair);
         return groupIndexPair;
      }

      /// <summary>
      /// The footer takes its header's pair from the LayoutLoaded stack and keeps its layout
      /// NewPage value, which GroupFooter_Format puts back on each group.
      /// </summary>
      private void AddGroupFooterToGroupInfo(GroupFooter groupFooter, ReportSection reportSection,
                                             KeyValuePair<int, int> groupIndexPair)
      {
         _groupIndexPair.Add(groupFooter.Name, groupIndexPair);
         GroupCouple groupCouple = _groupInfo[groupIndexPair.Key]._groupCouple[groupIndexPair.Value];
         groupCouple._groupFooter = groupFooter;
         groupCouple._groupFooterOriginalNewPage = groupFooter.NewPage;
      }

      /// <summary>
      /// Sets the TextBox mask from its output format type. A custom-field number without a type
      /// defaults to its decimal places. For valid align-decimals controls, the suffix is split off
      /// the mask into a new TextBox laid over the value. Its width is fixed later in
      /// ConfigureSections.
      /// </summary>
      private void UpdateOutputFormatAndPrepareAlignDecimals(Section section, ReportControl reportControl,
                                                             TextBox textBox,
                                                             List<ParentChildControlRelationship> relationships)
      {
         if (reportControl.OutputFormatType == null)
         {
            string formulaText = (string) textBox.Tag;
            if (StringOrdinal.StartsWith(formulaText, "[Custom Field Number("))
            {
               int? decimalPlaces = CustomFieldValueVariable.GetDecimalPlacesForCustomFieldNumber(formulaText,
                                                                                                  FormulaEngine);
               if (decimalPlaces.HasValue)
               {
                  reportControl.OutputFormatType = OutputFormatManager.GetDefaultNumericFormatType(decimalPlaces.Value);
               }
            }
         }
         textBox.OutputFormat = OutputFormatManager.GetARMask(_outputFormatTypeToARMask, reportControl.OutputFormatType,
                                                              textBox.OutputFormat);
         if (_reportDiagnostics != null)
         {
            _reportDiagnostics.ValidateTextBox(textBox, reportControl);
         }
         // Alignment needs a mask, the AlignDecimals setting and the control's own validation.
         // Otherwise the mask stays as mapped.
         if (textBox.OutputFormat == null || !reportControl.AlignDecimals || !reportControl.ValidateAlignDecimals(textBox))
         {
            return;
         }
         string outputFormatSuffix = OutputFormatManager.GetAlignDecimalsSuffix(textBox.OutputFormat);
         string suffixWithoutParenthesis = outputFormatSuffix.Replace(")", string.Empty);
         // Example: with suffix ")" nothing is removed in this step and only the ")" is stripped
         // from the mask. The suffix TextBox starts with ")", and AlignDecimals later shows "" or
         // ")".
         if (suffixWithoutParenthesis.Length > 0)
         {
            textBox.OutputFormat = textBox.OutputFormat.Replace(suffixWithoutParenthesis, string.Empty);
         }
         textBox.OutputFormat = textBox.OutputFormat.Replace(")", string.Empty);
         TextBox suffixTextBox = ReportUtility.CreateTextBox();
         suffixTextBox.Alignment = TextAlignment.Left;
         suffixTextBox.Text = outputFormatSuffix;
         suffixTextBox.Tag = outputFormatSuffix;
         // The measured width goes to the main report. UpdateMaxOutputFormatSuffixWidth throws
         // anywhere else, so this must run on the main report or on one of its direct subreports.
         suffixTextBox.Name = textBox.Name + AlignDecimalsControlNameSuffix;
         suffixTextBox.BackColor = textBox.BackColor;
         suffixTextBox.CanGrow = textBox.CanGrow;
         suffixTextBox.CanShrink = textBox.CanShrink;
         suffixTextBox.Font = textBox.Font;
         suffixTextBox.ForeColor = textBox.ForeColor;
         suffixTextBox.Height = textBox.Height;
         suffixTextBox.Top = textBox.Top;
         section.Controls.Add(suffixTextBox);
         suffixTextBox.BringToFront();
         relationships.Add(new ParentChildControlRelationship(textBox, suffixTextBox));
         (IsMainReport ? this : _parentReport).UpdateMaxOutputFormatSuffixWidth(outputFormatSuffix, textBox.Font);
      }

      /// <summary>
      /// Keeps the widest suffix seen, in inches. Without a Graphics (during tests or with no open
      /// form) it estimates 0.0625 per character plus 0.0625, with a lone ")" counting as 0.0625.
      /// Example: "%)" gives 0.1875. With a Graphics it measures the suffix written twice, halves
      /// that, adds 6% when the suffix has the currency symbol, and divides by DpiX.
      /// </summary>
      private void UpdateMaxOutputFormatSuffixWidth(string outputFormatSuffix, System.Drawing.Font font)
      {
         if (!IsMainReport)
         {
            throw new InvalidOperationException();
         }
         float suffixWidth = 0f;
         if (outputFormatSuffix.Length > 0)
         {
            if (_graphics == null && !ReportGeneratorTester.IsTesting)
            {
               System.Windows.Forms.Form form = ReportOptionsSingleFilterControl.FirstApplicationOpenForm;
               if (form != null)
               {
                  _graphics = form.CreateGraphics();
               }
            }
            if (_graphics == null)
            {
               suffixWidth = 0.0625f * (1 + (outputFormatSuffix == ")" ? 0 : outputFormatSuffix.Length));
            }
            else
            {
               float pixelWidth = _graphics.MeasureString(outputFormatSuffix + outputFormatSuffix, font).Width / 2f;
               if (StringOrdinal.Contains(outputFormatSuffix, _currencySymbol))
               {
                  pixelWidth *= 1.06f;
               }
               suffixWidth = pixelWidth / _graphics.DpiX;
            }
         }
         _maxOutputFormatSuffixWidth = Math.Max(_maxOutputFormatSuffixWidth, suffixWidth);
      }

      /// <summary>
      /// TextBoxes in composable invoice sections get a hidden RichTextBox copy with the same
      /// geometry and borders, for RTF text. Drill-downs are registered when security is set up and
      /// the control creates its drill-down class. The output format and alignment are then
      /// prepared.
      /// </summary>
      private void LoadTextBox(Section section, ReportControl reportControl, bool isComposableSection,
                               List<Tuple<TextBox, RichTextBox>> composedControls,
                               List<ReportControl> hyperLinkControls,
                               List<ParentChildControlRelationship> relationships)
      {
         TextBox textBox = (TextBox) section.Controls[reportControl.Name];
         if (isComposableSection && reportControl.Control.Visible)
         {
            RichTextBox richTextBox = new RichTextBox();
            richTextBox.BackColor = textBox.BackColor;
            richTextBox.CanGrow = textBox.CanGrow;
            richTextBox.CanShrink = textBox.CanShrink;
            richTextBox.Location = textBox.Location;
            richTextBox.Name = textBox.Name + "_RTFControl";
            richTextBox.Size = textBox.Size;
            richTextBox.Visible = false;
            richTextBox.Border.BottomColor = textBox.Border.BottomColor;
            richTextBox.Border.BottomStyle = textBox.Border.BottomStyle;
            richTextBox.Border.LeftColor = textBox.Border.LeftColor;
            richTextBox.Border.LeftStyle = textBox.Border.LeftStyle;
            richTextBox.Border.RightColor = textBox.Border.RightColor;
            richTextBox.Border.RightStyle = textBox.Border.RightStyle;
            richTextBox.Border.TopColor = textBox.Border.TopColor;
            richTextBox.Border.TopStyle = textBox.Border.TopStyle;
            richTextBox.Border.Shadow = textBox.Border.Shadow;
            section.Controls.Add(richTextBox);
            composedControls.Add(new Tuple<TextBox, RichTextBox>(textBox, richTextBox));
         }
         if (DrillDownSecurity != null && reportControl.CreateDrillDownClass(this))
         {
            hyperLinkControls.Add(reportControl);
         }
         UpdateOutputFormatAndPrepareAlignDecimals(section, reportControl, textBox, relationships);
      }

      /// <summary>
      /// reportControl.ImagePath is put back after loading the picture, even if loading throws.
      /// </summary>
      private void LoadImage(Section section, ReportControl reportControl)
      {
         string imagePath = reportControl.ImagePath;
         try
         {
            Picture picture = (Picture) section.Controls[reportControl.Name];
            _customLayout.LoadPictureImage(picture, reportControl);
         }
         finally
         {
            reportControl.ImagePath = imagePath;
         }
      }

      /// <summary>
      /// The composed invoice placeholder is bound to the composed report. Any other subreport is
      /// built from its definition, or hidden when its definition is missing or it is not shown
      /// (unless diagnostics need it). Its formulas are registered here, because only the main
      /// report's ReportStart loads formulas before the shared cache is filled.
      /// </summary>
      private void LoadSubReport(Section section, ReportControl reportControl, List<ReportControl> subreportControls)
      {
         if (reportControl.Name == InvoiceComposedSubReportName)
         {
            if (reportControl.Control != null)
            {
               SubReport subReportControl = (SubReport) section.Controls[reportControl.Name];
               subReportControl.Report = _customReportInvoiceComposed;
            }
            return;
         }
         bool loadForDiagnostics = _reportDiagnostics != null &&
                                   !SummaryGroupOptimizer.SummarizeDetailGroupForDetailByFirm(this);
         DataRow subReportDefinition = null;
         if (ShowControl(reportControl) || loadForDiagnostics)
         {
            subReportDefinition = GetReportDefinition(reportControl.SubReportGuid);
         }
         if (subReportDefinition == null)
         {
            reportControl.PrintWhen = string.Empty;
            section.Controls[reportControl.Name].Visible = false;
            return;
         }
         CustomReportLayout subReportLayout = CustomReportLayout.GetUpdatedLayoutAndSaveInRow(subReportDefinition,
                                                                                              _dataService);
         CustomReport subReport = new CustomReport(subReportLayout, this, reportControl.Name);
         LoadReportFormulas(subReport);
         LoadDetailByFormulas(subReport);
         // The child link column filters the subreport's rows, and the parent link is evaluated on
         // the parent's rows in ResetSubReports, so both are registered.
         subReport._subReportLinkField = subReport.Engine_AddFieldFormula(reportControl.ChildReportLink);
         Engine_AddFieldFormula(reportControl.ParentReportLink);
         _subReports.Add(reportControl.Name, subReport);
         subreportControls.Add(reportControl);
      }

      /// <summary>
      /// Returns null unless exactly one definition has the guid.
      /// </summary>
      private DataRow GetReportDefinition(object reportGuid)
      {
         DataRow[] rows = _reportDefinitions.Select(PracticeFormula.FormatSelectEquals("report_definition_guid",
                                                                                       reportGuid));
         if (rows.Length != 1)
         {
            return null;
         }
         return rows[0];
      }

      private bool IsPageHeaderVisible()
      {
         return _pageHeader != null && _pageHeader.Visible;
      }

      private bool IsPageFooterVisible()
      {
         return _pageFooter != null && _pageFooter.Visible;
      }

      private bool IsBillingWorksheet()
      {
         return LicenseReportDefinitionGuid.Equals(ReportDefinition.BillingWorksheetGuid);
      }

      private bool IsComposableSection(Section section)
      {
         return _customLayout.IsMainInvoiceLayout() && section.IsComposableInvoiceSection();
      }

      /// <summary>
      /// Moves invoice group levels 2 and beyond, the detail and their footers into a composed
      /// subreport below the invoice header. Example with 3 groups: GH2, GH3, Detail, GF3, GF2;
      /// groups 2 and 3 are removed from the options. With no InvoiceHeader section nothing is
      /// changed except gathering.
      /// </summary>
      private void ConvertToComposedInvoice(string invoiceComposedData)
      {
         List<ReportSection> composedSections = new List<ReportSection>();
         List<ReportGroup> removedGroups = new List<ReportGroup>();
         for (int groupLevel = 2; groupLevel <= _userOptions.ReportGroups.Count; groupLevel++)
         {
            ReportSection groupHeaderSection = _customLayout.GetInvoiceGroupHeaderSection(groupLevel);
            if (groupHeaderSection != null)
            {
               composedSections.Add(groupHeaderSection);
               removedGroups.Add(_userOptions.ReportGroups[groupLevel - 1]);
            }
         }
         ReportSection detail = _customLayout.Sections["Detail"];
         if (detail == null)
         {
            throw new InvalidOperationException("detail == null");
         }
         composedSections.Add(detail);
         for (int groupLevel = _userOptions.ReportGroups.Count; groupLevel > 1; groupLevel--)
         {
            ReportSection groupFooterSection = _customLayout.GetInvoiceGroupFooterSection(groupLevel);
            if (groupFooterSection != null)
            {
               composedSections.Add(groupFooterSection);
            }
         }
         ReportSection invoiceHeader = _customLayout.Sections["InvoiceHeader"];
         if (invoiceHeader == null)
         {
            return;
         }
         invoiceHeader.Section.Visible = true;
         invoiceHeader.Section.CanGrow = true;
         foreach (ReportSection composedSection in composedSections)
         {
            // The detail stays in the layout but is emptied and hidden below, while other composed
            // sections are removed.
            if (composedSection.Section.Type != SectionType.Detail)
            {
               _customLayout.RemoveSection(composedSection);
            }
         }
         foreach (ReportGroup removedGroup in removedGroups)
         {
            _userOptions.ReportGroups.Remove(removedGroup);
         }
         // The placeholder subreport sits right under the header's existing content and spans the
         // print width. LoadSubReport later binds it by name.
         SubReport subReport = new SubReport();
         subReport.Location = new PointF(0f, invoiceHeader.Section.Height);
         subReport.Name = InvoiceComposedSubReportName;
         subReport.Width = _customLayout.Report.PrintWidth;
         ReportControl subReportControl = new ReportControl();
         subReportControl.Control = subReport;
         invoiceHeader.Controls.Add(subReportControl);
         invoiceHeader.Section.Controls.Add(subReport);
         foreach (ReportSection composedSection in composedSections)
         {
            List<ParentChildControlRelationship> relationships = new List<ParentChildControlRelationship>();
            foreach (ReportControl reportControl in composedSection.Controls)
            {
               if (reportControl.ControlType == ReportControlType.TextBox)
               {
                  TextBox textBox = (TextBox) reportControl.Control;
                  UpdateOutputFormatAndPrepareAlignDecimals(composedSection.Section, reportControl, textBox,
                                                            relationships);
               }
            }
            UpdateListDictionary(relationships, _decimalSections, composedSection);
         }
         _customReportInvoiceComposed = new CustomReportInvoiceComposed(composedSections, invoiceComposedData,
                                                                        _customLayout);
         CustomReportLayoutUpdater.RemoveAllControls(detail);
         detail.BookmarkField = string.Empty;
         detail.Formula = string.Empty;
         detail.PrintWhen = string.Empty;
         detail.Section.Visible = false;
         // A layout that fails to reload is reported as an InvalidOperationException wrapping the
         // ReportException.
         try
         {
            _customLayout.RefreshReportLayout();
         }
         catch (ReportException reportException)
         {
            throw new InvalidOperationException(DoNotTranslate.Error_ComposedInvoiceBodyFailedToLoad, reportException);
         }
      }

      /// <summary>
      /// Collects diagnostics from this report and every subreport. The main report also adds query
      /// feedback. The main report throws with everything collected, unless all of it is a
      /// testing-only dump. Returns the text and that testing-only flag for the parent.
      /// </summary>
      [NotNull]
      private Tuple<string, bool> ProcessDiagnostics()
      {
         if (_reportDiagnostics == null)
         {
            return Tuple.Create(string.Empty, false);
         }
         string queryFeedback = string.Empty;
         if (IsMainReport)
         {
            ReportDataContext.SetReportEngineInfo(FormulaEngine.Context, _reportEngineInfo);
            queryFeedback = ProcessQueryFeedback(PracticeFormula.GetReportQueryFeedbackList(_reportDefinitions.DataSet),
                                                 new HashSet<string>());
         }
         string diagnostics = queryFeedback + _reportDiagnostics.GetDiagnostics();
         // Query feedback always makes the result fatal. Otherwise every report's diagnostics must
         // be testing-only.
         bool isTestingDumpOnly = queryFeedback.Length == 0 && _reportDiagnostics.IsTestingDumpOnly;
         foreach (KeyValuePair<string, CustomReport> subReport in _subReports)
         {
            Tuple<string, bool> subReportDiagnostics = subReport.Value.ProcessDiagnostics();
            diagnostics += subReportDiagnostics.Item1;
            isTestingDumpOnly &= subReportDiagnostics.Item2;
         }
         if (IsMainReport && diagnostics.Length > 0)
         {
            if (!isTestingDumpOnly)
            {
               throw new ReportDiagnosticsException(diagnostics.TrimEnd('\r', '\n'));
            }
         }
         return Tuple.Create(diagnostics, isTestingDumpOnly);
      }

      /// <summary>
      /// Lets each report in the tree claim the query feedback entries that point into its layout,
      /// marking them processed. At the main report, any unclaimed entries get their generic
      /// message prepended to the text.
      /// </summary>
      [NotNull]
      private string ProcessQueryFeedback(Dictionary<string, string> queryFeedbackList,
                                          HashSet<string> queryFeedbackProcessed)
      {
         if (queryFeedbackList == null)
         {
            return string.Empty;
         }
         ReportDiagnostics reportDiagnostics = new ReportDiagnostics(this);
         foreach (KeyValuePair<string, string> queryFeedback in queryFeedbackList)
         {
            if (reportDiagnostics.AddDiagnosticForQueryFeedback(queryFeedback.Key, queryFeedback.Value))
            {
               queryFeedbackProcessed.Add(queryFeedback.Key);
            }
         }
         string diagnostics = reportDiagnostics.GetDiagnostics();
         foreach (KeyValuePair<string, CustomReport> subReport in _subReports)
         {
            diagnostics += subReport.Value.ProcessQueryFeedback(queryFeedbackList, queryFeedbackProcessed);
         }
         if (IsMainReport)
         {
            diagnostics += diagnostics.Length == 0 ? string.Empty : Environment.NewLine;
            if (queryFeedbackList.Count != queryFeedbackProcessed.Count)
            {
               diagnostics = Environment.NewLine + diagnostics;
               foreach (KeyValuePair<string, string> queryFeedback in queryFeedbackList)
               {
                  if (!queryFeedbackProcessed.Contains(queryFeedback.Key))
                  {
                     diagnostics = ReportDiagnostics.PrependDiagnosticForQueryFeedback(queryFeedback.Key,
                                                                                       queryFeedback.Value,
                                                                                       diagnostics);
                  }
               }
            }
         }
         return diagnostics;
      }

      #endregion

      #region private (interesting ones)

      private static class ChartControlUtility
      {
         /// <summary>
         /// Validates the chart's section, then registers the chart only when it is shown and at
         /// least one series has a formula.
         /// </summary>
         internal static void LoadChart([NotNull] CustomReport customReport, [NotNull] Section section,
                                        [NotNull] ReportControl reportControl,
                                        [NotNull] List<ChartInfo> chartControls)
         {
            CustomChartControl.ValidateLayoutSection(customReport._customLayout, section);
            if (!customReport.ShowControl(reportControl))
            {
               return;
            }
            ChartControl chartControl = (ChartControl) section.Controls[reportControl.Name];

            if (chartControl.Series.Cast<Series>().Any(series => CustomChartControl.GetFormula(series).Length > 0))
            {
               chartControls.Add(new ChartInfo(chartControl));
            }
         }

         /// <summary>
         /// Registers each chart's group key, group id and amount columns with the engine. The
         /// engine's summary groupings must number the group levels plus one, except for composed
         /// invoices. Only levels below the chart's own group level become filter keys; deeper
         /// levels only add columns.
         /// </summary>
         internal static void LoadChartFormulas([NotNull] CustomReport customReport)
         {
            if (customReport.HasNoCharts)
            {
               return;
            }
            var summaryGroupingList = customReport.FormulaEngine.SummaryGroupingList;
            if (summaryGroupingList.Count != customReport._groupInfo.Count + 1 && customReport._customReportInvoiceComposed == null)
            {
               throw new InvalidOperationException(
                  InvariantCulture.Format(DoNotTranslate.ErrorFormat_InvalidGroupCount,
                                          summaryGroupingList.Count));
            }
            foreach (var chartInfo in customReport._chartSections.Values.SelectMany(controls => controls))
            {
               ChartControl chartControl = chartInfo.ChartControl;
               ChartControlOptions chartControlOptions = chartInfo.ChartControlOptions;
               chartControlOptions.ChartControlData = new ChartControlData(customReport._customLayout);
               int maxGroupLevel = AdjustFormulasPerMaxGroupLevel(customReport, chartInfo, summaryGroupingList);
               int reportSectionGroupLevel = chartControl.Section().GroupLevel();
               // int.MaxValue from AdjustFormulasPerMaxGroupLevel means a series aggregates at a
               // level with no selected group after it. The chart then groups by the detail-by
               // formula up to its own section level.
               bool useDetailByFormula = maxGroupLevel == int.MaxValue;
               maxGroupLevel = useDetailByFormula ? reportSectionGroupLevel : maxGroupLevel;
               SummaryGrouping summaryGrouping = null;
               for (int i = 0; i < maxGroupLevel; i++)
               {
                  bool includeKeys = i < reportSectionGroupLevel;
                  string groupKeyFieldName = customReport._groupInfo[i].SelectedGroupKeyFieldName;
                  if (chartControlOptions.ChartControlData.AddFieldName(groupKeyFieldName, includeKeys))
                  {
                     summaryGrouping = summaryGroupingList[i + 1];
                  }
               }
               string groupIdFormula = useDetailByFormula
                                          ? AddDetailByFieldNameAndGetGroupIdFormula(customReport,
                                                                                     chartControlOptions)
                                          : summaryGrouping == null
                                             ? null
                                             : chartControlOptions.UseDescriptions
                                                ? summaryGrouping.DescriptionFormula
                                                : summaryGrouping.IdFormula;
               // A group id column that cannot be added to the chart data throws.
               if (groupIdFormula != null)
               {
                  string groupIdFieldName = customReport.Engine_AddFieldFormula(groupIdFormula);
                  if (!chartControlOptions.ChartControlData.AddFieldName(groupIdFieldName))
                  {
                     throw new InvalidOperationException(
                        StringFormatter.Format(DoNotTranslate.ErrorFormat_InvalidGroupField, groupIdFormula));
                  }
                  chartControlOptions.ChartControlData.GroupIdFieldName = groupIdFieldName;
               }
               foreach (Series series in chartControl.Series)
               {
                  string amountFormula = CustomChartControl.GetFormula(series);
                  if (amountFormula.Length > 0)
                  {
                     string amountFieldName = customReport.Engine_AddFieldFormula(amountFormula);
                     CustomChartControl.SetAmountFieldName(series, amountFieldName);
                     chartControlOptions.ChartControlData.AddFieldName(amountFieldName);
                  }
               }
            }
         }

         /// <summary>
         /// Hides every control of the report footer except charts and moves the charts up so the
         /// topmost sits 0.125 below the top. Example: chart tops 2.0 and 3.5 become 0.125 and
         /// 1.625. Returns false when the footer has no registered chart.
         /// </summary>
         internal static bool RunChartsInReportFooter([NotNull] CustomReport customReport)
         {
            Section reportFooter = customReport._reportFooter;
            List<ChartInfo> chartInfos;
            if (!customReport._chartSections.TryGetValue(reportFooter.Name, out chartInfos))
            {
               return false;
            }
            reportFooter.CanShrink = true;
            float topOffset = chartInfos.Min(chartInfo => chartInfo.ChartControl.Top) - 0.125f;
            foreach (ARControl control in reportFooter.Controls)
            {
               ChartControl chartControl = control as ChartControl;
               if (chartControl == null)
               {
                  control.Visible = false;
               }
               else
               {
                  chartControl.Top -= topOffset;
               }
            }
            RunCharts(customReport, reportFooter);
            return true;
         }

         /// <summary>
         /// Fills each visible chart of the section from the cached result table. The table is
         /// filtered on the current row's group values and reduced to distinct rows over the
         /// chart's columns; blank group ids become the Unspecified text, and the table is pivoted
         /// when the chart asks for it.
         /// </summary>
         internal static void RunCharts([NotNull] CustomReport customReport, [NotNull] Section section)
         {
            if (!section.Visible)
            {
               return;
            }
            List<ChartInfo> chartInfos;
            if (!customReport._chartSections.TryGetValue(section.Name, out chartInfos))
            {
               return;
            }
            foreach (ChartInfo chartInfo in chartInfos)
            {
               ChartControl chartControl = chartInfo.ChartControl;
               if (chartControl.Visible)
               {
                  ChartControlOptions chartControlOptions = chartInfo.ChartControlOptions;
                  ChartControlData chartControlData = chartControlOptions.ChartControlData;
                  List<string> fieldNameList = chartControlData.FieldNameList;
                  StringBuilder filter = new StringBuilder();
                  // Conditions are joined with AND, and a DBNull group value becomes an IS NULL
                  // test.
                  foreach (string groupFilterFieldName in chartControlData.GroupFilterFieldNameList)
                  {
                     object groupValue = customReport.Engine_EvaluateFormulaForCurrentDataRow(groupFilterFieldName);
                     filter.Append(filter.Length == 0 ? string.Empty : " AND ");
                     filter.Append(groupValue == DBNull.Value
                                      ? StringFormatter.Format("{0} IS NULL", groupFilterFieldName)
                                      : PracticeFormula.FormatSelectEquals(groupFilterFieldName, groupValue));
                  }
                  DataTable resultTable = customReport.CachedDataSet.Tables[customReport._resultTableName];
                  DataView dataView = filter.Length == 0
                                         ? resultTable.DefaultView
                                         : DataSetTools.GetDataView(resultTable, filter.ToString());
                  DataTable chartTable = dataView.ToTable(customReport._resultTableName, true, fieldNameList.ToArray());
                  DataColumn groupIdDataColumn = null;
                  string groupIdFieldName = chartControlData.GroupIdFieldName;
                  if (groupIdFieldName != null)
                  {
                     bool foundUnspecified = false;
                     groupIdDataColumn = chartTable.Columns[groupIdFieldName];
                     // Runs from the last row down, so deleting rows does not shift those still to
                     // visit. Only the highest-indexed Unspecified row is kept, and dates are
                     // reshown as regional short dates unless descriptions are used.
                     for (int rowIndex = chartTable.Rows.Count - 1; rowIndex >= 0; rowIndex--)
                     {
                        DataRow row = chartTable.Rows[rowIndex];
                        string groupId = row[groupIdDataColumn] as string;
                        if (string.IsNullOrEmpty(groupId))
                        {
                           row[groupIdDataColumn] = customReport._cachedReportData.Unspecified;
                        }
                        else
                        {
                           DateTime groupDate;
                           if (!chartControlOptions.UseDescriptions && CurrentCulture.TryParseDateTime(groupId, out groupDate))
                           {
                              row[groupIdDataColumn] = CurrentCulture.ToString(groupDate, OutputFormatDate.RegionalShortDate);
                           }
                        }
                        if ((string) row[groupIdDataColumn] == customReport._cachedReportData.Unspecified)
                        {
                           if (foundUnspecified)
                           {
                              row.Delete();
                           }
                           foundUnspecified = true;
                        }
                     }
                  }
                  if (chartControlOptions.IsPivoted)
                  {
                     chartTable = BuildPivotTable(chartTable.Rows, chartControl, chartControlData, out groupIdFieldName,
                                                  ref groupIdDataColumn);
                  }
                  ConfigureDataSource(chartTable, chartControl, chartControlData, groupIdFieldName, groupIdDataColumn);
               }
            }
         }

         /// <exception cref="InvalidOperationException" />
         private static int AdjustFormulasPerMaxGroupLevel([NotNull] CustomReport customReport,
                                                           [NotNull] ChartInfo chartInfo,
                                                           [NotNull] ReadOnlyCollection<SummaryGrouping> summaryGroupingList)
         {
            // Returns the deepest group level the chart must know, or 0 when summarizing at level
            // 0 or for detail by firm. It throws when the engine finds no valid level. Aggregate
            // levels deeper than the chart's section that point at unselected groups are
            // redirected to the next selected level, and the series formulas are rewritten.
            ChartControl chartControl = chartInfo.ChartControl;
            ChartControlOptions chartControlOptions = chartInfo.ChartControlOptions;
            int chartGroupLevel = chartControlOptions.AggregateFunctionGroupLevelList.Max();
            int maximumGroupLevel =
               customReport.FormulaEngine.GetMaximumGroupLevel(summaryGroupingList,
                                                               chartGroupLevel);
            if (maximumGroupLevel < 0)
            {
               throw new InvalidOperationException(
                  InvariantCulture.Format(DoNotTranslate.ErrorFormat_InvalidGroupLevel, chartGroupLevel));
            }
            int reportSectionGroupLevel = chartControl.Section().GroupLevel();

            chartControlOptions.InspectGroupLevel(customReport._customLayout, maximumGroupLevel);

            if (maximumGroupLevel == 0 || customReport._userOptions.IsDetailByFirm())
            {
               return 0;
            }

            Dictionary<int, int> groupLevelDictionary = new Dictionary<int, int>();
            foreach (int groupLevel in chartControlOptions.AggregateFunctionGroupLevelList)
            {
               int reportGroupsCount = customReport._groupInfo.Count;
               // Example: Client (level 1) and Project (level 3) selected, level 2 not; a
               // report-footer chart summing at level 2 maps 2 to 3. A detail group met first
               // drops the mapping, and with no later selected group the level maps to
               // int.MaxValue.
               if (groupLevel > reportSectionGroupLevel &&
                   (groupLevel > reportGroupsCount ||
                    customReport._groupInfo[groupLevel - 1].SelectedGroupKeyFieldName.Length == 0))
               {
                  int nextGroupLevel = int.MaxValue;

                  // We want to exclude all Detail sections, as none of these would have to know about this level,
                  // and we would want to make sure that we include these sections when it is the current
                  // groupLevel
                  for (int i = groupLevel; i < reportGroupsCount; i++)
                  {
                     if (customReport._groupInfo[i].SelectedGroupKeyFieldName.Length > 0)
                     {
                        nextGroupLevel = i + 1;
                        break;
                     }
                     if (customReport._groupInfo[i]._isForDetailSection)
                     {
                        nextGroupLevel = 0;
                     }
                  }
                  if (nextGroupLevel > 0)
                  {
                     groupLevelDictionary.Add(groupLevel, nextGroupLevel);

                     maximumGroupLevel = Math.Max(maximumGroupLevel, nextGroupLevel);
                  }
               }
            }
            if (groupLevelDictionary.Count > 0)
            {
               // Update the functions on the Chart class to reflect the new GroupKey.
               foreach (Series series in chartControl.Series)
               {
                  string functionFormula = CustomChartControl.GetFormula(series);
                  if (functionFormula.Length > 0)
                  {
                     functionFormula = customReport.FormulaEngine.UpdateAggregateFunctionVariable(functionFormula,
                                                                                                  groupLevelDictionary);
                     CustomChartControl.SetFormula(series, functionFormula, chartControlOptions,
                                                   customReport.FormulaEngine);
                  }
               }
            }
            return maximumGroupLevel;
         }

         /// <exception cref="InvalidOperationException"
         /// />
         [NotNull]
         private static string AddDetailByFieldNameAndGetGroupIdFormula([NotNull] CustomReport customReport,
                                                                        [NotNull] ChartControlOptions
                                                                           chartControlOptions)
         {
            // Builds the group key and group id formulas for a chart that groups by the detail-by
            // formula. This throws when the detail group belongs to a subreport.
            UserReportOptions userReportOptions = customReport._userOptions;
            string formulaText = userReportOptions.DetailGroup.GroupBy;
            if (userReportOptions.DetailGroupForSubReport.Length != 0)
            {
               throw new InvalidOperationException(StringFormatter.Format(DoNotTranslate.ErrorFormat_InvalidGroupKey,
                                                                          formulaText));
            }
            if (!CustomFormula.IsConventionalFormula(formulaText))
            {
               // A formula that is not already bracketed is wrapped. "Contact client(Contact)" is
               // wrapped in Key() as well.
               formulaText = formulaText == "Contact client(Contact)"
                                ? "[Key(" + formulaText + ")]"
                                : "[" + formulaText + "]";
            }

            // GroupKey is a field that is added to the chart's DataTable
            string groupKeyFieldName = customReport.Engine_GetFieldName(formulaText);
            chartControlOptions.ChartControlData.AddFieldName(groupKeyFieldName);

            // GroupId is a field that is added to the chart's DataView
            string groupIdFormula;
            if (formulaText == "[Contact file as(Contact)]")
            {
               groupIdFormula = formulaText;
            }
            else if (formulaText == "[Key(Billing Decision)]")
            {
               groupIdFormula =
                  "[Description(Sheet Entry activity  activity method(Billing Decision sheet entry(Billing Decision)))]";
            }
            else if (formulaText == "[Key(Billing Worksheet)]")
            {
               groupIdFormula = "[Description(Billing Worksheet activity  activity method(Billing Worksheet))]";
            }
            else if (formulaText == "[Key(Ledger Entry)]")
            {
               groupIdFormula = "[Ledger Entry Description(Ledger Entry)]";
            }
            else if (formulaText == "[Key(Sheet Entry)]")
            {
               groupIdFormula = "[Description(Sheet Entry activity  activity method(Sheet Entry))]";
            }
            else
            {
               // Work from e.g. [ID(Contact)] for All Clients to [Key(Contact)] for Client by Client
               groupIdFormula = formulaText.Replace("[Key(",
                                                    chartControlOptions.UseDescriptions
                                                       ? "[Description("
                                                       : "[ID(");
            }
            customReport.Engine_AddFieldFormula(groupIdFormula);
            return groupIdFormula;
         }

         /// <summary>
         /// Swaps axes: each original row becomes a series cloned from the first original series
         /// and named by its group id. Each original series with an amount column becomes a row.
         /// Example: 3 groups and 2 series give 3 new series, 2 rows and columns series_id plus
         /// amount_1 to amount_3.
         /// </summary>
         private static DataTable BuildPivotTable([NotNull] DataRowCollection originalRows,
                                                  [NotNull] ChartControl chartControl,
                                                  [NotNull] ChartControlData chartControlData,
                                                  out string groupIdFieldName, ref DataColumn groupIdDataColumn)
         {
            // The original series are cloned once and kept, so later runs rebuild the chart from
            // them rather than from the pivoted ones.
            if (chartControlData.OriginalSeries == null)
            {
               chartControlData.OriginalSeries = (SeriesCollection) chartControl.Series.Clone();
            }
            SeriesCollection originalSeries = chartControlData.OriginalSeries;
            chartControl.Series.Clear();
            DataTable pivotTable = InvariantCulture.NewDataTable("PIVOT");
            DataColumn seriesIdColumn = pivotTable.Columns.Add("series_id", typeof(object));
            int amountIndex = 0;
            foreach (DataRow originalRow in originalRows)
            {
               string amountColumnName = "amount_" + InvariantCulture.ToString(++amountIndex);
               pivotTable.Columns.Add(amountColumnName, typeof(object));
               Series series = (Series) originalSeries[0].Clone();
               series.Name = chartControlData.GetGroupId(originalRow, groupIdDataColumn);
               CustomChartControl.SetAmountFieldName(series, amountColumnName);
               chartControl.Series.Add(series);
            }
            foreach (Series series in originalSeries)
            {
               string amountFieldName = CustomChartControl.GetAmountFieldName(series);
               if (amountFieldName != null)
               {
                  amountIndex = 0;
                  DataRow pivotRow = pivotTable.NewRow();
                  pivotRow[seriesIdColumn] = series.Name;
                  foreach (DataRow originalRow in originalRows)
                  {
                     pivotRow["amount_" + InvariantCulture.ToString(++amountIndex)] = originalRow[amountFieldName];
                  }
                  pivotTable.Rows.Add(pivotRow);
               }
            }
            groupIdFieldName = "series_id";
            groupIdDataColumn = seriesIdColumn;
            return pivotTable;
         }

         /// <summary>
         /// Rebuilds each series' points from the chart table. The group id field name and column
         /// must both be set or both be null. Pie and doughnut series run clockwise from -90;
         /// percentage-type series plot absolute values with the group id as legend text.
         /// </summary>
         private static void ConfigureDataSource([NotNull] DataTable chartTable, [NotNull] ChartControl chartControl,
                                                 [NotNull] ChartControlData chartControlData, string groupIdFieldName,
                                                 DataColumn groupIdDataColumn)
         {
            if ((groupIdFieldName == null) != (groupIdDataColumn == null))
            {
               throw new InvalidOperationException();
            }
            bool hasYAxisLabels = ReportExtensionReflectionMethods.GetYAxisWithLabelsVisible(chartControl) != null;
            double minimumValue = 0d;
            double maximumValue = 0d;
            foreach (Series series in chartControl.Series)
            {
               string amountFieldName = CustomChartControl.GetAmountFieldName(series);
               if (amountFieldName != null)
               {
                  bool isCircularSeries = series.Type == ChartType.Doughnut || series.Type == ChartType.Pie;
                  bool isPercentageSeries = isCircularSeries || series.Type == ChartType.Doughnut3D ||
                                            series.Type == ChartType.Pie3D || series.Type == ChartType.Funnel ||
                                            series.Type == ChartType.Pyramid;
                  if (isCircularSeries)
                  {
                     series.Properties["Clockwise"] = true;
                     series.Properties["StartAngle"] = -90f;
                  }
                  DefaultMarkerAndTooltip(series, isPercentageSeries);
                  series.Points.Clear();
                  DataColumn amountColumn = chartTable.Columns[amountFieldName];
                  foreach (DataRow row in chartTable.Rows)
                  {
                     DataPoint dataPoint = new DataPoint {XValue = chartControlData.GetGroupId(row, groupIdDataColumn)};
                     series.Points.Add(dataPoint);
                     double amount = InvariantCulture.ToDouble(row[amountColumn]);
                     if (isPercentageSeries)
                     {
                        dataPoint.LegendText = (string) dataPoint.XValue;
                        dataPoint.YValues[0] = Math.Abs(amount);
                     }
                     else
                     {
                        dataPoint.YValues[0] = amount;
                        // The range starts at 0 either way. Example: amounts -50 and 200 give 250,
                        // while only positive amounts give their maximum.
                        if (hasYAxisLabels)
                        {
                           minimumValue = Math.Min(minimumValue, amount);
                           maximumValue = Math.Max(maximumValue, amount);
                        }
                     }
                  }
               }
            }
            ReportExtensionReflectionMethods.RemoveYAxisScaleFromSmartLabels(chartControl, maximumValue - minimumValue);
         }

         /// <summary>
         /// Acts only where IsLeadReportDeveloperDebugMachine is true, and only on a series without
         /// a marker. It adds a marker without a visible style and sets its label's alignment, font
         /// and number format.
         /// </summary>
         private static void DefaultMarkerAndTooltip([NotNull] Series series, bool isPercentageSeries)
         {
            if (PracticeReportFormulaEngine.IsLeadReportDeveloperDebugMachine())
            {
               LabelInfo label = null;
               if (series.Marker == null)
               {
                  series.Marker = new Marker {Size = 8, Style = MarkerStyle.None};
                  label = series.Marker.Label;
               }
               if (label != null)
               {
                  label.Alignment = Alignment.Top;
                  label.Border.Style = DataDynamics.ActiveReports.Chart.Graphics.LineStyle.None;
                  label.Font.Font = new System.Drawing.Font("Tahoma", 8f);
                  label.Format = OutputFormatManager.GetDefaultNumericFormatMask("Value");
               }
            }
         }
      }

      /// <summary>
      /// Handles report types whose summarizing depends on an include-detail option. A selected
      /// option adds its formula as an extra source sort ("#" separated). An unselected one sets
      /// the PrintWhen text that hides its associated sections.
      /// </summary>
      private static class IncludeDetailOption
      {
         internal static string GetOptionNameThatAffectsSummarization([NotNull] CustomReport customReport)
         {
            Guid reportDefinitionGuid = customReport.LicenseReportDefinitionGuid;
            if (reportDefinitionGuid.Equals(ReportDefinition.AccountsReceivableRecapGuid))
            {
               return "IncludeAccountsReceivableDetail";
            }
            if (reportDefinitionGuid.Equals(ReportDefinition.InvoiceReceiptsAnalysisGuid))
            {
               return "IncludeReceiptsDetail";
            }
            return null;
         }

         /// <summary>
         /// A section is hidden only when its PrintWhen is exactly the suppression text.
         /// </summary>
         internal static bool HideAssociatedSectionsIfNotSelected([NotNull] CustomReport customReport,
                                                                  ReportSection reportSection)
         {
            return reportSection.PrintWhen == customReport._includeDetailOptionPrintWhenSuppression;
         }

         internal static void UpdateAdditionalSortsIfSelected([NotNull] CustomReport customReport)
         {
            string optionName = GetOptionNameThatAffectsSummarization(customReport);
            if (optionName != null)
            {
               UserCustomOption option = customReport._userOptions.GetCustomOptionIfSelected(optionName);
               if (option != null)
               {
                  ReportSourceData reportSourceData = customReport._customLayout.SourceData;
                  reportSourceData.AdditionalSorts = reportSourceData.AdditionalSorts + "#" + option.Formula;
               }
               else
               {
                  customReport._includeDetailOptionPrintWhenSuppression = "[Report Option Equals(" + optionName +
                                                                          ", true)]";
               }
            }
         }
      }

      /// <summary>
      /// Decides whether the main layout summarizes the detail group in the query instead of
      /// listing detail rows. Initialize sets _summarizeDetailGroup once, and the other members
      /// read it to choose aggregates, clear formulas and report test exceptions.
      /// </summary>
      private static class SummaryGroupOptimizer
      {
         internal static void Initialize([NotNull] CustomReport customReport)
         {
            CustomReportLayout customLayout = customReport._customLayout;
            // Only main-report layouts may be optimized. A missing or subreport layout throws.
            if (customLayout == null || customLayout.IsSubReport)
            {
               throw new InvalidOperationException();
            }
            if (!PracticeFormulaEngine.PerformOptimizationForDetailSummary ||
                !ReportDefinition.IsReportLayout(customLayout.ReportType) ||
                customReport.SummarizeDetailGroupDisabledForTest)
            {
               return;
            }
            ControlCollection controls = customLayout.Report.Sections["Detail"].Controls;
            // A visible TextBox in the Detail section needs real detail rows, so nothing is
            // summarized.
            if (controls.Count > 0)
            {
               if (controls.Cast<ARControl>().Any(arControl => arControl.Visible && (arControl is TextBox)))
               {
                  return;
               }
            }
            ReportSection groupHeaderSection = customLayout.GetGroupHeaderInner();
            // The inner group header must use the detail group, and its header or footer must have
            // a TextBox with an SQL aggregate.
            if (groupHeaderSection != null && groupHeaderSection.UseDetailGroup &&
                DetailGroupSectionsHaveSummaryToOptimize(customLayout, groupHeaderSection))
            {
               if (SummarizeDetailGroup(customReport))
               {
                  customReport._summarizeDetailGroup = true;
                  customReport._engine.AggregatesEnabled();
               }
               else
               {
                  Guid guid = customReport.LicenseReportDefinitionGuid;
                  if (!guid.Equals(ReportDefinition.AccountsReceivableSummaryGuid) &&
                      !guid.Equals(ReportDefinition.CollectionSummaryGuid) &&
                      !guid.Equals(ReportDefinition.PeriodReconciliationGuid) &&
                      !customLayout.IsOldCalendarizedActivityWithCollectedLibraryReport &&
                      !guid.Equals(ReportDefinition.AccountsReceivableApplicationsGuid) // always filters Clients
                      && customReport._isLeadReportDeveloperDebugMachine)
                  {
                     OverrideDetailByFirmForImportLibraryTest(customReport);
                  }
               }
            }
         }

         /// <summary>
         /// A hidden SubTotal TextBox with an empty Tag, used to request an aggregate column for
         /// formulas that have no TextBox of their own.
         /// </summary>
         internal static TextBox CreateAggregateTextBox()
         {
            TextBox hiddenTextBox = new TextBox {SummaryType = SummaryType.SubTotal};

            hiddenTextBox.Tag = string.Empty;
            return hiddenTextBox;
         }

         internal static string GetAggregateFunction([NotNull] CustomReport customReport, [NotNull] TextBox textBox)
         {
            return !SummarizingDetailGroupForMainReportLayout(customReport) ? null : GetSqlAggregateFunction(textBox);
         }

         /// <summary>
         /// True for detail by firm, and for a fixed list of report types. It is always false when
         /// optimization is off, the layout is not the main one, or the import-library override
         /// applies to this report title.
         /// </summary>
         internal static bool SummarizeDetailGroup([NotNull] CustomReport customReport)
         {
            if (!ShouldPerformOptimizationForMainReportLayout(customReport) ||
                OverrideDetailByFirmForImportLibraryTest(customReport)
            ) // to execute per-client queries for report output
            {
               return false;
            }
            Guid guid = customReport.LicenseReportDefinitionGuid;
            return
               SummarizeDetailGroupForDetailByFirm(customReport) ||
               guid.Equals(ReportDefinition.AccountsReceivableRecapGuid) ||
               guid.Equals(ReportDefinition.BilledTaxSummaryGuid) ||
               guid.Equals(ReportDefinition.BillingAnalysisGuid) ||
               guid.Equals(ReportDefinition.Digita_VATSummaryGuid) ||
               guid.Equals(ReportDefinition.InvoiceReceiptsAnalysisGuid) ||
               guid.Equals(ReportDefinition.ProductionAnalysisGuid) ||
               guid.Equals(ReportDefinition.StaffCapacityAnalysisGuid) ||
               guid.Equals(ReportDefinition.StaffTargetSummaryGuid) ||
               guid.Equals(ReportDefinition.WorkInProcessSummaryGuid);
         }

         /// <summary>
         /// Detail by firm is summarized unless the option that includes detail for this report
         /// type is checked. For the accounts receivable summary, that option is
         /// IncludeOpenItemsDetail.
         /// </summary>
         internal static bool SummarizeDetailGroupForDetailByFirm([NotNull] CustomReport customReport)
         {
            UserReportOptions userOptions = customReport._userOptions;
            if (!ShouldPerformOptimizationForMainReportLayout(customReport) || !userOptions.IsDetailByFirm())
            {
               return false;
            }
            string optionName;

            if (customReport.LicenseReportDefinitionGuid.Equals(ReportDefinition.AccountsReceivableSummaryGuid))
            {
               optionName = "IncludeOpenItemsDetail";
            }
            else
            {
               optionName = IncludeDetailOption.GetOptionNameThatAffectsSummarization(customReport);
            }
            if (optionName != null && userOptions.IsCheckBoxSelected(optionName))
            {
               return false;
            }

            return true;
         }

         /// <summary>
         ///    Unit test failures should be fixed, but until then, the Report output works,
         ///    but Unit Testing can briefly mark the report as a FAIL.  Normally, the query
         ///    fails to generate.
         /// </summary>
         internal static bool SummarizeDetailGroupKnownUnitTestFailure([NotNull] CustomReport customReport)
         {
            if (!ShouldPerformOptimizationForMainReportLayout(customReport) ||
                !ReportGeneratorTester.IsTesting)
            {
               return false;
            }
            if (!SummarizingDetailGroupForMainReportLayout(customReport) &&
                customReport.SummarizeDetailGroupDisabledForTest)
            {
               return true;
            }

            string report_title = (string) customReport._reportRequest["report_title"];
            bool billingAnalysisLicense = report_title == "Billing Analysis - 02/29/08";
            bool collectionSummaryFailed0 = report_title == "Collection Summary - 02/29/08";
            bool periodReconciliationFailed0 = report_title == "Period Reconciliation - 02/29/08";
            bool productionAnalysisFailedLicense = report_title == "Production Analysis - 02/29/08";
            bool staffCapacityAnalysisFailedLicense = report_title == "Staff Capacity Analysis - 02/29/08";
            bool workInProcessSummaryFailed0 = report_title == "Work-in-Process Summary - 02/29/08";
            bool chartFailed = report_title == "24PeriodChart.cfx - 02/29/08";
            bool collectionSummaryFailed0_2 = report_title == "Collection-24PeriodChartComparative.cfx - 02/29/08";
            bool productionAnalysisFailedChart =
               report_title == "Production-TimeExpenseAnalysis-Chart.cfx - 02/29/08";
            bool productionAnalysisFailedComparative =
               report_title == "Production-TimeExpenseAnalysis-Comparative.cfx - 02/29/08";
            bool staffCapacityAnalysisComparative = report_title == "StaffMgmt-StaffCapacity-Chart.cfx - 02/29/08";
            Guid guid = customReport.LicenseReportDefinitionGuid;

            return guid.Equals(ReportDefinition.BillingAnalysisGuid) && billingAnalysisLicense ||
                   guid.Equals(ReportDefinition.CollectionSummaryGuid) &&
                   (collectionSummaryFailed0 || chartFailed || collectionSummaryFailed0_2) ||
                   guid.Equals(ReportDefinition.PeriodReconciliationGuid) && periodReconciliationFailed0 ||
                   guid.Equals(ReportDefinition.ProductionAnalysisGuid) &&
                   (productionAnalysisFailedLicense || productionAnalysisFailedChart ||
                    productionAnalysisFailedComparative) ||
                   guid.Equals(ReportDefinition.StaffCapacityAnalysisGuid) &&
                   (staffCapacityAnalysisFailedLicense || staffCapacityAnalysisComparative) ||
                   guid.Equals(ReportDefinition.WorkInProcessSummaryGuid) && workInProcessSummaryFailed0;
         }

         internal static bool SummarizingDetailGroupForDetailByFirm([NotNull] CustomReport customReport)
         {
            return SummarizingDetailGroupForMainReportLayout(customReport) &&
                   SummarizeDetailGroupForDetailByFirm(customReport);
         }

         /// <summary>
         /// When detail by firm is summarized, detail-group headers and footers keep only a key
         /// formula, an ID bookmark and a report-option print-when. Any other value is cleared,
         /// because ClearSectionFormula keeps a formula only when it starts with the given text.
         /// </summary>
         internal static void ClearSectionFormulasForDetailByFirm([NotNull] CustomReport customReport,
                                                                  ReportSection reportSection)
         {
            if (SummarizingDetailGroupForDetailByFirm(customReport) && reportSection.Section.IsGroupHeaderOrFooter())
            {
               GroupInfo groupInfo = customReport._groupInfo.Find(
                  gi => gi._groupCouple.Any(
                     gc => gc._groupHeader.Name == reportSection.Name || gc._groupFooter.Name == reportSection.Name));
               if (groupInfo._isForDetailSection)
               {
                  reportSection.Formula = ClearSectionFormula(reportSection.Formula, "[Detail Group Key]");
                  reportSection.BookmarkField = ClearSectionFormula(reportSection.BookmarkField, "[Detail Group ID]");

                  // Suppresses creation of hidden textbox for [Include Formula(n)]
                  reportSection.PrintWhen = ClearSectionFormula(reportSection.PrintWhen, "[Report Option Equals(");
               }
            }
         }

         /// <param name="compare">
         ///    This method does not check to make sure that the formula
         ///    is complete.  This is more efficient and adequate for our use.
         /// </param>
         private static string ClearSectionFormula(string formula, string compare)
         {
            return StringOrdinal.StartsWith(formula, compare) ? formula : string.Empty;
         }

         private static bool OverrideDetailByFirmForImportLibraryTest(CustomReport customReport)
         {
            var report_title = (string) customReport._reportRequest["report_title"];
            bool overrideDetailByFirm = ReportGeneratorTester.OverrideDetailByFirmForImportLibraryTest(report_title, null);
            return overrideDetailByFirm;
         }

         private static bool ShouldPerformOptimizationForMainReportLayout(CustomReport customReport)
         {
            return PracticeFormulaEngine.PerformOptimizationForDetailSummary &&
                   customReport._customLayout.IsMainReportLayout();
         }

         private static bool SummarizingDetailGroupForMainReportLayout(CustomReport customReport)
         {
            return ShouldPerformOptimizationForMainReportLayout(customReport) && customReport._summarizeDetailGroup;
         }

         /// <summary>
         /// Looks for at least one TextBox in the inner group header or its matching footer that
         /// maps to an SQL aggregate. It returns false if either section is not a group section in
         /// the report.
         /// </summary>
         private static bool DetailGroupSectionsHaveSummaryToOptimize(CustomReportLayout customLayout,
                                                                      ReportSection groupHeaderSection)
         {
            ReportSection groupFooterSection = customLayout.GetGroupFooterMatch(groupHeaderSection);
            var groupHeader = customLayout.Report.Sections[groupHeaderSection.Name] as GroupHeader;
            var groupFooter = customLayout.Report.Sections[groupFooterSection.Name] as GroupFooter;
            if (groupHeader == null || groupFooter == null)
            {
               return false;
            }
            IEnumerable<TextBox> groupHeaderTextBoxes =
               groupHeader.Controls.OfType<TextBox>();
            IEnumerable<TextBox> groupHeaderAndFooterTextBoxes =
               groupFooter.Controls.OfType<TextBox>().Union(groupHeaderTextBoxes);
            return
               groupHeaderAndFooterTextBoxes.Any(
                  textBox => GetSqlAggregateFunction(textBox) != null);
         }

         /// <summary>
         /// Only TextBoxes with a summary type and no control references map to an aggregate name.
         /// Other summary functions, such as distinct count, give null.
         /// </summary>
         private static string GetSqlAggregateFunction(TextBox textBox)
         {
            if (textBox.SummaryType != SummaryType.None &&
                !CustomFormula.ContainsReferencingFormula((string) textBox.Tag))
            {
               switch (textBox.SummaryFunc)
               {
                  case SummaryFunc.Avg:
                     return "Avg";
                  case SummaryFunc.Count:
                     return "Count";
                  case SummaryFunc.Max:
                     return "Max";
                  case SummaryFunc.Min:
                     return "Min";
                  case SummaryFunc.StDev:
                     return "StDev";
                  case SummaryFunc.StDevP:
                     return "StDevP";
                  case SummaryFunc.Sum:
                     return "Sum";
                  case SummaryFunc.Var:
                     return "Var";
                  case SummaryFunc.VarP:
                     return "VarP";
               }
            }
            return null;
         }
      }

      /// <summary>
      /// Pairs one group header with its footer. The footer's layout NewPage value is kept so
      /// GroupFooter_Format can put it back.
      /// </summary>
      private class GroupCouple
      {
         internal readonly GroupHeader _groupHeader;
         internal GroupFooter _groupFooter;
         internal NewPage _groupFooterOriginalNewPage;

         internal GroupCouple(GroupHeader groupHeader)
         {
            _groupHeader = groupHeader;
         }
      }

      /// <summary>
      /// One group level: its key formula, its header/footer couples (more than one when
      /// sub-sections attach) and its page-break and selection state.
      /// </summary>
      private class GroupInfo
      {
         internal readonly string _groupKeyFormula;
         internal readonly List<GroupCouple> _groupCouple;
         internal readonly bool _isForDetailSection;
         internal bool _isNotSelected;
         internal bool _pageBreaks;

         internal GroupInfo(ReportSection reportSection)
         {
            _groupCouple = new List<GroupCouple>();
            _isForDetailSection = reportSection.UseDetailGroup;
            _groupKeyFormula = reportSection.Formula;
         }

         /// <summary>
         /// Set in LoadFormulasAndCachedData from _groupKeyFormula. It stays empty when the level
         /// has no key column, and the group-key comparisons then treat every row as the same
         /// group.
         /// </summary>
         internal string _groupKeyFieldName = string.Empty;

         internal string SelectedGroupKeyFieldName
         {
            get { return _isNotSelected ? string.Empty : _groupKeyFieldName; }
         }
      }

      private class ChartInfo
      {
         internal ChartInfo(ChartControl chartControl)
         {
            ChartControl = chartControl;
            ChartControlOptions = ChartControlOptions.Deserialize(chartControl);
         }

         internal ChartControl ChartControl { get; private set; }

         internal ChartControlOptions ChartControlOptions { get; private set; }
      }

      /// <summary>
      /// Collects layout warnings for one report as text. IsTestingDumpOnly starts true under
      /// testing and turns false at the first fatal warning, which decides whether
      /// ProcessDiagnostics throws.
      /// </summary>
      private class ReportDiagnostics
      {
         private readonly StringBuilder _diagnostics = new StringBuilder();
         private readonly CustomReport _customReport;

         internal ReportDiagnostics(CustomReport customReport)
         {
            _customReport = customReport;
            IsTestingDumpOnly = ReportGeneratorTester.IsTesting;
         }

         internal bool IsTestingDumpOnly { get; private set; }

         [NotNull]
         internal string GetDiagnostics()
         {
            // Each call on non-empty diagnostics appends one more line ending to the builder.
            return _diagnostics.Length != 0 ? _diagnostics.AppendLine().ToString() : string.Empty;
         }

         /// <exception cref="InvalidOperationException" />
         internal void ValidateTextBox(TextBox textBox, ReportControl reportControl)
         {
            // Checks one TextBox's formula and output format against layout rules and records each
            // problem found. An empty OutputFormat is turned into null before any check.
            if (textBox.OutputFormat != null)
            {
               if (textBox.OutputFormat.Length == 0)
               {
                  textBox.OutputFormat = null; // to ensure no empty strings are in the rdlx output
               }
               else if (ReportGeneratorTester.IsTesting) // avoid check in for performance
               {
                  OutputFormatManager.ValidateOutputFormatType(_customReport._formatProvider,
                                                               reportControl.OutputFormatType, textBox.OutputFormat);
               }
            }
            string textWithFormulas = (string) textBox.Tag;
            string outputFormat = textBox.OutputFormat;
            bool clearOutputFormat = outputFormat != null;
            bool clearTagOutputFormat = true;
            // Obsolete compose variables, formulas listed for simplification and text prefixes
            // each stop the checks after their warning.
            if (PracticeFormulaUtility.ContainsAnyComposeVariable(textWithFormulas, _customReport.FormulaEngine))
            {
               AddDiagnostic(textBox, "[Compose Description] and [Compose Sort] are obsolete");
               return;
            }
            else if (textWithFormulas == "[IF([Day Of Year(Report Date)] > [Day Of Year(Client Last Ledger Entry Date(Client, Report Date, INV))] AND [Year(Report Date)] = [Year(Client Last Ledger Entry Date(Client, Report Date, INV))], [Day Of Year(Report Date)] - [Day Of Year(Client Last Ledger Entry Date(Client, Report Date, INV))], [IF([Year(Report Date)] - 1 = [Year(Client Last Ledger Entry Date(Client, Report Date, INV))], [Day Of Year(Report Date)] + (365 - [Day Of Year(Client Last Ledger Entry Date(Client, Report Date, INV))]), \">365\")])]" ||
                     textWithFormulas == "[IF(Billing Worksheet Is Billed Detail(Billing Worksheet) = TRUE, Invoice invoice number(Billing Decision invoice(Billing Worksheet billing decision(Billing Worksheet))), \"\")]" ||
                     textWithFormulas.Contains("[IF(Group By Sort On(1) = \"Date/Time\", \"Arranged by: \", \"\")][IF(Group By Sort On(1) = \"Date/Time\", \"Date \", \"\")][IF(Group By Direction(1) = \"Descending\", \" (Newest  on top)\", \" (Oldest  on top)\")]"))
            {
               AddDiagnostic(textBox, "this formula should be simplified");
               return;
            }
            else if (StringOrdinal.StartsWith(textWithFormulas, "Time: [") ||
                     StringOrdinal.StartsWith(textWithFormulas, "Exp: ["))
            {
               AddDiagnostic(textBox, "move text prefix into a separate TextBox");
               return;
            }
            else if (outputFormat == "yyyy")
            {
               AddDiagnostic(textBox, "replace OutputFormat \"yyyy\" with [Year]");
            }
            // The checks from here on can each add a warning for the same TextBox.
            if (textWithFormulas.Contains(", yyyy)") ||
                textWithFormulas.Contains(", \"yyyy\")"))
            {
               AddDiagnostic(textBox, "replace [Date Format] \"yyyy\" with [Year]");
            }
            // Currency symbols in literal text are reported, apart from the exact texts listed,
            // and apart from a Unit Test Output formula whose remainder after that prefix has
            // none.
            if (ContainsCurrencySymbol(textWithFormulas))
            {
               // Special case
               const string customNumber = "[Unit Test Output(\" $$ \", ";
               if (!StringOrdinal.StartsWith(textWithFormulas, customNumber) ||
                   ContainsCurrencySymbol(textWithFormulas.Substring(customNumber.Length)))
               {
                  // A symbol written right before a formula bracket gets the Number Format advice.
                  // A symbol elsewhere gets the firm-symbol advice.
                  if (ContainsCurrencySymbol(textWithFormulas, true))
                  {
                     if (textWithFormulas !=
                         "[Invoice Next Number(Billing Decision invoice(Billing Decision))]\r\n[Date Format(Invoice due date(Billing Decision invoice(Billing Decision)), FullShortDate)]\r\n$[Invoice amount(Billing Decision invoice(Billing Decision))]" &&
                         textWithFormulas !=
                         "Our records indicate that we received your last payment of $[Abs(Client Last Ledger Entry Amount(Client, Detail Line Date To(1), REC))] on [Date Format(Client Last Ledger Entry Date(Client, Detail Line Date To(1), REC), RegionalYearLongMonthNameDay)].  Your current balance as of [Date Format(Report Date, RegionalYearLongMonthNameDay)] is $[AR Aging(Key(Client), Minimum Date, Detail Line Date To(1))]. \r\n\r\nIn order to keep your account in good standing please send payment immediately.  If you have any questions or concerns regarding this matter please contact us as soon as possible.\r\n\r\nThank you," &&
                         textWithFormulas !=
                         "Your current balance as of [Date Format(Report Date, RegionalYearLongMonthNameDay)] is $[AR Aging(Key(Client), Minimum Date, Detail Line Date To(1))]. \r\n\r\nIn order to keep your account in good standing please send payment immediately.  If you have any questions or concerns regarding this matter please contact us as soon as possible.\r\n\r\nThank you,")
                     {
                        AddDiagnostic(textBox,
                                      "replace currency symbol and amount with [Number Format(<amount>, Currency.2,-)]");
                     }
                  }
                  else if (textWithFormulas != "Client Collection Summary (>= $600)" &&
                           textWithFormulas !=
                           "This report does not include Clients with a $0.00 WIP Balance up through [Date Format(Report Date, RegionalShortestDate)]" &&
                           textWithFormulas != "Total $")
                  {
                     AddDiagnostic(textBox, "replace currency symbol with [Firm currency symbol(Firm)]");
                  }
               }
            }
            if (textWithFormulas.Contains("\"Sun") ||
                textWithFormulas.Contains("\"Mon") ||
                textWithFormulas.Contains("\"Tue") ||
                textWithFormulas.Contains("\"Wed") ||
                textWithFormulas.Contains("\"Thu") ||
                textWithFormulas.Contains("\"Fri") ||
                textWithFormulas.Contains("\"Sat"))
            {
               AddDiagnostic(textBox, "replace day names with OutputFormat \"ddd\" or \"dddd\"");
            }
            if (textWithFormulas.Contains("\"Jan") ||
                textWithFormulas.Contains("\"Feb") ||
                textWithFormulas.Contains("\"Mar") ||
                textWithFormulas.Contains("\"Apr") ||
                textWithFormulas.Contains("\"May") ||
                textWithFormulas.Contains("\"Jun") ||
                textWithFormulas.Contains("\"Jul") ||
                textWithFormulas.Contains("\"Aug") ||
                textWithFormulas.Contains("\"Sep") ||
                textWithFormulas.Contains("\"Oct") ||
                textWithFormulas.Contains("\"Nov") ||
                textWithFormulas.Contains("\"Dec"))
            {
               AddDiagnostic(textBox, "replace month names with OutputFormat \"MMM\" or \"MMMM\"");
            }
            // Leading or trailing whitespace is reported only for text with formulas. It also
            // stops the final "text output" warning for this control.
            if (textWithFormulas != textWithFormulas.Trim())
            {
               if (CustomFormula.ContainsConventionalFormula(textWithFormulas) ||
                   CustomFormula.ContainsReferencingFormula(textWithFormulas))
               {
                  AddDiagnostic(textBox,
                                StringOrdinal.EndsWith(textWithFormulas, "\r\n")
                                   ? "remove trailing carriage returns"
                                   : "remove leading/trailing spaces");
                  clearTagOutputFormat = false;
               }
            }
            // Text starting with "[[" gets advice that depends on the first operator found between
            // the inner brackets.
            if (StringOrdinal.StartsWith(textWithFormulas, "[["))
            {
               AddDiagnostic(textBox,
                             textWithFormulas.Contains("] + [")
                                ? "replace [[] + []] with [ + ]"
                                : textWithFormulas.Contains("] - [")
                                   ? "replace [[] - []] with [ - ]"
                                   : textWithFormulas.Contains("] * [")
                                      ? "replace [[] * []] with [ * ]"
                                      : textWithFormulas.Contains("] / [")
                                         ? "replace [[] / []] with [ / ]"
                                         : textWithFormulas.Contains("] ^ [")
                                            ? "replace [[] ^ []] with [ ^ ]"
                                            : "replace [[]] with []");
            }
            if (textWithFormulas.Contains("Date Time Now"))
            {
               AddDiagnostic(textBox, "replace [Date Time Now] with [Report Date] if possible");
            }
            if (textWithFormulas.Contains("Today's Date") &&
                textWithFormulas != "Printed: [Today's Date]" &&
                !textWithFormulas.Contains("Staff Production Target Hours(Staff, Today's Date, Detail Line Date To(1))"
                   ))
            {
               AddDiagnostic(textBox, "replace [Today's Date] with [Report Date] if possible");
            }
            // A hidden control without PrintWhen is never shown, so only a leftover OutputFormat
            // is reported.
            if (!textBox.Visible && reportControl.PrintWhen.Length == 0)
            {
               if (clearOutputFormat)
               {
                  AddDiagnosticClearOutputFormat(textBox, "hidden TextBox");
               }
               return;
            }
            // The formula's data type picks the branch: date, numeric (including two rate
            // formulas), a [Number Format] with a numeric parameter, or plain text.
            CustomFormulaDataType? formulaDataType =
               PracticeFormulaUtility.GetFormulaDataType(textWithFormulas, _customReport.FormulaEngine, true);
            if (formulaDataType == CustomFormulaDataType.Date)
            {
               if (
                  DateFunctionVariable.GetSingleDateFormatDateVariableParameters(
                     textWithFormulas,
                     _customReport.FormulaEngine) != null)
               {
                  AddDiagnostic(textBox, "replace [Date Format] with OutputFormat");
               }
               // Date output that is already formatted text should have no OutputFormat. Other
               // date output needs a date format type or one of the listed custom date patterns.
               if (textWithFormulas.Contains("Date Format") ||
                   textWithFormulas.Contains("Date Time Now") ||
                   textWithFormulas.Contains("Detail Line Aging Period") ||
                   textWithFormulas.Contains("Period Aging Header") ||
                   textWithFormulas.Contains("Report Date Aging Period") ||
                   textWithFormulas.Contains("Today's Date"))
               {
                  if (clearOutputFormat)
                     AddDiagnosticClearOutputFormat(textBox, "pre-formatted output");
               }
               else if (!OutputFormatManager.IsDateTimeFormatType(reportControl.OutputFormatType) &&
                        (reportControl.OutputFormatType != "Custom" ||
                         outputFormat != "yy" && outputFormat != "ddd" && outputFormat != "dddd" &&
                         !outputFormat.Contains(":mm") && !outputFormat.Contains(".mm") &&
                         !outputFormat.Contains("'mm") && !outputFormat.Contains("M d") &&
                         !outputFormat.Contains("d M") && !outputFormat.Contains("M-d") &&
                         !outputFormat.Contains("d-M") && !outputFormat.Contains("M/d") &&
                         !outputFormat.Contains("d/M")))
               {
                  AddDiagnostic(textBox, "set OutputFormatPattern for date output");
               }
            }
            else if (formulaDataType == CustomFormulaDataType.Numeric ||
                     textWithFormulas.Contains("Activity Rate Description Or Fixed Rate") ||
                     textWithFormulas.Contains("Sheet Entry Rate Description Or Expense Rate"))
            {
               CommonVariable found = PracticeFormulaUtility.GetSingleVariableFromSingleFormula(textWithFormulas,
                                                                                                _customReport.FormulaEngine);
               // Counts, numbering variables, date-decimal variables and summed counting IFs print
               // as integers, so an OutputFormat on them is reported.
               if (textWithFormulas.Contains("} count = {") ||
                   found != null &&
                   (found.VariableName == "Invoice invoice number" ||
                    found.VariableName == "Project project number" ||
                    found.VariableName == "Project extension number" ||
                    found.VariableName == "Task task number" ||
                    found.VariableName == "Task completion order") ||
                   found is DateDecimalVariable ||
                   IsCountingIfVariable(textBox, textWithFormulas, false))
               {
                  // Don't check found is DecimalStringVariable as built-in
                  // achieves that automatically
                  if (clearOutputFormat)
                  {
                     AddDiagnosticClearOutputFormat(textBox, "integer output");
                  }
               }
               else
               {
                  // Other numeric output needs a numeric format type, or a custom pattern ending
                  // in "0%" or containing "##0".
                  if (!OutputFormatManager.IsNumericFormatType(reportControl.OutputFormatType))
                  {
                     if (reportControl.OutputFormatType != "Custom" ||
                         !StringOrdinal.EndsWith(outputFormat, "0%") &&
                         !StringOrdinal.Contains(outputFormat, "##0"))
                     {
                        if (IsCountingIfVariable(textBox, textWithFormulas, true))
                        {
                           AddDiagnostic(textBox, "set SummaryType for counting [IF()]");
                        }
                        else
                        {
                           AddDiagnostic(textBox, "set OutputFormatPattern for numeric output");
                        }
                     }
                  }
               }
               // A percent pattern is reported unless the formula divides, or is the service
               // charge rate.
               if (clearOutputFormat &&
                   StringOrdinal.EndsWith(outputFormat, "0%") &&
                   textWithFormulas != "[Service Charge annual rate(Client service charge(Client))]" && // OK
                   !StringOrdinal.Contains(textWithFormulas, ") / ") &&
                   !StringOrdinal.Contains(textWithFormulas, "/ ({") &&
                   !StringOrdinal.Contains(textWithFormulas, "/ {") &&
                   !StringOrdinal.Contains(textWithFormulas, "/{"))
               {
                  AddDiagnostic(textBox, "set OutputFormatPattern for non-percent output");
               }
            }
            else if (
               DecimalStringVariable.IsSingleNumberFormatVariableWithNumericParameter(
                  textWithFormulas, _customReport.FormulaEngine))
            {
               AddDiagnostic(textBox, "replace [Number Format] with OutputFormat");
            }
            else if (clearOutputFormat && clearTagOutputFormat)
            {
               // Plain text with an OutputFormat is reported, unless the whitespace check already
               // reported this control.
               AddDiagnosticClearOutputFormat(textBox, "text output");
            }
         }

         /// <param name="withBracket">
         ///    Should be true only when <c> ContainsCurrencySymbol(formula)</c> is true
         ///    such that there is no currency symbol e.g. <c>'$'</c> at the end of the string.
         /// </param>
         private bool ContainsCurrencySymbol(string formula, bool withBracket = false)
         {
            string bracket = withBracket ? "[" : string.Empty;
            return StringOrdinal.Contains(formula, _customReport._currencySymbol + bracket) ||
                   StringOrdinal.Contains(formula, "$" + /* the $ sign is not country specific */bracket) ||
                   StringOrdinal.Contains(formula, "€" + bracket) || StringOrdinal.Contains(formula, "£" + bracket);
         }

         /// <summary>
         /// Matches "[IF(..., 1, 0)]" formulas whose summary-property state equals
         /// hasNoSummaryProperties.
         /// </summary>
         private static bool IsCountingIfVariable(TextBox textBox, string formula, bool hasNoSummaryProperties)
         {
            return
               textBox.HasNoSummaryProperties() == hasNoSummaryProperties &&
               StringOrdinal.StartsWith(formula, "[IF(") && StringOrdinal.EndsWith(formula, ", 1, 0)]");
         }

         private void AddDiagnosticClearOutputFormat(TextBox textBox, string message)
         {
            AddDiagnostic(textBox,
                          StringFormatter.Format("clear OutputFormat \"{0}\" for {1}", textBox.OutputFormat, message));
         }

         private void AddDiagnostic(TextBox textBox,
                                    string message,
                                    bool isFatal = true)
         {
            if (IsTestingDumpOnly & isFatal)
            {
               IsTestingDumpOnly = false;
            }
            BeginNextDiagnostic();
            _diagnostics.AppendLine(StringFormatter.Format("TODO: {0}", message));
            _diagnostics.AppendLine(StringFormatter.Format("{0} : {1}", textBox.SectionNameDotControlName(),
                                                           (string) textBox.Tag));
         }

         /// <summary>
         /// The first warning gets a heading line with the layout description; every warning is
         /// preceded by a blank line.
         /// </summary>
         private void BeginNextDiagnostic()
         {
            if (_diagnostics.Length == 0)
            {
               string filterText =
                  _customReport._customLayout.LayoutDescriptionForDiagnostics +
                  (_customReport.IsMainReport ? " (main report)" : string.Empty);
               _diagnostics.AppendLine(filterText);
            }
            _diagnostics.AppendLine();
         }

         /// <summary>
         /// Without an aborted formula, the text must be one of the two ReportQueryFeedback codes,
         /// or this throws. The second line depends on whether a list follows, and for a failed
         /// summary optimization on whether the first entry is a control path with a ".".
         /// </summary>
         [NotNull]
         private static string GetPerformanceMessage([NotNull] string textWithFormulas,
                                                     [CanBeNull] string formulaDCEAborted,
                                                     List<string> outputList = null)
         {
            if (formulaDCEAborted == null)
            {
               string diagnosticsText = textWithFormulas;
               if (diagnosticsText == ReportQueryFeedback.QueryOptimizationCancelledForDetailByFirm.ToString())
               {
                  return "PERFORMANCE: Query optimization has been cancelled for Detail by Firm." +
                         Environment.NewLine +
                         (outputList == null
                             ? "Make sure that the Summary Properties are correctly set for all numeric TextBox controls."
                             : "Make sure that the Summary Properties are correctly set for these numeric TextBox controls:");
               }
               if (diagnosticsText == ReportQueryFeedback.FailedToOptimizeDetailSummaryCalculations.ToString())
               {
                  return "PERFORMANCE: Failed to optimize the Detail by Summary calculations." +
                         Environment.NewLine + (
                                                  outputList == null
                                                     ? "No additional information could be retrieved for this problem."
                                                     : outputList[0].Contains(".")
                                                        ? "Could not generate query expressions for these formula and Calculation Method combinations:"
                                                        : "None of the TextBox controls have Summary Properties set in this Detail by Summary section:");
               }
               throw new InvalidOperationException();
            }
            return "PERFORMANCE: Failed to generate query expression for formula: " +
                   formulaDCEAborted + Environment.NewLine +
                   (outputList == null
                       ? "No additional information for this problematic parent formula: " + textWithFormulas
                       : "The following areas contain this problematic parent formula: " + textWithFormulas);
         }

         /// <summary>
         /// Finds where one query feedback entry occurs in this layout and writes a performance
         /// message listing those places. Returns true when something was found, so the entry
         /// counts as processed, and false otherwise. The five Group By selection formulas are
         /// treated as processed with no message.
         /// </summary>
         internal bool AddDiagnosticForQueryFeedback([NotNull] string textWithFormulas,
                                                     [CanBeNull] string formulaDCEAborted)
         {
            List<string> outputList = new List<string>();
            if (formulaDCEAborted == null)
            {
               bool optimizeCancelled = textWithFormulas ==
                                        ReportQueryFeedback.QueryOptimizationCancelledForDetailByFirm.ToString();
               bool optimizeFailed =
                  textWithFormulas == ReportQueryFeedback.FailedToOptimizeDetailSummaryCalculations.ToString();
               CustomReportLayout customLayout = _customReport._customLayout;
               ReportSection groupHeaderInner = customLayout.GetGroupHeaderInner();
               ReportSection groupFooterMatch = customLayout.GetGroupFooterMatch(groupHeaderInner);
               bool groupFooterCountsSum = false;
               // For a cancelled optimization, numeric TextBoxes without summary properties are
               // listed. For a failed one, TextBoxes whose aggregate cannot become a query are
               // listed, and the inner group footer as well when neither it nor its header has any
               // summary TextBox.
               foreach (Section section in customLayout.Report.Sections.Cast<Section>()
                                                       .Where(s => s.IsReportHeaderOrFooter() || s.IsGroupHeaderOrFooter()))
               {
                  bool isGroupHeaderOrFooter = section.Name == groupHeaderInner.Name ||
                                               section.Name == groupFooterMatch.Name;
                  foreach (TextBox textBox in section.Controls.OfType<TextBox>())
                  {
                     string formula = (string) textBox.Tag;
                     if (optimizeCancelled)
                     {
                        if (textBox.HasNoSummaryProperties() &&
                            !CustomFormula.ContainsReferencingFormula(formula) &&
                            PracticeFormulaUtility.FormulaIsNumericDataType(formula,
                                                                            _customReport.FormulaEngine, true))
                        {
                           outputList.Add(textBox.SectionNameDotControlName());
                        }
                     }
                     else if (optimizeFailed && !textBox.HasNoSummaryProperties())
                     {
                        // Find first group footer that summarizes the detail group
                        if (isGroupHeaderOrFooter)
                        {
                           groupFooterCountsSum = true;
                        }

                        // Add only the match types for which query expressions cannot
                        // be generated.
                        string aggregateFunction = SummaryGroupOptimizer.GetAggregateFunction(_customReport, textBox);
                        if (!PracticeFormulaUtility.AggregateFunctionIsValidForQuery(aggregateFunction, formula,
                                                                                     _customReport.FormulaEngine))
                        {
                           outputList.Add(textBox.SectionNameDotControlName());
                        }
                     }
                  }
               }
               if (optimizeFailed && !groupFooterCountsSum)
               {
                  outputList.Add(groupFooterMatch.Name);
               }
            }
            else
            {
               if (textWithFormulas == formulaDCEAborted)
               {
                  if (textWithFormulas == "[Group By Selection(1) = \"\"]" ||
                      textWithFormulas == "[Group By Selection(1) = \"Group by:  Date/Time\"]" ||
                      textWithFormulas == "[Group By Selection(1) <> \"Group by:  Date/Time\"]" ||
                      textWithFormulas == "[Group By Sort On(1) <> \"Date/Time\"]" ||
                      textWithFormulas == "[Group By Sort On(1) = \"Date/Time\"]")
                  {
                     return true;
                  }
               }
               // An aborted formula is traced to every section PrintWhen, control PrintWhen and
               // TextBox formula that equals it exactly.
               foreach (ReportSection reportSection in _customReport._customLayout.Sections)
               {
                  if (reportSection.PrintWhen == textWithFormulas)
                  {
                     outputList.Add(reportSection.Name + ".PrintWhen");
                  }
                  foreach (ReportControl reportControl in reportSection.Controls)
                  {
                     if (reportControl.PrintWhen == textWithFormulas)
                     {
                        outputList.Add(reportControl.Control.SectionNameDotControlName() +
                                       ".PrintWhen");
                     }
                     if (reportControl.ControlType == ReportControlType.TextBox &&
                         (string) reportControl.Control.Tag == textWithFormulas)
                     {
                        outputList.Add(reportControl.Control.SectionNameDotControlName() +
                                       ".OutputValue");
                     }
                  }
               }
            }
            if (outputList.Count == 0)
            {
               return false;
            }
            BeginNextDiagnostic();
            _diagnostics.AppendLine(GetPerformanceMessage(textWithFormulas, formulaDCEAborted, outputList));
            foreach (string value in outputList)
            {
               _diagnostics.AppendLine("--  " + value);
            }
            return true;
         }

         [NotNull]
         internal static string PrependDiagnosticForQueryFeedback(string textWithFormulas,
                                                                  string formulaDCEAborted, [NotNull] string diagnostics)
         {
            // Used for feedback no report claimed: the generic message, a blank line, then the
            // existing diagnostics.
            string generatedMessages = GetPerformanceMessage(textWithFormulas, formulaDCEAborted);
            return StringFormatter.Format("{0}{1}{1}{2}", generatedMessages, Environment.NewLine,
                                          diagnostics);
         }
      }

      /// <summary>
      /// Frees memory from rows that are already printed. Rows are deleted as they fall behind, and
      /// every _rowDeleteBatchSize deletions AcceptChanges removes them from the table.
      /// </summary>
      private class FetchDataEmancipator
      {
         #region Constants

         /// <summary>
         /// The main report deletes the row this many places behind the current index, well clear
         /// of the three-row window.
         /// </summary>
         private const int rowDeleteCushion = 10;

         private const int releaseRowsCount = 10;
         /// <summary>
         /// Release happens only when the batch size, (rows - 10) / 10 in integer division, reaches
         /// 20, which means 210 or more rows. Example: 1010 rows give a batch of 100; 209 rows give
         /// 19, and nothing is released.
         /// </summary>
         private const int minimumBatchSize = 20;

         #endregion

         #region Fields

         private readonly Stopwatch _stopwatch;
         private readonly int _rowDeleteBatchSize;
         private int _rowDeleteCount;
         private long _totalMemoryReleased;

         #endregion

         #region Constructors

         internal FetchDataEmancipator([NotNull] DataRowCollection resultRows)
         {
            _stopwatch = new Stopwatch();
            _rowDeleteBatchSize = (resultRows.Count - rowDeleteCushion)/releaseRowsCount;
         }

         #endregion

         #region Internal Methods

         /// <summary>
         /// Deletes the row ten behind the current one and clears its slot in the array, so the
         /// array no longer refers to it either.
         /// </summary>
         internal void ReleaseRowsForMainReport([NotNull] DataRow[] resultRows, int rowCount)
         {
            int previousRowDelete = rowCount - rowDeleteCushion;
            if (ShouldReleaseRows && previousRowDelete >= 0)
            {
               DataRow deleteRow = resultRows[previousRowDelete];
               resultRows[previousRowDelete] = null;
               ReleaseRows(deleteRow);
            }
         }

         /// <summary>
         /// A subreport releases every row of its previous run before it fetches the rows for the
         /// next parent row.
         /// </summary>
         internal void ReleaseRowsForSubReport([NotNull] DataRow[] resultRows)
         {
            if (ShouldReleaseRows && resultRows.Length != 0)
            {
               foreach (DataRow deleteRow in resultRows)
               {
                  ReleaseRows(deleteRow);
               }
            }
         }

         #endregion

         #region Private Methods

         private bool ShouldReleaseRows
         {
            get { return _rowDeleteBatchSize >= minimumBatchSize; }
         }

         private void ReleaseRows([NotNull] DataRow deleteRow)
         {
            // The difference between the two DebugTestGarbageCollect results is added to
            // _totalMemoryReleased, and the stopwatch times only AcceptChanges.
            deleteRow.Delete();
            #region Erase memory
            if (++_rowDeleteCount%_rowDeleteBatchSize == 0)
            {
               // The deletion marks the rows as deleted, and the AcceptChanges actually
               // destroys the data so that memory is released.
               _totalMemoryReleased += ReportOutputUtility.DebugTestGarbageCollect();
               _stopwatch.Start();

               DataTable deleteTable = deleteRow.Table;
               deleteTable.AcceptChanges();
               _stopwatch.Stop();
               _totalMemoryReleased -= ReportOutputUtility.DebugTestGarbageCollect();
            }
            #endregion
         }
         #endregion
      }

      #endregion
   }
}
