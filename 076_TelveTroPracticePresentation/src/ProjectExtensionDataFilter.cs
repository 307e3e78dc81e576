/*
 * Infragistics editor data filter that turns an integer extension number from the owner into
 * dropdown text: 0 becomes the not-extended option, and any other number is formatted into the
 * extension-number option.
 */
using Infragistics.Win;
using TelveTro.Common;
using TelveTro.Practice.Controls;

namespace TelveTro.Practice.Presentation
{
    public class ProjectExtensionDataFilter : IEditorDataFilter
    {
        public object Convert(EditorDataFilterConvertArgs conversionArgs)
        {
            // Only boxed ints going from owner to editor are converted; other directions and value
            // types pass through with Handled left unchanged.
            if (conversionArgs.Direction == ConversionDirection.OwnerToEditor && conversionArgs.Value is int)
            {
                string strValue;
                int intValue = ((int)conversionArgs.Value);
                if (intValue == 0)
                {
                    strValue = ControlStrings.ProjectExtensionDataFilter_NotExtendedDropdownOption;
                }
                else
                {
                    strValue = StringFormatter.Format(ControlStrings.ProjectExtensionDataFilter_ExtensionNumberDropDownOption, Formatter.FormatInteger(intValue, Formatter.CurrentCulture, true));
                }

                conversionArgs.Handled = true;
                conversionArgs.IsValid = true;
                return strValue;
            }
            return conversionArgs.Value;
        }
    }
}
