/*
 * Pulls datasharing changes back into client records on a worker thread. DoWork refreshes the path
 * groups on DatasharingApplication.Instance and syncs each group in turn. For every client row
 * with a TIN and an id, it loads the client into the facade, builds its sections and runs
 * DatasharingService.Import on the Target thread. If the client section then reports changed data,
 * the changes are applied through DatasharingSync and saved. SetValues must be called first to
 * supply the sync object and the facade.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Windows.Forms;

using TelveTro.Common;
using TelveTro.Common.Datasharing;
using TelveTro.Common.DataService;
using TelveTro.Common.Log;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.ProgressIndicator;
using TelveTro.PracticeSchema;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Datasharing;
using TelveTro.Practice.Resources;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup
{
	/// <summary>
	/// Asynchronous operation for checking datasharing
	/// </summary>
	internal class DatasharingSyncAsyncOperation : AsyncOperation
	{
		public DatasharingSyncAsyncOperation( ISynchronizeInvoke target )
			: base( target )
		{
			// Nothing to do
		}

		private ClientSetupFacade _clientSetupFacade;
		private DatasharingSync _sync;

		/// <summary>
		/// Both arguments are required; a null throws ArgumentNullException before any field is
		/// changed, so a failed call leaves earlier values in place.
		/// </summary>
		public void SetValues( [NotNull] DatasharingSync sync, [NotNull] ClientSetupFacade clientFacade )
		{
			if( sync == null )
			{
				throw new ArgumentNullException( "sync" );
			}
			if( clientFacade == null )
			{
				throw new ArgumentNullException( "clientFacade" );
			}

			_sync = sync;
			_clientSetupFacade = clientFacade;
		}

		/// <summary>
		/// Matches DatasharingService.Import so the import can be passed to
		/// ISynchronizeInvoke.Invoke and run on the Target thread.
		/// </summary>
		[CanBeNull]
		private delegate void ImportMethodInvoker( [NotNull] IPathGroup paths, [NotNull] string clientId, [NotNull] string clientName, [NotNull] string clientTin, [CanBeNull] DateTime? fiscalYearEnd, [NotNull] object clientSection, [CanBeNull] object spouseSection );

		protected override void DoWork()
		{
			DatasharingApplication.Instance.PathGroups = PracticeDatasharingService.GetPaths( ServiceManager.CurrentDataService );

			foreach( IPathGroup paths in DatasharingApplication.Instance.PathGroups )
			{
				SyncGroup( paths );
			}
        }

        private void SyncGroup( [NotNull] IPathGroup paths )
		{
			// The client rows are fetched again for each path group, so every group walks the full
			// list on its own.
			DataRow[] rows = DatasharingSync.GetClientsToDatashare();
			int numberOfClients = rows.Length;
			if( numberOfClients == 0 )
			{
				return;
			}

			int index = 0;

            foreach( DataRow row in rows )
            {
				if( CancelRequested )
				{
					AcknowledgeCancel();
                    return;
				}

				// The one facade instance is reused for every client and group, so it is cleared
				// and reloaded on each row.
				_clientSetupFacade.ClearData();
				_clientSetupFacade.Load( ( int )row["client_KEY"], false );

				int clientKey = ( int )row["client_KEY"];
				int contactKey = ( int )row["contact_KEY"];
				string id = ( string )row["client_id"];
				string clientName = ( string )row["description"];
				string tin = ( string )row["federal_tin"];

				// Progress advances before the TIN and id check, so skipped rows still count: 2 of
				// 5 rows gives 40.
				index++;

				OnProgressChanged( new ProgressIndicatorChangedEventArgs( Convert.ToInt32( Convert.ToDouble( index ) / Convert.ToDouble( numberOfClients ) * 100 ), SetupStrings.DatasharingSyncAsyncOperation_DetectingDatasharingSynchronizationChanges ) );

				if( !string.IsNullOrEmpty( tin ) && !string.IsNullOrEmpty( id ) )
				{
					SectionData clientSection = ClientSetupFacade.CreateClientSection( _clientSetupFacade, clientKey );
					if( clientSection == null )
					{
						Logger.Warning( "Sync could not CreateClientSection for client " + id );
						continue;
					}
					SectionData spouseSection = ClientSetupFacade.CreateSpouseSection( _clientSetupFacade, clientKey );

					Target.Invoke( new ImportMethodInvoker( DatasharingService.Import ), new object[] { paths, id, clientName, tin, null, clientSection, spouseSection } );

					// Changes are applied only when the import marked the client section as
					// changed, and saved only when ApplyChangesToClient succeeded.
					if( clientSection.DataHasChanged )
					{
						bool syncSuccessful = _sync.ApplyChangesToClient( contactKey, clientKey, clientSection, spouseSection );

						if( syncSuccessful )
						{
							bool saveSucceed = _clientSetupFacade.Save();

							if( !saveSucceed )
							{
								string error = _clientSetupFacade.GetFirstError();

								// Falls back to a fixed text so the warning always names a reason.
								if( string.IsNullOrEmpty( error ) )
								{
									error = "Error not specified";
								}

								Logger.Warning( string.Format( CultureInfo.InvariantCulture, "Datasharing: Commit to {0} database failed on client {1} - {2}. '{3}'",
																									  BrandManager.GetProductName( Formatter.CurrentUICulture ),
																									  id,
																									  clientName,
																									  error ) );
							}

							// Runs after every save attempt, whether the save succeeded or not.
							_clientSetupFacade.LoadLastClient();
						}
					}
				}
			}
		}
	}
}
