/*
 * Drives the report export screen: it listens to the view's export, destination, selection and
 * cancel events and runs a background report exporter whose progress and completion events come
 * back here. A run goes from Export through PreExport to the exporter, gathers each result
 * reported by progress events, and ends in PostExport. PostExport counts successes and failures,
 * optionally emails the exported files, and shows a summary. The _exporting and _cleaning flags
 * stop a new export from starting while one is running or a cleanup is in progress. Assigning View
 * attaches the handlers and initializes; assigning null detaches and clears.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Text;

using TelveTro.Common;
using TelveTro.Common.Controls.CommonShell;
using TelveTro.Common.Office.Outlook;
using TelveTro.PracticeSchema;

using Resourcex = TelveTro.Practice.Resources.Strings;

namespace TelveTro.Practice.Presentation.File.Export.Report
{

    /// <summary>
    /// presenter for <see cref="IExportReportView"/>
    /// </summary>
    public class ExportReportPresenter : PresenterBase, IDisposable
    {

        #region constructor / destructor

        public ExportReportPresenter()
        {
        }

        /// <summary>
        /// Setting View here goes through the property setter, so a non-null view is initialized at
        /// once; the parameterless constructor leaves the presenter uninitialized until View is
        /// assigned.
        /// </summary>
        public ExportReportPresenter(IExportReportView view)
        {
            View = view;
        }

        /// <summary>
        /// The finalizer passes false, so the exporter is not disposed from the finalizer thread.
        /// </summary>
        ~ExportReportPresenter()
        {
            Dispose(false);
        }

        #endregion

        #region public methods

        /// <summary>
        /// initialize the presenter
        /// </summary>
        public void Initialize()
        {
            // InitializeView throws if no view is set, so View must be assigned before Initialize
            // is called directly.
            InitializeView();
            AttachEventHandlers();
            ResetAllowExport();
            _isInitialized = true;
            // Clearing both flags makes ReadyToWork true again, even after a reinitialization
            // during an export.
            _cleaning = _exporting = false;
        }

        /// <summary>
        /// cleanup
        /// </summary>
        public void CleanUp()
        {
            // Guards against reentry, for example when SetView(null) calls CleanUp while another
            // cleanup is still running.
            if (_cleaning)
            {
                return;
            }
            _cleaning = true;

            if (View != null)
            {
                View.IndicateWait(true);
            }
            try
            {
                // Passes true as waitUntilCancelled, the same as the cancel button handler does,
                // before the collected results are discarded.
                _exporter.CancelExportAsync(true);
                _exportResults.Clear();
                if (View != null)
                {
                    View.ReportSelectionView.Clear();
                }
            }
            finally
            {
                // Runs in finally so the wait indicator is turned off and _cleaning is reset even
                // if cancelling or clearing throws.
                if (View != null)
                {
                    View.IndicateWait(false);
                }
                _cleaning = false;
            }
        }

        #endregion

        #region private properties

        /// <summary>
        /// True only when no cleanup and no export is running; Export returns without doing
        /// anything otherwise.
        /// </summary>
        private bool ReadyToWork
        {
            get { return !_cleaning && !_exporting; }
        }

        #endregion

        #region private methods

        private void SetView(IExportReportView view)
        {
            // detach from the view
            if (view == null)
            {
                // CleanUp runs while _view still points at the old view, so that view's report
                // selection can still be cleared before the reference is dropped.
                CleanUp();
                DetachEventHandlers();
                _isInitialized = false;
                _view = null;
                return;
            }

            // attach to the view (and initialize)
            if (_view != view)
            {
                // DetachEventHandlers works on the current _view, so it must run before _view is
                // replaced, or the old view would keep calling this presenter.
                DetachEventHandlers();
                _view = view;
                Initialize();
            }
        }

        private void InitializeView()
        {
            if (View == null)
            {
                throw new ApplicationException();
            }
            View.ProgressIndicator.ImmediateUpdating = true;
        }

        private void AttachEventHandlers()
        {
            if (_view == null)
            {
                return;
            }

            // Detaching first keeps the handlers from being subscribed twice when Initialize runs
            // again on the same view.
            DetachEventHandlers();
            _view.Export += View_Export;
            _view.ExportDestinationChanged += View_ExportDestinationChanged;
            _view.ProgressIndicator.Canceled += ProgressIndicator_Canceled;
            _view.ReportSelectionView.SelectedChanged += ReportSelectionView_SelectedChanged;
            // The exporter handlers are attached and detached together with the view's handlers,
            // so with no view, no exporter events are handled.
            _exporter.ExportProgressChanged += Exporter_ExportProgressChanged;
            _exporter.ExportCompleted += Exporter_ExportCompleted;
        }

        private void DetachEventHandlers()
        {
            if (_view == null)
            {
                return;
            }

            _view.Export -= View_Export;
            _view.ExportDestinationChanged -= View_ExportDestinationChanged;
            _view.ProgressIndicator.Canceled -= ProgressIndicator_Canceled;
            _view.ReportSelectionView.SelectedChanged -= ReportSelectionView_SelectedChanged;
            _exporter.ExportProgressChanged -= Exporter_ExportProgressChanged;
            _exporter.ExportCompleted -= Exporter_ExportCompleted;
        }

        private void PreExport()
        {
            // Setting _exporting here makes ReadyToWork false until PostExport clears it.
            _exporting = true;
            View.ProgressIndicator.StatusMessage = Resourcex.ExportReportPresenter_ExportingStatusText;
            View.ProgressIndicator.AllowCancel = true;
        }

        private void Export()
        {
            if (!ReadyToWork)
            {
                return;
            }
            PreExport();
            _usingTempFiles = false;

            // A file destination uses the chosen folder. Email-only export, or email with an empty
            // folder, writes to the temp folder and marks the files for deletion after mailing.
            // For example, with ExportToFile false and ExportToEmail true, path becomes
            // Path.GetTempPath() and _usingTempFiles is true.
            string path = string.Empty;
            if (View.ExportToFile)
            {
                path = View.ExportFileFolder;
            }
            if (View.ExportToEmail && string.IsNullOrEmpty(path))
            {
                path = Path.GetTempPath();
                _usingTempFiles = true;
            }

            if (string.IsNullOrEmpty(path))
            {
                View.ShowError(Resourcex.ExportReportPresenter_ExportPathNotThere);
                // Every early exit goes through PostExport with cancelled true, so _exporting is
                // cleared and AllowExport is recomputed.
                PostExport(cancelled: true);
                return;
            }

            // The selection is copied into a new list, so later selection changes in the view do
            // not alter what this run exports.
            var reportItems = new List<ReportItem>(View.ReportSelectionView.SelectedItems);
            // The overwrite check only applies to a user-chosen folder; temp-folder exports are
            // never prompted.
            if (View.ExportToFile && WillOverwriteExistingFiles(reportItems, inFolder: path))
            {
                if (!View.PromptReplaceExistingFiles())
                {
                    PostExport(cancelled: true);
                    return;
                }
            }

            _exporter.ExportAsync(new ExportReportArgument(reportItems, path));
            View.IndicateProgress(true);
        }

        /// <summary>
        /// post report exporting handling
        /// </summary>
        private void PostExport(bool cancelled)
        {
            View.IndicateProgress(indicate: false);

            if (cancelled)
            {
                // A cancelled run discards any partial results without reporting them.
                _exportResults.Clear();
                _usingTempFiles = false;
                _exporting = false;
                ResetAllowExport();
                return;
            }

            // process all the results
            int failures = 0;
            int successes = 0;
            var successfulFilePaths = new List<string>();
            foreach (ExportReportResult result in _exportResults)
            {
                if (result.Success)
                {
                    successfulFilePaths.Add(result.ExportFile);
                    successes++;
                }
                else
                {
                    failures++;
                }
            }

            // If mailing fails, every exported file counts as a failure. For example, 2 successes
            // and 1 failure become 0 and 3. With no successful files or no recipients, no mail is
            // attempted and the counts stay as they are.
            if (View.ExportToEmail)
            {
                var toAddresses = new List<string>(View.EmailRecipients).ToArray();
                if (successfulFilePaths.Count > 0
                    && toAddresses.Length > 0
                    && !EmailFiles(successfulFilePaths.ToArray(), toAddresses, _usingTempFiles))
                {
                    // adjust export results if needed
                    failures += successes;
                    successes = 0;
                }
            }

            // compose the complete export message
            string message = string.Empty;
            if (successes > 0)
            {
                message += string.Format(Formatter.CurrentCulture, Resourcex.ExportReportPresenter_NumCFsExported, Formatter.FormatNumber(successes, _provider, decimalDigits: 0), Environment.NewLine);
            }

            if (failures > 0)
            {
                message += string.Format(Formatter.CurrentCulture, Resourcex.ExportReportPresenter_NumCfsNotExported, Formatter.FormatNumber(failures, _provider, decimalDigits: 0));
            }

            // When there are no results at all, no message is shown.
            if (message.Length > 0)
            {
                View.ShowInformation(message);
            }

            // cleanup
            _exportResults.Clear();
            _usingTempFiles = false;
            _exporting = false;
        }

        /// <summary>
        /// handles exceptions via message boxes if possible
        /// </summary>
        private bool HandleExportException(Exception exception)
        {
            // An ApplicationException is reported to the user and counts as handled; any other
            // error makes the completion handler rethrow.
            if (exception is ApplicationException)
            {
                View.ShowInformation(exception.Message);
                return true; // special case, keep trying
            }
            return false; // stop trying
        }

        private void ResetAllowExport()
        {
            // Export is allowed only when the destination is valid and at least one report is
            // selected.
            View.AllowExport = View.HasValidExportDestination && View.ReportSelectionView.HasSelections;
        }

        /// <summary>
        /// emails files by calling outlook
        /// </summary>
        /// <param name="files"></param>
        /// <param name="toAddresses"></param>
        /// <param name="deleteOnCompletion">delete the files after emailing them</param>
        private bool EmailFiles(string[] files, string[] toAddresses, bool deleteOnCompletion)
        {
            // Returns false without touching any file when there are no files or no recipients.
            if (files.Length == 0)
            {
                return false;
            }
            if (toAddresses.Length == 0)
            {
                return false;
            }

            try
            {
                // The subject and body are built from resource formats with the product name;
                // "<br/>" is passed as a format argument because the body is sent as HTML.
                string program = BrandManager.GetProductName(Formatter.CurrentUICulture);
                string subject = StringFormatter.Format(Resourcex.ExportReportPresenter_PracticeCSCustomFormat, program);
                var body = new StringBuilder();
                body.AppendLine();
                body.AppendFormat(Resourcex.ExportReportPresenter_NumCFsInEmail, program, Formatter.FormatNumber(files.Length, _provider, decimalDigits: 0), "<br/>");
                body.Append("<br/>"); // need 2 <br/> to get space after previous <br/>
                body.AppendFormat(Resourcex.ExportReportPresenter_BoilerPlateInstructions, "<br/>", BrandManager.GetProductName(Formatter.CurrentUICulture));

                Mail.CreateNewItem(toAddresses, files, subject, OlBodyFormat.olFormatHTML, body.ToString(), MailActionTypes.Display);
            }
            catch (OutlookComWrapperException)
            {
                return false;
            }
            finally
            {
                // In finally, the temp files are deleted whether or not the mail item was created.
                if (deleteOnCompletion)
                {
                    // cleanup the temp files
                    foreach (string file in files)
                    {
                        System.IO.File.Delete(file);
                    }
                }
            }
            return true;
        }

        private static bool WillOverwriteExistingFiles(IEnumerable<ReportItem> items, string inFolder)
        {
            // Stops at the first item whose export file name already exists in the folder. For
            // example, with items A and B where only B's file exists, it returns true while
            // checking B.
            foreach (ReportItem item in items)
            {
                string exportFile = Path.Combine(inFolder, ReportExporter.CreateExportFileName(item.Description));
                if (System.IO.File.Exists(exportFile))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region private event handlers - view

        private void ReportSelectionView_SelectedChanged(object sender, EventArgs e)
        {
            ResetAllowExport();
        }

        private void View_Export(object sender, EventArgs e)
        {
            Export();
        }

        private void View_ExportDestinationChanged(object sender, EventArgs e)
        {
            ResetAllowExport();
        }

        private void ProgressIndicator_Canceled(object sender, EventArgs e)
        {
            // Only cancels while an export is running; a cancel click at any other time is
            // ignored.
            if (_exporting)
            {
                _exporter.CancelExportAsync(waitUntilCancelled: true);
            }
        }

        #endregion

        #region private event handlers - exporter

        private void Exporter_ExportCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // If e is null or an error is handled, cancelled stays false, so PostExport still
            // reports whatever results were collected.
            bool cancelled = false;
            try
            {
                if (null != e)
                {
                    if (e.Error != null && !HandleExportException(e.Error))
                    {
                        // Errors that are not handled are wrapped and rethrown, but the finally
                        // block still runs PostExport first, so the presenter is never left with
                        // _exporting set.
                        throw new BackgroundThreadException(e.Error);
                    }
                    cancelled = e.Cancelled;
                }
            }
            finally
            {
                PostExport(cancelled);
            }
        }

        private void Exporter_ExportProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Progress reports whose UserState is not an export result are ignored; each matching
            // one adds one entry counted by PostExport.
            var result = e.UserState as ExportResult;
            if (null != result)
            {
                _exportResults.Add(result);
            }
        }

        #endregion

        #region fields

        private IExportReportView _view;
        private readonly ReportExporter _exporter = new ReportExporter();
        private bool _isInitialized;
        private bool _usingTempFiles;
        private bool _disposed;
        private bool _exporting, _cleaning;
        private readonly List<ExportResult> _exportResults = new List<ExportResult>();
        /// <summary>
        /// The culture is captured once at construction and used for every number formatted later.
        /// </summary>
        private readonly CultureInfo _provider = Formatter.CurrentCulture;

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                // Only the managed exporter needs disposing, and only on an explicit Dispose call;
                // _disposed makes repeated calls do nothing.
                if (disposing)
                {
                    _exporter.Dispose();
                }
                _disposed = true;
            }
        }

        #endregion

        #region public properties

        public IExportReportView View
        {
            get
            {
                return _view;
            }
            set
            {
                // Assigning the same view again is ignored, so it does not trigger a second
                // Initialize.
                if (_view != value)
                {
                    SetView(value);
                }
            }
        }

        public bool IsInitialized
        {
            get
            {
                return _isInitialized;
            }
        }

        #endregion
    }
}
