using System.IO;
using System.Text;

namespace TelveTro.Common.Settings.Client
{
    /// <summary>
    /// Common component for managing the dockable panes (docking, collapse, etc) within UltraDockManager components
    /// </summary>
    public class CommonDockingSettings : CommonScreenSettingsBase
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public CommonDockingSettings()
        {
        }

        /// <summary>
        /// Constructs a new instance of <see cref="CommonDockingSettings"/> class
        /// </summary>
        /// <param name="key">The Screen Settings key</param>
        public CommonDockingSettings(string key)
        {
            Key = key;
        }


        /// <summary>
        /// Saves dock manager
        /// </summary>
        /// <param name="dockManager">The <see cref="Infragistics.Win.UltraWinDock.UltraDockManager"/></param>
        public void Save(Infragistics.Win.UltraWinDock.UltraDockManager dockManager)
        {
            var screenSettings = GetOrCreate();
            MemoryStream memoryStream = new MemoryStream();
            // The dock layout is stored as XML text, read back with the reader's default UTF-8
            // decoding.
            dockManager.SaveAsXML(memoryStream);
            memoryStream.Seek(0, SeekOrigin.Begin);
            StreamReader reader = new StreamReader(memoryStream);
            screenSettings.DockSettings = reader.ReadToEnd();
        }

        /// <summary>
        /// Restores dock manager
        /// </summary>
        /// <param name="dockManager">The <see cref="Infragistics.Win.UltraWinDock.UltraDockManager"/></param>
        public void Restore(Infragistics.Win.UltraWinDock.UltraDockManager dockManager)
        {
            // GetOrCreate here means restoring a screen with no settings still adds an empty entry
            // for it.
            var screenSettings = GetOrCreate();
            if (screenSettings.DockSettings == null || screenSettings.DockSettings.Length < 1)
                return;
            // Re-encodes as UTF-8 to match how Save decoded the stream.
            byte[] encoded = Encoding.UTF8.GetBytes(screenSettings.DockSettings);
            MemoryStream memoryStream = new MemoryStream();
            for (int i = 0; i < encoded.Length; i++)
            {
                memoryStream.WriteByte(encoded[i]);
            }
            // Rewinds after writing, or LoadFromXML would read from the end and find nothing.
            memoryStream.Seek(0, SeekOrigin.Begin);
            dockManager.LoadFromXML(memoryStream);
        }
    } //end of class CommonDockingSettings
}
