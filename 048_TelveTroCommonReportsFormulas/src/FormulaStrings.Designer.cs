using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace TelveTro.Common.Reports.Formulas
{
    [GeneratedCode("StaticResourceFileGenerator.Code", "1.0.0.0")]
    [DebuggerNonUserCode]
    public class FormulaStrings
    {
        private static ResourceManager resourceMan;

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    ResourceManager resourceManager = new ResourceManager("TelveTro.Common.Reports.Formulas.FormulaStrings", typeof(FormulaStrings).Assembly);
                    resourceMan = resourceManager;
                }
                return resourceMan;
            }
        }

        public static string ErrorFormat_CannotConvertIfConditionToNumber(CultureInfo currentCulture)
        {
            return ResourceManager.GetString("ErrorFormat_CannotConvertIfConditionToNumber", currentCulture);
        }

        public static string ErrorFormat_CannotEvaluateOperatorForBoolean(CultureInfo currentCulture)
        {
            return ResourceManager.GetString("ErrorFormat_CannotEvaluateOperatorForBoolean", currentCulture);
        }

        public static string ErrorFormat_CannotEvaluateOperatorForNumber(CultureInfo currentCulture)
        {
            return ResourceManager.GetString("ErrorFormat_CannotEvaluateOperatorForNumber", currentCulture);
        }

        public static string ErrorFormat_InvalidCharacterFound(CultureInfo currentCulture)
        {
            return ResourceManager.GetString("ErrorFormat_InvalidCharacterFound", currentCulture);
        }

        public static string ErrorFormat_InvalidEscapeSequenceFound(CultureInfo currentCulture)
        {
            return ResourceManager.GetString("ErrorFormat_InvalidEscapeSequenceFound", currentCulture);
        }

        public static string ErrorFormat_InvalidTextFound(CultureInfo currentCulture)
        {
            return ResourceManager.GetString("ErrorFormat_InvalidTextFound", currentCulture);
        }

        public static string ErrorFormat_MissingParametersForVariable(CultureInfo currentCulture)
        {
            return ResourceManager.GetString("ErrorFormat_MissingParametersForVariable", currentCulture);
        }

        public static string ErrorFormat_MissingRightParenthesisForVariable(CultureInfo currentCulture)
        {
            return ResourceManager.GetString("ErrorFormat_MissingRightParenthesisForVariable", currentCulture);
        }

        public static string ErrorFormat_OperatorExpectedButNotFound(CultureInfo currentCulture)
        {
            return ResourceManager.GetString("ErrorFormat_OperatorExpectedButNotFound", currentCulture);
        }

        public static string ErrorFormat_VariableDoesNotExist(CultureInfo currentCulture)
        {
            return ResourceManager.GetString("ErrorFormat_VariableDoesNotExist", currentCulture);
        }

        public static string ErrorFormat_VariableDoesNotExistWithParameters(CultureInfo currentCulture)
        {
            return ResourceManager.GetString("ErrorFormat_VariableDoesNotExistWithParameters", currentCulture);
        }

        public static string ErrorFormat_VariableParameterInvalid(CultureInfo currentCulture)
        {
            return ResourceManager.GetString("ErrorFormat_VariableParameterInvalid", currentCulture);
        }

        public static string ErrorMessage_CannotConvertIfConditionToNumber(CultureInfo currentCulture)
        {
            return ResourceManager.GetString("ErrorMessage_CannotConvertIfConditionToNumber", currentCulture);
        }

        public static string ErrorMessage_CannotDivideByZero(CultureInfo currentCulture)
        {
            return ResourceManager.GetString("ErrorMessage_CannotDivideByZero", currentCulture);
        }

        public static string ErrorMessage_CannotParseTextWhileParsingText(CultureInfo currentCulture)
        {
            return ResourceManager.GetString("ErrorMessage_CannotParseTextWhileParsingText", currentCulture);
        }

        public static string ErrorMessage_CircularReferenceError(CultureInfo currentCulture)
        {
            return ResourceManager.GetString("ErrorMessage_CircularReferenceError", currentCulture);
        }

        public static string ErrorMessage_EvaluatedValueCannotBeObtained(CultureInfo currentCulture)
        {
            return ResourceManager.GetString("ErrorMessage_EvaluatedValueCannotBeObtained", currentCulture);
        }

        public static string ErrorMessage_EvaluatedValueContainsTheFormula(CultureInfo currentCulture)
        {
            return ResourceManager.GetString("ErrorMessage_EvaluatedValueContainsTheFormula", currentCulture);
        }

        public static string ErrorMessage_EvaluatedValueContainsTheVariable(CultureInfo currentCulture)
        {
            return ResourceManager.GetString("ErrorMessage_EvaluatedValueContainsTheVariable", currentCulture);
        }

        public static string ErrorMessage_InvalidFormula(CultureInfo currentCulture)
        {
            return ResourceManager.GetString("ErrorMessage_InvalidFormula", currentCulture);
        }

        public static string ErrorMessage_InvalidLogicParameter(CultureInfo currentCulture)
        {
            return ResourceManager.GetString("ErrorMessage_InvalidLogicParameter", currentCulture);
        }

        public static string ErrorMessage_MissingCloseQuotationMark(CultureInfo currentCulture)
        {
            return ResourceManager.GetString("ErrorMessage_MissingCloseQuotationMark", currentCulture);
        }

        public static string ErrorMessage_MissingRightBracket(CultureInfo currentCulture)
        {
            return ResourceManager.GetString("ErrorMessage_MissingRightBracket", currentCulture);
        }

        public static string ErrorMessage_MissingRightParenthesis(CultureInfo currentCulture)
        {
            return ResourceManager.GetString("ErrorMessage_MissingRightParenthesis", currentCulture);
        }

        public static string ErrorMessage_OperatorNotBetweenTwoValues(CultureInfo currentCulture)
        {
            return ResourceManager.GetString("ErrorMessage_OperatorNotBetweenTwoValues", currentCulture);
        }

        public static string ErrorMessage_ParsedFormulaMissingItem(CultureInfo currentCulture)
        {
            return ResourceManager.GetString("ErrorMessage_ParsedFormulaMissingItem", currentCulture);
        }

        public FormulaStrings()
        {
        }
    }
}
