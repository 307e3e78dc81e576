using System;

using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;

using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Reports.Variables
{
    /// <summary>
    /// Represents a report count.
    /// 
    /// <para>Initializes a new instance of the <see cref="CountVariable" /> class.</para>
    /// </summary>
    /// <param name="variableDefinition">The variable definition.</param>
    /// <param name="parameters">The parameters.</param>
    /// <param name="containingFormula">The containing formula.</param>
    /// <remarks>Variable methods are alphabetized on <see cref="VariableReference" />.AllVariableTypeDefinition.VariableName.</remarks>
    [CustomVariable( "Count" )]
    [CustomVariable( "Distinct Count" )]
    [CustomVariable( "Page Count" )]
    [CustomVariable( "Page Number" )]

    [VariableTypeDefinitionAttribute()] //CountVariable
    [VariableTypeDefinitionAttribute( false, typeof( StringVariable ) )] //CountVariable
    public class CountVariable : DecimalVariable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CountVariable" /> class.
        /// </summary>
        /// <param name="variableDefinition">The variable definition.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="containingFormula">The containing formula.</param>
        public CountVariable( VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula )
            : base( variableDefinition, parameters, containingFormula)
        {
        }

        #region overrides
        /// <summary>
        /// Builds the data column expression.
        /// </summary>
        /// <returns> The data column expression. </returns>
        protected override string BuildDataColumnExpression()
        {
            // Outside report preparation no column expression is produced; during preparation this
            // throws.
            var commonEngine = CommonFormulaEngine as PracticeReportFormulaEngine;
            if ( !commonEngine.IsPrepareReportsInProcess )
            {
                return string.Empty;
            }

            throw new InvalidOperationException();
        }

        /// <summary>
        /// Evaluates the variable for direct use, but not inside another expression.
        /// Act on the variable and parameters;
        /// return the results of the variable action.
        /// </summary>
        /// <returns>The evaluated variable result.</returns>
        /// <exception cref="ParameterNotSupportedException"> On invalid parameter count. </exception>
        public override object EvaluateVariable()
        {
            // Count and Distinct Count take one parameter, and Page Count and Page Number take
            // none; any other name gets -1, which no parameter count matches, so it always throws.
            int parameterLength = VariableName == "Count"
                || VariableName == "Distinct Count" ? 1
                : VariableName == "Page Count"
                || VariableName == "Page Number" ? 0
                : -1;

            if ( Parameters.Length != parameterLength )
            {
                throw new ParameterNotSupportedException( this );
            }

            // The value returned here is always zero.
            return 0m;
        }
        /// <summary>
        /// Compares to see whether in this recalculation pass, this variable needs to be re-evaluated.
        /// </summary>
        /// <param name="reason">The reason.</param>
        /// <exception cref="InvalidOperationException">Always thrown.</exception>
        public override bool ShouldRecalculate(
            RecalculationReasonBase reason )
        {
            // Always throws, so this variable is never part of a recalculation pass.
            throw new InvalidOperationException();
        }
        #endregion
    }
}
