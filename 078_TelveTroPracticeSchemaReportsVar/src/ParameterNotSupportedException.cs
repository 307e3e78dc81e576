/*
 * Signals that a report variable's parameters are not accepted, with a message localized by the
 * variable's LanguageInfo. Every message puts the variable name in square brackets into a resource
 * format string. One constructor passes no parameter name; the others pass one that is fixed or
 * chosen per culture. The protected constructor restores the exception from serialized data.
 */
using System;
using System.Runtime.Serialization;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Reports.Variables
{
    [Serializable]
    internal class ParameterNotSupportedException : NotSupportedException
    {
        internal ParameterNotSupportedException([NotNull] Common.Reports.Formulas.VariableBase variableBase)
            : base(GetErrorMessage(Resources.Reports.VariableStrings.ErrorFormat_Variable_ParametersNotSupported,
                variableBase, null))
        {
        }

        /// <summary>
        /// The parameter name is resolved with the same culture as the message format.
        /// </summary>
        internal ParameterNotSupportedException(Common.Reports.Formulas.VariableBase variableBase,
            Func<System.Globalization.CultureInfo, string> getParameterName)
            : base(GetErrorMessage( Resources.Reports.VariableStrings.ErrorFormat_Variable_Parameter_NotSupported,
                variableBase, getParameterName( variableBase.LanguageInfo ) ))
        {
        }

        internal ParameterNotSupportedException(Common.Reports.Formulas.VariableBase variableBase, string parameterName)
            : base(GetErrorMessage(Resources.Reports.VariableStrings.ErrorFormat_Variable_Parameter_NotSupported,
                variableBase,
                parameterName))
        {
        }

        protected ParameterNotSupportedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        private static string GetErrorMessage(Func<System.Globalization.CultureInfo, string> getFormatString,
            Common.Reports.Formulas.VariableBase variableBase, string parameterName)
        {
            // {0} receives the bracketed variable name, such as "[Year]", and {1} the parameter
            // name, which is null for the first constructor.
            return Common.StringFormatter.Format( getFormatString( variableBase.LanguageInfo ),
                "[" + variableBase.VariableName + "]", parameterName);
        }
    }
}
