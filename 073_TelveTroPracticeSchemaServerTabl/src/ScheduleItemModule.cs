/*
 * Server table module for schedule items that hooks into validation, error clarification and
 * pre-update changes. ValidateData reads original state into a shared task-ready item when one
 * exists, schedules completion events for the tracking and phone-call status columns, runs base
 * validation, then schedules date-change events for the monitored UTC target dates.
 * PerformPreUpdateModifications recomputes IsOpen on added and modified rows, then gives each
 * added client or staff item with assignments a primary one, using the Schedule_Item_Assignment
 * table of the same DataSet. ClarifyErrorMessages moves an engagement/client foreign-key error
 * from the row to the client column.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Online;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;
using TrackingDescription = TelveTro.PracticeSchema.Enumerations.TrackingDescription;

namespace TelveTro.PracticeSchema.Server.TableModules
{
    [UsedImplicitly]
    internal class ScheduleItemModule : ServerTableModuleBase, IEventRecorder
    {
        public ScheduleItemModule(DataSet data, ServerTableModuleContext context)
            : base(new TelveTro.PracticeSchema.TableModules.ScheduleItem(data, context.DataService), context)
        {
        }

        public override void ValidateData(DataSet dataSet)
        {
            // The shared item is tied to this Context and can be null; when present it reads the
            // original state before base validation runs.
            var sharedItem = TaskReadyNotifier.GetOrAddSharedItem(this.Context);

            if (sharedItem != null)
            {
                sharedItem.GetOriginalStateFromScheduleItem(dataSet);
            }
            // Two completion checks are scheduled before base validation: tracking description
            // reaching Completed, and phone-call status reaching Completed.
            MonitoredEventNotifier.ScheduleCompletedEvent(dataSet.Tables["Schedule_Item"], this.Context, ScheduleItemEntity.TrackingDescriptionKey, (int)TrackingDescription.Completed);
            MonitoredEventNotifier.ScheduleCompletedEvent(dataSet.Tables["Schedule_Item"], this.Context, ScheduleItemEntity.ScheduledPhoneCallStatusKey, (int)ScheduledPhoneCallStatus.Completed);
            base.ValidateData(dataSet);
            // Date-change events are scheduled only after base validation, against the two UTC
            // target date columns listed in MonitoredProperties.
            MonitoredEventNotifier.ScheduleItemUniversalDateChangedEvent(dataSet.Tables["Schedule_Item"], this.Context, MonitoredProperties);
        }

        public override void ClarifyErrorMessages(DataRow row)
        {
            base.ClarifyErrorMessages(row);
            // The constraint is recognised by its name inside the error text; the localized
            // message goes on the client column and the row-level error is cleared, so only the
            // column error remains.
            if (row.RowError.Contains("FK_Schedule_Item__Engagement__engagement_KEY__client_KEY"))
            {
                var column = row.Table.Columns[ScheduleItemEntity.ClientKey];
                row.SetColumnError(column, ServerStrings.ScheduleItemModule_ScheduleItemEngagementClientError(DataService.LanguageProvider.Language).Format("<ScheduleItem>", "<Client>", "<Engagement>"));
                row.RowError = string.Empty;
            }
        }

        /// <summary>
        /// Built anew on every access, so each caller gets its own dictionary mapping event
        /// property types to UTC target date columns.
        /// </summary>
        private static Dictionary<EventClassPropertyType, DataColumnDescriptor> MonitoredProperties =>
            new Dictionary<EventClassPropertyType, DataColumnDescriptor>()
            {
                { EventClassPropertyType.TargetStartDate, ScheduleItemEntity.TargetStartDateUtc },
                { EventClassPropertyType.TargetCompleteDate, ScheduleItemEntity.TargetCompleteDateUtc },
            };

        /// <summary>
        /// The four schedule item event classes this recorder declares; a new list is returned on
        /// each access.
        /// </summary>
        public IEnumerable<EventClassType> EventClasses => new List<EventClassType>()
        {
            EventClassType.ScheduleItemAssigned,
            EventClassType.ScheduleItemCompleted,
            EventClassType.ScheduleItemNotStarted,
            EventClassType.ScheduleItemNotCompleted
        };

        /// <summary>
        /// IsOpen is recomputed first, then missing primary assignments are filled in.
        /// </summary>
        public void PerformPreUpdateModifications()
        {
            this.SetIsOpen();
            this.SetIsPrimaryAssignment();
        }

        private void SetIsPrimaryAssignment()
        {
            // With no assignment table in the DataSet, no assignment is changed.
            var scheduleItemAssignments = this.Table.DataSet.Tables["Schedule_Item_Assignment"];
            if (scheduleItemAssignments == null)
            {
                return;
            }

            // Only newly added schedule items are considered; modified items keep their
            // assignments as they are.
            var rows = this.Table.Select(
                string.Empty,
                string.Empty,
                DataViewRowState.Added);

            foreach (var row in rows)
            {
                var type = row.Field<ScheduleItemType>(ScheduleItemEntity.ScheduleItemTypeKey);
                if (type != ScheduleItemType.Client && type != ScheduleItemType.Staff)
                {
                    continue;
                }

                var scheduleItemKey = row.Field<int>(ScheduleItemEntity.ScheduleItemKey);

                DataRow firstAssignmentForScheduleItem = null;
                bool hasPrimaryAssignment = false;

                // The formatter renders the column descriptor into a DataTable filter expression
                // comparing it with this row's key.
                var filterExpression = string.Format(
                    new DataSetExpressionFormatter(),
                    "{0:@} = {1}",
                    ScheduleItemAssignmentEntity.ScheduleItemKey,
                    scheduleItemKey);
                // Keeps the first matching assignment and stops at the first primary one. Example:
                // A and B both not primary, so A is marked primary; A not primary and B primary,
                // so nothing changes; no assignments, so nothing changes.
                foreach (var assignment in scheduleItemAssignments.Select(filterExpression))
                {
                    firstAssignmentForScheduleItem = firstAssignmentForScheduleItem ?? assignment;
                    if (assignment.Field<bool>(ScheduleItemAssignmentEntity.IsPrimaryAssignment))
                    {
                        hasPrimaryAssignment = true;
                        break;
                    }
                }

                if (firstAssignmentForScheduleItem != null && hasPrimaryAssignment == false)
                {
                    firstAssignmentForScheduleItem.SetField(ScheduleItemAssignmentEntity.IsPrimaryAssignment, true);
                }
            }
        }

		private void SetIsOpen()
        {
            // Added rows and modified rows (found through their original version) are recomputed;
            // unchanged and deleted rows are left alone.
            var rows = Table.Select(
                string.Empty,
                string.Empty,
                DataViewRowState.Added | DataViewRowState.ModifiedOriginal);
            
            foreach (var row in rows)
            {
                var trackingDescription = (TrackingDescription?)row.Field<int?>(
                    ScheduleItemEntity.TrackingDescriptionKey);
                var scheduleBenefitStatus = (ScheduledBenefitStatus?)row.Field<int?>(
                    ScheduleItemEntity.ScheduledBenefitStatusKey);
                var scheduledPhoneCallStatus = (ScheduledPhoneCallStatus?)row.Field<int?>(
                    ScheduleItemEntity.ScheduledPhoneCallStatusKey);
                // Closed (0) when tracking is NotApplicable or Completed, or benefit or phone-call
                // status is Completed; otherwise open (1). Example: tracking null and benefit
                // Completed gives 0; all three null gives 1, since a null never equals an enum
                // value.
                row[ScheduleItemEntity.IsOpen] = (
                                                         trackingDescription == TrackingDescription.NotApplicable
                                                         || trackingDescription == TrackingDescription.Completed
                                                         || scheduleBenefitStatus == ScheduledBenefitStatus.Completed
                                                         || scheduledPhoneCallStatus == ScheduledPhoneCallStatus.Completed)
                    ? 0
                    : 1;
            }
        }
    }
}
