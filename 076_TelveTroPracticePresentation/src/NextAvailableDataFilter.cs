/*
 * Infragistics editor data filter that replaces the sentinel value -1 with localized
 * next-available text when converting for display; every other value is returned unchanged.
 */
using Infragistics.Win;
using TelveTro.Practice.Controls;

namespace TelveTro.Practice.Presentation
{
    public class NextAvailableDataFilter : IEditorDataFilter
    {
        public object Convert(EditorDataFilterConvertArgs conversionArgs)
        {
            if (conversionArgs.Direction == ConversionDirection.EditorToDisplay)
            {
                conversionArgs.Handled = true;
                if (conversionArgs.Value != null)
                { 
                    // Equals(-1) compares against a boxed int, so -1 stored as another numeric
                    // type, such as long, is not matched.
                    if (conversionArgs.Value.Equals(-1))
                    {
                        return ControlStrings.NextAvailableDataFilter__NextAvailableText;
                    }
                }
            }
            return conversionArgs.Value;
        }
    }
}
