using System;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema.Enumerations;
using Infragistics.Win;

namespace TelveTro.Practice.Controls.Grid
{
    /// <summary>
    /// Translates an enum value into its type description equivalent.
    /// </summary>
    /// <typeparam name="TEnumType">The enum type</typeparam>
    public class EnumToTypeDescriptionDataFilter<TEnumType> : IEditorDataFilter
        where TEnumType : struct, IComparable
    {
        /// <summary>
        /// Conversion happens when the name or text value is required.
        /// </summary>
        /// <param name="conversionArgs">The arguments used for the conversion.</param>
        public object Convert(EditorDataFilterConvertArgs conversionArgs)
        {
            if (conversionArgs.Direction == ConversionDirection.OwnerToEditor)
            {
                conversionArgs.Handled = true;
                // The cast requires the owner value to be a boxed TEnumType. Any other type, or a
                // null, throws here rather than falling through to the default.
                var enumValue = EnumerationExtensions.GetEnumDescription(Formatter.CurrentUICulture, (TEnumType)conversionArgs.Value);
                return GlossaryTerms.Instance.Translate(enumValue);
            }

            // For every other direction this returns null and not the incoming value, so only
            // owner-to-editor produces text.
            return null;
        }
    }
}
