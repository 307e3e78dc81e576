/*
 * Builds one table with a row per current staff member, holding their target work hours, assigned
 * hours, scheduled hours and available hours for a local date range. Three queries go to the data
 * service in one call. The first lists staff and their targets. The second gives assigned hours
 * per staff member. The third gives scheduled minutes per staff member. The last two are folded
 * into the first table through dictionaries keyed by staff key.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Dates;
using TelveTro.Common.DataService;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Presentation.Setup.ManageStaff.Models;
using JetBrains.Annotations;
using TelveTro.Practice.Presentation.View;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Infolets
{
	internal static class StaffScheduleData
	{
		public static class Constants
		{
			[UsedImplicitly] public const string TableName = "TableName";

			public static class ColumnNames
			{
				public const string StaffDescription = "StaffDescription";
				public const string WorkHours = "WorkHours";
				public const string AssignedHours = "AssignedHours";

				[UsedImplicitly]
				public const string AvailableHours = "AvailableHours";

				public static readonly string ScheduledHours = Fields.ScheduleEntryScheduledWithinRange.Name;
			}
		}

		/// <summary>
		/// Converts both bounds to UTC and keeps the inclusive-lower, exclusive-upper shape;
		/// schedule entries are queried in UTC while targets use the local range.
		/// </summary>
		private static DateTimeRange ToDateTimeRangeUTC(this DateTimeRange dateTimeRange) =>
			new DateTimeRange(dateTimeRange.LowerInclusive.ToUniversalTime(), dateTimeRange.UpperExclusive.ToUniversalTime());

		public static DataTable Get(
			[NotNull] ICommonDataService dataService, DateTimeRange dateTimeRangeLocal,
			[CanBeNull] ApplyFilterEventArgs filterArgs)
		{
			if (dataService == null)
			{
				throw new ArgumentNullException(nameof(dataService));
			}

			// The same office-security restriction is applied to all three queries, so every table
			// covers the same staff.
			var restrictFilterExpression = TableModules.Staff.OfficeSecurityForSelfAndOthersRestriction(
				dataService,
				Privileges.CSP_Data_TEEntry_View_ForSelf, Fields.StaffKey,
				Privileges.CSP_Data_TEEntry_View_ForOthers_MOSS, Privileges.CSP_Data_TEEntry_View_ForOthers_MOSO,
				Fields.StaffOfficeKey);

			// Staff who have a DateLeft value are excluded. A staff member with no target row
			// still appears, because of the left join, with a null target.
			var staffFiltered = Entities.Staff
				.DropAllBut(Fields.StaffKey, Fields.Description, Fields.DateLeft, Fields.OfficeKey)
				.Rename(Fields.OfficeKey, Fields.StaffOfficeKey)
				.Restrict(Expression.IsNull(Fields.DateLeft))
				.Restrict(restrictFilterExpression)
				.Restrict(FilterTools.BuildSearchFilterRestriction(dataService, Fields.StaffKey, filterArgs))
				.LeftJoin(StaffTargetModel.GetSummaryExpression(DateRange.Encompass(dateTimeRangeLocal)).Drop(Fields.Description), Fields.StaffKey);

			// Staff is joined in only to bring in the office key that the security restriction
			// tests, then the scheduled minutes are summed per staff key.
			var scheduledHoursExpression = Entities.ScheduleEntryWithinRange(TrainingDateOverride.Instance.Now.ToUniversalTime(), ToDateTimeRangeUTC(dateTimeRangeLocal))
				.Join(Entities.Staff.DropAllBut(Fields.StaffKey, Fields.OfficeKey).Rename(Fields.OfficeKey, Fields.StaffOfficeKey), Fields.StaffKey)
				.Restrict(restrictFilterExpression)
				.DropAllBut(Fields.ScheduleEntryScheduledWithinRange, Fields.StaffKey)
				.SummarizeBy(Fields.StaffKey.ToEnumerable<FieldReference>(),
					Fields.ScheduleEntryScheduledWithinRange.DefinedAs(Expression.Sum(Fields.ScheduleEntryScheduledWithinRange)));

			var dataSet = dataService.QueryTables(
				new[] { "hoursExpression", "AssignedHours", "scheduledHours" }, new[]
				{
					staffFiltered,
					ScheduleItemData.GetAssignedHoursExpression(
						restrictFilterExpression & FilterTools.BuildSearchFilterRestriction(dataService, Fields.StaffKey, filterArgs),
						TrainingDateOverride.Instance.Now, dateTimeRangeLocal),
					scheduledHoursExpression
				}
			);

			var hoursExpressionTable = dataSet.Tables["HoursExpression"];

			hoursExpressionTable.Columns["description"]
				.ColumnName = Constants.ColumnNames.StaffDescription;

			hoursExpressionTable.Columns["Remaining" + StaffTargetEntity.TargetHours]
				.ColumnName = Constants.ColumnNames.WorkHours;

			hoursExpressionTable.Columns.Add(Constants.ColumnNames.AssignedHours, typeof(decimal));
			hoursExpressionTable.Columns.Add(Constants.ColumnNames.ScheduledHours, typeof(decimal));

			var hoursMap = new Dictionary<int, decimal>();

			var assignedHoursTable = dataSet.Tables["AssignedHours"];

			foreach (var row in assignedHoursTable.AsEnumerable())
			{
				// Dictionary.Add throws if the assigned-hours result holds the same staff key
				// twice.
				hoursMap.Add(row.Field<int>(Fields.StaffKey.Name), row.Field<decimal>(Fields.ScheduleItemAssignmentAssignedHours.Name));
			}

			var minutesMap = new Dictionary<int, decimal>();

			var minutesTable = dataSet.Tables["scheduledHours"];
			foreach (var row in minutesTable.AsEnumerable())
			{
				// The query gives whole minutes; dividing by 60 turns them into hours, so 90
				// minutes becomes 1.5.
				minutesMap.Add(row.Field<int>(Fields.StaffKey.Name), new decimal(row.Field<int>(Fields.ScheduleEntryScheduledWithinRange.Name)) / new decimal(60));
			}

			// Unlocks the column so that null targets can be overwritten with zero in the loop
			// below.
			hoursExpressionTable.Columns[Constants.ColumnNames.WorkHours].ReadOnly = false;

			foreach (DataRow row in hoursExpressionTable.Rows)
			{
				// A staff member with no target gets zero work hours. Without this, the computed
				// AvailableHours would be null for that row.
				if (row.IsNull(Constants.ColumnNames.WorkHours))
				{
					row.SetField(Constants.ColumnNames.WorkHours, decimal.Zero);
				}

				var staffKey = (int) row[StaffTargetEntity.StaffKey];

				decimal hours;

				if (hoursMap.TryGetValue(staffKey, out hours))
				{
					row[Constants.ColumnNames.AssignedHours] = hours;
				}
				else
				{
					// A staff member missing from either dictionary had nothing assigned or
					// scheduled in the range, so zero is stored.
					row[Constants.ColumnNames.AssignedHours] = decimal.Zero;
				}

				decimal minutes;

				if (minutesMap.TryGetValue(staffKey, out minutes))
				{
					row[Constants.ColumnNames.ScheduledHours] = minutes;
				}
				else
				{
					row[Constants.ColumnNames.ScheduledHours] = decimal.Zero;
				}
			}

			// This is a computed DataColumn: WorkHours minus ScheduledHours, re-evaluated per row.
			// Assigned hours play no part. For example, 40 work hours and 12.5 scheduled hours
			// give 27.5.
			hoursExpressionTable.Columns.Add(
				Constants.ColumnNames.AvailableHours, typeof(decimal),
				string.Format(new DataSetExpressionFormatter(), "{0:@} - {1:@}",
					Constants.ColumnNames.WorkHours, Constants.ColumnNames.ScheduledHours));

			return hoursExpressionTable;
		}
	}
}
