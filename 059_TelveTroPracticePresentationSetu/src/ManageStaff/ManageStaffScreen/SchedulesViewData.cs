/*
 * Builds the query that returns schedule items for a date range, plus helpers around it.
 * GetScheduleItemTable starts from schedule items and joins per-item totals of schedule entries
 * inside the range and the assigned item keys. It then derives remaining, scheduled and
 * unscheduled hours, narrows rows and columns by a SchedulesViewRestriction, runs the query and
 * applies the schedule item schema. ScheduleItemsWithinRangeRestriction gives a key filter for
 * items touched by a range, PropertyNameToDatabaseField maps model property names to column names,
 * and GetScheduleItemModels turns result rows into models.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using TelveTro.Common.DataService;
using TelveTro.Practice.Core.Facade;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
    static class SchedulesViewData
    {
        /// <summary>
        /// Matches any schedule item that either has a schedule entry inside the range or lies in
        /// the range itself. Entries are checked against the UTC-converted range and UTC now, and
        /// items against the local range and local now. Both sides are cut down to item keys and
        /// unioned.
        /// </summary>
        public static Expression ScheduleItemsWithinRangeRestriction(DateTime nowLocal, DateTime lowerInclusiveLocal, DateTime upperExclusiveLocal)
        {
            var rangeUtc = new Common.Dates.DateTimeRange(lowerInclusiveLocal.ToUniversalTime(), upperExclusiveLocal.ToUniversalTime());
            var rangeLocal = new Common.Dates.DateTimeRange(lowerInclusiveLocal, upperExclusiveLocal);
            var scheduleEntryItemKeyList = Entities.ScheduleEntryWithinRange(nowLocal.ToUniversalTime(), rangeUtc)
                .DropAllBut(Fields.ScheduleItemKey);

            var scheduleItemKeyList = Entities.ScheduleItemWithinRange(nowLocal, rangeLocal)
                .DropAllBut(Fields.ScheduleItemKey);

            return Fields.ScheduleItemKey.In(scheduleEntryItemKeyList.Union(scheduleItemKeyList));
        }

        /// <summary>
        /// Maps each row to a ScheduleItemModelWithHours in row order, and an empty table yields an
        /// empty list.
        /// </summary>
        public static IList<ScheduleItemModelWithHours> GetScheduleItemModels(DataTable scheduleItemsTable)
        {
            // The column-name set is built once and handed to every Fill call, instead of being
            // rebuilt for each row.
            var scheduleItemColumns = new HashSet<string>(scheduleItemsTable.Columns.Cast<DataColumn>().Select(column => column.ColumnName));

            var scheduleItemModels = new List<ScheduleItemModelWithHours>();
            foreach (DataRow row in scheduleItemsTable.Rows)
            {
                var scheduleItemModel = new ScheduleItemModelWithHours();
                scheduleItemModel.Fill(row, scheduleItemColumns);
                scheduleItemModels.Add(scheduleItemModel);
            }

            return scheduleItemModels;
        }

        /// <summary>
        /// The same reference defines the unscheduled hours column, drives the Unscheduled filter
        /// and is kept by the required-column projection, so all three use one name.
        /// </summary>
        static readonly FieldReference unscheduledHoursRef = new FieldReference("unscheduled_hours");

        public static DataTable GetScheduleItemTable(IDataService dataService, SchedulesViewRestriction schedulesViewRestriction,
                                                     int? rowLimitCount, IEnumerable<SortElement> sortElements)
        {
            // Per-item count of entries in the range, which is the divisor that turns the summed
            // scheduled value into a per-entry value.
            var scheduleEntryCount = new FieldReference("scheduleEntryCount");

            // One instant is used both for IsOpenNow and, converted to UTC, for picking schedule
            // entries.
            var now = TrainingDateOverride.Instance.Now;

            // Each optional condition stays null unless its flag is set, and all of them are
            // combined with & in the Restrict call below.
            Expression isOpenExpression = null;
            Expression isScheduledExpression = null;
            if (schedulesViewRestriction.Open)
            {
                isOpenExpression = Expression.Constant(Fields.IsOpenNow == true);
            }
            if (schedulesViewRestriction.Unscheduled)
            {
                isScheduledExpression = Expression.Constant(unscheduledHoursRef > 0);
            }

            // Keeps only items with no row in the assignment entity, &-combined onto whatever the
            // Unscheduled step left, including null.
            if (schedulesViewRestriction.Unassigned)
            {
                isScheduledExpression &= Fields.ScheduleItemKey.NotIn(
                    Entities.ScheduleItemAssignment.DropAllBut(Fields.ScheduleItemKey));
            }

            // For the listed types, RemainingHours becomes sum / count / 60 (null read as 0) and
            // the scheduled column becomes sum / count. For example, a sum of 240 over 2 entries
            // gives 2 remaining hours and 120 scheduled, so unscheduled is 2*60-120 = 0. Other
            // types keep a positive RemainingHours, otherwise 0, and keep their summed scheduled
            // value.
            Expression hoursColumnLogic = Fields.ScheduleItemTypeKey.In(ScheduleItemTypes.ThatHasMatchingScheduleEntry.Select(
                type => new Expression(type)));

            // Without project management in the license, project task and project task activity
            // items are excluded; with it, the term is left null.
            Expression excludeProjectTasksAndActivities = dataService.License.IsProjectManagementEnabled
                ? null
                : Fields.ScheduleItemTypeKey.NotIn(ScheduleItemType.ProjectTask, ScheduleItemType.ProjectTaskActivity);
            
            // Left joins keep items that lack entries or assignments, with null joined values.
            // Each join adds a prefixed copy of the key. RemainingHours is redefined before the
            // scheduled column is replaced by its per-entry value, so it reads the sum.
            // Unscheduled is then RemainingHours*60 minus the scheduled value, with null read as
            // 0: for example, 3 remaining hours and 90 scheduled give 90.
            var tableExpression = ScheduleItemData
                .ScheduleItemTableWithIsOpenNow(now)
                .LeftJoin(Entities.ScheduleEntryWithinRange(now.ToUniversalTime(), schedulesViewRestriction.DateRange)
                    .SummarizeBy(new[] { Fields.ScheduleItemKey },
                        Fields.ScheduleEntryScheduledWithinRange.DefinedAs(Expression.Sum(Fields.ScheduleEntryScheduledWithinRange)),
                        scheduleEntryCount.DefinedAs(Expression.Count()))
                    .Extend(Fields.ScheduleItemKey.Prefix("scheduled__"), Fields.ScheduleItemKey), new[] { Fields.ScheduleItemKey })
                .LeftJoin(Entities.ScheduleItemAssignment.Distinct(Fields.ScheduleItemKey)
                    .Extend(Fields.ScheduleItemKey.Prefix("assigned__"),
                            Fields.ScheduleItemKey),
                          new[] { Fields.ScheduleItemKey })
                .Redefine(Fields.RemainingHours, Expression.Case(hoursColumnLogic,
                                                                 Expression.Coalesce(((Fields.ScheduleEntryScheduledWithinRange / scheduleEntryCount / 60)),
                                                                 0.0m),
                                                              (Fields.RemainingHours > 0), Fields.RemainingHours, true, 0.0m))
                .Redefine(Fields.ScheduleEntryScheduledWithinRange,
                                  Expression.IfThenElse(hoursColumnLogic, Fields.ScheduleEntryScheduledWithinRange / scheduleEntryCount, Fields.ScheduleEntryScheduledWithinRange))
                .Extend(unscheduledHoursRef,
                    Expression.Constant(Fields.RemainingHours * 60 -
                                        Expression.Coalesce(Fields.ScheduleEntryScheduledWithinRange, 0.00m)))
                .Restrict(schedulesViewRestriction.RestrictionExpression & isOpenExpression & isScheduledExpression & excludeProjectTasksAndActivities);


            // The qualification filter wraps the already restricted expression, before extra
            // columns and the projection are added.
            if (schedulesViewRestriction.RestrictScheduleItemsQualifiedForStaffKey != null)
            {
                tableExpression = Entities.ScheduleItemQualifiedFor(dataService, tableExpression,
                    schedulesViewRestriction.RestrictScheduleItemsQualifiedForStaffKey.Value);
            }

            // Extra columns are added before the projection, so they survive it only if
            // RequiredColumnNames lists them.
            if (schedulesViewRestriction.ExtendedColumns != null)
            {
                foreach (var colExpressionPair in schedulesViewRestriction.ExtendedColumns)
                {
                    tableExpression = tableExpression.Extend(new FieldReference(colExpressionPair.Key), colExpressionPair.Value);
                }
            }

            // When RequiredColumnNames is null, every column stays. Otherwise the listed names
            // plus the fixed set, which includes budgeted hours, are kept, and null or empty names
            // are skipped.
            if (schedulesViewRestriction.RequiredColumnNames != null)
            {
                // Add remaining hours, scheduled hours, schedule item key, schedule item type, isopen now

                string[] alwaysReturnColumns = {unscheduledHoursRef.Name, Fields.ScheduleEntryScheduledWithinRange.Name, Fields.RemainingHours.Name, Fields.ScheduleItemKey.Name, Fields.ScheduleItemTypeKey.Name, Fields.IsOpenNow.Name, Fields.BudgetedHours.Name };
                tableExpression = tableExpression.DropAllBut(alwaysReturnColumns.Concat(schedulesViewRestriction.RequiredColumnNames).Where(columnName => !string.IsNullOrEmpty(columnName)).Select(columnName => new FieldReference(columnName)));
            }

            // sortElements is read only here, so ordering is applied only together with a row
            // limit.
            if (rowLimitCount != null)
            {
                tableExpression = tableExpression.Limit(rowLimitCount.Value, sortElements.ToOrderingListElements());
            }
            DataTable table = dataService.QueryTable("Schedule_Item", tableExpression, null);

            // The returned table stays attached to this DataSet, so adding it to another DataSet
            // throws unless it is removed from this one first.
            var ds = new DataSet { Locale = CultureInfo.InvariantCulture };
            ds.Tables.Add(table);
            ScheduleItemEntity.Instance.FillSchema(ds, false);
            return table;
        }

        /// <summary>
        /// Property names are compared case-insensitively. One name can need several columns, such
        /// as a value and its _sortable companion. The set drops duplicates across names, and a
        /// null name throws on Equals.
        /// </summary>
        public static IEnumerable<string> PropertyNameToDatabaseField(IEnumerable<string> propertyNames)
        {
            var databaseFields = new HashSet<string>();
            foreach (var name in propertyNames)
            {
                // Each check is a separate if, and a name that matches none of them adds no
                // column.
                if (name.Equals("ScheduleItemType", StringComparison.OrdinalIgnoreCase))
                {
                    databaseFields.Add(Fields.ScheduleItemTypeKey.Name);
                }
                if (name.Equals("ProjectDescription", StringComparison.OrdinalIgnoreCase))
                {
                    databaseFields.Add("project__description");
                    databaseFields.Add(Fields.ScheduleItemTypeKey.Name);
                }
                if (name.Equals("ProjectNumber", StringComparison.OrdinalIgnoreCase))
                {
                    databaseFields.Add("task__project_number");
                    databaseFields.Add(Fields.ProjectNumber.Name);
                    databaseFields.Add(Fields.ScheduleItemTypeKey.Name);
                }
                // Requests both inputs of the unscheduled hours formula in GetScheduleItemTable.
                if (name.Equals("UnscheduledHours", StringComparison.OrdinalIgnoreCase))
                {
                    databaseFields.Add(Fields.RemainingHours.Name);
                    databaseFields.Add(Fields.ScheduleEntryScheduledWithinRange.Name);
                }
                if (name.Equals("RemainingHours", StringComparison.OrdinalIgnoreCase))
                {
                    databaseFields.Add(Fields.RemainingHours.Name);
                }
                if (name.Equals("ScheduledHours", StringComparison.OrdinalIgnoreCase))
                {
                    databaseFields.Add(Fields.ScheduleEntryScheduledWithinRange.Name);
                }
                if (name.Equals("AssignedHours", StringComparison.OrdinalIgnoreCase))
                {
                    databaseFields.Add(Fields.ScheduleItemAssignmentAssignedHours.Name);
                }
                // The Utc and Local names both resolve to the one UTC column.
                if (name.Equals("TargetStartDateUtc", StringComparison.OrdinalIgnoreCase)
                    || name.Equals("TargetStartDateLocal", StringComparison.OrdinalIgnoreCase))
                {
                    databaseFields.Add(Fields.TargetStartDateUtc.Name);
                }
                if (name.Equals("TargetCompleteDateUtc", StringComparison.OrdinalIgnoreCase)
                    || name.Equals("TargetCompleteDateLocal", StringComparison.OrdinalIgnoreCase))
                {
                    databaseFields.Add(Fields.TargetCompleteDateUtc.Name);
                }
                if (name.Equals("ScheduleEntryStartUtc", StringComparison.OrdinalIgnoreCase)
                    || name.Equals("ScheduleEntryStartLocal", StringComparison.OrdinalIgnoreCase))
                {
                    databaseFields.Add(Fields.ScheduleEntryStartUtc.Name);
                }
                if (name.Equals("ScheduleEntryEndUtc", StringComparison.OrdinalIgnoreCase)
                    || name.Equals("ScheduleEntryEndLocal", StringComparison.OrdinalIgnoreCase))
                {
                    databaseFields.Add(Fields.ScheduleEntryEndUtc.Name);
                }
                if (name.Equals("ActivityDescription", StringComparison.OrdinalIgnoreCase))
                {
                    databaseFields.Add(Fields.ActivityDescription.Name);
                }
                if (name.Equals("ActivityId", StringComparison.OrdinalIgnoreCase))
                {
                    databaseFields.Add((string)ActivityEntity.ActivityId);
                    databaseFields.Add((string)ActivityEntity.ActivityId + "_sortable");
                }
                if (name.Equals("EngagementDescription", StringComparison.OrdinalIgnoreCase))
                {
                    databaseFields.Add(Fields.EngagementDescription.Name);
                }
                if (name.Equals("EngagementId", StringComparison.OrdinalIgnoreCase))
                {
                    databaseFields.Add(Fields.EngagementTemplateEngagementTemplateId.Name);
                    databaseFields.Add(Fields.EngagementTemplateEngagementTemplateId.Name + "_sortable");
                }
                if (name.Equals("AssignedStaffIdList", StringComparison.OrdinalIgnoreCase))
                {
                    databaseFields.Add(Fields.AssignedStaffIdList.Name);
                }
                if (name.Equals("AssignedStaffList", StringComparison.OrdinalIgnoreCase))
                {
                    databaseFields.Add(Fields.AssignedStaffList.Name);
                }
                // Both names resolve to the assignment method key.
                if (name.Equals("StaffAssignmentMethod", StringComparison.OrdinalIgnoreCase) || name.Equals("InWorkQueue", StringComparison.OrdinalIgnoreCase))
                {
                    databaseFields.Add(Fields.StaffAssignmentMethodKey.Name);
                }
                if (name.Equals("StaffQualificationsFilterDescription", StringComparison.OrdinalIgnoreCase))
                {
                    databaseFields.Add(Fields.StaffQualificationsFilterDescription.Name);
                }
                if (name.Equals("ClientId", StringComparison.OrdinalIgnoreCase))
                {
                    databaseFields.Add("client_id");
                    databaseFields.Add("client_id_sortable");
                }
                if (name.Equals("ClientSort", StringComparison.OrdinalIgnoreCase))
                {
                    databaseFields.Add(Fields.GalsaVelscription.Name);
                }
                if (name.Equals("ClientComplexity", StringComparison.OrdinalIgnoreCase))
                {
                    databaseFields.Add(Fields.Complexity.Name);
                }
                if (name.Equals("Description", StringComparison.OrdinalIgnoreCase))
                {
                    databaseFields.Add((string)ScheduleItemEntity.Description);
                }
                if (name.Equals("Note", StringComparison.OrdinalIgnoreCase))
                {
                    databaseFields.Add(Fields.ScheduleItemNote.Name);
                }
                if (name.Equals("PriorityDescription", StringComparison.OrdinalIgnoreCase))
                {
                    databaseFields.Add(Fields.PriorityDescription.Name);
                }
                if (name.Equals("ScheduleItemTypeDescription", StringComparison.OrdinalIgnoreCase))
                {
                    databaseFields.Add("schedule_item_type_description");
                }
                if (name.Equals("ScheduleItemTypeKey", StringComparison.OrdinalIgnoreCase))
                {
                    databaseFields.Add(Fields.ScheduleItemTypeKey.Name);
                }
                if (name.Equals("TrackingDescription", StringComparison.OrdinalIgnoreCase))
                {
                    databaseFields.Add(Fields.TrackingDescriptionDescription.Name);
                }
                if (name.Equals("CompletionOrder", StringComparison.OrdinalIgnoreCase))
                {
                    databaseFields.Add(Fields.CompletionOrder.Name);
                }
            }
            return databaseFields;
        }

        /// <summary>
        /// Returns the observed holiday rows unfiltered.
        /// </summary>
        public static DataTable GetHolidaysTable(IDataService dataService)
        {
            return dataService.QueryTable(Entities.ObservedHoliday);
        }
    }
}
