/*
 * Holds report-setup screen state: navigator settings for custom formats, expanded reports and
 * profiles, the active explorer tab, two splitter positions and a collection of explorer group
 * settings. The simple values are serialized as XML attributes and raise
 * SetupReportSettingsChanged when set to a different value. Child objects forward their own change
 * events through Sub_SetupReportSettingsChanged, so one subscriber here sees every edit.
 */
using System;
using TelveTro.Common.Settings;
using System.Xml.Serialization;


namespace TelveTro.Common.Settings.Client
{
    public class SetupReportSettings
    {
        #region Delegates
        public delegate void SetupReportSettingsChangedEventHandler(object sender, EventArgs e);
        #endregion

        #region Events
        public event SetupReportSettingsChangedEventHandler SetupReportSettingsChanged;
        #endregion
        
        #region Constructors
        /// <summary>
        /// Assigning through the properties wires up both child subscriptions at construction.
        /// </summary>
        public SetupReportSettings()
        {
            this.CustomFormatSettings = new NavigatorSettings();
            this.AvailableExplorerGroup = new UltraExplorerGroupSettingsCollection();
        }

        #endregion

        #region Private Fields
        private NavigatorSettings _customFormatSettings;
        private string _expandedReports;
        private string _expandedProfiles;
        private string _activeExplorerTab;
        /// <summary>
        /// Both splitter positions start at 0 until set.
        /// </summary>
        private Int32 _reportsSplitterPosition;
        private Int32 _optionsSplitterPosition;
        private UltraExplorerGroupSettingsCollection _availableExplorerGroup;
        #endregion

        #region Public Properties

        public NavigatorSettings CustomFormatSettings
        {
            get { return _customFormatSettings; }
            set
            {
                // Expects a non-null value, because its event is subscribed before the field is
                // stored. The assignment itself raises no change event.
                if (value != _customFormatSettings)
                {
                    value.NavigatorSettingsChanged += Sub_SetupReportSettingsChanged;
                    _customFormatSettings = value;
                }
            }
        }

        [XmlAttribute]
        public string ExpandedReports
        {
            get
            {
                return _expandedReports;
            }
            set
            {
                // Starts null and is compared by string value, so reassigning equal text raises
                // nothing.
                if (value != _expandedReports)
                {
                    _expandedReports = value;
                    OnSetupReportSettingsChanged();
                }
            }
        }

        [XmlAttribute]
        public string ExpandedProfiles
        {
            get
            {
                return _expandedProfiles;
            }
            set
            {
                if (value != _expandedProfiles)
                {
                    _expandedProfiles = value;
                    OnSetupReportSettingsChanged();
                }
            }
        }    

        [XmlAttribute]
        public string ActiveExplorerTab
        {
            get
            {
                return _activeExplorerTab;
            }
            set
            {
                if (value != _activeExplorerTab)
                {
                    _activeExplorerTab = value;
                    OnSetupReportSettingsChanged();
                }
            }
        }

        [XmlAttribute]
        public Int32 ReportsSplitterPosition
        {
            get
            {
                return _reportsSplitterPosition;
            }
            set
            {
                if (value != _reportsSplitterPosition)
                {
                    _reportsSplitterPosition = value;
                    OnSetupReportSettingsChanged();
                }
            }
        }

        [XmlAttribute]
        public Int32 OptionsSplitterPosition
        {
            get
            {
                return _optionsSplitterPosition;
            }
            set
            {
                if (value != _optionsSplitterPosition)
                {
                    _optionsSplitterPosition = value;
                    OnSetupReportSettingsChanged();
                }
            }
        }

        /// <summary>
        /// Handles null on both sides: the subscription moves from the old collection to the new
        /// one. Unlike CustomFormatSettings, replacing it also raises SetupReportSettingsChanged.
        /// The constructor's assignment raises the event too, though no handler can be attached at
        /// that point.
        /// </summary>
        public UltraExplorerGroupSettingsCollection AvailableExplorerGroup
        {
            get { return _availableExplorerGroup; }
            set
            {
                if (value != _availableExplorerGroup)
                {
                    if (_availableExplorerGroup != null)
                    {
                        _availableExplorerGroup.UltraExplorerGroupSettingsCollectionChanged -= Sub_SetupReportSettingsChanged;
                    }

                    if (value != null)
                    {
                        value.UltraExplorerGroupSettingsCollectionChanged += Sub_SetupReportSettingsChanged;
                    }

                    _availableExplorerGroup = value;
                    OnSetupReportSettingsChanged();
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The sender is always this object, whichever child caused the change.
        /// </summary>
        private void OnSetupReportSettingsChanged()
        {
            if (SetupReportSettingsChanged != null)
            {
                SetupReportSettingsChanged(this, new EventArgs());
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Re-raises any child's change as this object's own event.
        /// </summary>
        private void Sub_SetupReportSettingsChanged(object sender, EventArgs e)
        {
            OnSetupReportSettingsChanged();
        }
        #endregion
    }
}
