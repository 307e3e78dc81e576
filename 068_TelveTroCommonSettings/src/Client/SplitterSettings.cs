/*
 * Stores a splitter's position and docking side, and raises SplitterSettingsChanged whenever
 * either one changes to a different value. Both are serialized as XML attributes. The DefaultValue
 * attributes let the serializer leave them out when they still hold their defaults.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace TelveTro.Common.Settings.Client
{
    public class SplitterSettings : ICloneable
    {
        #region Delegates
        public delegate void SplitterSettingsChangedEventHandler(object sender, System.EventArgs e);
        #endregion

        #region Events
        public event SplitterSettingsChangedEventHandler SplitterSettingsChanged;
        #endregion

        #region Public Constants
        /// <summary>
        /// Starting split position and the serialization default for SplitPosition; a fresh
        /// instance reports -1 until a position is assigned.
        /// </summary>
        public const int DefaultValue = -1;
        #endregion

        #region Constructors
        public SplitterSettings()
        {
        }
        #endregion

        #region Private Fields

        private int _splitPosition = DefaultValue;
        /// <summary>
        /// Docks left until it is changed.
        /// </summary>
        private DockStyle _dockingPosition = DockStyle.Left;
        #endregion

        #region Public Properties
        [XmlAttribute, DefaultValue(DefaultValue)]
        public int SplitPosition
        {
            get
            {
                return _splitPosition;
            }
            set
            {
                if (value != _splitPosition)
                {
                    _splitPosition = value;
                    OnSplitterSettingsChanged();
                }
            }
        }
        [XmlAttribute, DefaultValue(DockStyle.Left)]
        public DockStyle DockingPosition
        {
            get
            {
                return _dockingPosition;
            }
            set
            {
                if (value != _dockingPosition)
                {
                    _dockingPosition = value;
                    OnSplitterSettingsChanged();
                }
            }
        }
        #endregion

        #region Private Methods
        private void OnSplitterSettingsChanged()
        {
            if (SplitterSettingsChanged != null)
            {
                SplitterSettingsChanged(this, new System.EventArgs());
            }
        }

        #endregion

        #region ICloneable Members
        /// <summary>
        /// Shallow copy of both values. The copy also carries the current SplitterSettingsChanged
        /// subscribers, because the event's delegate is a field copied along with the rest.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion

    }
}
