/*
 * Records "benefit time used" events for supervisors when standard sheet entries change. The
 * public trigger collects the keys of relevant changed rows and, only when staff management is
 * licensed and at least one key exists, registers a deferred integrity constraint test. That test
 * loads the monitored events of the benefit-record class, queries the entries' staff, supervisor
 * and activity data, and creates one recorded event per result row for each monitored event.
 */
using System.Data;
using System.Linq;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.PracticeSchema.Server.TableModules.Notifications
{
	/// <summary>
	/// Contains constraint test SQL triggers that send various notifications pertaining to Sheet Entries.
	/// </summary>
	[ContainsConstraintSchedulers]
	class SheetEntryNotifications
	{
		/// <summary>
		/// Notify the supervisor of a staff that Benefit time was used, if the units value was inserted or updated.
		/// </summary>
		[SchedulesTestOf("Sheet_Entry")]
		public static void AccruableBenefitTimeUsed(CommonRequestContext commonRequestContext, DataSet changes)
		{
			var context = (ServerTableModuleContext)commonRequestContext;
			// these notifications are only sent where staff management is enabled.
			if (!context.DataService.License.IsStaffManagementEnabled)
				return;

			// A row is kept if it was added or modified with a change to units, staff_KEY,
			// posted__staff_KEY or activity_KEY, has the Standard entry type, and has a non-null
			// activity; each key is wrapped as an Expression for the later In restriction.
			var keys = DataSetToolsInPractice
						.RowsOfTable(changes, "Sheet_Entry")
						.TouchedRows(DataRowState.Added | DataRowState.Modified, "units", "staff_KEY", "posted__staff_KEY", "activity_KEY")
						.Where(row =>
								row.FieldEquals<SheetEntryType>("sheet_entry_type_KEY", SheetEntryType.Standard)
								&& !row.IsNull("activity_KEY"))
						.Select(row => new Expression(row["sheet_entry_KEY"]))
						.ToArray();
			if (keys.Length == 0)
				return;

			// The work is deferred through the context, and the closure captures keys and context
			// for when the test runs.
			context.AddIntegrityConstraintTest(() =>
				{
					// Monitored events must be loaded into context.MonitoredEvents before they can
					// be filtered down to the TimeUsed ones.
					MonitoredEvent.LoadMonitoredEvents(context.DataService, context.MonitoredEvents, new NameValuePair(EventClassTypeEntity.EventClassTypeKey, EventClassType.Benefit_Record_Changed));
					DataRow[] monitoredEventRows =
						MonitoredEvent.GetMonitoredEventRows(context.MonitoredEvents,
															   EventType.TimeUsed,
															   EventClassType.Benefit_Record_Changed);
					if (monitoredEventRows.Length == 0)
						return;

					// Only entries with a posted staff pass, and the joins keep only entries whose
					// activity is in the accruable benefit entity; the activity and staff
					// Description columns are renamed so they don't collide.
					var query = Entities.SheetEntry.Physical()
							.Restrict(Fields.SheetEntryKey.In(keys))
							.Restrict(Fields.PostedStaffKey.IsNotNull())
							.DropAllBut(Fields.SheetEntryKey, Fields.ActivityKey, Fields.Units, Fields.StaffKey)
							.Join(Entities.AccruableBenefit.Physical().DropAllBut(Fields.ActivityKey), Fields.ActivityKey)
							.Join(Entities.Activity.Physical().DropAllBut(Fields.ActivityKey, Fields.Description)
									.Rename(Fields.Description, Fields.ActivityDescription), Fields.ActivityKey)
							.Join(Entities.Staff.Physical().DropAllBut(Fields.StaffKey, Fields.SupervisorStaffKey, Fields.Description)
									.Rename(Fields.Description, Fields.StaffDescription), Fields.StaffKey);

					EnumerableRowCollection<DataRow> supervisorData = context.DataService.QueryTable(query, 78, "AccruableBenefitTimeUsed", @"C:\OnServerBuild\aafm-fm-practice-cs\TelveTro.PracticeSchema.Server\TableModules\Notifications\SheetEntryNotifications.cs").AsEnumerable();
					if (!supervisorData.Any())
						return;

					foreach (DataRow data in supervisorData)
					{
						decimal units = data.Field<decimal>("units");

						// With no supervisor, null is passed as the recipients instead of an empty
						// array.
						int? supervisorStaffKey = data.Field<int?>("supervisor__staff_KEY");
						foreach (DataRow monitoredEvent in monitoredEventRows)
						{
							// units is passed both as the first value and as PluralizeValue, so
							// the resource text can pick its singular or plural form.
							RecordedEvent.CreateRecordedEventData2(context.MonitoredEvents,
																   monitoredEvent.Field<int>(MonitoredEventEntity.MonitoredEventKey),
																   context.RecordedEvents, 0, (int)EventClassType.Benefit_Record_Changed,
																   null,
																   null,
																   context.DataService,
																   supervisorStaffKey.HasValue ? new[] { supervisorStaffKey.Value } : null,
																   new RecordedEventDetailsInfo
																   {
																	   ResourceString = "Notification_BenefitTimeUsed",
																	   PluralizeValue = units,
																	   Values = new object[]
																	   {
																		   units,
																		   data.Field<string>("activity__description"),
																		   data.Field<string>(Fields.StaffDescription.Name)
																	   }
																   },
																   false,
																   null);
						}
					}
				}
			);
		}
	}
}
