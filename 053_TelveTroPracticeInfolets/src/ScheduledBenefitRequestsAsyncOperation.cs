/*
 * Background operation that loads the scheduled benefit requests for one supervisor. Its int Input
 * is passed to ScheduledBenefitRequestsData.Calculate as the supervisor staff key, against the
 * current data service.
 */
using System.ComponentModel;
using System.Data;

using TelveTro.Practice.Infolets;

namespace TelveTro.Practice.Infolets
{
	using System.Data;
	using System.Diagnostics.CodeAnalysis;

	using TelveTro.Common.DataService;
	using TelveTro.PracticeSchema;
	using TelveTro.PracticeSchema.Enumerations;
	using TelveTro.PracticeSchema.TableModules;
	using TelveTro.PracticeSchema.TableModules.Models;

	using ComponentModel = System.ComponentModel;

	using static ScheduledBenefitRequestsData.Constants;

	internal class ScheduledBenefitRequestsAsyncOperation : AsyncOperationEx<int, DataTable>
	{
		public ScheduledBenefitRequestsAsyncOperation( ComponentModel::ISynchronizeInvoke target ) : base( target ) { }

		protected override void DoWork()
		{
			// Output is the table Calculate builds. It is ordered by staff description and carries
			// the added local start and end columns.
			this.Output = ScheduledBenefitRequestsData.Calculate( ServiceManager.CurrentDataService, 
				this.Input
			);
		}
	}
}
