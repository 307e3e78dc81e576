/*
 * Presents one project row as a read-only model and also defines the query that produces such
 * rows. Each property reads one column of the row through the base class's typed getters, and a
 * few translate glossary text or convert a date to local time. DefaultExpression joins the project
 * table to its staff assignment method, schedule item, series, recurrence method and staff
 * qualifications filter. RequiredColumns names the columns to fetch. The literal column names the
 * properties read must match the names that the expression and column list produce. Validation
 * comes only from the row's own error or the base class, never from a single property.
 */
using System;
using System.Linq;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Models;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;

namespace TelveTro.Practice.Presentation.Setup.ManageProjects {
	class EditMultipleProjectsModel : ModelBaseWithCustomFields, System.ComponentModel.IDataErrorInfo, IEditMultipleProjectsModel {
		public int ProjectNumber => GetValue_Int(ProjectEntity.ProjectNumber);

		public string LongDescription => GetValue_String(ProjectEntity.LongDescription);


		public string Description => GetValue_String(ProjectEntity.Description);


		public string EngagementClientClientId => GetValue_String(ProjectEntity.EngagementClientClientId);
		public string EngagementTemplateEngagementTemplateId => GetValue_String(ProjectEntity.EngagementTemplateEngagementTemplateId);

		public string EngagementClientGalsaVelscription => GetValue_String(ProjectEntity.EngagementClientGalsaVelscription);

		public int PriorityKey => GetValue_Int(ProjectEntity.PriorityKey);

		public DateTime? TargetStartDateUtc => GetValue_NullableDateTime(ProjectEntity.TargetStartDate);

		public DateTime? TargetCompleteDateUtc => GetValue_NullableDateTime(ProjectEntity.TargetCompleteDate);

		public DateTime? ActualStartDate => GetValue_NullableDateTime(ProjectEntity.ActualStartDate);

		public DateTime? ActualCompleteDate => GetValue_NullableDateTime(ProjectEntity.ActualCompleteDate);

		public int ExtensionNumber => GetValue_Int(ProjectEntity.ExtensionNumber);

		public int? TrackingDescriptionKey => GetValue_NullableInt(ProjectEntity.TrackingDescriptionKey);

		public string SolutionTypeName => GetValue_String(ProjectEntity.SolutionTypeName);

		public string Target => GetValue_String(ProjectEntity.Target);

		public string CompletionEvent => GetValue_String(ProjectEntity.CompletionEvent);

		public string ExtensionEvent => GetValue_String(ProjectEntity.ExtensionEvent);

		public string ResponsibleStaffDescription => GetValue_String(ProjectEntity.ResponsibleStaffDescription);

		/// <summary>
		/// Unlike most string getters here, this one passes string.Empty as the fallback argument.
		/// </summary>
		public string AssignedStaffList => GetValue_String(ProjectEntity.AssignedStaffList, string.Empty);

		/// <summary>
		/// Read by literal name, so this string must stay identical to the matching entry in
		/// RequiredColumns.
		/// </summary>
		public string DepartmentId => GetValue_String("department__department_id", string.Empty);

		public string StaffQualificationsFilterDescription => GetValue_String(Fields.StaffQualificationsFilterDescription.Name, string.Empty);

		/// <summary>
		/// The column exists only because DefaultExpression renames the staff assignment method's
		/// Description to this name; the raw text is then passed through the glossary.
		/// </summary>
		public string StaffAssignmentMethodDescription => GlossaryTerms.Instance.Translate(GetValue_String("staff_assignment_method__description", string.Empty));

		public string PriorityDescription => GetValue_String(ProjectEntity.PriorityDescription);

		public string TrackingDescriptionDescription => GetValue_String(ProjectEntity.TrackingDescriptionDescription);

		/// <summary>
		/// True whenever the joined schedule item's UTC reminder date holds a value; the date
		/// itself is exposed in local time below.
		/// </summary>
		public bool Reminder => GetValue_NullableDateTime(ScheduleItemEntity.ReminderDateUtc).HasValue;

		public DateTime? ReminderDateLocal => ScheduleItemDateInfo.ToLocal(GetValue_NullableDateTime(ScheduleItemEntity.ReminderDateUtc), false);

		public decimal BudgetedHours => GetValue_Decimal(ProjectEntity.BudgetedHours);

		public decimal BudgetedAmount => GetValue_Decimal(ProjectEntity.BudgetedAmount);

		public bool BudgetedAmountIsCalculated => GetValue_Bool(ProjectEntity.BudgetedAmountIsCalculated);

		public decimal RemainingHours => GetValue_Decimal(ProjectEntity.RemainingHours);

		public bool BudgetedBasedOnTasks => GetValue_Bool(ProjectEntity.BudgetedBasedOnTasks);

		/// <summary>
		/// Custom field values for this row are keyed by its schedule item key, not its project
		/// key.
		/// </summary>
		public override int? CustomValueRowKey => ScheduleItemKey;

		public int ScheduleItemKey => GetValue_Int(ProjectEntity.ScheduleItemKey);

		public DateTime? CurrentDueDate => GetValue_NullableDateTime(ProjectEntity.CurrentDueDate);

		public DateTime? ReceivedDate => GetValue_NullableDateTime(ProjectEntity.ReceivedDate);

		/// <summary>
		/// Unlike the staff assignment text, no fallback is passed; the glossary receives whatever
		/// the getter returns for a missing value.
		/// </summary>
		public string RecurrenceMethodDescription => GlossaryTerms.Instance.Translate(GetValue_String("recurrence_method__description"));

		/// <summary>
		/// Returning null for every property name means no per-field errors are reported; all
		/// messages surface through Error.
		/// </summary>
		public string this[string propertyName] => null;
		
		public override string Error {
			get {
				var error = DataSourceRow.RowError;
				// A non-empty row error wins; only an empty one falls back to the base class's
				// error.
				if (error.Length <= 0) error = base.Error;
				return error;
			}
		}
		
		/// <summary>
		/// The staff assignment and recurrence method descriptions are renamed so they don't clash
		/// with the project's own Description column. Every joined table is first cut down to its
		/// key and the few columns the properties read.
		/// </summary>
		public static Expression DefaultExpression {
			get {
				// For the recurrence method the Rename runs before DropAllBut, so the drop must
				// keep the new name; for the staff assignment method the drop runs first and keeps
				// Description.
				var method = new FieldReference("recurrence_method__description");
				return Entities.Project
					.Join(Entities.StaffAssignmentMethod
							.DropAllBut(Fields.StaffAssignmentMethodKey, Fields.Description)
							.Rename(Fields.Description, new FieldReference("staff_assignment_method__description")),
						Fields.StaffAssignmentMethodKey)
					.Join(Entities.ScheduleItem.DropAllBut(Fields.ScheduleItemKey, Fields.ScheduleItemSeriesKey, Fields.ReminderDateUtc), Fields.ScheduleItemKey)
					.Join(Entities.ScheduleItemSeries.DropAllBut(Fields.ScheduleItemSeriesKey, Fields.RecurrenceMethodKey), Fields.ScheduleItemSeriesKey)
					.Join(Entities.RecurrenceMethod.Rename(Fields.Description, method).DropAllBut(Fields.RecurrenceMethodKey, method), Fields.RecurrenceMethodKey)
					.LeftJoin(
						new TableReference("Filter").DropAllBut(Fields.FilterKey, Fields.Description).Rename(Fields.Description, Fields.StaffQualificationsFilterDescription, Fields.FilterKey, Fields.StaffQualificationsFilterKey),
						Fields.StaffQualificationsFilterKey);
			}
		}

		/// <summary>
		/// Lists every column a property reads, plus ProjectKey, ProjectTemplateKey and
		/// EngagementClientKey, which no property here reads. Dropping an entry leaves the getter
		/// that reads it without its column.
		/// </summary>
		public static FieldReference[] RequiredColumns => new[] {
			Fields.ProjectKey,
			Fields.ProjectNumber,
			Fields.LongDescription,
			Fields.Description, 
			Fields.EngagementClientClientId, 
			Fields.EngagementClientGalsaVelscription,
			Fields.EngagementTemplateEngagementTemplateId,
			Fields.PriorityKey,
			Fields.PriorityDescription,
			Fields.TargetStartDate,
			Fields.TargetCompleteDate,
			Fields.ActualStartDate,
			Fields.ActualCompleteDate,
			Fields.ExtensionNumber,
			Fields.TrackingDescriptionKey,
			Fields.TrackingDescriptionDescription,
			Fields.SolutionTypeName,
			Fields.Target, 
			Fields.CompletionEvent,
			Fields.ExtensionEvent,
			Fields.ResponsibleStaffDescription, 
			Fields.AssignedStaffList,
			new FieldReference("department__department_id"), 
			Fields.StaffQualificationsFilterDescription, 
			new FieldReference("staff_assignment_method__description"),
			Fields.ReminderDateUtc, 
			Fields.BudgetedHours, 
			Fields.BudgetedAmount, 
			Fields.BudgetedAmountIsCalculated,
			Fields.BudgetedBasedOnTasks,
			Fields.RemainingHours, 
			Fields.ScheduleItemKey,
			Fields.CurrentDueDate, 
			Fields.ReceivedDate, 
			new FieldReference("recurrence_method__description"),
			Fields.ProjectTemplateKey,
			Fields.EngagementClientKey
		};
	}
}
