/*
 * Reads staff and schedule-item assignment data for a staff-assignment screen and writes
 * assignment changes back through one injected data service. GetStaff and GetStaffAssignments
 * build query expressions and return plain DataTables. CreateStaffTileModels and
 * CreateStaffAssignmentModels then turn those tables into tile and assignment models, reading the
 * column names the queries produce. Assign, both Reassign overloads and Unassign all go through
 * AssignInternal. It loads the affected assignment rows into an empty typed data set, deletes or
 * adds rows, renumbers ranks, switches a manually assigned schedule item to automatic and submits
 * everything in one Update. AssignToWorkQueue deletes every assignment of the given items and
 * marks them manual, while the static urgent-tab helpers pair preference-driven restrictions with
 * reason text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.DataService;
using TelveTro.Common.Dates;
using TelveTro.Common.Glossary;
using TelveTro.Common.Schema;
using TelveTro.Common.TypedDataSets;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Resources;
using TelveTro.Common.Glossary;
using JetBrains.Annotations;
using TelveTro.Practice.Presentation.View.CalendarControls;
using TelveTro.Practice.Presentation.View.CalendarControls;
using TelveTro.PracticeSchema.Enumerations;
using System.Data;
using TelveTro.Practice.Resources;
using JetBrains.Annotations;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema;
using TelveTro.Common.Collections;
using TelveTro.Common.DataService;
using TelveTro.Common.License;
using TelveTro.Practice.Core.Facade;
using TelveTro.PracticeSchema;
using TelveTro.Common.Dates;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using Settings = TelveTro.PracticeSchema.Settings;
using TelveTro.Practice.Core.Facade;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
  /// <summary>
  /// Apart from the data service, the only state is LastError, which only ClearRank sets; every
  /// other writer returns its error text instead.
  /// </summary>
  public class AssignmentsData
  {
    [NotNull]
    private readonly IDataService _dataService;

    public AssignmentsData([NotNull] IDataService dataService)
    {
      _dataService = dataService;
    }

    /// <summary>
    /// Returns a "Staff" table with the staff member's key, id and description, staff level id and
    /// description, supervisor id and description, and total_target_hours. Target hours are summed
    /// only when visibleColumns contains exactly "TargetHours"; otherwise the column is a constant
    /// zero, so CreateStaffTileModels can read it in both cases.
    /// </summary>
    [NotNull]
    public DataTable GetStaff([CanBeNull] Expression staffRestriction, int? staffLimit, DateRange? dateRange, [NotNull] IEnumerable<string> visibleColumns)
    {
      // The same field reference names the summed column in one branch and the zero column in the
      // other, so callers always get a column called total_target_hours.
      var totalTargetHours = new FieldReference("total_target_hours");
      Expression query;
      if (visibleColumns.Contains("TargetHours"))
      {
        // With no date range, all of a staff member's target-hour rows are summed. Staff with no
        // target-hour rows are kept by the left join in this branch and shown with zero hours.
        Expression staffTargetHoursRestriction = dateRange == null ? null : new Expression(Fields.TargetDate >= dateRange.Value.LowerInclusive & Fields.TargetDate < dateRange.Value.UpperExclusive);
        // Staff is re-read for the supervisor join with StaffKey renamed to SupervisorStaffKey, so
        // it matches on the supervisor's key, and with id and description renamed so they don't
        // collide with the staff member's own columns. staffRestriction is applied after all
        // joins.
        query = Entities.Staff.DropAllBut(Fields.SupervisorStaffKey, Fields.StaffId, Fields.StaffKey, Fields.StaffLevelKey, Fields.Description)
                             .LeftJoin(Entities.StaffTargetHours.Restrict(staffTargetHoursRestriction).DropAllBut(Fields.StaffKey, Fields.TargetHours).SummarizeBy(new[]{Fields.StaffKey}, totalTargetHours.DefinedAs(Expression.Sum(Fields.TargetHours))), Fields.StaffKey)
                             .Redefine(totalTargetHours, Expression.Coalesce(totalTargetHours, decimal.Zero))
                             .LeftJoin(Entities.StaffLevel.DropAllBut(Fields.StaffLevelKey, Fields.StaffLevelId, Fields.Description).Rename(Fields.Description, new FieldReference("staff_level_description")), Fields.StaffLevelKey)
                             .LeftJoin(Entities.Staff.DropAllBut(Fields.StaffKey, Fields.StaffId, Fields.Description).Rename(Fields.StaffKey, Fields.SupervisorStaffKey, Fields.StaffId, new FieldReference("supervisor_staff_id"), Fields.Description, new FieldReference("supervisor_description")), Fields.SupervisorStaffKey)
                             .Restrict(staffRestriction);
      }
      else
      {
        // Same joins as the other branch minus the target-hours summary, and here the zero
        // target-hours column is added after staffRestriction has been applied.
        query = Entities.Staff.DropAllBut(Fields.SupervisorStaffKey, Fields.StaffId, Fields.StaffKey, Fields.StaffLevelKey, Fields.Description)
                             .LeftJoin(Entities.StaffLevel.DropAllBut(Fields.StaffLevelKey, Fields.StaffLevelId, Fields.Description).Rename(Fields.Description, new FieldReference("staff_level_description")), Fields.StaffLevelKey)
                             .LeftJoin(Entities.Staff.DropAllBut(Fields.StaffKey, Fields.StaffId, Fields.Description).Rename(Fields.StaffKey, Fields.SupervisorStaffKey, Fields.StaffId, new FieldReference("supervisor_staff_id"), Fields.Description, new FieldReference("supervisor_description")), Fields.SupervisorStaffKey)
                             .Restrict(staffRestriction)
                             .Extend(totalTargetHours, decimal.Zero);
      }

      // A null limit returns every matching staff member; otherwise, for example, a limit of 50
      // keeps the 50 rows with the highest StaffId in descending order.
      if (staffLimit != null)
        query = query.Limit((int)staffLimit, Expression.Descending(Fields.StaffId));

      return _dataService.QueryTable("Staff", query);
    }

    /// <summary>
    /// Returns one staff member's assignments to open schedule items, joined with the schedule
    /// item's related tables and cut to limit rows in the screen's sort order. Local-time target
    /// columns are added for CreateStaffAssignmentModels to read.
    /// </summary>
    [NotNull]
    public DataTable GetStaffAssignments(int staffKey, DateTimeRange? scheduleItemDateRangeLocal, [CanBeNull] ApplyFilterEventArgs applyFilterEventArgs, int limit, [NotNull] IEnumerable<SortElement> sortElements)
    {
      // Both restriction helpers are evaluated against TrainingDateOverride.Instance.Now rather
      // than the system clock, and the helper chosen depends only on whether a local date range
      // was given.
      Expression scheduleItemRestriction = scheduleItemDateRangeLocal != null
                                             ? TelveTro.PracticeSchema.Entities.ScheduleItemWithinRangeOrOpenBefore(TrainingDateOverride.Instance.Now, (DateTimeRange)scheduleItemDateRangeLocal)
                                             : TelveTro.PracticeSchema.Entities.ScheduleItemWithIsOpenNow(TrainingDateOverride.Instance.Now);

      // A null filter argument means only the date restriction applies; otherwise the screen's
      // search filter narrows the schedule items further.
      if (applyFilterEventArgs != null)
      {
        Expression filterRestriction = FilterTools.BuildSearchFilterRestriction(_dataService, Fields.ScheduleItemKey, applyFilterEventArgs);
        scheduleItemRestriction = scheduleItemRestriction.Restrict(filterRestriction);
      }

      // Exclude project and task schedule items if Project Management add-on modules are not purchased
      var excludeProjectManagementItems = _dataService.License.IsProjectManagementEnabled
                              ? null
                              : Fields.ScheduleItemTypeKey.NotIn(ScheduleItemType.Project, ScheduleItemType.Task);

      // Negative assigned hours are clamped to zero (e.g. -2.5 becomes 0) before the join. The
      // inner join on ScheduleItemKey, restricted to staffKey, keeps only items this staff member
      // is assigned to, and Limit keeps the first limit rows in sortElements order.
      var query = ScheduleItemData.ScheduleItemRelatedTables(scheduleItemRestriction.Restrict(Fields.IsOpenNow == true & excludeProjectManagementItems))
                                  .Join(Entities.ScheduleItemAssignment.Redefine(Fields.ScheduleItemAssignmentAssignedHours, Expression.IfThenElse(Fields.ScheduleItemAssignmentAssignedHours < 0, decimal.Zero, Fields.ScheduleItemAssignmentAssignedHours))
                                                                       .DropAllBut(Fields.ScheduleItemAssignmentKey, Fields.BudgetedHours, Fields.StaffKey, Fields.ScheduleItemKey, Fields.ScheduleItemAssignmentRank, Fields.ScheduleItemAssignmentAssignedHours, Fields.BudgetedBasedOnTasks, Fields.TaskAssignedCount, Fields.ScheduleItemAssignmentActiveRank)
                                                                       .Restrict(Fields.StaffKey == staffKey), Fields.ScheduleItemKey)
                                  .Limit(limit, sortElements.ToOrderingListElements());

      // The ordering is passed again so the returned rows come back in the same order the limit
      // used.
      var results = _dataService.QueryTable("Schedule_Item_Assignment", query, sortElements.ToOrderingListElements());

      // The local column is only added when the UTC column came back, and IsAllDayEvent is passed
      // so AddLocalTimeColumn receives the all-day column alongside the UTC one.
      if (results.Columns.Contains(Fields.TargetStartDateUtc.Name))

        TelveTro.PracticeSchema.TableModules.ScheduleItemDateInfo.AddLocalTimeColumn(
          results.Columns[Fields.TargetStartDateUtc.Name],
          results.Columns[Fields.IsAllDayEvent.Name],
          "target_start_date_local");

      // Same conversion for the target complete date, giving the target_complete_date_local column
      // read by CreateStaffAssignmentModels.
      if (results.Columns.Contains(Fields.TargetCompleteDateUtc.Name))
        TelveTro.PracticeSchema.TableModules.ScheduleItemDateInfo.AddLocalTimeColumn(
          results.Columns[Fields.TargetCompleteDateUtc.Name],
          results.Columns[Fields.IsAllDayEvent.Name],
          "target_complete_date_local");
      return results;
    }

    /// <summary>
    /// Loads one assignment row, writes 9999999 as its rank and saves it. It returns false with
    /// LastError set when the row is missing or the update reports errors.
    /// </summary>
    public bool ClearRank(int scheduleItemAssignmentKey)
    {
      // Reset first, so a successful call leaves an empty string rather than a previous error.
      LastError = String.Empty;

      var row = _dataService.QueryRow(TelveTro.PracticeSchema.Entities.ScheduleItemAssignment
                .Restrict(Fields.ScheduleItemAssignmentKey == scheduleItemAssignmentKey));

      if (row == null)
      {
        LastError = Strings.ManageStaff_ContextMenuItem_RankClearRowNotFoundError;
        return false;
      }

      // ImportRow copies the row with its row state, so after the rank is set the row is Modified
      // and Update saves it as a change, not an insert. Rows[0] is the imported row because the
      // typed table starts empty.
      DataSet dataSet = ScheduleItemAssignmentEntity.Instance.GetEmpty();

      DataTable table = dataSet.Tables["Schedule_Item_Assignment"];
      table.ImportRow(row);
      table.Rows[0][ScheduleItemAssignmentEntity.ScheduleItemAssignmentRank] = 9999999;

      // Only the first row error is kept in LastError, and the method returns true only when the
      // returned set has no errors.
      DataSet updatedRows = _dataService.Update(dataSet);
      if (updatedRows.HasErrors)
        LastError = updatedRows.GetFirstError();
      return !updatedRows.HasErrors;
    }

    /// <summary>
    /// Moves the given assignment to toStaffModel's staff. When the assignment has a user rank, the
    /// target staff's ranked keys are split around the moved assignment's key so the new row takes
    /// that position. Without a user rank both lists are null and the new row gets the unranked
    /// value.
    /// </summary>
    [CanBeNull]
    public string Reassign([NotNull] AssignmentModel assignment, [NotNull] StaffTileModel toStaffModel)
    {
      // Both lists are deferred LINQ queries over toStaffModel.Assignments, enumerated only inside
      // AssignInternal when ranks are written.
      IEnumerable<int> higherRankedScheduleItemAssignmentKeys = assignment.UserRank != null ? GetHigherRankedScheduleItemAssignmentKeys(assignment, toStaffModel) : null;
      IEnumerable<int> lowerRankedScheduleItemAssignmentKeys = assignment.UserRank != null ? GetLowerRankedScheduleItemAssignmentKeys(assignment, toStaffModel) : null;
      return AssignInternal(assignment.ScheduleItemAssignmentKey, assignment.ScheduleItemKey, toStaffModel.StaffKey,
        higherRankedScheduleItemAssignmentKeys,
        lowerRankedScheduleItemAssignmentKeys);
    }

    /// <summary>
    /// Yields ranked keys in rank order starting at the moved assignment's own key and including
    /// it; if that key isn't in the list, nothing is yielded.
    /// </summary>
    private static IEnumerable<int> GetLowerRankedScheduleItemAssignmentKeys(AssignmentModel assignment, StaffTileModel toStaffModel)
    {
        return toStaffModel.Assignments
                           .Where(asAssignment => asAssignment.UserRank != null)
                           .OrderBy(asAssignment => asAssignment.UserRank)
                           .Select(asAssignment => asAssignment.ScheduleItemAssignmentKey)
                           .SkipWhile(key => key != assignment.ScheduleItemAssignmentKey);
    }

    /// <summary>
    /// Yields ranked keys strictly before the moved assignment's key; if that key isn't present,
    /// all ranked keys are yielded, which puts the new row last.
    /// </summary>
    private static IEnumerable<int> GetHigherRankedScheduleItemAssignmentKeys(AssignmentModel assignment, StaffTileModel toStaffModel)
    {
        return toStaffModel.Assignments
                           .Where(asAssignment => asAssignment.UserRank != null)
                           .OrderBy(asAssignment => asAssignment.UserRank)
                           .Select(asAssignment => asAssignment.ScheduleItemAssignmentKey)
                           .TakeWhile(key => key != assignment.ScheduleItemAssignmentKey);
    }

    /// <summary>
    /// Adds a new assignment of the schedule item to the staff member with no ranking lists, so it
    /// gets the unranked value. A manually assigned item is switched to automatic.
    /// </summary>
    [CanBeNull]
    public string Assign(int scheduleItemKey, int toStaffKey)
    {
      return AssignInternal(null, scheduleItemKey, toStaffKey, null, null);
    }

    /// <summary>
    /// Same as Assign, but every loaded assignment of that schedule item is deleted first,
    /// including any the target staff already had for it, before the new row is added.
    /// </summary>
    public string Reassign(int scheduleItemKey, int toStaffKey)
    {
      return AssignInternal(null, scheduleItemKey, toStaffKey, null, null, true);
    }

    /// <summary>
    /// Gives consecutive ranks from 1 in sequence order. A key whose row isn't in the table is
    /// skipped without using up a rank, and DataTable.Select leaves out deleted rows by default, so
    /// a key deleted earlier is skipped too.
    /// </summary>
    private static void UpdateScheduleItemAssignmentRanks([NotNull] IEnumerable<int> scheduleItemAssignmentKeys, [NotNull] DataTable table)
    {
      int rank = 1;
      foreach (int key in scheduleItemAssignmentKeys)
      {
        var row = table.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", ScheduleItemAssignmentEntity.ScheduleItemAssignmentKey, key));
        if (row.Length == 1)
        {
          row[0][ScheduleItemAssignmentEntity.ScheduleItemAssignmentRank] = rank;
          // checked makes a rank overflow throw rather than wrap.
          rank = checked(rank + 1);
        }
      }
    }

    /// <summary>
    /// Passes no staff and no schedule item, so AssignInternal loads only this assignment row,
    /// deletes it and adds no new row. The schedule item's assignment method is left unchanged.
    /// </summary>
    [CanBeNull]
    public string Unassign([NotNull] AssignmentModel assignment)
    {
      return AssignInternal(assignment.ScheduleItemAssignmentKey, null, null, assignment.Staff.Assignments.Select(a => a.ScheduleItemAssignmentKey), Enumerable.Empty<int>());
    }

    /// <summary>
    /// Returns null on success or the glossary-translated first error. Deletions, the new row, rank
    /// changes and the schedule-item method change are all submitted in a single Update call.
    /// </summary>
    [CanBeNull]
    private string AssignInternal(int? fromScheduleItemAssignmentKey, int? fromScheduleItemKey, int? toStaffKey, [CanBeNull] IEnumerable<int> higherRankedScheduleItemAssignmentKeys, [CanBeNull] IEnumerable<int> lowerRankedScheduleItemAssignmentKeys, bool deleteExistingAssignments = false)
    {
      // Starts from the target staff's rows, or a false constant when there is no target, so the
      // later |= terms can widen the load.
      Expression restriction = toStaffKey.HasValue ? Fields.StaffKey == toStaffKey.Value : new Expression(false);

      if (fromScheduleItemAssignmentKey.HasValue)
        restriction |= Fields.ScheduleItemAssignmentKey == fromScheduleItemAssignmentKey.Value;

      // deleteExistingAssignments needs fromScheduleItemKey; .Value throws when it is null.
      if (deleteExistingAssignments)
        restriction |= Fields.ScheduleItemKey == fromScheduleItemKey.Value;

      DataSet dataSet = ScheduleItemAssignmentEntity.Instance.GetEmpty();
      DataTable table = dataSet.Tables["Schedule_Item_Assignment"];

      // The query is trimmed to the typed table's columns so Merge fills the table's existing
      // schema.
      dataSet.Merge(_dataService.QueryTable("Schedule_Item_Assignment", TelveTro.PracticeSchema.Entities.ScheduleItemAssignment.Restrict(restriction).DropAllBut(FieldReference.FromDataTable(table))));

      // Find uses the typed table's primary key; deleting the source row makes Update remove that
      // assignment.
      var row = table.Rows.Find(fromScheduleItemAssignmentKey);
      if (row != null)
        row.Delete();

      // This deletes only the loaded rows of the schedule item being reassigned; the target staff's
      // assignments to other schedule items, also matched by staff key, are kept.
      if (deleteExistingAssignments)
      {
        foreach (var r in table.AsEnumerable())
          if (r.RowState != DataRowState.Deleted && r.Field<int>(ScheduleItemAssignmentEntity.ScheduleItemKey) == fromScheduleItemKey.Value)
            r.Delete();
      }

      int? newKey = null;
      var newRow = table.NewRow();
      if (toStaffKey.HasValue && fromScheduleItemKey.HasValue)
      {
        // The key is allocated before saving so the new row can be placed in the rank sequence by
        // key.
        newKey = _dataService.AllocateUniqueIdentifier(ScheduleItemAssignmentEntity.Instance);

        newRow[ScheduleItemAssignmentEntity.ScheduleItemAssignmentKey] = newKey;
        newRow[ScheduleItemAssignmentEntity.ScheduleItemKey] = fromScheduleItemKey;
        newRow[ScheduleItemAssignmentEntity.StaffKey] = toStaffKey;
        table.Rows.Add(newRow);
      }

      // Example: target ranked keys 10, 20 and 30 with 20 being moved gives higher 10 and lower
      // 20, 30, so the sequence is 10, new, 20, 30. Row 20 was loaded by key and deleted, so
      // Select skips it, and the ranks become 10→1, new→2, 30→3.
      if (higherRankedScheduleItemAssignmentKeys != null && lowerRankedScheduleItemAssignmentKeys != null)
      {
        UpdateScheduleItemAssignmentRanks(higherRankedScheduleItemAssignmentKeys.Concat(newKey == null ? Enumerable.Empty<int>() : new[] {(int)newKey}).Concat(lowerRankedScheduleItemAssignmentKeys), table);
      }
      else if (toStaffKey.HasValue)
      {
        // No ranking was supplied, so the new assignment gets no rank (999999999)
        newRow[ScheduleItemAssignmentEntity.ScheduleItemAssignmentRank] = 999999999;
      }

      // The schedule item is read only when it is manual and matches the key, so an automatic item
      // yields no rows and the loop below changes nothing.
      if (fromScheduleItemKey.HasValue)
      {
        // We need to read the Schedule Item entity, as well, so that we can check it's staff assignment method
        var restrictToType2Tasks = TelveTro.PracticeSchema.Entities.ScheduleItem.Restrict(Fields.StaffAssignmentMethodKey == (int)StaffAssignmentMethod.Manual).Restrict(Fields.ScheduleItemKey == fromScheduleItemKey.Value);
        // Merging the empty schema first makes sure the "Schedule_Item" table exists even when the
        // query returns no rows, so the lookup below doesn't fail.
        dataSet.Merge(ScheduleItemEntity.Instance.GetEmpty());
        dataSet.Merge(_dataService.QueryTable("Schedule_Item", restrictToType2Tasks));

        // Switch manually assigned schedule items to automatic assignment
        foreach (var r in dataSet.Tables["Schedule_Item"].AsEnumerable())
          r[ScheduleItemEntity.StaffAssignmentMethodKey] = (int)StaffAssignmentMethod.Automatic;
      }

      var updateResult = _dataService.Update(dataSet);
      if (!updateResult.HasErrors)
        return null;
      // Errors go through GlossaryTerms before they are returned to the caller.
      return GlossaryTerms.Instance.Translate(updateResult.GetFirstError());
    }

    /// <summary>
    /// Loads every assignment and schedule item for the given keys in one QueryTables call, deletes
    /// all of those assignments and marks each item manual. It returns null on success or the
    /// translated first error.
    /// </summary>
    public string AssignToWorkQueue([NotNull] IEnumerable<int> scheduleItemKeys)
    {
      // The keys are wrapped in a DataTable so they can be used as an In list, and the same
      // restriction serves both queries.
      var restriction = Fields.ScheduleItemKey.In(new Expression(scheduleItemKeys.ToDataTable()));
      var assignmentQuery = new TableQuery("Schedule_Item_Assignment", TelveTro.PracticeSchema.Entities.ScheduleItemAssignment.Restrict(restriction));
      var scheduleItemQuery = new TableQuery("Schedule_Item", TelveTro.PracticeSchema.Entities.ScheduleItem.Restrict(restriction));
      var dataSet = _dataService.QueryTables(new[] { assignmentQuery, scheduleItemQuery });

      foreach (var item in dataSet.Tables["Schedule_Item_Assignment"].AsEnumerable())
        item.Delete();

      foreach (var item in dataSet.Tables["Schedule_Item"].AsEnumerable())
        item[ScheduleItemEntity.StaffAssignmentMethodKey] = StaffAssignmentMethod.Manual;

      var updateResult = _dataService.Update(dataSet);
      if (!updateResult.HasErrors)
        return null;
      return GlossaryTerms.Instance.Translate(updateResult.GetFirstError());
    }

    /// <summary>
    /// Only ClearRank writes this; the other writers report errors through their return value.
    /// </summary>
    public string LastError { get; private set; }

    /// <summary>
    /// A lazy iterator: each enumeration builds new model objects from the rows of a GetStaff
    /// table. Direct casts need staff_KEY, description and staff_id to be non-null, while
    /// Field&lt;string&gt; returns null for the DBNull values that the level and supervisor left
    /// joins can leave.
    /// </summary>
    [NotNull]
    public static IEnumerable<StaffTileModel> CreateStaffTileModels([NotNull] TileViewModel tileViewModel, [NotNull] DataTable table, bool isQualifiedStaff)
    {
      foreach (DataRow row in table.Rows)
        yield return new StaffTileModel((int)row["staff_KEY"], (string)row["description"])
        {
            StaffId = (string)row["staff_id"],
            StaffLevelId = row.Field<string>(StaffLevelEntity.StaffLevelId),
            SupervisorId = row.Field<string>("supervisor_staff_id"),
            SupervisorDescription = row.Field<string>("supervisor_description"),
            AssignedHours = 0.0M,
            TargetHours = row.Field<decimal>("total_target_hours"),
            Parent = tileViewModel,
            DataService = tileViewModel.DataService,
        };
    }

    /// <summary>
    /// Builds the models eagerly into a list from a GetStaffAssignments table. The rank and the
    /// other non-nullable Field&lt;T&gt; columns must be non-null, or the read throws.
    /// </summary>
    [NotNull]
    public static IEnumerable<AssignmentModel> CreateStaffAssignmentModels([NotNull] StaffTileModel staffTileModel, [NotNull] DataTable table)
    {
      List<AssignmentModel> list = new List<AssignmentModel>();
      foreach (DataRow row in table.Rows)
      {
        int scheduleItemKey = row.Field<int>(ScheduleItemEntity.ScheduleItemKey);
        int scheduleItemAssignmentKey = row.Field<int>(ScheduleItemAssignmentEntity.ScheduleItemAssignmentKey);
        string description = row.Field<string>(ScheduleItemEntity.Description);
        int rank = row.Field<int>(ScheduleItemAssignmentEntity.ScheduleItemAssignmentRank);

        var scheduleItemTypeKey = row.Field<ScheduleItemType>(ScheduleItemEntity.ScheduleItemTypeKey);
        // For tasks the project number comes from the task's own project column; for other item
        // types it comes from the joined project.
        int? projectNumber = scheduleItemTypeKey == ScheduleItemType.Task ? row.Field<int?>("task__project_number") : row.Field<int?>(ProjectEntity.ProjectNumber);
        var model = new AssignmentModel(scheduleItemKey, description, staffTileModel, scheduleItemAssignmentKey)
        {
            TaskProjectNumber = row.Field<int?>("task__project_number"),
            TaskCount = row.Field<int>(ScheduleItemAssignmentEntity.TaskAssignedCount),
            AssignedHoursCore = row.Field<decimal>(ScheduleItemAssignmentEntity.ScheduleItemAssignmentAssignedHours),
            BudgetedBasedOnTasks = row.Field<bool>(ScheduleItemAssignmentEntity.BudgetedBasedOnTasks),
            ProjectNumber = projectNumber,
            ProjectDescription = row.Field<string>("project__description"),
            DatabaseRank = rank,
            ScheduleItemTypeKey = row.Field<int>(ScheduleItemEntity.ScheduleItemTypeKey),
            ClientId = row.Field<string>("client_id"),
            ClientSort = row.Field<string>(Fields.GalsaVelscription.Name),
            ClientComplexity = row.Field<int?>(ClientEntity.Complexity),
            BudgetedHours = row.Field<decimal>(ScheduleItemEntity.BudgetedHours),
            PriorityDescription = row.Field<string>(Fields.PriorityDescription.Name),
            TrackingDescription = row.Field<string>(Fields.TrackingDescriptionDescription.Name),
            TargetStartDateLocal = row.Field<DateTime?>("target_start_date_local"),
            TargetCompleteDateLocal = row.Field<DateTime?>("target_complete_date_local"),
            ActivityId = row.Field<string>(ActivityEntity.ActivityId),
            ActivityDescription = row.Field<string>(Fields.ActivityDescription.Name),
            ScheduleItemTypeDescription = GlossaryTerms.Instance.Translate(row.Field<string>("schedule_item_type_description")),
            EngagementDescription = row.Field<string>(Fields.EngagementDescription.Name),
            EngagementId = row.Field<string>(Fields.EngagementTemplateEngagementTemplateId.Name),
            Note = row.Field<string>(Fields.ScheduleItemNote.Name),
            AssignedStaffIdList = row.Field<string>(Fields.AssignedStaffIdList.Name),
            AssignedStaffList = row.Field<string>(Fields.AssignedStaffList.Name)
        };
        // UserRank stays unset when there is no active rank. Reassign then skips ranking, and the
        // rank-list helpers leave this assignment out.
        if (!row.IsNull(ScheduleItemAssignmentEntity.ScheduleItemAssignmentActiveRank))
        {
          model.UserRank = (int)row[ScheduleItemAssignmentEntity.ScheduleItemAssignmentActiveRank];
        }

        list.Add(model);
      }

      return list;
    }

    /// <summary>
    /// Returns one restriction and reason-text pair for each enabled urgent preference, in the
    /// order checked here. The list is empty when none are enabled.
    /// </summary>
    internal static IEnumerable<Tuple<Expression, string>> UrgentTabScheduleItemRestriction(IDataService dataService)
    {
      List<Tuple<Expression, string>> list = new List<Tuple<Expression, string>>();
      DateTime now = TrainingDateOverride.Instance.Now;
      DateTime utc = now.ToUniversalTime();
      DateTime date = now.Date;
      // A null prefixed key is what counts as unassigned or unscheduled in the restrictions below.
      FieldReference assignedItemKey = Fields.ScheduleItemKey.Prefix("assigned__");
      FieldReference scheduledItemKey = Fields.ScheduleItemKey.Prefix("scheduled__");
      Expression unassigned = assignedItemKey.IsNull();
      Expression unscheduled = scheduledItemKey.IsNull();
      Expression isAllDay = Expression.Constant(Fields.IsAllDayEvent == true);
      Expression highPriority = Expression.Constant(Fields.PriorityKey == Priority.MostImportant);

      if (Settings.UserPreferences.Instance.UrgentHighPriorityUnassigned)
        list.Add(Tuple.Create(highPriority & unassigned, Strings.ManageStaff_UrgentReason_HighPriorityNotAssigned));

      if (Settings.UserPreferences.Instance.UrgentHighPriorityUnscheduled)
        list.Add(Tuple.Create(highPriority & unscheduled, Strings.ManageStaff_UrgentReason_HighPriorityNotScheduled));

      // All-day items count as past start if they start before the beginning of tomorrow; timed
      // items count only if they start before the current UTC instant. Example: on day D with utc
      // at 13:00, an all-day item on D matches, but a timed item at 15:00 UTC does not. The Max
      // comparison is a coarse bound ahead of the precise check.
      Expression pastTargetStart = Fields.TargetStartDateUtc < DateTimeTools.Max(new[] { date.AddDays(1), utc })
                                 & (isAllDay & Fields.TargetStartDateUtc < date.AddDays(1) | !isAllDay & Fields.TargetStartDateUtc < utc);

      if (Settings.UserPreferences.Instance.UrgentTargetStartPastUnassigned)
        list.Add(Tuple.Create(pastTargetStart & unassigned, Strings.ManageStaff_UrgentReason_PastTargetStartNotAssigned));

      if (Settings.UserPreferences.Instance.UrgentTargetStartPastUnscheduled)
        list.Add(Tuple.Create(pastTargetStart & unscheduled, Strings.ManageStaff_UrgentReason_PastTargetStartNotScheduled));

      // No lower bound and an upper bound of now: anything due up to this moment counts as past
      // due.
      if (Settings.UserPreferences.Instance.UrgentPastDue)
        list.Add(Tuple.Create(BuildPastDueRestriction(null, now), Strings.ManageStaff_UrgentReason_PastDue));

      // The upper bound is the start of day D+1+N. For example, N=2 on day D gives D+3 00:00, so
      // items due up to the end of D+2 match.
      if (Settings.UserPreferences.Instance.UrgentDueWithinUnassigned)
        list.Add(Tuple.Create(unassigned & BuildPastDueRestriction(now, date.AddDays(1 + Settings.UserPreferences.Instance.UrgentDueWithinUnassignedDays)), StringFormatter.Format(Strings.ManageStaff_UrgentReason_DueWithinAndNotAssigned, Formatter.FormatInteger(Settings.UserPreferences.Instance.UrgentDueWithinUnassignedDays, Formatter.CurrentCulture, true))));
      if (Settings.UserPreferences.Instance.UrgentDueWithinUnscheduled)
        list.Add(Tuple.Create(unscheduled & BuildPastDueRestriction(now, date.AddDays(1 + Settings.UserPreferences.Instance.UrgentDueWithinUnscheduledDays)), StringFormatter.Format(Strings.ManageStaff_UrgentReason_DueWithinAndNotScheduled, Formatter.FormatInteger(Settings.UserPreferences.Instance.UrgentDueWithinUnscheduledDays, Formatter.CurrentCulture, true))));

      // Remaining hours are multiplied by 60 before comparing, e.g. 2 remaining hours compare
      // against 120.
      if (Settings.UserPreferences.Instance.UrgentOverscheduled)
        list.Add(Tuple.Create(Expression.Constant(Fields.ScheduleItemTypeKey.NotIn(Expression.ToArray(ScheduleItemTypes.ThatHasMatchingScheduleEntry.ToArray())) & Fields.ScheduleEntryScheduledWithinRange > Fields.RemainingHours * 60), Strings.ManageStaff_UrgentReason_Overscheduled));

      // The saved filter is loaded into a fresh configuration set; if no filter row is found for
      // the key, no restriction is added.
      if (Settings.UserPreferences.Instance.UrgentFilterKey != null)
      {
        FilterProvider filterProvider = new FilterProvider(dataService);
        FilterConfigurationDataSet dataSet = new FilterConfigurationDataSet();
        filterProvider.RefreshFilter(dataSet);
        filterProvider.LoadFilter(dataSet, Settings.UserPreferences.Instance.UrgentFilterKey.Value);
        FilterConfigurationDataSet.FilterRow filterRow = dataSet.Filter.FindByFilterID(Settings.UserPreferences.Instance.UrgentFilterKey.Value);
        if (filterRow != null)
          list.Add(Tuple.Create(Fields.ScheduleItemKey.In(dataService.FilterToExpression(filterRow).DropAllBut(Fields.ScheduleItemKey)), StringFormatter.Format(Strings.ManageStaff_UrgentReason_MatchesFilterCondition, filterRow.Description)));
      }
      return list;
    }

    /// <summary>
    /// Projects are compared on CurrentDueDateExclusiveUtc against dates. Other items use
    /// TargetCompleteDateExclusiveUtc: all-day items against dates and timed items against UTC
    /// instants. When lowerLocal is null the lower-bound terms are null, which is how the plain
    /// past-due reason is called.
    /// </summary>
    private static Expression BuildPastDueRestriction(DateTime? lowerLocal, DateTime upperLocal)
    {
      Expression isProject = Expression.Constant(Fields.ScheduleItemTypeKey == ScheduleItemType.Project);
      Expression isAllDay = Expression.Constant(Fields.IsAllDayEvent == true);
      // Example with upperLocal = now at D 14:00: upperDate is D 00:00, so an all-day item or
      // project whose exclusive due date is D or earlier matches, and a timed item matches once
      // its exclusive due instant is at or before now in UTC.
      DateTime upperDate = upperLocal.Date;
      DateTime upperUtc = upperLocal.ToUniversalTime();

      // For projects:
      // - Current due date is after the lower date, and not later than the upper date
      Expression projectRule = (lowerLocal.HasValue ? Fields.CurrentDueDateExclusiveUtc > lowerLocal.Value.Date : null)
                          & Fields.CurrentDueDateExclusiveUtc <= upperDate;

      // For other schedule items
      // - Local target complete date is not later than the upper bound (after conversion to UTC/local equivalents)
      // - Local target complete date is greater than the lower bound (after conversion to UTC/local equivalents)
      // - For all-day: converted to local date is exclusively after lower date, and not later than upper date
      // - For not-all-day: converted to local date/datetime is exclusively after lower date/datetime, and not later than upper datetime
      Expression nonProjectRule = Fields.TargetCompleteDateExclusiveUtc <= DateTimeTools.Max(new[] { upperDate, upperUtc })
                             & (lowerLocal.HasValue ? Fields.TargetCompleteDateExclusiveUtc > DateTimeTools.Min(new[] { lowerLocal.Value.Date, lowerLocal.Value.ToUniversalTime() }) : null)
                             & (isAllDay & (lowerLocal.HasValue ? Fields.TargetCompleteDateExclusiveUtc > lowerLocal.Value.Date : null) & Fields.TargetCompleteDateExclusiveUtc <= upperDate
                                | !isAllDay & (lowerLocal.HasValue ? Fields.TargetCompleteDateExclusiveUtc > lowerLocal.Value.ToUniversalTime() : null) & Fields.TargetCompleteDateExclusiveUtc <= upperUtc);

      // The item type picks which rule applies, so each row is tested by exactly one of the two
      // rules.
      return isProject & projectRule | !isProject & nonProjectRule;
    }
  }
}
