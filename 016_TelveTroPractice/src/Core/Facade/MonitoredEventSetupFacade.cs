/*
 * Backs a setup screen that switches a fixed set of monitored event notifications on or off and
 * chooses who is told about each one. Load reads the whole Monitored_Event and
 * Monitored_Event_Action tables into the shared DataSource. It then fills one
 * MonitoredEventSetupRecordData field per notification from the event that matches that
 * notification's filter and from the actions tied to that event. The screen edits those records
 * through the properties. PrepareUpdate then deletes every existing event and action row and hands
 * each record whose Checkbox is set to MonitoredEvent.BuildMonitoredEvent, together with an action
 * array from one of four builders. Update runs PrepareUpdate, validation and the base save in that
 * order, and SetErrors maps row errors back onto the Error of the matching record.
 */
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.Practice.Core.Facade
{
    #region " MonitoredEventSetupFacade "
    /// <summary>
    /// A facade designed for use with the monitored event setup screen. Contains nothing specific to a control, simply
    /// entity information.
    /// 
    /// 4 public behaviors:
    ///     Load: queries for all monitored events, placing the results into the DataSource property.
    ///     PrepareUpdate: aggregates each monitored event for the current action items into its table module, so the
    ///         methods in the monitored event (action) module may save.
    ///     SetErrors: if there are any errors in the monitored event (action) data sets after PrepareUpdate is called,
    ///         then sets the Error of the matching record data.
    ///     Update: calls PrepareUpdate, calls the DataValidation function of all modules, calls the Update function of
    ///         all modules, then calls SetErrors.
    /// </summary>
    public class MonitoredEventSetupFacade : NonSetupFacadeBase
    {
        #region " Properties "
        /// <summary>
        /// Monitored Event info for Client When AR Limit Exceeded
        /// </summary>
        public MonitoredEventSetupRecordData ClientARLimitExceededChangedData
        {
            // PrepareUpdate writes this record as EventType.Client_AR_Limit_Exceeded with the
            // class and property type of the same name. It uses the client action list, so partner
            // and manager recipients are honoured here.
            get { return _clientARLimitExceededChangedData; }
            // The setter drops null, so the backing field, created at construction, stays
            // non-null. PrepareUpdate and SetErrors can then read Checkbox and Error on it without
            // checks. Every other setter in this region follows the same rule.
            set
            {
                if (value != null)
                {
                    _clientARLimitExceededChangedData = value;
                }
            }
        }

        /// <summary>
        /// Monitored Event info for Client When WIP Limit Exceeded
        /// </summary>
        public MonitoredEventSetupRecordData ClientWipLimitExceededChangedData
        {
            // This record is saved with the same event type as the AR record but with the WIP
            // class and property type. SetErrors tells the two records apart by class.
            get { return _clientWipLimitExceededChangedData; }
            set
            {
                if (value != null)
                {
                    _clientWipLimitExceededChangedData = value;
                }
            }
        }

        /// <summary>
        /// Monitored Event info for Benefit Time Used
        /// </summary>
        public MonitoredEventSetupRecordData BenefitTimeUsedChangedData
        {
            // Written as Benefit_Time_Used under the Benefit_Record_Changed class, with
            // Benefit_Type_Entered as the property type. Its recipients come from the staff
            // management list.
            get { return _benefitTimeUsedChangedData; }
            set
            {
                if (value != null)
                {
                    _benefitTimeUsedChangedData = value;
                }
            }
        }

        /// <summary>
        /// Monitored Event info for Benefit Time Lost
        /// </summary>
        public MonitoredEventSetupRecordData BenefitTimeLostChangedData
        {
            // Written as Benefit_Time_Lost under Benefit_Record_Changed. In SetErrors it is found
            // by event type inside that class.
            get { return _benefitTimeLostChangedData; }
            set
            {
                if (value != null)
                {
                    _benefitTimeLostChangedData = value;
                }
            }
        }

        /// <summary>
        /// Monitored Event info for Benefit Time Earned Entered
        /// </summary>
        public MonitoredEventSetupRecordData BenefitTimeEarnedEnteredChangedData
        {
            // Written as Benefit_Time_Earned_Entered under Benefit_Record_Changed. It shares that
            // class and property type with the used and lost records and differs from them only in
            // event type.
            get { return _benefitTimeEarnedEnteredChangedData; }
            set
            {
                if (value != null)
                {
                    _benefitTimeEarnedEnteredChangedData = value;
                }
            }
        }

        /// <summary>
        /// Monitored Event info for Benefit Request Entered
        /// </summary>
        public MonitoredEventSetupRecordData BenefitRequestEnteredChangedData
        {
            // Written as Benefit_Request_Entered under the Benefit_Change_Request_Entered class,
            // with no property type.
            get { return _benefitRequestEnteredChangedData; }
            set
            {
                if (value != null)
                {
                    _benefitRequestEnteredChangedData = value;
                }
            }
        }

        /// <summary>
        /// Monitored Event info for Benefit Status Changed
        /// </summary>
        public MonitoredEventSetupRecordData BenefitStatusChangedData
        {
            // Written as a Notification under the Benefit_Change_Request_Entered class with the
            // Benefit_Status property. SetErrors picks it out as the Notification row of that
            // class.
            get { return _benefitStatusChangedData; }
            set
            {
                if (value != null)
                {
                    _benefitStatusChangedData = value;
                }
            }
        }
        /// <summary>
        /// Monitored Event info for Schedule Item Start Date Entered
        /// </summary>
        public MonitoredEventSetupRecordData SIStartDateEnteredChangeData
        {
            // Written as a Notification under Schedule_Item_Date_Entered with the
            // Schedule_Item_Start_Date property. SetErrors routes it through the property switch
            // of that class.
            get { return _siStartDateEnteredChangeData; }
            set
            {
                if (value != null)
                {
                    _siStartDateEnteredChangeData = value;
                }
            }
        }
        /// <summary>
        /// Monitored Event info for Schedule Item Complete Date Entered
        /// </summary>
        public MonitoredEventSetupRecordData SICompleteDateEnteredChangeData
        {
            // The backing field is _siCompleteDatesEnteredChangeData. This record is written as a
            // Notification with the Schedule_Item_Complete_Date property.
            get { return _siCompleteDatesEnteredChangeData; }
            set
            {
                if (value != null)
                {
                    _siCompleteDatesEnteredChangeData = value;
                }
            }
        }

        /// <summary>
        /// Monitored Event info for Schedule Item Is Complete Changed
        /// </summary>
        public MonitoredEventSetupRecordData SIisCompleteDateEnteredChangeData
        {
            // The backing field is _siISCompletedEnteredChangeData. This record is written as
            // Schedule_Item_Is_Completed under Schedule_Item_Date_Entered, with a null property
            // type.
            get { return _siISCompletedEnteredChangeData; }
            set
            {
                if (value != null)
                {
                    _siISCompletedEnteredChangeData = value;
                }
            }
        }

        /// <summary>
        /// Monitored Event info for Schedule Item Not Completed
        /// </summary>
        public MonitoredEventSetupRecordData ScheduleItemNotCompletedChangeData
        {
            get { return _scheduleItemNotCompletedChangeData; }
            set
            {
                if (value != null)
                {
                    _scheduleItemNotCompletedChangeData = value;
                }
            }
        }

        /// <summary>
        /// Monitored Event info for Schedule Item UnAssigned date entered
        /// </summary>
        public MonitoredEventSetupRecordData SIUnassignedEnteredChangeData
        {
            get { return _siUnassignedEnteredChangeData; }
            set
            {
                if (value != null)
                {
                    _siUnassignedEnteredChangeData = value;
                }
            }
        }
        /// <summary>
        /// Monitored Event info for Project Assigned Staff Changed
        /// </summary>
        public MonitoredEventSetupRecordData ProjectAssignedStaffChangedData
        {
            // This is the first of three project records that share one event class and
            // Notification type. They differ only in property type, and each can notify the
            // project assigned staff, the project responsible staff, or one chosen staff member.
            get { return _projectAssignedStaffChangedData; }
            set
            {
                if (value != null)
                {
                    _projectAssignedStaffChangedData = value;
                }
            }
        }

        /// <summary>
        /// Monitored Event info for Project Due Date Changed
        /// </summary>
        public MonitoredEventSetupRecordData ProjectDueDateChangedData
        {
            get { return _projectDueDateChangedData; }
            set
            {
                if (value != null)
                {
                    _projectDueDateChangedData = value;
                }
            }
        }

        /// <summary>
        /// Monitored Event info for Project Information Received Changed
        /// </summary>
        public MonitoredEventSetupRecordData ProjectInfoReceivedChangedData
        {
            get { return _projectInfoReceivedChangedData; }
            set
            {
                if (value != null)
                {
                    _projectInfoReceivedChangedData = value;
                }
            }
        }

        /// <summary>
        /// Monitored Event info for Project Was Extended
        /// </summary>
        public MonitoredEventSetupRecordData ProjectWasExtendedData
        {
            // Written with the Project_Was_Extended event type and a null property type. Load
            // finds it again by type plus class.
            get { return _projectWasExtendedData; }
            set
            {
                if (value != null)
                {
                    _projectWasExtendedData = value;
                }
            }
        }

        /// <summary>
        /// Monitored Event info for Task Assigned Staff Changed
        /// </summary>
        public MonitoredEventSetupRecordData TaskAssignedStaffChangedData
        {
            // Written as a Notification under Task_Assigned_Staff_Changed. SetErrors also requires
            // the matching property type before it sets this record's error.
            get { return _taskAssignedStaffChangedData; }
            set
            {
                if (value != null)
                {
                    _taskAssignedStaffChangedData = value;
                }
            }
        }

        /// <summary>
        /// Monitored Event info for Task Is Ready
        /// </summary>
        public MonitoredEventSetupRecordData TaskIsReadyData
        {
            // PrepareUpdate forces AssignedStaff on before building this record's actions, so the
            // task staff action is written whenever the box is checked.
            get { return _taskIsReadyData; }
            set
            {
                if (value != null)
                {
                    _taskIsReadyData = value;
                }
            }
        }

        /// <summary>
        /// Monitored Event info for Phone Message
        /// </summary>
        public MonitoredEventSetupRecordData PhoneMessageData
        {
            // PrepareUpdate and Load both overwrite StaffKey with the signed-in staff key, so the
            // only recipient is the current user.
            get { return _phoneMessageData; }
            set
            {
                if (value != null)
                {
                    _phoneMessageData = value;
                }
            }
        }

        /// <summary>
        /// Monitored Event info for Portal Registered Changed
        /// </summary>
        public MonitoredEventSetupRecordData PortalRegisteredData
        {
            // This property has a getter only. The screen changes this record through the returned
            // instance, and Load refills the same field on each call.
            get { return _portalRegisteredData; }
        }

        /// <summary>
        /// Monitored Event info for File Transfer Completed
        /// </summary>
        public MonitoredEventSetupRecordData FileTransferCompletedData
        {
            // This record is read-only like the other portal records. PrepareUpdate forces
            // AssignedStaff on for it before building actions.
            get { return _fileTransferCompletedData; }
        }

        /// <summary>
        /// Monitored Event info for File Available
        /// </summary>
        public MonitoredEventSetupRecordData FileAvailableData
        {
            // Written as File_Available under Portal_User_Changed. SetErrors finds it by event
            // type within that class.
            get { return _fileAvailableData; }
        }

        /// <summary>
        /// Monitored Event info for File Transfer Signed
        /// </summary>
        public MonitoredEventSetupRecordData FileTransferSignedData
        {
            // Written as Data_Transfer_Signed. Of the file records, only this one uses the client
            // action list.
            get { return _fileTransferSignedData; }
        }

        /// <summary>
        /// Monitored Event info for File Downloaded
        /// </summary>
        public MonitoredEventSetupRecordData FileTransferDownloadedData
        {
            // Written as File_Downloaded under Portal_User_Changed, with AssignedStaff forced on
            // in PrepareUpdate.
            get { return _fileTransferDownloadedData; }
        }



        #endregion

        #region " Private Methods "

        /// <summary>
        /// Fills data from the first Monitored_Event row matching filter and from the
        /// Monitored_Event_Action rows keyed to it. Only the event type, class type and class
        /// property type entries of filter are looked at. data is cleared first, so on any early
        /// return it keeps what Clear leaves. Its flags, and Checkbox = true, are copied over only
        /// when every action row is read without hitting a return.
        /// </summary>
        private void LoadOneEvent(NameValuePair[] filter, DataSet dataSource, ref MonitoredEventSetupRecordData data)
        {
            // A value of -1 means that key is absent from filter; otherwise it holds the index of
            // its pair. If a name appears twice, the later index wins.
            int eventTypeKeyPos = -1;
            int eventClassTypeKeyPos = -1;
            int eventClassPropertyTypeKeyPos = -1;

            data.Clear();

            // Flags are gathered on this scratch record and reach data only in the final copy. An
            // action list that stops partway therefore never leaves data half set.
            MonitoredEventSetupRecordData record = new MonitoredEventSetupRecordData(string.Empty, string.Empty, string.Empty);

            for (int i = 0; i < filter.Length; i++)
            {
                NameValuePair pair = filter[i];
                if (pair.Name == MonitoredEventEntity.EventTypeKey)
                {
                    eventTypeKeyPos = i;
                }
                else if (pair.Name == MonitoredEventEntity.EventClassTypeKey)
                {
                    eventClassTypeKeyPos = i;
                }
                else if (pair.Name == MonitoredEventEntity.EventClassPropertyTypeKey)
                {
                    eventClassPropertyTypeKeyPos = i;
                }
            }

            string IdFilter;
            // Type plus class takes precedence over class plus property. The AR limit call passes
            // all three keys, so its expression uses EventTypeKey and EventClassTypeKey and
            // ignores the property key. The project due date call passes only class and property,
            // so it takes the second branch. With neither pair complete, data stays cleared.
            if (eventTypeKeyPos >= 0 && eventClassTypeKeyPos >= 0)
            {
                // The {0:@} and {2:@} items are column names formatted by
                // DataSetExpressionFormatter for DataTable.Select. The filter values are cast to
                // int, so they appear as plain numbers in the expression.
                IdFilter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1} AND {2:@} = {3}", MonitoredEventEntity.EventTypeKey, (int) filter[eventTypeKeyPos].Value,
                    MonitoredEventEntity.EventClassTypeKey, (int) filter[eventClassTypeKeyPos].Value);
            }
            else if (eventClassTypeKeyPos >= 0 && eventClassPropertyTypeKeyPos >= 0)
            {
                IdFilter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1} AND {2:@} = {3}", 
                    MonitoredEventEntity.EventClassTypeKey, (int)filter[eventClassTypeKeyPos].Value,
                    MonitoredEventEntity.EventClassPropertyTypeKey, (int)filter[eventClassPropertyTypeKeyPos].Value);
            }
            else
            {
                return;
            }

            // Both tables must already sit in dataSource, as Load merges them in before calling
            // this. If either is missing, data stays cleared.
            DataTable evTable = dataSource.Tables["Monitored_Event"];
            if (evTable == null)
            {
                return;
            }

            // DataTable.DataSet returns the set that contains the table, which is dataSource
            // itself here.
            DataTable acTable = evTable.DataSet.Tables["Monitored_Event_Action"];
            if (acTable == null)
            {
                return;
            }

            // Several event rows can match the expression. Only rows[0] is used below.
            DataRow[] rows = evTable.Select(IdFilter);

            if (rows.Length == 0)
            {
                return;
            }

            // The event key is read through the action entity's MonitoredEventKey column name, so
            // the same column name must exist on both tables for this lookup to work.
            IdFilter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", MonitoredEventActionEntity.MonitoredEventKey, rows[0][MonitoredEventActionEntity.MonitoredEventKey]);

            rows = acTable.Select(IdFilter);

            // An event with no actions skips the final copy, including Checkbox = true, so the
            // screen shows it as not set up.
            if (rows.Length == 0)
            {
                return;
            }

            // Each action row turns on one recipient flag, and the flags add up across rows. A
            // Project assigned-staff action plus a Staff staff_KEY action with row key 12 yields
            // AssignedStaff true and StaffKey 12.
            foreach (DataRow row in rows)
            {
                string tableName = (string)row[MonitoredEventActionEntity.LookupTableName];

                // An empty table name ends the method before the copy, so data keeps its cleared
                // state even if earlier rows set flags on the scratch record.
                if (string.IsNullOrEmpty(tableName))
                {
                    return;
                }

                string columnName = (string)row[MonitoredEventActionEntity.FieldName];

                object value = row[MonitoredEventActionEntity.RowKey];
                // SendEmail is overwritten by every row, so the last action row read decides the
                // value.
                record.SendEmail = (bool)row[MonitoredEventActionEntity.EmailStaff];
                // Project actions may name only the assigned or responsible staff column. Any
                // other column, or an empty one, ends the method without copying.
                if (tableName == "Project")
                {
                    if (columnName == null || columnName.Length == 0)
                    {
                        return;
                    }
                    if (columnName == ProjectEntity.AssignedStaffKey)
                    {
                        record.AssignedStaff = true;
                    }
                    else if (columnName == ProjectEntity.ResponsibleStaffKey)
                    {
                        record.ResponsibleStaff = true;
                    }
                    else
                    {
                        return;
                    }
                }
                else if (tableName == "Task")
                {
                    // Task actions accept only the task staff column and stop the load on anything
                    // else, in the same way as Project.
                    if (columnName == null || columnName.Length == 0)
                    {
                        return;
                    }
                    if (columnName == TaskEntity.StaffKey)
                    {
                        record.AssignedStaff = true;
                    }
                    else
                    {
                        return;
                    }
                }
                else if (tableName == "Staff")
                {
                    if (columnName == null || columnName.Length == 0)
                    {
                        return;
                    }

                    // The GetType check accepts only a boxed int, so a DBNull or otherwise typed
                    // row key leaves StaffKey at its prior value. Unlike Project and Task, a Staff
                    // row with an unknown column is skipped rather than ending the method.
                    if (columnName == "staff_KEY" && value.GetType() == typeof (int))
                    {
                        record.StaffKey = (int)value;
                    }
                    else if (columnName == "supervisor__staff_KEY")
                    {
                        record.Supervisor = true;
                    }
                    else if (columnName == "partner__staff_KEY")
                    {
                        record.Partner = true;
                    }
                    else if (columnName == "manager__staff_KEY")
                    {
                        record.Manager = true;
                    }
                }
                else if (tableName == "Schedule_Item_Assignment")
                {
                    if (string.IsNullOrEmpty(columnName))
                    {
                        return;
                    }

                    // Only the staff column sets AssignedStaff, and other columns are ignored. A
                    // table name matching none of these branches adds nothing but its SendEmail
                    // value.
                    if (columnName == "staff_KEY")
                    {
                        record.AssignedStaff = true;
                    }
                }
            }

            // This copy is reached only after all action rows were read. Checkbox = true marks the
            // record as configured, and PrepareUpdate writes only records with Checkbox set.
            data.StaffKey = record.StaffKey;
            data.AssignedStaff = record.AssignedStaff;
            data.ResponsibleStaff = record.ResponsibleStaff;
            data.Checkbox = true;
            data.SendEmail = record.SendEmail;
            data.Supervisor = record.Supervisor;
            data.Partner = record.Partner;
            data.Manager = record.Manager;
        }

        #endregion

        #region " Public Methods "

        /// <summary>
        /// Loads all monitored events into the dataSource property.
        /// </summary>
        public void Load()
        {
            // Existing rows are cleared so that rows from an earlier Load do not mix with the
            // freshly merged ones. Actions are cleared before events, the same child-before-parent
            // order PrepareUpdate keeps for deletes.
            DataTable table;
            if ((table = DataSource.Tables["Monitored_Event_Action"]) != null)
            {
                table.Clear();
            }
            if ((table = DataSource.Tables["Monitored_Event"]) != null)
            {
                table.Clear();
            }

            // Both tables are fetched whole, with no filter, and merged into the shared
            // DataSource. PrepareUpdate later empties and rebuilds that same DataSource.
            DataSet dsEvent = DataService.Get("Monitored_Event");
            DataSet dsAction = DataService.Get("Monitored_Event_Action");
            DataSource.Merge(dsEvent);
            DataSource.Merge(dsAction);

            // Called after both merges, when both tables are present in DataSource.
            EntityTools.AddRelations(DataService, DataSource);

            // Each call fills the same field that the matching property exposes and that
            // PrepareUpdate reads. Which keys are passed decides whether LoadOneEvent matches on
            // type plus class or on class plus property.
            LoadOneEvent(NameValuePair.Build(MonitoredEventEntity.EventClassTypeKey, EventClassType.Client_AR_Limit_Exceeded,
                MonitoredEventEntity.EventClassPropertyTypeKey, EventClassPropertyType.Client_AR_Limit_Exceeded, MonitoredEventEntity.EventTypeKey, EventType.Client_AR_Limit_Exceeded),
                DataSource, ref _clientARLimitExceededChangedData);

            // Type and class are both present here, so this call matches
            // EventType.Client_AR_Limit_Exceeded with EventClassType.Client_WIP_Limit_Exceeded,
            // the same pair PrepareUpdate writes for this record.
            LoadOneEvent(NameValuePair.Build(MonitoredEventEntity.EventClassTypeKey, EventClassType.Client_WIP_Limit_Exceeded,
                MonitoredEventEntity.EventClassPropertyTypeKey, EventClassPropertyType.Client_WIP_Limit_Exceeded, MonitoredEventEntity.EventTypeKey, EventType.Client_AR_Limit_Exceeded),
                    DataSource, ref _clientWipLimitExceededChangedData);

            // The three project notifications share one class and are stored with type
            // Notification. They are told apart only by property type, so each of these filters
            // carries the property key.
            LoadOneEvent(NameValuePair.Build(MonitoredEventEntity.EventClassTypeKey, EventClassType.Project_Assigned_Staff_Changed,
                MonitoredEventEntity.EventClassPropertyTypeKey, EventClassPropertyType.Project_Assigned_Staff_Changed),
                DataSource, ref _projectAssignedStaffChangedData);

            LoadOneEvent(NameValuePair.Build(MonitoredEventEntity.EventClassTypeKey, EventClassType.Project_Assigned_Staff_Changed,
                MonitoredEventEntity.EventClassPropertyTypeKey, EventClassPropertyType.Project_Due_Date_Changed),
                DataSource, ref _projectDueDateChangedData);

            LoadOneEvent(NameValuePair.Build(MonitoredEventEntity.EventClassTypeKey, EventClassType.Project_Assigned_Staff_Changed,
                MonitoredEventEntity.EventClassPropertyTypeKey, EventClassPropertyType.Project_Info_Received_Changed),
                DataSource, ref _projectInfoReceivedChangedData);

            // Project_Was_Extended is written with a null property type, so it is matched by type
            // plus class instead.
            LoadOneEvent(NameValuePair.Build(MonitoredEventEntity.EventTypeKey, EventType.Project_Was_Extended,
                MonitoredEventEntity.EventClassTypeKey, EventClassType.Project_Assigned_Staff_Changed),
                DataSource, ref _projectWasExtendedData);

            LoadOneEvent(NameValuePair.Build(MonitoredEventEntity.EventClassTypeKey, EventClassType.Task_Assigned_Staff_Changed,
                MonitoredEventEntity.EventClassPropertyTypeKey, EventClassPropertyType.Task_Assigned_Staff_Changed),
                DataSource, ref _taskAssignedStaffChangedData);

            LoadOneEvent(NameValuePair.Build(MonitoredEventEntity.EventTypeKey, EventType.Task_Is_Ready,
                MonitoredEventEntity.EventClassTypeKey, EventClassType.Task_Assigned_Staff_Changed),
                DataSource, ref _taskIsReadyData);

            LoadOneEvent(NameValuePair.Build(MonitoredEventEntity.EventTypeKey, EventType.Phone_Message,
                MonitoredEventEntity.EventClassTypeKey, EventClassType.Notification_Options_Changed),
                DataSource, ref _phoneMessageData);

            // The signed-in staff key replaces whatever StaffKey the action rows gave, matching
            // what PrepareUpdate writes for the phone message.
            _phoneMessageData.StaffKey = ServiceManager.CurrentAuthorization.StaffKey;

            // The five portal and file events share the Portal_User_Changed class, so each is told
            // apart by its event type.
            LoadOneEvent(NameValuePair.Build(MonitoredEventEntity.EventTypeKey, EventType.Portal_Registered,
                MonitoredEventEntity.EventClassTypeKey, EventClassType.Portal_User_Changed),
                DataSource, ref _portalRegisteredData);

            LoadOneEvent(NameValuePair.Build(MonitoredEventEntity.EventTypeKey, EventType.File_Transfer_Completed,
                MonitoredEventEntity.EventClassTypeKey, EventClassType.Portal_User_Changed),
                DataSource, ref _fileTransferCompletedData);

            LoadOneEvent(NameValuePair.Build(MonitoredEventEntity.EventTypeKey, EventType.File_Available,
                MonitoredEventEntity.EventClassTypeKey, EventClassType.Portal_User_Changed),
                DataSource, ref _fileAvailableData);

            LoadOneEvent(NameValuePair.Build(MonitoredEventEntity.EventTypeKey, EventType.Data_Transfer_Signed,
                MonitoredEventEntity.EventClassTypeKey, EventClassType.Portal_User_Changed),
                DataSource, ref _fileTransferSignedData);

            LoadOneEvent(NameValuePair.Build(MonitoredEventEntity.EventTypeKey, EventType.File_Downloaded,
                MonitoredEventEntity.EventClassTypeKey, EventClassType.Portal_User_Changed),
                DataSource, ref _fileTransferDownloadedData);

            // The three benefit time events share Benefit_Record_Changed and are matched by type
            // plus class. The Benefit_Type_Entered property PrepareUpdate writes for them is not
            // used here.
            LoadOneEvent(NameValuePair.Build(MonitoredEventEntity.EventTypeKey, EventType.Benefit_Time_Used,
                MonitoredEventEntity.EventClassTypeKey, EventClassType.Benefit_Record_Changed),
                DataSource, ref _benefitTimeUsedChangedData);

            LoadOneEvent(NameValuePair.Build(MonitoredEventEntity.EventTypeKey, EventType.Benefit_Time_Earned_Entered,
                MonitoredEventEntity.EventClassTypeKey, EventClassType.Benefit_Record_Changed),
                DataSource, ref _benefitTimeEarnedEnteredChangedData);

            LoadOneEvent(NameValuePair.Build(MonitoredEventEntity.EventTypeKey, EventType.Benefit_Time_Lost,
                MonitoredEventEntity.EventClassTypeKey, EventClassType.Benefit_Record_Changed),
                DataSource, ref _benefitTimeLostChangedData);

            LoadOneEvent(NameValuePair.Build(MonitoredEventEntity.EventTypeKey, EventType.Benefit_Request_Entered,
                MonitoredEventEntity.EventClassTypeKey, EventClassType.Benefit_Change_Request_Entered),
                DataSource, ref _benefitRequestEnteredChangedData);

            // All three keys are given, so the type-plus-class branch wins. Notification within
            // Benefit_Change_Request_Entered is enough to find the status event.
            LoadOneEvent(NameValuePair.Build(MonitoredEventEntity.EventTypeKey, EventType.Notification,
                MonitoredEventEntity.EventClassTypeKey, EventClassType.Benefit_Change_Request_Entered,
                MonitoredEventEntity.EventClassPropertyTypeKey, EventClassPropertyType.Benefit_Status),
                DataSource, ref _benefitStatusChangedData);

            // The two date-entered notifications are matched by class plus property. The
            // is-completed record below is matched by type plus class.
            LoadOneEvent(NameValuePair.Build(MonitoredEventEntity.EventClassTypeKey, EventClassType.Schedule_Item_Date_Entered,
                MonitoredEventEntity.EventClassPropertyTypeKey, EventClassPropertyType.Schedule_Item_Start_Date),
                DataSource, ref _siStartDateEnteredChangeData);

            LoadOneEvent(NameValuePair.Build(MonitoredEventEntity.EventClassTypeKey, EventClassType.Schedule_Item_Date_Entered,
                MonitoredEventEntity.EventClassPropertyTypeKey, EventClassPropertyType.Schedule_Item_Complete_Date),
                DataSource, ref _siCompleteDatesEnteredChangeData);

            LoadOneEvent(NameValuePair.Build(MonitoredEventEntity.EventClassTypeKey, EventClassType.Schedule_Item_Date_Entered,
                MonitoredEventEntity.EventTypeKey, EventType.Schedule_Item_Is_Completed),
                DataSource, ref _siISCompletedEnteredChangeData);
        }

        /// <summary>
        /// Builds a list of monitored event action items from a monitored event data structure.
        /// </summary>
        /// <param name="data">A monitored event data structure</param>
        /// <returns>An array of monitored event action items</returns>
        private static MonitoredEventActionData[] BuildActionList(MonitoredEventSetupRecordData data)
        {
            int count = 0;
            int pos = 0;
            // The method makes two passes over the same three conditions, one to size the array
            // and one to fill it. A new flag must go in both passes, or the fill overruns the
            // array or leaves a null slot. StaffKey 0 or below means no particular staff member is
            // chosen. Supervisor, Partner and Manager are not read by this builder.
            if (data.StaffKey > 0)
            {
                count++;
            }
            if (data.AssignedStaff)
            {
                count++;
            }
            if (data.ResponsibleStaff)
            {
                count++;
            }

            // With StaffKey 12, AssignedStaff true and ResponsibleStaff false, count is 2. The
            // array gets a Staff/staff_KEY action for key 12 at index 0, then an assigned-staff
            // action at index 1.
            MonitoredEventActionData[] arr = new MonitoredEventActionData[count];

            if (data.StaffKey > 0)
            {
                arr[pos] = new MonitoredEventActionData("Staff", "staff_KEY", data.StaffKey, data.SendEmail);
                pos++;
            }
            if (data.AssignedStaff)
            {
                // Only the specific-staff action carries a real row key. Column-named actions pass
                // 0.
                arr[pos] = new MonitoredEventActionData(data.TableName, data.AssignedStaffFieldName, 0, data.SendEmail);
                pos++;
            }
            if (data.ResponsibleStaff)
            {
                // This is the last possible slot, so pos is not advanced.
                arr[pos] = new MonitoredEventActionData(data.TableName, data.ResponsibleStaffFieldName, 0, data.SendEmail);
            }
            return arr;
        }

        /// <summary>
        /// Builds a list of monitored event action items from a monitored event data structure.
        /// </summary>
        /// <param name="data">A monitored event data structure</param>
        /// <returns>An array of monitored event action items</returns>
        private static MonitoredEventActionData[] BuildStaffManagementActionList(MonitoredEventSetupRecordData data)
        {
            // Uses the same count-then-fill scheme, over StaffKey, Supervisor and AssignedStaff.
            // ResponsibleStaff, Partner and Manager are ignored, and the record's own table and
            // column names are not used.
            int count = 0;
            int pos = 0;
            if (data.StaffKey > 0)
            {
                count++;
            }
            if (data.Supervisor)
            {
                count++;
            }
            if (data.AssignedStaff)
            {
                count++;
            }

            MonitoredEventActionData[] arr = new MonitoredEventActionData[count];

            if (data.StaffKey > 0)
            {
                arr[pos] = new MonitoredEventActionData("Staff", "staff_KEY", data.StaffKey, data.SendEmail);
                pos++;
            }
            if (data.Supervisor)
            {
                // LoadOneEvent turns this Staff supervisor column back into Supervisor on the next
                // Load.
                arr[pos] = new MonitoredEventActionData("Staff", "supervisor__staff_KEY", 0, data.SendEmail);
                pos++;
            }
            if (data.AssignedStaff)
            {
                // Assigned staff always targets Schedule_Item_Assignment here. LoadOneEvent turns
                // such an action with column staff_KEY back into AssignedStaff.
                arr[pos] = new MonitoredEventActionData("Schedule_Item_Assignment", ScheduleItemAssignmentEntity.StaffKey, 0, data.SendEmail);
            }
            return arr;
        }

        private MonitoredEventActionData[] BuildInteractionMonitoredEventActionList(MonitoredEventSetupRecordData data)
        {
            // Always returns exactly one Staff action for data.StaffKey, with no positive-key
            // check. PrepareUpdate sets StaffKey to the current user just before calling this.
            MonitoredEventActionData[] arr = new MonitoredEventActionData[]
                                                 {
                                                     new MonitoredEventActionData("Staff", "staff_KEY", data.StaffKey, data.SendEmail)
                                                 };
            return arr;
        }

        /// <summary>
        /// Builds a list of monitored event action items from a monitored event data structure.
        /// </summary>
        /// <param name="data">A monitored event data structure</param>
        /// <returns>An array of monitored event action items</returns>
        private static MonitoredEventActionData[] BuildClientActionList(MonitoredEventSetupRecordData data)
        {
            int count = 0;
            int pos = 0;
            // Counts four flags, then fills in the order specific staff, assigned staff, partner,
            // manager. The fill order differs from the count order, but the two totals agree.
            // ResponsibleStaff and Supervisor are ignored.
            if (data.StaffKey > 0)
            {
                count++;
            }
            if (data.Partner)
            {
                count++;
            }
            if (data.Manager)
            {
                count++;
            }
            if (data.AssignedStaff)
            {
                count++;
            }

            // With StaffKey 0, AssignedStaff false and Partner and Manager both true, count is 2.
            // The partner action lands at index 0 and the manager action at index 1.
            MonitoredEventActionData[] arr = new MonitoredEventActionData[count];

            if (data.StaffKey > 0)
            {
                arr[pos] = new MonitoredEventActionData("Staff", "staff_KEY", data.StaffKey, data.SendEmail);
                pos++;
            }
            if (data.AssignedStaff)
            {
                // Assigned staff uses the record's own table and column, unlike the staff
                // management list, which always uses Schedule_Item_Assignment.
                arr[pos] = new MonitoredEventActionData(data.TableName, data.AssignedStaffFieldName, 0, data.SendEmail);
                pos++;
            }
            if (data.Partner)
            {
                arr[pos] = new MonitoredEventActionData("Staff", "partner__staff_KEY", 0, data.SendEmail);
                pos++;
            }
            if (data.Manager)
            {
                arr[pos] = new MonitoredEventActionData("Staff", "manager__staff_KEY", 0, data.SendEmail);
            }
            return arr;
        }

        /// <summary>
        /// Processes the standard monitored event data from the record data structures. Also gets the current staff key
        /// for the monitored event (that gets into the Monitored Event (action) data sets).
        /// 
        /// Also deletes the existing monitored event rows from the data sets.
        /// </summary>
        public void PrepareUpdate()
        {
            DataTable meTable = DataSource.Tables["Monitored_Event"];
            DataTable meaTable = DataSource.Tables["Monitored_Event_Action"];

            // Both tables are needed. If either is missing, nothing is deleted or rebuilt.
            if (meTable == null || meaTable == null)
            {
                return;
            }

            // clean out all current actions before they are written again
            DataRow[] rows = meaTable.Select();
            // Select() returns an array copy of the rows. Delete can therefore drop newly added
            // rows from the table during the loop without disturbing the iteration.
            foreach (DataRow row in rows)
            {
                // Errors are cleared before Delete so that messages from an earlier failed save do
                // not stay on rows that remain in the table as Deleted.
                row.ClearErrors();
                row.Delete();
            }

            // because of the relations between the tables, Monitored Event rows have to be deleted after Actions
            rows = meTable.Select();
            foreach (DataRow row in rows)
            {
                row.ClearErrors();
                row.Delete();
            }

            // This key is passed for every rebuilt event, after the constant 0.
            int staffKey = ServiceManager.CurrentAuthorization.StaffKey;

            // An unchecked record passes nothing to BuildMonitoredEvent, so the deletes above
            // leave no row for it. A checked record passes its type, class, property type (or
            // null), the current staff key and the action array its builder returns.
            if (ProjectAssignedStaffChangedData.Checkbox)
            {
                MonitoredEvent.BuildMonitoredEvent(DataSource, EventType.Notification, EventClassType.Project_Assigned_Staff_Changed,
                    EventClassPropertyType.Project_Assigned_Staff_Changed, 0, staffKey,
                    BuildActionList(ProjectAssignedStaffChangedData));
            }

            if (ProjectDueDateChangedData.Checkbox)
            {
                MonitoredEvent.BuildMonitoredEvent(DataSource, EventType.Notification, EventClassType.Project_Assigned_Staff_Changed,
                    EventClassPropertyType.Project_Due_Date_Changed, 0, staffKey,
                    BuildActionList(ProjectDueDateChangedData));
            }

            if (ProjectInfoReceivedChangedData.Checkbox)
            {
                MonitoredEvent.BuildMonitoredEvent(DataSource, EventType.Notification, EventClassType.Project_Assigned_Staff_Changed,
                    EventClassPropertyType.Project_Info_Received_Changed, 0, staffKey,
                    BuildActionList(ProjectInfoReceivedChangedData));
            }

            if (ProjectWasExtendedData.Checkbox)
            {
                // Events with no property type pass null here. LoadOneEvent finds them again by
                // type plus class.
                MonitoredEvent.BuildMonitoredEvent(DataSource, EventType.Project_Was_Extended, EventClassType.Project_Assigned_Staff_Changed,
                    null, 0, staffKey, 
                    BuildActionList(ProjectWasExtendedData));
            }

            if (TaskAssignedStaffChangedData.Checkbox)
            {
                MonitoredEvent.BuildMonitoredEvent(DataSource, EventType.Notification, EventClassType.Task_Assigned_Staff_Changed,
                    EventClassPropertyType.Task_Assigned_Staff_Changed, 0, staffKey,
                    BuildActionList(TaskAssignedStaffChangedData));
            }

            if (TaskIsReadyData.Checkbox)
            {
                // Setting the flag before building means BuildActionList always includes the
                // assigned-staff action for this event.
                TaskIsReadyData.AssignedStaff = true; // always true since column is not editable
                MonitoredEvent.BuildMonitoredEvent(DataSource, EventType.Task_Is_Ready, EventClassType.Task_Assigned_Staff_Changed, null, 0, staffKey,
                    BuildActionList(TaskIsReadyData));
            }

            if (PhoneMessageData.Checkbox)
            {
                PhoneMessageData.StaffKey = staffKey; // always hard coded to current user since not asked about
                // BuildInteractionMonitoredEventActionList yields one Staff action for that key,
                // whatever flags the record holds.
                MonitoredEvent.BuildMonitoredEvent(DataSource, EventType.Phone_Message, EventClassType.Notification_Options_Changed, null, 0, staffKey,
                    BuildInteractionMonitoredEventActionList(PhoneMessageData));
            }

            if (PortalRegisteredData.Checkbox)
            {
                // AssignedStaff is not forced here, so this record's actions come only from the
                // flags it already holds.
                MonitoredEvent.BuildMonitoredEvent(DataSource, EventType.Portal_Registered, EventClassType.Portal_User_Changed, null, 0, staffKey,
                    BuildActionList(PortalRegisteredData));
            }

            if (FileTransferCompletedData.Checkbox)
            {
                // As with the other file events except the registration one, AssignedStaff is
                // forced on before the action list is built.
                FileTransferCompletedData.AssignedStaff = true;
                MonitoredEvent.BuildMonitoredEvent(DataSource, EventType.File_Transfer_Completed, EventClassType.Portal_User_Changed, null, 0, staffKey,
                    BuildActionList(FileTransferCompletedData));
            }

            if (FileAvailableData.Checkbox)
            {
                FileAvailableData.AssignedStaff = true; // always true since column is not editable
                MonitoredEvent.BuildMonitoredEvent(DataSource, EventType.File_Available, EventClassType.Portal_User_Changed, null, 0, staffKey,
                    BuildActionList(FileAvailableData));
            }

            if (FileTransferSignedData.Checkbox)
            {
                FileTransferSignedData.AssignedStaff = true; 
                // Of the file events, only this one uses the client action list, so partner and
                // manager can be added as recipients.
                MonitoredEvent.BuildMonitoredEvent(DataSource, EventType.Data_Transfer_Signed, EventClassType.Portal_User_Changed, null, 0, staffKey,
                    BuildClientActionList(FileTransferSignedData));
            }

            if (FileTransferDownloadedData.Checkbox)
            {
                FileTransferDownloadedData.AssignedStaff = true;
                MonitoredEvent.BuildMonitoredEvent(DataSource, EventType.File_Downloaded, EventClassType.Portal_User_Changed, null, 0, staffKey,
                    BuildActionList(FileTransferDownloadedData));
            }

            if (BenefitTimeEarnedEnteredChangedData.Checkbox)
            {
                // The benefit and schedule item records use the staff management list, whose
                // recipients are a specific staff member, the supervisor, and schedule item
                // assignment staff.
                MonitoredEvent.BuildMonitoredEvent(DataSource, EventType.Benefit_Time_Earned_Entered, EventClassType.Benefit_Record_Changed,
                    EventClassPropertyType.Benefit_Type_Entered, 0, staffKey,
                    BuildStaffManagementActionList(BenefitTimeEarnedEnteredChangedData));
            }

            if (BenefitTimeUsedChangedData.Checkbox)
            {
                MonitoredEvent.BuildMonitoredEvent(DataSource, EventType.Benefit_Time_Used, EventClassType.Benefit_Record_Changed,
                    EventClassPropertyType.Benefit_Type_Entered, 0, staffKey,
                    BuildStaffManagementActionList(BenefitTimeUsedChangedData));
            }

            if (BenefitTimeLostChangedData.Checkbox)
            {
                MonitoredEvent.BuildMonitoredEvent(DataSource, EventType.Benefit_Time_Lost, EventClassType.Benefit_Record_Changed,
                    EventClassPropertyType.Benefit_Type_Entered, 0, staffKey,
                    BuildStaffManagementActionList(BenefitTimeLostChangedData));
            }

            if (BenefitRequestEnteredChangedData.Checkbox)
            {
                MonitoredEvent.BuildMonitoredEvent(DataSource, EventType.Benefit_Request_Entered, EventClassType.Benefit_Change_Request_Entered,
                    null, 0, staffKey,
                    BuildStaffManagementActionList(BenefitRequestEnteredChangedData));
            }

            if (BenefitStatusChangedData.Checkbox)
            {
                MonitoredEvent.BuildMonitoredEvent(DataSource, EventType.Notification, EventClassType.Benefit_Change_Request_Entered,
                    EventClassPropertyType.Benefit_Status, 0, staffKey,
                    BuildStaffManagementActionList(BenefitStatusChangedData));
            }

            // The start and complete date notifications differ only in property type. SetErrors
            // uses the same split to route their errors.
            if (SIStartDateEnteredChangeData.Checkbox)
            {
                MonitoredEvent.BuildMonitoredEvent(DataSource, EventType.Notification, EventClassType.Schedule_Item_Date_Entered,
                    EventClassPropertyType.Schedule_Item_Start_Date, 0, staffKey,
                    BuildStaffManagementActionList(SIStartDateEnteredChangeData));
            }
            if (SICompleteDateEnteredChangeData.Checkbox)
            {
                MonitoredEvent.BuildMonitoredEvent(DataSource, EventType.Notification, EventClassType.Schedule_Item_Date_Entered,
                    EventClassPropertyType.Schedule_Item_Complete_Date, 0, staffKey,
                    BuildStaffManagementActionList(SICompleteDateEnteredChangeData));
            }
            if (SIisCompleteDateEnteredChangeData.Checkbox)
            {
                MonitoredEvent.BuildMonitoredEvent(DataSource, EventType.Schedule_Item_Is_Completed, EventClassType.Schedule_Item_Date_Entered,
                    null, 0,
                    staffKey,
                    BuildStaffManagementActionList(SIisCompleteDateEnteredChangeData));
            }

            // The two client limit records use the client list, which can notify partner and
            // manager.
            if (ClientARLimitExceededChangedData.Checkbox)
            {
                MonitoredEvent.BuildMonitoredEvent(DataSource, EventType.Client_AR_Limit_Exceeded, EventClassType.Client_AR_Limit_Exceeded,
                    EventClassPropertyType.Client_AR_Limit_Exceeded, 0, staffKey,
                    BuildClientActionList(ClientARLimitExceededChangedData));
            }
            if (ClientWipLimitExceededChangedData.Checkbox)
            {
                // This uses the same event type as the AR record with a different class and
                // property type. The class is what keeps the two apart on Load and in SetErrors.
                MonitoredEvent.BuildMonitoredEvent(DataSource, EventType.Client_AR_Limit_Exceeded, EventClassType.Client_WIP_Limit_Exceeded,
                    EventClassPropertyType.Client_WIP_Limit_Exceeded, 0, staffKey,
                    BuildClientActionList(ClientWipLimitExceededChangedData));
            }
        }

        /// <summary>
        /// Searches the data sets for errors. If there are errors, the records are looped through until the correct
        /// event record with errors is found. From it, a specific error message is assigned to the Error of the matching record data.
        /// </summary>
        public void SetErrors()
        {
            // Every record's Error is reset first, so a message from an earlier failed save does
            // not linger once its row saves. Records that get no row error below keep an empty
            // Error.
            ClientARLimitExceededChangedData.Error = "";
            ClientWipLimitExceededChangedData.Error = "";
            ProjectAssignedStaffChangedData.Error = "";
            ProjectDueDateChangedData.Error = "";
            ProjectInfoReceivedChangedData.Error = "";
            ProjectWasExtendedData.Error = "";
            TaskAssignedStaffChangedData.Error = "";
            TaskIsReadyData.Error = "";
            PhoneMessageData.Error = string.Empty;
            PortalRegisteredData.Error = string.Empty;
            FileTransferCompletedData.Error = string.Empty;
            FileAvailableData.Error = string.Empty;
            FileTransferSignedData.Error = string.Empty;
            FileTransferDownloadedData.Error = string.Empty;
            BenefitTimeEarnedEnteredChangedData.Error = string.Empty;
            BenefitTimeUsedChangedData.Error = string.Empty;
            BenefitTimeLostChangedData.Error = string.Empty;
            BenefitRequestEnteredChangedData.Error = string.Empty;
            BenefitStatusChangedData.Error = string.Empty;
            SIStartDateEnteredChangeData.Error = string.Empty;
            SICompleteDateEnteredChangeData.Error = string.Empty;
            SIisCompleteDateEnteredChangeData.Error = string.Empty;
            ScheduleItemNotCompletedChangeData.Error = string.Empty;
            SIUnassignedEnteredChangeData.Error = string.Empty;

            // Only Monitored_Event rows are examined. Errors that sit only on action rows leave
            // every record's Error empty.
            DataTable table = DataSource.Tables["Monitored_Event"];
            if (table == null)
            {
                return;
            }

            // When no row in the table has an error, the row scan is skipped.
            if (!table.HasErrors)
            {
                return;
            }

            foreach (DataRow dataRow in table.Rows)
            {
                // Rows deleted by PrepareUpdate are skipped, since ADO.NET throws when current
                // values are read from a Deleted row.
                if (dataRow.RowState == DataRowState.Deleted)
                {
                    continue;
                }
                if (!dataRow.HasErrors)
                {
                    continue;
                }
                EventType evType = (EventType)dataRow[MonitoredEventEntity.EventTypeKey];
                EventClassType evClass = (EventClassType)dataRow[MonitoredEventEntity.EventClassTypeKey];
                // Field<int?> turns a null property column into null, which is what events written
                // with a null property type hold. A null value matches none of the property cases
                // below.
                EventClassPropertyType? evClassProp = (EventClassPropertyType?)dataRow.Field<int?>(MonitoredEventEntity.EventClassPropertyTypeKey);
                // The key column's error is preferred, then the first other column that has one. A
                // row flagged only by its row error, with no column errors, gets the generic
                // unable-to-save string.
                string error = dataRow.GetColumnError(MonitoredEventEntity.MonitoredEventKey);
                if (string.IsNullOrEmpty(error))
                {
                    foreach (DataColumn dataColumn in table.Columns)
                    {
                        if (dataColumn.ColumnName == MonitoredEventEntity.MonitoredEventKey)
                        {
                            continue;
                        }
                        error = dataRow.GetColumnError(dataColumn);
                        if (string.IsNullOrEmpty(error))
                        {
                            continue;
                        }
                        break;
                    }
                }
                if (string.IsNullOrEmpty(error))
                {
                    error = FacadeStrings.MonitoredEventSetupFacade_UnableToSave;
                }
                // Routing mirrors PrepareUpdate: class first, then event type, then property type
                // where several records share both. A row with class
                // Project_Assigned_Staff_Changed, type Notification and property
                // Project_Due_Date_Changed sets ProjectDueDateChangedData.Error.
                switch (evClass)
                {
                    case EventClassType.Project_Assigned_Staff_Changed:
                        switch (evType)
                        {
                            case EventType.Notification:
                                switch (evClassProp)
                                {
                                    case EventClassPropertyType.Project_Assigned_Staff_Changed:
                                        ProjectAssignedStaffChangedData.Error = error;
                                        break;
                                    case EventClassPropertyType.Project_Due_Date_Changed:
                                        ProjectDueDateChangedData.Error = error;
                                        break;
                                    case EventClassPropertyType.Project_Info_Received_Changed:
                                        ProjectInfoReceivedChangedData.Error = error;
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            case EventType.Project_Was_Extended:
                                ProjectWasExtendedData.Error = error;
                                break;
                            default:
                                break;
                        }
                        break;
                    case EventClassType.Task_Assigned_Staff_Changed:
                        switch (evType)
                        {
                            case EventType.Notification:
                                if (evClassProp == EventClassPropertyType.Task_Assigned_Staff_Changed)
                                {
                                    TaskAssignedStaffChangedData.Error = error;
                                }
                                break;
                            case EventType.Task_Is_Ready:
                                TaskIsReadyData.Error = error;
                                break;
                            default:
                                break;
                        }
                        break;
                    // Only the phone message is written with this class, so the event type is not
                    // checked.
                    case EventClassType.Notification_Options_Changed:
                        PhoneMessageData.Error = error;
                        break;
                    case EventClassType.Portal_User_Changed:
                        switch (evType)
                        {
                            case EventType.Client_AR_Limit_Exceeded:
                                break;
                            case EventType.Portal_Registered:
                                PortalRegisteredData.Error = error;
                                break;
                            case EventType.File_Transfer_Completed:
                                FileTransferCompletedData.Error = error;
                                break;
                            case EventType.File_Available:
                                FileAvailableData.Error = error;
                                break;
                            case EventType.Data_Transfer_Signed:
                                FileTransferSignedData.Error = error;
                                break;
                            case EventType.File_Downloaded:
                                FileTransferDownloadedData.Error = error;
                                break;
                            default:
                                break;
                        }
                        break;
                    case EventClassType.Benefit_Record_Changed:
                        switch (evType)
                        {
                            case EventType.Benefit_Time_Earned_Entered:
                                BenefitTimeEarnedEnteredChangedData.Error = error;
                                break;
                            case EventType.Benefit_Time_Used:
                                BenefitTimeUsedChangedData.Error = error;
                                break;
                            case EventType.Benefit_Time_Lost:
                                BenefitTimeLostChangedData.Error = error;
                                break;
                            default:
                                break;
                        }
                        break;
                    case EventClassType.Benefit_Change_Request_Entered:
                        switch (evType)
                        {
                            // Within this class only the status record is written with type
                            // Notification, so its property type is not checked.
                            case EventType.Notification:
                                BenefitStatusChangedData.Error = error;
                                break;
                            case EventType.Benefit_Request_Entered:
                                BenefitRequestEnteredChangedData.Error = error;
                                break;
                            default:
                                break;
                        }
                        break;
                    case EventClassType.Schedule_Item_Date_Entered:
                        switch (evType)
                        {
                            case EventType.Notification:
                                switch (evClassProp)
                                {
                                    case EventClassPropertyType.Schedule_Item_Start_Date:
                                        SIStartDateEnteredChangeData.Error = error;
                                        break;
                                    case EventClassPropertyType.Schedule_Item_Complete_Date:
                                        SICompleteDateEnteredChangeData.Error = error;
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            case EventType.Schedule_Item_Is_Completed:
                                SIisCompleteDateEnteredChangeData.Error = error;
                                break;
                            default:
                                break;
                        }
                        break;
                    case EventClassType.Client_AR_Limit_Exceeded:
                        // The class already separates the AR and WIP records, and the property
                        // type must also match for the error to be set.
                        if (evClassProp == EventClassPropertyType.Client_AR_Limit_Exceeded)
                        {
                            ClientARLimitExceededChangedData.Error = error;
                        }
                        break;
                    case EventClassType.Client_WIP_Limit_Exceeded:
                        if (evClassProp == EventClassPropertyType.Client_WIP_Limit_Exceeded)
                        {
                            ClientWipLimitExceededChangedData.Error = error;
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Calls PrepareUpdate, then validates the Monitored Event (action) data sets via the corresponding table module,
        /// then saves the data sets before checking for errors. Then the data sets have
        /// errors checked and the error for the current control is set. If there are errors, then the data sets will be
        /// available to the control for more detailed error display and processing.
        /// </summary>
        /// <returns>Whether the update was a success</returns>
        public override bool Update()
        {
            // Rows are rebuilt before validation so the checks run on exactly what will be saved.
            PrepareUpdate();

            // Validation runs through the action table module over the same DataSource and
            // DataService. base.Update is reached only when validation succeeds.
            bool result = new MonitoredEventAction(DataSource, DataService).DataValidation();

            if (result)
            {
                result = base.Update();
            }
            // SetErrors runs whether or not validation or the save failed, so record errors are
            // refreshed on every Update.
            SetErrors();
            // The result is false when validation fails or when the base save returns false.
            return result;
        }

        #endregion

        #region " Private Data "

        /// <summary>
        /// Each record is created here and never replaced with null, because the setters reject
        /// null. These staff-based records pass Staff with two null column names.
        /// </summary>
        private MonitoredEventSetupRecordData _clientARLimitExceededChangedData = new MonitoredEventSetupRecordData(@"Staff", null, null);
        private MonitoredEventSetupRecordData _clientWipLimitExceededChangedData = new MonitoredEventSetupRecordData(@"Staff", null, null);
        private MonitoredEventSetupRecordData _benefitTimeUsedChangedData = new MonitoredEventSetupRecordData(@"Staff", null, null);
        private MonitoredEventSetupRecordData _benefitTimeLostChangedData = new MonitoredEventSetupRecordData(@"Staff", null, null);
        private MonitoredEventSetupRecordData _benefitTimeEarnedEnteredChangedData = new MonitoredEventSetupRecordData(@"Staff", null, null);
        private MonitoredEventSetupRecordData _benefitRequestEnteredChangedData = new MonitoredEventSetupRecordData(@"Staff", null, null);
        private MonitoredEventSetupRecordData _benefitStatusChangedData = new MonitoredEventSetupRecordData(@"Staff", null, null);
        private MonitoredEventSetupRecordData _siStartDateEnteredChangeData = new MonitoredEventSetupRecordData(@"Staff", null, null);
        private MonitoredEventSetupRecordData _siCompleteDatesEnteredChangeData = new MonitoredEventSetupRecordData(@"Staff", null, null);
        private MonitoredEventSetupRecordData _siISCompletedEnteredChangeData = new MonitoredEventSetupRecordData(@"Staff", null, null);
        private MonitoredEventSetupRecordData _scheduleItemNotCompletedChangeData = new MonitoredEventSetupRecordData(@"Staff", null, null);
        private MonitoredEventSetupRecordData _siUnassignedEnteredChangeData = new MonitoredEventSetupRecordData(@"Staff", null, null);
        /// <summary>
        /// Project records name the project assigned and responsible staff columns, the two columns
        /// LoadOneEvent accepts for Project actions.
        /// </summary>
        private MonitoredEventSetupRecordData _projectAssignedStaffChangedData = new MonitoredEventSetupRecordData(@"Project", ProjectEntity.AssignedStaffKey, ProjectEntity.ResponsibleStaffKey);
        private MonitoredEventSetupRecordData _projectDueDateChangedData = new MonitoredEventSetupRecordData(@"Project", ProjectEntity.AssignedStaffKey, ProjectEntity.ResponsibleStaffKey);
        private MonitoredEventSetupRecordData _projectInfoReceivedChangedData = new MonitoredEventSetupRecordData(@"Project", ProjectEntity.AssignedStaffKey, ProjectEntity.ResponsibleStaffKey);
        private MonitoredEventSetupRecordData _projectWasExtendedData = new MonitoredEventSetupRecordData(@"Project", ProjectEntity.AssignedStaffKey, ProjectEntity.ResponsibleStaffKey);
        /// <summary>
        /// Task records name only the task staff column, the one column LoadOneEvent accepts for
        /// Task actions.
        /// </summary>
        private MonitoredEventSetupRecordData _taskAssignedStaffChangedData = new MonitoredEventSetupRecordData(@"Task", TaskEntity.StaffKey, null);
        private MonitoredEventSetupRecordData _taskIsReadyData = new MonitoredEventSetupRecordData(@"Task", TaskEntity.StaffKey, null);
        /// <summary>
        /// The phone message record names the Staff table and staff_KEY column. Its StaffKey is
        /// still set to the current user on every Load and save.
        /// </summary>
        private MonitoredEventSetupRecordData _phoneMessageData = new MonitoredEventSetupRecordData(@"Staff", @"staff_KEY", null);
        /// <summary>
        /// The portal and file records name the Client table. The file records also pass staff_KEY
        /// as their first column name.
        /// </summary>
        private MonitoredEventSetupRecordData _portalRegisteredData = new MonitoredEventSetupRecordData(@"Client", null, null);
        private MonitoredEventSetupRecordData _fileTransferCompletedData = new MonitoredEventSetupRecordData(@"Client", @"staff_KEY", null);
        private MonitoredEventSetupRecordData _fileAvailableData = new MonitoredEventSetupRecordData(@"Client", @"staff_KEY", null);
        private MonitoredEventSetupRecordData _fileTransferSignedData = new MonitoredEventSetupRecordData(@"Client", @"staff_KEY", null);
        private MonitoredEventSetupRecordData _fileTransferDownloadedData = new MonitoredEventSetupRecordData(@"Client", @"staff_KEY", null);

        #endregion
    }
    #endregion
}
