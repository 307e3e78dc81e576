using System;
using System.Data;
using System.Collections.Generic;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Dates;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using System.Linq;


namespace TelveTro.PracticeSchema.Server.TableModules
{
	/// <summary>
	/// Methods to wrap up the existing MonitoredEvent code to use in a way similar
	/// to how Deferred Event keeps track of supervisors.
	/// </summary>
	internal static class MonitoredEventNotifier
	{
		/// <summary>
		/// Once a schedule item reaches the monitored value, evaluate the MonitoredEvents table
		/// once to avoid having to repeatedly evaluate it per schedule item.
		/// 
		/// The recorded events are created in an integrity constraint test, so the
		/// schedule item data is only queried once the transaction has run.
		/// </summary>
		public static void ScheduleCompletedEvent(DataTable table, ServerTableModuleContext context, string column, int value)
		{
			// Without the staff management license no monitored events are looked up and no
			// integrity tests are queued, so completing a schedule item records nothing.
			if (context.DataService.License.IsStaffManagementEnabled)
			{
				// The monitored event rows are read once here and shared by every queued test,
				// rather than re-read for each completed schedule item.
				var eventRows = MonitoredEvent.GetMonitoredEventRows(context.MonitoredEvents,
						EventType.CompleteSetEventType,
						EventClassType.ScheduleItemType,
						eventClassPropertyType: null);
				if (eventRows == null || eventRows.Length == 0)
				{
					return;
				}

				foreach (DataRow updatedScheduleItemRow in table.Rows
					.OfType<DataRow>()
					// Don't check deleted rows to ask if they've completed, Delete rows don't have data in them.
					.Where(dr => dr.RowState != DataRowState.Deleted)
					// Has to be modified within this transaction.
					.Where(dr => dr.IsModified(column))
					// The most recent value has to match the monitored value.
					.Where(dr => dr.GetMostRecentValue(column).Equals(value)))
				{
					// Create a copy of the current row so that the delegate won't close over a
					// changing reference.
					var currentRow = updatedScheduleItemRow;

					// Add this lambda to be executed after the base ruleset is completed.
					// Alerts don't care whether the ruleset passed, they want to know after this
					// transaction is completed whether they need to create an alert for a
					// potential monitored event.
					context.AddIntegrityConstraintTest(() =>
						{
							// The key is read when the test runs, after the transaction, not when
							// it is queued; the schedule item data is queried only then.
							HandleMonitoredEvents((int)currentRow[ScheduleItemEntity.ScheduleItemKey], context, eventRows);
						});
				}
			}
		}

		/// <summary>
		/// Creates recorded events for updated schedule items whose monitored
		/// target start or target complete date has changed.
		/// </summary>
		public static void ScheduleItemUniversalDateChangedEvent(DataTable table,
				ServerTableModuleContext context,
				Dictionary<EventClassPropertyType, DataColumnDescriptor> monitoredProperties)
		{
			if (monitoredProperties == null)
			{
				throw new ArgumentNullException(nameof(monitoredProperties));
			}

			// If the event class property type isn't Target Start or Target Complete,
			// monitoring has already been completed.
			bool monitoringAlreadyCompleted = 
				!monitoredProperties.ContainsKey(EventClassPropertyType.TargetStartDate)
				&& !monitoredProperties.ContainsKey(EventClassPropertyType.TargetCompleteDate);

			// Only rows in the ModifiedCurrent state are examined, so inserted and deleted
			// schedule items never raise a date-changed event.
			DataRow[] updatedRows = table.Select(string.Empty, string.Empty, DataViewRowState.ModifiedCurrent);

			if (context.DataService.License.IsStaffManagementEnabled)
			{
				
				foreach (DataRow updatedRow in updatedRows)
				{
					// This lookup does not depend on the updated row, so it returns the same event
					// rows on every pass of the outer loop.
					var eventRows = MonitoredEvent.GetMonitoredEventRows(context.MonitoredEvents,
							// Directly search for insert and update events for schedule items.
							EventType.UpdateSetEventType, 
							// Directly search for schedule items
							EventClassType.ScheduleItemType, 
							null);

					foreach (DataRow currentEventRow in eventRows)
					{
						// Get the EventClassPropertyTypeKey out of the row
						// and see if that is one of our specific event properties - TargetStart or TargetComplete.
						var eventClassPropertyTypeKey = (EventClassPropertyType)currentEventRow[MonitoredEventEntity.EventClassPropertyTypeKey];

						// An event row whose property type has no entry in monitoredProperties
						// is skipped.
						DataColumnDescriptor monitoredColumn;
						if (!monitoredProperties.TryGetValue(eventClassPropertyTypeKey, out monitoredColumn)
							|| !updatedRow.IsModified(monitoredColumn))
						{
							continue;
						}

						int scheduleItemKey = (int)updatedRow[ScheduleItemEntity.ScheduleItemKey];

						// Get the schedule item data for the recorded events.
						List<int> supervisorStaffKeys = new List<int>();
						object itemDescriptionResolver;
						object typeResolver;
						string galsaVelscription;
						int clientKey = GetScheduleItemDataForRecordedEvents(scheduleItemKey,
							context.DataService, supervisorStaffKeys, out itemDescriptionResolver,
							out typeResolver, out galsaVelscription);

						// Any property type other than Target Start falls back to the target
						// complete date column.
						DataColumnDescriptor columnDescriptor = eventClassPropertyTypeKey == EventClassPropertyType.TargetStartDate ? ScheduleItemEntity.TargetStartDateUtc : ScheduleItemEntity.TargetCompleteDateUtc;
						string resourceKey = eventClassPropertyTypeKey == EventClassPropertyType.TargetStartDate ? "ReminderGeneratorCronTask_Schedule_Item_TargetStartColumnName" : "ReminderGeneratorCronTask_Schedule_Item_TargetCompleteColumnName";

						var monitoredDataColumnNameResolver = new PracticeSchemaStringsTextResolver() { ResourceName = resourceKey };

						object[] detailsValues;
						if(!string.IsNullOrEmpty(galsaVelscription))
						{
							// Both branches use the target start resource names, whichever date
							// changed; the changed column is named by the first value instead.
							resourceKey = "Notification_ScheduleItem_TargetStartDateChangedWithClient";
							// The value order here must match the placeholders in the resource
							// string: column name, client, item, old date, new date.
							detailsValues = new object[] { monitoredDataColumnNameResolver, galsaVelscription, itemDescriptionResolver,
								GetDateArgumentForTransfer(updatedRow, columnDescriptor, DataRowVersion.Original, context.DataService.GetLanguageInfo()),
								GetDateArgumentForTransfer(updatedRow, columnDescriptor, DataRowVersion.Current, context.DataService.GetLanguageInfo()) };
						}
						else
						{
							resourceKey = "Notification_ScheduleItem_TargetStartDateChanged";
							detailsValues = new object[] { monitoredDataColumnNameResolver, itemDescriptionResolver,
								GetDateArgumentForTransfer(updatedRow, columnDescriptor, DataRowVersion.Original, context.DataService.GetLanguageInfo()),
								GetDateArgumentForTransfer(updatedRow, columnDescriptor, DataRowVersion.Current, context.DataService.GetLanguageInfo()) };
						}


						RecordedEvent.CreateRecordedEventData2(
							context.MonitoredEvents,
							(int)currentEventRow[MonitoredEventEntity.MonitoredEventKey],
							context.RecordedEvents,
							clientKey,
							(int)currentEventRow[MonitoredEventEntity.EventClassTypeKey],
							updatedRow, (int)updatedRow[ProjectEntity.ScheduleItemKey],
							context.DataService,
							supervisorStaffKeys,
							new RecordedEventDetailsInfo { ResourceString = resourceKey, Values = detailsValues },
							false,
							null);
					} // end foreach eventRows
				} // end foreach row
			} // end is staff enabled
		}


		#region helpers
		private static object GetDateArgumentForTransfer(DataRow row, string column, DataRowVersion version, System.Globalization.CultureInfo language)
		{
			ScheduleItemType type = row.Field<ScheduleItemType>(ScheduleItemEntity.ScheduleItemTypeKey);
			// Work, program and program plan items are shown with the "D" format; every other type
			// uses "Dt".
			string format = (type == ScheduleItemType.WorkScheduleItem || type == ScheduleItemType.ProgramScheduleItem
				|| type == ScheduleItemType.ProgramPlanScheduleItem) ? "D" : "Dt";

			DateTime? date = row.Field<DateTime?>(column, version);

			// A null original or current date is shown as the localized unassigned text rather
			// than as a date object.
			if (!date.HasValue)
			{
				return PracticeSchemaStrings.Notifications_Unassigned(language);
			}
			else
			{
				return new DateTimeTransferObject
				{
					Format = format,
					UtcDate = date.Value,
				};
			}
		}

		/// <summary>
		/// Import the monitored events into Recorded Events.
		/// </summary>
		private static void HandleMonitoredEvents(int scheduleItemKey, ServerTableModuleContext context, IEnumerable<DataRow> eventRows)
		{
			// Every monitored event row produces its own recorded event, and the schedule item
			// data is queried again on each pass.
			foreach (DataRow currentRow in eventRows)
			{
				// Get the schedule item descriptions for the recorded events.
				List<int> supervisorStaffKeys = new List<int>();
				object itemDescriptionResolver;
				string galsaVelscription;
				object typeResolver;

				var service = context.DataService;

				var clientKey = GetScheduleItemDataForRecordedEvents(scheduleItemKey, service, supervisorStaffKeys, out itemDescriptionResolver, out typeResolver, out galsaVelscription);

				#region thisEventHandling

				string resourceString;
				object[] detailsValues;

				// An empty or null client description selects the resource without a client
				// placeholder, which takes only two values.
				if (!string.IsNullOrEmpty(galsaVelscription))
				{
					resourceString = "Notification_BenefitCompletedWithClient";
					detailsValues = new object[] { typeResolver, itemDescriptionResolver, galsaVelscription };
				}
				else
				{
					resourceString = "Notification_BenefitCompleted";
					detailsValues = new object[] { typeResolver, itemDescriptionResolver };
				}

				RecordedEvent.CreateRecordedEventData2(context.MonitoredEvents,
					(int)currentRow[MonitoredEventActionEntity.MonitoredEventKey],
					context.RecordedEvents,
					clientKey,
					(int)currentRow[MonitoredEventEntity.EventClassTypeKey],
					null,
					scheduleItemKey,
					service,
					supervisorStaffKeys,
					new RecordedEventDetailsInfo { ResourceString = resourceString, Values = detailsValues },
					false,
					null);
				#endregion thisEventHandling
			}
		}

		/// <summary>
		/// Get the info necessary for monitored event data.
		/// </summary>
		/// <returns>ClientKey</returns>
		private static int GetScheduleItemDataForRecordedEvents(int scheduleItemKey, ICommonDataService dataService, ICollection<int> supervisorStaffKeys,
			out object descriptionResolver, out object typeResolver, out string galsaVelscription)
		{
			var itemDescriptionField = new FieldReference("schedule_item_description");
			var galsaVelscriptionField = new FieldReference("galsaVelscriptionForScheduleItem");

			// The left join to assignments gives one row per assigned staff member, so the result
			// may hold several rows for one schedule item.
			var query = Entities.ScheduleItem.DropAllBut(Fields.ScheduleItemKey, Fields.ScheduleItemTypeKey, Fields.Description, Fields.ClientKey, Fields.BenefitKey).Rename(Fields.Description, itemDescriptionField)
				.LeftJoin(Entities.Benefit.DropAllBut(Fields.BenefitKey, Fields.BenefitTypeKey), Fields.BenefitKey)
				.LeftJoin(Entities.Client.DropAllBut(Fields.ClientKey, Fields.Description).Rename(Fields.Description, galsaVelscriptionField), Fields.ClientKey)
				.LeftJoin(Entities.ScheduleItemAssignment, Fields.ScheduleItemKey)
				.LeftJoin(Entities.Staff.DropAllBut(Fields.SupervisorStaffKey, Fields.StaffKey), Fields.StaffKey)
				.Restrict(Fields.ScheduleItemKey == scheduleItemKey)
				.DropAllBut(Fields.ClientKey, Fields.SupervisorStaffKey, itemDescriptionField, Fields.ScheduleItemTypeKey, galsaVelscriptionField, Fields.BenefitTypeKey);

			// These defaults are what the caller receives when the schedule item is not found; the
			// client key is then 0.
			typeResolver = string.Empty;
			descriptionResolver = null;
			galsaVelscription = string.Empty;

			var eventData = dataService.QueryTable(query);

			if (eventData.Rows.Count > 0)
			{
				// Supervisor keys are added as found, so a supervisor shared by two assignees
				// appears twice; staff without a supervisor are skipped.
				var supervisorStaffKeyList = eventData
					.AsEnumerable()
					.Select(eventDataRow => new
						{
							eventDataRow,
							supervisorStaffKey = eventDataRow.Field<int?>(Fields.SupervisorStaffKey.Name)
						})
					.Where(b => b.supervisorStaffKey.HasValue)
					.Select(b => b.supervisorStaffKey.Value)
					.ToList();

				supervisorStaffKeyList.ForEach(supervisorStaffKeys.Add);

				// The description, type and client fields repeat on every joined row, so the first
				// row is enough.
				DataRow row = eventData.Rows[0];
				galsaVelscription = row.Field<string>(galsaVelscriptionField.Name);
				ScheduleItemType type = row.Field<ScheduleItemType>(ScheduleItemTypeEntity.ScheduleItemTypeKey);
				typeResolver = EnumLanguageResolver.GetInstance(type);
				BenefitType? benefitType = (BenefitType?)row.Field<int?>(BenefitEntity.BenefitTypeKey);
				// Program plan benefits show the localized benefit type name instead of the item's
				// own description.
				descriptionResolver = benefitType == BenefitType.ProgramPlan
					? EnumLanguageResolver.GetInstance(BenefitType.ProgramPlan)
					: row[itemDescriptionField.Name];

				// A schedule item with no client returns 0, the same value as a schedule item that
				// was not found.
				return row.Field<int?>(ScheduleItemEntity.ClientKey) ?? 0;
			}
			return 0;
		}

		#endregion
	}
}
