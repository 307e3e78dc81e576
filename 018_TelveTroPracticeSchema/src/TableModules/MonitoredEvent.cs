/*
 * Table module for Monitored_Event rows, plus static helpers over a caller-supplied DataSet that
 * holds Monitored_Event and Monitored_Event_Action tables. LoadMonitoredEvents merges event and
 * action rows from the data service for one field/value pair unless a matching event row is
 * already loaded. GetMonitoredEventRows filters the loaded event rows by enum keys, and
 * BuildMonitoredEvent appends a new event row with one action row per MonitoredEventActionData.
 * Load and Build log an incomplete-schema error and return early on a null DataSet, and Build does
 * the same when either table is missing, whereas GetMonitoredEventRows throws on a null DataSet.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;

// ReSharper disable once CheckNamespace
namespace TelveTro.PracticeSchema.TableModules
{
    public class MonitoredEvent : TableModuleBase
    {
        public MonitoredEvent(DataSet data, IDataService dataService)
            : base(data, "Monitored_Event", dataService)
        {
        }

        /// <summary>
        /// Every key is reported as deletable; no row or related action is inspected.
        /// </summary>
        public override bool CanDelete(int key)
        {
            return true;
        }

        /// <summary>
        /// Fetches the event rows whose fieldAndKey.Name column equals fieldAndKey.Value, with
        /// their action rows, and skips the fetch when such an event row is already in the DataSet.
        /// </summary>
        public static void LoadMonitoredEvents(ICommonDataService dataService, DataSet monitoredEvents, NameValuePair fieldAndKey)
        {
            // A null service or key pair returns without logging; only a null DataSet is logged as
            // a schema problem.
            if (dataService == null || fieldAndKey == null)
                return;

            if (monitoredEvents == null)
            {
                recordBadSchemaErrorMessage();
                return;
            }

            bool loadMonitoredEvent = true;
            if (monitoredEvents.Tables["Monitored_Event"] != null)
            {
                var filter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", fieldAndKey.Name, fieldAndKey.Value);
                // Only event rows are checked, so a key whose event row is present but whose
                // action rows were never loaded is not fetched again.
                if (monitoredEvents.Tables["Monitored_Event"].Select(filter).Length > 0)
                    loadMonitoredEvent = false;
            }

            if (loadMonitoredEvent)
            {
                monitoredEvents.Merge(dataService.Get("Monitored_Event", RelatedTableInfo.BuildArray(new[] { "Monitored_Event_Action" }),
                    NameValuePair.Build(fieldAndKey.Name, fieldAndKey.Value)));
                // Runs only on the fetch path; when the fetch is skipped the DataSet is left
                // untouched.
                EventClassPropertyTypeEntity.Instance.FillSchema(monitoredEvents, false);
            }
        }

        private static void recordBadSchemaErrorMessage()
        {
            TelveTro.Common.Log.Logger.Error("Incomplete schema in monitoredEvent DataSet");
        }

        /// <summary>
        /// returns collection of Monitored_Event rows based on filter
        /// </summary>
        /// <param name="monitoredEvents">DataSet with Monitored_Event related tables in it</param>
        /// <param name="eventType">event type to filter on</param>
        /// <param name="eventClassType">event class type[optional] to filter on - pass null if to ignore this field in filter</param>
        /// <param name="eventClassPropertyType">event class property type[optional] to filter on - pass null if to ignore this field in filter</param>
        /// <returns>array of Monitored_Event rows</returns>
        public static DataRow[] GetMonitoredEventRows(DataSet monitoredEvents, EventType eventType, EventClassType? eventClassType = null, EventClassPropertyType? eventClassPropertyType = null)
        {
            if (monitoredEvents == null)
                throw new ArgumentNullException(nameof(monitoredEvents));

            // A DataSet without the Monitored_Event table gets this empty array back rather than
            // null.
            var monitoredEventRows = new DataRow[0];

            var monitoredEvent = monitoredEvents.Tables["Monitored_Event"];
            if (monitoredEvent != null)
            {
                string filter = string.Format(new DataSetExpressionFormatter(), "event_type_KEY = {0}", (int)eventType);
                // Each optional type adds an AND term, so passing only eventType matches every
                // class and property type, while passing all three constrains all three key
                // columns to the enum values cast to int.
                if (eventClassType.HasValue)
                    filter += string.Format(new DataSetExpressionFormatter(), " AND event_class_type_KEY = {0}", (int)eventClassType.Value);
                if (eventClassPropertyType.HasValue)
                    filter += string.Format(new DataSetExpressionFormatter(), " AND event_class_property_type_KEY = {0}", (int)eventClassPropertyType.Value);

                monitoredEventRows = monitoredEvent.Select(filter);
            }

            return monitoredEventRows;
        }

        public static void BuildMonitoredEvent(DataSet monitoredEvent, EventType eventTypeKey, EventClassType eventClassTypeKey, EventClassPropertyType? eventClassPropertyTypeKey, 
            int alertLevelKey, int updateStaffKey, MonitoredEventActionData[] actions)
        {
            if (monitoredEvent == null)
            {
                recordBadSchemaErrorMessage();
                return;
            }

            DataTable monitoredEventTable = monitoredEvent.Tables["Monitored_Event"];
            // Both tables are checked before any row is created, so a DataSet missing either one
            // gets no partial event row.
            if (monitoredEventTable == null || monitoredEvent.Tables["Monitored_Event_Action"] == null)
            {
                recordBadSchemaErrorMessage();
                return;
            }

            DataRow monitoredEventRow = monitoredEventTable.NewRow();

            monitoredEventRow[MonitoredEventEntity.UpdateStaffKey] = updateStaffKey;
            monitoredEventRow[MonitoredEventEntity.EventTypeKey] = eventTypeKey;
            monitoredEventRow[MonitoredEventEntity.EventClassTypeKey] = eventClassTypeKey;
            // Property type and alert level (only when above zero) are written when given;
            // otherwise those columns keep whatever value NewRow gave them.
            if (eventClassPropertyTypeKey != null)
                monitoredEventRow[MonitoredEventEntity.EventClassPropertyTypeKey] = eventClassPropertyTypeKey.Value;
            monitoredEventRow[MonitoredEventEntity.Details] = "";
            monitoredEventRow[MonitoredEventEntity.RecurrenceRule] = "";
            monitoredEventRow[MonitoredEventEntity.LastCheckState] = "";
            if (alertLevelKey > 0)
                monitoredEventRow[MonitoredEventEntity.AlertLevelKey] = alertLevelKey;
            // The row is added before the actions are built, and each action copies the event
            // row's MonitoredEventKey as it stands after this add.
            monitoredEventTable.Rows.Add(monitoredEventRow);

            // On failure the event row is taken out again, so the table does not keep an event
            // whose actions could not be built.
            if (!buildMonitoredEventActionRows(monitoredEventRow, actions))
                monitoredEventTable.Rows.Remove(monitoredEventRow);
        }

        /// <summary>
        /// Returns false only for a null row or a missing Monitored_Event_Action table; an empty
        /// actions sequence adds nothing and returns true, leaving an event with no actions.
        /// </summary>
        private static bool buildMonitoredEventActionRows(DataRow eventRow, IEnumerable<MonitoredEventActionData> actions)
        {
            if (eventRow == null)
                return false;

            DataTable monitoredEventActionTable = eventRow.Table.DataSet.Tables["Monitored_Event_Action"];
            if (monitoredEventActionTable == null)
                return false;

            foreach (var action in actions)
            {
                DataRow actionRow = monitoredEventActionTable.NewRow();

                actionRow[MonitoredEventActionEntity.UpdateStaffKey] = eventRow[MonitoredEventEntity.UpdateStaffKey];
                actionRow[MonitoredEventActionEntity.MonitoredEventKey] = eventRow[MonitoredEventEntity.MonitoredEventKey];

                actionRow[MonitoredEventActionEntity.LookupTableName] = action.TableName;
                actionRow[MonitoredEventActionEntity.FieldName] = action.FieldName;
                // A RowKey of zero or less leaves the column unset, the same way a non-positive
                // alertLevelKey is treated for the event row.
                if (action.RowKey > 0)
                    actionRow[MonitoredEventActionEntity.RowKey] = action.RowKey;

                actionRow[MonitoredEventActionEntity.EmailStaff] = action.EmailStaff;

                monitoredEventActionTable.Rows.Add(actionRow);
            }

            return true;
        }

    }
}
