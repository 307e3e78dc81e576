/*
 * Removes the datasharing data of each client in a batch of rows on a worker thread. For every row
 * that has a client id, it runs DatasharingService.DeleteClient on the Target thread and reports
 * progress. Cancellation is checked before each row.
 */
using System;
using System.ComponentModel;
using System.Data;

using TelveTro.Common;
using TelveTro.Common.Datasharing;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.ProgressIndicator;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Datasharing;
using TelveTro.Practice.Resources;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
	/// Asynchronous operation for deleting option client structure (sync)
	/// </summary>
	internal class DatasharingDeleteClientsAsyncOperation : AsyncOperation
    {
        /// <summary>
        /// Must be assigned through ClientRows before DoWork runs; an empty array makes DoWork
        /// return at once.
        /// </summary>
        private DataRow[] _clientRows;

        public DatasharingDeleteClientsAsyncOperation( ISynchronizeInvoke target )
            : base( target )
        {
            // Nothing to do
        }

        /// <summary>
        /// The set of clients to delete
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
        /// Matches DatasharingService.DeleteClient so it can be passed to
        /// ISynchronizeInvoke.Invoke; the fiscal year end is always passed as null here.
        /// </summary>
        private delegate void DeleteClientMethodInvoker(string clientID, DateTime? fiscalYearEnd);

        protected override void DoWork()
        {
            int numberOfClients = _clientRows.Length;
            if ( numberOfClients == 0 )
            {
                // Nothing to do
                return;
            }

            int index = 0;

            foreach ( DataRow clientRow in _clientRows )
            {
                string clientId = (string)clientRow["client_id"];

                if ( CancelRequested )
                {
                    AcknowledgeCancel();
                    return;
                }

                // Rows with a null or empty id are skipped without advancing index, so with skips
                // the final percentage stays below 100; for example, 3 deletions out of 4 rows end
                // at 75.
                if ( !string.IsNullOrEmpty( clientId ) )
                {
                    Target.Invoke( new DeleteClientMethodInvoker( DatasharingService.DeleteClient ), new object[] { clientId, null } );

                    index++;
                    OnProgressChanged( new ProgressIndicatorChangedEventArgs( Convert.ToInt32( Convert.ToDouble( index ) / Convert.ToDouble( numberOfClients ) * 100 ), SetupStrings.DatasharingDeleteClientsAsyncOperation_PreparingDatasharingLocations ) );
                }
            }
        }
    }
}
