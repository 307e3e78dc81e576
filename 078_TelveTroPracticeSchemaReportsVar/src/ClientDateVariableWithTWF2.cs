using System;

using TelveTro.Common;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;

namespace TelveTro.PracticeSchema.Reports.Variables
{
    /// <summary>
    /// Represents a text variable function to display client dates.
    /// 
    /// <para>Initializes a new instance of the <see cref="ClientDateVariableWithTWF2" /> class.</para>
    /// </summary>
    /// <param name="variableDefinition">The variable definition.</param>
    /// <param name="parameters">The parameters.</param>
    /// <param name="containingFormula">The containing formula.</param>
    /// <remarks>Variable methods are alphabetized on <see cref="VariableReference" />.AllVariableTypeDefinition.VariableName.</remarks>
    [CustomVariable( "Client Fiscal Year End Date", ShowInTree.Never )]
    [VariableTypeDefinitionAttribute( false, typeof( PracticeVariable ), typeof( StringParameter ) )] //ClientDateVariableWithTWF2
    public class ClientDateVariableWithTWF2 : DateVariableWithTWF2
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ClientDateVariableWithTWF2" /> class.
        /// </summary>
        /// <param name="variableDefinition">The variable definition.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="containingFormula">The containing formula.</param>
        public ClientDateVariableWithTWF2( VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula )
            : base( variableDefinition, parameters, containingFormula )
        {
        }

        #region overrides

        /// <summary>
        /// Builds the data column expression.
        /// </summary>
        /// <returns> The data column expression. </returns>
        protected override string BuildDataColumnExpression()
        {
#pragma warning disable S3385 // "return" statements should not be in "finally" blocks
            // Only the fiscal year end name is handled here; any other name registered on this
            // class falls through to the exception below.
            if (VariableName == "Client Fiscal Year End Date")
            {
                // The text-with-formulas pair must be set up before its data columns can be
                // loaded, so these two calls keep this order.
                this.InitializeTextWithFormulas();
                LoadDataColumnsForTextWithFormulas();

                // The value comes from the loaded text-with-formulas columns in EvaluateVariable,
                // so no SQL column expression is returned.
                return string.Empty;
            }

            throw new VariableNotSupportedException( this );
#pragma warning restore S3385 // "return" statements should not be in "finally" blocks
        }

        /// <summary>
        /// Evaluates the variable.
        /// </summary>
        /// <returns>The variable value. </returns>
        public override object EvaluateVariable()
        {
#pragma warning disable S3385 // "return" statements should not be in "finally" blocks
            if (VariableName == "Client Fiscal Year End Date")
            {
                // InitializeTextWithFormulas returns at once if already set up, so calling it from
                // both build and evaluate does the work only once.
                this.InitializeTextWithFormulas();

                object date, monthNumber;
                this.InvalidateAndEvaluateTextWithFormulas( out date, out monthNumber );

                // A month outside 1 to 12, such as a client with no fiscal year end month, yields
                // an empty string instead of a date.
                int endMonthNumber = InvariantCulture.ToInt32( monthNumber );
                if ( endMonthNumber < 1 || endMonthNumber > 12 )
                {
                    return String.Empty;
                }

                DateTime current = InvariantCulture.ToDateTime( date );
                // Takes the month end in the date's own year; for a date of 15 Aug 2023 and month
                // 6 this gives 30 Jun 2023.
                DateTime returnValue = DetailLineOption.GetMonthEndDate( new DateTime( current.Year, endMonthNumber, 1 ) );
                // A month end that falls before the date rolls to the next year, so 30 Jun 2023
                // becomes 30 Jun 2024; a month end equal to the date is kept.
                if ( returnValue < current )
                {
                    returnValue = returnValue.AddYears( 1 );
                }

                // Parameters[1] is read as a whole number of years even though the local is named
                // monthsToAdd; a value of 1 moves 30 Jun 2024 to 30 Jun 2025.
                var monthsToAdd = (StringParameter) base.Parameters[1];
                var yearsToAdd = InvariantCulture.ToInt32( monthsToAdd.Text );

                return returnValue.AddYears( yearsToAdd );
            }

            throw new VariableNotSupportedException( this );
#pragma warning restore S3385 // "return" statements should not be in "finally" blocks
        }
#endregion

        /// <summary>
        /// Initializes the text with formulas from the date parameter and the client fiscal year end month formula.
        /// </summary>
        private void InitializeTextWithFormulas()
        {
            if ( TWFUtility.IsInitialized() )
            {
                return;
            }

            // The date parameter is wrapped in brackets to make it a formula reference, while the
            // month formula is used as returned.
            string monthFormula = VariableTextVariable.GetClientFiscalYearEndMonthFormula( this, false );
            string dateFormula = "[" + GetParameterValidatedAsDateDataType( 0 ).StringRepresentation + "]";
            InitializeTextWithFormulas( dateFormula, monthFormula );
        }
    }
}
