/*
 * Runs on the async operation's worker and loads staff target summaries for a begin/end date pair.
 * It runs one query filtered by office security, then wraps each returned row in a
 * StaffTargetModel, and the caller reads the resulting list from Output.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TelveTro.Common.Dates;
using TelveTro.Practice.Presentation.Setup.ManageStaff.Models;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Infolets
{
	internal class StaffTargetsAsyncOperation : AsyncOperationEx<Tuple<DateTime, DateTime>, IList<StaffTargetModel>>
	{
		public StaffTargetsAsyncOperation(System.ComponentModel.ISynchronizeInvoke target)
			: base(target)
		{
		}

		protected override void DoWork()
		{
			var dataService = ServiceManager.CurrentDataService;

			// Item1 is the begin date and Item2 the end date. Rows are limited to staff whose time
			// entries the user may view, for self or for others.
			var dataTable = dataService.QueryTable(StaffTargetModel.GetSummaryExpression(DateRange.FromInclusive(Input.Item1, Input.Item2))
				.Restrict(TableModules.Staff.OfficeSecurityForSelfAndOthersRestriction(dataService, Privileges.CSP_Data_TEEntry_View_ForSelf, Fields.StaffKey, Privileges.CSP_Data_TEEntry_View_ForOthers_MOSS, Privileges.CSP_Data_TEEntry_View_ForOthers_MOSO, Fields.OfficeKey)));
			Output = new List<StaffTargetModel>(dataTable.Rows.Count);
			foreach (DataRow dataRow in dataTable.Rows)
			{
				Output.Add(new StaffTargetModel { DataService = dataService, DataSourceRow = dataRow});
			}
		}
	}
}
