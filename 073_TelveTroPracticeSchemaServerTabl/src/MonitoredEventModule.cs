using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.Common.Log;
using TelveTro.Common.Security;
using TelveTro.Common.TypedDataSets;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	internal class MonitoredEventModule : ServerTableModuleBase
	{
		#region Constructors

		public MonitoredEventModule(DataSet data, ServerTableModuleContext context)
			: base(new MonitoredEvent(data, context.DataService), context)
		{
		}

		#endregion

		#region Methods

		public override bool ValidateDataRow(DataRow row)
		{
			// Deleted events are not checked, so no staff row is needed to remove one.
			if (row.RowState == DataRowState.Deleted)
			{
				return true;
			}

			var issuccess = true;
			DataTable eventActionTable = null;
			DataRow[] rows = null;
			issuccess = base.ValidateDataRow(row);

			//** Determine if we should even attempt to load the related monitored event action rows.
			if (issuccess)
			{
				// If the dataset has no Monitored_Event_Action table, the event is rejected the
				// same way as one without staff.
				eventActionTable = row.Table.DataSet.Tables["Monitored_Event_Action"];
				issuccess = (eventActionTable != null);
			}

			//** check that there exists at least one related staff member to the event.
			var monitoredEventKey = 0;
			if (issuccess)
			{
				monitoredEventKey = (int)row[(string)MonitoredEventEntity.MonitoredEventKey];
				rows = eventActionTable.Select((string.Format(new DataSetExpressionFormatter(), 
					"{0:@} = {1}", MonitoredEventActionEntity.MonitoredEventKey, monitoredEventKey)));
			}

			//** if we can't find any, return with an error.
			if (rows == null || rows.Length == 0)
			{
				issuccess = false;
			}

			if (!issuccess)
			{
				row.SetColumnError((string)MonitoredEventEntity.MonitoredEventKey,
					ServerStrings.MonitoredEventModule_MustSelectAtLeastOneStaff(this.Context.DataService.LanguageProvider.Language).Format("<Staff>"));
				return issuccess;
			}

			//** Take a look at any event action rows that we find in the scope.
			var action = new MonitoredEventAction(eventActionTable.DataSet, TableModule.DataService);
			action.DataValidation();
			issuccess = !eventActionTable.HasErrors;

			return issuccess;
		}

		#endregion
	}
}
