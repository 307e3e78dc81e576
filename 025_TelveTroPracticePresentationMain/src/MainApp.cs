/*
 * Holds the field state of the main application window, a partial form class that also serves as
 * an IToolBarsProvider. The fields cover status bar panels, docking and toolbar managers,
 * navigator and screen panels, a tray icon, timers, a background thread with its indexer, and
 * several flags. Until assigned, the reference fields are null and the bool fields are false.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Web;
using System.Windows.Forms;

using TelveTro.Common;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.DataService;
using TelveTro.Common.Datasharing;
using TelveTro.Common.Glossary;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.Security;
using TelveTro.Common.Settings;
using TelveTro.Common.Shell;
using TelveTro.Practice.Datasharing;
using TelveTro.Practice.Images;
using TelveTro.Practice.Infolets;
using TelveTro.Practice.Presentation.Help;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Practice.Presentation.Setup.OutlookIntegration.EmailSharing;
using TelveTro.Practice.Resources;
using TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry;

using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win.UltraWinToolbars;
using Microsoft.Practices.CompositeUI.Commands;


namespace TelveTro.Practice.Presentation.Main
{
    public sealed partial class MainApp : MainForm, IToolBarsProvider
    {
        #region "Fields"

        private System.ComponentModel.Container components;
        private UltraStatusPanel _databaseBackupWarningPanel;
        private UltraStatusPanel _helpStatusPanel;
        private UltraStatusPanel _currentLoginPanel;
        private UltraStatusPanel _currentPeriodPanel;
        /// <summary>
        /// A delegate kept in a field can be passed to both += and -= of the same event.
        /// </summary>
        private ControlEventHandler _controlControlAdded;
        private EventHandler _controlEnter;
        /// <summary>
        /// Until assigned, this holds the DockStyle default of zero, which is DockStyle.None.
        /// </summary>
        private DockStyle _currentListPanePosition;
        private Control _activeControl;
        /// <summary>
        /// ArrayList is non-generic, so its items come back as object and need a cast.
        /// </summary>
        private ArrayList _controlsArray;
        private UltraToolbarsDockArea _mainAppToolbarsDockAreaTop;
        private UltraToolbarsDockArea _mainAppToolbarsDockAreaBottom;
        private UltraStatusBar _statusBar;
        private UltraDockManager _mgrDocking;
        private UnpinnedTabArea _mainAppUnpinnedTabAreaLeft;
        private UnpinnedTabArea _mainAppUnpinnedTabAreaRight;
        private UnpinnedTabArea _mainAppUnpinnedTabAreaTop;
        private UnpinnedTabArea _mainAppUnpinnedTabAreaBottom;
        private AutoHideControl _mainAppAutoHideControl;
        private UltraToolbarsManager _menuUltraToolbarsManager;
        private ScreenContainerPanel _screenContainerPanel;
        private UltraExplorerBar _navigatorUltraExplorerBar;
        /// <summary>
        /// The type is fully qualified because System.Threading, also imported, has its own Timer
        /// type. A Windows Forms timer raises Tick on the UI thread.
        /// </summary>
        private System.Windows.Forms.Timer _editMenuTimer;
        private Panel _screenPanel;
        /// <summary>
        /// Being readonly, this can only be set in an initializer or constructor.
        /// </summary>
        private readonly NotifyIcon _notifyIcon;
        private TimerPopupForm _timersForm;
        private UltraDropDownButton _addInteractionsUltraDropDownButton;
        private UltraDropDownButton _syncDropDownButton;
        private ToolTip _toolTip;
        private Splitter _navigatorSplitter;
        private bool _firmOpenHandled;
        private string _currentFirmName;
        private bool _stoppedWorkerThreads;
        private bool _inChangeNavigatorSettings;
        /// <summary>
        /// Assigning a new CurrentCulture to a thread replaces its reference, so a culture stored
        /// here stays unchanged.
        /// </summary>
        private CultureInfo _originalCurrentCulture;
        /// <summary>
        /// The thread is kept separately from the indexer object below.
        /// </summary>
        private System.Threading.Thread _sharedEmailIndexerThread;
        private SharedEmailIndexer _sharedEmailIndexer;

        #endregion
    }
}
