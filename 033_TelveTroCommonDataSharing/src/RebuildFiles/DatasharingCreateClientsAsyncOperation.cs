/*
 * Walks a list of client keys in a background operation and asks a CreateSectionsForClient for
 * each client's sections, handing those with a valid TIN to DatasharingService.Rebuild on the
 * target's thread. Initialize runs once before the loop. Each key then goes through
 * LoadClientInformation, GenerateClientSection and GenerateSpouseSection in that order, since the
 * generators work from the client just loaded. Progress is reported as a percentage after each
 * handled key.
 */
using System;
using System.ComponentModel;
using System.Linq;
using TelveTro.Common.Datasharing;
using TelveTro.Common.Log;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.ProgressIndicator;
using JetBrains.Annotations;

namespace TelveTro.Common.DataSharing.RebuildFiles
{
	internal class DatasharingCreateClientsAsyncOperation : AsyncOperation
	{
		[NotNull]
		private readonly CreateSectionsForClient _createSectionsForClient;

		public DatasharingCreateClientsAsyncOperation(ISynchronizeInvoke target, CreateSectionsForClient createSectionsForClient)
			: base(target)
		{
			_createSectionsForClient = createSectionsForClient;
		}

		public System.Collections.Generic.IEnumerable<int> ClientKeys
		{
			get; set;
		}

		private delegate Boolean RebuildMethodInvoker([NotNull] String clientID, [NotNull] String description, [NotNull] String federalTin, [CanBeNull] DateTime? fiscalYearEnd, [NotNull] Object clientSection, [CanBeNull] Object spouseSection);

		protected override void DoWork()
		{
			// ClientKeys is counted here and enumerated again below, so it must yield the same
			// keys both times; a null sequence fails at this call.
			int objectCount = ClientKeys.Count();

			// if the CPAR query (CreateFiles) finds no CPARs, there's nothing to do!
			if (objectCount == 0)
			{
				return;
			}

			int completedCount = 0;

			_createSectionsForClient.Initialize();

			foreach (int clientKey in ClientKeys)
			{
				if (CancelRequested)
				{
					AcknowledgeCancel();
					return;
				} //End If
				
				// load the Tax Payer's Client to create its data
				_createSectionsForClient.LoadClientInformation(clientKey);
				SectionData clientSection = _createSectionsForClient.GenerateClientSection();

				if (clientSection == null)
				{
					Logger.Warning("RebuildDataSharingFiles could not CreateClientSection " + _createSectionsForClient.Id);
					// A missing client section skips the key without counting progress, so the
					// final percentage can stay below 100.
					continue;
				}

				SectionData spouseSection = _createSectionsForClient.GenerateSpouseSection();

				// run rebuild to create the file
				if (DatasharingService.IsValidTin(clientSection.getTIN()))
					Target.Invoke(new RebuildMethodInvoker(DatasharingService.Rebuild), _createSectionsForClient.Id, _createSectionsForClient.Description, _createSectionsForClient.Tin, _createSectionsForClient.FiscalYearEnd, clientSection, spouseSection);

				// register progress
				completedCount += 1;
				// Keys skipped only for an invalid TIN still count here. Example: the second of
				// three keys gives 2 / 3 * 100 = 66.67, which Convert.ToInt32 rounds to 67.
				OnProgressChanged(new ProgressIndicatorChangedEventArgs(Convert.ToInt32(Convert.ToDouble(completedCount) / Convert.ToDouble(objectCount) * 100.00), CommonStrings.DatasharingCreateClientsAsyncOperation_BuildingDatasharingInformation(Formatter.CurrentUICulture)));
			} //End For
		} //End DoWork
	} //End Class
} //End Namespace
