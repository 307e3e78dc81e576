using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace TelveTro.Common.ProgressDialog
{
	/// <summary>
	/// A progress dialog bound to a BackgroundWorker: shows its ProgressChanged reports (UserState as
	/// the message), starts it when shown if it is idle, and closes when it completes (OK, Cancel when
	/// cancelled, Abort on error, kept in Error). Cancel asks the worker to cancel.
	/// </summary>
	public class ProgressDialog : ProgressIndicatorDialog
	{
		private readonly BackgroundWorker _worker;

		public ProgressDialog(BackgroundWorker backgroundWorker) : base(BrandManager.GetProductName(Formatter.CurrentUICulture))
		{
			_worker = backgroundWorker;
			_worker.ProgressChanged += Worker_ProgressChanged;
			_worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
		}

		public Exception Error { get; private set; }

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			if (!_worker.IsBusy) _worker.RunWorkerAsync();
		}

		protected override void OnCanceled(EventArgs e)
		{
			base.OnCanceled(e);
			if (_worker.WorkerSupportsCancellation) _worker.CancelAsync();
		}

		private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			UpdateProgress(sender, e);
		}

		private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			Error = e.Error;
			DialogResult = e.Error != null ? DialogResult.Abort : e.Cancelled ? DialogResult.Cancel : DialogResult.OK;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_worker.ProgressChanged -= Worker_ProgressChanged;
				_worker.RunWorkerCompleted -= Worker_RunWorkerCompleted;
			}
			base.Dispose(disposing);
		}
	}
}
