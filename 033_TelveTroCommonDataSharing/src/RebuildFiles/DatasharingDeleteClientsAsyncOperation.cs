/*
 * Deletes the datasharing files of each listed client ID by calling
 * DatasharingService.DeleteClient on the target's thread. It looks up each client's fiscal year
 * end through a replaceable callback and reports percentage progress.
 */
using System;
using System.ComponentModel;
using System.Linq;
using TelveTro.Common.Datasharing;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.ProgressIndicator;

namespace TelveTro.Common.DataSharing.RebuildFiles
{
	internal class DatasharingDeleteClientsAsyncOperation : AsyncOperation
	{
    public DatasharingDeleteClientsAsyncOperation(ISynchronizeInvoke target) : base(target)
    {
			// The default callback returns null for every ID, so GetClientFiscalYearEnd is never
			// null even if the caller never sets it.
			GetClientFiscalYearEnd = clientId => null;
		}

		public System.Collections.Generic.IEnumerable<string> ClientIds { get; set; }

		private Func<string, DateTime?> _getClientFiscalYearEnd;

		public Func<string, DateTime?> GetClientFiscalYearEnd
		{
			get { return _getClientFiscalYearEnd; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException(nameof(value), "Null is not a valid value for this parameter.");
				}
				_getClientFiscalYearEnd = value;
			}
		}

		private delegate void DeleteClientMethodInvoker(String clientID, DateTime? fiscalYearEnd);

		protected override void DoWork()
		{
			var objectCount = ClientIds.Count();

			if (objectCount == 0)
			{
				return;
			} //End If

			var completedCount = 0;

			foreach (var clientId in ClientIds)
			{
				if (CancelRequested)
				{
					AcknowledgeCancel();
					return;
				} //End If

				if (String.IsNullOrEmpty(clientId))
				{
					// Null or empty IDs are skipped before the callback runs and are not counted
					// toward progress.
					continue;
				}

				var fiscalYearEnd = GetClientFiscalYearEnd(clientId);

				// delete the client's datasharing files
				Target.Invoke(new DeleteClientMethodInvoker(DatasharingService.DeleteClient), clientId, fiscalYearEnd);

				//register progress
				completedCount += 1;
				// Progress divides by the full count, including skipped IDs, so one empty ID among
				// four tops out at 3 / 4 = 75.
				OnProgressChanged(new ProgressIndicatorChangedEventArgs(Convert.ToInt32(Convert.ToDouble(completedCount) / Convert.ToDouble(objectCount) * 100.00), CommonStrings.DatasharingDeleteClientsAsyncOperation_PreparingDatasharingLocations(Formatter.CurrentUICulture)));
			} //End For
		}
	} //End Class
} //End Namespace
