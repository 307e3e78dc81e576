/*
 * Connects a view that lists report files to a background importer that imports the rows the user
 * selects. SetView binds a view, and Initialize then wires the view and importer events and works
 * out whether import is allowed. Loading fills the grid from the view's import path. Importing
 * starts an asynchronous run whose progress events collect results into a shared list, and the
 * completion handler turns them into removed rows or row errors plus a summary message. The
 * _loading, _importing and _cleaning flags keep load, import and cleanup from overlapping.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.CommonShell;
using TelveTro.PracticeSchema;
using TelveTro.Practice.Presentation.File.Export;
using strings = TelveTro.Practice.Resources.Strings;

namespace TelveTro.Practice.Presentation.File.Import.Report
{
	public class ImportReportPresenter : PresenterBase, IDisposable
	{
		private IImportReportView _view;
		/// <summary>
		/// ReadyToWork is true only while all three busy flags are false.
		/// </summary>
		private bool _isInitialized, _disposed, _importing, _loading, _cleaning;
		private readonly ReportImporter _importer = new ReportImporter();
		/// <summary>
		/// Filled by progress events during an import, then cleared on completion, cancellation,
		/// unhandled failure or cleanup.
		/// </summary>
		private readonly List<ImportReportResult> _importResults = new List<ImportReportResult>();

		#region constructor

		public ImportReportPresenter() { }
		public ImportReportPresenter(IImportReportView view)
		{
			SetView(view);
		}

		#endregion

		#region destructor

		~ImportReportPresenter()
		{
			Dispose(false);
		}

		#endregion
		#region public methods

		#region IDisposable Members - public methods

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Only the managed importer is disposed, and only on the explicit Dispose path; the
		/// finalizer path just marks the presenter disposed.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (_disposed) return;

			if (disposing)
				_importer.Dispose();

			_disposed = true;
		}

		#endregion

		public IImportReportView View
		{
			get { return _view; }
			set
			{
				if (_view != value)
					SetView(value);
			}
		}

		public bool IsInitialized
		{
			get { return _isInitialized; }
		}

		/// <summary>
		/// InitializeView throws if no view is set. The busy flags are reset at the end so a newly
		/// bound view starts ready to work.
		/// </summary>
		public void Initialize()
		{
			InitializeView();
			AttachEventHandlers();
			ResetAllowImport();

			_isInitialized = true;
			_cleaning = _importing = _loading = false;
		}

		/// <summary>
		/// The wait indicator is switched off and the flag is reset in the finally block, so the
		/// presenter is not left busy if cancelling or clearing throws.
		/// </summary>
		public void CleanUp()
		{
			if (_cleaning)
				return; // avoid re-entrancy

			_cleaning = true;
			if (View != null)
				View.IndicateWait(true);
			try
			{
				_importer.CancelImportAsync(true);
				_importResults.Clear();
				if (View != null)
				{
					View.Grid.Rows.Clear();
					View.Grid.UpdateGrid();
				}
			}
			finally
			{
				if (View != null)
					View.IndicateWait(false);
				_cleaning = false;
			}
		}

		#endregion

		#region private methods

		private bool ReadyToWork
		{
			get { return !_loading && !_cleaning && !_importing; }
		}

		/// <summary>
		/// DetachEventHandlers must run before _view is set to null, because it does nothing when
		/// there is no view and the old handlers would stay attached.
		/// </summary>
		private void SetView(IImportReportView view)
		{
			if (view == null)
			{
				CleanUp();
				DetachEventHandlers();
				_isInitialized = false;
				_view = null;
				return;
			}

			if (_view != view)
			{
				DetachEventHandlers();
				_view = view;
				Initialize();
			}
		}

		private void InitializeView()
		{
			if (View == null)
				throw new ApplicationException(FileStrings.ImportReportPresenter_NullViewException);

			View.ProgressIndicator.ImmediateUpdating = true;
		}

		/// <summary>
		/// Detaching first keeps repeated calls from subscribing the same handlers twice.
		/// </summary>
		private void AttachEventHandlers()
		{
			if (_view == null)
				return;
			DetachEventHandlers();

			_view.LoadData += View_LoadData;
			_view.Import += View_Import;
			_view.ImportPathChanged += View_ImportPathChanged;
			_view.ProgressIndicator.Canceled += ProgressIndicator_Canceled;
			_view.Grid.RowSelectedChanged += Grid_RowSelectedChanged;

			_importer.ImportProgressChanged += Importer_ImportProgressChanged;
			_importer.ImportCompleted += Importer_ImportCompleted;
		}

		/// <summary>
		/// The importer handlers are also removed only when a view exists.
		/// </summary>
		private void DetachEventHandlers()
		{
			if (_view == null)
				return;

			_view.LoadData -= View_LoadData;
			_view.Import -= View_Import;
			_view.ImportPathChanged -= View_ImportPathChanged;
			_view.ProgressIndicator.Canceled -= ProgressIndicator_Canceled;
			_view.Grid.RowSelectedChanged -= Grid_RowSelectedChanged;

			_importer.ImportProgressChanged -= Importer_ImportProgressChanged;
			_importer.ImportCompleted -= Importer_ImportCompleted;
		}

		/// <summary>
		/// A load is ignored while another operation is busy. The grid refresh and flag reset
		/// happen even if the loader throws, but ResetAllowImport runs only after a successful
		/// load.
		/// </summary>
		private void Load()
		{
			if (!ReadyToWork)
				return;

			_loading = true;
			_view.IndicateWait(true);
			try
			{
				var loader = new GridLoader();
				loader.Load(new LoadReportGridArgument(_view.Grid, _view.ImportPath));
			}
			finally
			{
				_view.Grid.UpdateGrid();
				_view.IndicateWait(false);
				_loading = false;
			}
			ResetAllowImport();
		}

		private void PreImport()
		{
			_importing = true;
			View.ProgressIndicator.StatusMessage = strings.ImportReportPresenter_Importing;
			View.ProgressIndicator.AllowCancel = true;
		}

		private void Import()
		{
			if (!ReadyToWork)
				return;

			PreImport();
			// Only the currently selected rows are passed, together with the view's choice about
			// deleting imported files.
			_importer.ImportAsync(new ImportReportArgument(_view.Grid.SelectedRows, _view.DeleteImportedFiles));
			View.IndicateProgress(true);
		}

		/// <summary>
		/// For example, two successful results and one failed result remove two rows, set the error
		/// text on the third row, and show a two-line message.
		/// </summary>
		private void PostImport(bool cancelled)
		{
			View.IndicateProgress(false);
			if (cancelled)
			{
				_importResults.Clear();
				_importing = false;
				ResetAllowImport();
				return;
			}

			var successful = 0;
			var errors = 0;

			foreach (var result in _importResults)
			{
				if (result.Success)
				{
					_view.Grid.Rows.Remove(result.Item);
					successful++;
				}
				else
				{
					result.Item.Error = result.Message;
					errors++;
				}
			}

			var message = string.Empty;
			if (successful > 0)
				message += StringFormatter.Format(
					Pluralizer.Pluralize(strings.ResourceManager,
						successful, "ImportReportPresenter_NumImported",
						Formatter.CurrentUICulture),
					Formatter.FormatInteger(successful, Formatter.CurrentCulture, true));

			if (errors > 0)
			{
				if (successful > 0)
					message += Environment.NewLine;
				message += StringFormatter.Format(
					Pluralizer.Pluralize(strings.ResourceManager,
						errors, "ImportReportPresenter_NumNonImported",
						Formatter.CurrentUICulture),
					Formatter.FormatInteger(errors, Formatter.CurrentCulture, true));
			}

			_importResults.Clear();
			_importing = false;
			View.Grid.UpdateGrid();
			ResetAllowImport();

			if (message.Length > 0)
				View.ShowInformation(message);
		}

		/// <summary>
		/// Returns true for application and invalid-operation errors after showing their message.
		/// Any other error resets the progress display and import state, then returns false so the
		/// caller rethrows it.
		/// </summary>
		private bool HandleImportException(Exception exception)
		{
			if (exception is ApplicationException || exception is InvalidOperationException)
			{
				View.ShowInformation(exception.Message);
				return true;
			}

			View.IndicateProgress(false);
			_importResults.Clear();
			_importing = false;
			return false;
		}

		private void ResetAllowImport()
		{
			// Import is allowed only with a valid path and at least one selected row.
			View.AllowImport = _view.HasValidImportPath
				&& _view.Grid.Rows.Exists(r => r.Selected);
		}

		#endregion
		#region event subscribers

		private void Grid_RowSelectedChanged(object sender, RowSelectedChangedEventArgs<ReportRow> e)
		{
			// Rows whose selection changed lose their previous import error text.
			foreach (var row in e.Rows)
				row.Error = string.Empty;
			ResetAllowImport();
		}

		private void View_LoadData(object sender, EventArgs e)
		{
			Load();
		}

		private void View_Import(object sender, EventArgs e)
		{
			Import();
		}

		private void View_ImportPathChanged(object sender, EventArgs e)
		{
			Load();
		}

		private void ProgressIndicator_Canceled(object sender, EventArgs e)
		{
			if (_importing)
				_importer.CancelImportAsync(true);
		}

		/// <summary>
		/// PostImport runs in the finally block, so the state is restored even when a
		/// BackgroundThreadException propagates; in that case cancelled stays false.
		/// </summary>
		private void Importer_ImportCompleted(object sender, AsyncCompletedEventArgs e)
		{
			var cancelled = false;
			try
			{
				if (e != null)
				{
					if (e.Error != null)
						if (!HandleImportException(e.Error))
							throw new BackgroundThreadException(e.Error);

					cancelled = e.Cancelled;
				}
			}
			finally
			{
				PostImport(cancelled);
			}
		}

		/// <summary>
		/// A progress event whose user state is not an ImportReportResult is ignored.
		/// </summary>
		private void Importer_ImportProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			var retval = e.UserState as ImportReportResult;
			if (retval != null)
				_importResults.Add(retval);
		}

		#endregion
	}
}
