/*
 * Builds query expressions for calendar views of schedule items and schedule entries, and turns
 * their result rows into display text. Each query builder starts from an item or entry source and
 * trims entities to the needed columns with DropAllBut. It then attaches project, task, client and
 * category data through joins keyed on ScheduleItemKey, ClientKey or CalendarCategoryKey, and
 * filters last with Restrict. Column names that would clash are renamed into shared FieldReference
 * aliases, and the description methods read those same aliases by name, so a query and the
 * formatter that consumes its rows must agree on the alias set. Two methods run their expressions
 * at once through ServiceManager.CurrentDataService and return a DataTable; the rest return
 * expressions for callers to run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Dates;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.View.CalendarControls
{
    /// <summary>
    /// Holds no mutable state: its only fields are four read-only alias references, so the methods
    /// need no setup and no particular call order.
    /// </summary>
    public static class CalendarScheduleItem
    {
        /// <summary>
        /// Runs SingleScheduleItemStaffExpression for one item and the given staff and returns the
        /// rows as a table. No date filter is applied, so the item key and staff list alone decide
        /// which rows come back. The integer and the method name are handed to QueryTable as given.
        /// </summary>
        public static DataTable GetUpdatedScheduleItemsForStaffCalendarByTargetDates(int scheduleItemKey,
            IEnumerable<int> staffKeys)
        {
            Expression expr = SingleScheduleItemStaffExpression(scheduleItemKey, staffKeys);

            DataTable tbl = ServiceManager.CurrentDataService.QueryTable(expr,
                37,
                "GetUpdatedScheduleItemsForStaffCalendarByTargetDates");

            return tbl;
        }

        /// <summary>
        /// Re-reads a single schedule item through SingleClientExpression, with all of its
        /// ScheduleItem columns plus project and task data, and returns it as a table. Like the
        /// staff variant, it filters only by key and not by dates.
        /// </summary>
        public static DataTable GetUpdatedScheduleItemsByTargetDatesForClientCalendar(int scheduleItemKey)
        {
            Expression expr = SingleClientExpression(scheduleItemKey);

            DataTable tbl = ServiceManager.CurrentDataService.QueryTable(expr,
                51,
                "GetUpdatedScheduleItemsByTargetDatesForClientCalendar");

            return tbl;
        }

        /// <summary>
        /// Selects a client's schedule items for the target-date client view. Rows carry the target
        /// and due date columns and the open and all-day flags. Project and task columns come from
        /// left joins, so they stay null for items of other types. No Client join is made, so these
        /// rows have no galsavelscription column.
        /// </summary>
        public static Expression ClientExpressionTargets(DateTime startDate, DateTime endDate, int clientKey,
            List<Expression> scheduleItemTypes, int? scheduleItemKey)
        {
            // Because == binds tighter than &, this reads (ClientKey == clientKey) & (type In
            // list). The optional key is then ANDed on, which narrows the result to one item when
            // it is supplied.
            Expression whereClause = Fields.ClientKey == clientKey & Fields.ScheduleItemTypeKey.In(scheduleItemTypes);
		    if (scheduleItemKey.HasValue)
			    whereClause &= Fields.ScheduleItemKey == scheduleItemKey.Value;

            // endDate is pushed one whole day forward before it goes to
            // ScheduleItemWithinRangeOrOpenBefore, so a request ending on day D reaches to D + 1.
            // The current time from TrainingDateOverride is passed in unconverted, alongside the
            // range. Project and Task both expose ProjectTemplateProjectTemplateId, so each is
            // renamed to its own alias so that both survive the joins as separate columns.
            Expression expr = Entities
                .ScheduleItemWithinRangeOrOpenBefore(
                    TrainingDateOverride.Instance.Now,
                    startDate,
                    endDate.AddDays(1))
                .DropAllBut(
                    Fields.TargetStartDateUtc,
                    Fields.TargetCompleteDateUtc,
                    Fields.TargetCompleteDateExclusiveUtc,
                    Fields.CurrentDueDateExclusiveUtc,
                    Fields.IsAllDayEvent,
                    Fields.IsOpen,
                    Fields.ScheduleItemKey,
                    Fields.ScheduleItemTypeKey,
                    Fields.Description,
                    Fields.ClientKey)
                .LeftJoin(
                    Entities.Project
                        .DropAllBut(
                            Fields.ProjectNumber,
                            Fields.ProjectTemplateProjectTemplateId,
                            Fields.CurrentDueDate,
                            Fields.ScheduleItemKey,
                            Fields.ResponsibleStaffKey)
                        .Rename(
                            Fields.ProjectTemplateProjectTemplateId,
                            _projectTemplateIdRef),
                    Fields.ScheduleItemKey)
                .LeftJoin(
                    Entities.Task
                        .DropAllBut(
                            Fields.ProjectProjectNumber,
                            Fields.ActivityActivityId,
                            Fields.ScheduleItemKey,
                            Fields.ProjectTemplateProjectTemplateId)
                        .Rename(
                            Fields.ProjectTemplateProjectTemplateId,
                            _taskTemplateIdRef),
                    Fields.ScheduleItemKey)
                .Restrict(whereClause);

            return expr;
        }

        /// <summary>
        /// Alias for the assignment staff key in SingleScheduleItemStaffExpression, renamed so that
        /// the staff filter targets the assignment's staff column by an unambiguous name.
        /// </summary>
        private static readonly FieldReference _ownerKeyRef = new FieldReference("owner_KEY");
        /// <summary>
        /// Alias that the client's Description is renamed to, keeping it apart from the schedule
        /// item's own Description. The entry formatter treats its value as the client name.
        /// </summary>
        private static readonly FieldReference _galsaVelscriptionRef = new FieldReference("galsavelscription");
        /// <summary>
        /// Alias for the task's project template id. It must differ from _projectTemplateIdRef,
        /// because joining Project and Task without renames would yield two columns of the same
        /// name.
        /// </summary>
        private static readonly FieldReference _taskTemplateIdRef = new FieldReference("task_template_id");
        /// <summary>
        /// Alias for the project's template id. All three description methods read it by Name for
        /// Project rows, so renaming it here changes what they look up.
        /// </summary>
        private static readonly FieldReference _projectTemplateIdRef = new FieldReference("project_template_id");

        /// <summary>
        /// Selects a client's schedule entries, the booked time slots, inside a local date range.
        /// The Staff join adds the staff_id column, which GetGalsaVelscription reads for the
        /// Schedule date type.
        /// </summary>
        public static Expression ClientExpressionByScheduleDates(DateTime startDate, DateTime endDate, int clientKey,
            List<Expression> scheduleItemTypes, int? scheduleItemKey)
        {
            // Both bounds must be Local kind because they are converted with ToUniversalTime next.
            // A Utc value would pass through unchanged and an Unspecified one would be treated as
            // local, so the kind check keeps the range's meaning fixed.
            DateTimeTools.RequireDateTimeKind(startDate, DateTimeKind.Local);
            DateTimeTools.RequireDateTimeKind(endDate, DateTimeKind.Local);

            // The current time comes from TrainingDateOverride.Instance rather than the system
            // clock. It is turned into UTC to match the UTC entry range built next.
            DateTime nowUtc = TrainingDateOverride.Instance.Now.ToUniversalTime();
            // The range runs from start to end exactly, with no extra day added, unlike the
            // target-date queries that push endDate forward by one day.
            DateTimeRange scheduleItemDueDateUtcRange = new DateTimeRange(startDate.ToUniversalTime(),
                endDate.ToUniversalTime());

            Expression whereClause = Fields.ClientKey == clientKey & Fields.ScheduleItemTypeKey.In(scheduleItemTypes);
		    if (scheduleItemKey.HasValue)
			    whereClause &= Fields.ScheduleItemKey == scheduleItemKey.Value;
                
            // Entries are inner-joined to ScheduleItem and Staff, so an entry lacking either match
            // is dropped. Project, task and category are left joins that leave their columns null
            // when absent. The client filter tests ScheduleItem's ClientKey, so only entries
            // booked against this client's items remain.
            Expression expr = Entities
                .ScheduleEntryWithinRange(nowUtc, scheduleItemDueDateUtcRange)
                .DropAllBut(
                    Fields.ScheduleEntryKey,
                    Fields.ScheduleItemKey,
                    Fields.StaffKey,
                    Fields.ScheduleEntryStartUtc,
                    Fields.ScheduleEntryEndUtc,
                    Fields.ScheduleEntryDuration,
                    Fields.ScheduleEntryScheduled,
                    Fields.CalendarCategoryKey)
                .Join(
                    Entities.ScheduleItem
                        .DropAllBut(
                            Fields.ScheduleItemKey,
                            Fields.ScheduleItemTypeKey,
                            Fields.Description,
                            Fields.StaffAssignmentMethodKey,
                            Fields.ClientKey),
                    Fields.ScheduleItemKey)
                .Join(
                    Entities.Staff
                        .DropAllBut(
                            Fields.StaffKey,
                            Fields.StaffId),
                    Fields.StaffKey)
                .LeftJoin(
                    Entities.Project
                        .DropAllBut(
                            Fields.ProjectNumber,
                            Fields.ProjectTemplateProjectTemplateId,
                            Fields.CurrentDueDate, Fields.ScheduleItemKey,
                            Fields.ResponsibleStaffKey)
                        .Rename(
                            Fields.ProjectTemplateProjectTemplateId,
                            _projectTemplateIdRef),
                    Fields.ScheduleItemKey)
                .LeftJoin(
                    Entities.Task
                        .DropAllBut(
                            Fields.ProjectProjectNumber,
                            Fields.ActivityActivityId,
                            Fields.ScheduleItemKey,
                            Fields.ProjectTemplateProjectTemplateId)
                        .Rename(
                            Fields.ProjectTemplateProjectTemplateId,
                            _taskTemplateIdRef),
                    Fields.ScheduleItemKey)
                .LeftJoin(
                    Entities.CalendarCategory
                        .DropAllBut(
                            Fields.CalendarCategoryKey,
                            Fields.Color),
                    Fields.CalendarCategoryKey)
                .Restrict(whereClause);

            return expr;
        }

        /// <summary>
        /// Starts from the whole ScheduleItem entity without DropAllBut, so every item column
        /// reaches the result along with the trimmed project and task columns. The single-key
        /// restriction limits the result to that one item.
        /// </summary>
        private static Expression SingleClientExpression(int scheduleItemKey)
        {
            Expression expr = Entities.ScheduleItem
                .LeftJoin(
                    Entities.Project
                        .DropAllBut(
                            Fields.ProjectNumber,
                            Fields.ProjectTemplateProjectTemplateId,
                            Fields.CurrentDueDate,
                            Fields.ScheduleItemKey,
                            Fields.ResponsibleStaffKey)
                        .Rename(
                            Fields.ProjectTemplateProjectTemplateId,
                            _projectTemplateIdRef),
                    Fields.ScheduleItemKey)
                .LeftJoin(
                    Entities.Task
                        .DropAllBut(
                            Fields.ProjectProjectNumber,
                            Fields.ActivityActivityId,
                            Fields.ScheduleItemKey,
                            Fields.ProjectTemplateProjectTemplateId)
                        .Rename(
                            Fields.ProjectTemplateProjectTemplateId,
                            _taskTemplateIdRef),
                    Fields.ScheduleItemKey)
                .Restrict(Fields.ScheduleItemKey == scheduleItemKey);

            return expr;
        }

        /// <summary>
        /// Shared tail for the entry-based staff queries. It accepts any ScheduleEntry source,
        /// whether the full entity or a range-limited set, and keeps only the entry columns. It
        /// then inner-joins the owning item and left-joins project, task, client and category.
        /// Finally it filters with the caller's restriction ANDed with the non-cancelled rule. The
        /// resulting columns are the ones GetScheduleEntryAppointmentDescription reads, including
        /// ProjectDescription, ClientId and galsavelscription.
        /// </summary>
        public static Expression BuildScheduleEntryExpression(Expression source, Expression restriction)
        {
            // Although the data may exist in the database denoting these cancelled meetings;
            // we do not want them included in the calendar.
            Expression excludeCancelledScheduledBenefitStatusExpression = Expression.Or(
                Fields.ScheduledBenefitStatusKey.IsNull(),
                Fields.ScheduledBenefitStatusKey != ScheduledBenefitStatus.Cancelled);

            // The client's Description is renamed because ScheduleItem already contributes a
            // Description column. ScheduledBenefitStatusKey is kept on the item side so that the
            // final Restrict has a column to test. The IsNull branch keeps items with no benefit
            // status at all; only a status equal to Cancelled is excluded.
            return source.DropAllBut(
                Fields.ScheduleEntryKey,
                Fields.ScheduleItemKey,
                Fields.StaffKey,
                Fields.ScheduleEntryStartUtc,
                Fields.ScheduleEntryEndUtc,
                Fields.ScheduleEntryDuration,
                Fields.ScheduleEntryScheduled,
                Fields.CalendarCategoryKey)

                .Join(Entities.ScheduleItem.DropAllBut(
                            Fields.ScheduleItemKey,
                            Fields.ScheduleItemTypeKey,
                            Fields.Description,
                            Fields.StaffAssignmentMethodKey,
                            Fields.ClientKey,
                            Fields.ScheduledBenefitStatusKey),
                        Fields.ScheduleItemKey)

                .LeftJoin(
                    Entities.Project.DropAllBut(
                            Fields.ProjectNumber,
                            Fields.ProjectTemplateProjectTemplateId,
                            Fields.CurrentDueDate,
                            Fields.ScheduleItemKey,
                            Fields.ResponsibleStaffKey)
                        .Rename(
                            Fields.ProjectTemplateProjectTemplateId,
                            _projectTemplateIdRef),
                    Fields.ScheduleItemKey)

                .LeftJoin(
                    Entities.Task
                        .DropAllBut(
                            Fields.ProjectProjectNumber,
                            Fields.ActivityActivityId,
                            Fields.ScheduleItemKey,
                            Fields.ProjectTemplateProjectTemplateId,
                            Fields.ProjectDescription)
                        .Rename(
                            Fields.ProjectTemplateProjectTemplateId,
                            _taskTemplateIdRef),
                    Fields.ScheduleItemKey)

                .LeftJoin(
                    Entities.Client
                        .DropAllBut(
                            Fields.ClientKey,
                            Fields.Description,
                            Fields.ClientId)
                        .Rename(
                            Fields.Description,
                            _galsaVelscriptionRef),
                    Fields.ClientKey)

                .LeftJoin(
                    Entities.CalendarCategory
                        .DropAllBut(
                            Fields.CalendarCategoryKey,
                            Fields.Color),
                    Fields.CalendarCategoryKey)

                .Restrict(restriction & excludeCancelledScheduledBenefitStatusExpression);
        }

        /// <summary>
        /// Lists one staff member's entries inside a local date range; unlike the client variant,
        /// the caller supplies nowUtc. Example: staffKey 12, types {Project, Task} and
        /// scheduleItemKey 40 give StaffKey == 12 AND type In {Project, Task} AND ScheduleItemKey
        /// == 40, plus the non-cancelled rule. StaffKey is the entry's own staff, so item
        /// responsibility and assignment play no part.
        /// </summary>
        [NotNull]
        public static Expression StaffExpressionByScheduleEntryDates(DateTime nowUtc, DateTime startDateLocalTime, DateTime endDateLocalTime, int staffKey,
            List<Expression> scheduleItemTypes, int? scheduleItemKey)
        {
            DateTimeTools.RequireDateTimeKind(startDateLocalTime, DateTimeKind.Local);
            DateTimeTools.RequireDateTimeKind(endDateLocalTime, DateTimeKind.Local);

            DateTimeRange scheduleEntryScheduledDueDateRange = new DateTimeRange(
                startDateLocalTime.ToUniversalTime(), endDateLocalTime.ToUniversalTime());

            // The range-limited entry set becomes the source rather than a filter.
            // BuildScheduleEntryExpression trims and joins it before applying whereClause.
            Expression partialWhereExpression =
                Entities.ScheduleEntryWithinRange(nowUtc, scheduleEntryScheduledDueDateRange);

            Expression whereClause = Fields.StaffKey == staffKey & Fields.ScheduleItemTypeKey.In(scheduleItemTypes);

            if (scheduleItemKey.HasValue)
                whereClause = Expression.And(whereClause, Fields.ScheduleItemKey == scheduleItemKey.Value);

            return BuildScheduleEntryExpression(partialWhereExpression, whereClause);
        }

        /// <summary>
        /// The staff rule works like this for staffKey 5. An item whose project has
        /// ResponsibleStaffKey 5 passes whatever its assignments are. With ResponsibleStaffKey 9,
        /// it passes only through an assignment row with StaffKey 5 and a StaffAssignmentMethodKey
        /// of SpecifiedStaff. An assignment to 5 under any other method does not qualify.
        /// ResponsibleStaffKey comes from the Project join and StaffKey from the
        /// ScheduleItemAssignment join.
        /// </summary>
        [NotNull]
        public static Expression StaffExpressionByTargetDates(DateTime startDate, DateTime endDate, int staffKey,
            List<Expression> scheduleItemTypes, int? scheduleItemKey)
        {
            // -- BUSINESS DEFINITION: Return the expression for all the schedule items records
            // -- between the @start_date and @end_date who are assigned to the passed in staff.  If the 
            // -- staff key is populated under the responsible staff then return the records.  Also,
            // -- return records that are assigned to a specific staff record
            Expression staffExpr = Expression.Or(Fields.ResponsibleStaffKey == staffKey,
                Expression.And(Fields.StaffKey == staffKey,
                    Fields.StaffAssignmentMethodKey == StaffAssignmentMethod.SpecifiedStaff));

            Expression scheduleItemTypesExpr = Fields.ScheduleItemTypeKey.In(scheduleItemTypes);

            
            // This is what we want the staff calendar to see.  Although the data may exist in the database denoting
            // these cancelled meetings; we do not want them included in the staff's view of their own calendar.
            Expression excludeCancelledScheduledBenefitStatusExpression = Expression.Or(
                Fields.ScheduledBenefitStatusKey.IsNull(), 
                Fields.ScheduledBenefitStatusKey != (int)ScheduledBenefitStatus.Cancelled);

            // The staff, type and non-cancelled conditions must all hold, and the optional item
            // key narrows the result further.
            Expression whereClause = Expression.And(
                staffExpr, scheduleItemTypesExpr, excludeCancelledScheduledBenefitStatusExpression);

            if (scheduleItemKey.HasValue)
                whereClause = Expression.And(whereClause, Fields.ScheduleItemKey == scheduleItemKey.Value);

            // Uses the same one-day extension of endDate as ClientExpressionTargets. The columns
            // the filter needs (StaffKey, ResponsibleStaffKey, StaffAssignmentMethodKey,
            // ClientKey) are carried through the joins and removed by the final Drop only after
            // Restrict has used them. Callers therefore get item, date, project, task and
            // galsavelscription columns without those keys. The project trim here leaves out
            // CurrentDueDate.
            Expression expr = Entities
                .ScheduleItemWithinRangeOrOpenBefore(
                    TrainingDateOverride.Instance.Now,
                    startDate,
                    endDate.AddDays(1))
                .DropAllBut(
                    Fields.ScheduleItemKey,
                    Fields.TargetStartDateUtc,
                    Fields.TargetCompleteDateUtc,
                    Fields.TargetCompleteDateExclusiveUtc,
                    Fields.CurrentDueDateExclusiveUtc,
                    Fields.IsAllDayEvent,
                    Fields.IsOpen,
                    Fields.ScheduleItemTypeKey,
                    Fields.Description,
                    Fields.StaffAssignmentMethodKey,
                    Fields.ClientKey,
                    Fields.ScheduledBenefitStatusKey)
                .LeftJoin(
                    Entities.Project
                        .DropAllBut(
                            Fields.ProjectNumber,
                            Fields.ProjectTemplateProjectTemplateId,
                            Fields.ScheduleItemKey,
                            Fields.ResponsibleStaffKey)
                        .Rename(
                            Fields.ProjectTemplateProjectTemplateId,
                            _projectTemplateIdRef),
                    Fields.ScheduleItemKey)
                .LeftJoin(
                    Entities.Task
                        .DropAllBut(
                            Fields.ProjectProjectNumber,
                            Fields.ActivityActivityId,
                            Fields.ScheduleItemKey,
                            Fields.ProjectTemplateProjectTemplateId)
                        .Rename(
                            Fields.ProjectTemplateProjectTemplateId,
                            _taskTemplateIdRef),
                    Fields.ScheduleItemKey)
                .LeftJoin(
                    Entities.ScheduleItemAssignment
                        .DropAllBut(
                            Fields.ScheduleItemKey,
                            Fields.StaffKey), Fields.ScheduleItemKey)
                .LeftJoin(
                    Entities.Client
                        .DropAllBut(
                            Fields.ClientKey,
                            Fields.Description)
                        .Rename(
                            Fields.Description,
                            _galsaVelscriptionRef),
                    Fields.ClientKey)
                .Restrict(whereClause)
                .Drop(
                    Fields.StaffKey,
                    Fields.ResponsibleStaffKey,
                    Fields.ClientKey,
                    Fields.StaffAssignmentMethodKey);

            return expr;
        }

        /// <summary>
        /// ScheduleItem, Project and Task contribute no StaffKey, so the column exists only once
        /// ScheduleItemAssignment joins in whole. The Rename sits after that join so it has a
        /// column to act on. As a result, owner_KEY is always the assignment's staff. A row
        /// survives only when its item matches scheduleItemKey and its owner_KEY equals one of
        /// staffKeys; the project's ResponsibleStaffKey is not consulted.
        /// </summary>
        private static Expression SingleScheduleItemStaffExpression(int scheduleItemKey,
            IEnumerable<int> staffKeys)
        {
            Expression whereCondition = Fields.ScheduleItemKey == scheduleItemKey;

            Expression expr = Entities.ScheduleItem
                .DropAllBut(
                    Fields.ScheduleItemKey,
                    Fields.TargetStartDateUtc,
                    Fields.TargetCompleteDateUtc,
                    Fields.TargetCompleteDateExclusiveUtc,
                    Fields.CurrentDueDateExclusiveUtc,
                    Fields.IsAllDayEvent,
                    Fields.IsOpen,
                    Fields.ScheduleItemTypeKey,
                    Fields.Description,
                    Fields.StaffAssignmentMethodKey,
                    Fields.ScheduledBenefitStatusKey,
                    Fields.ClientKey)
                .LeftJoin(
                    Entities.Project
                        .DropAllBut(
                            Fields.ProjectNumber,
                            Fields.ProjectTemplateProjectTemplateId,
                            Fields.CurrentDueDate,
                            Fields.ScheduleItemKey,
                            Fields.ResponsibleStaffKey)
                        .Rename(
                            Fields.ProjectTemplateProjectTemplateId,
                            _projectTemplateIdRef),
                    Fields.ScheduleItemKey)
                .LeftJoin(
                    Entities.Task
                        .DropAllBut(
                            Fields.ProjectProjectNumber,
                            Fields.ActivityActivityId,
                            Fields.ScheduleItemKey,
                            Fields.ProjectTemplateProjectTemplateId)
                        .Rename(
                            Fields.ProjectTemplateProjectTemplateId,
                            _taskTemplateIdRef),
                    Fields.ScheduleItemKey)
                .LeftJoin(
                    Entities.ScheduleItemAssignment,
                    Fields.ScheduleItemKey)
                .Rename(
                    Fields.StaffKey,
                    _ownerKeyRef)
                .LeftJoin(
                    Entities.Client
                        .DropAllBut(Fields.ClientKey, Fields.Description)
                        .Rename(
                            Fields.Description,
                            _galsaVelscriptionRef),
                    Fields.ClientKey)
                .Restrict(Expression.And(whereCondition, _ownerKeyRef.In(staffKeys.Select(x => (Expression)x))));

            return expr;
        }

        /// <summary>
        /// Builds text for the staff target-date view. Rows must come from
        /// StaffExpressionByTargetDates or SingleScheduleItemStaffExpression, because those are the
        /// queries that supply galsavelscription and the template aliases.
        /// </summary>
        [NotNull]
        public static string GetStaffScheduleItemDescription([NotNull] DataRow row)
        {
            string description;

            // The type column is unboxed straight to ScheduleItemType, so it must hold a non-null
            // int; DBNull would throw InvalidCastException.
            switch ((ScheduleItemType)row[ScheduleItemEntity.ScheduleItemTypeKey])
            {
                case ScheduleItemType.Project:

                    // Field<int> throws if ProjectNumber is null, so a Project row needs its
                    // joined project. The number is formatted through Formatter.FormatInteger
                    // before insertion.
                    description = StringFormatter.Format(
                        CalendarControlsStrings.CalendarScheduleItem_TargetDateRangeDescription_Project,
                        row.Field<string>(_projectTemplateIdRef.Name),
                        Formatter.FormatInteger(row.Field<int>(ProjectEntity.ProjectNumber)),
                        row.Field<string>(_galsaVelscriptionRef.Name));

                    break;

                case ScheduleItemType.Task:

                    // Task text uses the task-side template alias rather than the project one,
                    // followed by the activity id and the client text.
                    description = StringFormatter.Format(
                        CalendarControlsStrings.CalendarScheduleItem_TargetDateRangeDescription_Task,
                        row.Field<string>(_taskTemplateIdRef.Name),
                        row.Field<string>(Fields.ActivityActivityId.Name),
                        row.Field<string>(_galsaVelscriptionRef.Name));

                    break;
			    // Phone calls pair the item's own Description with the client text.
			    case ScheduleItemType.SchedulePhoneCall:
				    description = StringFormatter.Format(
                        CalendarControlsStrings.CalendarScheduleItem_TargetDateRangeDescription_SchedulePhoneCall,
					    row.Field<string>(ScheduleItemEntity.Description),
					    row.Field<string>(_galsaVelscriptionRef.Name));
				    break;
                default:

                    // Any other item type shows only its own Description, with no client text
                    // appended.
                    description = row.Field<string>(ScheduleItemEntity.Description);

                    break;
            }

            return description;
        }

        /// <summary>
        /// Chooses an entry's text by item type and descriptionFormatType. The Client form leads
        /// with the client name; the item-centric form leads with the item and appends ClientId and
        /// the client name. The due date is written with the "d" short-date pattern of
        /// Formatter.CurrentCulture.
        /// </summary>
        [NotNull]
        public static string GetScheduleEntryAppointmentDescription([NotNull] DataRow row,
            ScheduleItemDescriptionFormatType descriptionFormatType)
        {
            string description;

            switch ((ScheduleItemType)row[ScheduleItemEntity.ScheduleItemTypeKey])
            {
                case ScheduleItemType.Project:

		            // Field<DateTime> throws when CurrentDueDate is null, so a Project row here
		            // needs its joined project with a due date.
		            if (descriptionFormatType == ScheduleItemDescriptionFormatType.Client)
		            {
			            description = StringFormatter.Format(
				            CalendarControlsStrings.CalendarScheduleEntryDescription_ProjectClientCentric,
				            row.Field<string>(_galsaVelscriptionRef.Name),
				            row.Field<string>(_projectTemplateIdRef.Name),
				            row.Field<DateTime>(ProjectEntity.CurrentDueDate).ToString("d", Formatter.CurrentCulture));
		            }
		            else
		            {
			            description = StringFormatter.Format(CalendarControlsStrings
					            .CalendarScheduleEntryDescription_ProjectItemCentric,
				            row.Field<string>(_projectTemplateIdRef.Name),
				            row.Field<string>(Fields.Description.Name),
				            row.Field<DateTime>(ProjectEntity.CurrentDueDate)
					            .ToString("d", Formatter.CurrentCulture),
				            row.Field<string>(Fields.ClientId.Name),
				            row.Field<string>(_galsaVelscriptionRef.Name));
		            }
		            break;

                case ScheduleItemType.Task:

		            // In the client-first Task form, the client name comes first, then the
		            // activity id and the task's ProjectDescription.
		            if (descriptionFormatType == ScheduleItemDescriptionFormatType.Client)
		            {
			            description = StringFormatter.Format(
				            CalendarControlsStrings.CalendarScheduleEntryDescription_TaskClientCentric,
				            row.Field<string>(_galsaVelscriptionRef.Name),
				            row.Field<string>(Fields.ActivityActivityId.Name),
				            row.Field<string>(Fields.ProjectDescription.Name));
		            }
		            else
		            {
			            description = StringFormatter.Format(
				            CalendarControlsStrings.CalendarScheduleEntryDescription_TaskItemCentric,
				            row.Field<string>(Fields.ActivityActivityId.Name),
				            row.Field<string>(Fields.ProjectDescription.Name),
				            row.Field<string>(Fields.ClientId.Name),
				            row.Field<string>(_galsaVelscriptionRef.Name));
		            }
                    break;

                default:
                    // An item with no client text, null or empty as when the Client left join
                    // finds nothing, falls back to its bare Description, so the format strings
                    // never receive an empty client name. Otherwise the format type picks the
                    // client-first or the item-first text.
                    string clientName = row.Field<string>(_galsaVelscriptionRef.Name);
                    if (string.IsNullOrEmpty(clientName))
                    {
                        description = row.Field<string>(Fields.Description.Name);
                    }
                    else if (descriptionFormatType == ScheduleItemDescriptionFormatType.Client)
                    {
                        description = StringFormatter.Format(
                            CalendarControlsStrings.CalendarScheduleEntryDescription_ScheduleItemClientCentric,
                            clientName, row.Field<string>(Fields.Description.Name));
                    }
                    else
                    {
                        description = StringFormatter.Format(
                            CalendarControlsStrings.CalendarScheduleEntryDescription_ScheduleItemItemCentric,
                            row.Field<string>(Fields.Description.Name),
                            row.Field<string>(Fields.ClientId.Name),
                            clientName);
                    }
                    break;
            }

            return description;
        }

        /// <summary>
        /// Builds item text from item, project and task fields only, with no client name. The last
        /// placeholder of every format receives extraInfo.
        /// </summary>
        public static string GetGalsaVelscription(DataRow row, ScheduleItemDateType dateType)
        {
	        // The quoted staff id is filled in only for the Schedule date type; any other type
	        // passes an empty string there. Field<string> reads staff_id by name, so a
	        // Schedule-type row lacking that column throws ArgumentException, while other date
	        // types never touch it.
	        string extraInfo = 
				(dateType == ScheduleItemDateType.Schedule) ? 
				StringFormatter.Format(CalendarControlsStrings.CalendarScheduleItem_QuottedStaffID_EmbeddedInCalendarScheduleItemDecription, row.Field<string>("staff_id")) : 
				string.Empty;

	        string description;

            switch ((ScheduleItemType)row[ScheduleItemEntity.ScheduleItemTypeKey])
            {
                case ScheduleItemType.Project:

                    description = StringFormatter.Format(
                        CalendarControlsStrings.CalendarScheduleItemDescription_Project,
                        row.Field<string>(_projectTemplateIdRef.Name),
                        Formatter.FormatInteger(row.Field<int>(ProjectEntity.ProjectNumber)),
						extraInfo);

                    break;
                case ScheduleItemType.Task:

                    // Uses the task-side template alias and the activity id.
                    description = StringFormatter.Format(
                        CalendarControlsStrings.CalendarScheduleItemDescription_Task,
                        row.Field<string>(_taskTemplateIdRef.Name),
                        row.Field<string>(Fields.ActivityActivityId.Name),
                        extraInfo);

                    break;
			    case ScheduleItemType.SchedulePhoneCall:

				    // Phone calls and the default case both use the item's Description but differ
				    // in the format string.
				    description = StringFormatter.Format(
					    CalendarControlsStrings.CalendarScheduleItemDescription_ScheduledPhoneCall,
					    row.Field<string>(ScheduleItemEntity.Description), extraInfo);
				    break;
                default:

                    description = StringFormatter.Format(
                        CalendarControlsStrings.CalendarScheduleItemDescription_ScheduleItem,
                        row.Field<string>(ScheduleItemEntity.Description), extraInfo);

                    break;
            }

            return description;
        }

        /// <summary>
        /// Selects entries by explicit keys with no date window. The full ScheduleEntry entity is
        /// the source, and the keys become an In list.
        /// </summary>
        [NotNull]
        public static Expression StaffExpressionByScheduleEntryDatesByScheduleEntryKeys(
            IEnumerable<int> scheduleEntryKeys)
        {
            // The cast turns each int into an Expression, and ToList enumerates the caller's
            // sequence once before it reaches In.
            IEnumerable<Expression> typedScheduleEntryKeys = scheduleEntryKeys.Select(x => (Expression)x);
            Expression scheduleEntryKeyExpr =
                Fields.ScheduleEntryKey.In(typedScheduleEntryKeys.ToList());

            return BuildScheduleEntryExpression(Entities.ScheduleEntry, scheduleEntryKeyExpr);
        }

        /// <summary>
        /// Selects one item's entries for any of the listed staff. Because == binds tighter than
        /// &amp;, the filter reads (StaffKey In list) &amp; (ScheduleItemKey == key). For example,
        /// item 40 with staff {3, 7} keeps item 40's entries booked for staff 3 or 7, and the
        /// shared builder still drops cancelled-benefit items.
        /// </summary>
        [NotNull]
        public static Expression StaffExpressionByScheduleEntryDatesByScheduleItemKey(int scheduleItemKey,
            IEnumerable<int> staffKeys)
        {
            IEnumerable<Expression> typedStaffKeys = staffKeys.Select(x => (Expression)x);
            Expression whereExpr =
                Fields.StaffKey.In(typedStaffKeys.ToList()) & Fields.ScheduleItemKey == scheduleItemKey;

            return BuildScheduleEntryExpression(Entities.ScheduleEntry, whereExpr);
        }

        /// <summary>
        /// Builds a wide detail row per entry: item note, priority, target dates, activity,
        /// engagement, tracking and phone-call status texts, client, category and the entry staff's
        /// own assignment. No cancelled-status filter is added, so the caller's restriction,
        /// applied last, is the only filter. The final assignment join matches on both
        /// ScheduleItemKey and StaffKey, so the assignment key and active rank belong to the
        /// entry's own staff member and stay null when that staff has no assignment.
        /// </summary>
        public static Expression StaffExpressionByScheduleEntryForStaffForToolTip(Expression source,
            Expression restriction)
        {
            // Priority is an inner join, so an entry whose item has no matching priority row is
            // dropped; the other lookups are left joins. Each joined Description gets its own
            // alias so none collides with the item's Description. TrackingDescription's Sort is
            // renamed too, since Priority keeps its own Sort. The client's ClientId and alias are
            // re-exposed through Extend as Fields.ClientId and Fields.GalsaVelscription. In the
            // Case, phone-call items take the phone-call status text and the true branch gives
            // every other type the tracking text.
            return source.DropAllBut(
                    Fields.ScheduleEntryKey, Fields.ScheduleItemKey, Fields.StaffKey, Fields.ScheduleEntryStartUtc,
                    Fields.ScheduleEntryEndUtc, Fields.ScheduleEntryDuration,
                    Fields.ScheduleEntryScheduled, Fields.CalendarCategoryKey)
                .Join(Entities.ScheduleItem.DropAllBut(
                        Fields.ScheduleItemKey, Fields.ScheduleItemTypeKey, Fields.Description, Fields.PriorityKey,
                        Fields.StaffAssignmentMethodKey, Fields.TargetStartDateUtc,
                        Fields.TargetCompleteDateUtc, Fields.ScheduleItemNote, Fields.ActivityKey,
                        Fields.ClientKey, Fields.EngagementKey, Fields.TrackingDescriptionKey,
					    Fields.ScheduledPhoneCallStatusKey),
                    Fields.ScheduleItemKey)
	            .LeftJoin(Entities.TrackingDescription.DropAllBut(
										Fields.Description,
										Fields.TrackingDescriptionKey,
										Fields.Sort)
									.Rename(
										Fields.Description,
										new FieldReference("schedule_item_tracking_description"),
										Fields.Sort,
										new FieldReference("tracking_description_sort")),
						Fields.TrackingDescriptionKey)
	            .LeftJoin(Entities.ScheduledPhoneCallStatus.DropAllBut(
										Fields.Description,
										Fields.ScheduledPhoneCallStatusKey)
									.Rename(
										Fields.Description,
										new FieldReference("phone_call_tracking_description")),
						Fields.ScheduledPhoneCallStatusKey)			    
                .Join(Entities.Priority.DropAllBut(
						Fields.PriorityKey,
						Fields.Sort,
						Fields.Description)
					.Rename(
                        Fields.Description,
                        Fields.PriorityDescription),
                    Fields.PriorityKey)
                .LeftJoin(Entities.Activity.DropAllBut(
						Fields.ActivityKey,
						Fields.ActivityId,
						Fields.Description)
					.Rename(
						Fields.Description, 
						Fields.ActivityDescription),
                    Fields.ActivityKey)
                .LeftJoin(Entities.Engagement.DropAllBut(
						Fields.EngagementKey,
						Fields.EngagementTemplateKey,
						Fields.Description,
						Fields.EngagementTemplateEngagementTemplateId)
					.Rename(
						Fields.Description,
						Fields.EngagementDescription),
					Fields.EngagementKey)
                .LeftJoin(Entities.Project
                        .DropAllBut(
                            Fields.ProjectNumber,
                            Fields.ProjectTemplateProjectTemplateId,
                            Fields.CurrentDueDate,
                            Fields.ScheduleItemKey,
                            Fields.ResponsibleStaffKey)
                        .Rename(
                            Fields.ProjectTemplateProjectTemplateId,
                            _projectTemplateIdRef),
                    Fields.ScheduleItemKey)
                .LeftJoin(Entities.Task
                        .DropAllBut(
                            Fields.ProjectProjectNumber,
                            Fields.ActivityActivityId,
                            Fields.ScheduleItemKey,
                            Fields.ProjectTemplateProjectTemplateId,
                            Fields.ProjectDescription)
                        .Rename(
                            Fields.ProjectTemplateProjectTemplateId,
                            _taskTemplateIdRef),
                    Fields.ScheduleItemKey)
                .LeftJoin(Entities.Client.DropAllBut(
                            Fields.ClientKey,
                            Fields.Description,
                            Fields.ClientId)
                        .Rename(
                            Fields.Description,
                            _galsaVelscriptionRef,
                            Fields.ClientId,
                            new FieldReference("schedule_item__client_id")),
					Fields.ClientKey)
                .LeftJoin(Entities.CalendarCategory.DropAllBut(
							Fields.CalendarCategoryKey,
							Fields.Color,
							Fields.Description)
						.Rename(
							Fields.Description,
							new FieldReference("calendar_category__description")),
                        Fields.CalendarCategoryKey)
                .Extend(
					Fields.ClientId, 
					new FieldReference("schedule_item__client_id"))
                .Extend(
					Fields.GalsaVelscription,
					_galsaVelscriptionRef)
				.Extend(
					Fields.TrackingDescriptionDescription,
					Expression.Case(
						Fields.ScheduleItemTypeKey == ScheduleItemType.SchedulePhoneCall,
						new FieldReference("phone_call_tracking_description"),
						true,
						new FieldReference ("schedule_item_tracking_description")))
                .LeftJoin(Entities.ScheduleItemAssignment.DropAllBut(
                        Fields.ScheduleItemAssignmentKey, 
                        Fields.ScheduleItemAssignmentActiveRank, 
                        Fields.ScheduleItemKey, 
                        Fields.StaffKey),
						Fields.ScheduleItemKey,
						Fields.StaffKey)
                .Restrict(restriction);    
        }
    }
}
