/*
 * Builds SQL expressions for staff schedule hours and detail flags. "Staff Column Available Hours"
 * is composed from two other formulas: target hours minus scheduled hours. Every other name joins
 * a per-staff aggregate of assignments or schedule entries over a date range, caches it in the row
 * variable's child-table links under its lowercased alias, and reads a column chosen by the
 * variable name minus "Staff ".
 */
using TelveTro.Common;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.TableModules;
using System;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	[CustomVariable(@"Staff Column Available Hours")]
	[CustomVariable(@"Staff Assigned Hours")]
	[CustomVariable(@"Staff Scheduled Hours")]
	[CustomVariable(@"Staff Has Assigned Detail")]
	[CustomVariable(@"Staff Has Scheduled Detail")]
	[VariableTypeDefinition(false, typeof(RowVariable), typeof(Value), typeof(Value))]
	[VariableTypeDefinition(false, typeof(RowVariable), typeof(DateVariable), typeof(DateVariable))]
	public class StaffScheduleDecimalVariable: DecimalVariable
	{
		public StaffScheduleDecimalVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
		: base(variableDefinition, parameters, containingFormula) { }

		protected override string BuildDataColumnExpression()
		{
			if (VariableName == @"Staff Column Available Hours")
			{
				Tuple<DateTime, DateTime> dateRange = DetailLineColumnDateRange(1);
				// When no date range comes back for column 1, the value is 0.
				if(dateRange==null) return @"0";
				// Target hours count from the later of the column start and today, while scheduled
				// hours count from the column start. For example, with a column covering days 1 to
				// 31 and today at day 10, target hours run from day 10 to 31 and scheduled hours
				// from day 1 to 31.
				DateTime today = dateRange.Item1 > TrainingDateOverride.Instance.Today ? dateRange.Item1 : TrainingDateOverride.Instance.Today;
				DateTime dateFrom = dateRange.Item1;
				DateTime dateTo = dateRange.Item2;
				string group = Parameters[0].StringRepresentation;
				string todayDateFormula = GetDateFormula(today);
				string dateFromFormula = GetDateFormula(dateFrom);
				string dateToFormula = GetDateFormula(dateTo);
				string targetFormula = StringFormatter.Format(@"[Staff Production Target Hours({0}, {1}, {2})]", group, todayDateFormula, dateToFormula);
				string assignedFormula = StringFormatter.Format(@"[Staff Scheduled Hours({0}, {1}, {2})]", group, dateFromFormula, dateToFormula);
				return GetArithmeticExpression(targetFormula, @"-", assignedFormula);
			}

			// Names containing "Assigned" use the assignment aggregate; all other names use the
			// schedule-entry aggregate.
			bool isAssigned = StringOrdinal.Contains(VariableName, @"Assigned");

			PracticeVariable.RowVariableAndDateParameters parameters = GetRowVariableAndDateParameters(false);
			// The upper date is moved back one day before it is used for the alias and the range
			// passed to the row-set helpers.
			parameters._upperDate = parameters._upperDate.AddDays(-1);

			ChildTableLink link = parameters._rowVariable.BuildChildTableLink();

			string tableSelectAlias = isAssigned ? @"Staff_Assigned" : @"Staff_Scheduled";
			string expression = RowVariable.GetChildTableAlias(link, tableSelectAlias, parameters._lowerDate, parameters._upperDate, null);
			string key = InvariantCulture.ToLower(expression);
			ChildTableLink child = link.Children[key] as ChildTableLink;
			if (child == null)
			{
				Tuple<DateTime, DateTime> dateRange = Tuple.Create(parameters._lowerDate, parameters._upperDate);

				child = new ChildTableLink();
				child.ChildColumn = @"staff_KEY";
				child.ParentColumn = parameters._rowVariable.GetChildTableParentColumn(link);
				child.TableAlias = expression;
				// Starting from Staff with a left outer join keeps every staff member. The count
				// of joined rows sets the has-detail flag to 1 or 0, and the scheduled sum is
				// divided by 60.00 to give the hours column.
				child.TableSelect = isAssigned
					? StringFormatter.Format(@"
select
	  S.staff_KEY
	, sum(SA.assignment_assigned_hours) as assigned_hours
	, (case when count(SA.staff_KEY) > 0 then 1 else 0 end) as has_assigned_detail
from
	dbo.Staff as S
left outer join
(
{0}
)
as SA on SA.staff_KEY = S.staff_KEY group by S.staff_KEY", RowVariable.GetStaffScheduleItemWithinRangeOrOpenBefore(dateRange))
					: StringFormatter.Format(@"
select
	  S.staff_KEY
	, (sum(SEWR.schedule_entry_scheduled) / 60.00) as scheduled_hours
	, (case when count(SEWR.staff_KEY) > 0 then 1 else 0 end) as has_scheduled_detail
from
	dbo.Staff as S
left outer join
(
{0}
)
as SEWR on SEWR.staff_KEY = S.staff_KEY group by S.staff_KEY", RowVariable.GetScheduleEntryWithinRange(dateRange, true));

				link.Children[key] = child;
			}
			return GetCoalesceExpressionWithVariableNameStripToLower(expression, @"Staff ");
		}

		/// <summary>
		/// Only the year, month and day are written into the Date(...) formula text, so any time
		/// part is dropped.
		/// </summary>
		private static string GetDateFormula(DateTime date)
		{
			// DateVariable produces unambiguous date/time literals, so there's
			// no need for a function here like PracticeVariable.FormatSqlDate.
			return InvariantCulture.Format(@"Date({0}, {1}, {2})", date.Year, date.Month, date.Day);
		}
	}
}
