/*
 * Background operation that loads active timers for the filter given as Input. It returns them
 * inside a DataSet built from the fixed schema.
 */
using System.Data;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

using TelveTro.Common.Controls.Filters;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules.Models;

namespace TelveTro.Practice.Infolets
{
	internal class StaffActiveTimersAsyncOperation : AsyncOperationEx<ApplyFilterEventArgs, DataSet>
	{
		public StaffActiveTimersAsyncOperation( ISynchronizeInvoke target ) : base( target ) { }

		protected override void DoWork()
		{
			// Create the empty schema first, then merge the active timers into it.
			var aggregatedDataSet = StaffActiveTimersData.CreateSchema();

			// Merging into the prebuilt schema keeps its tables and columns in Output even when
			// the query returns no rows.
			aggregatedDataSet.Merge( StaffActiveTimersData.GetActiveTimers( ServiceManager.CurrentDataService, this.Input ) );

			this.Output = aggregatedDataSet;
		}
	}
}
