/*
 * Produces staff benefit hour figures for each report row over a date range by attaching a child
 * table to the row's table link. The row variable and the lower and upper dates come from the
 * parameters. They form an alias that is looked up, lowercased, among the link's children, and a
 * new child joined on staff_benefit_KEY is added only when none is found. Variables with the same
 * row and dates therefore share one child query, and each returns a column expression built from
 * that alias and its own name.
 */
using System;

namespace TelveTro.PracticeSchema.Reports.Variables
{
  [ CustomVariableAttribute("Staff Benefit Balance"   ) ]
  [ CustomVariableAttribute("Staff Benefit Beg Bal"   ) ]
  [ CustomVariableAttribute("Staff Benefit Earned"    ) ]
  [ CustomVariableAttribute("Staff Benefit Used"      ) ]
  [ CustomVariableAttribute("Staff Benefit Has Detail") ]
  [ Common.Reports.Formulas.VariableTypeDefinition( false, typeof( RowVariable ), typeof( DateVariable ), typeof( DateVariable ) ) ]
  public class StaffBenefitDecimalVariable : DecimalVariable
  {
    public StaffBenefitDecimalVariable( Common.Reports.Formulas.VariableDefinition variableDefinition,
      Common.Reports.Formulas.ParameterItemBase[] parameters,
      Common.Reports.Formulas.Formula containingFormula )
      : base( variableDefinition, parameters, containingFormula )
    {
    }

    protected override string BuildDataColumnExpression()
    {
      PracticeVariable.RowVariableAndDateParameters parameters = this.GetRowVariableAndDateParameters(false);
      Common.Reports.Formulas.ChildTableLink childTableLink = parameters._rowVariable.BuildChildTableLink();
      string eligibilityChildTableAlias = RowVariable.GetChildTableAlias( childTableLink,
        "Staff_Benefit",
        parameters._lowerDate,
        parameters._upperDate, null );
      string key = Common.InvariantCulture.ToLower(eligibilityChildTableAlias);
      Common.Reports.Formulas.ChildTableLink eligibilityChildTableLink = childTableLink.Children[ key ] as Common.Reports.Formulas.ChildTableLink;
      if ( eligibilityChildTableLink == null )
      {
        eligibilityChildTableLink = new Common.Reports.Formulas.ChildTableLink
        {
          ChildColumn = "staff_benefit_KEY",
          ParentColumn = parameters._rowVariable.GetChildTableParentColumn(childTableLink),
          TableAlias = eligibilityChildTableAlias
        };

        // Only entries before the upper date count. Entries before the lower date form beg_bal;
        // from the lower date on, positive hours add to earned and negative hours, negated, add to
        // used. Balance sums all counted entries, so it equals beg_bal + earned - used: 8 + 4 - 2
        // = 10. The left join with coalesce gives 0 for benefits without entries.
        const string order_SQL =
@"
select
	  SB.staff_benefit_KEY
	, coalesce(SBE.beg_bal, 0.00) as beg_bal
	, coalesce(SBE.earned , 0.00) as earned
	, coalesce(SBE.used   , 0.00) as used
	, coalesce(SBE.balance, 0.00) as balance
	, (case when coalesce(SBE.detail_count, 0) > 0 then 1 else 0 end) as has_detail
from
	dbo.Staff_Benefit as SB
left outer join
(
	select
		  staff_benefit_KEY
		, sum(hours) as balance
		, sum(case when entry_date <  {0}               then  hours else 0 end) as beg_bal
		, sum(case when entry_date >= {0} and hours > 0 then  hours else 0 end) as earned
		, sum(case when entry_date >= {0} and hours < 0 then -hours else 0 end) as used
		, sum(case when entry_date >= {0}               then      1 else 0 end) as detail_count
	from
		dbo.Staff_Benefit_Entry_View
	where
		entry_date < {1}
	group by
		staff_benefit_KEY
)
as SBE on SBE.staff_benefit_KEY = SB.staff_benefit_KEY";

        eligibilityChildTableLink.TableSelect = Common.StringFormatter.Format( order_SQL,
        FormatSqlDate(parameters._lowerDate), FormatSqlDate(parameters._upperDate));
        // Stored under the lowercased key, so later variables find this child however their alias
        // is cased.
        childTableLink.Children[ key ] = eligibilityChildTableLink;
      }

      // Passes the alias and the prefix shared by all five registered names to the base helper
      // that forms the returned column expression.
      return GetCoalesceExpressionWithVariableNameStripToLower( eligibilityChildTableAlias, "Staff Benefit " );
    }
  }
}
