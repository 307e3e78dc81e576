/*
 * Wraps the embedded browser control in a user control that adds a toolbar (address bar, back,
 * forward, stop, home, go/refresh, external launch, add custom portlet, RSS feed menu) and a
 * right-click menu. User input from the address bar editor, toolbar clicks and menu items is
 * turned into calls to Navigate or to the inner control. The inner control's WebPageChanged event
 * flows back through _internalWebBrowserControl_WebPageChanged. That handler updates the address
 * text, icon, feed menu, go/refresh state and throbber, then raises events for the host. The tool
 * fields are fetched by key after InitializeComponent, and the current user's privileges decide
 * which portlet and news item commands appear.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Infragistics.Practices.CompositeUI.WinForms;
using Infragistics.Win;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinToolbars;
using Microsoft.Practices.CompositeUI.SmartParts;
using TelveTro.Common.Glossary;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Web;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.Security;
using TelveTro.Common.Portlets.DataSource;
using TelveTro.Common.Portlets.Enumerations;
using TelveTro.Common.Portlets.Models;
using PortletStrings = TelveTro.Common.Portlets.Properties.Resources;

namespace TelveTro.Common.Portlets.Presentation
{
    #region Public Class - InternalWebBrowser
    /// <summary>
    /// A control that provides internal web browser support to the web browser smart part.
    /// </summary>
    [CLSCompliant(false)]
    public class InternalWebBrowser : UserControl, ITranslator
    {
        #region Private Members
        /// <summary>
        /// Decides what the address bar button and Enter key do. Go navigates to the typed text,
        /// and Refresh reloads the current Url. It becomes Refresh after each page change and goes
        /// back to Go as soon as the text is edited.
        /// </summary>
        private AddressBarEntryState _addressBarEntryState = AddressBarEntryState.Go;
        /// <summary>
        /// When false, the setter hides toolbar 0 and the context menu hides its toolbar-visibility
        /// item.
        /// </summary>
        private bool _allowAddressBarVisibility = true;
        /// <summary>
        /// Changed only through AddressBarVisible. The context menu check item and
        /// AllowAddressBarVisibility set the toolbar's visibility directly, so this value can
        /// differ from what is shown.
        /// </summary>
        private bool _addressBarVisible = false;
        private bool _historyNavigationVisible = true;
        private bool _allowNavigation = true;
        /// <summary>
        /// Root popup tool for RSS autodiscovery. Its children are rebuilt by
        /// LoadAutodiscoveryFeeds, one button per feed link found in the page.
        /// </summary>
        private PopupMenuTool _autodiscoveryFeedsPopupMenuTool;
        /// <summary>
        /// Set at the end of each WebPageChanged. LoadAutodiscoveryFeeds compares the new document
        /// URL against it, so the feed menu is rebuilt only when the URL actually differs.
        /// </summary>
        private string _lastNavigatedUrl;
        private ButtonTool _addCustomPortletButtonTool;
        private ButtonTool _backButtonTool;
        private ButtonTool _forwardButtonTool;
        /// <summary>
        /// Created in the constructor and hosted inside the address bar container tool. Members
        /// that read it assume that tool was found, because it stays null otherwise.
        /// </summary>
        private UltraTextEditor _addressBarEntryUltraTextEditor;
        private ButtonTool _addressBarEntryButtonTool;
        /// <summary>
        /// Animated busy indicator. While it is visible, each frame of its picture box is copied
        /// into the address bar image. Navigate shows it, and a non-blank page change hides it.
        /// </summary>
        private Throbber _throbber;
        private ButtonTool _stopButtonTool;
        private ButtonTool _homeButtonTool;
        /// <summary>
        /// Read only when the context menu opens. The add news item entry also needs a feed channel
        /// with no Url and the delete privilege.
        /// </summary>
        private bool _addNewsItemMenuItemVisible;
        /// <summary>
        /// Host-supplied menu whose items are mirrored into _contextMenuStrip when it is assigned.
        /// </summary>
        private ContextMenu _dashboardContextMenu;
        /// <summary>
        /// Makes Dispose release resources only on its first call.
        /// </summary>
        private bool _disposed;
        #endregion

        #region Designer Members
        private IContainer components;
        private SmartPartInfoProvider _smartPartInfoProvider;
        private UltraToolbarsManagerWorkspace _ultraToolbarsManager;
        private Panel WebBrowserPortlet_Fill_Panel;
        private UltraToolbarsDockArea _WebBrowserPortlet_Toolbars_Dock_Area_Left;
        private UltraToolbarsDockArea _WebBrowserPortlet_Toolbars_Dock_Area_Right;
        private UltraToolbarsDockArea _WebBrowserPortlet_Toolbars_Dock_Area_Top;
        private UltraToolbarsDockArea _WebBrowserPortlet_Toolbars_Dock_Area_Bottom;
        private InternalWebBrowserControl _internalWebBrowserControl;
        private System.Windows.Forms.ToolTip _toolTip;
        private ContextMenuStrip _contextMenuStrip;
        private ToolStripMenuItem _webBrowserToolBarVisibleToolStripMenuItem;
        private ToolStripMenuItem _backToolStripMenuItem;
        private ToolStripMenuItem _forwardToolStripMenuItem;
        private ToolStripMenuItem _addNewsItemToolStripMenuItem;
        private ToolStripMenuItem _refreshToolStripMenuItem;
        private ToolStripSeparator _dashboardContextMenuToolStripSeparator;
        private ToolStripMenuItem _printToolStripMenuItem;
        private ToolStripMenuItem _printPreviewToolStripMenuItem;
        private ToolStripMenuItem _markAllAsReadToolStripMenuItem;
        private ToolStripMenuItem _deleteNewsItemHistoryToolStripMenuItem;
        #endregion

        #region Public Events
        /// <summary>
        /// Occurs when an anchor tag is clicked and the value in href is the path to the file with the extension .zip and the file path contains the 'http' uri scheme.
        /// </summary>
        [Category("Action"),
        Description("Occurs when an anchor tag is clicked and the value in href is the path to the file with the extension .zip and the file path contains the 'http' uri scheme.")]
        public event EventHandler<AnchorElementWithCustomFormatFileEventArgs> AnchorWithCustomFormatFileClicked;

        /// <summary>
        /// Occurs after the entry in the address bar is changed.
        /// </summary>
        [Category("Action"),
        Description("Occurs after the entry in the address bar is changed.")]
        public event EventHandler<AddressBarEntryEventArgs> AddressBarEntryChanged;

        /// <summary>
        /// Occurs after the state of the entry in the address bar is changed.
        /// </summary>
        [Category("Action"),
        Description("Occurs after the state of the entry in the address bar is changed.")]
        public event EventHandler<AddressBarEntryStateEventArgs> AddressBarEntryStateChanged;

        /// <summary>
        /// Occurs when the mouse moves over an image.
        /// </summary>
        [Category("Action"),
        Description("Occurs when the mouse moves over an image.")]
        public event EventHandler ImageMouseOver;

        /// <summary>
        /// Occurs when an image is clicked.
        /// </summary>
        [Category("Action"),
        Description("Occurs when an image is clicked.")]
        public event EventHandler<HtmlElementEventArgs> ImageClicked;

        /// <summary>
        /// Occurs when the add custom portlet button is clicked.
        /// </summary>
        [Category("Action"),
        Description("Occurs when the add custom portlet button is clicked.")]
        public event EventHandler<WebBrowserPageEventArgs> AddCustomPortletButtonClicked;

        /// <summary>
        /// Occurs when the add news item menu item is clicked.
        /// </summary>
        [Category("Action"),
        Description("Occurs when the add news item menu item is clicked.")]
        public event EventHandler AddNewsItemMenuItemClicked;

        /// <summary>
        /// Occurs after the list of autodiscovery feeds is changed.
        /// </summary>
        [Category("Action"),
        Description("Occurs after the list of autodiscovery feeds is changed.")]
        public event EventHandler AutodiscoveryFeedsChanged;

        /// <summary>
        /// Occurs after the web page is changed.
        /// </summary>
        [Category("Action"),
        Description("Occurs after the web page is changed.")]
        public event EventHandler WebPageChanged;
        #endregion

        #region Constructor(s) and Destructor
        /// <summary>
        /// Initializes a new instance of the <see cref="InternalWebBrowser"/> class.
        /// </summary>
        public InternalWebBrowser()
        {
            // InitializeComponent must run first, because it creates the toolbar manager and the
            // tools that the following lines fetch by key. The as casts give null for a missing
            // key, and later members use these fields without checks.
            InitializeComponent();
            this._autodiscoveryFeedsPopupMenuTool = _ultraToolbarsManager.Tools["_autodiscoveryFeedsPopupMenuTool"] as PopupMenuTool;
            this._backButtonTool = _ultraToolbarsManager.Tools["_backButtonTool"] as ButtonTool;
            this._forwardButtonTool = _ultraToolbarsManager.Tools["_forwardButtonTool"] as ButtonTool;
            this._addressBarEntryButtonTool = _ultraToolbarsManager.Tools["_addressBarEntryButtonTool"] as ButtonTool;
            this._addCustomPortletButtonTool = _ultraToolbarsManager.Tools["_addCustomPortletButtonTool"] as ButtonTool;
            this._stopButtonTool = _ultraToolbarsManager.Tools["_stopButtonTool"] as ButtonTool;
            this._homeButtonTool = _ultraToolbarsManager.Tools["_homeButtonTool"] as ButtonTool;
            // Only the tooltip is set here. LoadAutodiscoveryFeeds later changes the caption and
            // the enabled state.
            this._autodiscoveryFeedsPopupMenuTool.SharedProps.ToolTipText = PortletStrings.FeedsUnavailableToViewText;

            // Keeps the back and forward toolbar buttons enabled in step with the inner control's
            // history. The designer starts both as disabled.
            _internalWebBrowserControl.CanGoBackChanged += new EventHandler(_internalWebBrowserControl_CanGoBackChanged);
            _internalWebBrowserControl.CanGoForwardChanged += new EventHandler(_internalWebBrowserControl_CanGoForwardChanged);

            // Make the address bar entry take up the space in the control container tool.
            ControlContainerTool addressBarEntryControlContainerTool = _ultraToolbarsManager.Tools["_addressBarEntryControlContainerTool"] as ControlContainerTool;
            if (null != addressBarEntryControlContainerTool)
            {
                // The editor is created in code and placed in the container tool. The container's
                // Spring setting in the designer lets it take up the toolbar's spare width.
                this._addressBarEntryUltraTextEditor = new SafeUltraTextEditor();
                addressBarEntryControlContainerTool.Control = this._addressBarEntryUltraTextEditor;
                addressBarEntryControlContainerTool.CanSetWidth = true;
                // ValueChanged turns Refresh back into Go and updates the caption. KeyPress
                // navigates on Enter or Tab. KeyDown handles Escape restore and Ctrl+A.
                _addressBarEntryUltraTextEditor.ValueChanged += _addressBarEntryUltraTextEditor_ValueChanged; ;
                _addressBarEntryUltraTextEditor.KeyPress += _addressBarEntryUltraTextEditor_KeyPress;
                _addressBarEntryUltraTextEditor.KeyDown += _addressBarEntryUltraTextEditor_KeyDown;
                // The height is pinned to the container tool. MaximumSize allows any width but
                // caps the height, so stretching only widens the editor.
                _addressBarEntryUltraTextEditor.Height = addressBarEntryControlContainerTool.Height;
                _addressBarEntryUltraTextEditor.MaximumSize = new Size(Int32.MaxValue, _addressBarEntryUltraTextEditor.Height);
                // Dropping an address onto the editor navigates to it (see the DragEnter and
                // DragDrop handlers).
                _addressBarEntryUltraTextEditor.AllowDrop = true;
                _addressBarEntryUltraTextEditor.DragEnter += _addressBarEntryUltraTextEditor_DragEnter;
                _addressBarEntryUltraTextEditor.DragDrop += _addressBarEntryUltraTextEditor_DragDrop;
            }

            // Find the throbber picture box and set its properties.
            this._throbber = new Throbber();
            // The throbber is not placed on this control. Its inner picture box is found by name,
            // and its frames are shown through the address bar image instead.
            PictureBox pictureBox = this._throbber.Controls["_pictureBox"] as PictureBox;
            if (null != pictureBox)
            {
                // Zoom plus a maximum square of the toolbar's height keeps each frame no taller
                // than toolbar 0.
                pictureBox.SizeMode = PictureBoxSizeMode.Zoom;
                // Every invalidation, meaning a new animation frame, copies the image into the
                // address bar while the box is visible.
                pictureBox.Invalidated += new InvalidateEventHandler(throbberPictureBox_Invalidated);
                pictureBox.MaximumSize = new Size(_ultraToolbarsManager.Toolbars[0].Height, _ultraToolbarsManager.Toolbars[0].Height);
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the entry displayed in the address bar.
        /// </summary>
        [Category("Appearance"),
        Description("The entry displayed in the address bar.")]
        public string AddressBarEntry
        {
            // Setting the text fires ValueChanged, which switches Refresh to Go, updates the
            // caption and raises AddressBarEntryChanged.
            get => _addressBarEntryUltraTextEditor.Text;
            set => _addressBarEntryUltraTextEditor.Text = value;
        }

        /// <summary>
        /// Fires the event AnchorWithCustomFormatFileClick if true.  Setting this to true will add event handlers for all the anchor tags on the html document that gets loaded and is resource intensive.
        /// </summary>
        [Category("Behavior"),
        Description("Fires the event AnchorWithCustomFormatFileClick if true. Setting this to true will add event handlers for all the anchor tags on the html document that gets loaded and is resource intensive."),
        DefaultValue(false)]
        public bool EnableAnchorWithCustomFormatFileClickEvent
        {
            get => _internalWebBrowserControl.EnableAnchorWithCustomFormatFileClickEvent;
            set => _internalWebBrowserControl.EnableAnchorWithCustomFormatFileClickEvent = value;
        }

        /// <summary>
        /// Suppresses the default click behavior of an html anchor element.  Used in conjuction with AnchorWithCustomFormatFileClick event.
        /// </summary>
        [Category("Behavior"),
        Description("Suppresses the default click behavior of an html anchor element. Used in conjuction with AnchorWithCustomFormatFileClick event."),
        DefaultValue(false)]
        public bool SuppressDownloadWhenAnchorClicked
        {
            get => _internalWebBrowserControl.SuppressDownloadWhenAnchorClicked;
            set => _internalWebBrowserControl.SuppressDownloadWhenAnchorClicked = value;
        }

        /// <summary>
        /// Indicates whether the address bar can be visible.
        /// </summary>
        [Category("Behavior"),
        Description("Indicates whether the address bar can be visible."),
        DefaultValue(true)]
        public bool AllowAddressBarVisibility
        {
            get => _allowAddressBarVisibility;
            set
            {
                // Setting false hides toolbar 0 at once. Setting true does not show it;
                // AddressBarVisible or the context menu item must do that.
                _allowAddressBarVisibility = value;
                if (!_allowAddressBarVisibility)
                    _ultraToolbarsManager.Toolbars[0].Visible = false;
            }
        }

        /// <summary>
        /// Indicates whether the back and forward buttons can be visible.
        /// </summary>
        [Category("Behavior"),
        Description("Indicates whether the back and forward buttons can be visible."),
        DefaultValue(true)]
        public bool HistoryNavigationVisible
        {
            get => _historyNavigationVisible;
            set
            {
                // Assigning the current value again does nothing.
                if (_historyNavigationVisible != value)
                {
                    _historyNavigationVisible = value;

                    // This condition reduces to: always hide the toolbar buttons, but show them
                    // only when AllowAddressBarVisibility is true. For example, with
                    // AllowAddressBarVisibility false, setting true leaves the buttons hidden
                    // while the menu items below become visible.
                    if (!_historyNavigationVisible || (_historyNavigationVisible && _allowAddressBarVisibility))
                    {
                        this._backButtonTool.SharedProps.Visible = value;
                        this._forwardButtonTool.SharedProps.Visible = value;
                    }

                    // The context menu's back and forward items follow the value whatever the
                    // address bar setting is.
                    _backToolStripMenuItem.Visible = value;
                    _forwardToolStripMenuItem.Visible = value;
                }
            }
        }

        /// <summary>
        /// Indicates whether the address bar is visible.
        /// </summary>
        [Category("Behavior"),
        Description("Indicates whether the address bar is visible."),
        DefaultValue(false)]
        public bool AddressBarVisible
        {
            get => _addressBarVisible;
            set
            {
                // Only a real change touches toolbar 0. If the context menu hid the toolbar, this
                // field can still be true, and setting true again changes nothing.
                if (_addressBarVisible != value)
                {
                    _addressBarVisible = value;
                    _ultraToolbarsManager.Toolbars[0].Visible = value;
                }
            }
        }

        /// <summary>
        /// Indicates whether the address bar entry is read only.
        /// </summary>
        [Category("Behavior"),
        Description("Indicates whether the address bar entry is read only."),
        DefaultValue(false)]
        public bool AddressBarEntryReadOnly
        {
            get => _addressBarEntryUltraTextEditor.ReadOnly;
            set => _addressBarEntryUltraTextEditor.ReadOnly = value;
        }

        /// <summary>
        /// Gets the URL of the current document. 
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Uri Url => _internalWebBrowserControl.Url;

        /// <summary>
        /// Indicates whether the user can navigate away from the URL of the current document.
        /// </summary>
        [Category("Behavior"),
        Description("Indicates whether the user can navigate away from the URL of the current document."),
        DefaultValue(true)]
        public bool AllowNavigation
        {
            get => _allowNavigation;
            set => _allowNavigation = value;
        }

        /// <summary>
        /// Indicates whether the button to add a custom portlet is visible.
        /// </summary>
        [Category("Behavior"),
        Description("Indicates whether the button to add a custom portlet is visible."),
        DefaultValue(false)]
        public bool AddCustomPortletButtonVisible
        {
            get => _addCustomPortletButtonTool.SharedProps.Visible;
            set
            {
                // In the designer no data service is consulted, and the value applies as given.
                if (DesignMode)
                {
                    _addCustomPortletButtonTool.SharedProps.Visible = value;
                    return;
                }

                // At run time the button shows only if requested and the user holds both the view
                // and add custom-portlet privileges. For example, true with only the view
                // privilege leaves it hidden.
                AuthorizationToken authorizationToken = CommonServiceManager.CurrentDataService.Authorization;
                _addCustomPortletButtonTool.SharedProps.Visible = value &&
                    authorizationToken.Privileges.HasRole(CommonPrivilege.Setup_CustPort_View) && 
                    authorizationToken.Privileges.HasRole(CommonPrivilege.Setup_CustPort_Add);
            }
        }

        /// <summary>
        /// Indicates whether the menu item for adding news items is visible.
        /// </summary>
        [Category("Behavior"),
        Description("Indicates whether the menu item for adding news items is visible."),
        DefaultValue(false)]
        public bool AddNewsItemMenuItemVisible
        {
            get => _addNewsItemMenuItemVisible;
            set => _addNewsItemMenuItemVisible = value;
        }

        /// <summary>
        /// Indicates whether frames are supported for display.
        /// </summary>
        [Category("Behavior"),
        Description("Indicates whether frames are supported for display."),
        DefaultValue(true)]
        public bool FramesSupported
        {
            get => _internalWebBrowserControl.FramesSupported;
            set => _internalWebBrowserControl.FramesSupported = value;
        }

        /// <summary>
        /// Gets the autodiscovery feeds pop up menu tool.
        /// </summary>
        public PopupMenuTool AutodiscoveryFeedsPopupMenuTool => this._autodiscoveryFeedsPopupMenuTool;

        /// <summary>
        /// Gets or sets the dashboard context menu.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ContextMenu DashboardContextMenu
        {
            get => _dashboardContextMenu;
            set
            {
                // The value is stored even when null. A null assignment returns before touching
                // the menu strip, so items mirrored earlier stay.
                _dashboardContextMenu = value;

                if (value == null)
                    return;

                // Separates the built-in commands from the mirrored dashboard items.
                _dashboardContextMenuToolStripSeparator.Visible = true;

                // Items are appended on each assignment. Nothing here removes those added by an
                // earlier assignment.
                foreach (MenuItem dashboardPanelsMenuItem in _dashboardContextMenu.MenuItems)
                {
                    // Copied to a local so each click lambda captures its own menu item.
                    var tempDashboardPanelsMenuItem = dashboardPanelsMenuItem;
                    ToolStripItem menuItem;

                    // A MenuItem whose text is "-" is a separator in the older menu model, so it
                    // maps to a ToolStripSeparator.
                    if (tempDashboardPanelsMenuItem.Text == "-")
                    {
                        menuItem = new ToolStripSeparator();
                    }
                    else
                    {
                        // The Tag keeps the source MenuItem so PerformTranslation can refresh the
                        // text from it.
                        menuItem = new ToolStripMenuItem(tempDashboardPanelsMenuItem.Text)
                        {
                            Tag = tempDashboardPanelsMenuItem
                        };
                        // Clicking forwards to the source item through PerformClick, so the host's
                        // handlers run unchanged.
                        menuItem.Click += (sender, args) => { tempDashboardPanelsMenuItem.PerformClick(); };
                    }

                    _contextMenuStrip.Items.Add(menuItem);
                }
            }
        }

        /// <summary>
        /// Passed straight through to the inner control, including null.
        /// </summary>
        public Size? PopupWindowSize
        {
            get => _internalWebBrowserControl.PopupWindowSize;
            set => _internalWebBrowserControl.PopupWindowSize = value;
        }
        #endregion
        #region Public Method(s)
        /// <summary>
        /// Indicates that the web browser should go home.
        /// </summary>
        public void GoHome()
        {
            _internalWebBrowserControl.GoHome();
        }

        /// <summary>
        /// Navigates to the URL with the state specified.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <param name="urlEntryState">State of the URL entry.</param>
        public void Navigate(string address, AddressBarEntryState urlEntryState)
        {
            // A null or empty address navigates the inner control to an empty string and returns
            // before the throbber is shown.
            if (String.IsNullOrEmpty(address))
            {
                _internalWebBrowserControl.Navigate(String.Empty);
                return;
            }
            // The throbber appears before navigation starts. WebPageChanged hides it once a
            // non-blank page arrives.
            this._throbber.Visible = true;

            // In Go state the address is loaded. In Refresh state the address is ignored and the
            // current Url is reloaded, and nothing happens if there is no Url. Refresh state only
            // holds while the text still matches the loaded page, because any edit switches it to
            // Go.
            if (urlEntryState == AddressBarEntryState.Go)
            {
                _internalWebBrowserControl.Navigate(address);
            }
            else
            {
                if (_internalWebBrowserControl.Url != null)
                    _internalWebBrowserControl.Navigate(_internalWebBrowserControl.Url.ToString());
            }
        }

        /// <summary>
        /// Navigates to the specified feed channel model.
        /// </summary>
        /// <param name="feedChannel">The feed channel model to navigate to.</param>
        public void Navigate(FeedChannelModel feedChannel)
        {
            // The inner control renders the feed channel model. Only this class's WebPageChanged
            // handling updates the address bar afterwards.
            _internalWebBrowserControl.Navigate(feedChannel);
        }

        /// <summary>
        /// Changes the title of the feed channel.
        /// </summary>
        /// <param name="title">The title.</param>
        public void ChangeFeedChannelTitle(string title)
        {
            // Does nothing unless a feed channel is currently displayed.
            if (_internalWebBrowserControl.FeedChannel != null)
            {
                _internalWebBrowserControl.ChangeFeedChannelTitle(title);
            }
        }

        /// <summary>
        /// Clears the history of the web browser.
        /// </summary>
        public void ClearHistory()
        {
            _internalWebBrowserControl.ClearHistory();
        }

        /// <summary>
        /// Gets the document's title.
        /// </summary>
        public string DocumentTitle => _internalWebBrowserControl.DocumentTitle;

        /// <summary>
        /// Performs necessary translation.
        /// </summary>
        public void PerformTranslation()
        {
            // Toolbar 0 is the only toolbar that InitializeComponent adds.
            UltraToolbar webBrowserToolBar = _ultraToolbarsManager.Toolbars[0];
            webBrowserToolBar.Text = PortletStrings.InternalWebBrowser_WebBrowserToolBar;
            _backButtonTool.SharedProps.Caption = PortletStrings.InternalWebBrowser_BackButton;
            _forwardButtonTool.SharedProps.Caption = PortletStrings.InternalWebBrowser_ForwardButton;
            _addressBarEntryButtonTool.SharedProps.Caption = PortletStrings.InternalWebBrowser_GoButton;
            _stopButtonTool.SharedProps.Caption = PortletStrings.InternalWebBrowser_StopButton;
            _homeButtonTool.SharedProps.Caption = PortletStrings.InternalWebBrowser_HomeButton;
            _addCustomPortletButtonTool.SharedProps.ToolTipText = PortletStrings.InternalWebBrowser_AddCustomPortletToolTip;
            // The external launch tool has no field, so it is fetched by key from the toolbar.
            webBrowserToolBar.Tools["_launchExternalBrowserButtonTool"].SharedProps.Caption = PortletStrings.InternalWebBrowser_ShowExternalBrowserButton;

            // Translate context menu items.
            _webBrowserToolBarVisibleToolStripMenuItem.Text = PortletStrings.InternalWebBrowser_WebBrowserToolBar;
            _backToolStripMenuItem.Text = PortletStrings.InternalWebBrowser_BackButton;
            _forwardToolStripMenuItem.Text = PortletStrings.InternalWebBrowser_ForwardButton;
            _addNewsItemToolStripMenuItem.Text = PortletStrings.InternalWebBrowser_AddNewsItem;
            _markAllAsReadToolStripMenuItem.Text = PortletStrings.InternalWebBrowser_MarkAllAsRead;
            _printToolStripMenuItem.Text = PortletStrings.InternalWebBrowser_Print;
            _printPreviewToolStripMenuItem.Text = PortletStrings.InternalWebBrowser_PrintPreview;
            _refreshToolStripMenuItem.Text = PortletStrings.InternalWebBrowser_Refresh;
            _deleteNewsItemHistoryToolStripMenuItem.Text = PortletStrings.InternalWebBrowser_DeleteNewsItemHistory;

            // Translate dashboard portlet items.
            foreach (object item in _contextMenuStrip.Items)
            {
                if (item is ToolStripMenuItem menuItem)
                {
                    if (menuItem.Tag is MenuItem tagItem)
                        menuItem.Text = tagItem.Text;
                }
            }
        }
        #endregion
        #region Protected Methods

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.UserControl"></see> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // A repeated call returns here, so the throbber and editor are disposed only once.
            if (_disposed)
                return;

            if (disposing)
            {
                // The throbber and the editor are created with new rather than through components,
                // so they are disposed explicitly.
                _throbber?.Dispose();
                _addressBarEntryUltraTextEditor?.Dispose();
                // Only the reference is dropped. The host's menu itself is not disposed here.
                _dashboardContextMenu = null;
                components?.Dispose();
            }

            // The flag is set before base.Dispose, which may dispose child controls.
            _disposed = true;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Raises the <see cref="System.Windows.Forms.Control.Load"/> event.
        /// </summary>
        /// <param name="e">An <see cref="System.EventArgs"/> containing the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            // At load the custom portlet button is checked again against the current token. A
            // visible button is hidden if either the view or the add privilege is missing. This is
            // skipped in the designer or when there is no token.
            if (!DesignMode)
            {
                AuthorizationToken authToken = CommonServiceManager.CurrentDataService.Authorization;
                if (null != authToken)
                {
                    if (_addCustomPortletButtonTool.SharedProps.Visible)
                    {
                        if (!authToken.Privileges.HasRole(CommonPrivilege.Setup_CustPort_View) ||
                            !authToken.Privileges.HasRole(CommonPrivilege.Setup_CustPort_Add))
                        {
                            _addCustomPortletButtonTool.SharedProps.Visible = false;
                        }
                    }
                }
            }

            // The base call raises the Load event after the button's visibility is settled.
            base.OnLoad(e);
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Notifies that the address bar entry changed.
        /// </summary>
        private void NotifyAddressBarEntryChanged()
        {
            // Sends the editor's current text with the event.
            AddressBarEntryChanged?.Invoke(this, new AddressBarEntryEventArgs(_addressBarEntryUltraTextEditor.Text));
        }

        /// <summary>
        /// Notifies the add custom portlet button clicked.
        /// </summary>
        private void NotifyAddCustomPortletButtonClicked()
        {
            // Packs the document title, URL text and page type into a WebBrowserPage. The inner
            // control's Url must be non-null here because ToString is called on it.
            AddCustomPortletButtonClicked?.Invoke(this,
                new WebBrowserPageEventArgs(new WebBrowserPage(_internalWebBrowserControl.DocumentTitle,
                    _internalWebBrowserControl.Url.ToString(), _internalWebBrowserControl.PageType)));
        }

        /// <summary>
        /// Updates the address bar entry state.
        /// </summary>
        /// <param name="addressBarEntryState">State of the address bar entry.</param>
        private void UpdateAddressBarEntryState(AddressBarEntryState addressBarEntryState)
        {
            // Any state other than Go is treated as Refresh. The button icon and the field are
            // updated, then the event reports the state that was passed in.
            if (addressBarEntryState == AddressBarEntryState.Go)
            {
                _addressBarEntryButtonTool.SharedProps.AppearancesSmall.Appearance.Image = Properties.Resources.BrowserGo16x16;
                _addressBarEntryState = AddressBarEntryState.Go;
            }
            else
            {
                _addressBarEntryButtonTool.SharedProps.AppearancesSmall.Appearance.Image = Properties.Resources.BrowserRefresh16x16;
                _addressBarEntryState = AddressBarEntryState.Refresh;
            }

            AddressBarEntryStateChanged?.Invoke(this, new AddressBarEntryStateEventArgs(addressBarEntryState));
        }

        /// <summary>
        /// Updates the address bar entry caption.
        /// </summary>
        private void UpdateAddressBarEntryCaption()
        {
            // Example: in Go state with empty text the caption is GoText; with text it is GoToText
            // formatted with that text. In Refresh state it is RefreshText formatted with the
            // text.
            switch (_addressBarEntryState)
            {
                case AddressBarEntryState.Refresh:
                    _addressBarEntryButtonTool.SharedProps.Caption = StringFormatter.Format(PortletStrings.RefreshText, _addressBarEntryUltraTextEditor.Text);
                    break;
                case AddressBarEntryState.Go:
                    _addressBarEntryButtonTool.SharedProps.Caption = _addressBarEntryUltraTextEditor.Text.Length == 0 ? 
                        PortletStrings.GoText : StringFormatter.Format(PortletStrings.GoToText, _addressBarEntryUltraTextEditor.Text);
                    break;
            }
        }

        /// <summary>
        /// Updates the address bar entry image.
        /// </summary>
        private void UpdateAddressBarEntryImage()
        {
            // Precedence: a file URL gets the folder icon; any encryption level other than
            // Insecure or Unknown gets the lock; otherwise a favicon is used. The favicon comes
            // from the page's document, or from the URL when a feed channel is shown. Url must be
            // non-null.
            if (_internalWebBrowserControl.Url.IsFile)
            {
                _addressBarEntryUltraTextEditor.Appearance.Image = Properties.Resources.BrowserFolder16x16;
            }
            else if (_internalWebBrowserControl.EncryptionLevel != WebBrowserEncryptionLevel.Insecure
                && _internalWebBrowserControl.EncryptionLevel != WebBrowserEncryptionLevel.Unknown)
            {
                _addressBarEntryUltraTextEditor.Appearance.Image = Properties.Resources.BrowserEncryptionLock16x16;
            }
            else
            {
                if (_internalWebBrowserControl.FeedChannel == null)
                {
                    _addressBarEntryUltraTextEditor.Appearance.Image =
                        FavIconSource.Instance.BitmapFromHtmlDocument(_internalWebBrowserControl.Document);
                }
                else
                {
                    // Use default favIcon since this is a news item.
                    _addressBarEntryUltraTextEditor.Appearance.Image =
                        FavIconSource.Instance.BitmapFromUrl(_internalWebBrowserControl.Url);
                }
            }
        }

        /// <summary>
        /// Loads the autodiscovery feeds.
        /// </summary>
        /// <param name="document">The document.</param>
        private void LoadAutodiscoveryFeeds(HtmlDocument document)
        {
            // The menu is rebuilt only when the document URL differs from the previous page.
            // Reloading the same URL keeps the existing menu and raises no
            // AutodiscoveryFeedsChanged.
            string documentUrl = document.Url.ToString();
            if ((null == _lastNavigatedUrl) || (_lastNavigatedUrl != documentUrl))
            {
                // Clearing the popup's children leaves the feed tools registered in the manager.
                // The loop below removes them there too, so their keys can be reused.
                this._autodiscoveryFeedsPopupMenuTool.Tools.Clear();

                // Remove all of the old menu items.
                for (int index = _ultraToolbarsManager.Tools.Count - 1; index >= 0; index--)
                {
                    ButtonTool button = _ultraToolbarsManager.Tools[index] as ButtonTool;
                    if ((null != button) && (button.Key.StartsWith("_feedButtonTool", StringComparison.Ordinal)))
                    {
                        _ultraToolbarsManager.Tools.Remove(button);
                    }
                }

                // Add the new menu items.
                int id = 0;
                string baseUrl = document.Url.Scheme + Uri.SchemeDelimiter + document.Url.Host;
                foreach (HtmlElement element in document.GetElementsByTagName("link"))
                {
                    // Only link elements with type application/rss+xml and rel alternate count,
                    // compared without regard to case. Other feed types are not matched.
                    if ((String.Equals(element.GetAttribute("type"), "application/rss+xml", StringComparison.OrdinalIgnoreCase))
                        && (String.Equals(element.GetAttribute("rel"), "alternate", StringComparison.OrdinalIgnoreCase)))
                    {
                        string title = element.GetAttribute("title");
                        string url = element.GetAttribute("href");
                        // Absolute hrefs, and hrefs that do not parse as a URI, are kept as
                        // written.
                        if (Uri.TryCreate(url, UriKind.RelativeOrAbsolute, out Uri uri) && (!uri.IsAbsoluteUri))
                        {
                            StringBuilder fullUrl = new StringBuilder();
                            fullUrl.Append(baseUrl);
                            fullUrl.Append(url);
                            url = fullUrl.ToString();
                        }

                        // Keys run _feedButtonTool0, _feedButtonTool1 and so on in document order.
                        // The removal loop and ToolClick recognize feed tools by this prefix. Each
                        // tool is registered with the manager as well as added to the popup.
                        ButtonTool feedButtonTool = new ButtonTool("_feedButtonTool" + id++);
                        _ultraToolbarsManager.Tools.Add(feedButtonTool);
                        _autodiscoveryFeedsPopupMenuTool.Tools.Add(feedButtonTool);
                        // The feed URL is stored in the tooltip, and ToolClick navigates to that
                        // value.
                        feedButtonTool.SharedProps.ToolTipText = url;
                        feedButtonTool.SharedProps.Caption = title;
                    }
                }

                // Update the properties of the pop up menu.
                if (this._autodiscoveryFeedsPopupMenuTool.Tools.Count == 0)
                {
                    // With no feeds found the popup is disabled and shows the unavailable caption.
                    // Otherwise it is enabled with the available caption.
                    this._autodiscoveryFeedsPopupMenuTool.SharedProps.Enabled = false;
                    this._autodiscoveryFeedsPopupMenuTool.SharedProps.Caption = PortletStrings.FeedsUnavailableToViewText;
                }
                else
                {
                    this._autodiscoveryFeedsPopupMenuTool.SharedProps.Enabled = true;
                    this._autodiscoveryFeedsPopupMenuTool.SharedProps.Caption = PortletStrings.FeedsAvailableToViewText;
                }

                // Raised only when the menu was actually rebuilt.
                AutodiscoveryFeedsChanged?.Invoke(this,EventArgs.Empty);
            }
        }

        /// <summary>
        /// Refreshes the internal web browser.
        /// </summary>
        private void RefreshInternalWebBrowser()
        {
            // A feed channel with no Url is rendered again from its model. Otherwise the current
            // Url is reloaded through Navigate in Go state, which also shows the throbber. If
            // there is no Url, nothing happens.
            if (_internalWebBrowserControl.FeedChannel != null && string.IsNullOrEmpty(_internalWebBrowserControl.FeedChannel.Url))
            {                
                Navigate(_internalWebBrowserControl.FeedChannel);
            }
            else
            {
                if (_internalWebBrowserControl.Url != null)
                    Navigate(_internalWebBrowserControl.Url.ToString(), AddressBarEntryState.Go);
            }
        }

        /// <summary>
        /// Called when the internal web browser control's web page changes.
        /// </summary>
        private void _internalWebBrowserControl_WebPageChanged(object sender, EventArgs e)
        {
            // A blank page with no feed channel resets the address bar, its icon, the go state and
            // the feed menu. Clearing the text fires ValueChanged, which raises
            // AddressBarEntryChanged. This branch does not change the throbber.
            if ((_internalWebBrowserControl.FeedChannel == null) && (_internalWebBrowserControl.Url.ToString() == "about:blank"))
            {
                _addressBarEntryUltraTextEditor.Text = String.Empty;
                _addressBarEntryUltraTextEditor.Appearance.Image = null;
                UpdateAddressBarEntryState(AddressBarEntryState.Go);
                UpdateAddressBarEntryCaption();
                _autodiscoveryFeedsPopupMenuTool.Tools.Clear();
                _autodiscoveryFeedsPopupMenuTool.SharedProps.Enabled = false;
            }
            else
            {
                if (_internalWebBrowserControl.Url.IsFile)
                {
                    string uri = _internalWebBrowserControl.Url.ToString();
                    if (uri.StartsWith("file:///", StringComparison.OrdinalIgnoreCase))
                        uri = uri.Substring("file:///".Length);
                    _addressBarEntryUltraTextEditor.Text = uri.Replace("/","\\");
                    _autodiscoveryFeedsPopupMenuTool.SharedProps.Visible = false;
                    _stopButtonTool.SharedProps.Visible = false;
                    _homeButtonTool.SharedProps.Visible = false;
                }
                else
                {
                    _autodiscoveryFeedsPopupMenuTool.SharedProps.Visible = true;
                    _stopButtonTool.SharedProps.Visible = true;
                    _homeButtonTool.SharedProps.Visible = true;
                    // Setting the text fires ValueChanged first, which turns Refresh into Go. The
                    // check below then sets Refresh, so after every non-blank page change the
                    // state is Refresh.
                    _addressBarEntryUltraTextEditor.Text = _internalWebBrowserControl.Url.ToString();
                }

                // Update the image of the web browser.
                UpdateAddressBarEntryImage();

                // Load the auto-discovered RSS feeds.
                if (_internalWebBrowserControl.Document != null)
                    LoadAutodiscoveryFeeds(_internalWebBrowserControl.Document);
                else
                {
                    _autodiscoveryFeedsPopupMenuTool.Tools.Clear();
                    _autodiscoveryFeedsPopupMenuTool.SharedProps.Enabled = false;
                }

                // This runs after UpdateAddressBarEntryImage and LoadAutodiscoveryFeeds.
                // LoadAutodiscoveryFeeds still sees the previous _lastNavigatedUrl because that
                // field is only updated further down.
                if (_addressBarEntryState == AddressBarEntryState.Go)
                {
                    UpdateAddressBarEntryState(AddressBarEntryState.Refresh);
                    UpdateAddressBarEntryCaption();
                }
                // This notification is sent in addition to the one from ValueChanged, so listeners
                // can receive AddressBarEntryChanged twice for one page.
                NotifyAddressBarEntryChanged();

                // Once the throbber is hidden, its Invalidated handler stops copying frames over
                // the address bar image.
                this._throbber.Visible = false;
            }

            // Recorded in both branches, after the feed comparison above has used the previous
            // value.
            _lastNavigatedUrl = _internalWebBrowserControl.Url.ToString();

            // Raised last, so hosts see the address bar, state and feed menu already updated.
            WebPageChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called when the mouse hovers over an image.
        /// </summary>
        private void _internalWebBrowserControl_ImageMouseOver(object sender, EventArgs e)
        {
            // Re-raised with the inner control as sender, not this control.
            ImageMouseOver?.Invoke(sender, e);
        }

        /// <summary>
        /// Called when an image is clicked.
        /// </summary>
        private void _internalWebBrowserControl_ImageClick(object sender, HtmlElementEventArgs e)
        {
            // Passes the inner control's sender and element arguments through unchanged.
            ImageClicked?.Invoke(sender, e);
        }

        /// <summary>
        /// Called when an anchor is clicked.
        /// </summary>
        private void _internalWebBrowserControl_AnchorClick(object sender, AnchorElementWithCustomFormatFileEventArgs e)
        {
            // Passes the inner control's sender and arguments through unchanged.
            AnchorWithCustomFormatFileClicked?.Invoke(sender, e);
        }

        /// <summary>
        /// Called when can go back changed.
        /// </summary>
        private void _internalWebBrowserControl_CanGoBackChanged(object sender, EventArgs e)
        {
            // Runs whenever the inner control reports a change, keeping the toolbar button in step
            // with the history.
            _backButtonTool.SharedProps.Enabled = _internalWebBrowserControl.CanGoBack;
        }

        /// <summary>
        /// Called when can go forward changed.
        /// </summary>
        private void _internalWebBrowserControl_CanGoForwardChanged(object sender, EventArgs e)
        {
            _forwardButtonTool.SharedProps.Enabled = _internalWebBrowserControl.CanGoForward;
        }

        /// <summary>
        /// Called when the value in the address bar entry changes.
        /// </summary>
        private void _addressBarEntryUltraTextEditor_ValueChanged(object sender, EventArgs e)
        {
            // Any edit turns Refresh into Go, so the button and Enter then navigate to the typed
            // text.
            if (_addressBarEntryState == AddressBarEntryState.Refresh)
                UpdateAddressBarEntryState(AddressBarEntryState.Go);
            UpdateAddressBarEntryCaption();
            NotifyAddressBarEntryChanged();
        }

        /// <summary>
        /// Called when a key on the address bar entry is pressed.
        /// </summary>
        private void _addressBarEntryUltraTextEditor_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Tab navigates as well as Enter, using the current state, which is Go after any edit.
            if ((e.KeyChar == (Char)Keys.Return) || (e.KeyChar == (Char)Keys.Tab))
            {
                // Show the wait cursor.
                this.Cursor = Cursors.WaitCursor;

                Navigate(_addressBarEntryUltraTextEditor.Text, _addressBarEntryState);
            }
        }

        /// <summary>
        /// Called when a key on the address bar entry is pressed down.
        /// </summary>
        private void _addressBarEntryUltraTextEditor_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape on an empty box restores the current URL. Ctrl+A selects all the text.
            if ((e.KeyCode == Keys.Escape) && String.IsNullOrEmpty(_addressBarEntryUltraTextEditor.Text) && (_internalWebBrowserControl.Url != null))
            {
                _addressBarEntryUltraTextEditor.Text = _internalWebBrowserControl.Url.ToString();
            }
            if (e.Control && e.KeyCode == Keys.A)
            {
                _addressBarEntryUltraTextEditor.SelectionStart = 0;
                _addressBarEntryUltraTextEditor.SelectionLength = _addressBarEntryUltraTextEditor.Text.Length;
            }
        }

        /// <summary>
        /// Called when something is dragged over the address bar entry.
        /// </summary>
        private static void _addressBarEntryUltraTextEditor_DragEnter(object sender, DragEventArgs e)
        {
            // Copy is offered only when the data holds an address and the source allows copying.
            // Otherwise Effect is left unchanged and the drop is not accepted.
            if (DragAndDropAddressHandler.ContainsAddress(e.Data) && (e.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy)
            {
                e.Effect = DragDropEffects.Copy;
            }
        }

        /// <summary>
        /// Called when something is dropped onto the address bar entry.
        /// </summary>
        private void _addressBarEntryUltraTextEditor_DragDrop(object sender, DragEventArgs e)
        {
            // A null result means no address was found. Setting the text switches the state to Go
            // before navigating.
            string inputAddress = DragAndDropAddressHandler.GetAddress(e.Data);
            if (inputAddress != null)
            {
                _addressBarEntryUltraTextEditor.Text = inputAddress;
                Navigate(inputAddress, AddressBarEntryState.Go);
            }
        }

        /// <summary>
        /// Called when the throbber picture box is invalidated.
        /// </summary>
        private void throbberPictureBox_Invalidated(object sender, InvalidateEventArgs e)
        {
            // Frames are copied only while the picture box is visible, so a hidden throbber leaves
            // the page icon in place.
            if (sender is PictureBox pictureBox && pictureBox.Visible)
            {
                _addressBarEntryUltraTextEditor.Appearance.Image = pictureBox.Image;
            }
        }

        /// <summary>
        /// Called when an ultra toolbars manager tool is clicked.
        /// </summary>
        private void ultraToolbarsManager_ToolClick(object sender, ToolClickEventArgs e)
        {
            // Feed tools are matched by key prefix first and navigate to the URL stored in their
            // tooltip.
            if (e.Tool.Key.StartsWith("_feedButtonTool", StringComparison.Ordinal))
            {
                Navigate(e.Tool.SharedProps.ToolTipText, AddressBarEntryState.Go);
            }
            else
            {
                switch (e.Tool.Key)
                {
                    // Clicking the main part of the segmented popup opens the first feed. It reads
                    // Tools[0], which exists only when feeds were found; the popup is disabled
                    // otherwise.
                    case "_autodiscoveryFeedsPopupMenuTool":
                        Navigate(_autodiscoveryFeedsPopupMenuTool.Tools[0].SharedProps.ToolTipText, AddressBarEntryState.Go);
                        break;
                    case "_addCustomPortletButtonTool":
                        NotifyAddCustomPortletButtonClicked();
                        break;
                    case "_backButtonTool":
                        if (_internalWebBrowserControl.CanGoBack)
                            _internalWebBrowserControl.GoBack();
                        break;
                    case "_forwardButtonTool":
                        if (_internalWebBrowserControl.CanGoForward)
                            _internalWebBrowserControl.GoForward();
                        break;
                    // Goes to the typed text or reloads, depending on _addressBarEntryState.
                    case "_addressBarEntryButtonTool":
                        Navigate(_addressBarEntryUltraTextEditor.Text, _addressBarEntryState);
                        break;
                    case "_stopButtonTool":
                        _internalWebBrowserControl.Stop();
                        break;
                    case "_homeButtonTool":
                        _internalWebBrowserControl.GoHome();
                        break;
                    case "_launchExternalBrowserButtonTool":
                        // Launches the address bar text, which may differ from the loaded page if
                        // it was edited.
                        ExternalWebBrowser.Launch(_addressBarEntryUltraTextEditor.Text);
                        break;
                }
            }
        }
        #endregion

        #region Context Menu Event Handlers
        /// <summary>
        /// Called when the context menu is opening.
        /// </summary>
        private void _contextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            // Menu state is recomputed on every opening. The news item entries are hidden first
            // and shown again only under the feed channel conditions below.
            _backToolStripMenuItem.Enabled = _internalWebBrowserControl.CanGoBack;
            _forwardToolStripMenuItem.Enabled = _internalWebBrowserControl.CanGoForward;
            _webBrowserToolBarVisibleToolStripMenuItem.Checked = _ultraToolbarsManager.Toolbars[0].Visible;
            _webBrowserToolBarVisibleToolStripMenuItem.Visible = _allowAddressBarVisibility;
            _addNewsItemToolStripMenuItem.Visible = false;
            _markAllAsReadToolStripMenuItem.Visible = false;
            _deleteNewsItemHistoryToolStripMenuItem.Visible = false;

            // With a feed channel shown, "mark all as read" is always visible. Delete history
            // needs a channel Url and the delete privilege. Add news item needs
            // AddNewsItemMenuItemVisible, a channel without a Url and the delete privilege.
            if (_internalWebBrowserControl.FeedChannel != null)
            {
                var authToken = CommonServiceManager.CurrentDataService.Authorization;
                _markAllAsReadToolStripMenuItem.Visible = true;

                if (!string.IsNullOrEmpty(_internalWebBrowserControl.FeedChannel.Url) && 
                    authToken.Privileges.HasRole(CommonPrivilege.Setup_CustPort_Delete))
                {
                    _deleteNewsItemHistoryToolStripMenuItem.Visible = true;
                }

                if (_addNewsItemMenuItemVisible && string.IsNullOrEmpty(_internalWebBrowserControl.FeedChannel.Url) &&
                    authToken.Privileges.HasRole(CommonPrivilege.Setup_CustPort_Delete))
                {
                    _addNewsItemToolStripMenuItem.Visible = true;
                }
            }
        }

        /// <summary>
        /// Called when the web browser tool bar visibility changes.
        /// </summary>
        private void _webBrowserToolBarVisibleToolStripMenuItem_CheckStateChanged(object sender, EventArgs e)
        {
            // Sets toolbar 0 directly; _addressBarVisible is not updated.
            _ultraToolbarsManager.Toolbars[0].Visible = _webBrowserToolBarVisibleToolStripMenuItem.Checked;
        }

        /// <summary>
        /// Called when the back button is clicked.
        /// </summary>
        private void _backToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The guard repeats the check made when the menu opened, in case history changed while
            // the menu was open.
            if (_internalWebBrowserControl.CanGoBack)
                _internalWebBrowserControl.GoBack();
        }

        /// <summary>
        /// Called when the forward button is clicked.
        /// </summary>
        private void _forwardToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (_internalWebBrowserControl.CanGoForward)
                _internalWebBrowserControl.GoForward();
        }

        /// <summary>
        /// Called when the add news item menu item is clicked.
        /// </summary>
        private void _addNewsItemToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddNewsItemMenuItemClicked?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called when the mark all as read menu item is clicked.
        /// </summary>
        private void _markAllAsReadToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Marks items as read on the feed channel inside the inner control.
            _internalWebBrowserControl.SetAllFeedChannelItemsRead();
        }

        /// <summary>
        /// Called when the print menu item is clicked.
        /// </summary>
        private void _printToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _internalWebBrowserControl.ShowPrintDialog();
        }

        /// <summary>
        /// Called when the print preview menu item is clicked.
        /// </summary>
        private void _printPreviewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _internalWebBrowserControl.ShowPrintPreviewDialog();
        }

        /// <summary>
        /// Called when the refresh menu item is clicked.
        /// </summary>
        private void _refreshToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RefreshInternalWebBrowser();
        }

        /// <summary>
        /// Called when the delete news item history menu item is clicked.
        /// </summary>
        private void _deleteNewsItemHistoryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Nothing is removed unless the user answers Yes. The dialog title is the product name
            // for the current UI culture, and the removal call takes no channel argument.
            if (DialogResult.Yes == MessageBox.Show(ParentForm, PortletStrings.InternalWebBrowser_DeleteAllItems,
                BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNo, MessageBoxIcon.Question))
            {
                DataSourceManager.Instance.RemoveOlderFeedChannelItems();
            }
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            UltraToolbar ultraToolbar1 = new UltraToolbar("UltraToolbar1");
            PopupMenuTool popupMenuTool1 = new PopupMenuTool("_autodiscoveryFeedsPopupMenuTool");
            ButtonTool buttonTool1 = new ButtonTool("_addCustomPortletButtonTool");
            ButtonTool buttonTool2 = new ButtonTool("_backButtonTool");
            ButtonTool buttonTool3 = new ButtonTool("_forwardButtonTool");
            ControlContainerTool controlContainerTool1 = new ControlContainerTool("_addressBarEntryControlContainerTool");
            ButtonTool buttonTool4 = new ButtonTool("_addressBarEntryButtonTool");
            ButtonTool buttonTool5 = new ButtonTool("_stopButtonTool");
            ButtonTool buttonTool6 = new ButtonTool("_homeButtonTool");
            ButtonTool buttonTool7 = new ButtonTool("_launchExternalBrowserButtonTool");
            PopupMenuTool popupMenuTool2 = new PopupMenuTool("_autodiscoveryFeedsPopupMenuTool");
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(InternalWebBrowser));
            ButtonTool buttonTool8 = new ButtonTool("_backButtonTool");
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            ButtonTool buttonTool9 = new ButtonTool("_forwardButtonTool");
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            ButtonTool buttonTool10 = new ButtonTool("_addressBarEntryButtonTool");
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            ButtonTool buttonTool11 = new ButtonTool("_stopButtonTool");
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            ButtonTool buttonTool12 = new ButtonTool("_homeButtonTool");
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            ButtonTool buttonTool13 = new ButtonTool("_launchExternalBrowserButtonTool");
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            ControlContainerTool controlContainerTool2 = new ControlContainerTool("_addressBarEntryControlContainerTool");
            ButtonTool buttonTool14 = new ButtonTool("_addCustomPortletButtonTool");
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            this._smartPartInfoProvider = new SmartPartInfoProvider();
            this._ultraToolbarsManager = new UltraToolbarsManagerWorkspace(this.components);
            this.WebBrowserPortlet_Fill_Panel = new Panel();
            this._internalWebBrowserControl = new InternalWebBrowserControl();
            this._contextMenuStrip = new ContextMenuStrip(this.components);
            this._webBrowserToolBarVisibleToolStripMenuItem = new ToolStripMenuItem();
            this._backToolStripMenuItem = new ToolStripMenuItem();
            this._forwardToolStripMenuItem = new ToolStripMenuItem();
            this._addNewsItemToolStripMenuItem = new ToolStripMenuItem();
            this._markAllAsReadToolStripMenuItem = new ToolStripMenuItem();
            this._printToolStripMenuItem = new ToolStripMenuItem();
            this._printPreviewToolStripMenuItem = new ToolStripMenuItem();
            this._refreshToolStripMenuItem = new ToolStripMenuItem();
            this._deleteNewsItemHistoryToolStripMenuItem = new ToolStripMenuItem();
            this._dashboardContextMenuToolStripSeparator = new ToolStripSeparator();
            this._WebBrowserPortlet_Toolbars_Dock_Area_Left = new UltraToolbarsDockArea();
            this._WebBrowserPortlet_Toolbars_Dock_Area_Right = new UltraToolbarsDockArea();
            this._WebBrowserPortlet_Toolbars_Dock_Area_Top = new UltraToolbarsDockArea();
            this._WebBrowserPortlet_Toolbars_Dock_Area_Bottom = new UltraToolbarsDockArea();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            ((ISupportInitialize)this._ultraToolbarsManager).BeginInit();
            this.WebBrowserPortlet_Fill_Panel.SuspendLayout();
            this._contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // _ultraToolbarsManager
            // 
            this._ultraToolbarsManager.DesignerFlags = 1;
            this._ultraToolbarsManager.DockWithinContainer = this;
            this._ultraToolbarsManager.RuntimeCustomizationOptions = RuntimeCustomizationOptions.None;
            this._ultraToolbarsManager.ShowFullMenusDelay = 500;
            this._ultraToolbarsManager.ShowQuickCustomizeButton = false;
            this._ultraToolbarsManager.ShowShortcutsInToolTips = true;
            this._ultraToolbarsManager.Style = ToolbarStyle.Office2003;
            ultraToolbar1.DockedColumn = 0;
            ultraToolbar1.DockedRow = 0;
            ultraToolbar1.FloatingSize = new Size(386, 24);
            controlContainerTool1.InstanceProps.Width = 85;
            ultraToolbar1.NonInheritedTools.AddRange(new ToolBase[] {
            popupMenuTool1,
            buttonTool1,
            buttonTool2,
            buttonTool3,
            controlContainerTool1,
            buttonTool4,
            buttonTool5,
            buttonTool6,
            buttonTool7});
            ultraToolbar1.Settings.AllowCustomize = DefaultableBoolean.False;
            ultraToolbar1.Settings.AllowDockBottom = DefaultableBoolean.False;
            ultraToolbar1.Settings.AllowDockLeft = DefaultableBoolean.False;
            ultraToolbar1.Settings.AllowDockRight = DefaultableBoolean.False;
            ultraToolbar1.Settings.AllowDockTop = DefaultableBoolean.True;
            ultraToolbar1.Settings.AllowFloating = DefaultableBoolean.False;
            ultraToolbar1.Settings.AllowHiding = DefaultableBoolean.True;
            ultraToolbar1.Settings.FillEntireRow = DefaultableBoolean.True;
            ultraToolbar1.Settings.GrabHandleStyle = GrabHandleStyle.None;
            ultraToolbar1.Visible = false;
            this._ultraToolbarsManager.Toolbars.AddRange(new UltraToolbar[] {
            ultraToolbar1});
            popupMenuTool2.DropDownArrowStyle = DropDownArrowStyle.Segmented;
            appearance1.Image = resources.GetObject("appearance1.Image");
            popupMenuTool2.SharedProps.AppearancesSmall.Appearance = appearance1;
            popupMenuTool2.SharedProps.Enabled = false;
            appearance2.Image = resources.GetObject("appearance2.Image");
            buttonTool8.SharedProps.AppearancesSmall.Appearance = appearance2;
            buttonTool8.SharedProps.Enabled = false;
            appearance3.Image = resources.GetObject("appearance3.Image");
            buttonTool9.SharedProps.AppearancesSmall.Appearance = appearance3;
            buttonTool9.SharedProps.Enabled = false;
            appearance4.Image = Properties.Resources.BrowserGo16x16;
            buttonTool10.SharedProps.AppearancesSmall.Appearance = appearance4;
            appearance5.Image = resources.GetObject("appearance5.Image");
            buttonTool11.SharedProps.AppearancesSmall.Appearance = appearance5;
            appearance6.Image = resources.GetObject("appearance6.Image");
            buttonTool12.SharedProps.AppearancesSmall.Appearance = appearance6;
            appearance7.Image = resources.GetObject("appearance7.Image");
            buttonTool13.SharedProps.AppearancesSmall.Appearance = appearance7;
            controlContainerTool2.SharedProps.Spring = true;
            appearance8.Image = Properties.Resources.BrowserAddPortlet16x16;
            buttonTool14.SharedProps.AppearancesSmall.Appearance = appearance8;
            buttonTool14.SharedProps.Visible = false;
            this._ultraToolbarsManager.Tools.AddRange(new ToolBase[] {
            popupMenuTool2,
            buttonTool8,
            buttonTool9,
            buttonTool10,
            buttonTool11,
            buttonTool12,
            buttonTool13,
            controlContainerTool2,
            buttonTool14});
            this._ultraToolbarsManager.ToolClick += new ToolClickEventHandler(this.ultraToolbarsManager_ToolClick);
            // 
            // WebBrowserPortlet_Fill_Panel
            // 
            this.WebBrowserPortlet_Fill_Panel.Controls.Add(this._internalWebBrowserControl);
            this.WebBrowserPortlet_Fill_Panel.Cursor = Cursors.Default;
            this.WebBrowserPortlet_Fill_Panel.Dock = DockStyle.Fill;
            this.WebBrowserPortlet_Fill_Panel.Location = new Point(0, 0);
            this.WebBrowserPortlet_Fill_Panel.Name = "WebBrowserPortlet_Fill_Panel";
            this.WebBrowserPortlet_Fill_Panel.Size = new Size(434, 289);
            this.WebBrowserPortlet_Fill_Panel.TabIndex = 0;
            // 
            // _internalWebBrowserControl
            // 
            this._internalWebBrowserControl.ContextMenuStrip = this._contextMenuStrip;
            this._internalWebBrowserControl.Dock = DockStyle.Fill;
            this._internalWebBrowserControl.IsWebBrowserContextMenuEnabled = false;
            this._internalWebBrowserControl.Location = new Point(0, 0);
            this._internalWebBrowserControl.MinimumSize = new Size(20, 20);
            this._internalWebBrowserControl.Name = "_internalWebBrowserControl";
            this._internalWebBrowserControl.ScriptErrorsSuppressed = true;
            this._internalWebBrowserControl.Size = new Size(434, 289);
            this._internalWebBrowserControl.TabIndex = 0;
            this._internalWebBrowserControl.ImageClick += new EventHandler<HtmlElementEventArgs>(this._internalWebBrowserControl_ImageClick);
            this._internalWebBrowserControl.WebPageChanged += new EventHandler(this._internalWebBrowserControl_WebPageChanged);
            this._internalWebBrowserControl.AnchorWithCustomFormatFileClick += new EventHandler<AnchorElementWithCustomFormatFileEventArgs>(this._internalWebBrowserControl_AnchorClick);
            this._internalWebBrowserControl.ImageMouseOver += new EventHandler(this._internalWebBrowserControl_ImageMouseOver);
            // 
            // _contextMenuStrip
            // 
            this._contextMenuStrip.Items.AddRange(new ToolStripItem[] {
            this._webBrowserToolBarVisibleToolStripMenuItem,
            this._backToolStripMenuItem,
            this._forwardToolStripMenuItem,
            this._addNewsItemToolStripMenuItem,
            this._markAllAsReadToolStripMenuItem,
            this._printToolStripMenuItem,
            this._printPreviewToolStripMenuItem,
            this._refreshToolStripMenuItem,
            this._deleteNewsItemHistoryToolStripMenuItem,
            this._dashboardContextMenuToolStripSeparator});
            this._contextMenuStrip.Name = "_contextMenuStrip";
            this._contextMenuStrip.RenderMode = ToolStripRenderMode.System;
            this._contextMenuStrip.ShowImageMargin = false;
            this._contextMenuStrip.Size = new Size(208, 208);
            this._contextMenuStrip.Opening += new CancelEventHandler(this._contextMenuStrip_Opening);
            // 
            // _webBrowserToolBarVisibleToolStripMenuItem
            // 
            this._webBrowserToolBarVisibleToolStripMenuItem.Checked = true;
            this._webBrowserToolBarVisibleToolStripMenuItem.CheckOnClick = true;
            this._webBrowserToolBarVisibleToolStripMenuItem.CheckState = CheckState.Checked;
            this._webBrowserToolBarVisibleToolStripMenuItem.Name = "_webBrowserToolBarVisibleToolStripMenuItem";
            this._webBrowserToolBarVisibleToolStripMenuItem.Size = new Size(207, 22);
            this._webBrowserToolBarVisibleToolStripMenuItem.CheckStateChanged += new EventHandler(this._webBrowserToolBarVisibleToolStripMenuItem_CheckStateChanged);
            // 
            // _backToolStripMenuItem
            // 
            this._backToolStripMenuItem.Name = "_backToolStripMenuItem";
            this._backToolStripMenuItem.Size = new Size(207, 22);
            this._backToolStripMenuItem.Click += new EventHandler(this._backToolStripMenuItem_Click);
            // 
            // _forwardToolStripMenuItem
            // 
            this._forwardToolStripMenuItem.Name = "_forwardToolStripMenuItem";
            this._forwardToolStripMenuItem.Size = new Size(207, 22);
            this._forwardToolStripMenuItem.Click += new EventHandler(this._forwardToolStripMenuItem_Click);
            // 
            // _addNewsItemToolStripMenuItem
            // 
            this._addNewsItemToolStripMenuItem.Name = "_addNewsItemToolStripMenuItem";
            this._addNewsItemToolStripMenuItem.Size = new Size(207, 22);
            this._addNewsItemToolStripMenuItem.Click += new EventHandler(this._addNewsItemToolStripMenuItem_Click);
            // 
            // _markAllAsReadToolStripMenuItem
            // 
            this._markAllAsReadToolStripMenuItem.Name = "_markAllAsReadToolStripMenuItem";
            this._markAllAsReadToolStripMenuItem.Size = new Size(207, 22);
            this._markAllAsReadToolStripMenuItem.Visible = false;
            this._markAllAsReadToolStripMenuItem.Click += new EventHandler(this._markAllAsReadToolStripMenuItem_Click);
            // 
            // _printToolStripMenuItem
            // 
            this._printToolStripMenuItem.Name = "_printToolStripMenuItem";
            this._printToolStripMenuItem.Size = new Size(207, 22);
            this._printToolStripMenuItem.Click += new EventHandler(this._printToolStripMenuItem_Click);
            // 
            // _printPreviewToolStripMenuItem
            // 
            this._printPreviewToolStripMenuItem.Name = "_printPreviewToolStripMenuItem";
            this._printPreviewToolStripMenuItem.Size = new Size(207, 22);
            this._printPreviewToolStripMenuItem.Click += new EventHandler(this._printPreviewToolStripMenuItem_Click);
            // 
            // _refreshToolStripMenuItem
            // 
            this._refreshToolStripMenuItem.Name = "_refreshToolStripMenuItem";
            this._refreshToolStripMenuItem.Size = new Size(207, 22);
            this._refreshToolStripMenuItem.Click += new EventHandler(this._refreshToolStripMenuItem_Click);
            // 
            // _deleteNewsItemHistoryToolStripMenuItem
            // 
            this._deleteNewsItemHistoryToolStripMenuItem.Name = "_deleteNewsItemHistoryToolStripMenuItem";
            this._deleteNewsItemHistoryToolStripMenuItem.Size = new Size(207, 22);
            this._deleteNewsItemHistoryToolStripMenuItem.Visible = false;
            this._deleteNewsItemHistoryToolStripMenuItem.Click += new EventHandler(this._deleteNewsItemHistoryToolStripMenuItem_Click);
            // 
            // _dashboardContextMenuToolStripSeparator
            // 
            this._dashboardContextMenuToolStripSeparator.Name = "_dashboardContextMenuToolStripSeparator";
            this._dashboardContextMenuToolStripSeparator.Size = new Size(204, 6);
            this._dashboardContextMenuToolStripSeparator.Visible = false;
            // 
            // _WebBrowserPortlet_Toolbars_Dock_Area_Left
            // 
            this._WebBrowserPortlet_Toolbars_Dock_Area_Left.AccessibleRole = AccessibleRole.Grouping;
            this._WebBrowserPortlet_Toolbars_Dock_Area_Left.BackColor = Color.FromArgb(229, 229, 215);
            this._WebBrowserPortlet_Toolbars_Dock_Area_Left.DockedPosition = DockedPosition.Left;
            this._WebBrowserPortlet_Toolbars_Dock_Area_Left.ForeColor = SystemColors.ControlText;
            this._WebBrowserPortlet_Toolbars_Dock_Area_Left.Location = new Point(0, 0);
            this._WebBrowserPortlet_Toolbars_Dock_Area_Left.Name = "_WebBrowserPortlet_Toolbars_Dock_Area_Left";
            this._WebBrowserPortlet_Toolbars_Dock_Area_Left.Size = new Size(0, 289);
            this._WebBrowserPortlet_Toolbars_Dock_Area_Left.ToolbarsManager = this._ultraToolbarsManager;
            // 
            // _WebBrowserPortlet_Toolbars_Dock_Area_Right
            // 
            this._WebBrowserPortlet_Toolbars_Dock_Area_Right.AccessibleRole = AccessibleRole.Grouping;
            this._WebBrowserPortlet_Toolbars_Dock_Area_Right.BackColor = Color.FromArgb(229, 229, 215);
            this._WebBrowserPortlet_Toolbars_Dock_Area_Right.DockedPosition = DockedPosition.Right;
            this._WebBrowserPortlet_Toolbars_Dock_Area_Right.ForeColor = SystemColors.ControlText;
            this._WebBrowserPortlet_Toolbars_Dock_Area_Right.Location = new Point(434, 0);
            this._WebBrowserPortlet_Toolbars_Dock_Area_Right.Name = "_WebBrowserPortlet_Toolbars_Dock_Area_Right";
            this._WebBrowserPortlet_Toolbars_Dock_Area_Right.Size = new Size(0, 289);
            this._WebBrowserPortlet_Toolbars_Dock_Area_Right.ToolbarsManager = this._ultraToolbarsManager;
            // 
            // _WebBrowserPortlet_Toolbars_Dock_Area_Top
            // 
            this._WebBrowserPortlet_Toolbars_Dock_Area_Top.AccessibleRole = AccessibleRole.Grouping;
            this._WebBrowserPortlet_Toolbars_Dock_Area_Top.BackColor = Color.FromArgb(229, 229, 215);
            this._WebBrowserPortlet_Toolbars_Dock_Area_Top.DockedPosition = DockedPosition.Top;
            this._WebBrowserPortlet_Toolbars_Dock_Area_Top.ForeColor = SystemColors.ControlText;
            this._WebBrowserPortlet_Toolbars_Dock_Area_Top.Location = new Point(0, 0);
            this._WebBrowserPortlet_Toolbars_Dock_Area_Top.Name = "_WebBrowserPortlet_Toolbars_Dock_Area_Top";
            this._WebBrowserPortlet_Toolbars_Dock_Area_Top.Size = new Size(434, 0);
            this._WebBrowserPortlet_Toolbars_Dock_Area_Top.ToolbarsManager = this._ultraToolbarsManager;
            // 
            // _WebBrowserPortlet_Toolbars_Dock_Area_Bottom
            // 
            this._WebBrowserPortlet_Toolbars_Dock_Area_Bottom.AccessibleRole = AccessibleRole.Grouping;
            this._WebBrowserPortlet_Toolbars_Dock_Area_Bottom.BackColor = Color.FromArgb(229, 229, 215);
            this._WebBrowserPortlet_Toolbars_Dock_Area_Bottom.DockedPosition = DockedPosition.Bottom;
            this._WebBrowserPortlet_Toolbars_Dock_Area_Bottom.ForeColor = SystemColors.ControlText;
            this._WebBrowserPortlet_Toolbars_Dock_Area_Bottom.Location = new Point(0, 289);
            this._WebBrowserPortlet_Toolbars_Dock_Area_Bottom.Name = "_WebBrowserPortlet_Toolbars_Dock_Area_Bottom";
            this._WebBrowserPortlet_Toolbars_Dock_Area_Bottom.Size = new Size(434, 0);
            this._WebBrowserPortlet_Toolbars_Dock_Area_Bottom.ToolbarsManager = this._ultraToolbarsManager;
            // 
            // InternalWebBrowser
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.WebBrowserPortlet_Fill_Panel);
            this.Controls.Add(this._WebBrowserPortlet_Toolbars_Dock_Area_Left);
            this.Controls.Add(this._WebBrowserPortlet_Toolbars_Dock_Area_Right);
            this.Controls.Add(this._WebBrowserPortlet_Toolbars_Dock_Area_Top);
            this.Controls.Add(this._WebBrowserPortlet_Toolbars_Dock_Area_Bottom);
            this.Name = "InternalWebBrowser";
            this.Size = new Size(434, 289);
            ((ISupportInitialize)this._ultraToolbarsManager).EndInit();
            this.WebBrowserPortlet_Fill_Panel.ResumeLayout(false);
            this._contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
    #endregion
}
