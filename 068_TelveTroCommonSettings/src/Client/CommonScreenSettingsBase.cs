using JetBrains.Annotations;

namespace TelveTro.Common.Settings.Client
{
    /// <summary>
    /// Base Settings class corresponding a one associated Key to one Screen settings
    /// </summary>
    public class CommonScreenSettingsBase
    {
        /// <summary>
        /// Cached after the first lookup, so later changes to the staff settings collection are not
        /// seen by this instance.
        /// </summary>
        private ScreenSettings _screenSettings;
        private string _key = string.Empty;

        /// <summary>
        /// Empty contructor
        /// </summary>
        public CommonScreenSettingsBase()
        {
        }

        /// <summary>
        /// Constructs a new instance of <see cref="CommonScreenSettingsBase"/> class
        /// </summary>
        /// <param name="key">Common key</param>
        public CommonScreenSettingsBase(string key)
        {
            Key = key;
        }

        /// <summary>
        /// The Key
        /// </summary>
        public string Key
        {
            get
            { return _key; }
            set
            {
                // Renaming the key also renames cached screen settings rather than switching to
                // another screen's settings.
                if (value != _key)
                {
                    _key = value;
                    // If screenSettings is not empty, then Key can be set
                    if (_screenSettings != null)
                    {
                        _screenSettings.Key = value;
                    }
                }
            }
        }

        /// <summary>
        /// Returns associated SCreenSettings verifing that existing instance matches the current Key, or it creates new instance if previous one doesn't exist
        /// </summary>
        /// <returns>ScreenSettings object</returns>
        protected ScreenSettings GetOrCreate()
        {
            if (_screenSettings == null)
            {
                // Unlike FindExisting, this assumes current staff settings exist and will throw if
                // they are null.
                StaffSettings staffSettings = Client.ClientSettings.Instance.CurrentStaffSettings;
                _screenSettings = staffSettings.ScreenSettingsCollection[Key];
                if (_screenSettings == null)
                {
                    // A new screen entry is added to the staff settings at once, so it is
                    // persisted even if nothing else is saved.
                    _screenSettings = new ScreenSettings();
                    _screenSettings.Key = Key;
                    if (_screenSettings.Strings == null)
                        _screenSettings.Strings = new StringKeyValueSettingsCollection();
                    staffSettings.ScreenSettingsCollection.Add(_screenSettings);
                }
            }
            return _screenSettings;
        }

        /// <summary>
        /// Returns associated SCreenSettings verifing that existing instance matches the current Key
        /// </summary>
        /// <returns>ScreenSettings object</returns>
        protected ScreenSettings FindExisting()
        {
            // A null result is not cached, so later calls retry the lookup until settings appear.
            if (_screenSettings == null)
            {
                StaffSettings staffSettings = Client.ClientSettings.Instance.CurrentStaffSettings;
                if (staffSettings != null)
                {
                    _screenSettings = staffSettings.ScreenSettingsCollection[Key];
                }
            }
            return _screenSettings;
        }
    }
}
