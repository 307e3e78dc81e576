/*
 * Converts a grid editor's stored string into display text by looking it up through the shared
 * glossary. Only the editor-to-display direction is handled; any other direction is left unhandled
 * and returns null.
 */
using System.Globalization;
using TelveTro.Common.Glossary;
using Infragistics.Win;

namespace TelveTro.Practice.Presentation.Setup.ManageProjects
{
    public class TranslationDataFilter : IEditorDataFilter
    {
        #region IEditorDataFilter Members

        public TranslationDataFilter()
            : base()
        {
        }

        public object Convert(EditorDataFilterConvertArgs conversionArgs)
        {
            if (conversionArgs.Direction == ConversionDirection.EditorToDisplay)
            {
                conversionArgs.Handled = true;
                // The value is still marked handled when it is null, so a null stored value shows
                // as null.
                if (conversionArgs.Value != null)
                {
                    return GlossaryTerms.Instance.Translate((string)conversionArgs.Value);
                }
            }
            return null;
        }

        #endregion
    }
}
