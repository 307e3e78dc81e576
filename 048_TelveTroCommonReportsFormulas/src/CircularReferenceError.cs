/*
 * Formula error linked through the FormulaError attribute to the #CIRCREF! token; its message is
 * either looked up in the formula string resources for a culture or passed in directly.
 */
using System.Globalization;

namespace TelveTro.Common.Reports.Formulas
{
    [FormulaError("#CIRCREF!", typeof(CircularReferenceError))]
    public class CircularReferenceError : FormulaErrorBase
    {
        public CircularReferenceError(CultureInfo languageInfo)
            : base(FormulaStrings.ErrorMessage_CircularReferenceError(languageInfo))
        {
        }

        public CircularReferenceError(string errorMessage)
            : base(errorMessage)
        {
        }
    }
}
