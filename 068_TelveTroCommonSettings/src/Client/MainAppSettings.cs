/*
 * Holds the main window's placement, two billing-selection flags, a language, a search option and
 * a set of data path strings. Each sits behind a setter that raises MainAppSettingsChanged only
 * when the new value differs from the stored one. No other checks are made: any string, including
 * null, and any size or location is accepted as is.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using TelveTro.Common.DataService;

namespace TelveTro.Common.Settings.Client
{
    /// <summary>
    /// This class contains application settings like location, size, window state, data paths
    /// and search options which are persisted to store the state of the App.
    /// </summary>
    public class MainAppSettings
    {
        /// <summary>
        /// Listeners are called with EventArgs.Empty, so they learn that something changed but must
        /// read the properties to know what.
        /// </summary>
        public delegate void MainAppSettingsChangedEventHandler(object sender, EventArgs e);
        public event MainAppSettingsChangedEventHandler MainAppSettingsChanged;

        private Point _location = Point.Empty;
        private Size _size = Size.Empty;
        /// <summary>
        /// Starts maximized, matching the DefaultValue on WindowState, so XmlSerializer omits the
        /// attribute until the state changes.
        /// </summary>
        private FormWindowState _windowState = FormWindowState.Maximized;
        private bool _showPositiveWipInBillingSelection = false;
        private bool _showNegativeWipInBillingSelection = false;
        private SearchStringOptions _currentSearchStringOption;
        
	    /// <summary>
	    /// These paths start as null until assigned; only the two import paths below and Language
	    /// have starting values.
	    /// </summary>
	    private string _csaClientDataPath;
		private string _csaGlobalDataPath;
		private string _fileCabinetCSDataPath;
		private string _solbenorDataPath;
		private string _practiceCSDataPath;
		private string _ultraTaxCSDataPath;
		private string _accountingCSDataPath;
		private string _backupRestoreDataPath;
		private string _sbprDataPath;
	    private string _language = "";
	    /// <summary>
	    /// Fixed starting locations for the import database paths, returned by the getters until a
	    /// setter replaces them.
	    /// </summary>
	    private string _csaImportClientDbPath = @"C:\WINCSI\CSADATA";
	    private string _csaImportGlobalDbPath = @"C:\WINCSI\CSASYS";

        /// <summary>
        /// Default constructor that does nothing.
        /// </summary>
        public MainAppSettings()
        {
        }

        /// <summary>
        /// The application's location.
        /// </summary>
        public Point Location
        {
            get { return _location; }
            set
            {
                // Point compares X and Y by value, so moving the window back to the same spot
                // raises nothing.
                if (value != _location)
                {
                    _location = value;
                    OnMainAppSettingsChanged();
                }
            }
        }

        /// <summary>
        /// The application's size.
        /// </summary>
        public Size Size
        {
            get { return _size; }
            set
            {
                // Size equality compares width and height, e.g. 800x600 set twice raises the event
                // only the first time.
                if (value != _size)
                {
                    _size = value;
                    OnMainAppSettingsChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the application's WindowState.
        /// </summary>
        [XmlAttribute]
        [DefaultValue(FormWindowState.Maximized)]
        public FormWindowState WindowState
        {
            get { return _windowState; }
            set
            {
                // Marked as an XML attribute, unlike Location and Size, which carry no attribute
                // and so are written as elements.
                if (value != _windowState)
                {
                    _windowState = value;

                    OnMainAppSettingsChanged();
                }
            }
        }

        #region RegistrySettings

        /// <summary>
        /// Gets or sets a value to determine whether to display positive wip in Billing Selection form 
        /// </summary>
        [XmlAttribute]
        [DefaultValue(false)]
        public bool ShowPositiveWipInBillingSelection
        {
            get { return _showPositiveWipInBillingSelection; }
            set
            {
                // The two WIP flags are independent; both can be true at once, and both default to
                // false, which XmlSerializer does not write.
                if (value != _showPositiveWipInBillingSelection)
                {
                    _showPositiveWipInBillingSelection = value;

                    OnMainAppSettingsChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value to determine whether to display negative wip in Billing Selection form
        /// </summary>
        [XmlAttribute]
        [DefaultValue(false)]
        public bool ShowNegativeWipInBillingSelection
        {
            get { return _showNegativeWipInBillingSelection; }
            set
            {
                if (value != _showNegativeWipInBillingSelection)
                {
                    _showNegativeWipInBillingSelection = value;

                    OnMainAppSettingsChanged();
                }
            }
        }

        /// <summary>
        /// Language has a DefaultValue but no XmlAttribute, so it is written as an element and
        /// skipped when empty.
        /// </summary>
        [DefaultValue("")]
        public string Language
        {
            get{return _language;}
            set
            {
                // String != compares text, not references, so assigning an equal string built
                // elsewhere raises no event.
                if(value != _language)
                {
                    _language = value;
                    OnMainAppSettingsChanged();
                }
            }
        }

        public string CsaImportClientDbPath
        {
            get { return _csaImportClientDbPath; }
            set
            {
                // Assigning the same path text as the default raises nothing; a null assignment is
                // accepted and raises the event.
                if (value != _csaImportClientDbPath)
                {
                    _csaImportClientDbPath = value;
                    OnMainAppSettingsChanged();
                }
            }
        }

        public string CsaImportGlobalDbPath
        {
            get { return _csaImportGlobalDbPath; }
            set
            {
                if (value != _csaImportGlobalDbPath)
                {
                    _csaImportGlobalDbPath = value;
                    OnMainAppSettingsChanged();
                }
            }
        }

		public string CsaClientDataPath
		{
			get { return _csaClientDataPath; }
			set
			{
				// Null and empty are different values here: switching a path from null to empty
				// raises the event.
				if (value != _csaClientDataPath)
				{
					_csaClientDataPath = value;
					OnMainAppSettingsChanged();
				}
			}
		}

		public string CsaGlobalDataPath
		{
			get { return _csaGlobalDataPath; }
			set
			{
				if (value != _csaGlobalDataPath)
				{
					_csaGlobalDataPath = value;
					OnMainAppSettingsChanged();
				}
			}
		}

		public string FileCabinetCSDataPath
		{
			get { return _fileCabinetCSDataPath; }
			set
			{
				if (value != _fileCabinetCSDataPath)
				{
					_fileCabinetCSDataPath = value;
					OnMainAppSettingsChanged();
				}
			}
		}

		public string SolbenorDataPath
		{
			get { return _solbenorDataPath; }
			set
			{
				if (value != _solbenorDataPath)
				{
					_solbenorDataPath = value;
					OnMainAppSettingsChanged();
				}
			}
		}

		public string PracticeCSDataPath
		{
			get { return _practiceCSDataPath; }
			set
			{
				if (value != _practiceCSDataPath)
				{
					_practiceCSDataPath = value;
					OnMainAppSettingsChanged();
				}
			}
		}

		public string UltraTaxCSDataPath
		{
			get { return _ultraTaxCSDataPath; }
			set
			{
				if (value != _ultraTaxCSDataPath)
				{
					_ultraTaxCSDataPath = value;
					OnMainAppSettingsChanged();
				}
			}
		}

		public string AccountingCSDataPath
		{
			get { return _accountingCSDataPath; }
			set
			{
				if (value != _accountingCSDataPath)
				{
					_accountingCSDataPath = value;
					OnMainAppSettingsChanged();
				}
			}
		}

		/// <summary>
		/// Like the other data paths, it starts null, so callers reading it before assignment get
		/// null.
		/// </summary>
		public string BackupRestoreDataPath
		{
			get { return _backupRestoreDataPath; }
			set
			{
				if (value != _backupRestoreDataPath)
				{
					_backupRestoreDataPath = value;
					OnMainAppSettingsChanged();
				}
			}
		}

		public string SbprDataPath
		{
			get { return _sbprDataPath; }
			set
			{
				if (value != _sbprDataPath)
				{
					_sbprDataPath = value;
					OnMainAppSettingsChanged();
				}
			}
		}

		public SearchStringOptions CurrentSearchStringOption
        {
            get { return _currentSearchStringOption; }
            set
            {
                // Compared with !=, so the event fires only when a different option is chosen.
                if (value != _currentSearchStringOption)
                {
                    _currentSearchStringOption = value;
                    OnMainAppSettingsChanged();
                }
            }
        }
        #endregion

        private void OnMainAppSettingsChanged()
        {
            // With no subscribers the null check skips the call, so setters then only store the
            // value.
            if (MainAppSettingsChanged != null)
                MainAppSettingsChanged(this, EventArgs.Empty);
        }
    }
}
