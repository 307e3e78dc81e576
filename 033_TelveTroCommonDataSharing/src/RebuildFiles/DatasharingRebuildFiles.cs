/*
 * Runs the datasharing rebuild in two calls. DeleteFiles removes each client's files and then the
 * TIN list under a data path, and CreateFiles regenerates the client files; each step runs an
 * async operation under a progress dialog. The operation's Completed, Cancelled and Failed events
 * write a shared result field, which each method reads once StartDialog returns, and State records
 * which step ran last.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common.Datasharing;
using TelveTro.Common.ProgressDialog;

namespace TelveTro.Common.DataSharing.RebuildFiles
{
	public class DatasharingRebuildFiles
	{
		public enum RebuildState
		{
			NotStarted,
			DeleteClientFiles,
			DeleteTinList,
			CreateClientFiles
		}

		public enum RebuilderResult
		{
			/// <summary>
			/// Hasn't started, is starting or hasn't finished yet.
			/// </summary>
			NotStarted = 0,
			/// <summary>
			/// was able to finish datasharing population
			/// </summary>
			Completed = 1,
			/// <summary>
			/// User cancelled out of the datasharing population form
			/// </summary>
			Canceled = 2,

			/// <summary>
			/// an error occurred and logged.
			/// </summary>
			Failed = 3
		}

		readonly ISynchronizeInvoke _target;
		readonly IWin32Window _ownerProgressDialog;

		public DatasharingRebuildFiles(ISynchronizeInvoke target, IWin32Window ownerProgressDialog)
		{
			_target = target;
			_ownerProgressDialog = ownerProgressDialog;
		}

		/// <summary>
		/// Reset to NotStarted at the start of each step, so a step whose operation raises none of
		/// its events reports NotStarted.
		/// </summary>
		RebuilderResult _result = RebuilderResult.NotStarted;
		private RebuildState _state = RebuildState.NotStarted;
		public RebuildState State
		{
			get { return _state;}
			set
			{
				_state = value;

			}
		}

		public RebuilderResult DeleteFiles(string clientDataPath, System.Collections.Generic.IEnumerable<string> clientIds, Func<string, DateTime?> getClientFiscalYearEnd)
		{
			// The path is checked before State or the result changes, so an empty path throws
			// without starting anything.
			if (String.IsNullOrEmpty(clientDataPath))
			{
				throw new ArgumentException("Path must be specified.", nameof(clientDataPath));
			}
			State = RebuildState.DeleteClientFiles;
			_result = RebuilderResult.NotStarted;
			try
			{
				var operation = new DatasharingDeleteClientsAsyncOperation(_target) { ClientIds = clientIds, GetClientFiscalYearEnd = getClientFiscalYearEnd };
				operation.Cancelled += asyncOperation_Cancelled;
				operation.Completed += asyncOperation_Completed;
				operation.Failed += asyncOperation_Failed;
				operation.StartDialog(_ownerProgressDialog);
			}
			catch (Exception ex)
			{
				// Exceptions that Utilities.HandleException reports as handled become Failed; any
				// other is rethrown to the caller, including a null fiscal-year callback rejected
				// by the operation's setter.
				if (Utilities.HandleException(ex))
				{
					_result = RebuilderResult.Failed;
				}
				else
				{
					throw;
				}
			}

			// The TIN list is deleted only after the client deletion completed. Canceled, Failed
			// or NotStarted returns early with State still at DeleteClientFiles.
			if (_result != RebuilderResult.Completed)
			{
				return _result;
			}

			State = RebuildState.DeleteTinList;
			_result = RebuilderResult.NotStarted;
			DatasharingService.DeleteTinList(clientDataPath);
			_result = RebuilderResult.Completed;

			return _result;
		}

		public RebuilderResult CreateFiles(CreateSectionsForClient createSectionsForClient, System.Collections.Generic.IEnumerable<int> clientKeys)
		{
			// Unlike DeleteFiles, no argument is checked and there is no follow-up step, so the
			// single operation's result is returned as it stands.
			State = RebuildState.CreateClientFiles;
			_result = RebuilderResult.NotStarted;
			try
			{
				var operation = new DatasharingCreateClientsAsyncOperation(_target, createSectionsForClient) { ClientKeys = clientKeys };
				operation.Cancelled += asyncOperation_Cancelled;
				operation.Completed += asyncOperation_Completed;
				operation.Failed += asyncOperation_Failed;
				operation.StartDialog(_ownerProgressDialog);
			}
			catch (Exception ex)
			{
				if (Utilities.HandleException(ex))
				{
					_result = RebuilderResult.Failed;
				}
				else
				{
					throw;
				}
			}

			return _result;
		}

		private void asyncOperation_Failed(object sender, System.Threading.ThreadExceptionEventArgs e)
		{
			_result = RebuilderResult.Failed;
		}

		private void asyncOperation_Completed(object sender, EventArgs e)
		{
			_result = RebuilderResult.Completed;
		}

		void asyncOperation_Cancelled(object sender, EventArgs e)
		{
			_result = RebuilderResult.Canceled;
		}
	} //End Class
} //End Namespace
