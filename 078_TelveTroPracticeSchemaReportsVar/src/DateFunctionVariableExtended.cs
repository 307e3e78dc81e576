using TelveTro.Common.Reports.Formulas;

namespace TelveTro.PracticeSchema.Reports.Variables
{

    /// <summary>
    /// This class extends the Date function with parameter overloads
    /// 
    /// New 10.3 extended functions...
    /// Date(year parameter, month parameter, day parameter)
    /// </summary>
    [VariableTypeDefinition(false, typeof(ParameterItemBase), typeof(ParameterItemBase), typeof(ParameterItemBase))]
    [CustomVariable("Date")]
    public class DateFunctionVariableExtended : DateFunctionVariable
    {
        /// <summary>
        /// Adds the three-parameter overload, which accepts any parameter type;
        /// DateFunctionVariable handles all the logic and validates the types.
        /// </summary>
        public DateFunctionVariableExtended(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
            : base(variableDefinition, parameters, containingFormula)
        {
        }
    }
}
