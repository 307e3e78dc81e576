/*
 * Turns monitored-event definitions into recorded-event rows, per-staff notification rows and
 * outgoing e-mail rows, all held in a DataSet the caller supplies.
 * BuildPropertyChangeRecordedEvent compares a project column's original and current values and
 * passes a RecordedEventDetailsInfo to CreateRecordedEventData2. CreateRecordedEventData2 looks up
 * the monitored event and its action rows, and ExpandMonitoredEventActionData turns each action
 * into staff keys. CreateRecordedEvents then writes one event per time-zone/locale group of staff,
 * plus a notification row for each staff member. E-mail rows are added for staff whose action
 * asked for e-mail, and CreateSystemEvent builds events directly from a text for given staff. The
 * shown methods only add rows to the DataSet and never write them to the database themselves.
 */
namespace TelveTro.PracticeSchema.TableModules
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.Linq;


    using TelveTro.Common;
    using TelveTro.Common.Dates;
    using TelveTro.Common.DataService;

    using TelveTro.PracticeSchema.Enumerations;
    using TelveTro.PracticeSchema.Resources;

    using JetBrains.Annotations;

    /// <summary>
    /// Table module over the RecordedEvent table; most of its logic is static and works on DataSets
    /// passed in rather than on the module's own data.
    /// </summary>
    public class RecordedEvent : TableModuleBase
    {
        #region Constructor

        /// <summary>
        /// Binds the base module to the RecordedEvent table inside the given DataSet and keeps the
        /// data service for later use.
        /// </summary>
        public RecordedEvent(DataSet data, IDataService dataService) : base(data, RecordedEventEntity._TableName, dataService)
        {
        }

        #endregion Constructor

        /// <summary>
        /// Determines if the record of the specified key can be deleted from the database.
        /// </summary>
        /// <param name="key">The primary key value of the row to be deleted.</param>
        /// <returns>True if the row can be deleted, false otherwise.</returns>
        public override bool CanDelete(int key)
        {
            // Returns false for every key, so no recorded event row can be deleted through this
            // module, whether or not the key exists.
            return false;
        }

        /// <summary>
        /// Finds a monitored event row and all its action rows in one DataSet. It returns false
        /// when either table is missing or the key has no row, and true otherwise. True can still
        /// come with an empty action array when the event has no actions.
        /// </summary>
        private static bool GetMonitoredEventDataForEventKey(DataSet monitoredEvents, int monitoredEventKey, out DataRow monitoredEventRow, out DataRow[] monitoredEventActionRows)
        {
            // Both out values are cleared first, so every false return leaves the caller holding
            // nulls rather than stale data.
            monitoredEventRow = null;
            monitoredEventActionRows = null;

            DataTable monitoredEventTable = monitoredEvents.Tables[MonitoredEventEntity._TableName];
            if (monitoredEventTable == null)
            {
                return false;
            }

            // Rows.Find looks up the primary key, so the monitored event table must have a primary
            // key defined or ADO.NET throws.
            monitoredEventRow = monitoredEventTable.Rows.Find(monitoredEventKey);
            if (monitoredEventRow == null)
            {
                return false;
            }

            DataTable monitoredEventActionTable = monitoredEvents.Tables[MonitoredEventActionEntity._TableName];
            if (monitoredEventActionTable == null)
            {
                return false;
            }

            // Selects every action row whose monitored-event-key column equals the given key; with
            // key 42 the filter matches exactly the action rows stored under event 42.
            monitoredEventActionRows = monitoredEventActionTable.Select(string.Format(new DataSetExpressionFormatter(),
                                                                                      "{0:@} = {1}",
                                                                                      MonitoredEventActionEntity.MonitoredEventKey,
                                                                                      monitoredEventKey));
            return true;
        }

        /// <summary>
        /// Returns a row by key from the local DataSet, and fetches it from the data service into
        /// the DataSet on a miss, so later calls with the same key are answered locally. A key of
        /// zero returns null before the null-DataSet check runs, so a null DataSet with key 0 does
        /// not throw. Empty table or field names and negative keys also return null without a
        /// query.
        /// </summary>
        public static DataRow GetInfoFromTable(ICommonDataService dataService, DataSet dataSet, string tableName, string keyFieldName, int key)
        {
            if (key == 0)
                return null;

            if (dataSet == null)
                throw new NullReferenceException("dataSet was null");

            if (String.IsNullOrEmpty(tableName))
                return null;

            if (String.IsNullOrEmpty(keyFieldName))
                return null;

            if (key < 0)
                return null;

            // Looks locally first so that a row already loaded, possibly with unsaved edits, is
            // returned without a round trip.
            var table = dataSet.Tables[tableName];
            if (table != null)
            {
                var row = table.Rows.Find(key);
                if (row != null)
                    return row;
            }

            // The fetched rows are merged with preserveChanges set, so local edits to rows that
            // are already present are kept rather than overwritten by server values.
            dataSet.Merge(dataService.Get(tableName, null, NameValuePair.Build(keyFieldName, key)), preserveChanges: true);

            // The table is looked up again because the merge may have created it when it did not
            // exist before the fetch.
            table = dataSet.Tables[tableName];
            return table.Rows.Find(key);
        }

        /// <summary>
        /// Loads a client's partner and/or manager staff key, but only those the event's actions
        /// actually refer to. The action rows are selected by the event's key. Their field names
        /// decide which columns the query keeps, and null is returned with no query when neither is
        /// named.
        /// </summary>
        public static DataRow GetClientPartnerManagerSubjectRow(ICommonDataService dataService, DataSet monitoredEvents,
            int clientKey, DataRow eventRow)
        {
            var events = monitoredEvents.Tables[MonitoredEventActionEntity._TableName].Select(
                                string.Format(new DataSetExpressionFormatter(),
                                              "{0:@} = {1}",
                                              MonitoredEventEntity.MonitoredEventKey,
                                              eventRow[MonitoredEventEntity.MonitoredEventKey]));

            List<FieldReference> fields = new List<FieldReference>();
            foreach (var actionRow in events)
            {
                var fieldName = actionRow[MonitoredEventActionEntity.FieldName] as string;

                if (!string.IsNullOrEmpty(fieldName))
                {
                    // The field names are matched exactly and case-sensitively; any other field
                    // name adds nothing to the projection.
                    if (fieldName == "partner__staff_KEY")
                    {
                        fields.Add(Fields.PartnerStaffKey);
                    }

                    if (fieldName == "manager__staff_KEY")
                    {
                        fields.Add(Fields.ManagerStaffKey);
                    }
                }
            }

            if (fields.Count > 0)
            {
                // Left joins keep the client row even when the partner or manager key is unset;
                // each Staff copy is renamed so it joins on the matching client column.
                var partnerManagerClientView = Entities.Client
                    .LeftJoin
                    (
                        Entities.Staff.DropAllBut(Fields.StaffKey).Rename(Fields.StaffKey, Fields.PartnerStaffKey),
                        Fields.PartnerStaffKey
                    )
                    .LeftJoin
                    (
                        Entities.Staff.DropAllBut(Fields.StaffKey).Rename(Fields.StaffKey, Fields.ManagerStaffKey),
                        Fields.ManagerStaffKey
                    )
                    .Restrict(Fields.ClientKey == clientKey)
                    .DropAllBut(fields.ToArray());

                // QueryRow returns the single row for this client with only the requested
                // staff-key columns.
                return dataService.QueryRow(partnerManagerClientView);
            }

            return null;
        }

        /// <summary>
        /// Adds the "Email" table to the DataSet once; later calls see it already there and return,
        /// so calling this before each e-mail pass is harmless.
        /// </summary>
        private static void FillEmailSchema(DataSet recordedEventDataSet)
        {
            if (recordedEventDataSet.Tables.Contains("Email"))
            {
                return;
            }

            // Merging a fresh, empty DataTable copies only its schema into the DataSet.
            recordedEventDataSet.Merge(EmailTable);
        }

        /// <summary>
        /// Builds a new, empty e-mail table on each read; its three string columns are filled by
        /// CreateRecordedEventData2, one row per recipient.
        /// </summary>
        private static DataTable EmailTable
        {
            get
            {
                return new DataTable("Email")
                {
                    Locale = CultureInfo.InvariantCulture,
                    Columns =
                    {
                        { "email_address", typeof(string) },
                        { "subject", typeof(string) },
                        { "body", typeof(string) },
                    },
                };
            }
        }

        /// <summary>
        /// Creates a recorded event for a changed property on the project entity
        /// based on the change of the specified data column in the source data row.
        /// The monitored event row contains which field changes will generate an event
        /// verses those that will not.
        /// This method also handles changes to the work item due date and received date.
        /// </summary>
        /// <param name="dataService">Data service.</param>
        /// <param name="monitoredEventRow">The monitored event row.</param>
        /// <param name="sourceDataRow">The source data row (project row).</param>
        /// <param name="objectDescription">A description of the changed object used in some resource templates.</param>
        /// <param name="clientKey">The client key.</param>
        /// <param name="dataColumn">The name of the data column.</param>
        /// <param name="recordedEvents">The recorded events.</param>
        /// <param name="supervisorStaffKeys">The supervisor staff keys.</param>
        public static void BuildPropertyChangeRecordedEvent(ICommonDataService dataService, DataRow monitoredEventRow,
            DataRow sourceDataRow, string objectDescription, int clientKey, string dataColumn, DataSet recordedEvents,
            ICollection<int> supervisorStaffKeys = null)
        {
            // Each missing input ends the call quietly with no event and no exception.
            if (dataService == null)
            {
                return;
            }

            if (monitoredEventRow == null)
            {
                return;
            }

            if (sourceDataRow == null)
            {
                return;
            }

            if (recordedEvents == null)
            {
                return;
            }

            // A newly added row has no Original version, so there is nothing to compare against
            // and no change event is recorded.
            if (!sourceDataRow.HasVersion(DataRowVersion.Original))
            {
                return;
            }

            // Handles changes to the project's work item.
            object subjectProperty = null;
            string resourceString = null;
            IEnumerable<object> formatArgs = null;

            string columnName = dataColumn;
            object original = sourceDataRow[columnName, DataRowVersion.Original];
            object current = sourceDataRow[columnName, DataRowVersion.Current];

            // For the due-date and received-date columns, the subject becomes a resolver that
            // names a resource string instead of the raw column name.
            var dueDateResolver = new PracticeSchemaStringsTextResolver
            {
                ResourceName = nameof(PracticeSchemaStrings.Notification_Schedule_Item_Current_Due_Date_Exclusive)
            };

            var receivedDateResolver = new PracticeSchemaStringsTextResolver
            {
                ResourceName = nameof(PracticeSchemaStrings.Notification_Project_Received_Date)
            };

            // Determine which resource string and format args to use.
            if (current.ToString() != original.ToString())
            {
                if (dataColumn == ProjectEntity.CurrentDueDate)
                {
                    subjectProperty = dueDateResolver;
                }
                else if (dataColumn == ProjectEntity.ReceivedDate)
                {
                    subjectProperty = receivedDateResolver;
                }
                else
                {
                    subjectProperty = dataColumn;
                }

                // Because the two strings differ, the values cannot both be DBNull, so exactly one
                // of these three branches always runs and formatArgs is set whenever
                // subjectProperty is.
                if (original != DBNull.Value && current != DBNull.Value)
                {
                    resourceString = nameof(PracticeSchemaStrings.Notification_ProjectPropertyChangedWithoutClient);
                    // Both values are passed (old first, new second), each shaped by
                    // ValueFormatHelper according to the column's data type.
                    formatArgs = new[] { ValueFormatHelper(original, sourceDataRow.Table.Columns[columnName].DataType), ValueFormatHelper(current, sourceDataRow.Table.Columns[columnName].DataType) };
                }
                else if (original == DBNull.Value)
                {
                    // A value going from empty to set uses the "entered" template with only the
                    // new value.
                    resourceString = nameof(PracticeSchemaStrings.Notification_ProjectReceivedDateEnteredWithoutClient);
                    formatArgs = new[] { ValueFormatHelper(current, sourceDataRow.Table.Columns[columnName].DataType) };
                }
                else if (current == DBNull.Value)
                {
                    // A value going from set to empty uses the "unassigned" template with only the
                    // old value.
                    resourceString = nameof(PracticeSchemaStrings.Notification_ProjectPropertyChangedToUnassignedWithoutClient);
                    formatArgs = new[] { ValueFormatHelper(original, sourceDataRow.Table.Columns[columnName].DataType) };
                }
            }

            // In effect this is true exactly when the column's value changed.
            if (subjectProperty != null && formatArgs != null)
            {
                Object monitoredEventClassValueObject = monitoredEventRow[MonitoredEventEntity.EventClassTypeKey];
                int eventClassTypeKey = 0;
                // A missing class type falls back to 0; a stored value must be a boxed int or the
                // cast throws.
                if (monitoredEventClassValueObject != null && monitoredEventClassValueObject != DBNull.Value) // If not assigned, expect a default of 0 as setup in EventClassType enumeration table.
                    eventClassTypeKey = (int)monitoredEventClassValueObject;

                // Values are ordered subject, description, then the format arguments; for a change
                // between two set values that is four entries.
                var info = new RecordedEventDetailsInfo()
                {
                    ResourceString = resourceString,
                    Values = new[] { subjectProperty, objectDescription }.Concat(formatArgs).ToArray()
                };

                // The monitored event is looked up again by key in the DataSet holding the given
                // row, and no subject row is passed. The source row must hold a non-null schedule
                // item key, because the int cast throws on DBNull.
                RecordedEvent.CreateRecordedEventData2(monitoredEventRow.Table.DataSet,
                                                       (int)monitoredEventRow[MonitoredEventEntity.MonitoredEventKey],
                                                       recordedEvents,
                                                       clientKey,
                                                       eventClassTypeKey,
                                                       null,
                                                       scheduleItemKey: (int)sourceDataRow[ProjectEntity.ScheduleItemKey],
                                                       dataService: dataService,
                                                       supervisorStaffKeys: supervisorStaffKeys,
                                                       info: info);
            }
        }

        /// <summary>
        /// Date columns are wrapped so they can be formatted later as a long date; any other value
        /// becomes its ToString() text in the current culture.
        /// </summary>
        private static object ValueFormatHelper(object value, Type dataType)
        {
            if (dataType == typeof(DateTime))
            {
                // All DATE columns are in UTC.
                return new DateTimeTransferObject
                {
                    Format = "D", // Long date.
                    UtcDate = ((DateTime?)value),
                };
            }

            // Non-date values are fixed to text here, so they are not re-formatted per recipient
            // later.
            return value.ToString();
        }

        /// <summary>
        /// Gets e-mail details for the given staff. Staff are joined to their contact e-mails, and
        /// then to the contact on both contact key and primary e-mail type, so only the e-mail of
        /// the contact's primary type remains. The result also carries the contact's preferred
        /// locale.
        /// </summary>
        private static DataTable GetContactEmailTable(ICommonDataService dataService, IEnumerable<int> staffKeys)
        {
            var contactEmailTableView =
                Entities.Staff
                    .DropAllBut(Fields.ContactKey, Fields.StaffKey)
                    .Restrict(Fields.StaffKey.In(staffKeys.Select(x => new Expression(x))))
                    .Join(Entities.ContactEmail.DropAllBut(Fields.Email, Fields.ContactEmailKey, Fields.ContactKey, Fields.ContactEmailTypeKey)
                                 .Rename(Fields.ContactEmailTypeKey, Fields.PrimaryContactEmailTypeKey), Fields.ContactKey)
                    .Join(Entities.Contact
                                  .DropAllBut(Fields.ContactKey, Fields.PrimaryContactEmailTypeKey, Fields.PreferredLocale), Fields.ContactKey, Fields.PrimaryContactEmailTypeKey);
            var table = dataService.QueryTable(contactEmailTableView);
            // The table is keyed on staff key and contact e-mail key, so a staff member can hold several rows here.
            table.PrimaryKey = new[] { table.Columns[Fields.StaffKey.Name], table.Columns[Fields.ContactEmailKey.Name] };
            return table;
        }

        /// <summary>
        /// Creates system events carrying a free text for the given staff, in a fresh DataSet that
        /// holds the RecordedEvent and notification schema and their relations. A client key of 0
        /// leaves the event's client column unset, and the event is flagged as a system event. No
        /// e-mail rows are built on this path, and the returned DataSet holds only unsaved added
        /// rows.
        /// </summary>
        public static DataSet CreateSystemEvent(IDataService dataService, string text,
            IEnumerable<int> staffKeys)
        {
            DataSet recordedEventStorage = RecordedEventEntity.Instance.GetEmpty();
            RecordedEventNotificationEntity.Instance.FillSchema(recordedEventStorage, false);
            RecordedEventNotificationEntity.Instance.AddRelations(recordedEventStorage);
            // The key sequence is made into an array once, so a lazy sequence is not enumerated
            // more than once.
            var staffKeysAsArray = staffKeys as int[] ?? staffKeys.ToArray();
            CreateRecordedEvents(dataService,
                recordedEventStorage,
                staffKeysAsArray,
                0,
                1,
                1,
                new RecordedEventDetailsInfo() { ResourceString = nameof(PracticeSchemaStrings.Notification_SystemEvent), Values = new object[] { text } },
                true);

            return recordedEventStorage;
        }

        /// <summary>
        /// Chooses a localized e-mail subject template from the event's type, class type and
        /// optional property type, and fills in the product name and literal placeholder tokens
        /// such as "&lt;Client&gt;". Any combination not handled below leaves the result as an
        /// empty string. The caller uses the result as a key for the glossary translation.
        /// </summary>
        private static string GetEmailSubjectDescriptionOfRecordedEventAction(
            DataRow monitoredEventRow,
            CultureInfo language = default,
            bool isRejectedFileTransfer = false)
        {
            // Both keys are cast straight to enums, so the monitored event row must hold non-null
            // ints in these columns.
            var eventTypeKey = (EventType)monitoredEventRow[MonitoredEventEntity.EventTypeKey];
            var eventClassTypeKey = (EventClassType)monitoredEventRow[MonitoredEventEntity.EventClassTypeKey];
            int? eventClassPropertyTypeKey = null;
            // The property type is optional: DBNull or any non-int value leaves it null, so
            // branches that need a property produce no subject.
            if (monitoredEventRow[MonitoredEventEntity.EventClassPropertyTypeKey] is int)
            {
                eventClassPropertyTypeKey = (int)monitoredEventRow[MonitoredEventEntity.EventClassPropertyTypeKey];
            }

            var result = string.Empty;

            var productName = BrandManager.GetProductName(language);

            // NOTE: FYI...
            // The event types utilized in an Email Subject can have multiple usages defined such as
            // different audiences to be sent to along with the email subject. It just occurs this way
            // because the same event type is used (as defined in the Event_Type table).
            switch (eventTypeKey)
            {
                case EventType.ValueExceeded:
                    // Only the AR and WIP quota classes have a subject; any other class with this
                    // event type returns an empty string.
                    if (eventClassTypeKey == EventClassType.Quota_AR)
                    {
                        result = PracticeSchemaStrings.Notification_EmailSubject_ARLimitExceeded(
                            language).Format(productName, "<Client>");
                    }
                    else if (eventClassTypeKey == EventClassType.Quota_WIP)
                    {
                        result = PracticeSchemaStrings.Notification_EmailSubject_WIPLimitExceeded(
                            language).Format(productName, "<Client>");
                    }

                    break;

                case EventType.TimeLost:
                    result = PracticeSchemaStrings.Notification_EmailSubject_ScheduledBenefitTimeLost(
                    language).Format(productName, "<Benefit>");

                    break;

                case EventType.TimeUsed:
                    result = PracticeSchemaStrings.Notification_EmailSubject_ScheduledBenefitTimeUsed(
                        language).Format(productName, "<Benefit>");

                    break;

                case EventType.TimeEarned:
                    result = PracticeSchemaStrings.Notification_EmailSubject_ScheduledBenefitCompTimeEarnedEntered(
                        language).Format(productName);
                    break;

                case EventType.ScheduleItemActivity:
                    // File transfers get their own subject; every other class for this event type
                    // is treated as a schedule item.
                    if (eventClassTypeKey == EventClassType.File_Transfer)
                    {
                        result = PracticeSchemaStrings.Notification_EmailSubject_FileTransferCompleted(language).Format(productName);
                    }
                    else
                    {
                        result = PracticeSchemaStrings.Notification_EmailSubject_ScheduleItemCompleted(
                        language).Format(productName, "<ScheduleItem>");
                    }

                    break;

                case EventType.ScheduledBenefit_Scheduled:

                    result = PracticeSchemaStrings.Notification_EmailSubject_ScheduledBenefitRequestEntered(
                    language).Format(productName, "<ScheduledBenefit>");
                    break;

                case EventType.PropertyChanged:

                    // Property-change subjects depend on both the class and the changed property;
                    // a known class with an unmatched property stays empty.
                    switch (eventClassTypeKey)
                    {
                        case EventClassType.ScheduledBenefit:

                            if (eventClassPropertyTypeKey.HasValue && eventClassPropertyTypeKey == (int)EventClassPropertyType.Status)
                            {
                                result = PracticeSchemaStrings.Notification_EmailSubject_ScheduledBenefitStatusChanged(
                                language).Format(productName, "<ScheduledBenefit>");
                            }

                            break;

                        case EventClassType.ScheduleItem:

                            if (eventClassPropertyTypeKey.HasValue
                                && eventClassPropertyTypeKey == (int)EventClassPropertyType.TargetStartDate)
                            {
                                result = PracticeSchemaStrings.Notification_EmailSubject_TargetStartChangedOnScheduleItem(
                                language).Format(productName, "<ScheduleItem>");
                            }
                            else if (eventClassPropertyTypeKey.HasValue
                                     && eventClassPropertyTypeKey == (int)EventClassPropertyType.TargetCompleteDate)
                            {
                                result = PracticeSchemaStrings.Notification_EmailSubject_TargetCompleteChangedOnScheduleItem(
                                language).Format(productName, "<ScheduleItem>");
                            }

                            break;

                        case EventClassType.Project:

                            if (eventClassPropertyTypeKey.HasValue)
                            {
                                // Only the assigned-staff, due-date and received-date properties
                                // of a project have subjects.
                                switch ((EventClassPropertyType)eventClassPropertyTypeKey.Value)
                                {
                                    case EventClassPropertyType.AssignedStaff:

                                        result = PracticeSchemaStrings.Notification_EmailSubject_Project_AssignedChanged(
                                        language).Format(productName, "<ProjectAssigned>", "<Project>");
                                        break;

                                    case EventClassPropertyType.DueDate:

                                        result = PracticeSchemaStrings.Notification_EmailSubject_Project_DueDateChanged(
                                        language).Format(productName, "<Project>");
                                        break;

                                    case EventClassPropertyType.ReceivedDate:

                                        result = PracticeSchemaStrings.Notification_EmailSubject_Project_ReceivedDateChanged(
                                        language).Format(productName, "<Project>");
                                        break;
                                }
                            }

                            break;

                        case EventClassType.ProjectTask:

                            // For project tasks only a change of assigned staff has a subject.
                            if ((eventClassPropertyTypeKey.HasValue) &&
                                (eventClassPropertyTypeKey == (int)EventClassPropertyType.AssignedStaff))
                            {
                                result = PracticeSchemaStrings.Notification_EmailSubject_TaskStaffChanged(
                                    language).Format(productName, "<Project>", "<ProjectTask>", "<Staff>");
                            }

                            break;
                    }

                    break;

                case EventType.Extended:
                    if (eventClassTypeKey == EventClassType.Project)
                    {
                        result = PracticeSchemaStrings.Notification_EmailSubject_ProjectExtended(
                        language).Format(productName, "<Project>");
                    }

                    break;

                case EventType.Ready:

                    // File transfers and project tasks have separate subjects; other classes give
                    // none.
                    if (eventClassTypeKey == EventClassType.File_Transfer)
                    {
                        result = PracticeSchemaStrings.Notification_EmailSubject_FilesReadyForDownload(language).Format(productName);
                    }
                    else if (eventClassTypeKey == EventClassType.ProjectTask)
                    {
                        result = PracticeSchemaStrings.Notification_EmailSubject_TaskIsReady(
                    language).Format(productName, "<ProjectTask>");
                    }

                    break;

                case EventType.IncomingContact:
                    if (eventClassTypeKey == EventClassType.InteractionPhoneMessage)
                    {
                        result = PracticeSchemaStrings.Notification_EmailSubject_NewInteractionPhoneMessage(
                        language).Format(productName, "<InteractionPhoneMessage>");
                    }

                    break;

                case EventType.Signed:
                    // The signed subject depends on the caller's flag, not on the row, so a
                    // rejected transfer reuses the Signed event type.
                    if (isRejectedFileTransfer)
                    {
                        result = PracticeSchemaStrings.RecordedEvent_EmailSubject_FileTransferRejected(language).Format(productName);
                    }
                    else
                    {
                        result = PracticeSchemaStrings.RecordedEvent_EmailSubject_FileTransferSigned(language).Format(productName);
                    }
                    break;
                case EventType.Downloaded:
                    result = PracticeSchemaStrings.RecordedEvent_EmailSubject_FileTransferDownloaded(language).Format(productName);
                    break;
                case EventType.Registered:
                    result =
                        PracticeSchemaStrings.Notification_EmailSubject_PortalUserRegistered(
                            language).Format(productName);
                    break;
            }

            // An empty result still reaches the glossary translation at the call site.
            return result;
        }

        /// <summary>
        /// Resolves one monitored-event action into recipient staff keys. Each key goes into
        /// staffKeys, which drives notifications, and also into emailStaffKeys when the action's
        /// EmailStaff flag is set. Both are sets, so a staff member named by several actions is
        /// kept once. The branches are tested in order and the first match wins: "Staff" with
        /// "manager__staff_KEY" takes the manager branch, not the general Staff branch further
        /// down.
        /// </summary>
        private static void ExpandMonitoredEventActionData(
            DataRow actionRow,
            DataRow subjectRow,
            HashSet<int> staffKeys,
            HashSet<int> emailStaffKeys,
            ICommonDataService dataService,
            int? scheduleItemKey,
            ICollection<int> supervisorStaffKeys)
        {
            // A DBNull value in either lookup column gives null, and the action is then skipped.
            var lookupTableName = actionRow[MonitoredEventActionEntity.LookupTableName] as string;
            var lookupFieldName = actionRow[MonitoredEventActionEntity.FieldName] as string;

            if (lookupTableName != null && lookupFieldName != null)
            {
                if (lookupTableName == "Client" && lookupFieldName == "staff_KEY")
                {
                    // Reads the client's staff key from the subject row as a non-nullable int, so
                    // the subject row must be present and hold a value there.
                    int info = subjectRow.Field<int>(Fields.StaffKey.Name);
                    staffKeys.Add(info);

                    if (actionRow.Field<bool>(MonitoredEventActionEntity.EmailStaff))
                    {
                        emailStaffKeys.Add(info);
                    }
                }
                else if (lookupTableName == "Staff" && lookupFieldName == "manager__staff_KEY")
                {
                    // An unset manager is skipped and adds no recipient.
                    int? key = subjectRow.Field<int?>(Fields.ManagerStaffKey.Name);

                    if (key != null)
                    {
                        staffKeys.Add(key.Value);

                        if (actionRow.Field<bool>(MonitoredEventActionEntity.EmailStaff))
                        {
                            emailStaffKeys.Add(key.Value);
                        }
                    }
                }
                else if (lookupTableName == "Staff" && lookupFieldName == "partner__staff_KEY")
                {
                    // An unset partner is skipped in the same way.
                    int? key = subjectRow.Field<int?>(Fields.PartnerStaffKey.Name);

                    if (key != null)
                    {
                        staffKeys.Add(key.Value);

                        if (actionRow.Field<bool>(MonitoredEventActionEntity.EmailStaff))
                        {
                            emailStaffKeys.Add(key.Value);
                        }
                    }
                }
                else if (lookupTableName == "Schedule_Item_Assignment" &&
                         lookupFieldName == ScheduleItemAssignmentEntity.StaffKey)
                {
                    // Without a schedule item key there is nothing to look up, so this action adds
                    // no recipients.
                    if (scheduleItemKey != null)
                    {
                        // Fetches every staff member assigned to the schedule item; each becomes a
                        // recipient.
                        var scheduleItemGuestView =
                            Entities.ScheduleItem.DropAllBut(Fields.ScheduleItemKey)
                                    .Join(Entities.ScheduleItemAssignment.DropAllBut(Fields.ScheduleItemKey, Fields.StaffKey),
                                          Fields.ScheduleItemKey)
                                    .Restrict(Fields.ScheduleItemKey == scheduleItemKey.Value);

                        DataTable scheduleItemsTable = dataService.QueryTable(scheduleItemGuestView);

                        foreach (DataRow scheduleItemRow in scheduleItemsTable.Rows)
                        {
                            var staffKey = (int)scheduleItemRow["staff_KEY"];
                            if (!staffKeys.Contains(staffKey))
                            {
                                staffKeys.Add(staffKey);
                                if ((bool)actionRow[MonitoredEventActionEntity.EmailStaff])
                                {
                                    emailStaffKeys.Add(staffKey);
                                }
                            }
                        }
                    }
                }
                else if (lookupTableName == "Staff")
                {
                    if (lookupFieldName == "supervisor__staff_KEY")
                    {
                        // Supervisor recipients come only from the caller's collection, not from a
                        // query; a null or empty collection adds nobody.
                        if (supervisorStaffKeys != null && supervisorStaffKeys.Count > 0)
                        {
                            foreach (var supervisorStaffKey in supervisorStaffKeys)
                            {
                                if (!staffKeys.Contains(supervisorStaffKey))
                                {
                                    staffKeys.Add(supervisorStaffKey);
                                    if ((bool)actionRow[MonitoredEventActionEntity.EmailStaff])
                                    {
                                        emailStaffKeys.Add(supervisorStaffKey);
                                    }
                                }
                            }
                        }
                    }
                    else if (lookupFieldName == "staff_KEY")
                    {
                        int? staffKey = null;

                        // For interaction phone messages the recipient is the staff member linked
                        // to the interaction's contact with the Recipient association; for other
                        // classes it is the staff key stored on the action row itself.
                        if ((int)actionRow[MonitoredEventActionEntity.MonitoredEventEventClassTypeKey] == (int)EventClassType.InteractionPhoneMessage)
                        {
                            var interactionStaffView =
                                Entities.Staff
                                        .Join(Entities.InteractionContact, Fields.ContactKey)
                                        .Restrict(Fields.InteractionKey == (int)subjectRow[InteractionEntity.InteractionKey])
                                        .Restrict(Fields.InteractionAssociationKey == InteractionAssociation.Recipient)
                                        .DropAllBut(Fields.StaffKey);

                            // QueryScalar gives back one value; a null or non-int result leaves
                            // staffKey null, so no recipient is added.
                            object interactionStaffObject = dataService.QueryScalar(interactionStaffView);

                            if (interactionStaffObject is int)
                            {
                                staffKey = (int)interactionStaffObject;
                            }
                        }
                        else
                        {
                            staffKey = (int)actionRow[MonitoredEventActionEntity.RowKey];
                        }

                        if (staffKey.HasValue && !staffKeys.Contains(staffKey.Value))
                        {
                            staffKeys.Add(staffKey.Value);
                        }

                        if (staffKey.HasValue
                            && (bool)actionRow[MonitoredEventActionEntity.EmailStaff]
                            && !emailStaffKeys.Contains(staffKey.Value))
                        {
                            emailStaffKeys.Add(staffKey.Value);
                        }
                    }
                }
                else if (lookupTableName == "Project" && lookupFieldName == ProjectEntity.AssignedStaffKey ||
                         lookupTableName == "Task" && lookupFieldName == TaskEntity.StaffKey)
                {
                    // The schedule item key must be present here, because .Value on a null int?
                    // throws. The join with Staff keeps only assignment rows whose staff key
                    // matches a Staff row.
                    var assignedScheduleItemAssignmentStaffGuestView =
                        Entities.ScheduleItem
                                .Restrict(Fields.ScheduleItemKey == scheduleItemKey.Value)
                                .DropAllBut(Fields.ScheduleItemTypeKey,
                                            Fields.ScheduleItemKey,
                                            Fields.Description,
                                            Fields.StaffAssignmentMethodKey)
                                .Join(Entities.ScheduleItemAssignment.DropAllBut(Fields.ScheduleItemKey, Fields.StaffKey),
                                      Fields.ScheduleItemKey)
                                .Join(Entities.Staff.DropAllBut(Fields.StaffKey), Fields.StaffKey)
                                .DropAllBut(Fields.StaffKey);

                    DataTable scheduleItemsTable =
                        dataService.QueryTable(assignedScheduleItemAssignmentStaffGuestView);

                    foreach (DataRow scheduleItemRow in scheduleItemsTable.Rows)
                    {
                        // Rows whose staff key is not an int are skipped.
                        if (scheduleItemRow["staff_KEY"] is int)
                        {
                            int staffKey =
                                (int)scheduleItemRow["staff_KEY"];
                            if (!staffKeys.Contains(staffKey))
                            {
                                staffKeys.Add(staffKey);
                            }
                            if ((bool)actionRow[MonitoredEventActionEntity.EmailStaff]
                                && !emailStaffKeys.Contains(staffKey))
                            {
                                emailStaffKeys.Add(staffKey);
                            }
                        }
                    }
                }
                else if (lookupTableName == "Project" && lookupFieldName == ProjectEntity.ResponsibleStaffKey)
                {
                    // Takes the responsible staff of the project stored under the given schedule
                    // item key; the key must be present for .Value to succeed.
                    var projectGuestView =
                        Entities.Project
                            .Restrict(Fields.ScheduleItemKey == scheduleItemKey.Value)
                            .DropAllBut(Fields.ResponsibleStaffKey);

                    object assignedStaffObject = dataService.QueryScalar(projectGuestView);

                    // Only an int result adds a recipient; no project or an unset responsible
                    // staff member adds nobody.
                    if (assignedStaffObject is int)
                    {
                        var staffKey = (int)assignedStaffObject;
                        if (!staffKeys.Contains(staffKey))
                        {
                            staffKeys.Add(staffKey);
                        }

                        if ((bool)actionRow[MonitoredEventActionEntity.EmailStaff]
                            && !emailStaffKeys.Contains(staffKey))
                        {
                            emailStaffKeys.Add(staffKey);
                        }
                    }
                }
                else
                {
                    // For any other pairing the field name is read as a column of the subject row
                    // holding a staff key. The subject row must have that column or the indexer
                    // throws, and non-int values are ignored.
                    var subjectColumnValueObject = subjectRow[lookupFieldName];
                    if (subjectColumnValueObject is int)
                    {
                        var staffKey = (int)subjectColumnValueObject;
                        if (!staffKeys.Contains(staffKey))
                        {
                            staffKeys.Add(staffKey);
                        }

                        if ((bool)actionRow[MonitoredEventActionEntity.EmailStaff]
                            && !emailStaffKeys.Contains(staffKey))
                        {
                            emailStaffKeys.Add(staffKey);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Records one occurrence of a monitored event and returns the event rows it added. It
        /// returns null when an input DataSet is null, the event or its tables are missing, or the
        /// notification table is absent. It also returns null when the event has no action rows, in
        /// which case no event is created even though the schema has been set up. Otherwise it also
        /// builds e-mail rows for recipients whose action asked for e-mail.
        /// </summary>
        [CanBeNull]
        public static ICollection<DataRow> CreateRecordedEventData2(
            DataSet monitoredEvents,
            int monitoredEventKey,
            DataSet recordedEventStorage,
            int clientKey,
            int eventClassTypeKey,
            DataRow subjectRow,
            int? scheduleItemKey,
            ICommonDataService dataService,
            ICollection<int> supervisorStaffKeys,
            RecordedEventDetailsInfo info,
            bool isRejectedFileTransfer = false,
            RecordedEventDetailsInfo emailInfo = null)
        {
            if (monitoredEvents == null || recordedEventStorage == null)
            {
                return null;
            }

            DataRow monitoredEventRow;
            DataRow[] monitoredEventActionRows;

            if (!GetMonitoredEventDataForEventKey(monitoredEvents, monitoredEventKey, out monitoredEventRow, out monitoredEventActionRows))
            {
                return null;
            }

            // Ensures the RecordedEvent and notification tables and their relation exist before
            // the notification table is checked below and before rows are added.
            InitializeRecordedEventDataSet(recordedEventStorage);

            var hasEventActionRows = (monitoredEventActionRows != null && monitoredEventActionRows.Length > 0);

            if (hasEventActionRows)
            {
                // Make sure the recorded event notification child table is setup.
                var recordedEventNotificationTable = recordedEventStorage.Tables[RecordedEventNotificationEntity._TableName];
                if (recordedEventNotificationTable == null)
                {
                    return null;
                }
            }

            List<DataRow> addedRows = null;

            if (hasEventActionRows)
            {
                // The sets are shared across all actions, so a staff member named by two actions
                // gets one notification.
                var staffKeys = new HashSet<int>();
                var emailStaffKeys = new HashSet<int>();

                foreach (var monitoredEventActionRow in monitoredEventActionRows)
                {
                    ExpandMonitoredEventActionData(monitoredEventActionRow,
                        subjectRow,
                        staffKeys,
                        emailStaffKeys,
                        dataService,
                        scheduleItemKey,
                        supervisorStaffKeys);
                }

                // Build recorded events.
                addedRows = RecordedEvent.CreateRecordedEvents((IDataService)dataService,
                                            recordedEventStorage,
                                            staffKeys,
                                            clientKey,
                                            monitoredEventRow.Field<int?>(MonitoredEventEntity.EventTypeKey),
                                            eventClassTypeKey,
                                            info);

                // Build email.
                FillEmailSchema(recordedEventStorage);

                var recordedEventEmailTable = recordedEventStorage.Tables["Email"];
                // Only staff flagged for e-mail are queried, and each may return several rows, one
                // per primary-type e-mail address.
                var contactEmailTable = GetContactEmailTable(dataService, emailStaffKeys);
                
                // Limits e-mail building to notifications created in this call, so notifications
                // already in the storage from earlier calls are not e-mailed again.
                var addedKeys = addedRows.AsEnumerable()
                                         .Select(r => r.Field<int>(RecordedEventEntity.RecordedEventKey));

                foreach (var row in recordedEventStorage.Tables[RecordedEventNotificationEntity._TableName]
                                                        .AsEnumerable()
                                                        .Where(r => addedKeys.Contains(r.Field<int>(RecordedEventEntity.RecordedEventKey))))
                {
                    var staffKey = row.Field<int>(RecordedEventNotificationEntity.StaffKey);

                    // Staff who only get a notification are skipped here.
                    if (emailStaffKeys.Contains(staffKey))
                    {
                        var emailInfoRows =
                            contactEmailTable.AsEnumerable()
                                        .Where(c => c.Field<int>(ContactEntity.StaffKey) == staffKey)
                                        .Select(c => new
                                        {
                                            Email = c.Field<string>(ContactEmailEntity.Email),
                                            Locale = c.Field<string>(ContactEntity.PreferredLocale)
                                        });

                        // An e-mail is built only when the recipient has exactly one address; zero
                        // or several matching rows send nothing.
                        if (emailInfoRows.Count() == 1)
                        {
                            var emailInfoRow = emailInfoRows.First();
                            // The parent event row, reached through the named relation, holds the
                            // text that becomes the e-mail body.
                            var recordedEventRow = row.GetParentRow("FK_Recorded_Event_Notification__Recorded_Event");

                            var emailRow = recordedEventEmailTable.NewRow();

                            // The preferred locale must be a valid culture name, or constructing
                            // the CultureInfo throws.
                            var contactCulture = new CultureInfo(emailInfoRow.Locale);

                            // The subject is built in the recipient's culture and then passed
                            // through the glossary for that culture, so each recipient can get a
                            // different subject.
                            var emailSubjectTranslationKey =
                                GetEmailSubjectDescriptionOfRecordedEventAction(monitoredEventRow, contactCulture, isRejectedFileTransfer); 
                                
                            var emailSubjectTranslation = dataService.GetGlossaryTerms()
                                .Translate(emailSubjectTranslationKey, contactCulture);

                            emailRow["subject"] = emailSubjectTranslation;
                            emailRow["email_address"] = emailInfoRow.Email;

                            // The body starts from the event's Text column, which
                            // CreateRecordedEvents filled with the first item of the formatted
                            // pair.
                            object emailBodyString = recordedEventRow[RecordedEventEntity.Text];
                            if (emailInfo != null)
                            {
                                // The extra e-mail details are formatted in the recipient's
                                // culture but with the local machine time zone, not the
                                // recipient's.
                                var emailFormatProvider = GetFormatProvider(contactCulture);

                                var xmlAndFormattedString = RecordedEventDetailsInfoHelpers.GetXmlAndFormattedString(
                                        emailInfo.ResourceString,
                                        emailInfo.Values,
                                        emailFormatProvider,
                                        contactCulture, TimeZoneInfo.Local);

                                // With extra details the body becomes the event text, two
                                // newlines, then the details' first item.
                                emailBodyString = emailBodyString + Environment.NewLine + Environment.NewLine + xmlAndFormattedString.Item1;
                            }

                            emailRow["body"] = emailBodyString;
                            recordedEventEmailTable.Rows.Add(emailRow);
                        }
                    }
                }

                // The new e-mail rows become Unchanged, so later change tracking on the DataSet
                // does not list them as added.
                recordedEventEmailTable.AcceptChanges();
            }

            return addedRows;
        }

        /// <summary>
        /// Returns the contact's culture with the currency symbol and decimal digits replaced by
        /// the site culture's. For example, a contact culture with two decimals and its own symbol
        /// takes the site's symbol and digit count. All other number, date and text rules stay as
        /// in the contact culture.
        /// </summary>
        private static CultureInfo GetFormatProvider(CultureInfo contactCulture)
        {
            // Make a copy of the contact's culture so that currency formatting is based on site setting.
            var result = (CultureInfo)contactCulture.Clone();
            // Formatter.CurrentCulture supplies the site-wide currency settings that replace the
            // contact's.
            var formatter = Formatter.CurrentCulture.NumberFormat;
            result.NumberFormat.CurrencySymbol = formatter.CurrencySymbol;
            result.NumberFormat.CurrencyDecimalDigits = formatter.CurrencyDecimalDigits;
            return result;
        }

        /// <summary>
        /// Sets up the RecordedEvent table, its related notification table and their relations
        /// once. It can be called repeatedly, because the presence of the RecordedEvent table is
        /// taken to mean the rest is also set up.
        /// </summary>
        public static void InitializeRecordedEventDataSet(DataSet recordedEventStorage)
        {
            if (recordedEventStorage.Tables[RecordedEventEntity._TableName] != null)
            {
                return;
            }

            RecordedEventEntity
                .Instance
                .FillSchema(RelatedTableInfo.BuildArray(RecordedEventNotificationEntity._TableName), recordedEventStorage);

            RecordedEventNotificationEntity.Instance.AddRelations(recordedEventStorage);
        }

        /// <summary>
        /// Writes one event row for each group of staff sharing a time zone and preferred locale,
        /// and one notification row for each staff member in that group. For example, three staff
        /// of whom two share time zone and locale give two event rows and three notification rows.
        /// No staff keys mean no groups and an empty list. The returned event rows are what
        /// CreateRecordedEventData2 uses to find this call's notifications.
        /// </summary>
        private static List<DataRow> CreateRecordedEvents(
            IDataService dataService,
            DataSet recordedEventStorage,
            IEnumerable<int> staffKeys,
            int clientKey,
            int? eventTypeKey,
            int eventClassTypeKey,
            RecordedEventDetailsInfo info,
            bool isSystemEvent = false)
        {
            // The time zone key is read as a short, so the column must be Int16; grouping lets
            // each distinct culture and time zone be formatted once.
            var staffsInformation = GetStaffTable(dataService, staffKeys)
                .AsEnumerable()
                .GroupBy(row => new {
                   TimeZoneKey = row.Field<short>(Fields.TimeZoneKey.Name), 
                   Locale = row.Field<string>(Fields.PreferredLocale.Name)});

            var recordedEventTable = recordedEventStorage.Tables[RecordedEventEntity._TableName];
            var recordedEventNotificationTable = recordedEventStorage.Tables[RecordedEventNotificationEntity._TableName];

            var added = new List<DataRow>();

            foreach (var tfGroup in staffsInformation)
            {
                // The locale must be a valid culture name, or constructing the CultureInfo throws.
                var contactCulture = new CultureInfo(tfGroup.Key.Locale);

                // Staff contact culture and time zone for formatting recorded events.
                var dateTimeRangeFormatInfo = DateTimeRangeFormatInfo.GetInstance(contactCulture);
                // The range format info is attached to the extended culture so date ranges in the
                // event text follow the group's culture.
                var properties = new Dictionary<Type, object>
                {
                    { typeof(DateTimeRangeFormatInfo), dateTimeRangeFormatInfo }
                };
                var contactCultureExtended = new CultureInfoEx(contactCulture, properties);

                // Each group's time zone is resolved so dates in the text appear in that group's
                // local time.
                TimeZoneInfo timeZoneInfo = dataService.GetTimeZoneInfo(tfGroup.Key.TimeZoneKey);

                var formatProvider = GetFormatProvider(contactCulture);

                // Item1 is stored as the event's Text and Item2 as its Details.
                var xmlAndFormattedString = RecordedEventDetailsInfoHelpers.GetXmlAndFormattedString(
                        info.ResourceString,
                        info.Values,
                        formatProvider,
                        contactCultureExtended,
                        timeZoneInfo);

                string infoXmlString = xmlAndFormattedString.Item1;
                string infoFormattedString = xmlAndFormattedString.Item2;

                DataRow eventRow = recordedEventTable.NewRow();
                // A client key of zero or less leaves the client column unset, which is how system
                // events carry no client.
                if (clientKey > 0)
                {
                    eventRow[RecordedEventEntity.ClientKey] = clientKey;
                }
                eventRow[RecordedEventEntity.Computer] = Environment.MachineName;
                // The current authorized staff member is recorded as the updater.
                eventRow[RecordedEventEntity.UpdateStaffKey] = dataService.Authorization.StaffKey;
                eventRow[RecordedEventEntity.Text] = infoXmlString;
                eventRow[RecordedEventEntity.Details] = infoFormattedString;

                eventRow[RecordedEventEntity.EventTypeKey] = eventTypeKey;
                eventRow[RecordedEventEntity.EventClassTypeKey] = eventClassTypeKey;
                eventRow[RecordedEventEntity.IsSystemEvent] = isSystemEvent;

                recordedEventTable.Rows.Add(eventRow);
                added.Add(eventRow);

                foreach (var staffInTimeZone in tfGroup)
                {
                    DataRow eventNotificationRow = recordedEventNotificationTable.NewRow();
                    eventNotificationRow[RecordedEventNotificationEntity.StaffKey] = staffInTimeZone.Field<int>(Fields.StaffKey.Name);
                    // The key read here is whatever the event row holds once it has been added to
                    // its table; notification rows link to their event through it, and
                    // CreateRecordedEventData2 later follows that link.
                    eventNotificationRow[RecordedEventNotificationEntity.RecordedEventKey] = eventRow[RecordedEventEntity.RecordedEventKey];
                    recordedEventNotificationTable.Rows.Add(eventNotificationRow);
                }
            }

            return added;
        }

        /// <summary>
        /// Fetches each requested staff member with the time zone and preferred locale of their
        /// contact, which CreateRecordedEvents uses to group recipients.
        /// </summary>
        private static DataTable GetStaffTable(IDataService dataService, IEnumerable<int> staffKeys)
        {
            var staffTableView =
                Entities.Staff
                        .DropAllBut(Fields.StaffKey, Fields.ContactKey)
                        .Restrict(Fields.StaffKey.In(staffKeys.Select(x => new Expression(x))))
                        .Join(Entities.Contact
                                      .DropAllBut(Fields.ContactKey, Fields.TimeZoneKey, Fields.PreferredLocale), Fields.ContactKey);
            return dataService.QueryTable(Entities.Contact.Name, staffTableView);
        }
    }
}
