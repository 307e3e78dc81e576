/*
 * Computes a client's mailing sort order outside SQL. BuildDataColumnExpression hands the key
 * formula for the string parameter to TWFUtility, loads its data columns and returns no column
 * text. EvaluateVariable then evaluates that key and reads a per-client integer option named after
 * it.
 */
using TelveTro.Common;
using TelveTro.Common.Reports.Formulas;

namespace TelveTro.PracticeSchema.Reports.Variables.DataVariables
{
    [CustomVariable("Client Mailing Sort Order")]
    [VariableTypeDefinition(typeof(StringParameter))]
    public class MailingVariable : DecimalVariableWithTWF
    {
        #region Construction

        public MailingVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
            : base(variableDefinition, parameters, containingFormula)
        {
        }

        #endregion

        #region Helper Methods

        protected override string BuildDataColumnExpression()
        {
            // The parameter text is placed inside a Key formula, so the value later evaluated is
            // the key for that parameter.
            TWFUtility.Initialize("[Key(" + SingleParameterStringParameterText + ")]");
            TWFUtility.LoadDataColumns();
            // An empty expression means no SQL column carries the value; the result comes only
            // from EvaluateVariable.
            return string.Empty;
        }

        public override object EvaluateVariable()
        {
            if (VariableName == "Client Mailing Sort Order")
            {
                // For key 42 the option name is ClientMailingSortOrderForClientKey42; when that
                // option is missing, the result is 0.
                var key = TWFUtility.InvalidateAndEvaluate();
                string clientMailingSortOrderForClientKeyOptionName = GetClientMailingSortOrderForClientKeyOptionName(key);
                return GetOptionValueInt32(clientMailingSortOrderForClientKeyOptionName) ?? 0;
            }
            throw new VariableNotSupportedException(this);
        }

        /// <summary>
        /// Public and static, so the option name can be formed without a variable instance; the key
        /// is formatted with invariant culture.
        /// </summary>
        public static string GetClientMailingSortOrderForClientKeyOptionName(object clientKey)
        {
            return InvariantCulture.Format("ClientMailingSortOrderForClientKey{0}", clientKey);
        }

        #endregion
    }
}
