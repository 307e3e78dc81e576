/*
 * Turns a license check into a constant 1 or 0 inside the formula. BuildDataColumnExpression reads
 * the practice license from the engine's data service, takes the project or staff management flag
 * by variable name, and compares that flag's invariant text with the string parameter, ignoring
 * case.
 */
using TelveTro.Common;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.License;

namespace TelveTro.PracticeSchema.Reports.Variables.DataVariables
{
    [CustomVariable("Project Management Licensed")]
    [CustomVariable("Staff Management Licensed"  )]
    [VariableTypeDefinition(typeof(StringParameter))]
    public class LicenseVariable : BooleanVariable
    {
        #region Construction

        public LicenseVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
            : base(variableDefinition, parameters, containingFormula)
        {
        }
        #endregion

        #region Helper Methods

        protected override string BuildDataColumnExpression()
        {
            bool isPM = VariableName == "Project Management Licensed";

            if (isPM || VariableName == "Staff Management Licensed")
            {
                // The data service is cast to IDataService, so a service of any other type throws
                // InvalidCastException here.
                PracticeLicenseData license = ((IDataService)FormulaEngine.DataService).License;
                bool isLicensedOption = isPM ? license.IsProjectManagementEnabled : license.IsStaffManagementEnabled;
                // The parameter text must match the flag's invariant text form, apart from case,
                // for the result to be "1".
                return StringOrdinal.EqualsIgnoreCase(InvariantCulture.ToString(isLicensedOption), SingleParameterStringParameterText) ? "1" : "0";
            }

            throw new VariableNotSupportedException(this);
        }

        /// <summary>
        /// Returns false for every reason, so the license value captured when the expression was
        /// built is kept as is.
        /// </summary>
        public override bool ShouldRecalculate(RecalculationReasonBase reason)
        {
            return false;
        }

        #endregion
    }
}
