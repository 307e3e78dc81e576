using System.Windows.Forms;

namespace TelveTro.Common.Settings.Client
{
    /// <summary>
    /// Common component for managing the data layout (spliiter) of Standard Splitters
    /// </summary>
    public class CommonSplitterSettings : CommonScreenSettingsBase, ICommonSplitterSettings
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public CommonSplitterSettings()
        {
        }

        /// <summary>
        /// Constructs a new instance of <see cref="CommonSplitterSettings"/> class
        /// </summary>
        /// <param name="key">The screen settings key</param>
        public CommonSplitterSettings(string key)
        {
            Key = key;
        }

        #region ICommonSplitterSettings interface implementation
        /// <summary>
        /// Saves a property for the splitter
        /// </summary>
        /// <param name="name">The name of the property. Valid names are: SplitPosition.</param>
        /// <param name="splitter">The splitter whose property is being modified</param>
        public void Save(string name, Splitter splitter)
        {
            ScreenSettings screenSettings = this.GetOrCreate();
            SplitterSettings splitterSetting = screenSettings.SplitterSettings;
            // Any other name is ignored, but screen settings are still created by GetOrCreate.
            if (name == "SplitPosition")
            {
                splitterSetting.SplitPosition = splitter.SplitPosition;
            }
        }

        /// <summary>
        /// Restores setting of the splitter
        /// </summary>
        /// <param name="splitter">The splitter to restore settings of</param>
        public void Restore(Splitter splitter)
        {
            ScreenSettings screenSettings = this.FindExisting();
            if (screenSettings != null)
            {
                SplitterSettings settings = screenSettings.SplitterSettings;
                // -1 means no position was ever saved, so the designer value stays.
                if (settings.SplitPosition != -1)
                {
                    splitter.SplitPosition = settings.SplitPosition;
                }
            }
        }

        #endregion //ICommonSplitterSettings interface implementation
    }
}
