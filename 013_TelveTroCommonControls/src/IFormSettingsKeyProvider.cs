namespace TelveTro.Common.Controls {
    /// <summary>
    /// Provides the key under which the settings of a form are stored.
    /// </summary>
    public interface IFormSettingsKeyProvider {
        /// <summary>
        /// Gets the form settings key.
        /// </summary>
        string FormSettingsKey {
            // Read-only. Returning a different key would miss settings stored under the old one.
            get;
        }
    }
}
