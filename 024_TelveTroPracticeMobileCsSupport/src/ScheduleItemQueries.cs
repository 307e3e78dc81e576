/*
 * Builds a per-staff schedule table. Open schedule items assigned to each staff member within a
 * window starting today are joined with their type, priority and staff ID, and the result is
 * trimmed to the display columns.
 */
using System;
using TelveTro.Common.Dates;
using TelveTro.Common.DataService;
using TelveTro.Common.Development;
using TelveTro.PracticeSchema;
using Enumerations = TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.PracticeMobileCs.Support
{
	[PreserveCasing ("StaffSchedule")]
	public static class ScheduleItemQueries
	{
		[Obsolete ("Use Calendar API _GetScheduleItems instead.")]
		public static TableQuery StaffSchedule ()
		{
			// Read once, so the window bounds and the "open before" check all use the same
			// instant.
			DateTime now = DateTime.Now;
			// Runs from midnight today to midnight four days later, exclusive. For example, a call
			// at 10:00 on the 1st covers the 1st through the 4th.
			DateRange scheduleRange = new DateRange (now.Date, now.Date.AddDays (4));
			// Items whose benefit status is null are kept explicitly, and any other status except
			// InProgress also passes. The type description is renamed so it sits beside the item's
			// own Description.
			return new TableQuery (
				"StaffSchedule",
				Entities.ScheduleItemAssignment
					 .DropAllBut (Fields.ScheduleItemKey, Fields.StaffKey)
					 .Join (Entities.ScheduleItemWithinRangeOrOpenBefore (
								now,
								scheduleRange.LowerInclusive.Date,
								scheduleRange.UpperExclusive.Date
						), Fields.ScheduleItemKey)
					 .Restrict (Fields.IsOpen == true)
					 .Restrict (
						 Expression.IsNull (Fields.ScheduledBenefitStatusKey)
						 | Fields.ScheduledBenefitStatusKey != Enumerations.ScheduledBenefitStatus.InProgress
					 )
					 .Join (Entities.ScheduleItemType.DropAllBut (Fields.ScheduleItemTypeKey, Fields.Description)
								 .Rename (Fields.Description, new FieldReference ("schedule_item_type__description")),
							Fields.ScheduleItemTypeKey)
					 .Join (Entities.Priority.DropAllBut (Fields.PriorityKey, Fields.Description, Fields.Sort)
								  .Rename (Fields.Description, Fields.PriorityDescription)
								  .Rename (Fields.Sort, Fields.PrioritySort),
							Fields.PriorityKey)
					 .Join (Entities.Staff.DropAllBut (Fields.StaffId, Fields.StaffKey), Fields.StaffKey)
					 .DropAllBut (
						 Fields.TargetStartDateUtc,
						 Fields.TargetCompleteDateUtc,
						 Fields.CurrentDueDateExclusiveUtc,
						 Fields.BudgetedHours,
						 Fields.Description,
						 new FieldReference ("schedule_item_type__description"),
						 Fields.IsAllDayEvent,
						 Fields.IsOpen,
						 Fields.IsOpenNow,
						 Fields.StaffId,
						 Fields.PriorityDescription,
						 Fields.PrioritySort,
						 Fields.ScheduleItemNote,
						 Fields.AssignedStaffList,
						 Fields.AssignedStaffIdList,
						 Fields.ScheduleItemKey
					 ),
				Fields.StaffId
			);
		}
	}
}
