/*
 * Runs the server-side save rules for project rows. Validation enforces the licensed project
 * limit, captures original state for a shared task notifier, and records the original extension
 * number of every saved project. Queued-job processing later compares those numbers with the
 * current rows and records an "extended" event for each project whose extension number went up.
 * Before the update, defaults and timestamps are filled in on added and modified rows, and
 * property-change events are built for the monitored due and received dates. A flag in the
 * context's shared items marks when queued jobs are running.
 */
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
using JetBrains.Annotations;
using Expression = TelveTro.Common.DataService.Expression;

namespace TelveTro.PracticeSchema.Server.TableModules
{
    [UsedImplicitly]
    internal class ProjectModule : ServerTableModuleBase, IEventRecorder, IQueuingServerTableModule
    {
        // This dictionary contains extension numbers for projects that have been updated. The key is the Project_KEY, the value is the ExtensionNumber.
        private readonly IDictionary<int, int> _projectExtensionMap = new Dictionary<int, int>();

        /// <summary>
        /// Key for the flag in Context.SharedItems, so the flag is visible to anything else that
        /// shares the same context, not just this instance.
        /// </summary>
        private const string ProcessingQueuedJobsKey = @"ProjectProcessingQueuedJobs";

        public ProjectModule([NotNull] DataSet data, ServerTableModuleContext context) : base(new Project(data, context.DataService), context)
        {
        }

        /// <summary>
        /// Only the key's presence matters: setting true adds it and setting false removes it, and
        /// the stored value is never read.
        /// </summary>
        private bool ProcessingQueuedJobs
        {
            get
            {
                return Context.SharedItems.Contains(ProcessingQueuedJobsKey);
            }
            set
            {
                if (value)
                {
                    Context.SharedItems.Add(ProcessingQueuedJobsKey, true);
                }
                else
                {
                    Context.SharedItems.Remove(ProcessingQueuedJobsKey);
                }
            }
        }

        /// <summary>
        /// The base validation runs first, then the license check, then the notifier snapshot. The
        /// notifier may be absent from the shared items, in which case the snapshot is skipped.
        /// </summary>
        public override void ValidateData(DataSet dataSet)
        {
            base.ValidateData(dataSet);
            ValidateProjectLimit(Table);
            var notifier = TaskReadyNotifier.GetOrAddSharedItem(Context);
            notifier?.GetOriginalStateFromProject(dataSet);
        }

        /// <summary>
        /// When at least one Extended event is monitored for projects, every row with a positive
        /// ProjectKey is scanned and its original ExtensionNumber is stored, not only the row being
        /// validated. Unchanged rows are included too; their original and current numbers match, so
        /// the later comparison skips them.
        /// </summary>
        public override bool ValidateDataRow(DataRow row)
        {
            var eventsDefined = MonitoredEvent.GetMonitoredEventRows(Context.MonitoredEvents, EventType.Extended, EventClassType.Project);
            if ((eventsDefined != null) && (eventsDefined.Length > 0))
            {
                var changedProjects = (string) ProjectEntity.ProjectKey + " > 0";
                foreach (var oldProject in Table.Select(changedProjects))
                {
                    var projectKey = (int) oldProject[ProjectEntity.ProjectKey];
                    var extensionNumber = (int) oldProject[ProjectEntity.ExtensionNumber, DataRowVersion.Original];

                    _projectExtensionMap[projectKey] = extensionNumber;
                }
            }
            return base.ValidateDataRow(row);
        }

        /// <summary>
        /// False while a run is in progress, when any row in the data set has errors, or when no
        /// extension numbers were captured, so a failed save queues nothing.
        /// </summary>
        public bool HasQueuedJobs
        {
            get
            {
                return !ProcessingQueuedJobs && !Table.DataSet.HasErrors && (_projectExtensionMap.Count > 0);
            }
        }

        /// <summary>
        /// The flag is set around the work and cleared in a finally block, so any check of
        /// HasQueuedJobs made while events are being recorded sees false, even if an exception is
        /// thrown. The method returns true whether or not any work was done.
        /// </summary>
        public bool ProcessQueuedJobs()
        {
            if (HasQueuedJobs)
            {
                ProcessingQueuedJobs = true;
                try
                {
                    // process project extension here
                    if (_projectExtensionMap.Count > 0)
                    {
                        HandleProjectExtensionNotification();
                        _projectExtensionMap.Clear();
                    }
                }
                finally
                {
                    ProcessingQueuedJobs = false;
                }
            }
            return true;
        }

        /// <summary>
        /// The monitored-event list is read again here because it may have changed since
        /// validation. If it is now empty, nothing is recorded and the map keeps its entries until
        /// the caller clears it.
        /// </summary>
        private void HandleProjectExtensionNotification()
        {
            var eventsDefined = MonitoredEvent.GetMonitoredEventRows(Context.MonitoredEvents, EventType.Extended, EventClassType.Project);

            if ((eventsDefined == null) || (eventsDefined.Length == 0))
            {
                return;
            }

            foreach (var changedProject in _projectExtensionMap.Keys)
            {
                var query = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", ProjectEntity.ProjectKey, changedProject);
                // Select with only a filter returns current rows, so a project that was deleted
                // since its number was captured finds no row and is skipped.
                var rows = Table.Select(query);
                if (rows.Length == 0)
                {
                    continue;
                }

                var newProject = rows[0];

                // An event is recorded only when the number has gone up. For example, an original
                // of 2 and a current value of 3 produces an event, while 2 and 2 (or 3 and 2)
                // produces none.
                if (_projectExtensionMap[changedProject] >= (int) newProject[ProjectEntity.ExtensionNumber])
                {
                    continue;
                }

                var resourceString = "Notification_ProjectExtended";
                // These are the description text and the new current due date, which is sent as a
                // UTC date with the "D" format for display.
                var values = new object[]
                    {
                        DescriptionForRecordedEvent(newProject),
                        new DateTimeTransferObject
                        {
                            UtcDate = newProject.Field<DateTime>(ProjectEntity.CurrentDueDate),
                            Format = "D"
                        }
                    };
                var clientKey = (int) newProject[ProjectEntity.EngagementClientKey];

                // One recorded event is created for each monitored Extended event definition, all
                // sharing the same message values and client key.
                foreach (var eventDefined in eventsDefined)
                {
                    var monitoredKey = (int) eventDefined[MonitoredEventEntity.MonitoredEventKey];
                    RecordedEvent.CreateRecordedEventData2(
                        Context.MonitoredEvents,
                        monitoredKey,
                        Context.RecordedEvents,
                        clientKey,
                        (int) EventClassType.Project,
                        newProject,
                        (int) newProject[ProjectEntity.ScheduleItemKey],
                        DataService,
                        null,
                        new RecordedEventDetailsInfo {ResourceString = resourceString, Values = values},
                        false);
                }
            }
        }

        /// <summary>
        /// The added and modified rows are read first, and rows that already have errors are left
        /// untouched. The same UTC time is used for every row in the pass.
        /// </summary>
        public void PerformPreUpdateModifications()
        {
            var rows = Table.Select(string.Empty, string.Empty, DataViewRowState.Added | DataViewRowState.ModifiedCurrent);
            var now = DateTime.UtcNow;
            foreach (var row in rows)
            {
                if (row.HasErrors)
                {
                    continue;
                }

                // if original_date is not set, use current_due_date
                if (!(row[ProjectEntity.OriginalDueDate] is DateTime))
                {
                    row[ProjectEntity.OriginalDueDate] = row[ProjectEntity.CurrentDueDate];
                }

                if (row.RowState == DataRowState.Modified)
                {
                    // update completion_event_recorded_date_utc
                    var newTrackingDesc = row[ProjectEntity.TrackingDescriptionKey];
                    var oldTrackingDesc = row[ProjectEntity.TrackingDescriptionKey, DataRowVersion.Original];
                    // The completion timestamp is stamped only when the tracking description has
                    // changed and its original value equals the int 999. Any other transition
                    // leaves the existing timestamp as it is.
                    if (!newTrackingDesc.Equals(oldTrackingDesc) && oldTrackingDesc.Equals(999))
                    {
                        row[ProjectEntity.CompletionEventRecordedDateUtc] = now;
                    }
                }

                // New rows always get the completion timestamp, whatever their tracking
                // description is.
                if (row.RowState == DataRowState.Added)
                {
                    row[ProjectEntity.CompletionEventRecordedDateUtc] = now;
                }

                // Matching definitions are PropertyChanged events for the Project class whose
                // property is a key in MonitoredProperties. The lookup then maps that property to
                // the column whose change is recorded.
                var eventsDefined = from dataRow in DataSetToolsInPractice.RowsOfTable(Context.MonitoredEvents, "Monitored_Event")
                                    where (dataRow.Field<EventType>(MonitoredEventEntity.EventTypeKey) == EventType.PropertyChanged)
                                          && (dataRow.Field<EventClassType>(MonitoredEventEntity.EventClassTypeKey) == EventClassType.Project)
                                          && MonitoredProperties.ContainsKey(dataRow.Field<EventClassPropertyType>(MonitoredEventEntity.EventClassPropertyTypeKey))
                                    select dataRow;

                foreach (var eventDefined in eventsDefined)
                {
                    RecordedEvent.BuildPropertyChangeRecordedEvent(DataService, eventDefined, row, DescriptionForRecordedEvent(row),
                                                                   (int) row[ProjectEntity.EngagementClientKey],
                                                                   MonitoredProperties[(EventClassPropertyType) eventDefined[MonitoredEventEntity.EventClassPropertyTypeKey]].ColumnName, Context.RecordedEvents);
                }
            }
        }

        /// <summary>
        /// Only the Project event class is reported.
        /// </summary>
        public IEnumerable<EventClassType> EventClasses
        {
            get
            {
                return new List<EventClassType> {EventClassType.Project};
            }
        }

        /// <summary>
        /// A new dictionary is built on every access. It maps DueDate to the current due date
        /// column and ReceivedDate to the received date column.
        /// </summary>
        private static Dictionary<EventClassPropertyType, DataColumnDescriptor> MonitoredProperties
        {
            get
            {
                var properties = new Dictionary<EventClassPropertyType, DataColumnDescriptor>
                {
                    {EventClassPropertyType.DueDate, ProjectEntity.CurrentDueDate},
                    {EventClassPropertyType.ReceivedDate, ProjectEntity.ReceivedDate}
                };
                return properties;
            }
        }

        /// <summary>
        /// A null row yields the localized "unspecified row" text. Otherwise the localized template
        /// is filled with the "&lt;Project&gt;" token and the formatted project number, the
        /// description, the "&lt;Client&gt;" token and the client value from
        /// EngagementClientGalsaVelscription.
        /// </summary>
        private string DescriptionForRecordedEvent(DataRow row)
        {
            if (row == null)
            {
                return ServerStrings.ProjectModule_UnspecifiedRow(DataService.LanguageProvider.Language);
            }
            return StringFormatter.Format(ServerStrings.ProjectModule_ProjectRecordedEventDescription(DataService.LanguageProvider.Language),
                                          new string[]
                                              {
                                                  "<Project>", Formatter.FormatInteger(row.Field<int>(ProjectEntity.ProjectNumber), DataService.GetFormatProvider(), false),
                                                  row.Field<string>(ProjectEntity.Description), "<Client>", row.Field<string>(ProjectEntity.EngagementClientGalsaVelscription)
                                              });
        }

        /// <summary>
        /// A table that already has errors returns false without any check. A limit of 0, or an
        /// import in progress, skips the limit entirely.
        /// </summary>
        private bool ValidateProjectLimit(DataTable projectTable)
        {
            var licenseMax = DataService.License.ProjectsAllowed;
            if (projectTable.HasErrors)
            {
                return false;
            }
            if ((licenseMax == 0) || ImportInProgress)
            {
                return true; // ignore license limit 
            }
            var addedRows = projectTable.Select(string.Empty, string.Empty, DataViewRowState.Added);
            var deletedRows = projectTable.Select(string.Empty, string.Empty, DataViewRowState.Deleted);

            // This is the net number of rows this save adds. For example, 3 added and 1 deleted
            // gives 2, while 1 added and 2 deleted gives -1, which passes immediately.
            var newProjectCount = addedRows.Length - deletedRows.Length;
            if (newProjectCount <= 0)
            {
                return true;
            }

            var query = new PhysicalTableReference("Project").SummarizeBy(new FieldReference("count").DefinedAs(Expression.Count()));

            // The stored row count comes from the database, so this save's changes are not yet in
            // it. A null or non-int result counts as 0.
            var existingTableCount = (DataService.QueryScalar(query) as int?) ?? 0;
            // For example, a limit of 10 with 9 stored projects and a net 2 new gives 11, which is
            // over the limit. The error is then attached to every changed row, not only the added
            // ones.
            if ((existingTableCount + newProjectCount) > licenseMax)
            {
                var language = DataService.LanguageProvider.Language;
                var errorMessage = StringFormatter.Format(ServerStrings.ProjectModule_TrialLicenseLimit(language),
                                                          new string[]
                                                              {Formatter.FormatInteger(licenseMax, DataService.GetFormatProvider(), true), "<Projects>", BrandManager.GetString("SalesRepPhone", language)});
                DataSetTools.AddErrorToAllChangedRows(errorMessage, projectTable, language);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only the presence of the "import_in_progress" key in the table's extended properties is
        /// checked; its value is ignored.
        /// </summary>
        private bool ImportInProgress
        {
            get
            {
                return (Table != null) && Table.ExtendedProperties.ContainsKey("import_in_progress");
            }
        }
    }
}
