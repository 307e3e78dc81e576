using TelveTro.Common;
using TelveTro.Common.DataAccess.SqlServer;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;

namespace TelveTro.PracticeSchema.Reports.Variables
{
    /// <summary>
    /// Handles the following types of formula variables:
    /// Sheet Entry Live Closed Amount = amount - live open amount
    /// Sheet Entry Period Closed Amount = WIP Amount Closed(@RowVariable, [Detail Line Date From], [Detail Line Date To])
    /// Sheet Entry Period Open Amount = amount - WIP closed
    /// Sheet Entry Total Cost = units * unit cost
    /// </summary>
    [EntityTableName("Sheet_Entry")]
    [VariableTypeDefinition(false, typeof (RowVariable))]
    [CustomVariable("Sheet Entry Live Closed Amount",  ShowInTree.Never)]
    [CustomVariable("Sheet Entry Period Closed Amount", ShowInTree.GotDetailLine)]
    [CustomVariable("Sheet Entry Period Open Amount", ShowInTree.GotDetailLine)]
    [CustomVariable("Sheet Entry Total Cost")]
    public class SheetEntryDecimalVariable : DecimalVariable
    {
        /// <summary>
        /// constructor
        /// </summary>
        public SheetEntryDecimalVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
            : base(variableDefinition, parameters, containingFormula)
        {
        }

        /// <summary>
        /// Builds the expression to be used in building the data column
        /// </summary>
        protected override string BuildDataColumnExpression()
        {
            // The row parameter text is substituted into every bracketed sub-variable below, so
            // all of them resolve against the same sheet entry row.
            string sheetEntryVariable = SingleParameterRowVariableText;
            string sheetEntryAmountVariable = StringFormatter.Format("[Sheet Entry amount({0})]", sheetEntryVariable);
            string sheetEntryLiveOpenAmountVariable = StringFormatter.Format("[Sheet Entry live open amount({0})]", sheetEntryVariable);
            string sheetEntryUnitsVariable = StringFormatter.Format("[Sheet Entry units({0})]", sheetEntryVariable);
            string sheetEntryUnitCostVariable = StringFormatter.Format("[Sheet Entry unit cost({0})]", sheetEntryVariable);
            // The WIP closed amount is bounded by the first detail line's date range, which is why
            // the two Period variables only appear in the tree when a detail line exists.
            string sheetEntryWipAmountClosedVariable = StringFormatter.Format("[Sheet Entry WIP Amount Closed({0}, Detail Line Date From(1), Detail Line Date To(1))]", sheetEntryVariable);

            // special variables

            // Sheet Entry Live Closed Amount = amount - live open amount
            if (VariableName == "Sheet Entry Live Closed Amount")
            {
                // Live Closed Amount is the only variant not wrapped in WIP amount security; it
                // returns the raw difference, for example 500 - 120 = 380.
                return GetArithmeticExpression(sheetEntryAmountVariable, "-", sheetEntryLiveOpenAmountVariable);
            }
            // Sheet Entry Period Closed Amount = WIP Amount Closed(@RowVariable, [Detail Line Date From], [Detail Line Date To])
            if (VariableName == "Sheet Entry Period Closed Amount")
            {
                // The security wrapper receives the row variable so the amount can be restricted
                // for that same sheet entry.
                return ApplyWipAmountSecurity(GetDataColumnExpression(sheetEntryWipAmountClosedVariable), sheetEntryVariable);
            }
            // Sheet Entry Period Open Amount = amount - WIP closed
            if (VariableName == "Sheet Entry Period Open Amount")
            {
                // Open amount for the period is amount minus WIP closed in the range, for example
                // 500 - 200 = 300, and is passed through the same security wrapper.
                return ApplyWipAmountSecurity(GetArithmeticExpression(sheetEntryAmountVariable, "-", sheetEntryWipAmountClosedVariable), sheetEntryVariable);
            }
            // Sheet Entry Total Cost = units * unit cost
            if (VariableName == "Sheet Entry Total Cost")
            {
                // Total cost is units times unit cost, for example 2.5 * 80 = 200.
                return ApplyWipAmountSecurity(GetArithmeticExpression(sheetEntryUnitsVariable, "*", sheetEntryUnitCostVariable), sheetEntryVariable);
            }

            // Reached only when a name is registered in the attributes but has no branch here;
            // each CustomVariable name needs a matching case.
            throw new VariableNotSupportedException(this);
        }
    }
}
