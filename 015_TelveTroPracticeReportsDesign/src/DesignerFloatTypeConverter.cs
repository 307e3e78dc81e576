/*
 * Float converters for the ActiveReports designer property grid. They parse and format text with
 * Formatter.CurrentCulture whatever culture the grid passes in. DesignerFloatMetricConverter finds
 * the designer through the first selected object. When that designer uses metric units, it shows
 * stored values times 2.54, the centimetres per inch, and divides typed values by 2.54.
 * DesignerFloatTypeConverter turns that scaling off entirely.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using TelveTro.Common;
using DataDynamics.ActiveReports.Design;
using JetBrains.Annotations;

namespace TelveTro.Practice.Reports.Design
{
    [SuppressMessage("CS", "RS1030", Justification = "Lorlator defined")]
    internal class DesignerFloatTypeConverter : DesignerFloatMetricConverter
    {
        /// <summary>
        /// Always true, so values pass through unscaled and no designer lookup takes place.
        /// </summary>
        protected override bool IsNotMetricConversion(ITypeDescriptorContext context)
        {
            return true;
        }
    }

    [SuppressMessage("CS", "RS1030", Justification = "Lorlator defined")]
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
    internal class DesignerFloatMetricConverter : FloatTypeConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // The culture supplied by the caller is replaced so that input and output follow the
            // application's formatting.
            culture = Formatter.CurrentCulture;

            if (!(value is string)) return base.ConvertFrom(context, culture, value);
            // Text that cannot be parsed makes Convert.ToSingle throw.
            float floatValue = Convert.ToSingle(value, culture);
            // In metric mode, typing 2.54 stores 1.
            return IsNotMetricConversion(context) ? floatValue : floatValue / 2.54F;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider")]
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null) throw new ArgumentNullException(nameof(destinationType));
            culture = Formatter.CurrentCulture;

            // Example: a stored 1.2345 shows as 3.136 in metric mode. Rounding to three places
            // hides float error from the multiplication.
            if (value is float floatValue && destinationType == typeof(string))
                return (IsNotMetricConversion(context) ? floatValue : FloatRound3(floatValue * 2.54F)).ToString(culture);

            return base.ConvertTo(context, culture, value, destinationType);
        }

        [SuppressMessage("Globalization", "CA1303:Do not pass literals as localized parameters")]
        [SuppressMessage("CS", "RS1030", Justification = "Lorlator defined")]
        protected virtual bool IsNotMetricConversion(ITypeDescriptorContext context)
        {
            // With no designer behind the selection, the unit cannot be known, so the converter
            // throws instead of guessing.
            CustomFormatDesigner designer = GetDesigner(context);
            if (designer == null) throw new InvalidOperationException();
            // Every unit other than Metric leaves values unscaled.
            return designer.DesignUnits != MeasurementUnits.Metric;
        }

        [CanBeNull]
        private static CustomFormatDesigner GetDesigner(ITypeDescriptorContext ctx)
        {
            // Only the first selected object is checked. A layout, section or control each supply
            // their designer, and anything else gives null.
            object[] selections = DesignerLayout.GetSelections(ctx);
            if (selections != null)
            {
                if (selections[0] is DesignerLayout layout)
                {
                    return layout._designer;
                }

                if (selections[0] is DesignerSection section)
                {
                    return section._designer;
                }

                if (selections[0] is DesignerControl designerControl)
                {
                    return designerControl._designer;
                }
            }

            return null;
        }

        private static float FloatRound3(float round)
        {
            // Midpoints round away from zero rather than to even.
            return (float)Math.Round(round, 3, MidpointRounding.AwayFromZero);
        }
    }
}
