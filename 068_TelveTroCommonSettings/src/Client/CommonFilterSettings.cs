using System.Windows.Forms;
using JetBrains.Annotations;

namespace TelveTro.Common.Settings.Client
{
    /// <summary>
    /// Common Filter Settings component
    /// </summary>
    public class CommonFilterSettings : CommonScreenSettingsBase, IFilterSettings
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public CommonFilterSettings()
        {
        }

        /// <summary>
        /// Constructs a new instance of <see cref="CommonFilterSettings"/> class
        /// </summary>
        /// <param name="key">Screen Settings key</param>
        public CommonFilterSettings(string key)
        {
            Key = key;
        }

        /// <summary>
        /// Saves the filter settings
        /// </summary>
        /// <param name="filterSetting">The filter settings to save to</param>
        public void Save(FilterSettings filterSetting)
        {
            ScreenSettings screenSettings = GetOrCreate();
            var f = screenSettings.FilterSettings;
            f.CopyFrom(filterSetting);
        }

        /// <summary>
        /// Restores the filter settings
        /// </summary>
        /// <returns>The restored filter settings</returns>
        public FilterSettings Restore()
        {
            FilterSettings filterSetting = null;
            ScreenSettings screenSettings = this.FindExisting();
            // Holding Shift while the screen opens skips the saved filter; a BaseId of -1 also
            // means nothing was saved.
            if (screenSettings != null && screenSettings.FilterSettings.BaseId != -1 && (Control.ModifierKeys & Keys.Shift) == 0)
            {
                var f = screenSettings.FilterSettings;
                // A copy is returned so the caller's edits don't change the stored settings until
                // Save.
                filterSetting = new FilterSettings();
                filterSetting.CopyFrom(f);
            }
            return filterSetting;
        }

        /// <summary>
        /// Gets the <see cref="FilterSettings"/> of the last save or restore.
        /// </summary>
        /// <value>The <see cref="FilterSettings"/> of the last save or restore.</value>
        /// <remarks>
        /// <para>If the filter is being modified directly instead of through the Save method it is necessary to call <see cref="FilterSettings.Apply"/>
        /// when the property should be saved.</para>
        /// </remarks>
        [NotNull]
        public FilterSettings Current
        {
            // Creates screen settings on first read, so simply reading this adds an entry for the
            // screen.
            get { return GetOrCreate().FilterSettings; }
        }
    }
}
