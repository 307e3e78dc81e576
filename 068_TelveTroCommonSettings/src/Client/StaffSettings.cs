/*
 * Root settings object for one staff member. It gathers navigator, calendar, list pane, screen,
 * form and report setup settings, plus two children of type GoFileRoomSettings. Each child is
 * assigned through its property, which subscribes Sub_StaffSettingsChanged to that child's change
 * event, so edits anywhere in the tree surface as one StaffSettingsChanged event. StaffId raises
 * the event itself when it changes. StaffSettingsCollection listens to that event, carrying
 * changes one level further up.
 */
using System;
using System.Xml.Serialization;
using TelveTro.Common.Settings;


namespace TelveTro.Common.Settings.Client
{
    public class StaffSettings
    {
        #region Delegates
        public delegate void StaffSettingsChangedEventHandler(object sender, System.EventArgs e);
        #endregion

        #region Events
        public event StaffSettingsChangedEventHandler StaffSettingsChanged;
        #endregion

        #region Constructors
        /// <summary>
        /// The children must be assigned through the properties rather than the fields; otherwise
        /// their changes would not reach StaffSettingsChanged. None of these assignments raises the
        /// event.
        /// </summary>
        public StaffSettings()
        {
            this.NavigatorSettings = new NavigatorSettings();
            this.CalendarSettingsCollection = new CalendarSettingsCollection();
            this.ListPaneSettings = new ListPaneSettings();
            this.ScreenSettingsCollection = new ScreenSettingsCollection();
            this.FormSettingsCollection = new FormSettingsCollection();
            this.SetupReportSettings = new SetupReportSettings();
            this.GoFileRoomSettings = new GoFileRoomSettings();
            // DraleRenSettings reuses the GoFileRoomSettings type but is a separate instance
            // from GoFileRoomSettings.
            this.DraleRenSettings = new GoFileRoomSettings();
        }

        
        #endregion

        #region Private Fields
        /// <summary>
        /// Starts empty, so StaffSettingsCollection's lookup by StaffId can compare it on a fresh
        /// object without meeting null.
        /// </summary>
        private string _staffId = string.Empty;
        private NavigatorSettings _navigatorSettings;
        private CalendarSettingsCollection _calendarSettingsCollection;
        private ListPaneSettings _listPaneSettings;
        private ScreenSettingsCollection _screenSettingsCollection;
        /// <summary>
        /// Backs the FormSettingsCollection property despite its name.
        /// </summary>
        private FormSettingsCollection _modalSettingsCollection;
        private SetupReportSettings _setupReportSettings;
        private GoFileRoomSettings _goFileRoomSettings;
        private GoFileRoomSettings _draleRenSettings;

        #endregion

        #region Public Properties
        public string StaffId
        {
            get { return _staffId; }
            set 
            {
                // Compared by string value, so the same id raises no event.
                if (value != _staffId)
                {
                    _staffId = value; 
                    OnStaffSettingsChanged();
                }
            }
        }

        public NavigatorSettings NavigatorSettings
        {
            get { return _navigatorSettings; }
            set
            {
                // Each child setter expects a non-null value, because the child's event is
                // subscribed before the field is stored. Replacing a child does not raise
                // StaffSettingsChanged by itself.
                if (value != _navigatorSettings)
                {
                    value.NavigatorSettingsChanged += Sub_StaffSettingsChanged;
                    _navigatorSettings = value;
                }
            }
        }

        public CalendarSettingsCollection CalendarSettingsCollection
        {
            get { return _calendarSettingsCollection; }
            set
            {
                if (value != _calendarSettingsCollection)
                {
                    value.CalendarSettingsCollectionChanged += Sub_StaffSettingsChanged;
                    _calendarSettingsCollection = value;
                }
            }
        }

        public ListPaneSettings ListPaneSettings
        {
            get { return _listPaneSettings; }
            set
            {
                if (value != _listPaneSettings)
                {
                    value.ListPaneSettingsChanged += Sub_StaffSettingsChanged;
                    _listPaneSettings = value;
                }
            }
        }

        public ScreenSettingsCollection ScreenSettingsCollection
        {
            get { return _screenSettingsCollection; }
            set
            {
                if (value != _screenSettingsCollection)
                {
                    value.ScreenSettingsCollectionChanged += Sub_StaffSettingsChanged;
                    _screenSettingsCollection = value;
                }
            }
        }

        public FormSettingsCollection FormSettingsCollection
        {
            get { return _modalSettingsCollection; }
            set
            {
                if (value != _modalSettingsCollection)
                {
                    value.FormSettingsCollectionChanged += Sub_StaffSettingsChanged;
                    _modalSettingsCollection = value;
                }
            }
        }

        public SetupReportSettings SetupReportSettings
        {
            get { return _setupReportSettings; }
            set
            {
                if (value != _setupReportSettings)
                {
                    value.SetupReportSettingsChanged += Sub_StaffSettingsChanged;
                    _setupReportSettings = value;
                }
            }
        }

        public GoFileRoomSettings GoFileRoomSettings
        {
            get { return _goFileRoomSettings; }
            set
            {
                if (value != _goFileRoomSettings)
                {
                    value.GoFileRoomSettingsChanged += Sub_StaffSettingsChanged;
                    _goFileRoomSettings = value;
                }
            }
        }

        public GoFileRoomSettings DraleRenSettings
        {
            get { return _draleRenSettings; }
            set
            {
                if (value != _draleRenSettings)
                {
                    // Subscribes to the same GoFileRoomSettingsChanged event as GoFileRoomSettings
                    // does. A change to either instance therefore raises an identical
                    // StaffSettingsChanged that cannot be told apart.
                    value.GoFileRoomSettingsChanged += Sub_StaffSettingsChanged;
                    _draleRenSettings = value;
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The sender is always this staff settings object.
        /// </summary>
        private void OnStaffSettingsChanged()
        {
            if (StaffSettingsChanged != null)
            {
                StaffSettingsChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Shared handler for every child; it drops the child sender and re-raises the event from
        /// here.
        /// </summary>
        private void Sub_StaffSettingsChanged(object sender, EventArgs e)
        {
            OnStaffSettingsChanged();
        }
        #endregion
    }
}
