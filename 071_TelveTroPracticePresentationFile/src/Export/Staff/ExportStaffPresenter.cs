/*
 * Mediates between an export view and a staff service: staff rows are loaded into the view's grid
 * in the background by a GridLoader, and the selected rows are exported by a StaffExporter, which
 * reports one ExportResult per row. Assigning View detaches handlers from the old view, then
 * Initialize attaches handlers to the view, its grid and progress indicator, the loader and the
 * exporter. Three flags (_cleaning, _loading, _exporting) feed ReadyToWork, so a load or export
 * request is ignored while another is in flight; the completion handlers clear them. When an
 * export ends, PostExport shows a cancelled, partial-success or success message built from the
 * collected results.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using TelveTro.Common;
using TelveTro.Common.Controls.SmartControls.Panel;
using TelveTro.Common.Glossary;
using TelveTro.Common.Model;

using TelveTro.Common.Controls.CommonShell;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.File.Export.Staff
{
    public class ExportStaffPresenter : PresenterBase, IDisposable
    {
        #region Constructor / Destructor

        /// <summary>
        /// Leaves View unset; the screen assigns View in an object initializer, and that assignment
        /// runs Initialize.
        /// </summary>
        public ExportStaffPresenter()
        {
        }

        public ExportStaffPresenter(IExportStaffView view, IExportStaffService service)
        {
            View = view;
            Service = service;
        }

        /// <summary>
        /// Passes false so the finalizer never touches the exporter, service or loader, which may
        /// already be finalized.
        /// </summary>
        ~ExportStaffPresenter()
        {
            Dispose(false);
        }

        #endregion

        #region Dispose

        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The presenter owns the exporter, the service and the loader and disposes all three;
        /// _disposed makes repeated calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    if (_exporter != null)
                        _exporter.Dispose();

                    if (_service != null)
                        _service.Dispose();

                    _loader.Dispose();
                }

                _disposed = true;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Assigning the same view again does nothing, so its handlers are not re-attached and the
        /// grid is not cleared.
        /// </summary>
        public IExportStaffView View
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
        private IExportStaffView _view;

        public IExportStaffService Service
        {
            get { return _service; }
            set { _service = value; }
        }
        private IExportStaffService _service;

        public bool IsInitialized
        {
            get { return _isInitialized; }
        }

        #endregion

        #region Initialize / Cleanup

        /// <summary>
        /// InitializeView throws when no view is set, so handlers are never attached without a
        /// view; ResetAllowViewExport then reads that view's destinations and grid.
        /// </summary>
        public void Initialize()
        {
            InitializeView();
            AttachEventHandlers();
            ResetAllowViewExport();

            _isInitialized = true;

            _cleaning = _loading = _exporting = false;
        }

	    /// <summary>
	    /// The _cleaning guard stops a nested call from running the same teardown twice; the wait
	    /// indicator is turned off in the finally even if a step throws.
	    /// </summary>
	    public void CleanUp()
	    {
			if (_cleaning) return;

			_cleaning = true;

		    if (View != null) View.IndicateWait(true);

		    try
		    {
				_exporter.CancelExportAsync(true);
				_loader.CancelLoadAsync(true);

				_exportResults.Clear();

				// Clears the busy flags directly, because completion handlers may not run after a
				// cancel, and ReadyToWork would otherwise stay false.
				_loading = _exporting = false;

				if (View != null)
				{
					View.Grid.Rows.Clear();
					View.Grid.UpdateGrid();
				}

                if (_service != null)
                    _service.CleanUp();
		    }
		    finally
		    {
				if (View != null) View.IndicateWait(false);
                _cleaning = false;
		    }
	    }

	    #endregion

	    #region Properties

	    /// <summary>
	    /// True only when no cleanup, load or export is running; Load and Export return early
	    /// otherwise.
	    /// </summary>
	    private bool ReadyToWork
	    {
		    get { return !_cleaning && !_loading && !_exporting; }
	    }

	    #endregion

		#region SetView

        /// <summary>
        /// On null, CleanUp runs while the old view is still set, so its grid can be cleared, and
        /// handlers are detached before _view is dropped, because DetachEventHandlers needs _view
        /// to unsubscribe.
        /// </summary>
        private void SetView(IExportStaffView view)
        {
            if (view == null)
            {
                CleanUp();
                DetachEventHandlers();

                _isInitialized = false;
                _view = null;
            }
            else if (!ReferenceEquals(_view, view))
            {
                // Detaching first stops the old view's events from reaching this presenter after
                // the switch.
                DetachEventHandlers();
                _view = view;
                Initialize();
            }
        }

        #endregion

		#region Initialize View

		private void InitializeView()
        {
            if (View == null)
                throw new ApplicationException(Practice.Resources.Strings.ExportStaffPresenter_NullViewException);

            View.ProgressIndicator.ImmediateUpdating = true;
        }

        #endregion

        #region Attach / Detach Event Handlers

        /// <summary>
        /// Detaching before attaching keeps each handler subscribed once, so a repeated Initialize
        /// does not make every event run twice.
        /// </summary>
        private void AttachEventHandlers()
        {
            if (_view == null)
                return;

            DetachEventHandlers();

			_view.LoadData += View_LoadData;
			_view.Export += View_Export;
			_view.SelectedDestinationsChanged += View_SelectedDestinationsChanged;
	        _view.ProgressIndicator.Canceled += ProgressIndicator_Canceled;
			_view.Grid.RowSelectedChanged += Grid_RowSelectedChanged;

			_loader.LoadCompleted += Loader_LoadCompleted;
			_exporter.ExportProgressChanged += Exporter_ExportProgressChanged;
			_exporter.ExportCompleted += Exporter_ExportCompleted;
        }

        private void DetachEventHandlers()
        {
            if (_view == null)
                return;

		    _view.LoadData -= View_LoadData;
		    _view.Export -= View_Export;
		    _view.SelectedDestinationsChanged -= View_SelectedDestinationsChanged;
		    _view.ProgressIndicator.Canceled -= ProgressIndicator_Canceled;
		    _view.Grid.RowSelectedChanged -= Grid_RowSelectedChanged;

		    _loader.LoadCompleted -= Loader_LoadCompleted;
		    _exporter.ExportProgressChanged -= Exporter_ExportProgressChanged;
		    _exporter.ExportCompleted -= Exporter_ExportCompleted;
        }

        #endregion

		#region Create View

		/// <summary>
		/// _loading is set before the background load starts and is cleared by PostLoad from
		/// Loader_LoadCompleted.
		/// </summary>
		private void Load()
        {
            if (!ReadyToWork) return;

	        _loading = true;

			_loader.LoadAsync(new LoadStaffArgument(View.Grid, View.FilterRow, _service));
        }

        private void PostLoad()
        {
            View.Grid.UpdateGrid();
			_loading = false;
        }

        #endregion

		#region Export

		/// <summary>
		/// Enabling cancel on the progress indicator is what lets ProgressIndicator_Canceled stop
		/// the export.
		/// </summary>
		private void PreExport()
        {
			_exporting = true;

            View.ProgressIndicator.StatusMessage = Practice.Resources.Strings.ExportStaffPresenter_Exporting;
            View.ProgressIndicator.AllowCancel = true;
        }

        private void Export()
        {
            if (!ReadyToWork) return;

	        PreExport();

            // Only the grid's selected rows are exported; StaffExporter walks them in order.
            _exporter.ExportAsync(new ExportStaffArgument(View.Grid.SelectedRows, View.ExportDestinations, _service));
	        View.IndicateProgress(true);
        }

        /// <summary>
        /// A cancel wins over failures; otherwise any failed result gives a partial-success header
        /// followed by one line per failed message, e.g. three results with one failure give two
        /// lines. Results and _exporting are reset last so the next export starts empty.
        /// </summary>
        private void PostExport(bool cancelled)
        {
			View.IndicateProgress(false);
	        
			var term = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff);
			
			if (cancelled)
			{
				View.ShowInformation(Practice.Resources.Strings.ExportStaffPresenter_ExportCancelled);
			}
			else if (_exportResults.Exists(r => !r.Success))
			{
				var message = new StringBuilder();
				message.AppendLine(StringFormatter.Format(Practice.Resources.Strings.ExportStaffPresenter_PartialSuccess, term.Plural));

				foreach (var result in _exportResults)
				{
					if (!result.Success)
						message.AppendLine(result.Message);
				}

				View.ShowInformation(message.ToString());
			}
			else
			{
				View.ShowInformation(StringFormatter.Format(Practice.Resources.Strings.ExportStaffPresenter_Success, term.Plural));
			}

			_exportResults.Clear();
			_exporting = false;
        }
        
        /// <summary>
        /// An ApplicationException is shown to the user and counts as handled (true); any other
        /// exception runs CleanUp and returns false so the caller rethrows it.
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
        
		#region Tasks

        /// <summary>
        /// Export is allowed only with at least one destination, none of them in error, and at
        /// least one selected row; e.g. two destinations where one has an error give false.
        /// </summary>
        private void ResetAllowViewExport()
        {
                View.AllowExport = View.ExportDestinations.Count > 0 &&
                !View.ExportDestinations.Exists(e => e.HasError) &&
                View.Grid.Rows.Exists(r => r.Selected);
        }

        #endregion

        #region View EventHandlers

        private void Grid_RowSelectedChanged(object sender, RowSelectedChangedEventArgs<GridRow> e)
        {
            ResetAllowViewExport();
        }

		#endregion

		#region Loader EventHandlers

		/// <summary>
		/// PostLoad sits in the finally so the grid is refreshed and _loading cleared even when a
		/// background error is rethrown.
		/// </summary>
		private void Loader_LoadCompleted(object sender, AsyncCompletedEventArgs e)
		{
			try
			{
				if (e != null && e.Error != null)
					throw new BackgroundThreadException(e.Error);
			}
			finally
			{
				PostLoad();
			}
		}

		#endregion
		
        #region View EventHandlers

		private void View_LoadData(object sender, EventArgs e)
		{
			Load();
		}

		private void View_Export(object sender, EventArgs e)
		{
			Export();
		}

		private void View_SelectedDestinationsChanged(object sender, EventArgs e)
		{
			ResetAllowViewExport();
		}

		/// <summary>
		/// A cancel from the progress indicator is forwarded only while an export is running.
		/// </summary>
		private void ProgressIndicator_Canceled(object sender, EventArgs e)
		{
			if (_exporting)
				_exporter.CancelExportAsync(true);
		}

		#endregion

		#region Exporter EventHandlers

		void Exporter_ExportCompleted(object sender, AsyncCompletedEventArgs e)
		{
			var cancelled = false;

			try
			{
				if (e != null)
				{
					// Unhandled errors are rethrown after PostExport in the finally, so the busy
					// flag is always reset; they count as cancelled, so no success is reported.
					if (e.Error != null && !HandleExportException(e.Error))
					{
						cancelled = true;
						throw new BackgroundThreadException(e.Error);
					}

					// A handled ApplicationException falls through to here, so the outcome still
					// follows e.Cancelled and the collected results after the error text was
					// shown.
					cancelled = e.Cancelled;
				}
			}
			finally
			{
				PostExport(cancelled);
			}
		}

		/// <summary>
		/// Each progress report from StaffExporter carries one row's ExportResult; reports without
		/// one are ignored.
		/// </summary>
		private void Exporter_ExportProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			var result = e.UserState as ExportResult;
			if (result != null) _exportResults.Add(result);
		}

		#endregion

		#region Data

        private bool _isInitialized;

        /// <summary>
        /// The loader and exporter are created with the presenter, so they exist before any view is
        /// attached.
        /// </summary>
        private readonly GridLoader _loader = new GridLoader();

        private readonly StaffExporter _exporter = new StaffExporter();
        private readonly List<ExportResult> _exportResults = new List<ExportResult>();

		private bool _disposed;
        private bool _cleaning, _loading, _exporting;

	    #endregion
    }
}
