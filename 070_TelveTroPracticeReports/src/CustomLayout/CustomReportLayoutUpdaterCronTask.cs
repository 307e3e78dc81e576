using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Threading;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.Log;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Server;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.Practice.Reports.CustomLayout
{
	/// <summary>
	/// A CronTask derived class to perpetuate
	/// automatic updating of report layouts in
	/// report definitions asynchronously and unattended.
	/// </summary>
	public sealed class CustomReportLayoutUpdaterCronTask
		: CronTaskChime, IDisposable
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="CustomReportLayoutUpdaterCronTask"/> class.
		/// </summary>
		public CustomReportLayoutUpdaterCronTask()
		{
			_errorMessageList = new List<string>();
			_warningMessageList = new List<string>();

			if (ReportDefinition.ReportUpdatedDelegate == null)
			{
				ReportDefinition.ReportUpdatedDelegate
					= CustomReportLayout.GetUpdatedLayoutAndSaveInRowDelegate;
			} // if

			// Create the service here, the CronTask will be triggered on
			// the UserInterface thread.
			_dataService = ServiceManager.CurrentDataService;

			_backgroundWorker = new BackgroundWorker();
			_backgroundWorker.DoWork += BackgroundWorker_DoWork;
			_backgroundWorker.RunWorkerCompleted
				+= BackgroundWorker_RunWorkerCompleted;

			_delaySeconds = AppConfigFile.GetKeyData(
				"CustomLayoutAutoUpdateDelaySeconds", 20);
			// Negative configured delays are clamped to 0; the default is 20 seconds.
			_delaySeconds = (_delaySeconds < 0) ? 0 : _delaySeconds;

			NextFireTime = DateTime.Now.AddSeconds(_delaySeconds);
		} // constructor

		#endregion Constructor

		#region IDisposable

		/// <summary>
		/// Performs application-defined tasks associated with freeing,
		/// releasing, or resetting unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			if (_isDisposed || _isDisposing)
				return;

			try
			{
				_isDisposing = true;
				_backgroundWorker.Dispose();
			}
			finally
			{
				_isDisposed = true;
				_isDisposing = false;
			} // finally
		} // method Dispose

		#endregion IDisposable

		#region Methods

		/// <summary>
		/// Computes the next time after <paramref name="baseTime"/>
		/// that the task should execute at.
		/// </summary>
		/// <param name="baseTime">The time from which the next fire
		/// time is computed.</param>
		public override void ComputeNextFireTime(DateTime baseTime)
		{
			NextFireTime = (Enable) ? baseTime.AddSeconds(_delaySeconds)
				: baseTime.AddYears(100);
		} // method ComputeNextFireTime

		/// <summary>
		/// Waits until the background layout update is no longer running.
		/// </summary>
		public override void CancelTask()
		{
			// Blocks the caller until the worker finishes, polling every 100 ms.
			while (_isWorking)
				Thread.Sleep(100);
		} // method CancelTask

		/// <summary>
		/// Starts the background layout update if it is not already running.
		/// </summary>
		protected override void TaskAction()
		{
			if (!_backgroundWorker.IsBusy)
			{
				try
				{
					_isWorking = true;
					_backgroundWorker.RunWorkerAsync();
				}
				catch (InvalidOperationException ex)
				{  // In background thread, foreground activities can cause InvalidOperationException.
					_isWorking = false;
					Logger.Verbose(ex.Message);
				} // catch
			} // if
		} // method TaskAction

		private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			// Each run uses a cloned data service on the worker thread and converts one
			// definition; the result says whether the task stays enabled.
			try
			{
				e.Result = _dataService.Clone().UpdateNextReportDefinition();
			}
			finally
			{
				_isWorking = false;
			} // finally
		} // method BackgroundWorker_DoWork

		private void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (e.Error != null)
			{
				if (e.Error is MultipleThreadException)
				{
					Enable = false; // Now prevent this CronTask from ever running again.
					return;
				}
				if (e.Error is LayoutConversionException)
				{
					Logger.Error(e.Error);
					Enable = false;
					return;
				} // if
				var sqlException = e.Error as SqlException;
				if (sqlException != null)
				{
					if (DataServiceOperationBase.IsSqlWarningMessage(sqlException)
						|| DataServiceOperationBase.IsFallThroughMessage(sqlException.Number))
					{
						// Attach the Warning message handler
						HandleException(e.Error, _warningMessageList, Logger.Warning);
						return;
					} // if SQL warning message
				} // if SqlException
				// Attach the Error message handler
				HandleException(e.Error, _errorMessageList, Logger.Error);
			} // if
			else if (!e.Cancelled)
			{
				// The task stays enabled only while the update returns true; false stops further
				// runs.
				Enable = (bool)e.Result;
			} // if
		} // method BackgroundWorker_RunWorkerCompleted

		private delegate void LoggerMethod(Exception ex);

		private static void HandleException(Exception ex, List<string> messageList, LoggerMethod loggerMethod)
		{
			// Each distinct message is logged once per task instance, so a repeating failure does
			// not flood the log.
			if (!messageList.Contains(ex.Message))
			{
				loggerMethod(ex);

				messageList.Add(ex.Message);
			} // if message not already added
		} // method HandleException

		#endregion Methods

		#region Fields

		private bool _isDisposed;
		private bool _isDisposing;
		private volatile bool _isWorking;
		private readonly IDataService _dataService;
		private readonly BackgroundWorker _backgroundWorker;
		private readonly int _delaySeconds;
		private readonly List<string> _errorMessageList;
		private readonly List<string> _warningMessageList;

		#endregion Fields

	} // class CustomReportLayoutUpdaterCronTask

} // namespace TelveTro.Practice.Reports.CustomLayout
