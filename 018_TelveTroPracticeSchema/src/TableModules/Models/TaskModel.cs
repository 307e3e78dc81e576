/*
 * Wraps a task's DataRow as a model whose typed properties read and write columns of a Task table,
 * while many setters also push the same value to the inherited schedule item state so the two stay
 * in step. For those shared values, reads come from the base and writes go to both places. Changes
 * to actual dates and to the tracking description key notify TrackingDependency, but only when the
 * value really changes. Validation compares changed target dates with the owning project's dates
 * and changed actual dates with each other, and writes error text onto rows that the indexer and
 * Error property later read back. A static helper builds the table queries that load a set of
 * tasks with their schedule items and related rows.
 */
using TelveTro.Common;
using TelveTro.Common.DataService;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace TelveTro.PracticeSchema.TableModules.Models
{
    public class TaskModel : ProjectTaskModel
    {
        /// <summary>
        /// These are the property-name keys accepted by the error indexer; PropertyToColumn maps
        /// all of them except AssignedStaffIdList and Description to a Task column, and those two
        /// fall through to the base indexer.
        /// </summary>
        public const string TaskKeyPropertyName = "TaskKey";
        public const string ProjectKeyPropertyName = "ProjectKey";
        public const string ProjectProjectNumberPropertyName = "ProjectProjectNumber";
        public const string ProjectDescriptionPropertyName = "ProjectDescription";
        public const string ProjectTemplateProjectTemplateIdPropertyName = "ProjectTemplateProjectTemplateId";
        public const string ClientClientIdPropertyName = "ClientClientId";
        public const string GalsaVelscriptionPropertyName = "GalsaVelscription";
        public const string CompletionOrderPropertyName = "CompletionOrder";
        public const string ActivityActivityIdPropertyName = "ActivityActivityId";
        public const string ActivityDescriptionPropertyName = "ActivityDescription";
        public const string AssignedStaffIdListPropertyName = "AssignedStaffIdList";
        public const string TrackingDescriptionDescriptionPropertyName = "TrackingDescriptionDescription";
        public const string BudgetedHoursPropertyName = "BudgetedHours";
        public const string BudgetedAmountPropertyName = "BudgetedAmount";
        public const string BudgetedAmountIsCalculatedPropertyName = "BudgetedAmountIsCalculated";
        public const string TargetStartDatePropertyName = "TargetStartDate";
        public const string TargetCompleteDatePropertyName = "TargetCompleteDate";
        public const string ActualStartDatePropertyName = "ActualStartDate";
        public const string ActualCompleteDatePropertyName = "ActualCompleteDate";
        public const string TargetPropertyName = "Target";
        public const string CompletionEventPropertyName = "CompletionEvent";
        public const string CommentsPropertyName = "Comments";
        public const string TaskTemplateKeyPropertyName = "TaskTemplateKey";
        public const string EngagementClientKeyPropertyName = "EngagementClientKey";
        public const string SolutionTypeNamePropertyName = "SolutionTypeName";
        public const string TaskNumberPropertyName = "TaskNumber";
        public const string PostedActualHoursPropertyName = "PostedActualHours";
        public const string PostedActualAmountPropertyName = "PostedActualAmount";
        public const string ReadyPropertyName = "Ready";
        public const string DescriptionPropertyName = "Description";

        /// <summary>
        /// The data service is kept for tracking-description notifications and for the language,
        /// caption and format lookups used while validating.
        /// </summary>
        public TaskModel(ICommonDataService dataService)
        {
            DataService = dataService;
        }

		public override DataRow DataSourceRow
        {
            set
            {
                base.DataSourceRow = value;

                // The row is handed to the base first, so this check reads the owning DataSet of
                // the row just assigned; a row whose DataSet has no table named Task is rejected
                // with InvalidOperationException.
                if (DataSourceRow.Table.DataSet.Tables["Task"] == null) throw new InvalidOperationException("This model needs a Task Table.");
            }
        }

		public override void RemoveModelData()
        {
            base.RemoveModelData();

            // Base cleanup runs while the row is still in its table, and only afterwards is the
            // task row itself removed from that table.
            DataSourceRow.Table.Rows.Remove(DataSourceRow);
        }

		/// <summary>
		/// Custom values for a task are keyed by its schedule item key.
		/// </summary>
		public override int? CustomValueRowKey => ScheduleItemKey;

        public int TaskKey { get { return GetValue_Int(TaskEntity.TaskKey); } set { SetValue_Int(TaskEntity.TaskKey, value); } }
		/// <summary>
		/// The setter writes both the Task column and the base value so the task row and the
		/// schedule item side carry the same key; the getter reads the Task column.
		/// </summary>
		public override int ScheduleItemKey { get { return GetValue_Int(TaskEntity.ScheduleItemKey); } set { SetValue_Int(TaskEntity.ScheduleItemKey, value); base.ScheduleItemKey = value; } }
        public int ProjectKey { get { return GetValue_Int(TaskEntity.ProjectKey); } set { SetValue_Int(TaskEntity.ProjectKey, value); } }
        public int ProjectProjectNumber { get { return GetValue_Int(TaskEntity.ProjectProjectNumber); } set { SetValue_Int(TaskEntity.ProjectProjectNumber, value); } }
        public string ProjectDescription { get { return GetValue_String(TaskEntity.ProjectDescription); } set { SetValue_String(TaskEntity.ProjectDescription, value); } }
        public string ProjectTemplateProjectTemplateId { get { return GetValue_String(TaskEntity.ProjectTemplateProjectTemplateId); } set { SetValue_String(TaskEntity.ProjectTemplateProjectTemplateId, value); } }
        public string ClientClientId { get { return GetValue_String(TaskEntity.ClientClientId); } set { SetValue_String(TaskEntity.ClientClientId, value); } }
        public string GalsaVelscription { get { return GetValue_String(TaskEntity.GalsaVelscription); } set { SetValue_String(TaskEntity.GalsaVelscription, value); } }
        public int CompletionOrder { get { return GetValue_Int(TaskEntity.CompletionOrder); } set { SetValue_Int(TaskEntity.CompletionOrder, value); } }
        /// <summary>
        /// Reads come from the base description, while writes update the Task column and the base
        /// together; the ActivityDescription setter relies on this to mirror a change into both.
        /// </summary>
        public override string Description { get { return base.Description; } set { SetValue_String(TaskEntity.Description, value); base.Description = value; } }
        public string ActivityActivityId { get { return GetValue_String(TaskEntity.ActivityActivityId); } set { SetValue_String(TaskEntity.ActivityActivityId, value); } }

        public string ActivityDescription
        {
            get
            {
                return GetValue_String(TaskEntity.ActivityDescription);
            }
            set
            {
                // The old activity description is captured before the write so it can be compared
                // with the task description afterwards.
                var currentActivityDescription = ActivityDescription;

                // Example: with Description and ActivityDescription both "Audit", setting "Review"
                // changes Description to "Review" too, while a Description of "Custom" stays
                // untouched. The comparison is a culture-aware comparison under the invariant
                // culture, not an ordinal one, and two nulls compare as equal.
                SetValue_String(TaskEntity.ActivityDescription, value);

                //For the description of compatibility, we are setting the task description to the activity's
                //description when they match...
                if (CultureInfo.InvariantCulture.CompareInfo.Compare(currentActivityDescription, Description) == 0)
                    Description = value;
            }
        }

        public string AssignedStaffIdList { get { return GetValue_String(TaskEntity.AssignedStaffIdList); } set { SetValue_String(TaskEntity.AssignedStaffIdList, value); } }
        public override string TrackingDescriptionDescription { get { return GetValue_String(TaskEntity.TrackingDescriptionDescription); } set { SetValue_String(TaskEntity.TrackingDescriptionDescription, value); } }
        public override decimal BudgetedAmount { get { return GetValue_Decimal(TaskEntity.BudgetedAmount); } set { SetValue_Decimal(TaskEntity.BudgetedAmount, value); } }

        [FieldPropertyMapping("budgeted_amount_variance")]
        public override decimal BudgetedAmountVariance { get { return GetValue_Decimal(ProjectEntity.BudgetedAmountVariance); } set { SetValue_Decimal(ProjectEntity.BudgetedAmountVariance, value); } }

        [FieldPropertyMapping("budgeted_hours_variance")]
        public override decimal BudgetedHoursVariance { get { return GetValue_Decimal(ProjectEntity.BudgetedHoursVariance); } set { SetValue_Decimal(ProjectEntity.BudgetedHoursVariance, value); } }

        public override DateTime? ActualStartDate
        {
            get { return GetValue_NullableDateTime(TaskEntity.ActualStartDate); }
            set
            {
                // Assigning the value already stored does nothing, so TrackingDependency is
                // notified only on a real change, and only after the column has been written, so
                // it sees the new date; two nulls count as equal.
                if (ActualStartDate != value)
                {
                    SetValue_NullableDateTime(TaskEntity.ActualStartDate, value);
                    TrackingDependency.OnActualStartDateChanged(this);
                }
            }
        }

        public override DateTime? ActualCompleteDate
        {
            get { return GetValue_NullableDateTime(TaskEntity.ActualCompleteDate); }
            set
            {
                // This uses the same change guard as ActualStartDate: an unchanged value neither
                // writes the column nor notifies TrackingDependency.
                if (ActualCompleteDate != value)
                {
                    SetValue_NullableDateTime(TaskEntity.ActualCompleteDate, value);
                    TrackingDependency.OnActualCompleteDateChanged(this);
                }
            }
        }

        public string Target { get { return GetValue_String(TaskEntity.Target); } set { SetValue_String(TaskEntity.Target, value); } }

        public string CompletionEvent { get { return GetValue_String(TaskEntity.CompletionEvent); } set { SetValue_String(TaskEntity.CompletionEvent, value); } }

		[FieldPropertyMapping("completion_event_recorded_date_utc")]
		public DateTime? CompletionEventRecordedDateUtc { get { return GetValue_NullableDateTime(TaskEntity.CompletionEventRecordedDateUtc); } set { SetValue_NullableDateTime(TaskEntity.CompletionEventRecordedDateUtc, value); } }

		public int? TaskTemplateKey { get { return GetValue_NullableInt(TaskEntity.TaskTemplateKey); } set { SetValue_NullableInt(TaskEntity.TaskTemplateKey, value); } }

		public string SolutionTypeName { get { return GetValue_String(TaskEntity.SolutionTypeName); } set { SetValue_String(TaskEntity.SolutionTypeName, value); } }
        public int TaskNumber { get { return GetValue_Int(TaskEntity.TaskNumber); } set { SetValue_Int(TaskEntity.TaskNumber, value); } }

        [FieldPropertyMapping("posted_actual_hours")]
        public override decimal PostedActualHours { get { return GetValue_Decimal(TaskEntity.PostedActualHours); } set { SetValue_Decimal(TaskEntity.PostedActualHours, value); } }

        [FieldPropertyMapping("posted_actual_amount")]
        public override decimal PostedActualAmount { get { return GetValue_Decimal(TaskEntity.PostedActualAmount); } set { SetValue_Decimal(TaskEntity.PostedActualAmount, value); } }

        [FieldPropertyMapping("is_over_budgeted_hours")]
        public override bool IsOverBudgetedHours { get { return GetValue_Bool(TaskEntity.IsOverBudgetedHours); } set { SetValue_Bool(TaskEntity.IsOverBudgetedHours, value); } }

        [FieldPropertyMapping("is_over_budgeted_amount")]
        public override bool IsOverBudgetedAmount { get { return GetValue_Bool(TaskEntity.IsOverBudgetedAmount); } set { SetValue_Bool(TaskEntity.IsOverBudgetedAmount, value); } }

        [FieldPropertyMapping("live_actual_hours")]
        public override decimal LiveActualHours { get { return GetValue_Decimal(TaskEntity.LiveActualHours); } set { SetValue_Decimal(TaskEntity.LiveActualHours, value); } }

        [FieldPropertyMapping("live_actual_amount")]
        public override decimal LiveActualAmount { get { return GetValue_Decimal(TaskEntity.LiveActualAmount); } set { SetValue_Decimal(TaskEntity.LiveActualAmount, value); } }

		public bool Ready { get { return GetValue_Bool(TaskEntity.Ready); } set { SetValue_Bool(TaskEntity.Ready, value); } }
        /// <summary>
        /// Comments is an alias of ScheduleItemNote, whose setter writes the Task Comments column
        /// as well as the base note.
        /// </summary>
        public string Comments { get { return ScheduleItemNote; } set { ScheduleItemNote = value; } }

        public override bool HasRemainingHoursEntries
        {
            get { return GetValue_Bool(TaskEntity.HasRemainingHoursEntries); }
            set { SetValue_Bool(TaskEntity.HasRemainingHoursEntries, value); }
        }

		public override string ScheduleItemNote
        {
            get { return base.ScheduleItemNote; }
            set { SetValue_String(TaskEntity.Comments, value); base.ScheduleItemNote = value; }
        }

        /// <summary>
        /// The getter reads the inherited ClientKey rather than the Task column, so a value set
        /// here is also visible through ClientKey.
        /// </summary>
        public int? EngagementClientKey
        {
            get { return ClientKey; }
            set { SetValue_NullableInt(TaskEntity.EngagementClientKey, value); ClientKey = value; }
        }

		/// <summary>
		/// The UTC target dates are written to the Task TargetStartDate and TargetCompleteDate
		/// columns and to the base, and reads come from the base.
		/// </summary>
		public override DateTime? TargetStartDateUtc { get => base.TargetStartDateUtc; set {SetValue_NullableDateTime(TaskEntity.TargetStartDate, value); base.TargetStartDateUtc = value;} }
		public override DateTime? TargetCompleteDateUtc { get => base.TargetCompleteDateUtc;
			set { SetValue_NullableDateTime(TaskEntity.TargetCompleteDate, value);
				base.TargetCompleteDateUtc = value;
			} }

		[FieldPropertyMapping("current_due_date")]
		public override DateTime? CurrentDueDate
		{
			// The stored due date is exclusive and in UTC; the getter turns it into the inclusive
			// form according to whether the schedule item is an all-day event.
			get => ScheduleItemDateInfo.ToInclusive(ScheduleItemModel.CurrentDueDateExclusiveUtc, ScheduleItemModel.IsAllDayEvent);
			set {
				// The incoming value goes through ChangeKind with DateTimeKind.Utc before it is
				// compared, so both the comparison and the stored value use that result.
				value = value.ChangeKind(DateTimeKind.Utc);
				// Equal values, including two nulls, leave the schedule item untouched.
				if (!Equals(CurrentDueDate, value))
				{
					var currentDueDateExclusiveUtc = ScheduleItemDateInfo.ToExclusive(value, ScheduleItemModel.IsAllDayEvent);
					// When ToExclusive yields no value, nothing is written and the previous due
					// date stays in place.
					if (currentDueDateExclusiveUtc != null)
						ScheduleItemModel.CurrentDueDateExclusiveUtc = currentDueDateExclusiveUtc.Value;
				}
			}
		}

		public override decimal BudgetedHours { get => base.BudgetedHours; set { SetValue_Decimal(TaskEntity.BudgetedHours, value); base.BudgetedHours = value; } }

        [FieldPropertyMapping("budgeted_amount_is_calculated")]
        public override bool BudgetedAmountIsCalculated { get { return GetValue_Bool(TaskEntity.BudgetedAmountIsCalculated); } set { SetValue_Bool(TaskEntity.BudgetedAmountIsCalculated, value); } }

        public override int? ActivityKey { get => base.ActivityKey; set { SetValue_NullableInt(TaskEntity.ActivityKey, value); base.ActivityKey = value; } }

        /// <summary>
        /// Only the setter is overridden, so reads use the base getter. On a real change, the Task
        /// column and the base are both updated before TrackingDependency is told, so its handler
        /// reads the new key.
        /// </summary>
        public override int? TrackingDescriptionKey
        {
            set
            {
                var currentValue = TrackingDescriptionKey;
                if (currentValue != value)
                {
                    SetValue_NullableInt(TaskEntity.TrackingDescriptionKey, value);
                    base.TrackingDescriptionKey = value;
                    TrackingDependency.OnTrackingDescriptionKeyChanged(DataService, this);
                }
            }
        }

        /// <summary>
        /// Resolved remaining hours are read from the Task RemainingHours column, and only this
        /// class or derived types can set them.
        /// </summary>
        public override decimal RemainingHoursResolved { get { return GetValue_Decimal(TaskEntity.RemainingHours); } protected set { SetValue_Decimal(TaskEntity.RemainingHours, value); } }

        public override string this[string propertyName]
        {
            get
            {
                var row = DataSourceRow;
                string column;
                // For a property that maps to a column present in the row's table, the column
                // error is returned even when it is empty; names that map to nothing, or a missing
                // row, fall back to the base indexer. Example: "TaskKey" returns the error on the
                // TaskKey column, while "Description" maps to an empty string and goes to the
                // base.
                if (row != null && (column = PropertyToColumn(propertyName)).Length > 0 && row.Table.Columns.Contains(column)) return row.GetColumnError(column);

                return base[propertyName];
            }
        }

        public override string Error
        {
            get
            {
                var error = DataSourceRow.RowError;
                // The row-level error takes precedence; DataRow.RowError returns an empty string
                // when unset, and only then is the base error used.
                if (error.Length <= 0) error = base.Error;

                return error;
            }
        }

        /// <summary>
        /// Unmapped names return an empty string, which the indexer treats as meaning the name is
        /// not a Task column.
        /// </summary>
        private static string PropertyToColumn(string property)
        {
            switch (property)
            {
                case TaskKeyPropertyName: return (string)TaskEntity.TaskKey;
                case ProjectKeyPropertyName: return (string)TaskEntity.ProjectKey;
                case ProjectProjectNumberPropertyName: return (string)TaskEntity.ProjectProjectNumber;
                case ProjectDescriptionPropertyName: return (string)TaskEntity.ProjectDescription;
                case ProjectTemplateProjectTemplateIdPropertyName: return (string)TaskEntity.ProjectTemplateProjectTemplateId;
                case ClientClientIdPropertyName: return (string)TaskEntity.ClientClientId;
                case GalsaVelscriptionPropertyName: return (string)TaskEntity.GalsaVelscription;
                case CompletionOrderPropertyName: return (string)TaskEntity.CompletionOrder;
                case ActivityKeyPropertyName: return (string)TaskEntity.ActivityKey;
                case ActivityActivityIdPropertyName: return (string)TaskEntity.ActivityActivityId;
                case ActivityDescriptionPropertyName: return (string)TaskEntity.ActivityDescription;
                case TrackingDescriptionKeyPropertyName: return (string)TaskEntity.TrackingDescriptionKey;
                case TrackingDescriptionDescriptionPropertyName: return (string)TaskEntity.TrackingDescriptionDescription;
                case BudgetedHoursPropertyName: return (string)TaskEntity.BudgetedHours;
                case BudgetedAmountPropertyName: return (string)TaskEntity.BudgetedAmount;
                case BudgetedAmountIsCalculatedPropertyName: return (string)ProjectEntity.BudgetedAmountIsCalculated;
                case TargetStartDatePropertyName: return (string)TaskEntity.TargetStartDate;
                case TargetCompleteDatePropertyName: return (string)TaskEntity.TargetCompleteDate;
                case ActualStartDatePropertyName: return (string)TaskEntity.ActualStartDate;
                case ActualCompleteDatePropertyName: return (string)TaskEntity.ActualCompleteDate;
                case TargetPropertyName: return (string)TaskEntity.Target;
                case CompletionEventPropertyName: return (string)TaskEntity.CompletionEvent;
                case CommentsPropertyName: return (string)TaskEntity.Comments;
                case TaskTemplateKeyPropertyName: return (string)TaskEntity.TaskTemplateKey;
                case EngagementClientKeyPropertyName: return (string)TaskEntity.EngagementClientKey;
                case SolutionTypeNamePropertyName: return (string)TaskEntity.SolutionTypeName;
                case TaskNumberPropertyName: return (string)TaskEntity.TaskNumber;
                case PostedActualHoursPropertyName: return (string)TaskEntity.PostedActualHours;
                case PostedActualAmountPropertyName: return (string)TaskEntity.PostedActualAmount;
                case ReadyPropertyName: return (string)TaskEntity.Ready;
                case ScheduleItemKeyPropertyName: return (string)TaskEntity.ScheduleItemKey;
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Validation consists of the date checks alone; the DataSet supplies the Project table
        /// used for the target-date bounds.
        /// </summary>
        public bool Validate(DataSet projectDataSet)
        {
            return ValidateDates(projectDataSet);
        }

        private bool ValidateDates(DataSet projectDataSet)
        {
            // ignore if the target dates haven't changed
            if (ScheduleItemModel.DataSourceRow.IsModified((string)ScheduleItemEntity.TargetStartDateUtc)
                || ScheduleItemModel.DataSourceRow.IsModified((string)ScheduleItemEntity.TargetCompleteDateUtc))
            {
                // Target dates live on the schedule item row, so changes are detected there, and
                // an unmodified pair skips both the schedule item check and the project
                // comparison. A failure returns at once, so the actual dates are then not checked.
                if (!ScheduleItemModel.ValidateTargetDates())
                    return false;

                //Validate against Project even if the model does not have the owning Project.
                var projectTable = projectDataSet.Tables["Project"];
                // Without a Project table, the target dates are checked only by the schedule item
                // itself.
                if (projectTable != null)
                {
                    // A temporary ProjectModel wraps the Project row found by this task's
                    // ProjectKey and is disposed after the check; errors are written because
                    // writeErrors is true.
                    using (var temporaryProjectModel = new ProjectModel(DataService) { DataSourceRow = projectTable.FindRow((string)ProjectEntity.ProjectKey, ProjectKey) })
                        if (!ValidateTargetDates(temporaryProjectModel, true)) return false;
                }
            }

            // ignore if the actual dates haven't changed
            if (DataSourceRow.IsModified((string)TaskEntity.ActualStartDate)
                || DataSourceRow.IsModified((string)TaskEntity.ActualCompleteDate))
            {
                // Both dates must be set, and equal dates pass. Example: a start of 10 March with
                // a completion of 5 March fails, while a missing completion date passes.
                if (ActualStartDate.HasValue && ActualCompleteDate.HasValue && ActualStartDate.Value > ActualCompleteDate.Value)
                {
                    // An empty property name attaches the message to the row rather than to a
                    // column, and the captions of both date columns fill in the message.
                    ScheduleItemGroupModel.WriteError(DataSourceRow, string.Empty, PracticeSchemaStrings.ErrorMessage_ValidateLessOrEqualError(DataService.LanguageProvider.Language).Format(DataSourceRow.Table.Columns[(string)TaskEntity.ActualStartDate].Caption, DataSourceRow.Table.Columns[(string)TaskEntity.ActualCompleteDate].Caption));
                    return false;
                }
            }

            return true;
        }

        public bool ValidateTargetDates(ProjectModel projectModel, bool writeErrors)
        {
            var valid = true;
            // Tasks without a tracking description key, or with key 998 or 999, skip the project
            // bounds and count as valid.
            if (TrackingDescriptionKey != null && TrackingDescriptionKey != 998 && TrackingDescriptionKey != 999)
            {
				var row = ScheduleItemModel.DataSourceRow;

                // The bounds come from the project, and the completion date is checked only if the
                // start date passed, so at most one error is written per call. Errors land on the
                // schedule item row, not the Task row.
                valid = CheckDate(row, row.Table.Columns[(string)ScheduleItemEntity.TargetStartDateUtc], projectModel.TargetStartDateUtc, projectModel.TargetCompleteDateUtc, writeErrors, DataService);
				if (valid) valid = CheckDate(row, row.Table.Columns[(string)ScheduleItemEntity.TargetCompleteDateUtc], projectModel.TargetStartDateUtc, projectModel.TargetCompleteDateUtc, writeErrors, DataService);
            }

            return valid;
        }

        private static bool CheckDate(DataRow row, DataColumn column, DateTime? startDate, DateTime? endDate, bool writeErrors, ICommonDataService dataService)
        {
            var language = dataService.LanguageProvider.Language;
            var valid = true;
            var value = row[column];
            // Only DateTime cell values are checked; DBNull or any other value counts as valid.
            if (value is DateTime)
            {
                DateTime dateValue = (DateTime)value;
                if (startDate.HasValue)
                {
                    // Both bounds are inclusive: with a project running from 1 to 31 January, a
                    // date of 31 January passes and 1 February fails. A missing bound is not
                    // checked.
                    if (startDate.Value.CompareTo(dateValue) > 0)
                        valid = false;
                }

                if (endDate.HasValue && dateValue.CompareTo(endDate.Value) > 0) valid = false;

                // Messages are written only when requested, as the RowError of the given row,
                // replacing any earlier row error there.
                if (!valid && writeErrors)
                {
                    row.RowError = PracticeSchemaStrings.TaskModel_DateCheck_Error(language).Format(column.Caption, "<ProjectTask>", "<Project>", dataService.GetCaption("Project", (string)ProjectEntity.TargetStartDate, row), dataService.GetCaption("Project", (string)ProjectEntity.TargetCompleteDate, row));
                    // When startDate is null the failure can only come from the end bound, so
                    // endDate has a value here. The message variant is chosen by which bounds
                    // exist, and dates use the short "d" pattern with the service's format
                    // provider.
                    if (startDate == null)
                        row.RowError = PracticeSchemaStrings.TaskModel_DateCheck_Error2(language).Format(column.Caption, "<ProjectTask>", "<Project>", dataService.GetCaption("Project", (string)ProjectEntity.TargetStartDate, row), dataService.GetCaption("Project", (string)ProjectEntity.TargetCompleteDate, row), endDate.Value.ToString("d", dataService.GetFormatProvider()));
                    else if (endDate == null)
                        row.RowError = PracticeSchemaStrings.TaskModel_DateCheck_Error3(language).Format(column.Caption, "<ProjectTask>", "<Project>", dataService.GetCaption("Project", (string)ProjectEntity.TargetStartDate, row), dataService.GetCaption("Project", (string)ProjectEntity.TargetCompleteDate, row), startDate.Value.ToString("d", dataService.GetFormatProvider()));
                    else
                        row.RowError = PracticeSchemaStrings.TaskModel_DateCheck_Error4(language).Format(column.Caption, "<ProjectTask>", "<Project>", dataService.GetCaption("Project", (string)ProjectEntity.TargetStartDate, row), dataService.GetCaption("Project", (string)ProjectEntity.TargetCompleteDate, row), startDate.Value.ToString("d", dataService.GetFormatProvider()), endDate.Value.ToString("d", dataService.GetFormatProvider()));
                }
            }

            return valid;
        }

        public void WriteError(string propertyName, string errorMessage)
        {
			// Caller-supplied errors go through ScheduleItemGroupModel against this task's row.
			ScheduleItemGroupModel.WriteError(DataSourceRow, propertyName, errorMessage);
		}

		public static ICollection<TableQuery> RetrieveTaskDataQueries(DataSet dataSet, Expression taskRestriction)
		{
			// This subquery yields the schedule item keys of the tasks matching the restriction,
			// and the related queries below filter by membership in it.
			var scheduleItemKeys = Entities.Task.Restrict(taskRestriction).DropAllBut(Fields.ScheduleItemKey);
			// Task rows are extended with the client keys and joined to Client on ClientKey, then
			// to a second Client projection prefixed with principal__ on PrincipalClientKey. They
			// are then restricted and trimmed to the columns of the DataSet's Task table.
			var task = Entities.Task
				.Extend(Fields.ClientKey, Fields.EngagementClientKey)
				.Join(Entities.Client.DropAllBut(Fields.ClientKey, Fields.ClientId, Fields.PrincipalClientKey), Fields.ClientKey)
				.Join(Entities.Client.DropAllBut(Fields.ClientKey, Fields.ClientId).Prefix("", "principal__"), Fields.PrincipalClientKey)
				.Restrict(taskRestriction).DropAllBut(FieldReference.FromDataTable(dataSet.Tables["Task"]));
			// The schedule item and assignment queries are trimmed to the columns of their DataSet
			// tables, while reminder events and schedule entries are only restricted by key.
			var scheduleItem = Entities.ScheduleItem.Restrict(Fields.ScheduleItemKey.In(scheduleItemKeys))
				.DropAllBut(FieldReference.FromDataTable(dataSet.Tables["Schedule_Item"]));
			var scheduleItemAssignment = Entities.ScheduleItemAssignment.Restrict(Fields.ScheduleItemKey.In(scheduleItemKeys))
				.DropAllBut(FieldReference.FromDataTable(dataSet.Tables["Schedule_Item_Assignment"]));
			var scheduleItemReminderRecordedEvent = Entities.ScheduleItemReminderRecordedEvent
				.Restrict(Fields.ScheduleItemKey.In(scheduleItemKeys));
			var scheduleEntry = Entities.ScheduleEntry
				.Restrict(Fields.ScheduleItemKey.In(scheduleItemKeys));
			// Each query is paired with the name of the DataSet table it fills.
			return new List<TableQuery> {
				new TableQuery("Schedule_Item", scheduleItem),
				new TableQuery("Schedule_Item_Assignment", scheduleItemAssignment),
				new TableQuery("Task", task),
				new TableQuery("Schedule_Item_Reminder_Recorded_Event", scheduleItemReminderRecordedEvent),
				new TableQuery("Schedule_Entry", scheduleEntry)
			};
		}
	}
}
