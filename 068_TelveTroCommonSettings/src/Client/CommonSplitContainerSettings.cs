using System.Windows.Forms;

namespace TelveTro.Common.Settings.Client
{
    /// <summary>
    /// Common component for managing the data layout (spliiter) of Standard SplitContainers
    /// </summary>
    public class CommonSplitContainerSettings : CommonScreenSettingsBase, ICommonSplitContainerSettings
    {
        /// <summary>
        /// Constructs a new instance of <see cref="CommonSplitContainerSettings"/> class
        /// </summary>
        public CommonSplitContainerSettings()
        {
        }

        /// <summary>
        /// Constructs a new instance of <see cref="CommonSplitContainerSettings"/> class
        /// </summary>
        /// <param name="key">The screen settings key.</param>
        public CommonSplitContainerSettings(string key)
        {
            Key = key;
        }

        #region ICommonsplitterSettings interface implementation

        /// <summary>
        /// Saves the splitter position and docking position
        /// </summary>
        /// <param name="splitter">The splitter position to save</param>
        /// <param name="DockedPosition">The splitter docking position</param>
        public void Save(SplitContainer splitter, DockStyle DockedPosition)
        {
            ScreenSettings screenSettings = GetOrCreate();
            SplitterSettings splitterSetting = screenSettings.SplitterSettings;

            // SplitterDistance is stored in the same SplitPosition field used by
            // CommonSplitterSettings, so one screen key should not serve both.
            splitterSetting.SplitPosition = splitter.SplitterDistance;
            splitterSetting.DockingPosition = DockedPosition;
        }

        /// <summary>
        /// Restores the settings of the splitter
        /// </summary>
        /// <returns>A copy of the saved splitter settings, or null if none exist</returns>
        public SplitterSettings Restore()
        {
            ScreenSettings screenSettings = FindExisting();
            SplitterSettings clone = null;
            if (screenSettings != null)
            {
                // A clone is returned so callers can't change the stored settings directly.
                clone = (SplitterSettings)screenSettings.SplitterSettings.Clone();
            }

            return clone;
        }

        #endregion //ICommonsplitterSettings interface implementation
    }
}
