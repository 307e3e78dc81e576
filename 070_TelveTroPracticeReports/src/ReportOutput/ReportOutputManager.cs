/*
 * Sends generated reports to the destinations chosen in a print options dialog, such as printer,
 * file cabinet, file, email and document storage. Static helpers look up printers, turn Win32
 * print errors into user messages and show message boxes on the UI thread. For a batch, the dialog
 * result feeds Initialize, the sender builds request rows, and a generation thread fills
 * _cachedGeneratedReports while a modal progress dialog blocks the UI thread. Once the first
 * report is cached, an output thread follows it index by index. Cancel sets _progressCanceled and
 * closes the dialog, and both loops check that flag; each thread's finalize step is marshalled
 * back to the sender's thread.
 */
#region Using Directives

using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing.Printing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using JetBrains.Annotations;

using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Log;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.ProgressIndicator;
using TelveTro.Common.Security;
using TelveTro.Practice.AppCommon;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Integration.GoFileRoom;
using TelveTro.Practice.Integration.Portal;
using TelveTro.Practice.Reports.ReportViewer;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Document;
using CyvaVio.Authenticator.Desktop;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Reports.Variables.DataEnumerations;
using ReportExportType = TelveTro.Practice.AppCommon.Constants.ReportExportType;

#endregion Using Directives

namespace TelveTro.Practice.Reports.ReportOutput
{
   /// <summary>
   /// Each instance serves one dialog-and-output run: the static entry points create it privately
   /// and dispose it through using.
   /// </summary>
   public sealed class ReportOutputManager : IDisposable
   {
      /// <summary>
      /// Serializes closing, updating and disposing the progress dialog between the UI thread and
      /// both worker threads.
      /// </summary>
      private readonly object _progressIndicatorDialogLock = new object();
      /// <summary>
      /// Separate clones per thread: report generation uses the first, while ReportOutputUtility
      /// and the portal update use the second (or a clone of it).
      /// </summary>
      private readonly IDataService _dataServiceGenerateThread, _dataServiceOutputThread;
      private       ReportBatchManager       _reportBatchManager;
      private       ReportOutputSelections   _reportOutputSelections;
      private       Control                  _reportOutputSender;
      private       ReportOutputUtility      _reportOutputUtility;
      private       DataSet                  _reportInformation;
      private       DataRowCollection        _reportRequestRows;
      /// <summary>
      /// Appended only by the generation thread and read by index by the output thread, so its
      /// count only grows during a run.
      /// </summary>
      private       ArrayList                _cachedGeneratedReports;
      /// <summary>
      /// Set by the cancel handler; checked by both worker loops, by progress updates and before
      /// each finalize step.
      /// </summary>
      private       bool                     _progressCanceled;
      private       ProgressIndicatorDialog  _progressIndicatorDialog;
      /// <summary>
      /// Non-null only while timing logging is enabled; it is closed and cleared the first time the
      /// progress dialog is closed.
      /// </summary>
      private       StreamWriter             _outputReportTimings;
      /// <summary>
      /// Null until the first ReportUpdateDataException, then accumulates the merged error data of
      /// every failing request.
      /// </summary>
      private       DataSet                  _updateDataWithErrors;
      private       bool                     _isDisposed, _isDisposing;
      /// <summary>
      /// Volatile so the output thread sees the flag the generation thread sets, which lets it stop
      /// waiting when fewer reports were cached than requested.
      /// </summary>
      private       volatile bool            _reportGenerationDone;

      /// <summary>
      /// Private so that instances come only from the static entry points; both data service clones
      /// are taken from the current service at construction.
      /// </summary>
      private ReportOutputManager()
      {
         IDataService dataService = ServiceManager.CurrentDataService;

         _dataServiceGenerateThread = dataService.Clone();
         _dataServiceOutputThread   = dataService.Clone();
      }

      #region Dispose Pattern

      /// <summary>
      /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
      /// </summary>
      public void Dispose()
      {
         // Repeated or re-entrant calls do nothing once disposal has started or finished.
         if (_isDisposed || _isDisposing)
            return;

         try
         {
            _isDisposing = true;

            if (_progressIndicatorDialog != null && _progressIndicatorDialog.IsDisposed)
               _progressIndicatorDialog.Dispose();
         }
         finally
         {
            _isDisposed  = true;
            _isDisposing = false;
         }
      }

      #endregion Dispose Pattern

      /// <summary>
      /// Queries the contact by key and returns its row; when no row exists it logs and throws
      /// InvalidOperationException with the brand name and key in the message. contactKey must hold
      /// a boxed int for the cast to succeed.
      /// </summary>
      [NotNull]
      public static DataRow GetContactRowForDocumentStorage(ICommonDataService dataService, object contactKey, string brandName)
      {
         DataRow contactRow = dataService.QueryRow(Entities.Contact.Restrict(Fields.ContactKey == (int)contactKey));
         if (contactRow == null)
         {
            string message = CurrentCulture.Format(ReportStrings.ErrorFormat_FileCabinetInvalidKey, brandName, "contact_KEY", contactKey);
            Logger.Info(message);
            throw new InvalidOperationException(message);
         }

         return contactRow;
      }

      /// <summary>
      /// Batch entry point: returns false when the dialog is cancelled or no report requests were
      /// built, otherwise true once the progress dialog has closed.
      /// </summary>
      public static bool ShowOptionsAndOutputReports(Control reportOutputSender, ReportType reportType = ReportType.TaxPrep)
      {
         using (ReportOutputManager reportOutputManager = new ReportOutputManager())
         {
            using (PrintOptionsForm printOptionsForm = PrintOptionsForm.Create(true, reportType))
            {
               return reportOutputManager.ShowDialogAndProcessReports(printOptionsForm, reportOutputSender);
            }
         }
      }

      internal static bool IsValidPageRange(string pagesText, int pagesCount)
      {
         // Validates the page text against pagesCount with no source document; the range is valid
         // when at least one page results, and the document is disposed at once.
         using (Document pageRangeDocumentValidated = ReportOutputUtility.GetPageRangeDocumentValidated(pagesText, pagesCount, null, null))
            return (pageRangeDocumentValidated.Pages.Count > 0);
      }

      internal static bool GotInstalledPrinters(PrinterSettings.StringCollection installedPrinters)
      {
         return (installedPrinters != null) && (installedPrinters.Count > 0);
      }

      /// <summary>
      /// Returns the installed printer whose name matches the stored one, ignoring case, spelled as
      /// installed: stored "hp laser" with installed "HP Laser" gives "HP Laser". Returns null when
      /// no printers are installed.
      /// </summary>
      internal static string GetPrinterName(PrinterSettings.StringCollection installedPrinters, DataRow printOptionsRow, string printerNameColumnName)
      {
         string printerName = null;
         if (GotInstalledPrinters(installedPrinters))
         {
            if (printOptionsRow != null)
            {
               string printerNameStored = (string)printOptionsRow[printerNameColumnName];

               foreach (string installedPrinter in installedPrinters)
               {
                  if (StringOrdinal.EqualsIgnoreCase(installedPrinter, printerNameStored))
                  {
                     printerName = installedPrinter;
                     break;
                  }
               }
            }

            // No stored row or no match falls back to the default printer of a new PrintDocument.
            if (printerName == null)
               printerName = new PrintDocument().PrinterSettings.PrinterName;
         }
         return printerName;
      }

      /// <summary>
      /// Returns null for the listed Win32 errors, warning the user first when a control is given;
      /// any other Win32 error is rethrown.
      /// </summary>
      internal static PrinterSettings.StringCollection GetInstalledPrinters(Control control)
      {
         try
         {
            return PrinterSettings.InstalledPrinters;
         }
         catch (Win32Exception win32Exception)
         {
            if (win32Exception.NativeErrorCode == 122     // ERROR_INSUFFICIENT_BUFFER
             || win32Exception.NativeErrorCode == 1726    // RPC_S_CALL_FAILED   functions called on network printer
             || win32Exception.NativeErrorCode == 1727    // RPC_S_CALL_FAILED_DNE
             || win32Exception.NativeErrorCode == 1722    // RPC_S_SERVER_UNAVAILABLE
               )
            {
               if (control != null)
                  ShowMessageBox(ReportStrings.Error_FailedToRetrieveInstalledPrinters, control, MessageBoxButtons.OK, MessageBoxIcon.Warning);
               return null;
            }

            throw;
         }
      }

      /// <summary>
      /// Returns a permission message for the listed Win32 codes, an invalid-printer message for
      /// InvalidPrinterException, and null for anything else so callers know it was not handled
      /// here.
      /// </summary>
      internal static string GetPrintPermissionMessage(Exception exception, string printerName, string failureText)
      {
         Win32Exception win32Exception = exception as Win32Exception;
         if (win32Exception != null)
         {
            if (win32Exception.NativeErrorCode == 3003
             || win32Exception.NativeErrorCode == 5       // ERROR_ACCESS_DENIED
             || win32Exception.NativeErrorCode == 0       // ERROR_SUCCESS
             || win32Exception.NativeErrorCode == 87      // ERROR_INVALID_PARAMETER
             || win32Exception.NativeErrorCode == 109     // ERROR_BROKEN_PIPE
               )
            {
               return PrinterError.GetPrintPermissionMessage(printerName, failureText, false) + Environment.NewLine + Environment.NewLine + ControlStrings.Error_NetworkPrintPermission;
            }
         }
         else
         {
            var invalidPrinterException = exception as InvalidPrinterException;
            if (invalidPrinterException != null)
               return PrinterError.GetInvalidPrinterMessage(printerName, failureText, invalidPrinterException);
         }

         return null;
      }

      /// <summary>
      /// Returns null when the temporary folder instance has already been disposed.
      /// </summary>
      internal static string GetTemporaryFolderPath()
      {
         try
         {
            return TemporaryFolder.Instance.FolderPath;
         }
         catch (ObjectDisposedException)
         {
            return null;
         }
      }

      /// <summary>
      /// Generates each request synchronously on the caller's thread with the given data service
      /// and passes it to outputReport when that is non-null. The first null report stops the loop
      /// and returns false; reports before it have already been output.
      /// </summary>
      internal static bool OutputReportRequests(IDataService dataService, DataSet reportInformation, ReportBatchManager reportBatchManager, GenerateType generateType, Action<CachedGeneratedReport> outputReport)
      {
         ReportDataContext.SetReportBatchManager(reportInformation, reportBatchManager);

         DataRowCollection reportRequestRows = reportInformation.Tables["ReportRequest"].Rows;
         foreach (DataRow reportRequestRow in reportRequestRows)
         {
            Configure.MarkStillActive();

            // No prefetched update data is passed, unlike the batch generation thread.
            const DataSet prefetchUpdateData = null;
            CachedGeneratedReport cachedReport =
               ReportGenerator.GetCachedGeneratedReport(dataService, reportRequestRow, reportInformation, prefetchUpdateData, null, generateType);

            if (cachedReport == null)
               return false;

            if (outputReport != null)
               outputReport(cachedReport);
         }

         return true;
      }

      public static void SendReportToPrinter(ActiveReport report, Control reportOutputSender)
      {
         SendReportToPrinter(new CachedGeneratedReport(report, null), reportOutputSender);
      }

      /// <summary>
      /// Reads only the printer name stored for the current staff member, resolves it against
      /// installed printers and prints. The name passed on is null when no printers are installed.
      /// </summary>
      internal static void SendReportToPrinter(CachedGeneratedReport cachedReport, Control reportOutputSender)
      {
         using (new TemporaryWaitCursor())
         {
            ICommonDataService commonDataService = ServiceManager.CurrentDataService;

            Expression       printOptionsExpression   = Entities.PrintOption.Restrict(Fields.StaffKey == ServiceManager.CurrentAuthorization.StaffKey);
            DataRow          printOptionsRow          = commonDataService.QueryRow(printOptionsExpression.DropAllBut(Fields.PrinterName));
            PrinterSettings.StringCollection printers = GetInstalledPrinters(reportOutputSender);
            string           printerName              = GetPrinterName(printers, printOptionsRow, Fields.PrinterName.Name);
            ReportOutputUtility.OutputToPrinter(cachedReport, reportOutputSender, printerName);
         }
      }

      internal static void ShowOptionsAndOutputReport(ActiveReport report, Control reportOutputSender)
      {
         ShowOptionsAndOutputReport(new CachedGeneratedReport(report, null), reportOutputSender);
      }

      /// <summary>
      /// Page range options are enabled only when the sender is a MultiReportViewer; otherwise the
      /// form is created as possibly showing a single report.
      /// </summary>
      internal static void ShowOptionsAndOutputReport(CachedGeneratedReport cachedReport, Control reportOutputSender)
      {
         using (ReportOutputManager reportOutputManager = new ReportOutputManager())
         {
            MultiReportViewer multiReportViewer = reportOutputSender as MultiReportViewer;
            bool could_be_one_report = multiReportViewer == null;

            using (PrintOptionsForm printOptionsForm = PrintOptionsForm.Create(could_be_one_report, cachedReport.ReportType))
            {
               if (!could_be_one_report)
                  printOptionsForm.EnablePageRangeOptions(multiReportViewer);

               reportOutputManager.ShowDialogAndProcessReport(printOptionsForm, reportOutputSender, cachedReport);
            }
         }
      }

      /// <summary>
      /// Returns true when a message was shown or the user cancelled, false when the caller must
      /// handle the error itself, including the commitment limit and unlisted codes. The permission
      /// check runs first, so codes it recognises never reach the branches below.
      /// </summary>
      internal static bool HandlePrintException(Exception exception, Document document, Control control, string failureText)
      {
         string printerName = document.Printer.PrinterName;
         string message = GetPrintPermissionMessage(exception, printerName, failureText);
         if (message != null)
         {
            ShowErrorMessageBox(message, control);
            return true;
         }

         Win32Exception win32Exception = exception as Win32Exception;
         if (win32Exception != null)
         {
            // Blank lines separate the failure text from the specific reason appended below.
            failureText = failureText + Environment.NewLine + Environment.NewLine;

            if (win32Exception.NativeErrorCode == 1223)    // ERROR_CANCELLED aka user canceled
               return true;
            if (win32Exception.NativeErrorCode == 1455)    // ERROR_COMMITMENT_LIMIT
               return false;

            if      (win32Exception.NativeErrorCode == 6       // ERROR_INVALID_HANDLE
                  || win32Exception.NativeErrorCode == 1775
                  || win32Exception.NativeErrorCode == 1726    // RPC_S_CALL_FAILED   functions called on network printer
                  || win32Exception.NativeErrorCode == 1727    // RPC_S_CALL_FAILED_DNE
                  || win32Exception.NativeErrorCode == 1723    // RPC_S_SERVER_TOO_BUSY
                  || win32Exception.NativeErrorCode == 1722    // RPC_S_SERVER_UNAVAILABLE
                    )
            {
               message = failureText + StringFormatter.Format(ReportStrings.ErrorFormat_FailedToOutput_PrinterMayBeOffline, printerName);
            }
            else if (win32Exception.NativeErrorCode == 21      // ERROR_NOT_READY
                  || win32Exception.NativeErrorCode == 1801    // ERROR_INVALID_PRINTER_NAME
                  || win32Exception.NativeErrorCode == 1905
                  || win32Exception.NativeErrorCode == 2       // ERROR_FILE_NOT_FOUND
                  || win32Exception.NativeErrorCode == 3       // ERROR_PATH_NOT_FOUND
                  || win32Exception.NativeErrorCode == 258     // WAIT_TIMEOUT
                    )
            {
               message = failureText + StringFormatter.Format(ReportStrings.ErrorFormat_FailedToOutput_PrinterConfigurationIssue, printerName);
            }
            else if (win32Exception.NativeErrorCode == 122)    // ERROR_INSUFFICIENT_BUFFER
            {
               message = failureText + StringFormatter.Format(ReportStrings.ErrorFormat_FailedToOutput_PrinterMayBeCorrupted, printerName);
            }
            else if (win32Exception.NativeErrorCode == 170)    // ERROR_BUSY
            {
               message = failureText + StringFormatter.Format(ReportStrings.ErrorFormat_FailedToOutput_PrinterMayNeedToTurnOff, printerName);
            }
            else if (win32Exception.NativeErrorCode == 13)     // ERROR_INVALID_DATA
            {
               message = failureText + StringFormatter.Format(ReportStrings.ErrorFormat_FailedToOutput_PrinterMayNeedToInstall, printerName);
            }
            else if (win32Exception.NativeErrorCode == 63)     // ERROR_PRINT_CANCELLED
            {
               message = failureText + StringFormatter.Format(ReportStrings.ErrorFormat_FailedToOutput_PrinterDocumentWasDeleted, document.Name);
            }

            if (message != null)
            {
               ShowErrorMessageBox(message, control);
               return true;
            }
         }
         return false;
      }

      /// <summary>
      /// Shows a message only when a control is given. UnauthorizedAccessException gets fixed text;
      /// DirectoryNotFoundException derives from IOException, so both show the exception's own
      /// message.
      /// </summary>
      internal static bool ShowOutputToFileErrorMessageBox(Exception exception, Control control)
      {
         string message = null;
         if (control != null)
         {
            if (exception is UnauthorizedAccessException)
            {
               message = ReportStrings.Error_NoPermissionToAccessDestinationFolder;
            }
            else if (exception is DirectoryNotFoundException || exception is IOException)
            {
               message = exception.Message;
            }
         }
         if (message != null)
         {
            ShowOutputToFileErrorMessageBox(message, control);
            return true;
         }
         return false;
      }

      internal static void ShowOutputToFileErrorMessageBox(string messageText, Control control)
      {
         ShowErrorMessageBox(ReportStrings.Error_FailedToOutputToFile + "  " + messageText, control);
      }

      internal static void ShowErrorMessageBox(string text, Control control)
      {
         ShowMessageBox(text, control, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }

      internal static bool ShowYesNoMessageBox(string text, Control control, MessageBoxIcon icon)
      {
         return ShowMessageBox(text, control, MessageBoxButtons.YesNo, icon) == DialogResult.Yes;
      }

      /// <summary>
      /// Off the UI thread, Invoke runs this same method on the control's thread and waits for it,
      /// so the captured dialogResult is set before it is returned. With a null control the box is
      /// shown on the current thread.
      /// </summary>
      internal static DialogResult ShowMessageBox(string text, Control control, MessageBoxButtons buttons, MessageBoxIcon icon)
      {
         DialogResult dialogResult;
         if (control != null && control.InvokeRequired)
         {
            dialogResult = DialogResult.None;
            control.Invoke(new MethodInvoker(() => dialogResult = ShowMessageBox(text, control, buttons, icon)));
         }
         else
         {
            dialogResult = MessageBox.Show(text, ReportUtility.BrandProductName, buttons, icon);
         }
         return dialogResult;
      }

      /// <summary>
      /// Valid only after Initialize has set the sender.
      /// </summary>
      private Form OwnerForm => _reportOutputSender.FindForm();

      /// <summary>
      /// Throws InvalidOperationException when the sender does not implement IReportOutputSender,
      /// which the batch path needs for building requests and post-processing.
      /// </summary>
      private IReportOutputSender ReportOutputSender
      {
         get
         {
            IReportOutputSender reportOutputSender = _reportOutputSender as IReportOutputSender;
            if (reportOutputSender == null)
               throw new InvalidOperationException();

            return reportOutputSender;
         }
      }

      /// <summary>
      /// Throws InvalidOperationException until Initialize has created the utility.
      /// </summary>
      private ReportOutputUtility ReportOutputUtility
      {
         get
         {
            if (_reportOutputUtility == null)
               throw new InvalidOperationException();

            return _reportOutputUtility;
         }
      }

      /// <summary>
      /// Must run after the dialog returns OK, because it reads the selections from the form. The
      /// batch manager is created first since the utility is built with it. Selecting online bill
      /// pay triggers a portal update that uses its own clone of the output data service.
      /// </summary>
      private void Initialize(PrintOptionsForm printOptionsForm, Control reportOutputSender)
      {
         _reportBatchManager      = ReportUtility.CreateReportBatchManager();
         _reportOutputSelections  = printOptionsForm.GetReportOutputSelections();
         _reportOutputSender      = reportOutputSender;
         _reportOutputUtility     = new ReportOutputUtility(_reportBatchManager, _reportOutputSelections, reportOutputSender, _dataServiceOutputThread);

         if (_reportOutputSelections.OnlineBillPaySelected)
         {
            PortalUserPortalOperation.DoPortalUpdate(OwnerForm, _dataServiceOutputThread.Clone(), portalUserUpdater => portalUserUpdater.Update(true));
         }
      }

      private void ShowDialogAndProcessReport(PrintOptionsForm printOptionsForm, Control reportOutputSender, CachedGeneratedReport cachedReport)
      {
         if (printOptionsForm == null)
            throw new ArgumentNullException(nameof(printOptionsForm));
         if (reportOutputSender == null)
            throw new ArgumentNullException(nameof(reportOutputSender));
         if (cachedReport == null)
            throw new ArgumentNullException(nameof(cachedReport));

         // Nothing is initialized or output when the dialog is cancelled.
         if (printOptionsForm.ShowDialog(reportOutputSender) == DialogResult.OK)
         {
            using (new TemporaryWaitCursor())
            {
               Initialize(printOptionsForm, reportOutputSender);

               DEBUG_ConfirmOutputToClientEmail(cachedReport);

               OutputReport(cachedReport);

               // The single-report path finalizes right after its one report, on the UI thread and
               // without worker threads.
               ReportOutputUtility.OutputFinalize();
            }
         }
      }

      private bool ShowDialogAndProcessReports(PrintOptionsForm printOptionsForm, Control reportOutputSender)
      {
         if (printOptionsForm == null)
            throw new ArgumentNullException(nameof(printOptionsForm));
         if (reportOutputSender == null)
            throw new ArgumentNullException(nameof(reportOutputSender));

         if (printOptionsForm.ShowDialog(reportOutputSender) != DialogResult.OK)
            return false;

         using (new TemporaryWaitCursor())
         {
            Initialize(printOptionsForm, reportOutputSender);
            // Requests are built after Initialize, and the batch manager is attached to them
            // before the missing-request check.
            _reportInformation = ReportOutputSender.BuildReportRequests();
            ReportDataContext.SetReportBatchManager(_reportInformation, _reportBatchManager);

            // Leaving the using block restores the cursor even on this early false return.
            if (ReportRequestBuilder.MissingReportRequests(_reportInformation))
               return false;
         }

         _reportRequestRows      = _reportInformation.Tables["ReportRequest"].Rows;
         _cachedGeneratedReports = new ArrayList();
         _progressCanceled       = false;
         // The dialog is set up but not yet shown; its cancel button is wired to the shared cancel
         // handler.
         _progressIndicatorDialog = new ProgressIndicatorDialog(null);
         {
            _progressIndicatorDialog.AllowCancel   = true;
            _progressIndicatorDialog.Owner         = OwnerForm;
            _progressIndicatorDialog.Canceled      += ProgressIndicatorDialog_Canceled;
         }
         // Timing logging is on only when that file already exists; the StreamWriter then
         // overwrites its contents.
         _outputReportTimings  = File.Exists("C:\\OutputReportTimings.txt") ? new StreamWriter("C:\\OutputReportTimings.txt") : null;

         OutputReportTimings("ProgressIndicatorDialog.ShowDialog()" + (printOptionsForm.InvokeRequired ? " -- printOptionsForm.InvokeRequired!" : string.Empty));
         // The thread starts before the dialog has a handle; updates made before then are dropped
         // by the IsHandleCreated check.
         ReportUtility.StartThread("Report Generate Thread", null, ReportGenerateThread);
         // Blocks the UI thread until the dialog is closed by output finalize, by generate
         // finalize when nothing was cached, or by cancel.
         _progressIndicatorDialog.ShowDialog();

         // Disposing under the lock means later close and update calls from worker threads see
         // IsDisposed and return.
         lock (_progressIndicatorDialogLock)
         {
            _progressIndicatorDialog.Dispose();
         }

         return true;
      }

      private void ReportGenerateThread()
      {
         // True when at least one selected destination needs paginated output: printer, file
         // cabinet, or any other destination whose output type is not Object.
         bool everySelectionSelectedIsPaginatedFormat =
    _reportOutputSelections.PrinterSelected
 || _reportOutputSelections.FileCabSelected
 || _reportOutputSelections.GoFileRoomSelected     && _reportOutputSelections.GoFileRoomOutputType     != ReportExportType.Object
 || _reportOutputSelections.DraleRenSelected && _reportOutputSelections.DraleRenOutputType != ReportExportType.Object
 || _reportOutputSelections.FileSelected           && _reportOutputSelections.FileOutputType           != ReportExportType.Object
 || _reportOutputSelections.EmailSelected          && _reportOutputSelections.EmailOutputType          != ReportExportType.Object;

         // True when at least one selected destination uses the Object output type.
         bool everySelectionSelectedIsSingleFileFormat = 
    _reportOutputSelections.GoFileRoomSelected     && _reportOutputSelections.GoFileRoomOutputType     == ReportExportType.Object
 || _reportOutputSelections.DraleRenSelected && _reportOutputSelections.DraleRenOutputType == ReportExportType.Object
 || _reportOutputSelections.FileSelected           && _reportOutputSelections.FileOutputType           == ReportExportType.Object
 || _reportOutputSelections.EmailSelected          && _reportOutputSelections.EmailOutputType          == ReportExportType.Object;

         // Example: printer plus email as Object makes both true, giving GeneratePrintExcelAlso;
         // only file as Object gives GeneratePrintExcelOnly; no Object destination gives
         // GeneratePrintExcelNone.
         GenerateType generateType = !everySelectionSelectedIsSingleFileFormat
            ? GenerateType.GeneratePrintExcelNone
            : !everySelectionSelectedIsPaginatedFormat
               ? GenerateType.GeneratePrintExcelOnly
               : GenerateType.GeneratePrintExcelAlso;

         // A cancel stops generating the remaining requests; reports already cached are still read
         // by the output thread until it sees the flag.
         for (int i = 0; i < _reportRequestRows.Count && !_progressCanceled; i++)
         {
            ProgressIndicatorDialog_Update(ReportStrings.MessageFormat_ProgressGenerating, i + 1);

            DataRow reportRequestRow   = _reportRequestRows[i];
            // Called outside the try, so exceptions from it are not caught by the handlers below.
            DataSet updateDataForReportRequest = ReportOutputSender.GetUpdateDataForReportRequest(reportRequestRow);
            try
            {
               OutputReportTimings("GetCachedGeneratedReport() BEGIN");
               const MultiReportViewer printingNewSeriesOptions = null;
               CachedGeneratedReport cachedReport = ReportGenerator.GetCachedGeneratedReport(_dataServiceGenerateThread, reportRequestRow, _reportInformation, updateDataForReportRequest, printingNewSeriesOptions, generateType);
               OutputReportTimings("GetCachedGeneratedReport() END " + (cachedReport != null ? cachedReport.DocumentNameGuid : "null report"));
               // Null reports are not added, so the list can end shorter than the request rows.
               if (cachedReport != null)
               {
                  _cachedGeneratedReports.Add(cachedReport);

                  // The output thread is started once, when the first report is cached; if none is
                  // ever cached it never starts.
                  if (_cachedGeneratedReports.Count == 1)
                  {
                     DEBUG_ConfirmOutputToClientEmail(cachedReport);

                     ReportUtility.StartThread("Report Output Thread", null, ReportOutputThread);    // only start thread once (and after there is a report)
                  }
               }
            }
            catch (ReportUpdateDataException reportUpdateDataException)
            {
               // Update-data errors are collected and generation goes on with the next request.
               if (_updateDataWithErrors == null)
                  _updateDataWithErrors = InvariantCulture.NewDataSet();
               _updateDataWithErrors.Merge(reportUpdateDataException.UpdateDataWithErrors);
            }
            catch (TerminateReportGeneratorThreadsException)
            {
               // Ends the whole session by the same path as a user cancel, so the loop condition
               // stops further requests.
               TerminateReportGeneratorThreads();
            }
            finally
            {
               ReportOutputUtility.DebugTestGarbageCollect();
            }
         }

         // Set before finalizing so a waiting output thread can stop when no more reports will
         // arrive.
         _reportGenerationDone = true;

         // After a cancel the dialog is already closed, so finalizing is skipped.
         if (!_progressCanceled)
            ReportGenerateFinalize();
      }

      private void ReportGenerateFinalize()
      {
         // Re-runs itself on the sender's UI thread and returns.
         if (_reportOutputSender != null && _reportOutputSender.InvokeRequired)
         {
            _reportOutputSender.InvokeSafely(ReportGenerateFinalize);
            return;
         }
         // With no report cached the output thread never started, so nothing else closes the dialog.
         if (_cachedGeneratedReports.Count == 0)
            ProgressIndicatorDialog_Close();
         // The sender handles collected errors only when the merged data actually has errors.
         if (_updateDataWithErrors != null && _updateDataWithErrors.HasErrors)
         {
            ReportOutputSender.HandleUpdateDataWithErrors(_updateDataWithErrors, OwnerForm);
         }
      }

      private void ReportOutputThread()
      {
         int i = 0;
         while (i < _reportRequestRows.Count && !_progressCanceled)
         {
            // The output thread trails the generation thread, so index i is only read after the
            // generator has added that many reports. Sleep(0) yields the CPU without a fixed
            // delay, so the loop spins until a report arrives, generation ends, or the user cancels.
            if (_cachedGeneratedReports.Count <= i)      // Wait until cached report to output available
            {
               // Exit when generation has finished and no report exists at i, which happens when
               // some requests produced no report.
               if (_reportGenerationDone && _cachedGeneratedReports.Count <= i)
                  break;
               Thread.Sleep(0); // output thread trails generation thread
               continue;
            }

            // The progress text switches to printing only once every request has a cached report;
            // until then the generation messages show.
            if (_cachedGeneratedReports.Count == _reportRequestRows.Count)
            {
               ProgressIndicatorDialog_Update(ReportStrings.MessageFormat_ProgressPrinting, i + 1);
            }

            Configure.MarkStillActive();

            // Entries are always CachedGeneratedReport, since only those are added to the list.
            object cachedReport = _cachedGeneratedReports[i];                                 // Get cached report to output
            OutputReport(cachedReport as CachedGeneratedReport);

            i++;
         }

         // After a cancel, finalizing is skipped; the cancel handler has already closed the
         // dialog.
         if (!_progressCanceled)
            ReportOutputFinalize();
      }

      /// <summary>
      /// Runs on the UI thread: closes the dialog, finalizes output, then hands the error data,
      /// which may be null, to the sender.
      /// </summary>
      private void ReportOutputFinalize()
      {
         if (_reportOutputSender != null && _reportOutputSender.InvokeRequired)
         {
            _reportOutputSender.InvokeSafely(ReportOutputFinalize);
            return;
         }

         ProgressIndicatorDialog_Close();

         ReportOutputUtility.OutputFinalize();

         ReportOutputSender.DoPostPrintProcessing(_updateDataWithErrors);
      }

      private void TerminateReportGeneratorThreads()
      {
         // Uses the same path as the cancel button so that both worker loops stop.
         ProgressIndicatorDialog_Canceled(this, EventArgs.Empty);
      }

      private void ProgressIndicatorDialog_Canceled(object sender, EventArgs e)
      {
         // The batch session is cancelled first, then the flag stops both loops, then the dialog
         // is closed.
         _reportBatchManager.SetCancelSession();
         _progressCanceled = true;
         ProgressIndicatorDialog_Close();
      }

      private void ProgressIndicatorDialog_Close()
      {
         lock (_progressIndicatorDialogLock)
         {
            // Closing after disposal is a no-op; ShowDialogAndProcessReports disposes under this
            // same lock.
            if (_progressIndicatorDialog.IsDisposed)
               return;

            // From a worker thread the close is invoked on the dialog's thread and waited for.
            if (_progressIndicatorDialog.InvokeRequired)
               _progressIndicatorDialog.Invoke(new MethodInvoker(_progressIndicatorDialog.Close));
            else
               _progressIndicatorDialog.Close();

            OutputReportTimings("ProgressIndicatorDialog_Close()");
         }
      }

      // reportRequestNumber is 1 based (first report being #1)
      private void ProgressIndicatorDialog_Update(string messageFormat, int reportRequestNumber)
      {
         Configure.MarkStillActive();

         lock (_progressIndicatorDialogLock)
         {
            // Updates are dropped after a cancel, after disposal, or before the handle exists.
            // BeginInvoke would throw on a form with no handle.
            if (_progressIndicatorDialog.IsDisposed || _progressCanceled || !_progressIndicatorDialog.IsHandleCreated)
               return;

            // Example: request 3 of 10 reads the title of row index 2 and formats it with 3 and
            // 10.
            string statusMessage = CurrentCulture.Format(messageFormat, _reportRequestRows[reportRequestNumber - 1]["report_title"], reportRequestNumber, _reportRequestRows.Count);

            // Percent uses integer division: 3 of 10 gives 30, and the last request gives 100.
            // BeginInvoke does not wait, so the lambda re-checks disposal in case the dialog
            // closed before it ran.
            _progressIndicatorDialog.BeginInvoke(new MethodInvoker(() => { if (!_progressIndicatorDialog.IsDisposed) _progressIndicatorDialog.UpdateProgress(this, new ProgressIndicatorChangedEventArgs(100 * reportRequestNumber / _reportRequestRows.Count, statusMessage)); }));

            OutputReportTimings("ProgressIndicatorDialog_Update()");
         }
      }

      private void DEBUG_ConfirmOutputToClientEmail(CachedGeneratedReport cachedReport)
      {
      }

      /// <summary>
      /// Returns early before Initialize. In the batch path only, when no destination is selected,
      /// the session is cancelled after the first report.
      /// </summary>
      private void OutputReport(CachedGeneratedReport cachedReport)
      {
         if (_reportOutputSelections == null)
            return;

         OutputReportTimings("OutputReport() BEGIN");
         ReportOutputUtility.OutputReport(cachedReport);
         OutputReportTimings("OutputReport() END " + cachedReport.DocumentNameGuid);

         if (_progressIndicatorDialog != null
          && !_reportOutputSelections.PrinterSelected
          && !_reportOutputSelections.FileCabSelected
          && !_reportOutputSelections.GoFileRoomSelected
          && !_reportOutputSelections.DraleRenSelected
          && !_reportOutputSelections.FileSelected
          && !_reportOutputSelections.EmailSelected
          && !_reportOutputSelections.OnlineBillPaySelected)
         {
            TerminateReportGeneratorThreads();
         }
      }

      /// <summary>
      /// Each line holds local long date and time, managed thread id, thread name or "&lt;no
      /// name&gt;", and the action. The dialog-close action closes the writer, and later calls do
      /// nothing.
      /// </summary>
      private void OutputReportTimings(string action)
      {
         if (_outputReportTimings != null)
         {
            string outputReportTiming = InvariantCulture.Format("{0} {1} {2} {3}", CurrentCulture.ToString(DateTime.Now, OutputFormatDate.RegionalLongDateLongTime), Thread.CurrentThread.ManagedThreadId, string.IsNullOrEmpty(Thread.CurrentThread.Name) ? "<no name>" : Thread.CurrentThread.Name, action);
            _outputReportTimings.WriteLine(outputReportTiming);

            if (action == "ProgressIndicatorDialog_Close()")
            {
               _outputReportTimings.Close();
               _outputReportTimings = null;
            }
         }
      }
   }
}
