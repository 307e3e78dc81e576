/*
 * Offers a closed drop-down list of values for a PropertyGrid property. Subclasses build the list
 * from the grid's context, and the base reports those values as the only ones allowed. GetDesigner
 * lets a subclass reach the designer behind the grid's first selected DesignerControl, but only
 * for the property the grid is editing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;

using JetBrains.Annotations;

using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;
using TelveTro.PracticeSchema.Resources;
using TelveTro.Practice.Reports.CustomLayout;

namespace TelveTro.Practice.Reports.Design
{
    /// <summary>
    /// Provides a type converter to show a drop-down style list of PropertyGrid values.
    /// </summary>
    internal abstract class DesignerControlTypeConverter : TypeConverter
    {
        protected abstract List<String> GetValues(ITypeDescriptorContext context);

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(GetValues(context));
        }

        public override Boolean GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override Boolean GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // Support depends only on whether the subclass returns a list, so returning null turns
            // the drop-down off; GetValues is called again by GetStandardValues.
            return GetValues(context) != null;
        }

        [CanBeNull]
        protected static CustomFormatDesigner GetDesigner(ITypeDescriptorContext context, String propertyName)
        {
            var selections = DesignerLayout.GetSelections(context);
            if (selections != null)
            {
                DesignerControl designerControl = selections[0] as DesignerControl;
                // Throws when the first selected object is not a DesignerControl or the grid is
                // editing another property; null is returned only when there is no selection.
                if (GetPropertyDescriptorName(context) != propertyName || designerControl == null)
                {
                    throw new NotSupportedException();
                }

                return designerControl._designer;
            }

            return null;
        }

        internal static String GetPropertyDescriptorName(ITypeDescriptorContext context)
        {
            return context.PropertyDescriptor.Name;
        }
    }
}
