/*
 * Builds the work queue of open schedule items for one staff member and lets that staff member
 * claim items from it. Get composes a query expression over schedule items. It restricts them,
 * joins lookup entities, trims and renames columns to the names in WorkQueueDataConstants, then
 * runs the query through the data service, adds local-time columns and translates the item type
 * text. Assign loads one schedule item with its assignment rows, switches the item to manual
 * assignment, adds an assignment row for the staff member and saves the set. The overload for
 * several keys calls it once per key. Get keeps only items assigned by skillset, so an item
 * assigned this way drops out of later queues.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.DataService;
using TelveTro.Common.DataSharing;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;
using Fields = TelveTro.PracticeSchema.Fields;

namespace TelveTro.Practice.Infolets {
    /// <summary>
    /// Column names of the table Get returns. The const entries are fixed strings. The static
    /// readonly ones take the schema field's own name, so those columns keep the field's name and
    /// Get does not need to rename them. RemainingHours contains a space, so it differs from the
    /// field it is renamed from.
    /// </summary>
    public static class WorkQueueDataConstants {
        public const string TableName = "WorkQueueData";
        public const string ClientKey = "ClientKey";
        public const string ScheduleItemKey = "ScheduleItemKey";
        public const string ScheduleItemTypeKey = "ScheduleItemTypeKey";
        public const string ItemType = "ScheduleItemType";
        public const string Description = "Description";
        public const string Priority = "Priority";
        public const string PrioritySort = "PrioritySort";
        public const string Hours = "Hours";
        public const string RemainingHours = "Remaining Hours";
        public const string StartDateUtc = "StartDateUtc";
        public const string StartDateLocal = "StartDateLocal";
        public const string CompleteDateUtc = "CompleteDateUtc";
        public const string CompleteDateLocal = "CompleteDateLocal";
        public const string IsAllDayEvent = "IsAllDayEvent";
        public const string EngagementDescription = "EngagementDescription";
        public const string EngagementId = "EngagementId";
        public const string ActivityDescription = "ActivityDescription";
        public const string ActivityId = "ActivityId";
        public const string TrackingDescription = "TrackingDescription";
        public static readonly string GalsaVelscription = Fields.GalsaVelscription.Name;
        public static readonly string ClientId = Fields.ClientId.Name;
        public static readonly string StaffQualificationsFilterKey = Fields.StaffQualificationsFilterKey.Name;
        public static readonly string StaffQualificationsFilterDescription = Fields.StaffQualificationsFilterDescription.Name;
        public static readonly string ScheduleItemNote = Fields.ScheduleItemNote.Name;
    }

    /// <summary>
    /// Static helpers with no shared state; each call builds its own expressions and datasets.
    /// </summary>
    public static class WorkQueueData {
        /// <summary>
        /// Returns the work queue table for staffKey, ordered by start date, then by the all-day
        /// flag, then by priority sort value descending. applyFilterArgs feeds the search filter
        /// restriction, and readyTasksOnly adds a restriction on task readiness. Throws
        /// ArgumentNullException when dataService is null.
        /// </summary>
        [NotNull] [ItemNotNull]
        public static DataTable Get(
            [NotNull] ICommonDataService dataService,
            int staffKey,
            [CanBeNull] ApplyFilterEventArgs applyFilterArgs,
            bool readyTasksOnly) {
            if (dataService is null) {
                throw new ArgumentNullException(nameof(dataService));
            }

            // These references name intermediate columns, so the Description columns of several
            // joined entities can coexist without clashing. Most of them are renamed again to the
            // public column names at the end of the expression.
            FieldReference galsaVelscriptionReference = new FieldReference(WorkQueueDataConstants.GalsaVelscription);
            FieldReference scheduleItemTypeDescriptionReference = new FieldReference("ScheduleItemTypeDescription");
            FieldReference scheduleItemDescriptionReference = new FieldReference("ScheduleItemDescription");
            FieldReference priorityDescriptionReference = new FieldReference("priorityDescription");
            FieldReference prioritySortDescriptionReference = new FieldReference("prioritySortDescription");
            FieldReference activityDescription = new FieldReference(WorkQueueDataConstants.ActivityDescription);
            FieldReference activityId = new FieldReference(WorkQueueDataConstants.ActivityId);
            FieldReference engagementDescription = new FieldReference(WorkQueueDataConstants.EngagementDescription);
            FieldReference engagementId = new FieldReference(WorkQueueDataConstants.EngagementId);
            FieldReference trackingDescription = new FieldReference(WorkQueueDataConstants.TrackingDescription);
            FieldReference projectOrTaskDescriptionReference = new FieldReference("ProjectOrTaskDescription");
            FieldReference projectNumberReference = new FieldReference("ProjectOrTaskProjectNumber");
            // Base row set: meetings, tasks, deadlines and events that are open at the current
            // time and assigned by skillset. The current time is read from
            // TrainingDateOverride.Instance.Now, and this restriction is handed to
            // ScheduleItemQualifiedFor together with staffKey.
            Expression scheduleItemsRestriction =
                Entities.ScheduleItemWithIsOpenNow(TrainingDateOverride.Instance.Now).Restrict(
                  Expression.Constant(
                    Fields.ScheduleItemTypeKey.In(
                          ScheduleItemType.Meeting,
                          ScheduleItemType.Task,
                          ScheduleItemType.DeadLine,
                          ScheduleItemType.Event)
                        & Fields.IsOpenNow == true
                        & Fields.StaffAssignmentMethodKey == StaffAssignmentMethod.BySkillset));
            // Stays null unless readyTasksOnly is set. When set, non-task items pass unchanged and
            // tasks pass only when their Ready flag is true. For example, a Meeting passes, a Task
            // with Ready true passes, and a Task with Ready false is dropped.
            Expression statusRestriction = null;
            if (readyTasksOnly) {
                statusRestriction = Expression.Constant(
                          (Fields.ScheduleItemTypeKey != ScheduleItemType.Task)
                        | ((Fields.ScheduleItemTypeKey == ScheduleItemType.Task) & (Fields.Ready == true)));
            }
            // The item rows are trimmed first, then joined in order. Item type and priority use
            // inner joins, so an item with no matching type or priority row is left out. Client,
            // activity, engagement, tracking description and task use left joins, so their columns
            // can be empty. Each joined entity has its Description renamed before trimming so it
            // does not collide with the item's own. The task join supplies Ready, which
            // statusRestriction reads, so the status and search restrictions are applied only
            // after all joins.
            Expression scheduleItemsView =
                ScheduleItemsData.LeftJoinProjectDescriptionAndNumber(
                  Entities.ScheduleItemQualifiedFor(dataService, scheduleItemsRestriction, staffKey)
                      .Rename(Fields.Description, scheduleItemDescriptionReference)
                      .DropAllBut(scheduleItemDescriptionReference,
                                  Fields.TargetStartDateUtc,
                                  Fields.TargetCompleteDateUtc,
                                  Fields.ScheduleItemTypeKey,
                                  Fields.StaffAssignmentMethodKey,
                                  Fields.StaffQualificationsFilterKey,
                                  Fields.ScheduleItemKey,
                                  Fields.BudgetedHours,
                                  Fields.PriorityKey,
                                  Fields.IsOpenNow,
                                  Fields.IsAllDayEvent,
                                  Fields.StaffQualificationsFilterDescription,
                                  Fields.ScheduleItemNote,
                                  Fields.ActivityKey,
                                  Fields.ClientKey,
                                  Fields.EngagementKey,
                                  Fields.TrackingDescriptionKey,
                                  Fields.RemainingHours)
                  .Join(
                      Entities.ScheduleItemType.DropAllBut(Fields.ScheduleItemTypeKey, Fields.Description)
                          .Rename(Fields.Description, scheduleItemTypeDescriptionReference),
                      Fields.ScheduleItemTypeKey)
                  .LeftJoin(
                      Entities.Client
                          .DropAllBut(Fields.ClientKey, Fields.Description, Fields.ClientId, Fields.Complexity)
                          .Rename(Fields.Description, galsaVelscriptionReference),
                      Fields.ClientKey)
                  .LeftJoin(
                      Entities.Activity
                          .Rename(Fields.Description, activityDescription)
                          .Rename(Fields.ActivityId, activityId)
                          .DropAllBut(activityDescription, activityId,
                                      Fields.ActivityKey),
                      Fields.ActivityKey)
                  .LeftJoin(
                      Entities.Engagement
                          .Rename(Fields.EngagementTemplateEngagementTemplateId, engagementId)
                          .Rename(Fields.Description, engagementDescription)
                          .DropAllBut(engagementDescription, engagementId,
                                      Fields.EngagementKey),
                      Fields.EngagementKey)
                  .LeftJoin(
                      Entities.TrackingDescription
                          .Rename(Fields.Description, trackingDescription)
                          .DropAllBut(trackingDescription, Fields.TrackingDescriptionKey),
                      Fields.TrackingDescriptionKey)
                  .Join(
                      Entities.Priority
                          .Rename(Fields.Description, priorityDescriptionReference)
                          .Rename(Fields.Sort, prioritySortDescriptionReference)
                          .DropAllBut(Fields.PriorityKey, priorityDescriptionReference,
                                      prioritySortDescriptionReference),
                      Fields.PriorityKey)
                  .LeftJoin(
                      Entities.Task.DropAllBut(
                          Fields.ScheduleItemKey,
                          Fields.Ready),
                      Fields.ScheduleItemKey),
                  projectOrTaskDescriptionReference,
                  projectNumberReference)
              .Restrict(statusRestriction)
              .Restrict(
                  FilterTools.BuildSearchFilterRestriction(
                      dataService, Fields.ScheduleItemKey, applyFilterArgs))
              .DropAllBut(scheduleItemTypeDescriptionReference,
                          Fields.ScheduleItemKey,
                          Fields.ScheduleItemTypeKey,
                          scheduleItemDescriptionReference,
                          Fields.TargetStartDateUtc,
                          Fields.TargetCompleteDateUtc,
                          galsaVelscriptionReference,
                          Fields.ClientKey,
                          Fields.StaffQualificationsFilterKey,
                          Fields.BudgetedHours,
                          priorityDescriptionReference,
                          prioritySortDescriptionReference,
                          Fields.IsAllDayEvent,
                          Fields.ScheduleItemNote,
                          Fields.StaffQualificationsFilterDescription,
                          activityDescription,
                          activityId,
                          engagementDescription,
                          engagementId,
                          Fields.ClientId,
                          trackingDescription,
                          Fields.Complexity,
                          Fields.RemainingHours,
                          projectOrTaskDescriptionReference,
                          projectNumberReference)
              .Rename(scheduleItemTypeDescriptionReference, WorkQueueDataConstants.ItemType)
              .Rename(Fields.ScheduleItemTypeKey, WorkQueueDataConstants.ScheduleItemTypeKey)
              .Rename(scheduleItemDescriptionReference, WorkQueueDataConstants.Description)
              .Rename(Fields.TargetStartDateUtc, WorkQueueDataConstants.StartDateUtc)
              .Rename(Fields.TargetCompleteDateUtc, WorkQueueDataConstants.CompleteDateUtc)
              .Rename(Fields.BudgetedHours, WorkQueueDataConstants.Hours)
              .Rename(priorityDescriptionReference, WorkQueueDataConstants.Priority)
              .Rename(prioritySortDescriptionReference, WorkQueueDataConstants.PrioritySort)
              .Rename(Fields.StaffQualificationsFilterDescription, WorkQueueDataConstants.StaffQualificationsFilterDescription)
              .Rename(Fields.ClientKey, WorkQueueDataConstants.ClientKey)
              .Rename(Fields.ScheduleItemKey, WorkQueueDataConstants.ScheduleItemKey)
              .Rename(Fields.IsAllDayEvent, WorkQueueDataConstants.IsAllDayEvent)
              .Rename(Fields.RemainingHours, WorkQueueDataConstants.RemainingHours);
            // PrioritySort holds the priority sort value at this point, so the third sort key
            // orders by that value, not by the Priority description text.
            var ordering = new OrderingListElement[] {
                                                          Expression.Ascending(new FieldReference(WorkQueueDataConstants.StartDateUtc)),
                                                          Expression.Ascending(new FieldReference(WorkQueueDataConstants.IsAllDayEvent)),
                                                          Expression.Descending(new FieldReference(WorkQueueDataConstants.PrioritySort))
                                                      };
            // The result holds only the columns kept by the final DropAllBut. Columns that were
            // not renamed keep their field or reference names, such as ProjectOrTaskDescription,
            // ProjectOrTaskProjectNumber and Complexity. QueryTable returns the rows already
            // sorted by the ordering above.
            DataTable result =
                dataService.QueryTable(
                    WorkQueueDataConstants.TableName,
                    scheduleItemsView,
                    ordering);
            // The local columns are derived after the query from each UTC column together with
            // IsAllDayEvent. These lookups use the renamed column names, so they must stay in step
            // with the Rename calls in the expression above.
            ScheduleItemDateInfo.AddLocalTimeColumn(result.Columns[WorkQueueDataConstants.StartDateUtc],
                                                    result.Columns[WorkQueueDataConstants.IsAllDayEvent],
                                                    WorkQueueDataConstants.StartDateLocal);
            ScheduleItemDateInfo.AddLocalTimeColumn(result.Columns[WorkQueueDataConstants.CompleteDateUtc],
                                                    result.Columns[WorkQueueDataConstants.IsAllDayEvent],
                                                    WorkQueueDataConstants.CompleteDateLocal);

            // Each row's ItemType text, which comes from the schedule item type description, is
            // replaced with its glossary translation. This happens after the query, so the sort
            // order is not affected by the translated text.
            GlossaryTerms terms = GlossaryTerms.Instance;
            foreach (DataRow row in result.AsEnumerable()) {
                row.SetField(WorkQueueDataConstants.ItemType, terms.Translate(row.Field<string>(WorkQueueDataConstants.ItemType)));
            }

            return result;
        }

        /// <summary>
        /// Assigns one schedule item to staffKey. Returns true with an empty string on success.
        /// Returns false with a message when the item is not found, or with the first error text
        /// when the update reports errors.
        /// </summary>
        [NotNull]
        public static Tuple<bool, string> Assign(
            [NotNull] ICommonDataService dataService, int staffKey, int scheduleItemKey) {
            // Both queries filter on the same scheduleItemKey and keep the columns listed by each
            // entity's ColumnsAsFieldReferences(true), so the loaded rows match the entity schemas
            // used for the interim set.
            Expression assignmentRestriction =
                Entities.ScheduleItemAssignment.Restrict(Fields.ScheduleItemKey == scheduleItemKey)
                    .DropAllBut(ScheduleItemAssignmentEntity.Instance
                        .ColumnsAsFieldReferences(true));
            Expression scheduleItemRestriction =
                Entities.ScheduleItem.Restrict(Fields.ScheduleItemKey == scheduleItemKey)
                    .DropAllBut(ScheduleItemEntity.Instance.ColumnsAsFieldReferences(true));
            // Both tables are fetched in one QueryTables call. The table names given here must
            // match the names read from interimDataSet below, because Merge places rows into
            // tables by name.
            DataSet queryDataSet =
                dataService.QueryTables(
                    new[] {
                        new TableQuery(
                            "Schedule_Item_Assignment",
                            assignmentRestriction),
                        new TableQuery(
                            "Schedule_Item",
                            scheduleItemRestriction)
                    });

            // The empty assignment set, with the schedule item schema added by FillSchema, gives
            // both tables their entity schema before the queried rows are merged in and edited.
            DataSet interimDataSet = ScheduleItemAssignmentEntity.Instance.GetEmpty();
            ScheduleItemEntity.Instance.FillSchema(interimDataSet, false);
            interimDataSet.Merge(queryDataSet);
            DataTable scheduleItems = interimDataSet.Tables["Schedule_Item"];
            // No row means the key matches no schedule item. The method returns before any row is
            // changed or Update is called.
            if (scheduleItems.Rows.Count == 0) {
                return
                    Tuple.Create(
                        false, PortletStrings.WorkQueueData_NextWorkItemMissing);
            }
            DataRow scheduleItem = scheduleItems.Rows[0];

            // Switching to Manual removes the item from future work queues, because Get keeps only
            // items whose assignment method is BySkillset.
            scheduleItem[ScheduleItemEntity.StaffAssignmentMethodKey] =
                StaffAssignmentMethod.Manual;

            DataTable assignments = interimDataSet.Tables["Schedule_Item_Assignment"];
            DataRow newAssignment =
                assignments.NewRow();
            // The new assignment's key is allocated through the data service before the row is
            // added to the table.
            newAssignment[ScheduleItemAssignmentEntity.ScheduleItemAssignmentKey] =
                dataService.AllocateUniqueIdentifier(
                    ScheduleItemAssignmentEntity.Instance);
            newAssignment[ScheduleItemAssignmentEntity.ScheduleItemKey] =
                scheduleItemKey;
            newAssignment[ScheduleItemAssignmentEntity.StaffKey] =
                staffKey;
            newAssignment[ScheduleItemAssignmentEntity.BudgetedHours] = -1;
            assignments.Rows.Add(newAssignment);

            // The modified schedule item row and the new assignment row go to Update in one
            // dataset. Success is judged only from HasErrors on the set that Update returns.
            DataSet resultDataSet = dataService.Update(interimDataSet);

            if (!resultDataSet.HasErrors) {
                return new Tuple<bool, string>(true, string.Empty);
            }

            return new Tuple<bool, string>(
                false, resultDataSet.GetFirstError());
        }

        /// <summary>
        /// Assigns each key in turn and returns true only if every attempted assignment succeeded.
        /// Because &amp;&amp; short-circuits, no further keys are tried after the first failure.
        /// For keys 5, 7 and 9 where 7 fails, 5 stays assigned, 9 is never attempted, and the
        /// result is false. An empty sequence returns true. Failure messages from the single-key
        /// Assign are not returned.
        /// </summary>
        public static bool Assign(
            [NotNull] ICommonDataService dataService, int staffKey, [NotNull] IEnumerable<int> scheduleItemKeys) {
            if (scheduleItemKeys == null) {
                throw new ArgumentNullException(nameof(scheduleItemKeys));
            }

            bool result = true;
            foreach (int scheduleItemKey in scheduleItemKeys) {
                result = result && Assign(dataService, staffKey, scheduleItemKey).Item1;
            }

            return result;
        }
    }
}
