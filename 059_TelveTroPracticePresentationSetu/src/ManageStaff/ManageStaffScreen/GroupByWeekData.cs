/*
 * Builds a staff query and turns its results into models for a week-grouped staff view.
 * GetStaffData joins each staff row to its staff level, supervisor, office and department, and
 * keeps only the requested staff keys. It can also narrow the staff columns and add a table of
 * positive target hours for a date range, then sends every query to the data service in one call.
 * CreateStaffModels reads the two table names that GetStaffData sets and pairs each staff row with
 * its own target-hour rows. Both Create methods are iterators, so no rows are read until the
 * caller enumerates the result.
 */
namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen;

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Common.DataService;
using Common.Dates;
using JetBrains.Annotations;
using PracticeSchema;
using static TelveTro.PracticeSchema.Entities;
using PracticeSchema.TableModules.Models;

public static class GroupByWeekData
{
	[NotNull]
	public static DataSet GetStaffData([NotNull] ICommonDataService dataService, [NotNull] IEnumerable<int> staffKeys, [CanBeNull] IEnumerable<string>? requiredColumnNames, DateRange? targetHourDateRangeRestriction)
	{
		// The staff key is always kept when the columns are narrowed, so each returned row stays
		// identifiable.
		var defaultNamesForRequiredColumns = new[]
		{
			Fields.StaffKey.Name,
		};
		// These names carry the "supervisor__" prefix given to the second Staff copy, so the
		// supervisor's key, id and description stay apart from the staff member's own columns.
		var sd = new FieldReference("supervisor__description");
		var ss = new FieldReference("supervisor__staff_id");
		var sk = new FieldReference("supervisor__staff_KEY");
		var department = new FieldReference("department_description");
		// Materialized once because the keys are used twice, by the staff restriction and by the
		// target-hours restriction, and the incoming sequence may not be safe to enumerate twice.
		var keysArray = staffKeys.ToArray();
		// Left joins keep staff who have no level, supervisor, office or department, with nulls in
		// those columns. Each joined Description is renamed so the several description columns do
		// not collide with the staff member's own.
		Expression expression = Expression.Constant(Staff
			.DropAllBut(
				Fields.StaffKey,
				Fields.StaffLevelKey,
				Fields.OfficeKey,
				Fields.SupervisorStaffKey,
				Fields.DepartmentKey,
				Fields.Description,
				Fields.StaffId
			)
			.LeftJoin(
				StaffLevel.DropAllBut(Fields.StaffLevelKey, Fields.StaffLevelId, Fields.Description)
				          .Rename(Fields.Description, new FieldReference("staff_level_description")),
				Fields.StaffLevelKey
			)
			.LeftJoin(
				Staff.Prefix(string.Empty, "supervisor__").DropAllBut(sk, ss, sd),
				Fields.SupervisorStaffKey
			)
			.LeftJoin(
				Office.DropAllBut(Fields.OfficeKey, Fields.OfficeId, Fields.Description)
				      .Rename(Fields.Description, Fields.OfficeDescription),
				Fields.OfficeKey
			)
			.LeftJoin(
				Department.DropAllBut(Fields.DepartmentKey, Fields.Description, Fields.DepartmentId)
				          .Rename(Fields.Description, department),
				Fields.DepartmentKey
			))
			.Restrict(Fields.StaffKey.In(keysArray.Select(key => new Expression(key))));

		var tableQueries = new List<TableQuery>();
		// A null list keeps every joined column. Otherwise only the staff key plus the named,
		// non-blank columns remain.
		if (requiredColumnNames != null)
		{
			expression = expression
				.DropAllBut(
					defaultNamesForRequiredColumns
						.Concat(requiredColumnNames)
						// Eliminate blank column names which may have been specified.
						.Where(columnName => !string.IsNullOrEmpty(columnName))
						.Select(columnName => new FieldReference(columnName))
				);
		}

		if (targetHourDateRangeRestriction.HasValue)
		{
			// The range is half-open: a target dated on the lower bound is included, one dated on
			// the upper bound is not. Rows with zero or negative hours are left out.
			var staffHoursExpression = StaffTargetHours.DropAllBut(Fields.StaffKey, Fields.TargetDate, Fields.TargetHours)
			                                           .Restrict(Fields.TargetHours > 0
			                                                     & Fields.TargetDate >= targetHourDateRangeRestriction.Value.LowerInclusive
			                                                     & Fields.TargetDate < targetHourDateRangeRestriction.Value.UpperExclusive
			                                                     & Fields.StaffKey.In(keysArray.Select(k => new Expression(k))));
			// "Staff_Target_Hours" and "Staff" are the table names that CreateStaffModels looks
			// up.
			tableQueries.Add(new TableQuery("Staff_Target_Hours", staffHoursExpression));
		}

		tableQueries.Add(new TableQuery("Staff", expression));

		return dataService.QueryTables(tableQueries);
	}

	[NotNull]
	public static IEnumerable<GroupByWeekEntryModel> CreateEntryModels([NotNull] DataTable scheduleEntryData)
	{
		// The column names are collected once for the whole table and handed to each model,
		// together with its row.
		var availableColumns = new HashSet<string>(scheduleEntryData.Columns.Cast<DataColumn>().Select(column => column.ColumnName));

		foreach (DataRow dataRow in scheduleEntryData.Rows)
		{
			var entryModel = new GroupByWeekEntryModel
			{
				StaffKey = dataRow.Field<int>(ScheduleEntryEntity.StaffKey),
				ScheduleItemKey = dataRow.Field<int>(ScheduleItemEntity.ScheduleItemKey),
			};
			entryModel.RefreshDetails(dataRow, availableColumns);
			yield return entryModel;
		}
	}

	[NotNull]
	public static IEnumerable<GroupByWeekStaffModel> CreateStaffModels([NotNull] DataSet staffDataSet, DateTime? nowLocal)
	{
		// We perform this step now so that all staff have the same 'now'.
		var now = TrainingDateOverride.Instance.Now.ToUniversalTime();
		nowLocal ??= TrainingDateOverride.Instance.Now;
		var staffTable = staffDataSet.Tables["Staff"]!;
		// This table is null when GetStaffData was called without a date range, and each staff
		// model then gets an empty list.
		var staffHours = staffDataSet.Tables["Staff_Target_Hours"];
		foreach (DataRow dataRow in staffTable.Rows)
		{
			var staffKey = dataRow.Field<int>("staff_KEY");
			// Scans every target-hour row once per staff member, so the cost grows with staff
			// count times target-hour rows.
			var relatedDataRows = staffHours == null ? Enumerable.Empty<DataRow>() :
				staffHours.AsEnumerable()
				          .Where(r => r.Field<int>("staff_KEY") == staffKey)
				          .Select(r => r);
			var staffModel = new GroupByWeekStaffModel(now, nowLocal.Value, relatedDataRows.ToList())
			{
				StaffKey = staffKey,
			};
			// Update runs after construction, so the model has its shared times and target-hour
			// rows before the staff row is applied.
			staffModel.Update(dataRow);

			yield return staffModel;
		}
	}
}
