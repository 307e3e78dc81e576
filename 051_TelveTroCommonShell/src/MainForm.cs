/*
 * Hosts the application's main shell window: a navigation pane docked on the left, a deck
 * workspace that shows one screen (smart part) at a time, a main menu bar, and a status strip. The
 * constructor builds the layout, turns on double buffering, and wires theme, help and workspace
 * events. Start then restores the saved window placement and shows the form. Whenever the active
 * screen or its text changes, the caption is rebuilt by UpdateText. Edit commands and the Enter
 * and Alt+arrow keys are routed to the deepest focused control or to root work item commands, and
 * the navigation pane's pinned state is written back to user settings.
 */
using System;
using System.Drawing;
using System.Net;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Services;
using Infragistics.Practices.CompositeUI.WinForms;
using Infragistics.Win;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinExplorerBar;
using TelveTro.Common.Settings.Client;
using System.Data.SqlClient;
using TelveTro.Common.Controls.CommonShell;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Commands;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI.Utility;
using TelveTro.Common.Services.Cab;

namespace TelveTro.Common.Shell
{
    /// <summary>
    /// Summary description for MainForm.
    /// </summary>
    public class MainForm : TelveTro.Common.Controls.IUI.MainForm
    {
        /// <summary>
        /// Read once when the type is initialised and shared by all instances; when true, animation
        /// and gradients are turned off in favour of plain system colours.
        /// </summary>
        private readonly static bool _terminalServerSession = SystemInformation.TerminalServerSession;

        /// <summary>
        /// The screen whose TextChanged event is currently subscribed, kept so the handler can be
        /// detached when another screen is activated.
        /// </summary>
        private UserControl _currentUserControl;
        /// <summary>
        /// Set through the RootWorkItem property; Alt+arrow key handling in ProcessDialogKey
        /// dereferences it, so it must be set before those keys arrive.
        /// </summary>
        private Microsoft.Practices.CompositeUI.WorkItem _rootWorkItem;

        private System.ComponentModel.IContainer components;
        private UltraDockWorkspace _ultraDockWorkspace;
        private AutoHideControl _MainFormAutoHideControl;
        private UnpinnedTabArea _MainFormUnpinnedTabAreaTop;
        private UnpinnedTabArea _MainFormUnpinnedTabAreaBottom;
        private UnpinnedTabArea _MainFormUnpinnedTabAreaLeft;
        private UnpinnedTabArea _MainFormUnpinnedTabAreaRight;
        private UltraExplorerBarWorkspace _shellNavigationPane;
        private CommonDeckWorkspace _shellDeckWorkspace;
        private StatusStrip _shellStatusStrip;
        private ToolStripStatusLabel _shellMainStatusStripLabel;
        private UltraToolbarsDockArea _MainForm_Toolbars_Dock_Area_Left;
        private UltraToolbarsManagerWorkspace _menuUltraToolbarsManager;
        private UltraToolbarsDockArea _MainForm_Toolbars_Dock_Area_Right;
        private UltraToolbarsDockArea _MainForm_Toolbars_Dock_Area_Top;
        private UltraToolbarsDockArea _MainForm_Toolbars_Dock_Area_Bottom;
        private ImageList menuSmallImageList;
        private System.Windows.Forms.Panel _screenPanel;
        private System.Windows.Forms.Splitter _navigatorSplitter;

        public MainForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // SetStyle is protected, so it is reached through reflection to turn on
            // double-buffered user painting for the deck workspace; if the lookup returned null,
            // the Invoke call would throw and construction would fail.
            _shellDeckWorkspace.GetType().
                GetMethod("SetStyle", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.FlattenHierarchy).
                Invoke(_shellDeckWorkspace, new object[] { ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true });

            // Remote sessions get no dock or menu animation and a flat system background.
            if (_terminalServerSession)
            {
                _ultraDockWorkspace.AnimationEnabled = false;
                _shellDeckWorkspace.BackColor = SystemColors.AppWorkspace;
                _menuUltraToolbarsManager.MenuAnimationStyle = MenuAnimationStyle.Default;
            }

            // Colours are recomputed whenever the theme changes, and RefreshColors reads the
            // terminal-session flag each time.
            XPThemes.ThemeChanged += new EventHandler(XpThemesThemeChanged);

            ApplicationScreenBase.RegisterHelpProvider(TelveTro.Common.Controls.ZenlelixHelp.Default);
            JalsaLiaForm.RegisterHelpProvider(TelveTro.Common.Controls.ZenlelixHelp.Default);

            // Activation and closing of screens both feed UpdateText, so the caption follows the
            // visible screen.
            _shellDeckWorkspace.SmartPartActivated += new EventHandler<WorkspaceEventArgs>(ShellDeckWorkspaceSmartPartActivated);
            _shellDeckWorkspace.SmartPartClosing += new EventHandler<WorkspaceCancelEventArgs>(ShellDeckWorkspaceSmartPartClosing);
            _ultraDockWorkspace.DrawFilter = new ThemedDockPinDrawFilter();
        }

        [CommandHandler("FileExit")]
        public void OnFileExit(object sender, EventArgs e)
        {
            this.Close();
        }

        [CommandHandler("EditCopy")]
        [CommandHandler("EditPaste")]
        [CommandHandler("EditCut")]
        [CommandHandler("EditUndo")]
        public virtual void OnEditCommand(object sender, System.EventArgs e)
        {
            // Only a CAB Command sender carries the name that selects the method, so any other
            // sender is ignored.
            Microsoft.Practices.CompositeUI.Commands.Command command = sender as Microsoft.Practices.CompositeUI.Commands.Command;
            if (command == null)
            {
                return;
            }

            Control activeControl = GetActiveControl();
            if (activeControl == null)
            {
                return;
            }

            Type controlType = activeControl.GetType();

            // Strips the four-character prefix from the command name, e.g. "EditCopy" becomes
            // "Copy" and "EditUndo" becomes "Undo"; a name shorter than four characters would make
            // Remove throw.
            string methodName = command.Name.Remove(0, 4);

            // Looks for a public parameterless method with that name on the focused control, e.g.
            // TextBox.Copy(); controls without one silently ignore the command.
            System.Reflection.MethodInfo mi = controlType.GetMethod(methodName, System.Type.EmptyTypes);
            if (mi == null)
            {
                return;
            }

            mi.Invoke(activeControl, null);
        }

        /// <summary>
        /// The subscription asks for delivery on the UI thread, so the label can be set directly
        /// even when the publisher runs elsewhere.
        /// </summary>
        [EventSubscription("CommonShell/status update", Thread = ThreadOption.UserInterface)]
        public void OnStatusUpdate(object sender, DataEventArgs<String> e)
        {
            _shellMainStatusStripLabel.Text = e.Data;
        }

        internal UltraExplorerBarWorkspace NavigationPane
        {
            get { return _shellNavigationPane; }
        }
        protected internal UltraToolbarsManagerWorkspace UltraToolBarsManagerWorkspace
        {
            get { return _menuUltraToolbarsManager; }
        }
        internal UltraToolbar UltraToolbarsMainMenu
        {
            get
            {
                // Menu lookups go by the toolbar key "MainMenu" and then by tool key; "as" yields
                // null when the tool is not a PopupMenuTool.
                return _menuUltraToolbarsManager.Toolbars["MainMenu"];
            }
        }
        internal PopupMenuTool FileMenuInfragistics
        {
            get
            {
                return _menuUltraToolbarsManager.Toolbars["MainMenu"].Tools["File"] as PopupMenuTool;
            }
        }
        internal PopupMenuTool HelpMenuInfragistics
        {
            get
            {
                return _menuUltraToolbarsManager.Toolbars["MainMenu"].Tools["Help"] as PopupMenuTool;
            }
        }
        internal PopupMenuTool EditMenuInfragistics
        {
            get
            {
                return _menuUltraToolbarsManager.Toolbars["MainMenu"].Tools["Edit"] as PopupMenuTool;
            }
        }
        internal PopupMenuTool ViewMenuInfragistics
        {
            get
            {
                return _menuUltraToolbarsManager.Toolbars["MainMenu"].Tools["View"] as PopupMenuTool;
            }
        }
        internal PopupMenuTool GoToSubMenuInfragistics
        {
            get
            {
                return _menuUltraToolbarsManager.Toolbars["MainMenu"].Tools["GoTo"] as PopupMenuTool;
            }
        }
        internal PopupMenuTool SetupMenuInfragistics
        {
            get
            {
                return _menuUltraToolbarsManager.Toolbars["MainMenu"].Tools["Setup"] as PopupMenuTool;
            }
        }
        internal PopupMenuTool ActionsMenuInfragistics
        {
            get
            {
                return _menuUltraToolbarsManager.Toolbars["MainMenu"].Tools["Actions"] as PopupMenuTool;
            }
        }

        /// <summary>
        /// Filled in by CAB dependency injection; the getter is private, so only this form reads
        /// it.
        /// </summary>
        [ServiceDependency]
        public WorkItem RootWorkItem
        {
            private get { return _rootWorkItem; }
            set { _rootWorkItem = value; }
        }

        public delegate void DisposeSplashScreen();

        /// <summary>
        /// Method used to restore the shell's saved placement and
        /// display it
        /// </summary>
        /// <returns>True if display, otherwise false</returns>
        public bool Start(DisposeSplashScreen disposeSplash)
        {
            try
            {
                // Restores placement from client settings before the form is shown; an empty Point
                // or Size counts as "nothing saved", so a saved location of exactly (0,0) is never
                // restored.
                MainAppSettings mainAppSettings = ClientSettings.Instance.MainAppSettings;

                Rectangle newBounds = this.Bounds;
                if (!mainAppSettings.Location.Equals(Point.Empty))
                {
                    newBounds.Location = mainAppSettings.Location;
                }
                if (!mainAppSettings.Size.Equals(Size.Empty))
                {
                    newBounds.Size = mainAppSettings.Size;
                }
                // The combined bounds are applied only if MultimonitorTools accepts them, e.g. a
                // window saved on a monitor that is no longer attached keeps its current bounds.
                // WindowState is restored either way.
                if (MultimonitorTools.BoundsAreValid(newBounds))
                {
                    Bounds = newBounds;
                }
                WindowState = mainAppSettings.WindowState;

                // The splash screen is closed before the form is shown, so it does not cover the
                // window.
                if (disposeSplash != null)
                {
                    disposeSplash();
                }
                if (!Visible)
                {
                    Show();
                    Refresh();
                }

                // The result reports whether the form actually became visible after Show.
                if (Visible)
                {
                    return true;
                }

                return false;
            }
            catch (WebException)
            {
                // Connection failures show a message naming the web or database server and are
                // then rethrown, so the caller still decides whether startup stops.
                MessageBox.Show(FindForm(), ControlStrings.MainForm_WebServerError, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                throw;
            }
            catch (SoapException)
            {
                MessageBox.Show(FindForm(), ControlStrings.MainForm_DatabaseServerError, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                throw;
            }
            catch (SqlException)
            {
                MessageBox.Show(FindForm(), ControlStrings.MainForm_DatabaseServerError, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                throw;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns any application-specific text to include in the title
        /// bar of the shell. Default is none.
        /// </summary>
        protected virtual string AdditionalTitleBarText
        {
            get
            {
                // The base shell adds nothing; overrides returning non-empty text make UpdateText
                // add it to the caption.
                return null;
            }
        }

        protected CommonDeckWorkspace ShellDeckWorkspace
        {
            get { return _shellDeckWorkspace; }
        }

        protected internal StatusStrip StatusStrip
        {
            get { return _shellStatusStrip; }
        }

        protected internal UltraDockWorkspace NavigationPaneDockWorkspace
        {
            get { return _ultraDockWorkspace; }
        }

        protected virtual void RefreshColors()
        {
            // Dock pane tabs use the Office 2003 navigation pane gradient normally, and a flat
            // ButtonFace/ControlDarkDark look in terminal sessions. The border colour is the same
            // in both cases.
            AppearanceBase appearance = _ultraDockWorkspace.DefaultPaneSettings.TabAppearance;

            appearance.BackColor = !_terminalServerSession ?
                Office2003Colors.OutlookNavPaneCurrentGroupHeaderGradientLight : SystemColors.ButtonFace;
            appearance.BackColor2 = !_terminalServerSession ?
                Office2003Colors.OutlookNavPaneCurrentGroupHeaderGradientDark : Color.Empty;
            appearance.BackGradientStyle = !_terminalServerSession ?
                Infragistics.Win.GradientStyle.Horizontal : Infragistics.Win.GradientStyle.None;
            appearance.BorderColor = Office2003Colors.OutlookNavPaneBorder;
            appearance.ForeColor = !_terminalServerSession ?
                Office2003Colors.OutlookNavPaneCurrentGroupHeaderForecolor : SystemColors.ControlDarkDark;

            // The same background is used for the form, the unpinned tab area and the splitter
            // bar.
            Color mainMenuBackground = !_terminalServerSession ?
                Office2003Colors.MainMenuBarGradientLight :
                SystemColors.ControlLight;

            BackColor = mainMenuBackground;

            _ultraDockWorkspace.UnpinnedTabAreaAppearance.BackColor = mainMenuBackground;
            _ultraDockWorkspace.SplitterBarAppearance.BackColor = mainMenuBackground;
        }

        /// <summary>
        /// Updates the shell text behind tabbed deck.  If an additiional titlebar
        /// text is specified, it will be included in the shell text.
        /// </summary>
        /// <param name="screen">The smart part (i.e. screen) that is currently being shown.</param>
        protected virtual void UpdateText(System.Windows.Forms.UserControl screen)
        {
            // The title falls back to the product name when no application shell setup is
            // registered.
            string applicationText = InstanceManagers.ApplicationShellSetupBase != null ?
                InstanceManagers.ApplicationShellSetupBase.ApplicationTitle : Application.ProductName;

            bool additional = !String.IsNullOrEmpty(AdditionalTitleBarText);
            bool screens = (screen != null && !String.IsNullOrEmpty(screen.Text));

            // Four cases: no extra text and no screen text gives the bare title; exactly one of
            // them uses the two-argument format; both use the three-argument format. A null screen
            // or one with empty Text counts as having no screen text.
            if (!additional && !screens)
            {
                Text = applicationText;
                return;
            }
            else if (!additional && screens)
            {
                Text = String.Format(ShellStrings.MainForm_Text_2, applicationText, screen.Text);
                return;
            }
            else if (additional && !screens)
            {
                Text = String.Format(ShellStrings.MainForm_Text_2, applicationText, AdditionalTitleBarText);
                return;
            }
            else if (additional && screens)
            {
                Text = String.Format(ShellStrings.MainForm_Text_3, applicationText,
                    AdditionalTitleBarText, screen.Text);
            }
        }

        //implementation for enter as tab feature
        [EventPublication("UsingEnterToNavigateBetweenFields")]
        public event EventHandler UsingEnterToNavigateBetweenFields;

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Returning true from this method marks the key as handled and skips the base
            // dialog-key processing.
            bool acceptKey = false;

            switch (keyData)
            {
                case Keys.Return:
                    IUserPreferencesService userPreferencesService = CommonServiceManager.UserPreferenceService;
                    // Enter moves focus like Tab only when the user preference is on and the
                    // focused control is not a Button, so Enter on a button still clicks it.
                    if (userPreferencesService != null && userPreferencesService.EnterAsTab)
                    {
                        Control container = this.GetActiveControl();
                        if (!(container is Button))
                        {
                            // Subscribers are told before focus moves, so they still see the
                            // control the user pressed Enter in.
                            if (UsingEnterToNavigateBetweenFields != null)
                            {
                                UsingEnterToNavigateBetweenFields(this, EventArgs.Empty);
                            }
                            // Focus moves forward through nested children and wraps from the last
                            // field back to the first.
                            SelectNextControl(
                                container,
                                true, // changeFocus
                                true, // wrapAround
                                true, // forward
                                true // nested
                            );
                            acceptKey = true;
                        }
                    }
                    break;

                // Alt+Left, Alt+Right and Alt+Home run the back, forward and favourite navigation
                // commands; the key is consumed only when ExecuteCommand reports true.
                case Keys.Left | Keys.Alt:
                    //goto back
                    acceptKey = RootWorkItem.ExecuteCommand("ViewGoToBack");
                    break;

                case Keys.Right | Keys.Alt:
                    acceptKey = RootWorkItem.ExecuteCommand("ViewGoToForward");
                    break;

                case Keys.Home | Keys.Alt:
                    acceptKey = RootWorkItem.ExecuteCommand("ViewGoToFavorite");
                    break;

                // Alt+Up is matched but sets nothing, so it goes on to the base processing like
                // any other key.
                case Keys.Up | Keys.Alt:
                    break;

                default:
                    break;
            }

            if (acceptKey)
            {
                return true;
            }

            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Uses a container to determine the active control on the form
        /// </summary>
        /// <returns></returns>
        protected Control GetActiveControl()
        {
            // Walks down through nested ContainerControls, e.g. form to UserControl to TextBox,
            // returning the TextBox. The walk stops at a container without children or at a
            // control that is not a ContainerControl, such as a Panel.
            Control container = this.ActiveControl;
            while (container != null && (container.HasChildren && container is ContainerControl))
            {
                container = ((ContainerControl)container).ActiveControl;
            }
            return container;
        }

        protected override void OnLoad(EventArgs e)
        {
            // The caption is reset to the product name on load; MainForm_Shown then replaces it
            // through UpdateText.
            base.OnLoad(e);
            RefreshColors();
            Text = Application.ProductName;
        }

        private void XpThemesThemeChanged(object sender, EventArgs e)
        {
            RefreshColors();
        }

        private void MainForm_Shown(object sender, EventArgs e)
        {
            // The dock pane caption mirrors the first navigation group's text; both collections
            // are checked first because either may be empty.
            if (_ultraDockWorkspace.ControlPanes.Count > 0 &&
                _shellNavigationPane.Groups.Count > 0)
            {
                _ultraDockWorkspace.ControlPanes[0].Text = _shellNavigationPane.Groups[0].Text;
            }

            UpdateText(_shellDeckWorkspace.ActiveSmartPart as UserControl);
        }

        private void _ultraExplorerBarWorkspace_ActiveGroupChanged(object sender, GroupEventArgs e)
        {
            // Keeps the dock pane caption in step with whichever navigation group is active.
            if (e.Group != null && this._ultraDockWorkspace.ControlPanes.Count > 0)
            {
                _ultraDockWorkspace.ControlPanes[0].Text = e.Group.Text;
            }
        }

        private void ShellDeckWorkspaceSmartPartActivated(object sender, WorkspaceEventArgs e)
        {
            // The empty deck takes a tab stop only when no screen is shown.
            _shellDeckWorkspace.TabStop = e.SmartPart == null;

            // The old screen's handler is detached before switching, so a hidden screen cannot
            // rewrite the caption and handlers are not doubled up.
            if (_currentUserControl != null)
            {
                _currentUserControl.TextChanged -= new EventHandler(CurrentUserControlTextChanged);
            }

            _currentUserControl = e.SmartPart as UserControl;
            if (_currentUserControl != null)
            {
                // Focus goes to the new screen so keyboard input reaches it at once.
                _currentUserControl.Focus();
                _currentUserControl.TextChanged += new EventHandler(CurrentUserControlTextChanged);
            }

            UpdateText(_currentUserControl);
        }

        private void CurrentUserControlTextChanged(object sender, EventArgs e)
        {
            UpdateText(_currentUserControl);
        }

        private void ShellDeckWorkspaceSmartPartClosing(object sender, WorkspaceCancelEventArgs e)
        {
            // On closing, the caption drops the screen text and keeps only the title and any extra
            // text.
            UpdateText(null);
        }

        private void _ultraDockWorkspace_AfterPaneButtonClick(object sender, PaneButtonEventArgs e)
        {
            // Without an active authorization token there are no staff settings to write to, so
            // the click is not saved.
            if (!CommonServiceManager.IsCurrentAuthorizationTokenActive)
            {
                return;
            }

            // store the state of the visibility button in the user settings
            NavigatorSettings navSettings = ClientSettings.Instance.CurrentStaffSettings.NavigatorSettings;
            // The pinned state is read from the pane hosting the navigation pane after the button
            // click has changed it.
            DockableControlPane pane = _ultraDockWorkspace.PaneFromControl(_shellNavigationPane);
            navSettings.Pinned = pane.Pinned;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only on explicit disposal are the container's components released, including the
            // dock workspace, image list and toolbars manager that were created with it.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support.  This method must not be changed using the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.UltraWinToolbars.OptionSet CalendarOptionSet = new Infragistics.Win.UltraWinToolbars.OptionSet("CalendarOptionSet");
            Infragistics.Win.UltraWinToolbars.UltraToolbar MainMenu = new Infragistics.Win.UltraWinToolbars.UltraToolbar("MainMenu");
            Infragistics.Win.UltraWinToolbars.UltraToolbar MainToolbar = new Infragistics.Win.UltraWinToolbars.UltraToolbar("MainToolbar");
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this._shellNavigationPane = new Infragistics.Practices.CompositeUI.WinForms.UltraExplorerBarWorkspace();
            this._ultraDockWorkspace = new Infragistics.Practices.CompositeUI.WinForms.UltraDockWorkspace(this.components);
            this._MainFormUnpinnedTabAreaLeft = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._MainFormUnpinnedTabAreaRight = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._MainFormUnpinnedTabAreaTop = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._MainFormUnpinnedTabAreaBottom = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._MainFormAutoHideControl = new Infragistics.Win.UltraWinDock.AutoHideControl();
            this._shellStatusStrip = new System.Windows.Forms.StatusStrip();
            this._shellMainStatusStripLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this._shellDeckWorkspace = new TelveTro.Common.Controls.CommonShell.CommonDeckWorkspace();
            this.menuSmallImageList = new System.Windows.Forms.ImageList(this.components);
            this._screenPanel = new System.Windows.Forms.Panel();
            this._navigatorSplitter = new System.Windows.Forms.Splitter();
            this._MainForm_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._menuUltraToolbarsManager = new Infragistics.Practices.CompositeUI.WinForms.UltraToolbarsManagerWorkspace(this.components);
            this._MainForm_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._MainForm_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._MainForm_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            ((System.ComponentModel.ISupportInitialize)(this._shellNavigationPane)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._ultraDockWorkspace)).BeginInit();
            this._shellStatusStrip.SuspendLayout();
            this._screenPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._menuUltraToolbarsManager)).BeginInit();
            this.SuspendLayout();
            // 
            // _shellNavigationPane
            // 
            this._shellNavigationPane.AnimationEnabled = false;
            this._shellNavigationPane.AnimationSpeed = Infragistics.Win.UltraWinExplorerBar.AnimationSpeed.UltraFast;
            this._shellNavigationPane.Dock = System.Windows.Forms.DockStyle.Left;
            this._shellNavigationPane.GroupSettings.Style = Infragistics.Win.UltraWinExplorerBar.GroupStyle.ControlContainer;
            this._shellNavigationPane.ImageSizeSmall = new System.Drawing.Size(24, 24);
            this._shellNavigationPane.Location = new System.Drawing.Point(0, 0);
            this._shellNavigationPane.Name = "_shellNavigationPane";
            this._shellNavigationPane.NavigationAllowGroupReorder = false;
            this._shellNavigationPane.NavigationPaneExpansionMode = Infragistics.Win.UltraWinExplorerBar.NavigationPaneExpansionMode.ToSize;
            this._shellNavigationPane.ShowDefaultContextMenu = false;
            this._shellNavigationPane.Size = new System.Drawing.Size(143, 526);
            this._shellNavigationPane.Style = Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarStyle.OutlookNavigationPane;
            this._shellNavigationPane.TabIndex = 0;
            this._shellNavigationPane.Visible = false;
            this._shellNavigationPane.ActiveGroupChanged += new Infragistics.Win.UltraWinExplorerBar.ActiveGroupChangedEventHandler(_ultraExplorerBarWorkspace_ActiveGroupChanged);
            // 
            // _ultraDockWorkspace
            // 
            this._ultraDockWorkspace.AnimationEnabled = false;
            this._ultraDockWorkspace.AnimationSpeed = Infragistics.Win.UltraWinDock.AnimationSpeed.High;
            this._ultraDockWorkspace.HostControl = this;
            this._ultraDockWorkspace.NavigatorSettings.Enabled = false;
            this._ultraDockWorkspace.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
            this._ultraDockWorkspace.WorkspaceName = "_ultraDockWorkspace";
            this._ultraDockWorkspace.AfterPaneButtonClick += new Infragistics.Win.UltraWinDock.PaneButtonEventHandler(_ultraDockWorkspace_AfterPaneButtonClick);
            // 
            // _MainFormUnpinnedTabAreaLeft
            // 
            this._MainFormUnpinnedTabAreaLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this._MainFormUnpinnedTabAreaLeft.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._MainFormUnpinnedTabAreaLeft.Location = new System.Drawing.Point(0, 18);
            this._MainFormUnpinnedTabAreaLeft.Name = "_MainFormUnpinnedTabAreaLeft";
            this._MainFormUnpinnedTabAreaLeft.Owner = this._ultraDockWorkspace;
            this._MainFormUnpinnedTabAreaLeft.Size = new System.Drawing.Size(0, 526);
            this._MainFormUnpinnedTabAreaLeft.TabIndex = 0;
            // 
            // _MainFormUnpinnedTabAreaRight
            // 
            this._MainFormUnpinnedTabAreaRight.Dock = System.Windows.Forms.DockStyle.Right;
            this._MainFormUnpinnedTabAreaRight.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._MainFormUnpinnedTabAreaRight.Location = new System.Drawing.Point(792, 18);
            this._MainFormUnpinnedTabAreaRight.Name = "_MainFormUnpinnedTabAreaRight";
            this._MainFormUnpinnedTabAreaRight.Owner = this._ultraDockWorkspace;
            this._MainFormUnpinnedTabAreaRight.Size = new System.Drawing.Size(0, 526);
            this._MainFormUnpinnedTabAreaRight.TabIndex = 1;
            // 
            // _MainFormUnpinnedTabAreaTop
            // 
            this._MainFormUnpinnedTabAreaTop.Dock = System.Windows.Forms.DockStyle.Top;
            this._MainFormUnpinnedTabAreaTop.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._MainFormUnpinnedTabAreaTop.Location = new System.Drawing.Point(0, 18);
            this._MainFormUnpinnedTabAreaTop.Name = "_MainFormUnpinnedTabAreaTop";
            this._MainFormUnpinnedTabAreaTop.Owner = this._ultraDockWorkspace;
            this._MainFormUnpinnedTabAreaTop.Size = new System.Drawing.Size(792, 0);
            this._MainFormUnpinnedTabAreaTop.TabIndex = 2;
            // 
            // _MainFormUnpinnedTabAreaBottom
            // 
            this._MainFormUnpinnedTabAreaBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._MainFormUnpinnedTabAreaBottom.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._MainFormUnpinnedTabAreaBottom.Location = new System.Drawing.Point(0, 544);
            this._MainFormUnpinnedTabAreaBottom.Name = "_MainFormUnpinnedTabAreaBottom";
            this._MainFormUnpinnedTabAreaBottom.Owner = this._ultraDockWorkspace;
            this._MainFormUnpinnedTabAreaBottom.Size = new System.Drawing.Size(792, 0);
            this._MainFormUnpinnedTabAreaBottom.TabIndex = 3;
            // 
            // _MainFormAutoHideControl
            // 
            this._MainFormAutoHideControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._MainFormAutoHideControl.Location = new System.Drawing.Point(21, 24);
            this._MainFormAutoHideControl.Name = "_MainFormAutoHideControl";
            this._MainFormAutoHideControl.Owner = this._ultraDockWorkspace;
            this._MainFormAutoHideControl.Size = new System.Drawing.Size(166, 520);
            this._MainFormAutoHideControl.TabIndex = 4;
            // 
            // _shellStatusStrip
            // 
            this._shellStatusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._shellMainStatusStripLabel});
            this._shellStatusStrip.Location = new System.Drawing.Point(0, 544);
            this._shellStatusStrip.Name = "_shellStatusStrip";
            this._shellStatusStrip.Size = new System.Drawing.Size(792, 22);
            this._shellStatusStrip.TabIndex = 7;
            this._shellStatusStrip.Text = "statusStrip1";
            // 
            // _shellMainStatusStripLabel
            // 
            this._shellMainStatusStripLabel.BackColor = System.Drawing.SystemColors.Control;
            this._shellMainStatusStripLabel.Name = "_shellMainStatusStripLabel";
            this._shellMainStatusStripLabel.Size = new System.Drawing.Size(777, 17);
            this._shellMainStatusStripLabel.Spring = true;
            this._shellMainStatusStripLabel.Text = "Ready";
            this._shellMainStatusStripLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _shellDeckWorkspace
            // 
            this._shellDeckWorkspace.CurrentSmartPart = null;
            this._shellDeckWorkspace.Dock = System.Windows.Forms.DockStyle.Fill;
            this._shellDeckWorkspace.Location = new System.Drawing.Point(146, 0);
            this._shellDeckWorkspace.Name = "_shellDeckWorkspace";
            this._shellDeckWorkspace.Size = new System.Drawing.Size(646, 526);
            this._shellDeckWorkspace.TabIndex = 2;
            this._shellDeckWorkspace.Text = "deckWorkspace1";
            // 
            // menuSmallImageList
            // 
            this.menuSmallImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.menuSmallImageList.ImageSize = new System.Drawing.Size(16, 16);
            this.menuSmallImageList.TransparentColor = System.Drawing.Color.Fuchsia;
            // 
            // _screenPanel
            // 
            this._screenPanel.Controls.Add(this._shellDeckWorkspace);
            this._screenPanel.Controls.Add(this._navigatorSplitter);
            this._screenPanel.Controls.Add(this._shellNavigationPane);
            this._screenPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._screenPanel.Location = new System.Drawing.Point(0, 18);
            this._screenPanel.Name = "_screenPanel";
            this._screenPanel.Size = new System.Drawing.Size(792, 526);
            this._screenPanel.TabIndex = 5;
            // 
            // _navigatorSplitter
            // 
            this._navigatorSplitter.Location = new System.Drawing.Point(143, 0);
            this._navigatorSplitter.Name = "_navigatorSplitter";
            this._navigatorSplitter.Size = new System.Drawing.Size(3, 526);
            this._navigatorSplitter.TabIndex = 58;
            this._navigatorSplitter.TabStop = false;
            // 
            // _MainForm_Toolbars_Dock_Area_Left
            // 
            this._MainForm_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._MainForm_Toolbars_Dock_Area_Left.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(158)))), ((int)(((byte)(190)))), ((int)(((byte)(245)))));
            this._MainForm_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
            this._MainForm_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
            this._MainForm_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 18);
            this._MainForm_Toolbars_Dock_Area_Left.Name = "_MainForm_Toolbars_Dock_Area_Left";
            this._MainForm_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(0, 526);
            this._MainForm_Toolbars_Dock_Area_Left.ToolbarsManager = this._menuUltraToolbarsManager;
            // 
            // _menuUltraToolbarsManager
            // 
            this._menuUltraToolbarsManager.DesignerFlags = 1;
            this._menuUltraToolbarsManager.DockWithinContainer = this;
            this._menuUltraToolbarsManager.DockWithinContainerBaseType = typeof(TelveTro.Common.Controls.IUI.MainForm);
            this._menuUltraToolbarsManager.ImageListSmall = this.menuSmallImageList;
            this._menuUltraToolbarsManager.MenuAnimationStyle = Infragistics.Win.UltraWinToolbars.MenuAnimationStyle.Slide;
            this._menuUltraToolbarsManager.OptionSets.Add(CalendarOptionSet);
            this._menuUltraToolbarsManager.RuntimeCustomizationOptions = Infragistics.Win.UltraWinToolbars.RuntimeCustomizationOptions.None;
            this._menuUltraToolbarsManager.ShowFullMenusDelay = 500;
            this._menuUltraToolbarsManager.ShowMenuShadows = Infragistics.Win.DefaultableBoolean.True;
            this._menuUltraToolbarsManager.ShowQuickCustomizeButton = false;
            this._menuUltraToolbarsManager.Style = Infragistics.Win.UltraWinToolbars.ToolbarStyle.Office2000;
            MainMenu.DockedColumn = 0;
            MainMenu.DockedRow = 0;
            MainMenu.IsMainMenuBar = true;
            MainMenu.Settings.AllowDockBottom = Infragistics.Win.DefaultableBoolean.False;
            MainMenu.Settings.AllowDockLeft = Infragistics.Win.DefaultableBoolean.False;
            MainMenu.Settings.AllowDockRight = Infragistics.Win.DefaultableBoolean.False;
            MainMenu.Settings.AllowDockTop = Infragistics.Win.DefaultableBoolean.True;
            MainMenu.Settings.AllowFloating = Infragistics.Win.DefaultableBoolean.False;
            MainMenu.Settings.GrabHandleStyle = Infragistics.Win.UltraWinToolbars.GrabHandleStyle.None;
            MainMenu.Text = "MainMenu";
            MainToolbar.DockedColumn = 0;
            MainToolbar.DockedRow = 1;
            MainToolbar.Settings.FillEntireRow = Infragistics.Win.DefaultableBoolean.True;
            MainToolbar.Text = "Main ToolBar";
            MainToolbar.Visible = false;
            this._menuUltraToolbarsManager.Toolbars.AddRange(new Infragistics.Win.UltraWinToolbars.UltraToolbar[] {
            MainMenu,
            MainToolbar});
            this._menuUltraToolbarsManager.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
            this._menuUltraToolbarsManager.WorkspaceName = "_menuUltraToolbarsManager";
            // 
            // _MainForm_Toolbars_Dock_Area_Right
            // 
            this._MainForm_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._MainForm_Toolbars_Dock_Area_Right.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(158)))), ((int)(((byte)(190)))), ((int)(((byte)(245)))));
            this._MainForm_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
            this._MainForm_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
            this._MainForm_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(792, 18);
            this._MainForm_Toolbars_Dock_Area_Right.Name = "_MainForm_Toolbars_Dock_Area_Right";
            this._MainForm_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(0, 526);
            this._MainForm_Toolbars_Dock_Area_Right.ToolbarsManager = this._menuUltraToolbarsManager;
            // 
            // _MainForm_Toolbars_Dock_Area_Top
            // 
            this._MainForm_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._MainForm_Toolbars_Dock_Area_Top.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(158)))), ((int)(((byte)(190)))), ((int)(((byte)(245)))));
            this._MainForm_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
            this._MainForm_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
            this._MainForm_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
            this._MainForm_Toolbars_Dock_Area_Top.Name = "_MainForm_Toolbars_Dock_Area_Top";
            this._MainForm_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(792, 18);
            this._MainForm_Toolbars_Dock_Area_Top.ToolbarsManager = this._menuUltraToolbarsManager;
            // 
            // _MainForm_Toolbars_Dock_Area_Bottom
            // 
            this._MainForm_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._MainForm_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(158)))), ((int)(((byte)(190)))), ((int)(((byte)(245)))));
            this._MainForm_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
            this._MainForm_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
            this._MainForm_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 544);
            this._MainForm_Toolbars_Dock_Area_Bottom.Name = "_MainForm_Toolbars_Dock_Area_Bottom";
            this._MainForm_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(792, 0);
            this._MainForm_Toolbars_Dock_Area_Bottom.ToolbarsManager = this._menuUltraToolbarsManager;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(792, 566);
            this.Controls.Add(this._MainFormAutoHideControl);
            this.Controls.Add(this._screenPanel);
            this.Controls.Add(this._MainFormUnpinnedTabAreaTop);
            this.Controls.Add(this._MainFormUnpinnedTabAreaBottom);
            this.Controls.Add(this._MainFormUnpinnedTabAreaLeft);
            this.Controls.Add(this._MainFormUnpinnedTabAreaRight);
            this.Controls.Add(this._MainForm_Toolbars_Dock_Area_Left);
            this.Controls.Add(this._MainForm_Toolbars_Dock_Area_Right);
            this.Controls.Add(this._MainForm_Toolbars_Dock_Area_Top);
            this.Controls.Add(this._MainForm_Toolbars_Dock_Area_Bottom);
            this.Controls.Add(this._shellStatusStrip);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Bill the Cat";
            this.Shown += new System.EventHandler(this.MainForm_Shown);
            ((System.ComponentModel.ISupportInitialize)(this._shellNavigationPane)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._ultraDockWorkspace)).EndInit();
            this._shellStatusStrip.ResumeLayout(false);
            this._shellStatusStrip.PerformLayout();
            this._screenPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._menuUltraToolbarsManager)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
