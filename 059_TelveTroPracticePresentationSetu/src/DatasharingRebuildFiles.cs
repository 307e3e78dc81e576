/*
 * Runs a two-phase rebuild of datasharing files and shows a progress dialog for each phase.
 * DeleteFiles runs the delete operation and then removes the TIN list, and CreateFiles runs the
 * create operation. Both phases use the same client rows, fetched once in the constructor, and
 * share the _result field that the three operation event handlers overwrite. Each phase returns
 * what _result holds after StartDialog returns, so it reports NotStarted if no handler fired by
 * then.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Windows.Forms;

using TelveTro.Common;
using TelveTro.Common.Datasharing;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.ProgressIndicator;
using TelveTro.Common.ProgressIndicator;
using TelveTro.Common.Settings;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules.Models;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Datasharing;
using TelveTro.Practice.Resources;
using JetBrains.Annotations;

using TelveTro.Common.DataService;
using TelveTro.Practice.AppCommon;

namespace TelveTro.Practice.Presentation.Setup
{
	/// <summary>
	/// Asynchronous operation for all of setup process
	/// </summary>
	internal class DatasharingRebuildFiles
	{
		public enum RebuildState
		{
			NotStarted,
			DeleteClientFiles,
			DeleteTinList,
			CreateClientFiles,
		}

		public enum RebuilderResult
		{
			NotStarted,
			Completed,
			Canceled,
			Failed
		}

		private readonly ISynchronizeInvoke _target;
		private readonly System.Windows.Forms.IWin32Window _ownerProgressDialog;
		/// <summary>
		/// Records the phase most recently entered; DeleteFiles and CreateFiles update it, and
		/// callers may also set it.
		/// </summary>
		private RebuildState _state;
		private RebuilderResult _result;

		/// <summary>
		/// Taken once at construction and reused by both phases rather than fetched again.
		/// </summary>
		private readonly DataRow[] _clientRows;

		public DatasharingRebuildFiles( ISynchronizeInvoke target, System.Windows.Forms.IWin32Window ownerProgressDialog )
		{
			_target = target;
			_ownerProgressDialog = ownerProgressDialog;
			_clientRows = DatasharingSync.GetClientsToDatashare();
		}

		public RebuildState State
		{
			get
			{
				return _state;
			}
			set
			{
				_state = value;
			}
		}

		public RebuilderResult DeleteFiles( string practiceDataPath )
		{
			if( string.IsNullOrEmpty( practiceDataPath ) )
			{
				throw new ArgumentException( "Path must be specified.", "practiceDataPath" );
			}

			State = RebuildState.DeleteClientFiles;
			_result = RebuilderResult.NotStarted;

			try
			{
				DatasharingDeleteClientsAsyncOperation deleteOperation = new DatasharingDeleteClientsAsyncOperation( _target );
				deleteOperation.ClientRows = _clientRows;
				deleteOperation.Cancelled += asyncOperation_Cancelled;
				deleteOperation.Completed += asyncOperation_Completed;
				deleteOperation.Failed += asyncOperation_Failed;

				deleteOperation.StartDialog( _ownerProgressDialog );
			}
			catch( Exception exception )
			{
				// When Utilities.HandleException returns true, the exception counts as handled and
				// the phase reports Failed; otherwise it is rethrown to the caller.
				if( Utilities.HandleException(exception) )
				{
					_result = RebuilderResult.Failed;
				}
				else
				{
					throw;
				}
			}
			// The TIN list is deleted only after client deletion completed; Canceled, Failed or
			// NotStarted is returned unchanged.
			if( _result != RebuilderResult.Completed )
			{
				// Do not continue
				return _result;
			}

			State = RebuildState.DeleteTinList;
			_result = RebuilderResult.NotStarted;

			// Exceptions from DeleteTinList are not caught here and reach the caller.
			DatasharingService.DeleteTinList( practiceDataPath );

            _result = RebuilderResult.Completed;

			return _result;
		}
		public RebuilderResult CreateFiles()
		{
			State = RebuildState.CreateClientFiles;
			_result = RebuilderResult.NotStarted;

			try
			{
				DatasharingCreateClientsAsyncOperation createOperation = new DatasharingCreateClientsAsyncOperation( _target );
				createOperation.ClientRows = _clientRows;
				createOperation.Cancelled += asyncOperation_Cancelled;
				createOperation.Completed += asyncOperation_Completed;
				createOperation.Failed += asyncOperation_Failed;

				createOperation.StartDialog( _ownerProgressDialog );
			}
			catch( Exception exception )
			{
				if( Utilities.HandleException(exception) )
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

		/// <summary>
		/// Shared by both operations; whichever of these handlers runs last decides what the
		/// current phase returns.
		/// </summary>
		private void asyncOperation_Failed( object sender, System.Threading.ThreadExceptionEventArgs e )
		{
			_result = RebuilderResult.Failed;
		}

		private void asyncOperation_Completed( object sender, EventArgs e )
		{
			_result = RebuilderResult.Completed;
		}

		private void asyncOperation_Cancelled( object sender, EventArgs e )
		{
			_result = RebuilderResult.Canceled;
		}
	}
}
