/*
 * Persists an UltraDockManager layout as XML text in a string setting under a given key, with a
 * second key holding a format version. Restore loads the layout back only when that version
 * matches and the text is not empty.
 */
using System.IO;
using System.Text;
using TelveTro.Common.Log;
using TelveTro.Common.Settings.Client;
using Infragistics.Win.UltraWinDock;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
    internal class DockSettings
    {
        #region Private Fields

        private readonly CommonStringKeyValueSettings _settings;
        private readonly string _key;

        /// <summary>
        /// Saved layouts with any other version string are ignored by Restore.
        /// </summary>
        private const string CurrentVersion = "1.0";

        #endregion

        #region Constructor

        public DockSettings(CommonStringKeyValueSettings settings, string key)
        {
            _settings = settings;
            _key = key;
        }

        #endregion

        #region Methods Public

        public void Save(UltraDockManager dockManager)
        {
            var dockstream = new MemoryStream();
            dockManager.SaveAsXML(dockstream);
            // Rewinds after SaveAsXML has written to the stream, so ReadToEnd reads the whole XML.
            dockstream.Seek(0, SeekOrigin.Begin);
            StreamReader stringOfXml = new StreamReader(dockstream);
            _settings.SetString(_key, stringOfXml.ReadToEnd());
            _settings.SetString(_key + "DockSettingsVersion", CurrentVersion);
        }

        public void Restore(UltraDockManager dockManager)
        {
            if (_settings.GetString(_key + "DockSettingsVersion") != CurrentVersion)
                return;
            string settings = _settings.GetString(_key);
            if (string.IsNullOrEmpty(settings))
                return;
            // Converts the text back to UTF-8 bytes in a fresh stream, which is rewound before
            // loading.
            byte[] array = Encoding.UTF8.GetBytes(settings);
            var settingsStream = new MemoryStream();
            for (int index = 0; index < array.Length; index = checked(index + 1))
                settingsStream.WriteByte(array[index]);
            settingsStream.Seek(0, SeekOrigin.Begin);
            // On a NullReferenceException from loading, the stored layout is cleared so the next
            // Restore returns early on the empty string, and the error is logged.
            try
            {
                dockManager.LoadFromXML(settingsStream);
            }
            catch (System.NullReferenceException ex)
            {
                _settings.SetString(_key, string.Empty);
                Logger.Error(ex);
            }
        }

        #endregion
    }
}
