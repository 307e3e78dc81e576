/*
 * Builds the SQL for Staff Production summary variables by joining a per-staff aggregate derived
 * table onto the row variable's child-table links and reading one column from it.
 * BuildDataColumnExpression reads a row variable and two date parameters, may raise the lower date
 * for target variables, and returns a literal 0 when the range is empty. Names starting with
 * "Staff Production Target" read from the target view; every other name reads from a union of time
 * sheet entries and comp-time benefit entries, summed per staff key. Each derived table is stored
 * in the link's Children under its lowercased alias, so later variables that produce the same
 * alias reuse that table and its join.
 */
using TelveTro.Common;
using TelveTro.Common.Reports.Formulas;
using System;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	/// <summary>Returns calculations to be added to Staff Production summaries.</summary>
	//	Staff Production Administrative Amount
	//	Staff Production Administrative Time
	//	Staff Production Billable Amount
	//	Staff Production Billable Time
	//	Staff Production Nonbillable Amount
	//	Staff Production Nonbillable Time
	//	Staff Production Total Amount
	//	Staff Production Total Time
	//	Staff Production Comp Time
	//	Staff Production Comp Time Earned
	//	Staff Production Comp Time Used
	//	Staff Production Net Time
	//	Staff Production Target Billable Amount
	//	Staff Production Target Billable Hours
	//	Staff Production Target Hours
	[CustomVariable(@"Staff Production Administrative Amount")]
	[CustomVariable(@"Staff Production Administrative Time")]
	[CustomVariable(@"Staff Production Billable Amount")]
	[CustomVariable(@"Staff Production Billable Time")]
	[CustomVariable(@"Staff Production Nonbillable Amount")]
	[CustomVariable(@"Staff Production Nonbillable Time")]
	[CustomVariable(@"Staff Production Total Amount")]
	[CustomVariable(@"Staff Production Total Time")]
	[CustomVariable(@"Staff Production Comp Time")]
	[CustomVariable(@"Staff Production Comp Time Earned")]
	[CustomVariable(@"Staff Production Comp Time Used")]
	[CustomVariable(@"Staff Production Net Time")]
	[CustomVariable(@"Staff Production Target Billable Amount")]
	[CustomVariable(@"Staff Production Target Billable Hours")]
	[CustomVariable(@"Staff Production Target Hours")]
	[VariableTypeDefinition(false, typeof(RowVariable), typeof(DateVariable), typeof(DateVariable))]
	public class StaffProductionDecimalVariable: DecimalVariable
	{
		public StaffProductionDecimalVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
		: base(variableDefinition, parameters, containingFormula) { }

		protected override string BuildDataColumnExpression()
		{
			// This flag picks the derived table and alias prefix, and it gates the lower-date
			// adjustment.
			bool isTarget = VariableNameStartsWith(@"Staff Production Target");

			PracticeVariable.RowVariableAndDateParameters parameters = GetRowVariableAndDateParameters(false);
			// The adjustment must run before the range check, because raising the lower date can
			// leave an empty range.
			AdjustLowerDateParameterForStaffScheduleSummaryTargetHours(isTarget, parameters);

			// A range where the lower date is not before the upper date yields a constant 0 and
			// adds no join. For example, equal dates give 0.
			if (!(parameters._lowerDate < parameters._upperDate))
				return @"0";

			ChildTableLink link = parameters._rowVariable.BuildChildTableLink();

			string tableSelectAlias = isTarget ? @"Staff_Production_Target" : @"Staff_Production";
			// The alias is computed from the alias prefix and both dates. Target and non-target
			// variables over the same dates therefore get separate tables.
			string expression = RowVariable.GetChildTableAlias(link, tableSelectAlias, parameters._lowerDate, parameters._upperDate, null);
			string key = InvariantCulture.ToLower(expression);
			// The lookup uses the lowercased alias as its key. A hit reuses the existing derived
			// table, so its select is built only once per key.
			ChildTableLink child = link.Children[key] as ChildTableLink;
			if (child == null)
			{
				child = new ChildTableLink();
				child.ChildColumn = @"staff_KEY";
				// The derived table's staff_KEY is joined to whichever parent column the row
				// variable supplies for this link.
				child.ParentColumn = parameters._rowVariable.GetChildTableParentColumn(link);
				child.TableAlias = expression;
				if (isTarget)
				{
					// Sums the three target columns per staff over target_date in the half-open
					// range from the lower date up to, but not including, the upper date.
					child.TableSelect = StringFormatter.Format(@"
select
	  staff_KEY
	, sum(target_billable_amount) as target_billable_amount
	, sum(target_billable_hours ) as target_billable_hours
	, sum(target_hours          ) as target_hours
from
	dbo.Staff_Target_View
where
	target_date >= {0} and target_date < {1}
group by
	staff_KEY", PracticeVariable.FormatSqlDate(parameters._lowerDate), PracticeVariable.FormatSqlDate(parameters._upperDate));
				}
				else
				{
					// Each half of the union fills the other half's columns with zeros, so the
					// outer per-staff sum merges time figures and comp time into one row. net_time
					// is total time minus comp time. Both halves use the same half-open date
					// range.
					child.TableSelect = StringFormatter.Format(@"
select
	  SP.staff_KEY
	, sum(SP.administrative_amount    ) as administrative_amount
	, sum(SP.administrative_time      ) as administrative_time
	, sum(SP.billable_amount          ) as billable_amount
	, sum(SP.billable_time            ) as billable_time
	, sum(SP.nonbillable_amount       ) as nonbillable_amount
	, sum(SP.nonbillable_time         ) as nonbillable_time
	, sum(SP.total_amount             ) as total_amount
	, sum(SP.total_time               ) as total_time
	, sum(SP.comp_time                ) as comp_time
	, sum(SP.comp_time_earned         ) as comp_time_earned
	, sum(SP.comp_time_used           ) as comp_time_used
	, sum(SP.total_time - SP.comp_time) as net_time
from
(
	select
		  S.staff_KEY
		, (case when A.activity_class_KEY = 3 then SE.amount else 0 end) as administrative_amount
		, (case when A.activity_class_KEY = 3 then SE.units  else 0 end) as administrative_time
		, (case when A.activity_class_KEY = 2 then SE.amount else 0 end) as nonbillable_amount
		, (case when A.activity_class_KEY = 2 then SE.units  else 0 end) as nonbillable_time
		, (case when A.activity_class_KEY = 1 then SE.amount else 0 end) as billable_amount
		, (case when A.activity_class_KEY = 1 then SE.units  else 0 end) as billable_time
		, SE.amount as total_amount
		, SE.units  as total_time
		, 0 as comp_time
		, 0 as comp_time_earned
		, 0 as comp_time_used
	from
		dbo.Sheet_Entry         as SE
	inner join
		dbo.Staff               as S on S.staff_KEY = SE.staff_KEY
	inner join
		dbo.Activity            as A on A.activity_KEY = SE.activity_KEY and A.activity_method_KEY = 1 -- Time
	where
		SE.entry_date >= {0} and SE.entry_date < {1} and SE.sheet_entry_type_KEY = 1 -- Standard

union all

	select
		  S.staff_KEY
		, 0 as administrative_amount
		, 0 as administrative_time
		, 0 as nonbillable_amount
		, 0 as nonbillable_time
		, 0 as billable_amount
		, 0 as billable_time
		, 0 as total_amount
		, 0 as total_time
		-- SBE.hours_entered is the time entered by the Staff (i.e., produced), whereas
		-- SBE.hours includes the Benefit allowance factor from Firm setup (which is
		-- not desired here, but is used by the StaffBenefitDecimalVariable formulas).
		, SBE.hours_entered as comp_time
		, (case when SBE.hours_entered > 0 then  SBE.hours_entered else 0 end) as comp_time_earned
		, (case when SBE.hours_entered < 0 then -SBE.hours_entered else 0 end) as comp_time_used
	from
		dbo.Staff_Benefit_Entry as SBE
	inner join
		dbo.Staff_Benefit       as SB on SB.staff_benefit_KEY = SBE.staff_benefit_KEY
	inner join
		dbo.Staff               as S on S.staff_KEY = SB.staff_KEY
	inner join
		dbo.Benefit             as B on B.benefit_KEY = SB.benefit_KEY and B.benefit_type_KEY = 1 -- Comp Time
	where
		SBE.entry_date >= {0} and SBE.entry_date < {1}
)
as SP group by SP.staff_KEY", PracticeVariable.FormatSqlDate(parameters._lowerDate), PracticeVariable.FormatSqlDate(parameters._upperDate));
				}
				// The entry is added only after the alias, columns and select are all set, so a
				// later lookup finds a complete link.
				link.Children[key] = child;
			}
			// The result is a coalesce expression over the derived-table column picked by the
			// variable name with "Staff Production " removed and lowercased.
			return GetCoalesceExpressionWithVariableNameStripToLower(expression, @"Staff Production ");
		}

		/// <summary>
		/// Applies only to target variables whose second parameter is "Today's Date" and whose
		/// third starts with "Detail Line Date To". It raises the lower date to the detail line's
		/// from-date. For example, with today at day 10 and the line starting at day 15, the lower
		/// date becomes day 15. With today at day 20, it stays at day 20.
		/// </summary>
		private void AdjustLowerDateParameterForStaffScheduleSummaryTargetHours(bool isTarget, PracticeVariable.RowVariableAndDateParameters parameters)
		{
			// If the parameters are type ("Today's Date" and "Detail Line Date To(...)"),

			ParameterItemBase detailLineDateToParameter = Parameters[2];

			// Parameters[2] is read before this test, so three parameters are assumed, as the type
			// definition declares.
			if (isTarget && Parameters[1].StringRepresentation == @"Today's Date" && StringOrdinal.StartsWith(detailLineDateToParameter.StringRepresentation, @"Detail Line Date To"))
			{
				// then ensure the lower date never drops below the detail line's date from.

				DateTime detailLineDateFrom = DetailLineDateFrom((VariableBase)detailLineDateToParameter);
				if (parameters._lowerDate < detailLineDateFrom)
					parameters._lowerDate = detailLineDateFrom;
			}
		}
	}
}
