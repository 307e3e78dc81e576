/*
 * Connects a general-ledger export view to a service, a GridLoader and a GLEntryExporter. View
 * events start an asynchronous grid load or export, and the loader's and exporter's completion
 * events clear the busy flags and update the view. The flags _cleaning, _loading and _exporting
 * feed ReadyToWork, so a new load or export is refused while any of them is set. Export progress
 * events collect per-entry results, which are summarized once the export finishes. Assigning View
 * attaches handlers and initializes, while assigning null cleans up and detaches.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using TelveTro.Common.Controls.CommonShell;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.File.Export.GL
{
    /// <summary>
    /// Represents a presenter that controls the behavior of
    /// the ExportGLEntryView object.
    /// </summary>
	public class ExportGLEntryPresenter : PresenterBase, IDisposable
	{
        private IExportGLEntryView _view;
        private IExportGLEntryService _service;
        private bool _isInitialized;
        private bool _disposed;
		/// <summary>
		/// Set by PreLoad and cleared by PostLoad or CleanUp; while true, ReadyToWork blocks
		/// further loads and exports.
		/// </summary>
		private bool _loading;
		private bool _exporting;
        private bool _cleaning;
        private readonly GridLoader _loader = new GridLoader();
        private readonly GLEntryExporter _exporter = new GLEntryExporter();
        /// <summary>
        /// Filled from ExportProgressChanged user state. It is emptied after ProcessExportResults,
        /// on export error or cancel, and in CleanUp.
        /// </summary>
        private readonly List<GLEntryExporter.Result> _exportResults = new List<GLEntryExporter.Result>();

        #region Constructors

        /// <summary>
        /// Leaves view and service null; View must be assigned before Initialize is called, or
        /// InitializeView throws.
        /// </summary>
        public ExportGLEntryPresenter() { }

        /// <summary>
        /// Assigning View goes through SetView and runs Initialize before the service is stored;
        /// Initialize does not use the service.
        /// </summary>
        public ExportGLEntryPresenter(IExportGLEntryView view, IExportGLEntryService service)
		{
            View = view;
            Service = service;
		}

        #endregion

        #region Destructor

        /// <summary>
        /// Passes false so the finalizer does not touch the exporter, service or loader.
        /// </summary>
        ~ExportGLEntryPresenter()
        {
            Dispose(false);
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// The service is disposed along with the exporter and loader, so the presenter treats the
        /// service as its own; _disposed makes repeat calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    if (_exporter != null) _exporter.Dispose();
                    if (_service != null) _service.Dispose();
                    _loader.Dispose();
                }

                _disposed = true;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the controlling view.  Can be null.
        /// </summary>
        public IExportGLEntryView View
        {
            get { return _view; }
            set
            {
                if (!ReferenceEquals(_view, value))
                {
                    SetView(value);
                }
            }
        }

        public IExportGLEntryService Service
        {
            get { return _service; }
            set { _service = value; }
        }

        /// <summary>
        /// Gets the flag indicating whether the presenter
        /// has been initialized.
        /// </summary>
        public bool IsInitialized
        {
            get { return this._isInitialized; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Calling this repeatedly does not double-subscribe, because AttachEventHandlers detaches
        /// first. It also resets all three busy flags, even if an operation was running.
        /// </summary>
        public void Initialize()
        {
			InitializeView();
			AttachEventHandlers();

            _isInitialized = true;
            _cleaning
                = _loading
                = _exporting
                = false;
        }

		/// <summary>
		/// Stops any ongoing processes and populates
		/// the view with the original state.
		/// </summary>
        public void CleanUp()
		{
			// A call made while a cleanup is already running returns at once instead of cancelling
			// and clearing a second time.
			if (_cleaning) return;

			_cleaning = true;

			if (View != null) View.IndicateWait(true);

			try
			{
				// Running work is cancelled first, and only then are results and flags reset, so
				// nothing is cleared while the loader or exporter is still marked active.
				_exporter.CancelExportAsync(true);
				_loader.CancelLoadAsync(true);

                _exportResults.Clear();

                _loading
                    = _exporting
                    = false;

				if (View != null)
                {
                    View.Grid.Rows.Clear();
                    View.Grid.UpdateGrid();
                }

				// The service drops its cached data, so the next load fetches everything again.
				if (_service != null) _service.CleanUp();
			}
			finally
			{
                // Runs even if a step above throws, so the wait indicator and the _cleaning guard
                // are never left on.
                if (View != null) View.IndicateWait(false);
                _cleaning = false;
			}
		}

		#endregion

        #region Private Properties

        private bool ReadyToWork
        {
            get { return !_cleaning && !_loading && !_exporting; }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// A null view tears down handlers and marks the presenter uninitialized. A different
        /// non-null view is initialized in place, after the old view's handlers are detached.
        /// </summary>
        private void SetView(IExportGLEntryView view)
        {
            // On a null view, CleanUp runs while the old view is still attached, so its grid is
            // cleared before the handlers are removed.
            if (view == null)
            {
                CleanUp();
                DetachEventHandlers();

                _isInitialized = false;
                _view = null;
                return;
            }

            if (!ReferenceEquals(_view, view))
            {
                DetachEventHandlers();
                _view = view;
                Initialize();
            }
        }

        private void InitializeView()
        {
            // Thrown without a message; both Initialize and the SetView path reach here when no
            // view is set.
            if (View == null) throw new ApplicationException();
            View.ProgressIndicator.ImmediateUpdating = true;
        }

		private void AttachEventHandlers()
		{
			if (_view == null) return;

            // Detaching first keeps each handler subscribed once, however many times Initialize
            // runs.
            DetachEventHandlers();

            _view.LoadData += View_LoadData;
            _view.OpenJournal += View_OpenJournal;
            _view.Export += View_Export;

            _view.ProgressIndicator.Canceled += ProgressIndicator_Canceled;

            // Loader and exporter events are subscribed together with the view events and detached
            // with them. Once the view is removed, completions arriving later have no handler.
            _loader.LoadCompleted += Loader_LoadCompleted;

            _exporter.ExportProgressChanged += Exporter_ExportProgressChanged;
            _exporter.ExportCompleted += Exporter_ExportCompleted;
        }

        private void DetachEventHandlers()
        {
            if (_view == null) return;

            _view.LoadData -= View_LoadData;
            _view.OpenJournal -= View_OpenJournal;
            _view.Export -= View_Export;

            _view.ProgressIndicator.Canceled -= ProgressIndicator_Canceled;

            _loader.LoadCompleted -= Loader_LoadCompleted;

            _exporter.ExportProgressChanged -= Exporter_ExportProgressChanged;
            _exporter.ExportCompleted -= Exporter_ExportCompleted;
        }

        private void PreLoad()
		{
			_loading = true;
		}

        private void Load()
        {
            if (!ReadyToWork) return;

            PreLoad();
            // The flag is set before the async call starts, so a second LoadData event raised
            // meanwhile is ignored by ReadyToWork.
            _loader.LoadAsync(new LoadGLEntryArgument(View.Grid, View.StartDate, View.EndDate, Service));
            View.Grid.IndicateLoading(true);
        }

        private void PostLoad()
        {
            // Called from the finally block of Loader_LoadCompleted, so the loading indicator and
            // flag are cleared even when the load failed.
            View.Grid.IndicateLoading(false);
            View.Grid.UpdateGrid();

            _loading = false;
        }

        private void PreExport()
        {
            _exporting = true;

            View.ProgressIndicator.StatusMessage = Resources.Strings.ExportGLEntryPresenter_Exporting;
            View.ProgressIndicator.AllowCancel = true;
        }

        private void Export()
        {
            if (!ReadyToWork) return;

            PreExport();
            // Uses the view's dates and the stored service; results arrive through
            // ExportProgressChanged before ExportCompleted.
            _exporter.ExportAsync(View.StartDate, View.EndDate, _service);
            View.IndicateProgress(true);
        }

        private void PostExport()
        {
            View.IndicateProgress(false);
            ProcessExportResults();

            _exporting = false;
        }

        private void ProcessExportResults()
        {
            // If any result failed and any has a General error, a single error message is shown.
            // Otherwise, TruncatedAccount failures are listed by account. Failures of neither kind
            // show no message at all.
            if (_exportResults.Exists(r => !r.Success))
            {
                var generalResults = _exportResults.Exists(r => r.ErrorType.Equals(GLEntryExporter.ErrorType.General));
                if (generalResults)
                {
                    View.ShowError(Resources.Strings.ExportGLEntryPresenter_ExportedWithErrors);
                }
                else
                {
                    var truncResults = _exportResults.FindAll(r => r.ErrorType.Equals(GLEntryExporter.ErrorType.TruncatedAccount));
                    if (truncResults.Count > 0)
                    {
                        var sb = new StringBuilder();
                        // Used as a sorted set: each account is written once as a key. For
                        // example, truncated accounts 4000, 1200, 4000 are printed as 1200 then
                        // 4000.
                        var accounts = new SortedDictionary<string, object>();
                        truncResults.ForEach(r => accounts[r.Entry.Account] = null);

                        sb.AppendLine(Common.StringFormatter.Format(Resources.Strings.ExportGLEntryPresenter_ExportWithTrunc, Environment.NewLine));
                        foreach (var number in accounts.Keys) { sb.AppendLine(number); }

                        View.ShowInformation(sb.ToString());
                    }
                }
            }
            else
            {
                View.ShowInformation(Resources.Strings.ExportGLEntryPresenter_ExportSuccess);
            }

            _exportResults.Clear();
        }

        /// <summary>
        /// An ApplicationException is shown to the user and counts as handled. Any other exception
        /// resets everything through CleanUp, and the caller then rethrows it wrapped.
        /// </summary>
        private bool HandleExportException(Exception exception)
        {
            View.IndicateProgress(false);
            if (exception is ApplicationException)
            {
                View.ShowInformation(exception.Message);
                return true;
            }

            CleanUp();
            return false;
        }

        #endregion

        #region Event Handlers

        private void Loader_LoadCompleted(object sender, AsyncCompletedEventArgs e)
        {
            try
            {
                // A background error is rethrown wrapped in BackgroundThreadException; PostLoad
                // still runs in the finally block.
                if (e != null && e.Error != null)
                    throw new BackgroundThreadException(e.Error);
            }
            finally
            {
                PostLoad();
            }
        }

        private void View_LoadData(object sender, EventArgs e)
        {
            Load();
        }

        private void View_OpenJournal(object sender, EventArgs e)
        {
        }

        private void View_Export(object sender, EventArgs e)
        {
            this.Export();
        }

        /// <summary>
        /// Cancel requests are ignored unless an export is running.
        /// </summary>
        private void ProgressIndicator_Canceled(object sender, EventArgs e)
        {
            if (_exporting) _exporter.CancelExportAsync(true);
        }

        private void Exporter_ExportCompleted(object sender, AsyncCompletedEventArgs e)
        {
            try
            {
                // The finally block runs even when the exception is rethrown, so the progress
                // display and the _exporting flag are always cleared.
                if (e != null && e.Error != null && !HandleExportException(e.Error))
                    throw new BackgroundThreadException(e.Error);
            }
            finally
            {
                // On error or cancel, the collected results are discarded without a summary; only
                // a normal completion reaches PostExport and ProcessExportResults.
                if (e != null && (e.Error != null || e.Cancelled))
                {
                    View.IndicateProgress(false);
                    _exportResults.Clear();
                    _exporting = false;
                }
                else
                {
                    PostExport();
                }
            }
        }

        private void Exporter_ExportProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Progress reports whose user state is not a Result are ignored.
            var result = e.UserState as GLEntryExporter.Result;
            if (result != null)
            {
                _exportResults.Add(result);
            }
        }

        #endregion
	}
}
