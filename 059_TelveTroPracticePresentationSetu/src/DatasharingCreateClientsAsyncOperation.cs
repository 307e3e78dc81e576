/*
 * Rebuilds datasharing information for a batch of client rows on a worker thread, one client at a
 * time. For each row it loads the client into one shared ClientSetupFacade and builds the client
 * and spouse sections. When the section's TIN passes DatasharingService.IsValidTin, it runs
 * DatasharingService.Rebuild on the Target thread and then reports progress.
 */
using System;
using System.ComponentModel;
using System.Data;

using TelveTro.Common;
using TelveTro.Common.Datasharing;
using TelveTro.Common.Log;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.ProgressIndicator;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Datasharing;
using TelveTro.Practice.Resources;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup
{
	/// <summary>
	/// Asynchronous operation for creating option client structure (sync)
	/// </summary>
	internal class DatasharingCreateClientsAsyncOperation : AsyncOperation
	{
		/// <summary>
		/// Must be set through ClientRows before the operation runs, because DoWork reads its
		/// Length with no null check.
		/// </summary>
		private DataRow[] _clientRows;

		public DatasharingCreateClientsAsyncOperation(ISynchronizeInvoke target)
			: base(target)
		{
			// Nothing to do
		}

		/// <summary>
		/// The set of clients to sync
		/// </summary>
		public DataRow[] ClientRows
		{
			get
			{
				return _clientRows;
			}
			set
			{
				_clientRows = value;
			}
		}

		/// <summary>
		/// Matches the signature of DatasharingService.Rebuild, so the call can be wrapped and run
		/// synchronously on the Target thread through ISynchronizeInvoke.Invoke.
		/// </summary>
		private delegate bool RebuildMethodInvoker( [NotNull] string clientId, [NotNull] string clientName, [NotNull] string clientTin, [CanBeNull] DateTime? fiscalYearEnd, [NotNull] object clientSection, [CanBeNull] object spouseSection );
		protected override void DoWork()
		{
			int numberOfClients = _clientRows.Length;
			if( numberOfClients == 0 )
			{
				// Nothing to do
				return;
			}

			int index = 0;

			ClientSetupFacade clientSetupFacade = new ClientSetupFacade();
			clientSetupFacade.Initialize();

			foreach( DataRow clientRow in _clientRows )
			{
				if( CancelRequested )
				{
					AcknowledgeCancel();
					return;
				}

				clientSetupFacade.Load( ( int )clientRow["client_KEY"], false );

				SectionData clientSection = ClientSetupFacade.CreateClientSection( clientSetupFacade, ( int )clientRow["client_KEY"] );
				if( clientSection == null )
				{
					// A row whose client section cannot be built is skipped before index is
					// incremented, so it does not advance the progress percentage.
					Logger.Warning( "RebuildDataSharingFiles could not CreateClientSection " + ( string )clientRow["client_id"] );
					continue;
				}
				SectionData spouseSection = ClientSetupFacade.CreateSpouseSection( clientSetupFacade, ( int )clientRow["client_KEY"] );

				string tin = ( string )clientRow["federal_tin"];
				if( DatasharingService.IsValidTin( clientSection.getTIN() ) )
				{
					Target.Invoke( new RebuildMethodInvoker( DatasharingService.Rebuild ), new object[] { clientRow["client_id"], clientRow["description"], tin, null, clientSection, spouseSection } );
                }

				index++;

				// The percentage is index over the row count times 100, rounded by
				// Convert.ToInt32: 3 of 8 gives 37.5, which rounds to the even value 38.
				OnProgressChanged( new ProgressIndicatorChangedEventArgs( Convert.ToInt32( Convert.ToDouble( index ) / Convert.ToDouble( numberOfClients ) * 100 ), SetupStrings.DatasharingCreateClientsAsyncOperation_BuildingDatasharingInformation ) );
			}
		}
	}
}
