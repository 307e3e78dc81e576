/*
 * Builds relational query expressions over schedule items, schedule entries, assignments and
 * staff, and turns them into DataTables and DataSets through the data service. The read methods
 * compose expressions and run one query each; where a target start or complete date column comes
 * back, they add local-time columns for it. The write methods first fill a DataSet with the
 * schedule entry and assignment schemas. They then load or create rows, mark deletions and send
 * the whole set through dataService.Update in one call. CreateMissingAssignmentRows is the shared
 * last step that gives each touched schedule item an assignment row for the target staff.
 */
using TelveTro.Common.DataService;
using TelveTro.Common.Dates;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules.Models;
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Common = TelveTro.Common;
using Enumerations = TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Core.Facade
{
    public static class ScheduleItemData
    {
        /// <summary>
        /// Returns an expression, not data, so callers can add restrictions before it is run. Its
        /// result has one row per staff key, holding that staff's summed assigned hours on items
        /// that are open now.
        /// </summary>
        [NotNull]
        public static Expression GetAssignedHoursExpression([CanBeNull]Expression staffKeyAndStaffOfficeKeyRestriction, DateTime nowLocal, DateTimeRange scheduleItemDateRangeLocal)
        {
            // Keeps items open now, then inner-joins them to assignments for the staff that pass
            // the optional restriction. The staff office is renamed to StaffOfficeKey so that
            // restriction can filter on the office of the staff and not on the office of the item.
            // The sum counts negative hours, and hours on Project items budgeted on tasks, as 0.
            // For example, a staff with assignments of 5, -1 and a task-budgeted project of 10
            // sums to 5.
            Expression assignedHoursTable =
                Entities.ScheduleItemWithinRangeOrOpenBefore(nowLocal, scheduleItemDateRangeLocal).Restrict(Fields.IsOpenNow == true)
                    .DropAllBut(Fields.ScheduleItemKey, Fields.ScheduleItemTypeKey)
                    .Join(Entities.ScheduleItemAssignment
                              .Join(Entities.Staff.DropAllBut(Fields.StaffKey, Fields.OfficeKey).Rename(Fields.OfficeKey, Fields.StaffOfficeKey), Fields.StaffKey)
                              .Restrict(staffKeyAndStaffOfficeKeyRestriction)
                              .DropAllBut(Fields.ScheduleItemKey, Fields.StaffKey, Fields.ScheduleItemAssignmentAssignedHours, Fields.BudgetedBasedOnTasks)

                        , Fields.ScheduleItemKey)
                    .SummarizeBy(new[] {Fields.StaffKey}, Fields.ScheduleItemAssignmentAssignedHours.DefinedAs((Expression.Sum(Expression.IfThenElse(((Fields.ScheduleItemAssignmentAssignedHours < 0) |
                                            (Fields.ScheduleItemTypeKey == (Expression)Enumerations.ScheduleItemType.Project & Fields.BudgetedBasedOnTasks == true)),
                    0.00m, Fields.ScheduleItemAssignmentAssignedHours)))));

            return assignedHoursTable;
        }

        /// <summary>
        /// Runs GetAssignedHoursExpression for a fixed list of staff keys. Each key becomes one
        /// literal in an In restriction, so an empty list asks for no staff.
        /// </summary>
        [NotNull]
        public static DataTable GetAssignedHours([NotNull] ICommonDataService dataService, [NotNull] IEnumerable<int> staffKeys, DateTime nowLocal, DateTimeRange scheduleItemsOpenBefore)
        {
            return dataService.QueryTable(GetAssignedHoursExpression(Fields.StaffKey.In(staffKeys.Select(key => new Expression(key))), nowLocal, scheduleItemsOpenBefore));
        }

        /// <summary>
        /// Returns the schedule entries in a local date range for the given staff, joined to the
        /// related item columns the caller requested. Target start and complete dates also get
        /// local-time columns.
        /// </summary>
        [NotNull]
        public static DataTable GetScheduleEntries([NotNull] IDataService dataService, DateTime nowTimeUtc, DateRange scheduleItemRangeLocal, IEnumerable<int> staffKeys, [NotNull] IEnumerable<string> requestedScheduleItemFieldNames)
        {
            // Converts both bounds of the local range to UTC, keeping the lower-inclusive and
            // upper-exclusive ends, because the schedule entry range query works in UTC.
            DateTimeRange timeRangeUtc = new DateTimeRange(scheduleItemRangeLocal.LowerInclusive.ToUniversalTime(), scheduleItemRangeLocal.UpperExclusive.ToUniversalTime());

#pragma warning disable CS0472 // The result of the expression is always 'false' since a value of type 'Enumerations.ScheduleItemType' is never equal to 'null' of type 'Enumerations.ScheduleItemType?'
            // Is null when the license enables project management. Otherwise it keeps Project and
            // Task items out of the result.
            Expression notInClause = !dataService.License.IsProjectManagementEnabled
                                     ? Fields.ScheduleItemTypeKey.NotIn(Enumerations.ScheduleItemType.Project, Enumerations.ScheduleItemType.Task)
                                     : null;
#pragma warning restore CS0472 // The result of the expression is always 'false' since a value of type 'Enumerations.ScheduleItemType' is never equal to 'null' of type 'Enumerations.ScheduleItemType?'

            // The item side comes from ScheduleItemTable with limitToScheduleItemWithinRange
            // false, so it holds every item open now. The entry's own range is what limits the
            // rows. The join on ScheduleItemKey relies on ScheduleItemTable always keeping that
            // column.
            Expression scheduleEntries = Entities.ScheduleEntryWithinRange(nowTimeUtc, timeRangeUtc)
                .Join(ScheduleItemTable(nowTimeUtc.ToLocalTime(), scheduleItemRangeLocal, requestedScheduleItemFieldNames, false), Fields.ScheduleItemKey)
                .Restrict(Fields.StaffKey.In(staffKeys.Select(key => new Expression(key))) &
                          notInClause);

            DataTable scheduleItemTable = dataService.QueryTable(scheduleEntries);

            // Both local-time columns are derived together with the IsAllDayEvent column, so a
            // caller that requests a target date should also request that field.
            if (scheduleItemTable.Columns.Contains(Fields.TargetStartDateUtc.Name))
            {
                PracticeSchema.TableModules.ScheduleItemDateInfo.AddLocalTimeColumn(scheduleItemTable.Columns[Fields.TargetStartDateUtc.Name],
                                                                                    scheduleItemTable.Columns[Fields.IsAllDayEvent.Name],
                                                                                    "target_start_date_local");
            }

            if (scheduleItemTable.Columns.Contains(Fields.TargetCompleteDateUtc.Name))
            {
                PracticeSchema.TableModules.ScheduleItemDateInfo.AddLocalTimeColumn(scheduleItemTable.Columns[Fields.TargetCompleteDateUtc.Name],
                                                                                    scheduleItemTable.Columns[Fields.IsAllDayEvent.Name],
                                                                                    "target_complete_date_local");
            }

            return scheduleItemTable;
        }

        /// <summary>
        /// Builds the item side of the schedule queries. limitToScheduleItemWithinRange picks
        /// between items within the range or open before it, and every item open now. Either way
        /// only rows with IsOpenNow true are kept before the related lookup tables are joined on.
        /// </summary>
        [NotNull]
        private static Expression ScheduleItemTable(DateTime nowLocal, DateRange scheduleItemRangeLocal, [NotNull] IEnumerable<string> requestedFieldNames, bool limitToScheduleItemWithinRange)
        {
            Expression table = ScheduleItemRelatedTables((limitToScheduleItemWithinRange
                                    ? Entities.ScheduleItemWithinRangeOrOpenBefore(nowLocal,
                                                                                   scheduleItemRangeLocal.LowerInclusive,
                                                                                   scheduleItemRangeLocal.UpperExclusive)
                                    : Entities.ScheduleItemWithIsOpenNow(nowLocal)).Restrict(Fields.IsOpenNow == true));

            // The schedule entry fields are taken out of the requested names because they come
            // from the entry side of the caller's join, not from this item query. The key and type
            // key are always added, since the join and the type restriction use them. Blank names
            // are dropped.
            return table.DropAllBut(requestedFieldNames.Except(new[]
                                                               {
                                                                   Fields.ScheduleEntryScheduled.Name, Fields.ScheduleEntryStartUtc.Name, Fields.ScheduleEntryEndUtc.Name
                                                               })
                                       .Concat(new[] {Fields.ScheduleItemKey.Name, Fields.ScheduleItemTypeKey.Name})
                                       .Where(fieldName => !string.IsNullOrEmpty(fieldName))
                                       .Select(fieldName => new FieldReference(fieldName)));
        }

        /// <summary>
        /// Returns the open items in the range that are assigned to any of the given staff but have
        /// no schedule entry in that range for those staff, with the requested item columns and
        /// local target dates.
        /// </summary>
        public static DataTable GetUnscheduledEntries([NotNull] IDataService dataService, DateTime nowLocal, IEnumerable<int> staffKeys, DateRange scheduleItemRangeLocal,
                                                      [NotNull] IEnumerable<string> requestedFieldNames)
        {
#pragma warning disable CS0472 // The result of the expression is always 'false' since a value of type 'Enumerations.ScheduleItemType' is never equal to 'null' of type 'Enumerations.ScheduleItemType?'  
            // Mirrors the license check in GetScheduleEntries: null with project management
            // enabled, otherwise Project and Task items are excluded.
            Expression notInClause = dataService.License.IsProjectManagementEnabled
                                         ? null
                                         : Fields.ScheduleItemTypeKey.NotIn(Enumerations.ScheduleItemType.Project,
                                                                                          Enumerations.ScheduleItemType.Task);
#pragma warning restore CS0472 // The result of the expression is always 'false' since a value of type 'Enumerations.ScheduleItemType' is never equal to 'null' of type 'Enumerations.ScheduleItemType?'  
            DateTime now = nowLocal;

            DateTime beginningOfAppointmentRange = scheduleItemRangeLocal.LowerInclusive;

            DateTime endOfAppointmentRange = scheduleItemRangeLocal.UpperExclusive;

            // The inner join keeps only items that have an assignment for a listed staff. Within
            // that, the NotIn subquery drops any item that already has an entry in the range for
            // any listed staff. An item scheduled for staff 3 is therefore also left out for staff
            // 5 when both keys are passed. Each surviving assignment adds its own row, so an item
            // assigned to two listed staff appears twice.
            Expression unscheduleScheduleItemSetUtc =
                ScheduleItemTable(now, scheduleItemRangeLocal, requestedFieldNames, true)
                    .Restrict(notInClause)
                    .Join(Entities.ScheduleItemAssignment.DropAllBut(Fields.ScheduleItemAssignmentKey, Fields.ScheduleItemKey, Fields.StaffKey)
                                  .Restrict(Fields.StaffKey.In(staffKeys.Select(key => new Expression(key))))
                                  .Restrict(Fields.ScheduleItemKey.NotIn(Entities.ScheduleEntryWithinRange(nowLocal.ToUniversalTime(),
                                                                                                                         new DateTimeRange(beginningOfAppointmentRange.ToUniversalTime(),
                                                                                                                                           endOfAppointmentRange.ToUniversalTime()))
                                                                                               .Restrict(Fields.StaffKey.In(staffKeys.Select(key => new Expression(key))))
                                                                                               .DropAllBut(Fields.ScheduleItemKey))),
                          Fields.ScheduleItemKey
                         );

            DataTable scheduleItemTable = dataService.QueryTable(unscheduleScheduleItemSetUtc);

            // Same local-time derivation as in GetScheduleEntries, with the same need for the
            // IsAllDayEvent column to be among the requested fields.
            if (scheduleItemTable.Columns.Contains(Fields.TargetStartDateUtc.Name))
            {
                PracticeSchema.TableModules.ScheduleItemDateInfo.AddLocalTimeColumn(scheduleItemTable.Columns[Fields.TargetStartDateUtc.Name],
                                                                                    scheduleItemTable.Columns[Fields.IsAllDayEvent.Name],
                                                                                    "target_start_date_local");
            }

            if (scheduleItemTable.Columns.Contains(Fields.TargetCompleteDateUtc.Name))
            {
                PracticeSchema.TableModules.ScheduleItemDateInfo.AddLocalTimeColumn(scheduleItemTable.Columns[Fields.TargetCompleteDateUtc.Name],
                                                                                    scheduleItemTable.Columns[Fields.IsAllDayEvent.Name],
                                                                                    "target_complete_date_local");
            }

            return scheduleItemTable;
        }

        /// <summary>
        /// Loads the existing rows a schedule update works on: the entries named by key, and the
        /// assignments of the affected items for the updated staff. With no entries it returns the
        /// schemas alone and makes no query.
        /// </summary>
        [NotNull]
        private static DataSet GetScheduleEntryRows([NotNull] ICommonDataService dataService, [NotNull] IEnumerable<IScheduleItemKeyModel> entries, int updatedStaffKey)
        {
            // The invariant culture keeps any later filter and format behavior of the set
            // independent of the machine's culture.
            var dataSet = new DataSet
                          {
                              Locale = CultureInfo.InvariantCulture
                          };

            // The schemas are filled first so the two queries below can take their column lists
            // from these tables, and so callers always find both tables even when nothing is
            // loaded.
            ScheduleEntryEntity.Instance.FillSchema(dataSet, false);
            ScheduleItemAssignmentEntity.Instance.FillSchema(dataSet, false);

            if (!entries.Any())
            {
                return dataSet;
            }

            // Populate schedule entry table.
            Expression scheduleEntries = Entities.ScheduleEntry
                                                 .DropAllBut(FieldReference.FromDataTable(dataSet.Tables["Schedule_Entry"]))
                                                 .Restrict(Fields.ScheduleEntryKey.In(entries.Where(entry => entry.ScheduleEntryKey.HasValue)
                                                                                                           .Select(entry => new Expression(entry.ScheduleEntryKey))));

            // Populate assignment table.
            Expression itemAssignments =
                Entities.ScheduleItemAssignment.DropAllBut(FieldReference.FromDataTable(dataSet.Tables["Schedule_Item_Assignment"]))
                        .Restrict(Fields.ScheduleItemKey.In(entries.Select(entry => new Expression(entry.ScheduleItemKey))))
                        .Restrict(Fields.StaffKey == updatedStaffKey);

            // Both expressions go to the service in one call, and each result is named after the
            // schema table it is merged into.
            DataSet queryResult = dataService.QueryTables(new[] {"Schedule_Entry", "Schedule_Item_Assignment"},
                                                          new[] {scheduleEntries, itemAssignments});

            // Merging into the schema-filled set keeps the entity schemas. Loaded rows arrive as
            // unchanged, so only later edits are sent by Update.
            dataSet.Merge(queryResult);

            return dataSet;
        }

        /// <summary>
        /// Each get builds a new set with empty assignment and entry tables. Callers therefore
        /// never share rows through this property.
        /// </summary>
        public static DataSet ScheduleItemDataSet
        {
            get
            {
                var scheduleItemSet = new DataSet
                                      {
                                          Locale = CultureInfo.InvariantCulture
                                      };

                ScheduleItemAssignmentEntity.Instance.FillSchema(scheduleItemSet, false);
                ScheduleEntryEntity.Instance.FillSchema(scheduleItemSet, false);

                return scheduleItemSet;
            }
        }

        /// <summary>
        /// Adds the stored assignment of one staff on one schedule item to updateSet. The set must
        /// already hold a Schedule_Item_Assignment table, because the query takes its columns from
        /// that table.
        /// </summary>
        public static void MergeInAssignments(ICommonDataService dataService, int updatedStaffKey, DataSet updateSet, int scheduleItemKey)
        {
            // Both restrictions together select at most the assignments of that staff on that
            // item.
            var itemAssignments = Entities.ScheduleItemAssignment.DropAllBut(FieldReference.FromDataTable(updateSet.Tables["Schedule_Item_Assignment"]))
                                          .Restrict(Fields.StaffKey == updatedStaffKey)
                                          .Restrict(Fields.ScheduleItemKey == scheduleItemKey);

            updateSet.Merge(dataService.QueryTable("Schedule_Item_Assignment", itemAssignments));
        }

        /// <summary>
        /// Schedules the given items for one staff and writes the result. New entries are made only
        /// when both a start and an end time are given. Assignments are created where the staff has
        /// none, and every listed item whose staff assignment method key is 2 is changed to 1.
        /// </summary>
        public static DataSet AddScheduleEntries([NotNull] ICommonDataService dataService,
                                                 [NotNull] IEnumerable<int> scheduleItemKeys,
                                                 int updatedStaffKey,
                                                 DateTime? updatedStartTimeLocal,
                                                 DateTime? updatedEndTimeLocal,
                                                 bool isLooselyScheduled)
        {
            // Starts from an empty set that holds the entry and assignment schemas, so new rows
            // have the right columns.
            DataSet openItems = ScheduleItemDataSet;

            // No keys means nothing to write, so the empty set returns without calling the
            // service.
            if (!scheduleItemKeys.Any())
            {
                return openItems;
            }

            // With only one of the two times, no entry rows are created and the call only deals
            // with assignments and the method key.
            if (updatedStartTimeLocal.HasValue && updatedEndTimeLocal.HasValue)
            {
                CreateScheduleEntryRows(dataService, openItems.Tables["Schedule_Entry"], scheduleItemKeys, updatedStaffKey,
                                        updatedStartTimeLocal.Value,
                                        updatedEndTimeLocal.Value, isLooselyScheduled);
            }

            // Loads the staff's existing assignments on these items, so
            // CreateMissingAssignmentRows does not add a second one.
            var assignmentQuery = Entities.ScheduleItemAssignment.DropAllBut(FieldReference.FromDataTable(openItems.Tables["Schedule_Item_Assignment"]))
                                          .Restrict(Fields.StaffKey == updatedStaffKey)
                                          .Restrict(Fields.ScheduleItemKey.In(scheduleItemKeys.Select(key => new Expression(key))));

            // Loads only the listed items whose StaffAssignmentMethodKey is 2. These are the rows
            // changed below.
            var scheduleItemStaffAssignmentMethodChecker = Entities.ScheduleItem
                                                                   .Restrict(Fields.StaffAssignmentMethodKey == 2)
                                                                   .Restrict(Fields.ScheduleItemKey.In(scheduleItemKeys.Select(key => new Expression(key))));

            // Both queries run together. The Schedule_Item table is not in the starting schemas;
            // Merge adds it because DataSet.Merge adds missing tables by default.
            DataSet queryResult = dataService.QueryTables(new[] {"Schedule_Item_Assignment", "Schedule_Item"},
                                                          new[] {assignmentQuery, scheduleItemStaffAssignmentMethodChecker}
                                                         );

            // A result with errors is handed back as is, and nothing is written, including the
            // entry rows already built in memory.
            if (queryResult.HasErrors)
            {
                return queryResult;
            }

            openItems.Merge(queryResult);

            // Each loaded item becomes a modified row with method key 1, so the Update below
            // writes that change with the new entries and assignments.
            foreach (DataRow scheduleItem in openItems.Tables["Schedule_Item"].AsEnumerable())
            {
                scheduleItem[(string)ScheduleItemEntity.StaffAssignmentMethodKey] = 1;
            }

            // When entries were created, the needed assignments are taken from the entry rows.
            // Otherwise they are taken from the listed item keys.
            if (updatedStartTimeLocal.HasValue && updatedEndTimeLocal.HasValue)
            {
                CreateMissingAssignmentRows(dataService, openItems, updatedStaffKey);
            }
            else
            {
                CreateMissingAssignmentRows(dataService, openItems, updatedStaffKey, scheduleItemKeys);
            }

            // Sends the new entries, new assignments and item changes in one Update and returns
            // the service's result set.
            return dataService.Update(openItems);
        }

        /// <summary>
        /// Same as the full overload with isLooselyScheduled set to true.
        /// </summary>
        public static DataSet AddScheduleEntries([NotNull] ICommonDataService dataService, [NotNull] IEnumerable<int> scheduleItemKeys, int updatedStaffKey,
                                                 DateTime? updatedStartTimeLocal, DateTime? updatedEndTimeLocal)
        {
            return AddScheduleEntries(dataService, scheduleItemKeys, updatedStaffKey, updatedStartTimeLocal, updatedEndTimeLocal, true);
        }

        /// <summary>
        /// Creates entries for a start and end with no separate original start. The updated start
        /// is passed as both startTimeInclusiveLocal and updatedStartTimeInclusiveLocal of the
        /// public overload.
        /// </summary>
        private static void CreateScheduleEntryRows([NotNull] ICommonDataService dataService, [NotNull] DataTable scheduleEntryTable,
                                                    [NotNull] IEnumerable<int> scheduleItemKeys,
                                                    int updatedStaffKey, DateTime updatedStartTimeInclusiveLocal, DateTime updatedEndTimeInclusiveLocal,
                                                    bool isLooselyScheduled)
        {
            // Passing the start twice means that in the not-loosely-scheduled path the duration
            // cap is measured from the same start the entry gets.
            CreateScheduleEntryRows(dataService, scheduleEntryTable, scheduleItemKeys, updatedStaffKey, updatedStartTimeInclusiveLocal, updatedStartTimeInclusiveLocal,
                                    updatedEndTimeInclusiveLocal, isLooselyScheduled);
        }

        /// <summary>
        /// Calls the full overload with no maxScheduled limit and no entry key exclusion.
        /// </summary>
        public static bool CreateScheduleEntryRows([NotNull] ICommonDataService dataService, [NotNull] DataTable scheduleEntryTable,
                                                   [NotNull] IEnumerable<int> scheduleItemKeys,
                                                   int updatedStaffKey, DateTime startTimeInclusiveLocal, DateTime updatedStartTimeInclusiveLocal,
                                                   DateTime updatedEndTimeExclusiveLocal,
                                                   bool isLooselyScheduled)
        {
            CreateScheduleEntryRows(dataService, scheduleEntryTable, scheduleItemKeys, updatedStaffKey, startTimeInclusiveLocal, updatedStartTimeInclusiveLocal,
                                    updatedEndTimeExclusiveLocal, isLooselyScheduled, null, null);

            return false;
        }

        /// <summary>
        /// Adds one new entry row to scheduleEntryTable for each item key, for the given staff and
        /// time window. The rows are only added to the table; nothing is written here.
        /// </summary>
        public static bool CreateScheduleEntryRows([NotNull] ICommonDataService dataService, [NotNull] DataTable scheduleEntryTable,
                                                   [NotNull] IEnumerable<int> scheduleItemKeys,
                                                   int updatedStaffKey, DateTime startTimeInclusiveLocal, DateTime updatedStartTimeInclusiveLocal,
                                                   DateTime updatedEndTimeExclusiveLocal,
                                                   bool isLooselyScheduled, int? maxScheduled, int? scheduleEntryKeyExclusion)
        {
            // A key listed twice gives two entries. Each one runs its own
            // FillScheduleEntryRowWithDefaults queries, and the rows added earlier in this loop
            // are not in the database, so they are not counted as existing time.
            foreach (var scheduleItemKey in scheduleItemKeys)
            {
                // NewRow gives a detached row with the table's schema. It is filled before
                // Rows.Add, so the table never holds a half-filled row.
                DataRow scheduleEntry = scheduleEntryTable.NewRow();

                FillScheduleEntryRowWithDefaults(dataService, scheduleEntry, scheduleItemKey, updatedStaffKey,
                                                 startTimeInclusiveLocal,
                                                 updatedStartTimeInclusiveLocal, updatedEndTimeExclusiveLocal, isLooselyScheduled, maxScheduled,
                                                 scheduleEntryKeyExclusion);

                scheduleEntryTable.Rows.Add(scheduleEntry);
            }

            return false;
        }

        /// <summary>
        /// Constructs a schedule entry with default values.
        /// </summary>
        /// <param name="dataService">The database originating the query.</param>
        /// <param name="row">The row to be filled. This schedule entry's schema should match all the schedule entries for the specified staff and schedule item.</param>
        /// <param name="scheduleItemKey">The key identifying the schedule item to which the schedule entry will belong.</param>
        /// <param name="updatedStaffKey">The key identifying the staff to which the schedule entry will belong.</param>
        /// <param name="updatedStartTimeInclusiveLocal">The time at which the schedule entry will start.</param>
        /// <param name="updatedEndTimeExclusiveLocal">The time at which the schedule entry will end.</param>
        private static void FillScheduleEntryRowWithDefaults([NotNull] ICommonDataService dataService, [NotNull] DataRow row, int scheduleItemKey, int updatedStaffKey, DateTime startTimeInclusiveLocal,
                                                             DateTime updatedStartTimeInclusiveLocal, DateTime updatedEndTimeExclusiveLocal, bool isLooselyScheduled, int? maxScheduled, int? scheduleEntryKeyExclusion)
        {
            // The value is in minutes: 8 × 60 = 480. It is also the per-day figure summed in the
            // staff target query below.
            var defaultHours = 8*60; // default to 8 hours
            // Names the computed column that the staff target summary returns and that is read
            // back by name at the row parse below.
            var hoursProperty = new FieldReference("defaultHours");

            // Stays null unless a key to exclude is given. The overlap and future-scheduled
            // queries then count every entry.
            Expression scheduleEntryKeyExclusionExpression = null;

            if (scheduleEntryKeyExclusion.HasValue)
            {
                scheduleEntryKeyExclusionExpression = Fields.ScheduleEntryKey != scheduleEntryKeyExclusion.Value;
            }

            // Sums the Scheduled minutes of the staff's entries within the new window, leaving out
            // the excluded entry. That entry is the one being replaced, so its time would
            // otherwise count against itself.
            Expression scheduleItemScheduledWithinAnotherScheduleEntry = Entities.ScheduleEntryWithinRange(updatedStartTimeInclusiveLocal.ToUniversalTime(),
                                                                                                            new DateTimeRange(updatedStartTimeInclusiveLocal.ToUniversalTime(),
                                                                                                                              updatedEndTimeExclusiveLocal.ToUniversalTime()))
                                                                       .Restrict(Expression.And(Fields.StaffKey == updatedStaffKey, scheduleEntryKeyExclusionExpression))
                                                                       .DropAllBut(Fields.StaffKey, Fields.ScheduleEntryScheduledWithinRange)
                                                                       .SummarizeBy(new[] {Fields.StaffKey},
                                                                                    Fields.ScheduleEntryScheduledWithinRange.DefinedAs(
                                                                                        Expression.Sum(Fields.ScheduleEntryScheduledWithinRange)));

            // Sums the staff's target hours over the target dates in the window. It also sums 480
            // for each matching date row, so two target days give 960 in the defaultHours column.
            Expression staffDefaultAppointmentScheduleTime = Entities.StaffTargetHours
                                                                     .Restrict(Fields.StaffKey == updatedStaffKey &
                                                                               Fields.TargetDate >= updatedStartTimeInclusiveLocal &
                                                                               Fields.TargetDate < updatedEndTimeExclusiveLocal)
                                                                     .SummarizeBy(Fields.TargetHours.DefinedAs(Expression.Sum(Fields.TargetHours)),
                                                                                  hoursProperty.DefinedAs(Expression.Sum(Expression.Constant((Expression)defaultHours))));

            // Takes the current time from TrainingDateOverride rather than the system clock, so
            // the future-scheduled count below follows that override.
            DateTime nowUtc = TrainingDateOverride.Instance.Now.ToUniversalTime();

            // Get the remaining hours as stated on the schedule item. Subtract the remaining hours from it because the remaining hours have not yet been updated.
            Expression remainingHours = Entities.ScheduleItem
                                                .DropAllBut(new[]
                                                            {
                                                                Fields.ScheduleItemKey, Fields.RemainingHours
                                                            })
                                                .Restrict(Fields.ScheduleItemKey == scheduleItemKey);

            // Runs three queries in one call. The first is the item's remaining hours, left-joined
            // to the sum of Scheduled minutes on its entries from now on, without the excluded
            // entry. The second is the staff's scheduled time in the window, and the third is the
            // staff's target hours.
            DataSet sessionDataSet = dataService.QueryTables(new[]
                                                             {
                                                                 new TableQuery("Schedule_Item",
                                                                                remainingHours
                                                                                    .LeftJoin(Entities.ScheduleEntryWithinRange(nowUtc, new DateTimeRange(nowUtc, DateTime.MaxValue.ToUniversalTime()))
                                                                                                      .Restrict(scheduleEntryKeyExclusionExpression)
                                                                                                      .SummarizeBy(new[]
                                                                                                                   {
                                                                                                                       Fields.ScheduleItemKey
                                                                                                                   }, Fields.ScheduleEntryScheduledWithinRange.DefinedAs(Expression.Sum(Fields.ScheduleEntryScheduledWithinRange))), Fields.ScheduleItemKey)),
                                                                 new TableQuery("Schedule_Entry", scheduleItemScheduledWithinAnotherScheduleEntry),
                                                                 new TableQuery("Staff_Target", staffDefaultAppointmentScheduleTime)
                                                             });

            // Holds at most one summary row, because the query is grouped by the single staff key
            // it is restricted to.
            DataTable existingScheduleEntries = sessionDataSet.Tables["Schedule_Entry"];

            // With no overlapping entries there is no row and the existing time is 0. Despite the
            // variable name, the value is summed minutes, not a number of entries.
            int existingScheduleEntryCount = existingScheduleEntries.Rows.Count == 1
                                                 ? (int)existingScheduleEntries.Rows[0][Fields.ScheduleEntryScheduledWithinRange.Name]
                                                 : 0;

            DataTable staffTargetHours = sessionDataSet.Tables["Staff_Target"];
            int targetExpectedHoursPerDay = 0;

            // Only a single summary row is read. Otherwise targetExpectedHoursPerDay stays 0 and
            // defaultHours keeps 480.
            if (staffTargetHours.Rows.Count == 1)
            {
                DataRow dataRow = staffTargetHours.Rows[0];
                decimal targetDailyHours = (decimal)dataRow[Fields.TargetHours.Name];
                // Replaces the 480 default with 480 times the number of target date rows in the
                // window.
                defaultHours = (int)dataRow[hoursProperty.Name];
                // Converts the summed target hours to whole minutes, for example 7.5 hours becomes
                // 450.
                targetExpectedHoursPerDay = (int)Common.MathTools.Round(targetDailyHours * 60, 0);
            }

            // The staff's capacity in the window, less what is already scheduled there. For
            // example, a target of 450 minutes with 120 already scheduled leaves 330. With no
            // target it is the defaultHours value minus the existing time.
            int maxAppointmentDuration = (targetExpectedHoursPerDay == 0 ? defaultHours : targetExpectedHoursPerDay) - existingScheduleEntryCount;

            DataTable scheduleItem = sessionDataSet.Tables["Schedule_Item"];

            // The query is restricted to this item key, so the item must exist. Otherwise First
            // throws InvalidOperationException.
            DataRow theRow = scheduleItem.AsEnumerable().Where(x => (int)x[(string)ScheduleItemEntity.ScheduleItemKey] == scheduleItemKey).First();

            // Remaining hours are turned into minutes with halves rounded away from zero. 6.25
            // hours gives 375, and 1.0125 hours (60.75 minutes) gives 61.
            int remainingTime = Convert.ToInt32(Math.Round(theRow.Field<decimal>((string)ScheduleItemEntity.RemainingHours) * 60, 0, MidpointRounding.AwayFromZero));

            // Weird. This will ONLY ever be one, per the JOIN above...
            int totalRemainingTime;
            if (scheduleItem.Rows.Count == 1)
            {
                var existingScheduled = theRow.Field<int?>((string)ScheduleEntryEntity.ScheduleEntryScheduledWithinRange);
                // The left join leaves the scheduled sum null when the item has no future entries,
                // and null counts as 0. For example, 375 remaining with 60 already scheduled ahead
                // leaves 315.
                totalRemainingTime = remainingTime - (existingScheduled != null ? existingScheduled.Value : 0);
            }
            else
            {
                totalRemainingTime = remainingTime;
            }

            // If the item has no time left or the staff has no capacity, the entry gets 30
            // minutes. Otherwise it takes the smallest positive value of three: remaining time,
            // capacity, and whole days in the window × 480 (capped by maxScheduled). A 09:00–17:00
            // window is 0 whole days, so that third value is 0 and is skipped. With 315 and 330,
            // scheduled is 315. Both guarded values are positive here, so First always finds a
            // value.
            int scheduled = totalRemainingTime <= 0 || maxAppointmentDuration <= 0
                                ? 30
                                : new[] {totalRemainingTime, maxAppointmentDuration, Math.Min(maxScheduled ?? int.MaxValue, (int)((updatedEndTimeExclusiveLocal - updatedStartTimeInclusiveLocal).TotalDays)*8*60)}.Where(x => x > 0).OrderBy(x => x).First();


            // The model writes through to the row passed in, so the fields set below land in the
            // row the caller adds to its table.
            var scheduleItemModel = new ScheduleEntryModel
            {
                DataService = dataService,
                DataSourceRow = row
            };

            // A loose entry covers the whole window: from the updated start, with a duration equal
            // to the window's length in minutes. Scheduled still gets the computed amount.
            if (isLooselyScheduled)
            {
                scheduleItemModel.StartLocal = updatedStartTimeInclusiveLocal;
                scheduleItemModel.Duration = (int)(updatedEndTimeExclusiveLocal - updatedStartTimeInclusiveLocal).TotalMinutes;
            }
            else
            {
                // A fixed entry starts at the original start, and its duration is the computed
                // scheduled time.
                var originalStart = startTimeInclusiveLocal;
                // Minutes from the original start to the window end. Capping scheduled at this
                // keeps the entry from running past the end; for example a 60-minute gap cuts 315
                // down to 60.
                var maxDuration = (int) (updatedEndTimeExclusiveLocal - originalStart).TotalMinutes;
                if (scheduled > maxDuration)
                {
                    scheduled = maxDuration;
                }

                // Set scheduled to the max without overlapping.
                scheduleItemModel.StartLocal = originalStart;
                scheduleItemModel.Duration = scheduled;
            }
 
            // A fresh key is allocated from the service for each new entry. Each call reserves one
            // key even if the row is never saved.
            scheduleItemModel.ScheduleEntryKey = dataService.AllocateUniqueIdentifier(ScheduleEntryEntity.Instance);
            scheduleItemModel.ScheduleItemKey = scheduleItemKey;
            scheduleItemModel.StaffKey = updatedStaffKey;
            // Scheduled is set after the branch, so in the fixed case it equals Duration. In the
            // loose case it can differ from the duration.
            scheduleItemModel.Scheduled = scheduled;
        }

        /// <summary>
        /// Changes the schedule item assignments to fit the given staff key instead of the current staff key.
        /// </summary>
        /// <param name="dataService">The database making the query.</param>
        /// <param name="entries">The schedule entries for which the assignments will be updated.</param>
        /// <param name="updatedStaffKey">The key identifying the new staff on the schedule item assignments.</param>
        /// <returns>A dataset containing the source schedule items and their updated schedule item assignments.</returns>
        [NotNull]
        public static DataSet ReassignAssignments([NotNull] ICommonDataService dataService, [NotNull] IEnumerable<IScheduleItemKeyModel> entries, int updatedStaffKey)
        {
            // The result holds this staff's old assignment rows and the listed entry keys, all
            // already marked deleted.
            DataSet deletedScheduleEntriesAndAssignments = GetAssignmentAndScheduleEntryRowsToBeDeleted(dataService, entries);

            // A new set with both schemas takes in the deletions, so the full entity tables are
            // there for the new assignment rows.
            var updateSet = new DataSet
                            {
                                Locale = CultureInfo.InvariantCulture
                            };

            ScheduleItemAssignmentEntity.Instance.FillSchema(updateSet, false);
            ScheduleEntryEntity.Instance.FillSchema(updateSet, false);
            // The deleted rows keep their Deleted state through Merge, so Update removes them
            // while inserting the new assignments.
            updateSet.Merge(deletedScheduleEntriesAndAssignments);

            // DataTable.Select sees only current rows and skips the deleted ones. Each item
            // therefore gets a new assignment for updatedStaffKey, and a repeated item key gets
            // only one, because the row added first is then found.
            CreateMissingAssignmentRows(dataService, updateSet, updatedStaffKey, entries.Select(entry => entry.ScheduleItemKey));

            // Deletions and inserts go to the database in one Update call.
            return dataService.Update(updateSet);
        }

        /// <summary>
        /// Modifies the schedule entries referenced in the parameters to a new time and staff.
        /// </summary>
        /// <param name="dataService">The source of the modification.</param>
        /// <param name="entries">The schedule entries to be modified.</param>
        /// <param name="updatedStaffKey">The staff to be assigned the schedule entries.</param>
        /// <param name="updatedStartTimeLocal">The time at which the schedule entries should start.</param>
        /// <param name="updatedEndTimeLocal">The time at which the schedule entries should end.</param>
        /// <returns>A dataset containing the updated schedule entries and schedule item assignments.</returns>
        public static DataSet UpdateScheduleEntries([NotNull] ICommonDataService dataService, [NotNull] IEnumerable<IScheduleItemKeyModel> entries, int updatedStaffKey, DateTime updatedStartTimeLocal,
                                                    DateTime updatedEndTimeLocal, bool isLooselyScheduled)
        {
            // Loads the existing entries by key and the updated staff's assignments on their
            // items. Entries without a key are left out here and created below.
            DataSet scheduleEntries = GetScheduleEntryRows(dataService, entries, updatedStaffKey);
            DataTable scheduleEntryTable = scheduleEntries.Tables["Schedule_Entry"];

            // One wrapper is reused for every row; DataSourceRow is set first on each pass so the
            // setters write into that row.
            var scheduleEntryWrapper = new ScheduleEntryModel { DataService = dataService };

            // Every loaded entry gets the same start, end and staff. An existing entry is moved,
            // not copied.
            foreach (DataRow item in scheduleEntryTable.Rows)
            {
                scheduleEntryWrapper.DataSourceRow = item;
                scheduleEntryWrapper.StartLocal = updatedStartTimeLocal;
                scheduleEntryWrapper.EndLocal = updatedEndTimeLocal;
                scheduleEntryWrapper.StaffKey = updatedStaffKey;
            }

            // Entries with no key become new rows through the overload that uses the new start as
            // the original start. Their duration is therefore capped to the new window unless they
            // are loosely scheduled.
            CreateScheduleEntryRows(dataService, scheduleEntryTable, 
                                    entries.Where(entry => !entry.ScheduleEntryKey.HasValue).Select(entry => entry.ScheduleItemKey), 
                                                  updatedStaffKey, updatedStartTimeLocal, updatedEndTimeLocal, isLooselyScheduled);

            // Runs after both the moved and the new entries are in the table, so each of them gets
            // an assignment for the updated staff if it has none.
            CreateMissingAssignmentRows(dataService, scheduleEntries, updatedStaffKey);

            // scheduleEntryTable.DataSet is the set from GetScheduleEntryRows, so the assignment
            // rows go out with the entries.
            return dataService.Update(scheduleEntryTable.DataSet);
        }

        /// <summary>
        /// Modifies the schedule entries referenced in the parameters to a new time and staff.
        /// </summary>
        /// <param name="dataService">The source of the modification.</param>
        /// <param name="entries">The schedule entries to be modified.</param>
        /// <param name="updatedStaffKey">The staff to be assigned the schedule entries.</param>
        /// <param name="updatedStartTimeLocal">The time at which the schedule entries should start.</param>
        /// <param name="updatedEndTimeLocal">The time at which the schedule entries should end.</param>
        /// <returns>A dataset containing the updated schedule entries and schedule item assignments.</returns>
        public static DataSet UpdateScheduleEntries([NotNull] ICommonDataService dataService, [NotNull] IEnumerable<IScheduleItemKeyModel> entries, int updatedStaffKey, DateTime updatedStartTimeLocal,
                                                    DateTime updatedEndTimeLocal)
        {
            // Same as the full overload with isLooselyScheduled set to true.
            return UpdateScheduleEntries(dataService, entries, updatedStaffKey, updatedStartTimeLocal, updatedEndTimeLocal, true);
        }

        /// <summary>
        /// Creates schedule item assignments if any of the schedule entries does not have one with an identical schedule item key and staff key.
        /// </summary>
        /// <param name="dataService">The database making the query.</param>
        /// <param name="updateSet">The set of schedule entries and schedule item assignments to check/modify.</param>
        /// <param name="updatedStaffKey">The key identifying the staff on the assignment.</param>
        private static void CreateMissingAssignmentRows([NotNull] ICommonDataService dataService, [NotNull] DataSet updateSet, int updatedStaffKey, [NotNull] IEnumerable<int> scheduleItemKeys)
        {
            // Rows are matched by item key alone. The callers load or create this table only for
            // one staff, so a match means that staff already has the assignment.
            DataTable assignmentTable = updateSet.Tables["Schedule_Item_Assignment"];

            foreach (int scheduleItemKey in scheduleItemKeys)
            {
                // The formatter builds the filter from the column name and the key. Select returns
                // current rows only, so deleted rows are not counted.
                DataRow[] assignments = assignmentTable.Select(string.Format(new TelveTro.Common.DataSetExpressionFormatter(), "{0:@} = {1}",
                                                                             ScheduleItemAssignmentEntity.ScheduleItemKey, scheduleItemKey));

                // A missing assignment is added as a new row, and the next key in the loop can
                // then find it, so duplicate keys give one row.
                if (assignments.Length == 0)
                {
                    DataRow itemAssignment = assignmentTable.NewRow();
                    // A key is allocated from the service for each new row.
                    itemAssignment[(string)ScheduleItemAssignmentEntity.ScheduleItemAssignmentKey] = dataService.AllocateUniqueIdentifier(ScheduleItemAssignmentEntity.Instance);
                    itemAssignment[(string)ScheduleItemAssignmentEntity.StaffKey] = updatedStaffKey;
                    itemAssignment[(string)ScheduleItemAssignmentEntity.ScheduleItemKey] = scheduleItemKey;
                    itemAssignment[(string)ScheduleItemAssignmentEntity.ScheduleItemAssignmentRank] = 999999999;
                    // Records the staff of the current authorization as the one making the change,
                    // separate from the assigned staff.
                    itemAssignment[(string)ScheduleItemAssignmentEntity.UpdateStaffKey] = ServiceManager.CurrentAuthorization.StaffKey; 
                    assignmentTable.Rows.Add(itemAssignment);
                }
            }
        }



        /// <summary>
        /// Creates the schedule item assignments for a given set of schedule items.
        /// </summary>
        /// <param name="dataService">The data service/database to be used for creating the assignments.</param>
        /// <param name="scheduleItemKeys">A collection containing the schedule item keys to which an assignment row is to be created.</param>
        /// <param name="staffKey">A value representing the staff member to who will be assigned to the (assignment row of a) schedule item.</param>
        /// <returns>A <see cref="DataSet"/> containing the data for the new row(s) in the schedule_item_assignment table.</returns>
        public static DataSet CreateAssignments([NotNull] ICommonDataService dataService, [NotNull] IEnumerable<int> scheduleItemKeys, int staffKey)
        {
            // Makes sure the staff has an assignment on each listed item and writes the new rows.
            // Existing assignments are not loaded, so every listed key gets a new row.
            var updateSet = new DataSet
            {
                Locale = CultureInfo.InvariantCulture
            };

            ScheduleItemAssignmentEntity.Instance.FillSchema(updateSet, false);

            // No keys means no rows and no service call; the set with the empty schema is
            // returned.
            if (!scheduleItemKeys.Any())
            {
                return updateSet;
            }

            // The assignment table is empty at this point, so a row is created for each distinct
            // key.
            CreateMissingAssignmentRows(dataService, updateSet, staffKey, scheduleItemKeys);

            return dataService.Update(updateSet);
        }

        /// <summary>
        /// Creates schedule item assignment rows if any of the schedule entries does not have one with an identical schedule item key and staff key.
        /// </summary>
        /// <param name="dataService">The database making the query.</param>
        /// <param name="updateSet">The set of schedule entries and schedule item assignments to check/modify.</param>
        /// <param name="updatedStaffKey">The key identifying the staff on the assignment.</param>
        public static void CreateMissingAssignmentRows([NotNull] ICommonDataService dataService, [NotNull] DataSet updateSet, int updatedStaffKey)
        {
            // Both tables must be in updateSet; both callers' sets are built from the entity
            // schemas.
            DataTable scheduleEntryTable = updateSet.Tables["Schedule_Entry"];
            DataTable assignmentTable = updateSet.Tables["Schedule_Item_Assignment"];

            foreach (DataRow entryRow in scheduleEntryTable.Rows)
            {
                // Looks up the assignment by the entry's item key, read through the assignment
                // entity's column name. The entry rows are expected to carry the same column name.
                DataRow[] entryAssignments = assignmentTable.Select(string.Format(new TelveTro.Common.DataSetExpressionFormatter(), "{0:@} = {1}", 
                                                                                  ScheduleItemAssignmentEntity.ScheduleItemKey, (int)entryRow[(string)ScheduleItemAssignmentEntity.ScheduleItemKey]));

                // Each entry without a matching current assignment adds one row. Two entries on
                // the same item give one assignment, because the second finds the row the first
                // added.
                if (entryAssignments.Length == 0)
                {
                    DataRow itemAssignment = assignmentTable.NewRow();
                    itemAssignment[(string)ScheduleItemAssignmentEntity.ScheduleItemAssignmentKey] = dataService.AllocateUniqueIdentifier(ScheduleItemAssignmentEntity.Instance);
                    itemAssignment[(string)ScheduleItemAssignmentEntity.StaffKey] = updatedStaffKey;
                    // The item key is copied from the entry, so the new assignment points at the
                    // item the entry belongs to.
                    itemAssignment[(string)ScheduleItemAssignmentEntity.ScheduleItemKey] = entryRow.Field<int>((string)ScheduleEntryEntity.ScheduleItemKey);
                    itemAssignment[(string)ScheduleItemAssignmentEntity.ScheduleItemAssignmentRank] = 999999999;
                    itemAssignment[(string)ScheduleItemAssignmentEntity.UpdateStaffKey] = ServiceManager.CurrentAuthorization.StaffKey;
                    assignmentTable.Rows.Add(itemAssignment);
                }
            }
        }

        /// <summary>
        /// Deletes a set of schedule entries.
        /// </summary>
        /// <param name="dataService">The data service the future operation.</param>
        /// <param name="existingScheduleEntryKeys">A collection of schedule entry keys, identifying which rows are to be deleted.</param>
        /// <returns>A dataset containing the deleted schedule entry rows.</returns>
        public static DataSet DeleteScheduleEntries([NotNull] ICommonDataService dataService, [NotNull] IEnumerable<int> existingScheduleEntryKeys)
        {
            // Loads the named entries, marks them deleted and writes the deletions.
            var updateSet = new DataSet
                            {
                                Locale = CultureInfo.InvariantCulture
                            };

            ScheduleEntryEntity.Instance.FillSchema(updateSet, false);

            // With no keys, no query or update is made and the schema-only set is returned.
            if (!existingScheduleEntryKeys.Any())
            {
                return updateSet;
            }

            // Loads the full rows, so the deletion carries every column of the stored entries.
            // Keys that match no entry are simply absent.
            DataTable scheduleEntryTable = dataService.QueryTable("Schedule_Entry", Entities.ScheduleEntry.Restrict(Fields.ScheduleEntryKey.In(
                                               existingScheduleEntryKeys.Select(entryKey => new Expression(entryKey)))));

            updateSet.Merge(scheduleEntryTable);

            // Delete on these loaded, unchanged rows marks them deleted rather than removing them,
            // so Update turns them into deletes.
            foreach (DataRow scheduleEntryRow in updateSet.Tables["Schedule_Entry"].Rows)
            {
                scheduleEntryRow.Delete();
            }

            // The service's returned set is what callers get back.
            return dataService.Update(updateSet);
        }

        /// <summary>
        /// Gets the schedule item assignment and schedule entry rows bearing the desired schedule item ids. The corresponding
        /// rows are flagged as deleted, and thus, will be deleted upon being streamed to the database.
        /// </summary>
        /// <param name="dataService">The database making the request.</param>
        /// <param name="entries">A collection containing the staff key and schedule item keys. The staff keys are what's matched with the
        /// staff keys of the schedule item assignments, while the schedule entries are what are matched with the schedule item keys.</param>
        /// <returns>A dataset containing the phantom rows (the corresponding schedule item assignment and schedule entry rows having been flagged
        /// as deleted).</returns>
        private static DataSet GetAssignmentAndScheduleEntryRowsToBeDeleted([NotNull] ICommonDataService dataService, [NotNull] IEnumerable<IScheduleItemKeyModel> entries)
        {
            var updateSet = new DataSet
                            {
                                Locale = CultureInfo.InvariantCulture
                            };

            // With no entries the set is returned with no tables at all. Callers that merge it or
            // pass it to Update get no deletions.
            if (!entries.Any())
            {
                return updateSet;
            }

            // An in-memory table of (staff, item) pairs, so one join can match assignments on both
            // keys at once.
            var entryTable = new DataTable {Locale = CultureInfo.InvariantCulture};
            entryTable.Columns.Add(Fields.StaffKey.Name, typeof(int));
            entryTable.Columns.Add(Fields.ScheduleItemKey.Name, typeof(int));

            // BeginLoadData suspends notifications and constraints while the rows are added;
            // EndLoadData turns them back on.
            entryTable.BeginLoadData();
            foreach (var entry in entries)
            {
                entryTable.Rows.Add(entry.StaffKey, entry.ScheduleItemKey);
            }
            entryTable.EndLoadData();

            // The local table is wrapped as an expression so it can be joined to the stored
            // assignment table.
            var staffScheduleItemKeyPairs = new Expression(entryTable);
            // The join needs both keys to match, so other staff's assignments on the same item are
            // kept. Distinct removes the repeated assignment keys that come from listing a pair
            // more than once.
            var scheduleItemAssignments = Entities.ScheduleItemAssignment.Join(staffScheduleItemKeyPairs, new[] {Fields.StaffKey, Fields.ScheduleItemKey})
                                                  .DropAllBut(Fields.ScheduleItemAssignmentKey)
                                                  .Distinct(Fields.ScheduleItemAssignmentKey);
            DataTable itemAssignments = dataService.QueryTable("Schedule_Item_Assignment", scheduleItemAssignments);

            // The rows are loaded as unchanged, which lets the Delete below mark them for
            // deletion.
            updateSet.Merge(itemAssignments);

            // Only the assignment keys were loaded, so the deletion is identified by key alone.
            foreach (DataRow itemAssignment in updateSet.Tables["Schedule_Item_Assignment"].Rows)
            {
                itemAssignment.Delete();
            }

            // The entry table is built here with only its key column, because only the key is
            // needed to delete a row.
            var scheduleEntryTable = new DataTable("Schedule_Entry") { Locale = CultureInfo.InvariantCulture };
            scheduleEntryTable.Columns.Add((string)ScheduleEntryEntity.ScheduleEntryKey, typeof(int));

            updateSet.Tables.Add(scheduleEntryTable);

            // Entries without a key have nothing stored to delete and are skipped.
            foreach (int? scheduleEntry in entries.Where(entry => entry.ScheduleEntryKey.HasValue).Select(entry => entry.ScheduleEntryKey))
            {
                DataRow newRow = scheduleEntryTable.NewRow();
                newRow.SetField((string)ScheduleEntryEntity.ScheduleEntryKey, scheduleEntry);
                scheduleEntryTable.Rows.Add(newRow);
                // AcceptChanges turns the added row into an unchanged one. Delete on an added row
                // would discard it; on an unchanged row it leaves a Deleted row that Update sends
                // as a delete of that key.
                newRow.AcceptChanges();
                newRow.Delete();
            }

            // Nothing has been written yet; callers merge or update this set.
            return updateSet;
        }

        /// <summary>
        /// Deletes the schedule item assignment rows bearing the desired schedule item ids.
        /// </summary>
        /// <param name="dataService">The data service that will delete the schedule item assignments.</param>
        /// <param name="entries">A collection containing the staff key and schedule item keys. The staff keys are what's matched with the
        /// staff keys of the schedule item assignments, while the schedule entries are what are matched with the schedule item keys.</param>
        /// <returns>A dataset filled with the schedule entry and schedule item assignment rows affected by the query.</returns>
        public static DataSet DeleteAssignments([NotNull] ICommonDataService dataService, [NotNull] IEnumerable<IScheduleItemKeyModel> entries)
        {
            // Deletes the matching assignments of each entry's staff and every listed entry that
            // has a key, in one Update.
            DataSet updateSet = GetAssignmentAndScheduleEntryRowsToBeDeleted(dataService, entries);

            return dataService.Update(updateSet);
        }

        /// <summary>
        /// Creates a select query which joins the schedule_item table and its related tables together. This query also drags along phone call
        /// and benefit information.
        /// </summary>
        /// <param name="scheduleItemTable">The basis from which the query will be built.</param>
        /// <returns>A DataSet joining the basis and its related tables together, with phone call and benefit data.</returns>
        [NotNull]
        public static Expression ScheduleItemRelatedTables([NotNull] Expression scheduleItemTable)
        {
            // Uses a fixed column list for the base query, so related lookups can read the type,
            // tracking, status, client, activity, engagement and priority keys, and the dates and
            // remaining hours come through.
            return ScheduleItemTable(scheduleItemTable, new[]
                                                         {
                                                             Fields.ScheduleItemKey, Fields.ScheduleItemTypeKey, Fields.Description, Fields.ScheduleItemNote, Fields.ScheduleItemSeriesKey,
                                                             Fields.ActivityKey, Fields.ClientKey, Fields.EngagementKey, Fields.TrackingDescriptionKey, Fields.ReminderDateUtc, Fields.BenefitKey,
                                                             Fields.ScheduledBenefitStatusKey, Fields.ApprovedDate, Fields.ApprovedStaffKey, Fields.ScheduledPhoneCallStatusKey, Fields.WithContactKey,
                                                             Fields.OfContactKey, Fields.AssignedStaffList, Fields.AssignedStaffIdList, Fields.TargetStartDateUtc, Fields.TargetCompleteDateUtc, Fields.PriorityKey,
                                                             Fields.TargetCompleteDateExclusiveUtc, Fields.IsAllDayEvent, Fields.CurrentDueDateUtc, Fields.CurrentDueDateExclusiveUtc, Fields.RemainingHours
                                                         });
        }

        /// <summary>
        /// Like ScheduleItemRelatedTables, but over every item with its IsOpenNow flag, not only
        /// open ones. It also keeps the staff assignment, qualification filter, IsOpenNow and
        /// budgeted hours columns.
        /// </summary>
        public static Expression ScheduleItemTableWithIsOpenNow(DateTime nowLocal)
        {
            return ScheduleItemTable(Entities.ScheduleItemWithIsOpenNow(nowLocal), new[]
                                                                                   {
                                                                                       Fields.ScheduleItemKey, Fields.ScheduleItemTypeKey, Fields.Description, Fields.ScheduleItemNote,
                                                                                       Fields.ScheduleItemSeriesKey, Fields.ActivityKey, Fields.ClientKey, Fields.EngagementKey,
                                                                                       Fields.TrackingDescriptionKey, Fields.ReminderDateUtc, Fields.BenefitKey, Fields.ScheduledBenefitStatusKey, Fields.ApprovedDate, Fields.ApprovedStaffKey,
                                                                                       Fields.ScheduledPhoneCallStatusKey, Fields.WithContactKey, Fields.OfContactKey, Fields.AssignedStaffList,
                                                                                       Fields.AssignedStaffIdList, Fields.StaffAssignmentMethodKey, Fields.StaffQualificationsFilterDescription, Fields.TargetStartDateUtc, Fields.PriorityKey, Fields.TargetCompleteDateUtc, Fields.TargetCompleteDateExclusiveUtc, Fields.TargetStartDateUtc, Fields.IsAllDayEvent, Fields.CurrentDueDateExclusiveUtc, Fields.CurrentDueDateUtc, Fields.RemainingHours, Fields.IsOpenNow,
                                                                                       Fields.BudgetedHours, Fields.StaffQualificationsFilterKey
                                                                                   });
        }

        /// <summary>
        /// Joins the given schedule item query with its related lookup tables (type, tracking description, priority, client, activity, engagement, project and task).
        /// </summary>
        /// <param name="topTable">The schedule item query serving as the basis.</param>
        /// <param name="topTableColumnsToKeep">The columns of the basis to keep.</param>
        /// <returns>An expression joining the basis and its related tables together.</returns>
        private static Expression ScheduleItemTable(Expression topTable, FieldReference[] topTableColumnsToKeep)
        {
            // Temporary column names for the two status descriptions. They are dropped once merged
            // into the tracking description.
            var phoneCallReference = new FieldReference("scheduled_phone_call_status__description");
            var benefitReference = new FieldReference("scheduled_benefit_status__description");
            // Extended below as a copy of the client ID column under the name ClientId plus
            // "_sortable".
            var sortable = new FieldReference(Fields.ClientId.Name + "_sortable");

            // Inner joins on type and priority drop items without a match. The tracking, status,
            // client, activity, engagement, project and task lookups are left joins. The tracking
            // description is replaced by a fixed string for meetings and education courses, and by
            // the status text for benefits and phone calls. For a Task, project number and
            // description come from the task's project; for a Project they come from its own
            // fields. The key columns used only for joining are dropped at the end.
            Expression scheduleItemRelatedTables =
                topTable.DropAllBut(topTableColumnsToKeep).Join(
                    Entities.ScheduleItemType.DropAllBut(Fields.ScheduleItemTypeKey, Fields.Description).Rename(Fields.Description, new FieldReference("schedule_item_type_description")),
                    Fields.ScheduleItemTypeKey).LeftJoin(Entities.TrackingDescription.DropAllBut(Fields.Description, Fields.TrackingDescriptionKey).Rename(Fields.Description, Fields.TrackingDescriptionDescription), Fields.TrackingDescriptionKey).LeftJoin(
                        Entities.ScheduledPhoneCallStatus.Rename(Fields.Description, phoneCallReference),
                        Fields.ScheduledPhoneCallStatusKey).LeftJoin(Entities.ScheduledBenefitStatus.Rename(
                            Fields.Description, benefitReference), Fields.ScheduledBenefitStatusKey).Redefine(
                                Fields.TrackingDescriptionDescription,
                                Expression.Case(
                                    Fields.ScheduleItemTypeKey.In(Enumerations.ScheduleItemType.Meeting, Enumerations.ScheduleItemType.EducationCourse), FacadeStrings.ManageStaff_MeetingAndEducationCourse_TrackingItemDescription, Fields.ScheduleItemTypeKey == Enumerations.ScheduleItemType.Benefit, benefitReference,
                                    Fields.ScheduleItemTypeKey == Enumerations.ScheduleItemType.PhoneCall, phoneCallReference, true, Fields.TrackingDescriptionDescription)).Drop(phoneCallReference, benefitReference).Join(
                                        Entities.Priority.DropAllBut(Fields.PriorityKey, Fields.Sort, Fields.Description).Rename(Fields.Description, Fields.PriorityDescription), Fields.PriorityKey).LeftJoin(
                                            Entities.Client.DropAllBut(Fields.ClientKey, Fields.ClientId, Fields.Description, Fields.Complexity).Rename(Fields.Description, Fields.GalsaVelscription),
                                            Fields.ClientKey).LeftJoin(
                                                Entities.Activity.DropAllBut(Fields.ActivityKey, Fields.ActivityId, new FieldReference(Fields.ActivityId.Name + "_sortable"), Fields.Description).Rename(Fields.Description, Fields.ActivityDescription),
                                                Fields.ActivityKey).LeftJoin(
                                                    Entities.Engagement.DropAllBut(Fields.EngagementKey, Fields.EngagementTemplateKey, Fields.Description,
                                                                                   Fields.EngagementTemplateEngagementTemplateId,
                                                                                   new FieldReference(Fields.EngagementTemplateEngagementTemplateId.Name + "_sortable"))
                                                                   .Rename(Fields.Description,
                                                                           Fields.EngagementDescription),
                                                    Fields.EngagementKey).LeftJoin(
                                                        new PhysicalTableReference(Entities.Project.Name)
                                                            .DropAllBut(Fields.ScheduleItemKey,
                                                                        Fields.ProjectKey, Fields.ProjectNumber), Fields.ScheduleItemKey)
                                       .LeftJoin(new PhysicalTableReference(Entities.Task.Name)
                                                    .DropAllBut(Fields.ScheduleItemKey, Fields.ProjectKey,
                                                                Fields.CompletionOrder).Join(new PhysicalTableReference(Entities.Project.Name)
                                                                                                 .DropAllBut(Fields.ProjectKey, Fields.ProjectNumber,
                                                                                                             Fields.ScheduleItemKey)
                                                                                                 .Join(new PhysicalTableReference(Entities.ScheduleItem.Name)
                                                                                                       .DropAllBut(Fields.ScheduleItemKey,
                                                                                                                   Fields.Description), Fields.ScheduleItemKey)
                                                                                                 .DropAllBut(Fields.ProjectKey, Fields.ProjectNumber, Fields.Description)
                                                                                       , Fields.ProjectKey)
                                                                .Rename(new FieldReference[] {Fields.ProjectKey, new FieldReference("task__project_KEY"),
                                                                                              Fields.ProjectNumber, new FieldReference("task__project_number"),
                                                                                              Fields.Description, new FieldReference("task__project_description")}),
                                               Fields.ScheduleItemKey)
                        .Redefine(Fields.ProjectNumber, Expression.IfThenElse((Fields.ScheduleItemTypeKey == Enumerations.ScheduleItemType.Task),
                                                                                new FieldReference("task__project_number"),
                                                                                Fields.ProjectNumber))
                                  .Extend(sortable, Fields.ClientId)
                                  .Extend(new FieldReference("project__description"), Expression.Case((Fields.ScheduleItemTypeKey == Enumerations.ScheduleItemType.Task), new FieldReference("task__project_description"), Fields.ScheduleItemTypeKey == Enumerations.ScheduleItemType.Project, Fields.Description))
                                  .Drop(Fields.TrackingDescriptionKey, Fields.Sort, Fields.ClientKey, Fields.ActivityKey, Fields.EngagementKey, Fields.EngagementTemplateKey);

            return scheduleItemRelatedTables;
        }

        /// <summary>
        /// Updates the details of a single schedule entry.
        /// </summary>
        /// <param name="dataService">The database where the schedule entry resides.</param>
        /// <param name="entry">The schedule entry to update.</param>
        /// <param name="updatedStaffKey">The new staff key value.</param>
        /// <param name="duration">The new duration value.</param>
        /// <param name="scheduled">The new scheduled value.</param>
        /// <param name="updatedStartTimeLocal">The new start time.</param>
        public static DataSet UpdateScheduleEntry([NotNull] ICommonDataService dataService, [NotNull] IScheduleItemKeyModel entry, int updatedStaffKey, int? duration,
                                                  int? scheduled, DateTime updatedStartTimeLocal)
        {
            // Loads at most the one entry (when it has a key) and the updated staff's assignment
            // on its item.
            DataSet scheduleEntries = GetScheduleEntryRows(dataService, new[]
                                                                        {
                                                                            entry
                                                                        }, updatedStaffKey);
            DataTable scheduleEntryTable = scheduleEntries.Tables["Schedule_Entry"];

            var scheduleEntryWrapper = new ScheduleEntryModel { DataService = dataService };

            // The entry is changed only when its row was found. Otherwise only missing assignments
            // are handled, and none are created because the entry table is empty.
            if (scheduleEntryTable.Rows.Count == 1)
            {
                scheduleEntryWrapper.DataSourceRow = scheduleEntryTable.Rows[0];
                scheduleEntryWrapper.StartLocal = updatedStartTimeLocal;
                scheduleEntryWrapper.StaffKey = updatedStaffKey;

                // Duration and Scheduled change only when given, so a null keeps the stored value
                // while the start and staff still move.
                if (duration != null)
                {
                    scheduleEntryWrapper.Duration = duration.Value;
                }

                if (scheduled != null)
                {
                    scheduleEntryWrapper.Scheduled = scheduled.Value;
                }
            }

            // Gives the updated staff an assignment on the entry's item if it lacks one, so the
            // moved entry and its assignment are saved together.
            CreateMissingAssignmentRows(dataService, scheduleEntries, updatedStaffKey);

            // Writes the entry change and any new assignment in one Update and returns the
            // service's result.
            return dataService.Update(scheduleEntryTable.DataSet);
        }
    }
}
