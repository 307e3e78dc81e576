using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using System;
using JetBrains.Annotations;

namespace TelveTro.Practice.Controls.Grid
{
    /// <summary>
    /// A <see cref="IEditorDataFilter"/> that can perform a translation using a method.
    /// </summary>
    /// <typeparam name="TTypeToTranslate">The type that needs to be translated</typeparam>
    public class TranslationViaDelegateDataFilter<TTypeToTranslate> : IEditorDataFilter
    {
        private readonly Func<UltraGridCell, TTypeToTranslate, string> _translationMethod;

        /// <summary>
        /// Creates an instance of the <see cref="TranslationViaDelegateDataFilter{TTypeToTranslate}"/> class.
        /// </summary>
        /// <param name="translationMethod">The method to use to perform the translation.</param>
        public TranslationViaDelegateDataFilter([NotNull] Func<UltraGridCell, TTypeToTranslate, string> translationMethod)
        {
            _translationMethod = translationMethod;
        }

        /// <summary>
        /// Conversion happens when the name or text value is required.
        /// </summary>
        /// <param name="conversionArgs">The arguments used for the conversion.</param>
        public object Convert(EditorDataFilterConvertArgs conversionArgs)
        {
            if (conversionArgs.Direction == ConversionDirection.OwnerToEditor)
            {
                var cell = conversionArgs.Context as UltraGridCell;
                if (cell != null)
                {
                    // The enum check lets values of the enum's underlying numeric type through,
                    // but not a null or DBNull (an empty cell). The cast below then relies on
                    // unboxing a boxed enum value, so a value of another type throws.
                    if (conversionArgs.Value is TTypeToTranslate || (typeof(TTypeToTranslate).IsEnum && conversionArgs.Value != null && conversionArgs.Value != DBNull.Value))
                    {
                        var value = (TTypeToTranslate)conversionArgs.Value;
                        // Handled is set only once the cast has succeeded. A value that is not a
                        // cell, or not of the right type, is passed back unchanged with Handled
                        // left false.
                        conversionArgs.Handled = true;
                        return _translationMethod(cell, value);
                    }
                }
            }

            return conversionArgs.Value;
        }
    }
}
