/*
 * Configures the base auto-completer over "Tracking_Description_View", keyed on
 * TrackingDescriptionKey, with Description as its only lookup field.
 */
namespace TelveTro.PracticeSchema.AutoComplete {
    using Common.Controls.AutoComplete;

    public class TrackingDescriptionAutoCompleter : DataAutoCompleter {
        public TrackingDescriptionAutoCompleter()
            : base("Tracking_Description_View", TrackingDescriptionEntity.TrackingDescriptionKey, new string[] { TrackingDescriptionEntity.Description }) {
        }
    }
}
