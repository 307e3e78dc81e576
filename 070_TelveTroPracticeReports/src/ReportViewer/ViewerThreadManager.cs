/*
 * Generates report previews one request at a time on background threads and hands each result to a
 * multi-report viewer. LaunchReportThread(viewer) starts with the first row of the ReportRequest
 * table. Each completion in ReportPreviewGenerated then either launches the row at
 * _nextReportRequestIndex or ends the run. The run ends by disposing both data sets and unhooking
 * every event handler. Application exit, thread exit and the static firm-closing event only set
 * _terminateReportPreviews, which the next completion checks. Update-data failures reach
 * ReportReady, or are held in _reportErrorArgs until HandleReportUpdateDataException() replays
 * them.
 */
using System;
using System.Data;
using System.Threading;
using System.Windows.Forms;
using TelveTro.Practice.Reports.ReportOutput;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Reports.Variables.Data;

namespace TelveTro.Practice.Reports.ReportViewer
{
	//--------------------------------------------------------------------------
	// Report Viewer Thread Manager

	public class ViewerThreadManager
	{
		//--------------------------------------------------------------------------

		private readonly ReportViewerLinkInfo _linkInfo;
		private readonly DataSet _reportInformation;
		private readonly DataSet _updateData;

		private readonly DataRowCollection _reportRequestRows;
		private readonly ReportBatchManager _reportBatchManager;

		//--------------------------------------------------------------------------

		private int _nextReportRequestIndex;
		/// <summary>
		/// Null before the first launch and again after the run ends.
		/// </summary>
		private Thread _currentPreviewThread;

		private MultiReportViewer _viewer;

		/// <summary>
		/// Set only when an update-data failure completes with no ReportReady subscriber, so a
		/// later subscriber can still receive it once.
		/// </summary>
		private ReportReadyEventArgs _reportErrorArgs;
		private bool _terminateReportPreviews;

		//--------------------------------------------------------------------------

		internal event EventHandler<ReportReadyEventArgs> ReportReady;
		private event EventHandler<ReportUpdateDataExceptionEventArgs> ReportUpdateDataExceptionThrown;
		/// <summary>
		/// Reaches every manager whose constructor subscribed and has not yet unsubscribed, setting
		/// each one's terminate flag.
		/// </summary>
		public static void HandleFirmClosing()
		{
			if (FirmClosingEvent != null)
				FirmClosingEvent(null, EventArgs.Empty);
		}

		/// <summary>
		/// Static, so each subscribed instance stays referenced until FirmClosing or the end of its
		/// run removes the handler.
		/// </summary>
		private static event EventHandler FirmClosingEvent;

		//--------------------------------------------------------------------------

		private readonly IDataService _dataService = ServiceManager.CurrentDataService;

		internal ViewerThreadManager(ReportViewerLinkInfo linkInfo,
		  DataSet reportInformation,
		  DataSet updateData,
		  EventHandler<ReportUpdateDataExceptionEventArgs> updateDataExceptionHandler)
		{
			_linkInfo = linkInfo;
			_reportInformation = reportInformation;
			_updateData = updateData;

			// The constructor requires a "ReportRequest" table; rows are later read by
			// _nextReportRequestIndex.
			_reportRequestRows = reportInformation.Tables["ReportRequest"].Rows;

			_reportBatchManager = ReportUtility.CreateReportBatchManager();
			// TerminateReportPreviews calls SetCancelSession on this same batch manager instance.
			ReportDataContext.SetReportBatchManager(_reportInformation, _reportBatchManager);

			if (updateDataExceptionHandler != null)
				ReportUpdateDataExceptionThrown += updateDataExceptionHandler;

			Application.ApplicationExit += Application_ApplicationExit;
			Application.ThreadExit += Application_ThreadExit;
			FirmClosingEvent += FirmClosing;
		}

		//--------------------------------------------------------------------------

		internal bool StartReportPreviews => _nextReportRequestIndex == 0 && _currentPreviewThread == null;

		internal bool TerminateReportPreviews
		{
			get => _terminateReportPreviews;
			set
			{
				_terminateReportPreviews = true;
				_reportBatchManager.SetCancelSession();
				MultiReportViewer.ClearViewerAndReportAssociation(_viewer);
			}
		}

		//--------------------------------------------------------------------------

		internal void HandleReportUpdateDataException()
		{
			// Replays the held failure once, then clears it so a second call raises nothing.
			if (ReportReady != null &&
			  _reportErrorArgs != null)
			{
				ReportReady(this, _reportErrorArgs);
				_reportErrorArgs = null;
			}
		}

		internal void HandleReportUpdateDataException(
		  ReportUpdateDataExceptionEventArgs reportUpdateDataExceptionEventArgs)
		{
			// With no handler passed to the constructor, the exception is rethrown to the caller.
			if (ReportUpdateDataExceptionThrown == null)
				throw reportUpdateDataExceptionEventArgs.ReportUpdateDataException;

			ReportUpdateDataExceptionThrown(this, reportUpdateDataExceptionEventArgs);
		}

		internal void LaunchReportThread(MultiReportViewer viewer)
		{
			// Requires at least one request row; an empty table throws here on the calling thread.
			var firstReportRequest = _reportRequestRows[0];

			_viewer = viewer;
			_viewer.CurrentReportRequestKey = firstReportRequest["report_request_KEY"];

			// This outer thread builds the generator, sleeps and starts the real preview thread,
			// so the caller does not wait on the sleeps.
			ReportUtility.StartThread("Report Preview Thread", null, () =>
			  LaunchReportThread(firstReportRequest));
		}

		/// <summary>
		/// With three rows: row 0 sets the index to 1, and its completion launches row 1 (index 2),
		/// then row 2 (index 3). After row 2 completes, 3 &lt; 3 is false, so the run ends.
		/// </summary>
		private void LaunchReportThread(DataRow reportRequest)
		{
			var reportPreviewGenerator = new ReportPreviewGenerator(_dataService, reportRequest, _reportInformation, _updateData, _viewer);

			reportPreviewGenerator.ReportPreviewGenerated += ReportPreviewGenerated;

			// Sleeping here causes this thread to take a second time slice before proceeding,
			// giving the UI thread a chance to update or complete before continuing with the
			// report generation and displaying of a report preview in the MultiReportViewer
			// dialog box.  We've noticed that this process begins before the UI thread is fully
			// ready to receive the report result.  This delay cures that problem - hopefully.

			Thread.Sleep(0);
			Thread.Sleep(100);

			_nextReportRequestIndex++; // Should really use Interlocked.Increment but it's okay (because it shouldn't happen more than once) that this won't be backed up by a memory barrier.

			// The row's report_title must be a string and report_request_KEY an int, or these
			// casts throw.
			_currentPreviewThread = ReportUtility.StartThread((string)reportRequest["report_title"], (int)reportRequest["report_request_KEY"], reportPreviewGenerator.GenerateReportPreview);
		}

		//--------------------------------------------------------------------------

		private void Application_ApplicationExit(object sender, EventArgs e)
		{
			Application.ApplicationExit -= Application_ApplicationExit;

			// A running preview keeps going; its completion then skips the next request and cleans
			// up.
			_terminateReportPreviews = true;
		}

		private void Application_ThreadExit(object sender, EventArgs e)
		{
			Application.ThreadExit -= Application_ThreadExit;

			_terminateReportPreviews = true;
		}

		private void FirmClosing(object sender, EventArgs e)
		{
			FirmClosingEvent -= FirmClosing;

			_terminateReportPreviews = true;
		}


		private void ReportPreviewGenerated(object sender, EventArgs e)
		{
			var reportPreviewGenerator = (ReportPreviewGenerator)sender;

			reportPreviewGenerator.ReportPreviewGenerated -= ReportPreviewGenerated;

			var reportReadyEventArgs = new ReportReadyEventArgs(reportPreviewGenerator);

			var isReportUpdateDataException = reportReadyEventArgs.ReportUpdateDataExceptionEventArgs != null;

			DataRow nextReportRequestRow = null;

			if (!_terminateReportPreviews &&
			    !isReportUpdateDataException)
			{
				// A generator with no cached report stops the remaining queue, and because the
				// flag is now set, no ReportReady is raised for it.
				if (reportPreviewGenerator.CachedReport == null)
					_terminateReportPreviews = true;
				else
				{
					_linkInfo.AddCachedReport(reportPreviewGenerator);

					if (_nextReportRequestIndex < _reportRequestRows.Count)
						nextReportRequestRow = _reportRequestRows[_nextReportRequestIndex];
				}
			}

			if (!_terminateReportPreviews)
			{
				if (ReportReady != null)
					ReportReady(this, reportReadyEventArgs);
				else if (isReportUpdateDataException)
					_reportErrorArgs = reportReadyEventArgs;
			}

			if (!_terminateReportPreviews && nextReportRequestRow != null)
			{
				// Returning here skips the cleanup below, so both data sets stay alive for the
				// next request.
				LaunchReportThread(nextReportRequestRow);
				return;
			}

			// We have to dispose update data after report is processed (due to macros invoked from half-bands)

			_reportInformation.ClearAndDispose();

			if (_updateData != null)
				_updateData.ClearAndDispose();

			// A finished manager cannot start again, since StartReportPreviews now reads false.
			_nextReportRequestIndex = -1;
			_currentPreviewThread = null;
			_viewer = null;

			// Held failure args survive the end of a run so HandleReportUpdateDataException() can
			// still replay them.
			if (!isReportUpdateDataException)
				_reportErrorArgs = null;

			// Removing these hooks drops the static and application events' references to this
			// instance.
			Application.ApplicationExit -= Application_ApplicationExit;
			Application.ThreadExit -= Application_ThreadExit;
			FirmClosingEvent -= FirmClosing;
		}
	}
}
