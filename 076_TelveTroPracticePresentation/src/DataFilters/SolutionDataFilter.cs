/*
 * Replaces two fixed solution keys with localized text: "Other" comes from the presentation
 * strings and "Accounting CS" from the brand string table. The grid conversion and the static
 * lookup share one private matcher.
 */
using TelveTro.Common;
using TelveTro.Practice.Controls.DataFilters;
using TelveTro.Practice.Images;
using Infragistics.Win;

namespace TelveTro.Practice.Presentation.DataFilters {
    public class SolutionDataFilter : IEditorDataFilter {
        public object Convert(EditorDataFilterConvertArgs conversionArgs) {
            if (conversionArgs.Direction == ConversionDirection.OwnerToEditor) {
                string translatedSolution;
                // A value that is not a string becomes null, matches no key, and is returned as it
                // came in.
                if (TryGetTranslatedSolution(conversionArgs.Value as string, out translatedSolution)) {
                    conversionArgs.Handled = true;
                    return translatedSolution;
                }
            }
            return conversionArgs.Value;
        }

        public static string GetTranslatedSolution(string key) {
            string translatedSolution;
            if (TryGetTranslatedSolution(key, out translatedSolution)) {
                return translatedSolution;
            }
            // An unmatched key is returned unchanged, so callers always get some text back for a
            // non-null key.
            return key;
        }

        private static bool TryGetTranslatedSolution(string key, out string value) {
            // The keys are matched exactly and case-sensitively.
            if (key == "Other") {
                value = PresentationStrings.SolutionDataFilter_OtherText;
                return true;
            }

            if (key == "Accounting CS") {
                value = BrandManager.GetString("Accounting_CS", Formatter.CurrentUICulture);
                return true;
            }

            value = null;
            return false;
        }
    }
}
