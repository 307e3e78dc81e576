/*
 * Keeps a generated ActiveReports document after generation by saving it to a uniquely named .rdf
 * file in the report output temporary folder, then reloads it on demand as a fresh Document. The
 * constructor copies keys, date and title from the report request row and saves either the normal
 * or the Excel document. For custom reports it also records drill-downs, whether there are charts,
 * and trial-license status. Saves and loads retry up to three times on file errors, pausing about
 * 100 ms between tries. A disposed temporary folder is treated as application shutdown through
 * TerminateReportGeneratorThreadsException. Each file path is assigned once, and the finalizer
 * deletes both files.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Drawing.Printing;
using System.Security;
using System.Threading;
using TelveTro.Common;
using TelveTro.Practice.Reports.Custom;
using TelveTro.Practice.AppCommon;
using JetBrains.Annotations;
using DataDynamics.ActiveReports.Viewer;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Document;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Reports.ReportOutput {
   internal class CachedGeneratedReport {
      private readonly ReportType _reportType;
      /// <summary>
      /// DBNull.Value when there is no request row. A blank report built from an original copies
      /// the original's key instead.
      /// </summary>
      private readonly object _reportRequestKey;
      private readonly object _contactKey;
      private readonly object _clientKey;
      private readonly object _invoiceKey;
      private readonly DateTime _reportDate;
      private readonly string _reportTitle;
      /// <summary>
      /// The document name with the not-cached marker removed, used by
      /// ReportDocumentName.IsSameDocument to match a Document back to this report.
      /// </summary>
      private readonly string _documentNameGuid;
      /// <summary>
      /// Assigned once by SaveReportDocument. After SetExcelDocumentToNormalVersion, _excelFilePath
      /// may point at this same file.
      /// </summary>
      private string     _documentFilePath;
      private string     _excelFilePath;
      /// <summary>
      /// Filled only for a CustomReport shown in a viewer; otherwise null, and GetDrillDown then
      /// returns null.
      /// </summary>
      private readonly SortedDictionary<Guid, DrillDownBase> _previewDrillDowns;
      private readonly bool _isTrialReport;
      private readonly PaperKind _paperKind;
      private readonly float _paperHeight;
      private readonly float _topMargin;
      private bool       _isCachedBlankReport;
      
      /// <summary>
      /// On the third failing try the exception is rethrown rather than retried.
      /// </summary>
      private const int MaxAttemptsForTempFileIO = 3;

      /// <summary>
      /// Constructor for blank reports: it saves the normal document and then points the Excel path
      /// at the same file, so both outputs read one .rdf.
      /// </summary>
      internal CachedGeneratedReport(ActiveReport report, CachedGeneratedReport blankOriginal = null)
         : this(report, ReportType.Unspecified, null, null, false) {
         if (blankOriginal != null)
            _reportRequestKey = blankOriginal._reportRequestKey;
         SetExcelDocumentToNormalVersion();
      }

      private readonly bool _hasNoCharts = true;
      
      /// <summary>
      /// Without a request row, the keys become DBNull.Value, the date becomes today and the title
      /// becomes the document name. With a row, report_date must be a DateTime and report_title a
      /// string, or the casts throw.
      /// </summary>
      internal CachedGeneratedReport(ActiveReport report, ReportType reportType, DataRow reportRequest, Viewer viewer, bool outputToExcel) {
         var hasDataRow = reportRequest != null;
         _reportType = reportType;
         _reportRequestKey = hasDataRow ? reportRequest["report_request_KEY"] : DBNull.Value;
         _contactKey = hasDataRow ? reportRequest["contact_KEY"] : DBNull.Value;
         _clientKey = hasDataRow ? reportRequest["client_KEY"] : DBNull.Value;
         _invoiceKey = hasDataRow ? reportRequest["invoice_KEY"] : DBNull.Value;
         _reportDate = hasDataRow ? (DateTime)reportRequest["report_date"] : DateTime.Today;
         _reportTitle = hasDataRow ? (string)reportRequest["report_title"] : report.Document.Name;
         _documentNameGuid = ReportDocumentName.GetCachedDocumentName(report.Document);
         _paperKind = report.PageSettings.PaperKind;
         _paperHeight = report.GetPaperHeight();
         _topMargin = report.PageSettings.Margins.Top;
         ZoomFactor = 1;
         CurrentPageNumber = 1;
         PrintInfo = new PrintInfo();
         // Only one of the two files is written here; the other path stays null until
         // SaveExcelDocument or SetExcelDocumentToNormalVersion runs.
         if (outputToExcel) {
            SaveExcelDocument(report);
         }
         else {
            SaveNormalDocument(report, viewer);
         }
         
         var customReport = report as CustomReport;

         if (customReport != null) {
            if (viewer != null) {
               _previewDrillDowns = customReport.PreviewDrillDowns;
            }

            _hasNoCharts = customReport.HasNoCharts;

            try {
               _isTrialReport = ReportLicenseManager.Instance.IsReportForTrialLicense(customReport.CustomLayout);
            }
            catch (TypeInitializationException errInit) {
               var innerException = errInit.InnerException;

               // Only one case is converted: the license manager's static setup failing with a
               // SecurityException from TelveTro.Common.Security because no authorization token
               // was in effect. Every other initialization failure is rethrown unchanged.
               if (errInit.TypeName != "TelveTro.Practice.Reports.ReportOutput.ReportLicenseManager" ||
                   innerException == null                                                                        ||
                   !(innerException is SecurityException)                                                        ||
                   innerException.Source != "TelveTro.Common.Security"                                  ||
                   innerException.Message != "No current authorization token in effect.") {
                  throw;
               }

               // A missing authorization token is treated like shutdown, so generator threads stop
               // instead of logging an error.
               throw new TerminateReportGeneratorThreadsException(DoNotTranslate.TerminateThreads_NoCurrentAuthorizationToken);
            }
         }
      }

      /// <summary>
      /// Deletes both temporary files. When both paths name the same file, the second call finds no
      /// file and skips the delete.
      /// </summary>
      ~CachedGeneratedReport() {
         DeleteReportDocument(_documentFilePath);
         DeleteReportDocument(_excelFilePath);
      }

      internal ReportType ReportType {get {return _reportType;}}
      internal object ReportRequestKey {get {return _reportRequestKey;}}
      internal object ContactKey {get {return _contactKey;}}
      internal object ClientKey {get {return _clientKey;}}
      internal object InvoiceKey {get {return _invoiceKey;}}
      internal DateTime ReportDate {get {return _reportDate;}}
      internal string ReportTitle {get {return _reportTitle;}}
      internal string DocumentNameGuid {get {return _documentNameGuid;}}
      internal bool HasNoCharts {get {return _hasNoCharts;}}
      internal float PaperHeight {get {return _paperHeight;}}
      internal float TopMargin {get {return _topMargin;}}
      internal float ZoomFactor {get; set;}
      internal int CurrentPageNumber {get; set;}
      internal int NormalPageOffset {get; set;}
      internal int ScrollPageOffset {get; set;}
      [NotNull]
      internal PrintInfo PrintInfo {get; private set;}
      [CanBeNull]
      internal static CachedGeneratedReport GetCachedBlankReport(CachedGeneratedReport blankOriginal = null) {
         ActiveReport blankReport;
         var blankReportTitle = DoNotTranslate.BlankReport_Title;

         if (blankOriginal == null || blankOriginal.ReportTitle == blankReportTitle) {
            blankReport = ReportUtility.GenerateSimpleReport(blankReportTitle, null, null);
         } else {
            blankReport = new ErrorReport(blankOriginal.ReportTitle, ReportStrings.Error_CachedReportFileHasBeenDeleted, ReportStrings.Error_CachedReportFileHasBeenDeletedSuggestion);
            blankReport.Generate(blankOriginal.ReportTitle, false);
         }

         try {
            // The object initializer sets the blank flag after the constructor has already saved
            // the document.
            return new CachedGeneratedReport(blankReport, blankOriginal){_isCachedBlankReport = true};
         }
         catch (TerminateReportGeneratorThreadsException) {
            // Nothing else to do since the application has shut down; catching it here
            // keeps this exception from being logged.
         }
         return null;
      }

      internal static void VerifyCachedBlankReport([NotNull]CachedGeneratedReport cachedBlankReport) {
         // Only instances created through GetCachedBlankReport pass this check.
         if (!cachedBlankReport._isCachedBlankReport) {
            throw new ArgumentException(DoNotTranslate.BlankReport_IsNot);
         }
      }

      internal DrillDownBase GetDrillDown(string hyperLink) {
         Guid guid;
         
         DrillDownBase drillDown;

         // The hyperlink must be a Guid in "D" format (hyphenated, no braces). Any other text, or
         // an unknown Guid, yields null.
         if (_previewDrillDowns != null && Guid.TryParseExact(hyperLink, "D", out guid) && _previewDrillDowns.TryGetValue(guid, out drillDown)) {
            return drillDown;
         }
         return null;
      }

      internal void SetExcelDocumentToNormalVersion() {
         // Requires that the normal document is saved and the Excel path is still unset; otherwise
         // it throws.
         if (_excelFilePath != null || _documentFilePath == null) {
            throw new InvalidOperationException();
         }
         
         // Faster than making another copy of the temporary .rdf file
         // since the file won't be deleted until the document/this
         // object is disposed and finalized.
         _excelFilePath = _documentFilePath;
      }

      internal void SaveExcelDocument(ActiveReport report) {
         SaveReportDocument(ref _excelFilePath, report, null);          
      }

      private void SaveNormalDocument(ActiveReport report, Viewer viewer) {
         SaveReportDocument(ref _documentFilePath, report, viewer);
      }

      internal Document GetDocumentWithTrialWatermark(bool getExcelDocument) {
         var document = NewDocumentLoadedFromTempFile(getExcelDocument);
         // Null here means the temporary folder was gone during loading.
         return document == null ? null : GetDocumentWithTrialWatermark(document);
      }

      internal Document GetDocumentWithTrialWatermark(Document document) {
         // For trial reports, one overlay page is built from the first page's orientation and
         // size. It carries the TRIAL text in 80-point Arial, centered, and is laid over every
         // page.
         if (_isTrialReport) {
            Page overlayPage = null;
            for (var i = 0; i < document.Pages.Count; i++) {
               var page = document.Pages[i];
               if (overlayPage == null) {
                  overlayPage = new Page {
                     Font = new Font("Arial", 80),
                     ForeColor = Color.Black,
                     TextAlignment = TextAlignment.Center,
                     VerticalTextAlignment = VerticalTextAlignment.Middle,
                     Orientation = page.Orientation,
                     Width = page.Width,
                     Height = page.Height
                  };
                  overlayPage.DrawText(ReportStrings.Output_TRIAL, new RectangleF(new PointF(0, 0), new SizeF(page.Width, page.Height)));
               }
               page.Overlay(overlayPage);
            }
         }

         // These settings apply to every document, trial or not, and change and return the same
         // instance.
         document.Name = _reportTitle;
         document.UserPreferences.HyperLinkForeColor = Color.Black;
         document.UserPreferences.HyperLinkUnderline = false;

         return document;
      }

      internal Document NewDocumentLoadedFromTempFile(bool getExcelDocument) {
         var readFilePath = getExcelDocument ? _excelFilePath : _documentFilePath;
         // Throws if the requested file was never saved, for example when asking for the Excel
         // document of a report saved only in normal form.
         if (readFilePath == null) {
            throw new ArgumentException(ReportStrings.Error_CachedReportFileDoesNotExist);
         }

         if (ReportOutputManager.GetTemporaryFolderPath() == null) {
            return null; // something is wrong; the application is shutting down
         }

         var document = CreateDocument();
         // Tries 1 and 2 pause and retry on a missing directory or file. Try 3 adds the report
         // title to the exception data and rethrows.
         for (var waitCount = 1; waitCount <= MaxAttemptsForTempFileIO; waitCount++) {
            // Sometimes the OutputPanel object gets disposed after the
            // temporary folder is disposed when the application is exiting.
            try {
               document.Load(readFilePath);
            }
            catch (DirectoryNotFoundException errDir) {
               if (ReportOutputManager.GetTemporaryFolderPath() == null) {
                  return null; // something is wrong; the application is shutting down
               }

               if (!YieldAndBlockThisThread(waitCount, errDir)) {
                  throw;
               }
               continue;
            }
            
            catch (FileNotFoundException errFile) {
               if (!YieldAndBlockThisThread(waitCount, errFile)) {
                  throw;
               }
               continue;
            }
            // Leaves the loop after the first successful load.
            break;
         }

         return document;
      }

      internal Document CreateDocument() {
         // An empty document named and sized like the cached report. NewDocumentLoadedFromTempFile
         // fills it from the .rdf file.
         var document = new Document{Name = _documentNameGuid};
         document.SetPrinterPaperKind(_paperKind);
         return document;
      }

      /// <summary>
      /// Returns false only when waitCount equals MaxAttemptsForTempFileIO, after tagging e with
      /// the report title. Otherwise it yields, sleeps 100 ms and returns true. With waitCount 0 it
      /// just pauses.
      /// </summary>
      private bool YieldAndBlockThisThread(int waitCount, Exception e) {
         if (waitCount == MaxAttemptsForTempFileIO) {
            if (e != null ) {
               ErrorReport.AddReportInfoToExceptionData(e, ReportTitle, null);
            }
            return false;
         }

         Thread.Sleep(0);
         Thread.Sleep(100);
         return true;
      }

      private void SaveReportDocument(ref string documentFilePath, ActiveReport report, Viewer viewer) {
         // A path can be saved to only once. A second save of the same kind throws.
         if (documentFilePath != null) {
            throw new InvalidOperationException(ReportStrings.Error_CachedReportFileAlreadySavedOnce);
         }

         YieldAndBlockThisThread(0, null);
         // The file name is a new Guid, for example "<temp folder>\<guid>.rdf". It is assigned
         // before any save attempt, so the path stays set even if every attempt fails.
         documentFilePath = InvariantCulture.Format(GetTemporaryFolderPathOrThrowTerminateReportGeneratorThreadsException() + "\\{0}.rdf", Guid.NewGuid());

         // Spins until ActiveReports finishes building the document, because saving a document
         // still in progress would be incomplete.
         while (report.Document.InProgress) {
            Thread.Sleep(0);
         }

         for (var waitCount = 1; waitCount <= MaxAttemptsForTempFileIO; waitCount++) {
            // Sometimes the OutputPanel object gets disposed after the
            // temporary folder is disposed when the application is exiting.
            try {
               SaveReportDocumentOnViewerThread(documentFilePath, report, viewer);
               // After a successful save, the not-cached marker is stripped from the live
               // document's name.
               report.Document.Name = ReportDocumentName.GetCachedDocumentName(report.Document);
            }
            catch (DirectoryNotFoundException e1) {
               // Throws the termination exception if the folder was disposed. Otherwise the
               // missing directory is treated as transient.
               GetTemporaryFolderPathOrThrowTerminateReportGeneratorThreadsException();
               if (!YieldAndBlockThisThread(waitCount, e1)) {
                  throw;
               }
               continue;
            }
            
            catch (InvalidOperationException e2) {
               if (!YieldAndBlockThisThread(waitCount, e2)) {
                  throw;
               }
               continue;
            }

            catch (IOException e3) {
               // Sometimes there is an exception when an .rdf file is opened to save (exception IO with the code E_ACCESSDENIED (0x80070005)).
               // This happens with "The process cannot access the file XXX because it is being used by another process." or 
               // "Access to the path 'XXX' is denied. This could be due to incorrect file permissions or the file being locked by another process."
               if (!StringOrdinal.Contains(e3.Message, ".rdf' ") || !YieldAndBlockThisThread(waitCount, e3)) {
                  throw;
               }
               continue;
            }
            
            break;
         }
      }

      private static void SaveReportDocumentOnViewerThread(string documentFilePath, ActiveReport report, Viewer  viewer) {
         // Invoke runs the save synchronously on the viewer's UI thread when called from another
         // thread. With no viewer it saves on the current thread.
         if (viewer != null && viewer.InvokeRequired) {
            viewer.Invoke(new Action<string, ActiveReport, Viewer>(SaveReportDocumentOnViewerThread), documentFilePath, report, viewer);
         }
         else {
            report.Document.Save(documentFilePath);
         }
      }

      private static void DeleteReportDocument(string documentFilePath) {
         // Null or already-deleted paths are ignored.
         if (documentFilePath != null && File.Exists(documentFilePath)) {
            DirectoryTools.DeleteFileSafely(documentFilePath);
         }
      }

      private static string GetTemporaryFolderPathOrThrowTerminateReportGeneratorThreadsException() {
         var temporaryFolderPath = ReportOutputManager.GetTemporaryFolderPath();
         // A null folder path means the output manager's temporary folder has been disposed.
         if (temporaryFolderPath == null) {
            throw new TerminateReportGeneratorThreadsException(DoNotTranslate.TerminateThreads_TemporaryFolderHasBeenDisposed);
         }
         return temporaryFolderPath;
      }
   }

   [Serializable]
   internal class TerminateReportGeneratorThreadsException : Exception {
      /// <summary>
      /// The message is the reason, two spaces, then the shutdown note.
      /// </summary>
      internal TerminateReportGeneratorThreadsException(string terminateReason) : 
         base(terminateReason + "  " + DoNotTranslate.TerminateThreads_AssumeApplicationHadShutDown) {
      }
   }
}
