/*
 * Describes one explorer group by its name, its visibility, whether it is in view, and its
 * position index, all serialized as XML attributes. Each property raises
 * UltraExplorerGroupSettingsChanged only when set to a different value.
 * UltraExplorerGroupSettingsCollection listens to that event.
 */
using System;
using System.Xml.Serialization;

namespace TelveTro.Common.Settings.Client
{

    public class UltraExplorerGroupSettings
    {
        public delegate void UltraExplorerGroupSettingsChangedEventHandler(object sender, System.EventArgs e);
        public event UltraExplorerGroupSettingsChangedEventHandler UltraExplorerGroupSettingsChanged;

        /// <summary>
        /// Defaults are an empty name, not visible, not in view and index 0.
        /// </summary>
        private string _explorerGroupName = string.Empty;
        private bool _visible;
        private bool _isInView;
        private int _index;

        public UltraExplorerGroupSettings()
        {
        }

        [XmlAttribute]
        public string ExplorerGroupName
        {
            get { return _explorerGroupName; }
            set
            {
                // Compared by string value, so equal text raises no event.
                if (value != _explorerGroupName)
                {
                    _explorerGroupName = value;
                    OnUltraExplorerGroupSettingsChanged();
                }
            }

        }

        [XmlAttribute]
        public bool Visible
        {
            get { return _visible; }
            set
            {
                if (value != _visible)
                {
                    _visible = value;
                    OnUltraExplorerGroupSettingsChanged();
                }
            }
        }

        [XmlAttribute]
        public bool IsInView
        {
            get { return _isInView; }
            set
            {
                if (value != _isInView)
                {
                    _isInView = value;
                    OnUltraExplorerGroupSettingsChanged();
                }
            }
        }

        [XmlAttribute]
        public int Index
        {
            get { return _index; }
            set
            {
                if (value != _index)
                {
                    _index = value;
                    OnUltraExplorerGroupSettingsChanged();
                }
            }
        }

        /// <summary>
        /// Does nothing when no handler is attached. The sender is always this group.
        /// </summary>
        private void OnUltraExplorerGroupSettingsChanged()
        {
            if (UltraExplorerGroupSettingsChanged != null)
            {
                UltraExplorerGroupSettingsChanged(this, new System.EventArgs());
            }
        }

    }
}
