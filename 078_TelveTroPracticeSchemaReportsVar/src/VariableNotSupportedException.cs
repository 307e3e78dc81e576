/*
 * Signals a report variable name that the variable class cannot handle. The message comes from a
 * resource format string localized by the variable's LanguageInfo, with the name in square
 * brackets. The first constructor forwards to the second, and the protected one restores the
 * exception from serialized data.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace TelveTro.PracticeSchema.Reports.Variables
{
    [Serializable]
    internal class VariableNotSupportedException : NotSupportedException
    {
        internal VariableNotSupportedException( Common.Reports.Formulas.VariableBase variableBase ) :
            this( variableBase.VariableName, variableBase.LanguageInfo )
        {
        }

        internal VariableNotSupportedException( string variableName, CultureInfo languageInfo )
            : base( Common.StringFormatter.Format( Resources.Reports.VariableStrings.ErrorFormat_Variable_NotSupported( languageInfo ), "[" + variableName + "]" ) )
        {
        }

        protected VariableNotSupportedException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        {
        }
    }
}
