using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.Common.Dates;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.PracticeSchema.Server.TableModules.Notifications
{
	/// <summary>
	/// Contains constraint test SQL triggers that send various notifications pertaining to Scheduled Benefits.
	/// </summary>
	[ContainsConstraintSchedulers]
	class ScheduledBenefitNotifications
	{
		#region ScheduledBenefitWasEnteredNotification

		/// <summary>
		/// Notify supervisors when a Scheduled Benefit has been entered.
		/// </summary>
		[SchedulesTestOf("Schedule_Item")]
		public static void ScheduledBenefitWasEnteredNotification(CommonRequestContext context, DataSet changes)
		{
			// The cast assumes every caller passes a ServerTableModuleContext; any other context
			// type throws InvalidCastException here.
			var serverTableModuleContext = (ServerTableModuleContext)context;

			// these notifications are only sent where staff management is enabled.
			if (!serverTableModuleContext.DataService.License.IsStaffManagementEnabled)
				return;

			// Get a list of the schedule item keys for the rows that have been added,
			// are benefits, and have a entered status.
			var scheduleItemKeys = DataSetToolsInPractice
									.RowsOfTable(changes, "Schedule_Item")
									.Where(row => row.RowState == DataRowState.Added
												&& row.Field<ScheduleItemType>(ScheduleItemEntity.ScheduleItemTypeKey) == ScheduleItemType.ScheduledBenefit
												&& row.Field<ScheduledBenefitStatus>(ScheduleItemEntity.ScheduledBenefitStatusKey) == ScheduledBenefitStatus.Requested)
									.Select(row => (Expression)row.Field<int>(ScheduleItemEntity.ScheduleItemKey))
									.ToList();

			// if there are any scheduled benefits, then process the notifications
			if (scheduleItemKeys.Count > 0)
			{
				// The test is deferred rather than run now, so the query in the processing method
				// reads the saved rows; the key list is captured by the closure.
				context.AddIntegrityConstraintTest(
					() => ProcessScheduledBenefitWasEnteredNotification(scheduleItemKeys, serverTableModuleContext)
					);
			}
		}

		/// <summary>
		/// Process the results of the new transaction, sending recorded events 
		/// to supervisors of the assigned staff.
		/// </summary>
		/// <param name="scheduleItemKeys">The scheduled benefit keys.</param>
		/// <param name="context">The server table module context with which the context test transaction is scheduled.</param>
		private static void ProcessScheduledBenefitWasEnteredNotification(IEnumerable<Expression> scheduleItemKeys, ServerTableModuleContext context)
		{
			// if there are no monitored events scheduled for benefit notifications
			// there is nothing to do.
			var monitoredEventRows = MonitoredEvent.GetMonitoredEventRows(context.MonitoredEvents,
																		EventType.Entered,
																		EventClassType.Benefit_Change_Request_Entered);
			// With no monitored event configured for this type and class, no query is run and
			// nothing is recorded.
			if (monitoredEventRows.Length == 0)
				return;

			// the field holding the description of the staff.
			var staffDescriptionField = new FieldReference("staff__description"); 
			
			// create a query for the scheduled benefits being entered.
			Expression query = Entities.ScheduleItem
							.Restrict(Fields.ScheduleItemKey.In(scheduleItemKeys)
										& Fields.ScheduledBenefitStatusKey == ScheduledBenefitStatus.Requested)
							.DropAllBut(
								Fields.TargetCompleteDateUtc,
								Fields.TargetStartDateUtc,
								Fields.ScheduleItemKey,
								Fields.BudgetedHours)

							.Join(Entities.ScheduleItemAssignment.DropAllBut(Fields.StaffKey, Fields.ScheduleItemKey),
									Fields.ScheduleItemKey)
							
							.Join(Entities.Staff.DropAllBut(Fields.StaffKey, Fields.SupervisorStaffKey, Fields.Description)
									.Rename(Fields.Description, staffDescriptionField),
									Fields.StaffKey);

			// The query yields one row per assigned staff member of each entered benefit, so a
			// benefit with three assignees produces three rows and, per monitored event, three
			// recorded events.
			DataTable descriptions = context.DataService
									.QueryTable(query,
												85,
												"ProcessScheduledBenefitWasEnteredNotification",
												@"C:\OnServerBuild\aafm-fm-practice-cs\TelveTro.PracticeSchema.Server\TableModules\Notifications\ScheduledBenefitNotifications.cs");

			// for each supervisor, create recorded events.
			foreach (DataRow supervisorData in descriptions.Rows)
			{
				// get the supervisor staff
				int? supervisorStaffKey = supervisorData.Field<int?>("supervisor__staff_KEY");

				// get the date range
				var completeDateTime = supervisorData.Field<DateTime>(ScheduleItemEntity.TargetCompleteDateUtc);
				// Both target dates are read as non-nullable DateTime, so a row with a null start
				// or complete date throws here.
				var startDateTime = supervisorData.Field<DateTime>(ScheduleItemEntity.TargetStartDateUtc);
				
				// Fetched once per row although it does not depend on the row; moving it above the
				// loop does not change the output.
				var numberFormatInfo = context.DataService.GetFormatProvider();

				// for each monitored event
				foreach (DataRow monitoredEvent in monitoredEventRows)
				{
					// A staff member without a supervisor gives a null recipient list; the event
					// is still created with no explicit recipient.
					RecordedEvent.CreateRecordedEventData2(context.MonitoredEvents,
														   monitoredEvent.Field<int>(MonitoredEventEntity.MonitoredEventKey),
														   context.RecordedEvents,
														   0,
														   monitoredEvent.Field<int>(MonitoredEventEntity.EventClassTypeKey),
														   null,
														   null,
														   context.DataService,
														   supervisorStaffKey.HasValue ? new[] { supervisorStaffKey.Value } : null,
														   new RecordedEventDetailsInfo
														   {
															   ResourceString = "Notification_BenefitRequestEntered",
															   Values = new object[]
															   {
																   supervisorData.Field<string>(staffDescriptionField.Name),
																   Formatter.FormatNumber(supervisorData.Field<decimal>(Fields.BudgetedHours.Name), numberFormatInfo, ScheduleItemEntity.BudgetedHours.Scale),
																   new DateTimeTransferObject { Format = "Dt", UtcDate = startDateTime },
																   new DateTimeTransferObject { Format = "Dt", UtcDate = completeDateTime },
																   "<ScheduledBenefit>"
															   }
														   },
														   false,
														   null);
				}

			}
		}

		#endregion // ScheduledBenefitWasEnteredNotification

		#region ScheduledBenefitStatusChangedNotification

		/// <summary>
		/// Notify supervisors of the assigned staff when the status of a Scheduled Benefit has changed.
		/// </summary>
		[SchedulesTestOf("Schedule_Item")]
		public static void ScheduledBenefitStatusChangedNotification(CommonRequestContext context, DataSet changes)
		{
			// Only the status change matters here; rows whose other fields changed but whose
			// status did not are excluded by the IsModified check below.
			var serverTableModuleContext = (ServerTableModuleContext)context;
			// these notifications are only sent where staff management is enabled.
			if (!serverTableModuleContext.DataService.License.IsStaffManagementEnabled)
				return;

			// Get a dictionary of the schedule item keys and the original status values of the scheduled benefits whose status has been modified.
			var scheduleItemKeyToOriginalStatusMap = new Dictionary<int, ScheduledBenefitStatus>();
			// Only modified rows carry an Original version, which is why added rows are excluded
			// before reading DataRowVersion.Original.
			foreach (var scheduledBenefit in DataSetToolsInPractice
				.RowsOfTable(changes, "Schedule_Item")
				.Where(row =>
						row.RowState == DataRowState.Modified
						&& row.Field<ScheduleItemType>(ScheduleItemEntity.ScheduleItemTypeKey) == ScheduleItemType.ScheduledBenefit
						&& DataSetTools.IsModified(row, ScheduleItemEntity.ScheduledBenefitStatusKey)))
			{
				// Indexer assignment rather than Add, so a key seen twice keeps the last original
				// status instead of throwing.
				scheduleItemKeyToOriginalStatusMap[scheduledBenefit.Field<int>(ScheduleItemEntity.ScheduleItemKey)] =
					scheduledBenefit.Field<ScheduledBenefitStatus>(ScheduleItemEntity.ScheduledBenefitStatusKey, DataRowVersion.Original);
			}

			// Scheduling nothing when the map is empty avoids an In() restriction over an empty
			// key list.
			if (scheduleItemKeyToOriginalStatusMap.Count > 0)
			{
				context.AddIntegrityConstraintTest(
					() => ProcessScheduledBenefitStatusChangedNotification(scheduleItemKeyToOriginalStatusMap, serverTableModuleContext)
					);
			}
		}

		/// <summary>
		/// Process the results of the new transaction, sending recorded events 
		/// to supervisors of the assigned staff.
		/// </summary>
		/// <param name="scheduleItemKeyToOriginalStatusMap">A dictionary of the schedule item keys and the original code values of the scheduled benefits for rows that have been modified.</param>
		/// <param name="context">The server table module context with which the context test transaction is scheduled.</param>
		private static void ProcessScheduledBenefitStatusChangedNotification(IDictionary<int, ScheduledBenefitStatus> scheduleItemKeyToOriginalStatusMap, ServerTableModuleContext context)
		{
			// if there are no monitored events scheduled for benefit notifications
			// there is nothing to do.
			var monitoredEventRows =
				MonitoredEvent.GetMonitoredEventRows(context.MonitoredEvents,
													   EventType.Notification,
													   EventClassType.Benefit_Change_Request_Entered);
			// With no monitored event configured for a status change, nothing is queried or
			// recorded.
			if (monitoredEventRows.Length == 0)
				return;

			// Every key in the map is queried, so each result row has a matching entry for the
			// lookup further down.
			IEnumerable<Expression> scheduleItemKeys = scheduleItemKeyToOriginalStatusMap.Keys.Select(key => (Expression)key);
			// create a query for the scheduled benefits status changed
			// recipients are the supervisors of the assigned staff
			Expression query = Entities.ScheduleItem
										.Restrict(Fields.ScheduleItemKey.In(scheduleItemKeys))
										.DropAllBut(Fields.ScheduleItemKey, Fields.Description, Fields.TargetStartDateUtc, Fields.TargetCompleteDateUtc, Fields.StaffAssignmentMethodKey, Fields.IsAllDayEvent, Fields.ScheduledBenefitStatusKey, Fields.BenefitKey)
										.Join(Entities.Benefit.DropAllBut(Fields.BenefitKey, Fields.BenefitTypeKey), Fields.BenefitKey)
										.Join(
											Entities.ScheduleItemAssignment.DropAllBut(Fields.ScheduleItemKey, Fields.StaffKey),
											Fields.ScheduleItemKey)
										.LeftJoin(
											Entities.Staff.DropAllBut(Fields.SupervisorStaffKey, Fields.StaffKey),
											Fields.StaffKey);

			// The inner join to the assignment table drops benefits with no assigned staff; the
			// left join to staff keeps assignees whose staff row does not match.
			DataTable descriptions = context.DataService
											.QueryTable(query,
														144,
														"ProcessScheduledBenefitStatusChangedNotification",
														@"C:\OnServerBuild\aafm-fm-practice-cs\TelveTro.PracticeSchema.Server\TableModules\Notifications\ScheduledBenefitNotifications.cs");

			// for each row, create recorded events for the supervisor of the assigned staff.
			foreach (DataRow row in descriptions.Rows)
			{
				// Recorded with the event as its source key, unlike the entered notification,
				// which passes null.
				int scheduleItemKey = row.Field<int>(ScheduleItemEntity.ScheduleItemKey);

				// the supervisor's staff key
				int? supervisorStaffKey = row.Field<int?>("supervisor__staff_KEY");

				// get the date range information from the row.
				var completeDateTime = row.Field<DateTime>(ScheduleItemEntity.TargetCompleteDateUtc);
				// Both dates are non-nullable reads; a null target date throws.
				var startDateTime = row.Field<DateTime>(ScheduleItemEntity.TargetStartDateUtc);

				// An empty list, not null, is passed when there is no supervisor, which differs
				// from the other two notifications.
				var recipients = new List<int>();

				// Assigned staff themselves are never added; only the supervisor receives this
				// event.
				if (supervisorStaffKey.HasValue)
					recipients.Add(supervisorStaffKey.Value);

				var benefitType = row.Field<BenefitType>(BenefitEntity.BenefitTypeKey);
				// Time-away benefits show the localized enum name instead of the item's own
				// description.
				var description = benefitType == BenefitType.CompTime
									? EnumLanguageResolver.GetInstance(BenefitType.CompTime)
									: row[ScheduleItemEntity.Description];

				// The original status comes from the change set captured before saving; the new
				// status comes from the saved row.
				var originalStatus = scheduleItemKeyToOriginalStatusMap[scheduleItemKey];
				var newStatus = row.Field<ScheduledBenefitStatus>(ScheduleItemEntity.ScheduledBenefitStatusKey);
				// The order of these values must match the placeholders in the
				// Notification_BenefitStatusChanged resource string.
				var values = new object[]
							{
								description,
								new DateTimeTransferObject() { Format = "Dt", UtcDate = startDateTime },
								new DateTimeTransferObject() { Format = "Dt", UtcDate = completeDateTime },
								EnumLanguageResolver.GetInstance(originalStatus),
								EnumLanguageResolver.GetInstance(newStatus),
								"<ScheduledBenefit>"
							};

				// for each monitored event
				foreach (DataRow monitoredEvent in monitoredEventRows)
				{
					RecordedEvent.CreateRecordedEventData2(context.MonitoredEvents,
															(int)monitoredEvent[MonitoredEventEntity.MonitoredEventKey],
															context.RecordedEvents, 0, (int)EventClassType.Benefit_Change_Request_Entered,
															row,
															scheduleItemKey,
															context.DataService,
															recipients,
															new RecordedEventDetailsInfo
															{
																ResourceString = "Notification_BenefitStatusChanged",
																Values = values
															},
															false,
															null);
				}
			}
		}

		#endregion // ScheduledBenefitStatusChangedNotification
	}
}
