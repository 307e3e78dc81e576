/*
 * Loads the staff schedule table off the caller's thread: the tuple input carries the local date
 * range and optional filter, and the output is the table returned by StaffScheduleData.Get.
 */
using System;
using System.ComponentModel;
using System.Data;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Dates;
using TelveTro.Practice.Core.Facade;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Infolets
{
	internal class StaffScheduleAsyncOperation : AsyncOperationEx<Tuple<DateTimeRange, ApplyFilterEventArgs>, DataTable>
	{
		public StaffScheduleAsyncOperation(ISynchronizeInvoke target)
			: base(target)
		{
		}

		protected override void DoWork()
		{
			Output = StaffScheduleData.Get(ServiceManager.CurrentDataService, Input.Item1, Input.Item2);
		}
	}
}
