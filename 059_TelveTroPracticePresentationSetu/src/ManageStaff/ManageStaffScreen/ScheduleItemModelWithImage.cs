/*
 * Flattens one schedule item row into properties a grid can bind to. Fill wraps the row in a new
 * ScheduleItemModel, then reads each optional property only when its column name is in
 * availableColumns, so callers may query just the columns they show. Properties whose columns are
 * absent keep whatever value they had before. Showing the project number or project description
 * requires the schedule item type column, and the project number also needs the task's project
 * column. The local target dates depend on the item type, so ScheduleItemTypeKey must be set
 * first.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules.Models;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen;

public class ScheduleItemModelWithImage
{
	public virtual void Fill(DataRow dataRow, System.Collections.Generic.HashSet<string> availableColumns)
	{
		// Each Fill replaces the wrapped model. Description and ScheduleItemKey read through it,
		// so they fail with a null reference until Fill has run.
		ScheduleItemModel = new ScheduleItemModel(ServiceManager.CurrentDataService)
		{
			DataSourceRow = dataRow,
		};

		if (availableColumns.Contains(ProjectEntity.ProjectNumber))
		{
			// Throws InvalidOperationException if a required column is missing, rather than
			// showing a partly filled project number.
			if (!availableColumns.Contains(ScheduleItemEntity.ScheduleItemTypeKey))
				throw new InvalidOperationException(ScheduleItemEntity.ScheduleItemTypeKey + " is required when " + ProjectEntity.ProjectNumber + " is visible");

			if (!availableColumns.Contains("task__project_number"))
				throw new InvalidOperationException("task__project_number is required when " + ProjectEntity.ProjectNumber + " is visible");

			var scheduleItemTypeKey = dataRow.Field<int>(ScheduleItemEntity.ScheduleItemTypeKey);
			ScheduleItemTypeKey = scheduleItemTypeKey;
			// For tasks, the number comes from the task's own project column; for any other type,
			// it comes from the project number column. Either may be null.
			ProjectNumber = scheduleItemTypeKey == (int)ScheduleItemType.Task
				? dataRow.Field<int?>("task__project_number")
				: dataRow.Field<int?>(ProjectEntity.ProjectNumber);
		}

		if (availableColumns.Contains("project__description"))
		{
			// The description column is only accepted when the type column is present, even though
			// only the description is read here.
			if (!availableColumns.Contains(ScheduleItemEntity.ScheduleItemTypeKey))
				throw new InvalidOperationException(ScheduleItemEntity.ScheduleItemTypeKey + " is required when project__description is visible");
			ProjectDescription = dataRow.Field<string>("project__description");
		}

		// Reassigns the type key when its column is present. When the column is absent and no
		// project columns were shown, the key stays at its previous value or 0.
		if (availableColumns.Contains(Fields.ScheduleItemTypeKey.Name))
			ScheduleItemTypeKey = dataRow.Field<int>(ScheduleItemEntity.ScheduleItemTypeKey);
		if (availableColumns.Contains(Fields.RemainingHours.Name))
			RemainingHours = dataRow.Field<decimal>(Fields.RemainingHours.Name);
		if (availableColumns.Contains(Fields.PriorityDescription.Name))
			PriorityDescription = dataRow.Field<string?>(Fields.PriorityDescription.Name);

		if (availableColumns.Contains("client_id"))
			ClientId = dataRow.Field<string>("client_id");
		if (availableColumns.Contains(Fields.GalsaVelscription.Name))
			ClientSort = dataRow.Field<string>(Fields.GalsaVelscription.Name);
		if (availableColumns.Contains(ClientEntity.Complexity))
			ClientComplexity = dataRow.Field<int?>(ClientEntity.Complexity);

		if (availableColumns.Contains(Fields.TrackingDescriptionDescription.Name))
			TrackingDescription = dataRow.Field<string>(Fields.TrackingDescriptionDescription.Name);
		if (availableColumns.Contains(ScheduleItemEntity.TargetStartDateUtc))
			TargetStartDateUtc = dataRow.Field<DateTime?>(ScheduleItemEntity.TargetStartDateUtc);
		if (availableColumns.Contains(ScheduleItemEntity.TargetCompleteDateUtc))
			TargetCompleteDateUtc = dataRow.Field<DateTime?>(ScheduleItemEntity.TargetCompleteDateUtc);
		if (availableColumns.Contains(ActivityEntity.ActivityId))
			ActivityId = dataRow.Field<string>(ActivityEntity.ActivityId);
		if (availableColumns.Contains(Fields.ActivityDescription.Name))
			ActivityDescription = dataRow.Field<string>(Fields.ActivityDescription.Name);
		if (availableColumns.Contains("schedule_item_type_description"))
			ScheduleItemTypeDescription = GlossaryTerms.Instance.Translate(dataRow.Field<string?>("schedule_item_type_description")!);
		if (availableColumns.Contains(Fields.EngagementDescription.Name))
			EngagementDescription = dataRow.Field<string>(Fields.EngagementDescription.Name);
		if (availableColumns.Contains(Fields.EngagementTemplateEngagementTemplateId.Name))
			EngagementId = dataRow.Field<string>(Fields.EngagementTemplateEngagementTemplateId.Name);
		if (availableColumns.Contains(Fields.ScheduleItemNote.Name))
			Note = dataRow.Field<string>(Fields.ScheduleItemNote.Name);

		if (availableColumns.Contains(Fields.AssignedStaffIdList.Name))
			AssignedStaffIdList = dataRow.Field<string>(Fields.AssignedStaffIdList.Name);
		if (availableColumns.Contains(Fields.AssignedStaffList.Name))
			AssignedStaffList = dataRow.Field<string>(Fields.AssignedStaffList.Name);
		if (availableColumns.Contains(Fields.CompletionOrder.Name))
			CompletionOrder = dataRow.Field<int?>(Fields.CompletionOrder.Name);
		if (availableColumns.Contains(Fields.StaffAssignmentMethodKey.Name))
			StaffAssignmentMethod = dataRow.Field<StaffAssignmentMethod>(Fields.StaffAssignmentMethodKey.Name);

		if (availableColumns.Contains(Fields.StaffQualificationsFilterDescription.Name))
			StaffQualificationsFilterDescription = dataRow.Field<string>(Fields.StaffQualificationsFilterDescription.Name);
	}

	public int? ProjectNumber { get; set; }
	public string? ProjectDescription { get; set; }
	public string Description => ScheduleItemModel.Description;
	public int ScheduleItemKey => ScheduleItemModel.ScheduleItemKey;
	public decimal RemainingHours { get; set; }
	[CanBeNull]
	public ScheduleItemModel ScheduleItemModel { get; set; }
	[CanBeNull]
	public string? PriorityDescription { get; set; }
	[CanBeNull]
	public string? TrackingDescription { get; set; }
	public DateTime? TargetStartDateUtc { get; set; }
	/// <summary>
	/// Types that support all-day events keep the stored UTC value unchanged, so the date is not
	/// shifted by time zone. Every other type is converted to local time.
	/// </summary>
	public DateTime? TargetStartDateLocal => TargetStartDateUtc == null ? null : ScheduleItemTypes.SupportsIsAllDayEvent((ScheduleItemType)ScheduleItemTypeKey) ? TargetStartDateUtc.Value : TargetStartDateUtc.Value.ToLocalTime();
	public DateTime? TargetCompleteDateUtc { get; set; }
	public DateTime? TargetCompleteDateLocal => TargetCompleteDateUtc == null ? null : ScheduleItemTypes.SupportsIsAllDayEvent((ScheduleItemType)ScheduleItemTypeKey) ? TargetCompleteDateUtc.Value : TargetCompleteDateUtc.Value.ToLocalTime();
	[CanBeNull]
	public string? ActivityId { get; set; }
	[CanBeNull]
	public string? ActivityDescription { get; set; }
	[CanBeNull]
	public string? EngagementId { get; set; }
	[CanBeNull]
	public string? EngagementDescription { get; set; }
	[CanBeNull]
	public string? Note { get; set; }
	[CanBeNull]
	public string? AssignedStaffList { get; set; }
	[CanBeNull]
	public string? AssignedStaffIdList { get; set; }
	public StaffAssignmentMethod StaffAssignmentMethod { get; set; }
	/// <summary>
	/// True only for items whose assignment method is WorkQueue.
	/// </summary>
	public bool InWorkQueue => StaffAssignmentMethod == StaffAssignmentMethod.WorkQueue;
	[CanBeNull]
	public string? StaffQualificationsFilterDescription { get; set; }
	[CanBeNull]
	public string? ClientId { get; set; }
	[CanBeNull]
	public string? ClientSort { get; set; }
	[CanBeNull]
	public int? ClientComplexity { get; set; }
	[CanBeNull]
	public string? ScheduleItemTypeDescription { get; set; }
	public int ScheduleItemTypeKey { get; set; }
	public bool AllowedInWorkQueue => (ScheduleItemType)ScheduleItemTypeKey is not (ScheduleItemType.Event or ScheduleItemType.ToDo or ScheduleItemType.UnscheduledActivity);
	[CanBeNull]
	public ReadOnlyCollection<string> UrgentDescription { get; set; }
	public int? CompletionOrder { get; set; }
}
