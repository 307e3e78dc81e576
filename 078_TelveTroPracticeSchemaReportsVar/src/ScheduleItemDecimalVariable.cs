/*
 * Builds column expressions for the hour figures of schedule items. In a staff-assigned summary
 * report, Assigned Hours reads the item's assignment hours column directly. In every other case, a
 * derived child table keyed on schedule_item_KEY is attached to the row's child join. It computes
 * all five figures in one select, and the variable returns a coalesced column from that alias.
 * Because the child link is stored under a fixed alias, only the first of these variables on a row
 * builds the subquery, and later ones read their column from the same join.
 */
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Reports.Formulas;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	/// <summary>
	/// Hour figures of schedule items, used for projecting times into the future.
	/// </summary>
	[CustomVariable("Schedule Item Assigned Hours")]
	[CustomVariable("Schedule Item Remaining Hours Adjusted")]
	[CustomVariable("Schedule Item Scheduled Hours")]
	[CustomVariable("Schedule Item Unscheduled Hours")]
	[CustomVariable("Schedule Item Has Scheduled Detail")]
	[VariableTypeDefinition(false, typeof(RowVariable))]
	public class ScheduleItemDecimalVariable : DecimalVariable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ScheduleItemDecimalVariable" /> class.
		/// </summary>
		public ScheduleItemDecimalVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
			: base(variableDefinition, parameters, containingFormula)
		{}

		/// <inherit />
		protected override string BuildDataColumnExpression()
		{
			// The engine parameter counts as set when its value is non-empty. The value's content
			// is not checked.
			if ((VariableName == "Schedule Item Assigned Hours") && (GetFormulaEngineParameterValue("is_staff_assigned_summary_report").Length > 0))
			{
				return GetCoalesceExpression("Schedule_Item.assignment_assigned_hours");
			}

			var currentRow = PracticeVariable.GetSingleParameterRowVariable(this);

			var childJoin = currentRow.BuildChildTableLink();
			var childAlias = RowVariable.GetChildTableAlias(childJoin, "Schedule_Item", null);
			var lowerChildAlias = InvariantCulture.ToLower(childAlias);
			// Child links are keyed by the lowercased alias, so the lookup and the store at the
			// end use the same casing.
			var existingAlias = childJoin.Children[lowerChildAlias] as ChildTableLink;

			if (existingAlias == null)
			{
				var childLink = new ChildTableLink();
				childLink.ChildColumn = "schedule_item_KEY";
				childLink.ParentColumn = currentRow.GetChildTableParentColumn(childJoin);
				childLink.TableAlias = childAlias;
				// Remaining is budgeted minus live actual plus adjustment, floored at 0: for
				// example 10 − 4 + 1 gives 7. Scheduled is the sum of entry minutes within range
				// divided by 60, so 180 minutes gives 3.00, and unscheduled is then 7 − 3 = 4. For
				// item types 4 to 7, both figures become the average hours per scheduled entry:
				// two entries totalling 6 hours give 3 each. Negative assigned hours and
				// task-based assignments add 0.
				childLink.TableSelect = StringFormatter.Format(@"
select
	  SI.schedule_item_KEY
	, isnull(SA.assignment_assigned_hours, 0)     as assigned_hours
	, convert(decimal(19,2), round({0}      , 2)) as remaining_hours_adjusted
	, convert(decimal(19,2), round(      {1}, 2)) as scheduled_hours
	, convert(decimal(19,2), round({0} - {1}, 2)) as unscheduled_hours
	, (case when isnull(SE.scheduled_count, 0) > 0 then 1 else 0 end) as has_scheduled_detail
from
(
	select
		  SI.schedule_item_KEY
		, SI.schedule_item_type_KEY
		, SI.budgeted_hours - SI.live_actual_hours + SI.remaining_hours_adjustment as remaining_hours
	from
		dbo.Schedule_Item as SI
)
as SI

left outer join
(
	select
		  SIA.schedule_item_KEY
		, sum(case when SIA.schedule_item_assignment_assigned_hours < 0 or SIA.budgeted_based_on_tasks = 1
		      then 0 else SIA.schedule_item_assignment_assigned_hours end) as assignment_assigned_hours
	from
		dbo.Schedule_Item_Assignment_View as SIA
	group by
		SIA.schedule_item_KEY
)
as SA on SA.schedule_item_KEY = SI.schedule_item_KEY

left outer join
(
	select
		  SEWR.schedule_item_KEY
		, (sum(SEWR.schedule_entry_scheduled) / 60.00) as scheduled_hours
		, count(*) as scheduled_count
	from
	(
	{2}
	) as SEWR
	group by
		SEWR.schedule_item_KEY
)
as SE on SE.schedule_item_KEY = SI.schedule_item_KEY",
				//	0: remaining
				"(case when SI.schedule_item_type_KEY in (4,5,6,7) then (case when isnull(SE.scheduled_count, 0) = 0 then 0 else isnull(SE.scheduled_hours, 0) / SE.scheduled_count end) when SI.remaining_hours > 0 then SI.remaining_hours else 0 end)",
				//	1: scheduled
				"(case when SI.schedule_item_type_KEY in (4,5,6,7) then (case when isnull(SE.scheduled_count, 0) = 0 then 0 else isnull(SE.scheduled_hours, 0) / SE.scheduled_count end) else isnull(SE.scheduled_hours, 0) end)",
				RowVariable.GetScheduleEntryWithinRange(null, true));

				// Registering the link here lets the other variables in this family reuse the
				// subquery instead of adding a second join.
				childJoin.Children[lowerChildAlias] = childLink;
			}

			// The variable name with "Schedule Item " stripped and lowercased selects which of the
			// subquery's columns is returned.
			return GetCoalesceExpressionWithVariableNameStripToLower(childAlias, "Schedule Item ");
		}
	}
}
