/*
 * Drives the client export screen by wiring view events to a background grid load and a background
 * export, and by reporting how the export ended. A load request hands the grid, filter row and
 * service to the loader, and its completion refreshes the grid. An export request sends the
 * selected rows and chosen destinations to the exporter, collects each per-item result from its
 * progress events, and on completion shows a cancelled, partial-success or success message. The
 * cleaning, loading and exporting flags follow one rule: a new load or export starts only when
 * none of them is set. Assigning a view initializes the presenter, and assigning null cleans up
 * and unhooks it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.CommonShell;
using TelveTro.Common.Controls.SmartControls.Grid;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Practice.AppCommon;
using TelveTro.PracticeSchema;
using Strings = TelveTro.Practice.Resources.Strings;

namespace TelveTro.Practice.Presentation.File.Export.Client
{
    using File = TelveTro.Common.Glossary.CustomTerm;

    public class ExportClientPresenter : PresenterBase, IDisposable
    {
        #region Data Member Declarations

        private IExportClientView _view;
        private IExportClientService _service;

        /// <summary>
        /// The loader and exporter live as long as the presenter; their events are hooked in
        /// AttachEventHandlers, and they are disposed only in Dispose(true).
        /// </summary>
        private readonly GridLoader _loader = new GridLoader();
        private readonly ClientExporter _exporter = new ClientExporter();
        /// <summary>
        /// Exporter_ExportProgressChanged fills this list during an export, and PostExport or
        /// CleanUp empties it, so a message only covers the export that just finished.
        /// </summary>
        private readonly List<ExportResult> _exportResults = new List<ExportResult>();

        private bool _isInitialized;
        private bool _disposed;
        /// <summary>
        /// ReadyToWork reads these guard flags together. Each flag is set when its work starts and
        /// cleared when the work ends, in finally blocks where that work can throw.
        /// </summary>
        private bool _loading;
        private bool _exporting;
        private bool _cleaning;

        #endregion

        #region Constructors/Finalizers

        public ExportClientPresenter() {}

        /// <summary>
        /// Setting View here runs Initialize before Service is assigned, so view events can arrive
        /// while _service is still null; Load logs and returns in that case.
        /// </summary>
        public ExportClientPresenter(IExportClientView view, IExportClientService service)
        {
            View = view;
            Service = service;
        }

        /// <summary>
        /// The finalizer passes false, so it only sets _disposed; the exporter, service and loader
        /// are disposed only through the public Dispose.
        /// </summary>
        ~ExportClientPresenter()
        {
            Dispose(false);
        }

        #endregion

        #region Implementation of IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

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

        #region Properties

        public IExportClientView View
        {
            get { return _view; }
            // Assigning the same view does nothing; a different view or null goes through SetView.
            set
            {
                if (_view != value) SetView(value);
            }
        }

        public IExportClientService Service
        {
            get { return _service; }
            set { _service = value; }
        }

        public bool IsInitialized
        {
            get { return _isInitialized; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Requires a non-null View, because InitializeView throws otherwise. Handlers are attached
        /// before the export permission is computed, and all work flags are reset, so a
        /// re-initialized presenter accepts new requests even if an earlier job left a flag set.
        /// </summary>
        public void Initialize()
        {
            InitializeView();
            AttachEventHandlers();

            ResetAllowViewExport();

            _isInitialized = true;
            _cleaning = _loading = _exporting = false;
        }

        public void CleanUp()
        {
            // A nested call made while a clean-up is running returns at once.
            if (_cleaning) return;

            _cleaning = true;

            if (View != null) View.IndicateWait(true);
            try
            {
                // The pending export and load are cancelled before the results and grid rows are
                // cleared.
                _exporter.CancelExportAsync(true);
                _loader.CancelLoadAsync(true);
                _exportResults.Clear();

                if (View != null)
                {
                    // PRACT-1953 exposed a situation where CleanUp does get called even when view is null
                    // we are currently cleaning up more than once but we need to handle when the view is not null
                    View.Grid.Rows.Clear();
                    View.Grid.UpdateGrid();
                }

                if (_service != null) _service.CleanUp();
            }
            finally
            {
                if (View != null) View.IndicateWait(false);
                _cleaning = false;
            }
        }

        #endregion

        #region Private

        /// <summary>
        /// This is true only when no clean-up, load or export is running; Load and Export return
        /// silently otherwise, so a second request during an export is ignored.
        /// </summary>
        private bool ReadyToWork
        {
            get { return !_cleaning && !_loading && !_exporting; }
        }

        /// <summary>
        /// For null, clean-up runs while the old view is still held, so its grid is cleared and its
        /// wait indicator reset before handlers are removed. For a new view, handlers come off the
        /// old view before the switch, because DetachEventHandlers works on whatever _view holds.
        /// </summary>
        private void SetView(IExportClientView view)
        {
            if (view == null)
            {
                CleanUp();
                DetachEventHandlers();

                _isInitialized = false;
                _view = null;
            }
            else if (_view != view)
            {
                DetachEventHandlers();
                _view = view;
                Initialize();
            }
        }

        private void InitializeView()
        {
            if (View == null) throw new ApplicationException(FileStrings.ExportClientPresenter_NullViewException);
            View.ProgressIndicator.ImmediateUpdating = true;
        }

        private void AttachEventHandlers()
        {
            if (_view == null) return;

            // Detaching first keeps view, loader and exporter handlers from being added twice when
            // Initialize runs again.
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
            if (_view == null) return;

            _view.LoadData -= View_LoadData;
            _view.Export -= View_Export;
            _view.SelectedDestinationsChanged -= View_SelectedDestinationsChanged;
            _view.ProgressIndicator.Canceled -= ProgressIndicator_Canceled;
            _view.Grid.RowSelectedChanged -= Grid_RowSelectedChanged;

            _loader.LoadCompleted -= Loader_LoadCompleted;
            _exporter.ExportProgressChanged -= Exporter_ExportProgressChanged;
            _exporter.ExportCompleted -= Exporter_ExportCompleted;
        }

        private void Load()
        {
            if (!ReadyToWork) return;
            if (_service == null)
            {
                Logger.Info("_service is null in ExportClientPresenter.Load(..). This is most " +
                            "likely because the apply filter event is firing before the view " +
                            "has been initialized.");

                return;
            }

            // _loading is set before LoadAsync, so further requests are ignored until
            // Loader_LoadCompleted calls PostLoad.
            _loading = true;
            _loader.LoadAsync(new LoadClientArgument(View.Grid, View.FilterRow, _service));
        }

        private void PostLoad()
        {
            View.Grid.UpdateGrid();
            _loading = false;
        }

        private void PreExport()
        {
            _exporting = true;

            View.ProgressIndicator.StatusMessage = Strings.ExportClientPresenter_Exporting;
            View.ProgressIndicator.AllowCancel = true;
        }

        private void Export()
        {
            if (!ReadyToWork) return;

            PreExport();
            _exporter.ExportAsync(new ExportClientArgument(View.Grid.SelectedRows, View.ExportDestinations, _service));
            // _exporting is already true from PreExport, so a cancel from the progress indicator
            // reaches the exporter.
            View.IndicateProgress(true);
        }

        /// <summary>
        /// For example, with three results of which one failed, the message is the partial-success
        /// text followed by that result's message on its own line. With no failure, the message is
        /// the success text with the plural client term. A cancellation takes precedence over any
        /// collected failures.
        /// </summary>
        private void PostExport(bool cancelled)
        {
            View.IndicateProgress(false);

            var clientTerm = GlossaryTerms.Instance.GetGlossaryTerm(File.Client);

            if (cancelled)
            {
                View.ShowInformation(Strings.ExportClientPresenter_ExportCancelled);
            }
            else if (_exportResults.Exists(r => !r.Success))
            {
                StringBuilder sb = new StringBuilder();

                sb.Append(
                    StringFormatter.Format(Strings.ExportClientPresenter_PartialSuccess,
                                           clientTerm.Plural, Environment.NewLine));

                foreach (ExportResult result in _exportResults)
                {
                    if (!result.Success) sb.AppendLine(result.Message);
                }

                View.ShowInformation(sb.ToString());
            }
            else
            {
                View.ShowInformation(StringFormatter.Format(Strings.ExportClientPresenter_ExportSuccess,
                                                            clientTerm.Plural));
            }

            // The result list and the export flag are reset whatever the outcome, so the next
            // export starts with an empty list.
            _exportResults.Clear();
            _exporting = false;
        }

        private bool HandleExportException(Exception exception)
        {
            // An ApplicationException, including any subclass, is shown to the user as it is; any
            // other type returns false, so the caller rethrows it.
            if (exception as ApplicationException != null)
            {
                View.ShowInformation(exception.Message);
                return true;
            }

            return false;
        }

        private void ResetAllowViewExport()
        {
            // Export is allowed only with at least one destination, no destination in error, and
            // at least one selected row. For example, two valid destinations but no selected row
            // gives false.
            View.AllowExport = View.ExportDestinations.Count > 0
                               && !View.ExportDestinations.Exists(e => e.HasError)
                               && View.Grid.Rows.Exists(r => r.Selected);
        }

        #endregion

        #region Event Handlers

        private void Grid_RowSelectedChanged(object sender, RowSelectedChangedEventArgs<GridRow> e)
        {
            ResetAllowViewExport();
        }

        //We updated the AsyncCompletedEventArgs to prevent unwanted exceptions when User.Current is null
        //because the tray window is closed while the customer is loading. We still haven't pinned down what is
        //causing the issue but just wanted a new object to track the exceptions
        private void Loader_LoadCompleted(object sender, AsyncCompletedEventArgs e)
        {
            try
            {
                if (e != null && e.Error != null)
                    throw new BackgroundThreadException(e.Error);
            }
            finally
            {
                // PostLoad runs in finally, so _loading is cleared even when the background error
                // is rethrown; without it, ReadyToWork would stay false and later loads would be
                // ignored.
                PostLoad();
            }
        }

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

        private void ProgressIndicator_Canceled(object sender, EventArgs e)
        {
            // Cancel is forwarded only during an export; a running load is not cancelled from the
            // progress indicator.
            if (_exporting) _exporter.CancelExportAsync(true);
        }

        private void Exporter_ExportCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // When e is null, cancel stays false, so PostExport reports from the collected results
            // alone.
            bool cancel = false;

            try
            {
                if (e != null)
                {
                    if (e.Error != null)
                    {
                        // Any error, handled and shown to the user or rethrown, is treated as a
                        // cancellation, so PostExport does not report success. PostExport still
                        // runs from the finally block.
                        cancel = true;
                        if (!HandleExportException(e.Error))
                            throw new BackgroundThreadException(e.Error);

                        return;
                    }

                    // Without an error, the exporter's Cancelled flag selects the cancelled
                    // message.
                    cancel = e.Cancelled;
                }
            }
            finally
            {
                PostExport(cancel);
            }
        }

        private void Exporter_ExportProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Only progress reports that carry an ExportResult are collected; other user states
            // are ignored.
            if (e.UserState is ExportResult result) _exportResults.Add(result);
        }

        #endregion
    }
}
