/*
 * Builds the schedule-item lists for one staff member or one client as query expressions, runs
 * them through the data service, and returns DataTables with custom field values and local-time
 * columns added. GetByStaff and GetByClient each assemble a chain of joins, renames, filters and
 * column drops. Both pass the chain through LeftJoinProjectDescriptionAndNumber and
 * AppendActivityEngagementColumns, then hand it to QueryWithCustomFields. That helper adds one
 * left join per custom-field table, runs the query ordered by StartDateUtc, and returns the
 * custom-field references. Those references are stored on the result table's ExtendedProperties.
 */
namespace TelveTro.Practice.Infolets {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using TelveTro.Common.Controls;
    using TelveTro.Common.Controls.Filters;
    using TelveTro.Common.DataService;
    using TelveTro.PracticeSchema;
    using TelveTro.PracticeSchema.TableModules;
    using JetBrains.Annotations;

    /// <summary>
    /// Stateless query builders; every method works only on the expression and arguments it is
    /// given, so calls can be made in any order.
    /// </summary>
    public static class ScheduleItemsData {
        /// <summary>
        /// Left joins Activity on ActivityKey and Engagement on EngagementKey, keeping only the id,
        /// key and description of each. Each Description is renamed first so the joined columns do
        /// not share a name with other Description columns in the chain. Because both joins are
        /// left joins, items with no activity or engagement keep their row and get nulls in these
        /// columns.
        /// </summary>
        private static Expression AppendActivityEngagementColumns(this Expression existingExpression) {
            return existingExpression
                .LeftJoin(
                    Entities.Activity
                        .Rename(Fields.Description, Fields.ActivityDescription)
                        .DropAllBut(Fields.ActivityDescription, Fields.ActivityId, Fields.ActivityKey),
                    Fields.ActivityKey)
                .LeftJoin(
                    Entities.Engagement
                        .Rename(Fields.EngagementTemplateEngagementTemplateId, Fields.EngagementId)
                        .Rename(Fields.Description, Fields.EngagementDescription)
                        .DropAllBut(Fields.EngagementDescription, Fields.EngagementId, Fields.EngagementKey), Fields.EngagementKey);
        }

        /// <summary>
        /// Adds two computed columns that pick project or task values by ScheduleItemTypeKey. Type
        /// 1 takes Description and ProjectNumber from the Project join, type 2 takes the task's
        /// project values, and any other type gets DBNull. For example, an item with type key 2
        /// gets ProjectOrTaskDescription from TaskProjectDescription. Both callers rename the
        /// item's own Description to ItemDescription beforehand, so Fields.Description in the first
        /// Case refers to the column brought in by the Project join. The input must carry
        /// ScheduleItemKey and ScheduleItemTypeKey.
        /// </summary>
        public static Expression LeftJoinProjectDescriptionAndNumber(
            this Expression existingExpression,
            FieldReference projectOrTaskDescription,
            FieldReference projectOrTaskProjectNumber) {
            // Local names for the task's project columns; the Case expressions below read these
            // names, so they must match the renames in the Task join.
            var taskProjectDescription = new FieldReference("TaskProjectDescription");
            var taskProjectProjectNumber = new FieldReference("TaskProjectNumber");
            // The Task entity is trimmed, its two project columns renamed, then trimmed again so
            // only the renamed pair and the join key reach the join.
            return existingExpression
                .LeftJoin(
                    Entities.Project.DropAllBut(
                        Fields.ProjectNumber, Fields.Description, Fields.ScheduleItemKey),
                    Fields.ScheduleItemKey)
                .LeftJoin(
                    Entities.Task
                        .DropAllBut(Fields.ProjectDescription, Fields.ProjectProjectNumber, Fields.ScheduleItemKey)
                        .Rename(Fields.ProjectDescription, taskProjectDescription)
                        .Rename(Fields.ProjectProjectNumber, taskProjectProjectNumber)
                        .DropAllBut(taskProjectDescription, taskProjectProjectNumber, Fields.ScheduleItemKey),
                    Fields.ScheduleItemKey)
                .Extend(
                    projectOrTaskDescription,
                    Expression.Case(
                        Fields.ScheduleItemTypeKey == 1,
                        Fields.Description,
                        Fields.ScheduleItemTypeKey == 2,
                        taskProjectDescription,
                        true,
                        DBNull.Value))
                .Extend(
                    projectOrTaskProjectNumber,
                    Expression.Case(
                        Fields.ScheduleItemTypeKey == 1,
                        Fields.ProjectNumber,
                        Fields.ScheduleItemTypeKey == 2,
                        taskProjectProjectNumber,
                        true,
                        DBNull.Value));
        }

        /// <summary>
        /// Returns the open schedule items assigned to one staff member, one row per matching
        /// assignment, with client, priority, tracking, project or task, activity and engagement
        /// columns. When getSchemaOnly is true, the same columns come back with no rows.
        /// </summary>
        public static DataTable GetByStaff(
            [NotNull] ICommonDataService dataService,
            int staffKey,
            [CanBeNull] ApplyFilterEventArgs filterArgs,
            [NotNull] IEnumerable<int> visibleCustomFieldKeys,
            bool getSchemaOnly) {
            // Column names shared between the pipeline below and the final DropAllBut list; a name
            // dropped from that list disappears from the result table.
            var itemDescription = new FieldReference("ItemDescription");
            var prioritySort = new FieldReference("PrioritySort");
            // Read once so that the open-now computation and its filter use a single point in time
            // for the whole query.
            var trainingDateNow = TrainingDateOverride.Instance.Now;
            var trackingDescription = new FieldReference("TrackingDescription");
            var projectOrTaskDescription = new FieldReference("ProjectOrTaskDescription");
            var projectOrTaskProjectNumber = new FieldReference("ProjectOrTaskProjectNumber");

            // The pipeline starts from assignments. An ActiveRank of 999999999 is redefined to
            // null. The assignments are then inner joined to schedule items on ScheduleItemKey, so
            // an assignment without a matching item is dropped. The Client, Priority,
            // TrackingDescription and project/task columns are joined with left joins, which keep
            // items lacking those links. The chain then filters to items open at trainingDateNow,
            // to this staffKey and to the search filter. It turns a missing tracking description
            // into an empty string, keeps only the listed columns, and renames the target dates to
            // StartDateUtc and CompleteDateUtc.
            var query =
                Utilities.Rename(
                    Utilities.Rename(
                        Utilities.Extend(
                                Entities.ScheduleItemAssignment
                                    .Redefine(
                                        Fields.ScheduleItemAssignmentActiveRank,
                                        Expression.IfThenElse(
                                            Fields.ScheduleItemAssignmentActiveRank == 999999999,
                                            DBNull.Value,
                                            Fields.ScheduleItemAssignmentActiveRank))
                                    .DropAllBut(
                                        Fields.StaffKey,
                                        Fields.ScheduleItemKey,
                                        Fields.ScheduleItemAssignmentKey,
                                        Fields.ScheduleItemAssignmentActiveRank)
                                    .Join(
                                        Entities
                                            .ScheduleItemWithIsOpenNow(trainingDateNow)
                                            .Rename(Fields.Description, itemDescription),
                                        Fields.ScheduleItemKey)
                                    .LeftJoin(
                                        Entities.Client
                                            .Rename(Fields.Description, Fields.GalsaVelscription)
                                            .DropAllBut(
                                                Fields.GalsaVelscription, Fields.ClientId, Fields.Complexity, Fields.ClientKey),
                                        Fields.ClientKey)
                                    .LeftJoin(
                                        Entities.Priority
                                            .Rename(Fields.Sort, prioritySort)
                                            .DropAllBut(prioritySort, Fields.PriorityKey),
                                        Fields.PriorityKey)
                                    .LeftJoin(
                                        Entities.TrackingDescription
                                            .Rename(Fields.Description, trackingDescription)
                                            .DropAllBut(trackingDescription, Fields.TrackingDescriptionKey),
                                        Fields.TrackingDescriptionKey)
                                    .LeftJoinProjectDescriptionAndNumber(
                                        projectOrTaskDescription,
                                        projectOrTaskProjectNumber),
                                "AssignedStaffList",
                                Fields.AssignedStaffList)
                            .AppendActivityEngagementColumns()
                            .Restrict(Fields.IsOpenNow == true)
                            .Restrict(Fields.StaffKey == staffKey)
                            .Restrict(FilterTools.BuildSearchFilterRestriction(dataService, Fields.ScheduleItemKey, filterArgs))
                            .Redefine(trackingDescription, Expression.Coalesce(trackingDescription, string.Empty))
                            .DropAllBut(
                                Fields.TrackingDescriptionKey,
                                Fields.ScheduledPhoneCallStatusKey,
                                Fields.ScheduledBenefitStatusKey,
                                Fields.ScheduleItemTypeKey,
                                itemDescription,
                                Fields.GalsaVelscription,
                                Fields.ClientId,
                                Fields.AssignedStaffList,
                                Fields.TargetStartDateUtc,
                                Fields.TargetCompleteDateUtc,
                                Fields.ScheduleItemKey,
                                Fields.ClientKey,
                                prioritySort,
                                Fields.IsAllDayEvent,
                                new FieldReference("AssignedStaffList"),
                                Fields.ScheduleItemNote,
                                Fields.EngagementId,
                                Fields.EngagementDescription,
                                Fields.ActivityId,
                                Fields.ActivityDescription,
                                Fields.StaffQualificationsFilterDescription,
                                Fields.ScheduleItemAssignmentActiveRank,
                                Fields.Complexity,
                                Fields.RemainingHours,
                                Fields.PriorityKey,
                                projectOrTaskDescription,
                                projectOrTaskProjectNumber,
                                trackingDescription),
                        Fields.TargetStartDateUtc,
                        "StartDateUtc"),
                    Fields.TargetCompleteDateUtc,
                    "CompleteDateUtc");
            // Restricting to false keeps the full column layout but returns no rows, which is how
            // callers get only the schema; the custom field join still runs.
            if (getSchemaOnly) {
                query = query.Restrict(false);
            }

            // Item1 is the result table and Item2 the list of custom-field references used to
            // build its custom columns.
            var queryResult = QueryWithCustomFields(dataService, query, visibleCustomFieldKeys);
            var queriedTable = queryResult.Item1;
            // Stored on the table so that code reading it can tell which columns hold custom field
            // values and under which privilege.
            queriedTable.ExtendedProperties["CustomFieldValueQueryReferences"] = queryResult.Item2;

            // Both local-time columns are derived from the renamed UTC columns and also receive
            // the IsAllDayEvent column. That column must survive the DropAllBut list above, or
            // this lookup fails.
            queriedTable.Columns["StartDateUtc"].AddLocalTimeColumn(queriedTable.Columns[ScheduleItemsDataConstants.IsAllDayEvent], "StartDateLocal");
            queriedTable.Columns["CompleteDateUtc"].AddLocalTimeColumn(queriedTable.Columns[ScheduleItemsDataConstants.IsAllDayEvent], "CompleteDateLocal");

            return queriedTable;
        }

        /// <summary>
        /// Returns the open schedule items for one client, one row per schedule item since no
        /// assignment join is made. When includeSubsidiaryClients is true, the items of every
        /// client whose PrincipalClientKey equals clientKey are included instead of only those
        /// whose ClientKey equals clientKey.
        /// </summary>
        public static DataTable GetByClient(
            [NotNull] ICommonDataService dataService,
            int clientKey,
            bool includeSubsidiaryClients,
            [CanBeNull] ApplyFilterEventArgs filterArgs,
            [NotNull] IEnumerable<int> visibleCustomFieldKeys,
            bool getSchemaOnly) {
            var itemDescription = new FieldReference("ItemDescription");
            var prioritySort = new FieldReference("PrioritySort");
            var scheduledBenefitStatus = new FieldReference("scheduledBenefitStatus");
            var phoneCallStatusDescription = new FieldReference("phoneCallStatusDescription");
            var trackingDescription = new FieldReference("TrackingDescription");
            var projectOrTaskDescription = new FieldReference("ProjectOrTaskDescription");
            var projectOrTaskProjectNumber = new FieldReference("ProjectOrTaskProjectNumber");
            // Read once so IsOpenNow and its filter share one moment, as in GetByStaff.
            var trainingDateNow = TrainingDateOverride.Instance.Now;
            // The chain starts from schedule items directly, renames their Description to
            // ItemDescription and left joins status, priority, tracking and project/task data. It
            // keeps items open now that match the client rule and the search filter, turns a null
            // tracking description into an empty string and renames the target dates. The
            // subsidiary branch is a subquery over Client that returns just ClientKey, so the In
            // test compares keys only.
            var query = Utilities.Rename(
                Utilities.Rename(
                    Utilities.Extend(
                            Entities
                                .ScheduleItemWithIsOpenNow(trainingDateNow)
                                .Rename(Fields.Description, itemDescription)
                                .LeftJoin(
                                    Entities.ScheduledBenefitStatus
                                        .Rename(Fields.Description, scheduledBenefitStatus),
                                    Fields.ScheduledBenefitStatusKey)
                                .LeftJoin(
                                    Entities.Priority
                                        .Rename(Fields.Sort, prioritySort)
                                        .DropAllBut(Fields.PriorityKey, prioritySort),
                                    Fields.PriorityKey)
                                .LeftJoin(
                                    Entities.ScheduledPhoneCallStatus
                                        .Rename(Fields.Description, phoneCallStatusDescription)
                                        .DropAllBut(phoneCallStatusDescription, Fields.ScheduledPhoneCallStatusKey),
                                    Fields.ScheduledPhoneCallStatusKey)
                                .LeftJoin(
                                    Entities.TrackingDescription
                                        .Rename(Fields.Description, trackingDescription)
                                        .DropAllBut(trackingDescription, Fields.TrackingDescriptionKey),
                                    Fields.TrackingDescriptionKey)
                                .LeftJoinProjectDescriptionAndNumber(
                                    projectOrTaskDescription,
                                    projectOrTaskProjectNumber),
                            "AssignedStaffList",
                            Fields.AssignedStaffList)
                        .AppendActivityEngagementColumns()
                        .Restrict(Fields.IsOpenNow == true)
                        .Restrict(
                            includeSubsidiaryClients
                                ? Fields.ClientKey.In(
                                    Entities.Client
                                        .Restrict(Fields.PrincipalClientKey == clientKey)
                                        .DropAllBut(Fields.ClientKey))
                                : Fields.ClientKey == clientKey)
                        .Restrict(FilterTools.BuildSearchFilterRestriction(dataService, Fields.ScheduleItemKey, filterArgs))
                        .Redefine(trackingDescription, Expression.Coalesce(trackingDescription, string.Empty))
                        .DropAllBut(
                            Fields.TrackingDescriptionKey,
                            Fields.ScheduledPhoneCallStatusKey,
                            Fields.ScheduledBenefitStatusKey,
                            Fields.ScheduleItemTypeKey,
                            itemDescription,
                            Fields.AssignedStaffList,
                            Fields.TargetStartDateUtc,
                            Fields.TargetCompleteDateUtc,
                            prioritySort,
                            Fields.ScheduleItemKey,
                            Fields.ClientKey,
                            Fields.IsAllDayEvent,
                            Fields.ScheduleItemNote,
                            Fields.EngagementId,
                            Fields.EngagementDescription,
                            Fields.ActivityId,
                            Fields.ActivityDescription,
                            Fields.StaffQualificationsFilterDescription,
                            Fields.RemainingHours,
                            Fields.PriorityKey,
                            projectOrTaskDescription,
                            projectOrTaskProjectNumber,
                            trackingDescription),
                    Fields.TargetStartDateUtc,
                    "StartDateUtc"),
                Fields.TargetCompleteDateUtc,
                "CompleteDateUtc");
            // Same schema-only trick as GetByStaff: no rows, unchanged columns.
            if (getSchemaOnly) {
                query = query.Restrict(false);
            }
            // Runs the query and joins the same three custom-field tables as GetByStaff.
            var queryResult = QueryWithCustomFields(dataService, query, visibleCustomFieldKeys);
            var queriedTable = queryResult.Item1;

            queriedTable.Columns["StartDateUtc"].AddLocalTimeColumn(queriedTable.Columns[ScheduleItemsDataConstants.IsAllDayEvent], "StartDateLocal");
            queriedTable.Columns["CompleteDateUtc"].AddLocalTimeColumn(queriedTable.Columns[ScheduleItemsDataConstants.IsAllDayEvent], "CompleteDateLocal");

            // Set after the local-time columns are added; the order makes no difference to the
            // result.
            queriedTable.ExtendedProperties["CustomFieldValueQueryReferences"] = queryResult.Item2;
            return queriedTable;
        }

        /// <summary>
        /// Loads the custom field definitions for schedule items, projects and tasks, left joins
        /// each set of values onto the given expression by ScheduleItemKey, and runs the query
        /// ordered by StartDateUtc. The expression passed in must therefore expose a StartDateUtc
        /// column. The returned references are the same objects used to build the joins.
        /// </summary>
        [NotNull]
        private static Tuple<DataTable, List<CustomFieldValueQueryReference>> QueryWithCustomFields(
            [NotNull] ICommonDataService dataService,
            [NotNull] Expression expression,
            [NotNull] IEnumerable<int> visibleCustomFieldKeys) {
            // One query fetches the definitions for all three tables; the OR of the three table
            // keys keeps any other table's fields out.
            var tableResult = dataService.QueryTable(
                "Custom_Field",
                Entities.CustomField.Restrict(
                    Fields.TableInformationKey == TableInfo.Task.TableInformationKey
                    | Fields.TableInformationKey == TableInfo.Project.TableInformationKey
                    | Fields.TableInformationKey == TableInfo.ScheduleItem.TableInformationKey));
            // One list per table so each can become its own reference with its own view privilege.
            var scheduleItemCustomFieldRows = new List<DataRow>();
            var projectCustomFieldRows = new List<DataRow>();
            var taskCustomFieldRows = new List<DataRow>();
            // Rows are routed by TableInformationKey; given the restriction above, every row
            // matches one of the three branches.
            foreach (DataRow row in tableResult.AsEnumerable()) {
                var tableInfoKey = row.Field<int>(CustomFieldEntity.TableInformationKey);
                if (tableInfoKey == TableInfo.ScheduleItem.TableInformationKey) {
                    scheduleItemCustomFieldRows.Add(row);
                } else if (tableInfoKey == TableInfo.Project.TableInformationKey) {
                    projectCustomFieldRows.Add(row);
                } else if (tableInfoKey == TableInfo.Task.TableInformationKey) {
                    taskCustomFieldRows.Add(row);
                }
            }

            // Each reference maps every definition row to whether its CustomFieldKey is in
            // visibleCustomFieldKeys, so hidden fields stay listed but are flagged false. Rows are
            // the dictionary keys, and each DataRow object is distinct, so ToDictionary does not
            // meet duplicate keys. The three references differ only in table, row list and
            // privilege; all three link back through ScheduleItemKey and use the service's
            // authorization and current language.
            var queryReferences = new List<CustomFieldValueQueryReference> {
                new CustomFieldValueQueryReference(
                    TableInfo.ScheduleItem,
                    Fields.ScheduleItemKey,
                    scheduleItemCustomFieldRows.ToDictionary(
                        r => r,
                        r => visibleCustomFieldKeys.Contains(r.Field<int>(CustomFieldEntity.CustomFieldKey))),
                    Privileges.CSP_Data_SchItem_StaffMan_CustFields_View,
                    dataService.Authorization,
                    dataService.LanguageProvider.Language,
                    "Custom_Value"),
                new CustomFieldValueQueryReference(
                    TableInfo.Project,
                    Fields.ScheduleItemKey,
                    projectCustomFieldRows.ToDictionary(
                        r => r,
                        r => visibleCustomFieldKeys.Contains(r.Field<int>(CustomFieldEntity.CustomFieldKey))),
                    Privileges.CSP_Data_SchItem_Project_CustFields_View,
                    dataService.Authorization,
                    dataService.LanguageProvider.Language,
                    "Custom_Value"),
                new CustomFieldValueQueryReference(
                    TableInfo.Task,
                    Fields.ScheduleItemKey,
                    taskCustomFieldRows.ToDictionary(
                        r => r,
                        r => visibleCustomFieldKeys.Contains(r.Field<int>(CustomFieldEntity.CustomFieldKey))),
                    Privileges.CSP_Data_SchItem_Project_Tasks_CustFields_View,
                    dataService.Authorization,
                    dataService.LanguageProvider.Language,
                    "Custom_Value")};
            // Each pass wraps the previous expression, so the joins are applied in list order:
            // schedule item, then project, then task values.
            foreach (var queryReference in queryReferences) {
                expression = expression.LeftJoinCustomFieldValues(queryReference, queryReference.RowKeyField);
            }
            // The sort relies on the StartDateUtc name produced by the callers' rename of
            // TargetStartDateUtc.
            var queryTable = dataService.QueryTable(
                "ScheduleItemData",
                expression,
                new[] { (OrderingListElement)new FieldReference("StartDateUtc") });
            // The references are returned with the table so callers can store them alongside the
            // custom columns they describe.
            return Tuple.Create(queryTable, queryReferences);
        }
    }
}
