/*
 * Runs as a lock-guarded periodic task that turns due schedule-item reminders into recorded
 * events. Each run first tries to take an exclusive application lock. With the lock, it queries
 * the pending reminders due by now, joined to their assigned staff and related details. For each
 * schedule item and staff locale it builds one localized recorded event, plus a notification row
 * per staff member and a link row. It also queues the item's pending reminder row for deletion.
 * Everything is saved in a single data set update, and row errors are logged. Settings read at
 * construction set the run interval and the back-off used when the lock is unavailable.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Dates;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Common.Models;
using TelveTro.Common.Services;
using TelveTro.Common.Settings;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules.Models;

namespace TelveTro.Practice.Core.Facade
{
	/// <summary>
	/// Relies on the base class to call TaskAction once NextFireTime has passed, and to provide the
	/// lock, DataService and the disable mechanism used below.
	/// </summary>
	public class ReminderGeneratorCronTask : AppLockCronTask
	{
		private readonly int                                                         _period;												// number of seconds between checks to see if reminder notifications exists
		private readonly int                                                         _appLockDelaySeconds;									// number of seconds to wait after acquiring the app lock but failing
		/// <summary>
		/// Column alias given to the client description in the query built by GetReminders, and
		/// read back under the same name by GetReminderInfo.
		/// </summary>
		private const    string                                                      galsaVelscription = "galsavelscription";
		/// <summary>
		/// Assigned on every GetReminders call and used as the shared rename target for both the
		/// staff contact key and the contact key, so those two joined columns match by name.
		/// </summary>
		private static   FieldReference                                              _staffContactKeyFieldReference;
		/// <summary>
		/// Alias for the 'with' contact's description, used when building phone call reminders.
		/// </summary>
		private static readonly FieldReference                                       _withContact = new FieldReference("with__contact");
		/// <summary>
		/// A schedule item type missing from this map leaves TryGetValue returning the default
		/// EventClassType for the recorded event.
		/// </summary>
		private static readonly Dictionary<ScheduleItemType, EventClassType>         _notificationDictionary = new Dictionary<ScheduleItemType, EventClassType>
		                                                                                                       {
			                                                                                                       {ScheduleItemType.Meeting, EventClassType.MeetingReminder},
			                                                                                                       {ScheduleItemType.ScheduledPhoneCall, EventClassType.PhoneCallReminder},
			                                                                                                       {ScheduleItemType.Project, EventClassType.ProjectReminder},
			                                                                                                       {ScheduleItemType.ProjectTask, EventClassType.ProjectTaskReminder},
			                                                                                                       {ScheduleItemType.ToDo, EventClassType.ToDoReminder},
			                                                                                                       {ScheduleItemType.ScheduledBenefit, EventClassType.ScheduledBenefitReminder},
			                                                                                                       {ScheduleItemType.CPEConference, EventClassType.CpeCourseReminder}
		                                                                                                       };       // ScheduleItemType to recorded event notification mapping
		/// <summary>
		/// Constructor: get the configuration settings
		/// </summary>
		/// <param name="dataService">Part of DataService locator</param>
		public ReminderGeneratorCronTask(IDataService dataService) : base(dataService, "Reminder Generation for ")
		{
			// The || short-circuits, so if the lock delay setting is invalid the period is never
			// read. Both settings default when absent, 1800 and 60 seconds. Values between 1 and
			// the minimum are raised to it, so a check interval of 5 becomes 10. Zero or a
			// negative value disables the task.
			if (!SetValueFromAppConfig("ReminderGenerationLockCheckSeconds", 1800, 60, ref _appLockDelaySeconds) ||
			    !SetValueFromAppConfig("ReminderGenerationCheckSeconds", 60, 10, ref _period))
			{
				DisableTaskPermanently();
			}
			else
			{
				// The first run happens 20 seconds after construction, not after a full period.
				NextFireTime = DateTime.Now.AddSeconds(20d);
			}
		}

		/// <summary>
		/// Main Entry Point of the task: if interval has passed, check if the module is configured, and if so set our next fire time to the interval period
		/// </summary>
		protected override void TaskAction()
		{
			// With the lock, the next run is one period after generation ends. Without it, the
			// task waits the longer lock delay before trying again. If GenerateReminders throws,
			// NextFireTime is not updated here.
			if (GetExclusiveAppLock())
			{
				GenerateReminders(DataService);
				NextFireTime = DateTime.Now.AddSeconds(_period);
			}
			else
			{
				NextFireTime = DateTime.Now.AddSeconds(_appLockDelaySeconds);
			}
		}

		/// <summary>
		/// $CSH User story 8678766 Email reminder for events
		/// Retrieves all Scheduled Reminders, builds Recorded Events, Updates Schedule Item with last reminder date, deletes Scheduled Reminders
		/// </summary>
		private static void GenerateReminders(IDataService dataService)
		{
			// The same moment drives both the due-date cutoff and the IsOpenNow evaluation in the
			// query, so the two stay consistent.
			var nowLocal = TrainingDateOverride.Instance.Now;
			var dataTable = GetReminders(dataService, nowLocal);
			// GetReminders returns null when no pending reminder is due, which skips all schema
			// work.
			if (dataTable != null && dataTable.Rows.Count > 0)
			{
				var dataSet = new DataSet
				              {
					              Locale = CultureInfo.InvariantCulture
				              };
				// The four tables and their relations are set up in one data set so that a single
				// Update call can save the events, their links and notifications, and the
				// pending-reminder deletions together.
				RecordedEventEntity.Instance.FillSchema(RelatedTableInfo.BuildArray(new[] {"Recorded_Event_Notification", "Schedule_Item_Reminder_Recorded_Event"}), dataSet);
				ScheduleItemPendingReminderEntity.Instance.FillSchema(dataSet, false);
				RecordedEventNotificationEntity.Instance.AddRelations(dataSet);
				ScheduleItemReminderRecordedEventEntity.Instance.AddRelations(dataSet);

				var recordedEventTable = dataSet.Tables["Recorded_Event"];
				// Extra column outside the database schema, used to match event rows by locale
				// when one schedule item has staff with different locales.
				recordedEventTable.Columns.Add(ContactEntity.PreferredLocale, typeof(string));
				var notificationTable = dataSet.Tables["Recorded_Event_Notification"];
				var recordedEventReminderTable = dataSet.Tables["Schedule_Item_Reminder_Recorded_Event"];
				var pendingReminderTable = dataSet.Tables["Schedule_Item_Pending_Reminder"];
				// Maps each schedule item key to the recorded event rows created for it, at most
				// one per distinct locale.
				var scheduleItemReminderToRecordedEventRowsMap = new Dictionary<int, List<DataRow>>();
				// Each result row is one staff assignment of a due reminder, so one schedule item
				// can span several consecutive rows.
				foreach (DataRow dr in dataTable.Rows)
				{
					int scheduleItemKey = (int)dr[ScheduleItemEntity.ScheduleItemKey];
					DataRow recordedEventRow;
					// Object.Equals with a boxed int matches only when the column holds an Int32
					// equal to 1.
					if (Equals(dr[Fields.IsOpenNow.Name], 1))
					{
						// only need to create one recorded event row for each ScheduleItemReminder/key grouping and on Schedule item basis we will still each Staff Member
						var locale = dr.Field<string>(ContactEntity.PreferredLocale);

						// Besides the lookup, this creates an empty list the first time a key is
						// seen. The indexer access further down depends on that list already
						// existing.
						var priorRecordedEventRow = LookupExistingRecordedEventRowOrAddNewList(scheduleItemReminderToRecordedEventRowsMap, scheduleItemKey, locale);
						if (priorRecordedEventRow == null)
						{
							// A null locale falls back to the invariant culture.
							var cultureInfo = new CultureInfo(locale ?? string.Empty);
							var dateTimeRangeFormatInfo = DateTimeRangeFormatInfo.GetInstance(cultureInfo);
							var extraArguments = new Dictionary<Type, object>() {{typeof (DateTimeRangeFormatInfo), dateTimeRangeFormatInfo}};
							var cultureInfoEx = new CultureInfoEx(cultureInfo, extraArguments);

							var timeZoneKey = dr.Field<short>(ContactEntity.TimeZoneKey);

							// Yields the resource key and format arguments, which are then
							// rendered as XML and as text in the contact's culture and time zone.
							var reminderInfo = GetReminderInfo(dr, cultureInfo);
							var scheduleItemType = (ScheduleItemType)dr[ScheduleItemEntity.ScheduleItemTypeKey];
							var contactKey = dr[Fields.ClientKey.Name];
							var timeZoneInfo = ServiceManager.CurrentDataService.GetTimeZoneInfo(timeZoneKey);
							var xmlAndString = RecordedEventDetailsInfoHelpers.GetXmlAndFormattedString(reminderInfo.Item1, reminderInfo.Item2, cultureInfoEx, cultureInfoEx, timeZoneInfo, null);
							var xml = xmlAndString.Item1;
							var formattedString = xmlAndString.Item2;

							_notificationDictionary.TryGetValue(scheduleItemType, out var eventClassType);

							recordedEventRow = recordedEventTable.NewRow();
							recordedEventRow[RecordedEventEntity.ClientKey]               = contactKey;
							recordedEventRow[RecordedEventEntity.Computer]                = SystemInformation.ComputerName;
							recordedEventRow[RecordedEventEntity.EventTypeKey]            = EventType.Reminder;         // Lookup type for email reminder messages
							recordedEventRow[RecordedEventEntity.EventClassTypeKey]       = eventClassType;
							recordedEventRow[RecordedEventEntity.IsSystemEvent]           = 0;
							recordedEventRow[RecordedEventEntity.Text]                    = xml;
							recordedEventRow[RecordedEventEntity.Details]                 = formattedString;
							recordedEventRow[RecordedEventEntity.UpdateStaffKey]          = ServiceManager.CurrentAuthorization.StaffKey;  // Acting staff
							recordedEventRow[ContactEntity.PreferredLocale]               = locale;   // for grouping event notifications, will not be inserted into recorded events table
							recordedEventTable.Rows.Add(recordedEventRow);
							scheduleItemReminderToRecordedEventRowsMap[scheduleItemKey].Add(recordedEventRow);

							// A count of 1 means this is the item's first event, so the pending
							// reminder delete is queued once per item. Example: item 5 with staff
							// in en-US then fr-FR. The en-US event makes the count 1 and queues
							// the delete; the fr-FR event makes it 2 and skips.
							if (scheduleItemReminderToRecordedEventRowsMap[scheduleItemKey].Count <= 1)
							{
								// Adding the row, accepting it, then deleting it leaves it in the
								// Deleted state. Update then issues a delete against the existing
								// record identified by item key and reminder date, not an insert.
								var pendingReminder = pendingReminderTable.NewRow();
								pendingReminder[ScheduleItemPendingReminderEntity.ScheduleItemKey]  = scheduleItemKey;
								pendingReminder[ScheduleItemPendingReminderEntity.ReminderDateUtc] = dr[ScheduleItemPendingReminderEntity.ReminderDateUtc];
								pendingReminderTable.Rows.Add(pendingReminder);
								pendingReminder.AcceptChanges();
								pendingReminder.Delete();
							}

							// The key is read from the freshly added row. The relations set up
							// earlier let the link and notification rows refer to it within the
							// same Update.
							var recordedEventKey = (int)recordedEventRow[RecordedEventEntity.RecordedEventKey];
							// One link row per recorded event ties it back to its schedule item.
							var eventReminder    = recordedEventReminderTable.NewRow();
							eventReminder[ScheduleItemReminderRecordedEventEntity.ScheduleItemKey]  = scheduleItemKey;
							eventReminder[ScheduleItemReminderRecordedEventEntity.RecordedEventKey] = recordedEventKey;
							recordedEventReminderTable.Rows.Add(eventReminder);
						}
						else
						{
							// A staff member sharing the locale of an earlier staff member reuses
							// that event and only gets a notification row below.
							recordedEventRow = priorRecordedEventRow;
						}
					}
					else
					{
						// Should have been deleted/purged; the date time changed
						recordedEventRow = null;
					}

					// Every open row yields exactly one notification, linking that row's staff
					// member to the event for its locale.
					if (recordedEventRow != null)
					{
						var eventNotification = notificationTable.NewRow();
						eventNotification[RecordedEventNotificationEntity.RecordedEventKey] = recordedEventRow[RecordedEventEntity.RecordedEventKey];
						eventNotification[RecordedEventNotificationEntity.StaffKey]         = (int)dr["staff_KEY"];
						notificationTable.Rows.Add(eventNotification);
					}
				}

				// All inserts and the delete go out in one Update call.
				if (dataSet.HasChanges())
				{
					dataService.Update(dataSet);
					// Row-level failures are logged rather than thrown, so the task keeps its
					// schedule.
					if (dataSet.HasErrors)
					{
						var strErrors = DataSetTools.GetErrors(dataSet, dataService.LanguageProvider.Language);
						var err       = string.Empty;
						foreach (var element in strErrors)
						{
							err += element + "\n";
						}

						Logger.Error("Reminder not recorded. Errors:\n\n" + err);
					}
				}
			}
		}

		/// <summary>
		/// Returns the first event row already made for the item whose locale matches, or null.
		/// When the item has not been seen yet, it returns null and registers an empty list for it.
		/// </summary>
		private static DataRow LookupExistingRecordedEventRowOrAddNewList(Dictionary<int, List<DataRow>> scheduleItemReminderToRecordedEventRowsMap, int scheduleItemKey, string locale)
		{
			if (scheduleItemReminderToRecordedEventRowsMap.TryGetValue(scheduleItemKey, out var recordedEventRows))
			{
				// String equality is ordinal, so two null locales count as a match and reuse the
				// same event.
				var matching = recordedEventRows.Where(x => x.Field<string>(ContactEntity.PreferredLocale) == locale).Select(x => x).ToArray();
				if (matching.Length == 0) return null;
				return matching[0];
			}
			else
			{
				scheduleItemReminderToRecordedEventRowsMap.Add(scheduleItemKey, new List<DataRow>());
				return null;
			}
		}

		/// <summary>
		/// Retrieve all Scheduled Reminders data
		/// </summary>
		/// <param name="dataService">DataService locator</param>
		private static DataTable GetReminders(IDataService dataService, DateTime nowLocal)
		{
			// Reminder dates are compared in UTC. The cheap Exists check avoids running the wide
			// join when nothing is due.
			Expression query = Entities.ScheduleItemPendingReminder.Restrict(Fields.ReminderDateUtc <= nowLocal.ToUniversalTime());
			if (!dataService.Exists(query))
			{
				return null;
			}

			_staffContactKeyFieldReference = new FieldReference("staff__contact_KEY");
			// Keeps only the columns GetReminderInfo and the event builder read, plus IsOpenNow
			// computed for the given moment.
			var fieldList = Entities.ScheduleItemWithIsOpenNow(nowLocal).DropAllBut(
				Fields.IsOpenNow,
				Fields.Description,
				Fields.ScheduleItemKey,
				Fields.ScheduleItemTypeKey,
				Fields.TargetStartDateUtc,
				Fields.TargetCompleteDateUtc,
				Fields.TargetCompleteDateExclusiveUtc,
				Fields.CurrentDueDateUtc,
				Fields.IsAllDayEvent,
				Fields.CurrentDueDateExclusiveUtc,
				Fields.ClientKey,
				Fields.WithContactKey);

			// The inner joins repeat a reminder once per assigned staff member and drop staff
			// whose contact row is missing. The left joins keep reminders that lack a client,
			// project or 'with' contact, leaving those columns null.
			query = query.Join(fieldList, Fields.ScheduleItemKey)
			             .Join(Entities.ScheduleItemAssignment, Fields.ScheduleItemKey)
			             .Join(Entities.Staff.DropAllBut(Fields.StaffKey, Fields.StaffId, Fields.ContactKey).Rename(Fields.ContactKey, _staffContactKeyFieldReference), Fields.StaffKey)
			             .Join(Entities.Contact.DropAllBut(Fields.ContactKey, Fields.PreferredLocale, Fields.TimeZoneKey).Rename(Fields.ContactKey, _staffContactKeyFieldReference),
			                   _staffContactKeyFieldReference)

				// client that the todo/task is under
				         .LeftJoin(Entities.Client.DropAllBut(Fields.ClientKey, Fields.Description).Rename(Fields.Description, new FieldReference(galsaVelscription)), Fields.ClientKey)

				// project to include the current due date of the project
				         .LeftJoin(Entities.Project.DropAllBut(Fields.ScheduleItemKey, Fields.CurrentDueDate, Fields.ProjectNumber), Fields.ScheduleItemKey)

				// 'with' contact to include the contact description
				         .LeftJoin(Entities.Contact.DropAllBut(Fields.ContactKey, Fields.Description).Rename(Fields.Description, _withContact).Rename(Fields.ContactKey, Fields.WithContactKey), Fields.WithContactKey);

			// Ordering by item key keeps all staff rows of one schedule item together.
			return dataService.QueryTable("Schedule_Item", query, new OrderingListElement[] {Fields.ScheduleItemKey});
		}

		/// <summary>
		/// return a string (some Xml) that indicates reminder type, and an object array of data that provides the information about the specific date/time, etc.
		/// </summary>
		/// <param name="reminderRowHybrid">DataRow (PLUS extra columns):
		/// Tables['Schedule_Item']<br/>
		/// Contact: galsavelscription<br/>
		/// Project: project_numer<br/>
		/// Client: galsavelscription<br/>
		/// Contact via With: with__description - renamed to 'with'<br/></param>
		/// <param name="language"></param>
		private static Tuple<string, object[]> GetReminderInfo(DataRow reminderRowHybrid, CultureInfo language)
		{
			// Produces the resource key for the reminder text and its ordered format arguments.
			// Client or contact names, when present, are inserted at index 2 to select the "with"
			// variant of the resource.
			var itemTypeKey = (ScheduleItemType)reminderRowHybrid[ScheduleItemEntity.ScheduleItemTypeKey];

			var galsaVelscription = reminderRowHybrid.Field<string>(ReminderGeneratorCronTask.galsaVelscription);

			var scheduleItem = new ScheduleItemModel(ServiceManager.CurrentDataService) {DataSourceRow = reminderRowHybrid};
			DateTimeRangeDataTransferObject dateRange = null;
			// A date range is built only when both the target start and the target complete dates
			// exist. Otherwise meeting-style reminders get a null range argument.
			if (scheduleItem.TargetStartDateUtc.HasValue)
			{
				if (scheduleItem.TargetCompleteDateUtc.HasValue)
				{
					dateRange = new DateTimeRangeDataTransferObject
					            {
						            Format           = "Dt",
						            LowerInclusiveUtc = scheduleItem.TargetStartDateUtc.Value,
						            UpperExclusiveUtc = scheduleItem.TargetCompleteDateUtc.Value
					            };
				}
			}

			var targetStartResolver = new PracticeSchemaStringsTextResolver {ResourceName                         = "ReminderGeneratorCronTask_Schedule_Item_TargetStartColumnName"};
			var completeResolver    = new PracticeSchemaStringsTextResolver {ResourceName                         = "ReminderGeneratorCronTask_Schedule_Item_TargetCompleteColumnName"};
			var startResolver       = new PracticeSchemaStringsTextResolver {ResourceName                         = "ReminderGeneratorCronTask_Schedule_Item_StartColumnName"};
			var finishResolver      = new PracticeSchemaStringsTextResolver {ResourceName = "ReminderGeneratorCronTask_Schedule_Item_CompleteColumnName"};

			string eventKeyResource = null;
			var    args             = new List<object>();
			switch (itemTypeKey)
			{
				case ScheduleItemType.Project:
					args.AddRange(
					              new object[]
					              {
						              GetTerm(CustomTerm.Project, language),
						              reminderRowHybrid[ProjectEntity.ProjectNumber],
						              reminderRowHybrid[ScheduleItemEntity.Description],
						              targetStartResolver,
						              new DateTimeTransferObject {Format = "D", UtcDate           = scheduleItem.TargetStartDateUtc},
						              completeResolver,
						              new DateTimeTransferObject {Format = "D", UtcDate           = scheduleItem.TargetCompleteDateUtc},
						              new DateTimeTransferObject {Format = "D", UtcDate           = reminderRowHybrid.Field<DateTime?>(ScheduleItemEntity.CurrentDueDateUtc)},
					              });

					// Example: the base args are term, number, description and so on. With a
					// client, they become term, number, client, description and so on.
					if (!string.IsNullOrEmpty(galsaVelscription))
					{
						eventKeyResource = "Recorded_Event_Reminder__ProjectWithClient";
						args.Insert(2, galsaVelscription);
					}
					else
					{
						eventKeyResource = "Recorded_Event_Reminder__ProjectWithoutClient";
					}

					break;

				case ScheduleItemType.ProjectTask:
				case ScheduleItemType.ToDo:
					// To-dos use the plain start and complete labels, while project tasks use the
					// target labels.
					var taskTerm = itemTypeKey == ScheduleItemType.ToDo ? GetTerm(CustomTerm.ToDo, language) : GetTerm(CustomTerm.ProjectTask, language);
					var startR   = itemTypeKey == ScheduleItemType.ToDo ? startResolver : targetStartResolver;
					var finishR  = itemTypeKey == ScheduleItemType.ToDo ? finishResolver : completeResolver;
					args.AddRange(
					              new object[]
					              {
						              taskTerm,
						              reminderRowHybrid[ScheduleItemEntity.Description],
						              startR,
						              new DateTimeTransferObject {Format = "D", UtcDate = scheduleItem.TargetStartDateUtc},
						              finishR,
						              new DateTimeTransferObject {Format = "D", UtcDate = scheduleItem.TargetCompleteDateUtc},
					              });

					// With a client, the args become term, description, client, then the start
					// label.
					if (!string.IsNullOrEmpty(galsaVelscription))
					{
						eventKeyResource = "Recorded_Event_Reminder__TaskWithClient";
						args.Insert(2, galsaVelscription);
					}
					else
					{
						eventKeyResource = "Recorded_Event_Reminder__TaskWithoutClient";
					}

					break;

				case ScheduleItemType.Meeting:
					// Reads the same client description column as the local read earlier.
					var client = reminderRowHybrid.Field<string>(ReminderGeneratorCronTask.galsaVelscription);
					args.AddRange(
					              new object[]
					              {
						              GetTerm(CustomTerm.Meeting, language),
						              reminderRowHybrid[ScheduleItemEntity.Description],
						              dateRange
					              });

					if (!string.IsNullOrEmpty(client))
					{
						eventKeyResource = "Recorded_Event_Reminder__MeetingWithClient";
						args.Insert(2, client);
					}
					else
					{
						eventKeyResource = "Recorded_Event_Reminder__MeetingWithoutClient";
					}

					break;

				case ScheduleItemType.ScheduledBenefit:
					eventKeyResource = "Recorded_Event_Reminder__ScheduledBenefitWithTime";
					args.AddRange(
					              new object[]
					              {
						              GetTerm(CustomTerm.ScheduledBenefit, language),
						              reminderRowHybrid[ScheduleItemEntity.Description],
						              dateRange
					              });

					break;
				case ScheduleItemType.ScheduledPhoneCall:
					var contact = reminderRowHybrid.Field<string>(_withContact.Name);
					args.AddRange(
					              new object[]
					              {
						              GetTerm(CustomTerm.ScheduledPhoneCall, language),
						              reminderRowHybrid[ScheduleItemEntity.Description],
						              dateRange
					              });

					// With a contact, the args become term, description, contact, date range.
					if (!string.IsNullOrEmpty(contact))
					{
						eventKeyResource = "Recorded_Event_Reminder__ScheduledPhoneCall";
						args.Insert(2, reminderRowHybrid[_withContact.Name]);
					}
					else
					{
						eventKeyResource = "Recorded_Event_Reminder__ScheduledPhoneCallWithoutClient";
					}

					break;
				// CPE conferences reuse the meeting-without-client resource, with the same three
				// arguments.
				case ScheduleItemType.CPEConference:
					eventKeyResource = "Recorded_Event_Reminder__MeetingWithoutClient";
					args.AddRange(
					              new object[]
					              {
						              GetTerm(CustomTerm.CpeCourse, language),
						              reminderRowHybrid[ScheduleItemEntity.Description],
						              dateRange
					              });
					break;
			}

			// For a type with no case, this returns a null resource key and an empty argument
			// array.
			return new Tuple<string, object[]>(eventKeyResource, args.ToArray());
		}

		/// <summary>
		/// The seven listed terms map to fixed placeholder strings, and language is used only in
		/// the default branch, through the glossary lookup.
		/// </summary>
		private static string GetTerm(CustomTerm customTerm, CultureInfo language)
		{
			switch (customTerm)
			{
				case CustomTerm.Project:
					return "<Project>";
				case CustomTerm.ProjectTask:
					return "<ProjectTask>";
				case CustomTerm.ToDo:
					return "<ToDo>";
				case CustomTerm.Meeting:
					return "<Meeting>";
				case CustomTerm.ScheduledPhoneCall:
					return "<ScheduledPhoneCall>";
				case CustomTerm.ScheduledBenefit:
					return "<ScheduledBenefit>";
				case CustomTerm.CpeCourse:
					return "<CPECourse>";
				default:
					return GlossaryTerms.Instance.GetGlossaryTerm(customTerm, language).Singular;
			}
		}

		/// <summary>
		/// Returns false and leaves valueToSet unchanged when the value is zero or negative.
		/// Otherwise it stores the value, clamped up to the minimum. Example: minimum 60 with a
		/// configured 30 stores 60, while -1 returns false.
		/// </summary>
		internal static bool SetValueFromAppConfig(string name, int defaultValue, int minimumValue, ref int valueToSet)
		{
			var value = AppConfigFile.GetKeyData(name, defaultValue);
			if (value > 0 && value < minimumValue) value = minimumValue;
			if (value <= 0)
			{
				return false;
			}
			valueToSet = value;
			return true;
		}
	}
}
