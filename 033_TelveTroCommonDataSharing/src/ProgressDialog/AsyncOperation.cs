using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using TelveTro.Common.ProgressIndicator;

namespace TelveTro.Common.ProgressDialog
{
	/// <summary>
	/// A background operation: Start runs DoWork on a worker thread; the operation reports progress
	/// with OnProgressChanged, checks CancelRequested and calls AcknowledgeCancel when it stops early.
	/// Completed, Cancelled or Failed is raised once per run on Target's thread (directly when Target
	/// is null or needs no invoke). StartDialog runs it behind a modal ProgressIndicatorDialog.
	/// </summary>
	public abstract class AsyncOperation
	{
		/// <summary>
		/// Thrown by Start while an earlier run has not finished DoWork.
		/// </summary>
		public class AlreadyRunningException : ApplicationException
		{
			public AlreadyRunningException() : base("The operation is already running.")
			{
			}
		}

		private readonly object _lock = new object();
		private readonly ManualResetEvent _doneEvent = new ManualResetEvent(false);
		private bool _running;
		private bool _isDone;
		private bool _cancelRequested;
		private bool _cancelAcknowledged;
		private readonly ISynchronizeInvoke _target;
		private ProgressIndicatorDialog _dialog;

		protected AsyncOperation() : this(null)
		{
		}

		protected AsyncOperation(ISynchronizeInvoke target)
		{
			_target = target;
			Target = new SynchronizeInvokeTarget(target);
		}

		/// <summary>
		/// The object whose thread receives the completion events; DoWork may Invoke onto it.
		/// </summary>
		public SynchronizeInvokeTarget Target { get; }

		public event EventHandler Completed;
		public event EventHandler Cancelled;
		public event ThreadExceptionEventHandler Failed;
		public event ProgressIndicatorChangedEventHandler ProgressChanged;

		/// <summary>
		/// True once DoWork of the latest run has ended; false before the first run and while running.
		/// </summary>
		public bool IsDone
		{
			get { lock (_lock) return _isDone; }
		}

		public bool CancelRequested
		{
			get { lock (_lock) return _cancelRequested; }
		}

		protected abstract void DoWork();

		public void Start()
		{
			lock (_lock)
			{
				if (_running)
				{
					throw new AlreadyRunningException();
				}
				_running = true;
				_isDone = false;
				_cancelRequested = false;
				_cancelAcknowledged = false;
				_doneEvent.Reset();
			}
			new Thread(Run) { IsBackground = true, Name = GetType().Name }.Start();
		}

		/// <summary>
		/// Asks a running DoWork to stop; it ends as Cancelled only if it calls AcknowledgeCancel.
		/// </summary>
		public void Cancel()
		{
			lock (_lock)
			{
				if (_running)
				{
					_cancelRequested = true;
				}
			}
		}

		/// <summary>
		/// Cancels and blocks until DoWork has ended (the events may still be on their way to Target).
		/// </summary>
		public void CancelAndWait()
		{
			Cancel();
			bool running;
			lock (_lock) running = _running;
			if (running)
			{
				_doneEvent.WaitOne();
			}
		}

		protected void AcknowledgeCancel()
		{
			lock (_lock) _cancelAcknowledged = true;
		}

		protected virtual void OnProgressChanged(ProgressIndicatorChangedEventArgs e)
		{
			ProgressChanged?.Invoke(this, e);
			var dialog = _dialog;
			if (dialog != null && dialog.IsHandleCreated)
			{
				dialog.BeginInvoke(new ProgressIndicatorChangedEventHandler(dialog.UpdateProgress), this, e);
			}
		}

		public DialogResult StartDialog()
		{
			return StartDialog(null, true);
		}

		public DialogResult StartDialog(IWin32Window owner)
		{
			return StartDialog(owner, true);
		}

		/// <summary>
		/// Starts the operation once the dialog is shown and returns when it has ended: OK when
		/// completed, Cancel when cancelled, Abort when DoWork threw. The dialog's Cancel button
		/// (shown when allowCancel) only requests cancellation.
		/// </summary>
		public DialogResult StartDialog(IWin32Window owner, bool allowCancel)
		{
			using (var dialog = new ProgressIndicatorDialog(BrandManager.GetProductName(Formatter.CurrentUICulture)) { AllowCancel = allowCancel })
			{
				dialog.Canceled += (s, e) => Cancel();
				dialog.Shown += (s, e) => Start();
				_dialog = dialog;
				try
				{
					return dialog.ShowDialog(owner);
				}
				finally
				{
					_dialog = null;
				}
			}
		}

		private void Run()
		{
			Exception error = null;
			try
			{
				DoWork();
			}
			catch (Exception ex)
			{
				error = ex;
			}

			bool cancelled;
			lock (_lock)
			{
				cancelled = _cancelAcknowledged;
				_running = false;
				_isDone = true;
				_doneEvent.Set();
			}

			var dialog = _dialog;
			MethodInvoker finish = delegate
			{
				DialogResult result;
				if (error != null)
				{
					result = DialogResult.Abort;
					Failed?.Invoke(this, new ThreadExceptionEventArgs(error));
				}
				else if (cancelled)
				{
					result = DialogResult.Cancel;
					Cancelled?.Invoke(this, EventArgs.Empty);
				}
				else
				{
					result = DialogResult.OK;
					Completed?.Invoke(this, EventArgs.Empty);
				}
				if (dialog != null)
				{
					MethodInvoker close = () => dialog.DialogResult = result;
					if (dialog.InvokeRequired) dialog.BeginInvoke(close); else close();
				}
			};

			if (_target != null && _target.InvokeRequired)
			{
				_target.BeginInvoke(finish, null);
			}
			else
			{
				finish();
			}
		}
	}
}
