/*
 * Settable name-formatting options; the empty constructor leaves both flags false and NameOrder at
 * default.
 */
namespace TelveTro.Common {
    public class NameFormattingParameters {
        public bool IncludeInitialPunctuation { get; set; }
        public bool UseCommaForLoneInitial { get; set; }
        public NameOrder NameOrder { get; set; }

        public NameFormattingParameters() {
        }
    }
}
