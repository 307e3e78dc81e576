/*
 * Runs a two-pane setup screen: a filterable result grid, with Add, Edit and Delete buttons, sits
 * in one half of a SplitContainer, and a detail editor, with Done, Cancel and Enter buttons, sits
 * in the other. Activating a grid row loads that item into the detail pane, either at once from
 * BeforeRowActivate or, when LoadOnActivate is set, through the position-delay timer and
 * ListPositionChanged, which both end in LoadItem and the overridable OnLoadItem. Delete requests,
 * AddItem requests and early edits are not run at once: flags are set first and acted on after the
 * next row activation or load. Saves, undos and deletes repopulate the shared SearchResultsModel,
 * and the grid's GridDataLoaded event then reselects a saved key and hides or restores the
 * on-the-fly row. The list pane can be docked on any side; OnLoad restores the dock position and
 * splitter distance, and each later splitter move saves them.
 */
namespace TelveTro.Practice.Presentation.Setup
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;
    using TelveTro.Common;
    using TelveTro.Common.Controls;
    using TelveTro.Common.Controls.IUI;
    using TelveTro.Common.Controls.KernelStackSpaceProtection;
    using TelveTro.Common.DataService;
    using TelveTro.Common.Settings;
    using TelveTro.Common.Settings.Client;
    using TelveTro.Common.SetupView;
    using TelveTro.Common.Controls.SetupView;
    using TelveTro.Common.Controls.SetupView.SearchFilterControl;
    using TelveTro.Practice.AppCommon;
    using TelveTro.PracticeSchema;
    using Infragistics.Win;
    using Infragistics.Win.UltraWinGrid;
    using TelveTro.PracticeSchema.Settings;

    #endregion Using Directives

    #region DoubleSetupControlWithCachedList

    /// <summary>
    /// Derived setup screens plug into this list/detail workflow by overriding OnLoadItem, the
    /// three security prompts, SetData and OnAddItem, and by assigning _searchResultsModel.
    /// </summary>
    public class DoubleSetupControlWithCachedList : SetupControl, IUserPreferencesHandler, IOnTheFlyControl
    {
        #region Constructors
        /// <summary>
        /// Grid row events are not hooked here but in OnLoad, and only outside design mode. The
        /// handlers here link the filter and the results view: keys typed into the grid are
        /// buffered and replayed into the search box, clearing the filter text or combo is passed
        /// on to the results view, and the grid's forced add mode is routed to
        /// FinishGoingIntoAddModeForSearchResults.
        /// </summary>
        public DoubleSetupControlWithCachedList()
        {
            this.InitializeComponent();

            // The list half may not be narrower than the Delete button's right edge plus 4 pixels,
            // so the three list buttons stay visible; with the layout built above (x 143, width
            // 64) this is 211. The same value is the fallback that SetSplitterDistance uses for
            // negative distances.
            _defaultSplitterDistance = _deleteButton.Right + 4;
            _splitContainer.Panel1MinSize = _defaultSplitterDistance;

            // ThemeChanged is a static event, so its handler keeps this control reachable until
            // Dispose removes it.
            Infragistics.Win.XPThemes.ThemeChanged += new EventHandler(XPThemes_ThemeChanged);

            _searchResultsView.AlwaysFireSelectionChange = true;

            _searchFilterView.Enter += new EventHandler(_searchFilterView_Enter);
            _searchFilterView.Leave += new EventHandler(_searchFilterView_Leave);
            _searchFilterView.ControlKeyDown += new KeyEventHandler(_searchFilterView_ControlKeyDown);

            // A forced add mode in the grid clears the model's selection key and lets the new row
            // match the added item's key and value columns.
            this._searchResultsView.CabForceIntoAddMode += (sender, args) => this.FinishGoingIntoAddModeForSearchResults();
            this._searchFilterView.CabSearchTextBoxCleared += (sender, e) => _searchResultsView.OnSearchTextBoxCleared(sender, e);
            this._searchFilterView.CabSearchFilterBaseComboCleared += (sender, e) => _searchResultsView.OnSearchFilterBaseComboCleared(sender, e);

            // Printable keys pressed while the grid has focus are gathered into _typedIntoGrid and
            // copied into the search box by the key-press timer.
            _searchResultsView.UserTyped += new EventHandler<KeyPressEventArgs>(_searchResultsView_UserTyped);

            // The apply-filter button's enabled state feeds SetFormDefaultButtons, which decides
            // whether Enter should reach the filter or a setup button.
            _searchFilterView.ApplyFilterButtonEnabledChanged += new EventHandler<Microsoft.Practices.CompositeUI.Utility.DataEventArgs<Boolean>>(_filterSingleLine_ApplyFilterButtonEnabledChanged);

            // The timer fires 200 ms after the last key typed into the grid; each new key restarts
            // it, so a quick burst of keys arrives as one search string.
            _keyPressDelayTimer.Interval = Interval;
            _keyPressDelayTimer.Tick += new EventHandler(_keyPressDelayTimer_Tick);

            // After every grid load the control reselects a just-added row, settles the on-the-fly
            // row and refreshes the button states.
            _searchResultsView.GridDataLoaded += new EventHandler<DataEventNullableArgs<object>>(_searchResultsView_GridDataLoaded);
            // Lets the user save, discard or cancel unsaved edits before a new filter replaces the
            // grid rows.
            _searchFilterView.FilterApplying += new System.ComponentModel.CancelEventHandler(_searchFilterView_FilterApplying);
        }
        #endregion

        #region Dispose
        /// <summary>
        /// The lock and the _disposed flag make a second call return at once; the finally block
        /// runs base.Dispose and sets the flag even when unhooking throws. After that, the click
        /// handlers and most properties refuse to work.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            lock (this)
            {
                if (this._disposed) return;
                try
                {
                    if (disposing)
                    {
                        if (this.components != null) this.components.Dispose();

                        // Each removal builds a new delegate; it still detaches the handler
                        // because delegate equality compares target and method.
                        Infragistics.Win.XPThemes.ThemeChanged -= new System.EventHandler(this.XPThemes_ThemeChanged);

                        this._cancelButton.Click -= new System.EventHandler(this._cancelButton_Click);

                        this._searchFilterView.Enter -= new EventHandler(_searchFilterView_Enter);
                        this._searchFilterView.Leave -= new EventHandler(_searchFilterView_Leave);
                        this._searchFilterView.ControlKeyDown -= new KeyEventHandler(_searchFilterView_ControlKeyDown);

                        _searchResultsView.UserTyped -= new EventHandler<KeyPressEventArgs>(_searchResultsView_UserTyped);

                        _searchFilterView.ApplyFilterButtonEnabledChanged -= new EventHandler<Microsoft.Practices.CompositeUI.Utility.DataEventArgs<Boolean>>(_filterSingleLine_ApplyFilterButtonEnabledChanged);

                        _keyPressDelayTimer.Tick -= new EventHandler(_keyPressDelayTimer_Tick);

                        _searchResultsView.GridDataLoaded -= new EventHandler<DataEventNullableArgs<object>>(_searchResultsView_GridDataLoaded);

                        _splitContainer.SplitterMoved -= new SplitterEventHandler(SplitContainer_SplitterMoved);

                        // These grid handlers were attached in OnLoad.
                        this._searchResultsView.UltraGrid.BeforeRowDeactivate -=
                            new System.ComponentModel.CancelEventHandler(this.ListBeforeRowDeactivate);
                        this._searchResultsView.UltraGrid.BeforeRowActivate -=
                            new Infragistics.Win.UltraWinGrid.RowEventHandler(this.ListBeforeRowActivate);
                        this._searchResultsView.UltraGrid.AfterRowActivate -=
                            new System.EventHandler(this.ListAfterRowActivate);
                        this._searchResultsView.UltraGrid.DoubleClick -= new System.EventHandler(this.ListDoubleClick);
                    }
                }
                finally
                {
                    base.Dispose(disposing);
                    this._disposed = true;
                }
            }
        }
        #endregion Dispose

        #region Constants
        /// <summary>
        /// Computed once in the constructor from the Delete button's right edge; it is the list
        /// half's starting minimum size and the distance used in place of a negative splitter
        /// distance.
        /// </summary>
        private readonly int _defaultSplitterDistance;
        /// <summary>
        /// Milliseconds of quiet after the last key typed into the grid before the buffered text is
        /// moved to the search box.
        /// </summary>
        private const int Interval = 200;
        #endregion

        #region Member Variables

        /// <summary>
        /// Shared by the grid view and this control: it holds the current selection key, the
        /// on-the-fly item, selection options and the data pager, and Populate reloads the grid.
        /// The class never assigns it; GridDataLoaded, LoadItem and AddItem use it without a null
        /// check, so a derived type has to set it before the grid loads.
        /// </summary>
        protected SearchResultsControl.SearchResultsModel _searchResultsModel;

        /// <summary>
        /// Key of a row added and saved by OnSaveSucceeded; the next GridDataLoaded reselects it if
        /// it is an Int32 and then clears it.
        /// </summary>
        private Object _savedCurrentSelectionKey = null;

        /// <summary>
        /// Created in OnLoad only when ScreenHasListPane is true, keyed by the parent's name; it
        /// restores and saves the dock side and splitter distance.
        /// </summary>
        private CommonSplitContainerSettings _splitContainerSettings;

        /// <summary>
        /// Set by OnAdding when the grid has no add row; while set, row deactivation does not save
        /// and row activation does not load. ListAfterRowActivate clears it.
        /// </summary>
        private bool _suspendBeforeRowChangeEvents = false;

        /// <summary>
        /// True while LoadNullableItem or ActivateRow moves the grid to a row; ListAfterRowActivate
        /// then loads at once instead of waiting for the position delay.
        /// </summary>
        private bool _loadingItem = false;

        private bool _loadOnActivate = false;
        /// <summary>
        /// Set when PositionDelay is given zero or less; it is never cleared here, so a later
        /// positive value changes the timer interval while PositionDelay still reports 0.
        /// </summary>
        private bool _positionDelayTimerOff = false;

        /// <summary>
        /// Side the list pane is docked on. It stays DockStyle.None until OnLoad restores settings,
        /// which matters to GetPreferredSize, PerformTranslation and the min-size code.
        /// </summary>
        private DockStyle _lastDockPosition;

        /// <summary>
        /// Splitter distance to reapply when DockListPaneAtNewPosition finds nothing to change; it
        /// starts from the saved settings or the list's minimum size.
        /// </summary>
        private int _lastSplitterDistance;

        /// <summary>
        /// The three Allow flags are checked when the action is attempted and when buttons are
        /// enabled in OnEditStateChanged.
        /// </summary>
        private bool _allowAdd = true;
        private bool _allowEdit = true;
        private bool _allowDelete = true;

        /// <summary>
        /// Mirrors whether the filter's apply button is enabled; with the filter focused and this
        /// true, Enter is left to the filter.
        /// </summary>
        private bool _filterButtonEnabled = false;
        /// <summary>
        /// Pending add from AddItem; ListAfterRowActivate runs it through Original_AddItem after
        /// loading the activated row, when LoadOnActivate is set.
        /// </summary>
        private Boolean _goIntoAddMode = false;
        /// <summary>
        /// Pending edit requested while rows were still loading; ListPositionChanged calls Edit
        /// once the item is loaded and then clears the flag.
        /// </summary>
        private Boolean _goIntoEditMode = false;
        /// <summary>
        /// Pending delete from Delete or OnDelete; ListAfterRowActivate runs DoBaseDelete, when
        /// LoadOnActivate is set.
        /// </summary>
        private Boolean _goIntoDeleteMode = false;
        
        /// <summary>
        /// Key of the item last loaded by LoadItem, so activating the same row again does not
        /// reload it; OnAdding clears it so the item reloads after an add.
        /// </summary>
        private int? _lastLoadedKey;

        private bool _disposed;

        private ScreenBase _screenBase;

        /// <summary>
        /// Requested visibility of the Done button; it shows only while the list is visible as
        /// well.
        /// </summary>
        private bool _doneButtonVisible;

        /// <summary>
        /// Characters typed into the grid during the current burst; reset when a key arrives while
        /// the timer is stopped.
        /// </summary>
        private string _typedIntoGrid = String.Empty;

        private readonly System.Windows.Forms.Timer _keyPressDelayTimer = new System.Windows.Forms.Timer();

        /// <summary>
        /// Starts true; the filter view's Enter and Leave events keep it current for
        /// SetFormDefaultButtons.
        /// </summary>
        private bool _searchFilterHasFocus = true;

        /// <summary>
        /// When false the control behaves as a single-item editor: a successful Enter raises OK, a
        /// successful Cancel raises Cancel, and Done is hidden.
        /// </summary>
        private bool _listVisible = true;

        /// <summary>
        /// Static, so recent searches are shared by all instances of the same runtime type;
        /// GetLinkInfo stores them and SetLinkInfo gives them back to a new instance.
        /// </summary>
        private static readonly Dictionary<Type, List<string>> _oldSearches = new Dictionary<Type, List<string>>();
        #endregion

        #region Member Variables

        /// <summary>
        /// Text passed to AddItem, handed to OnAddItem once the deferred Add succeeds.
        /// </summary>
        private string _addNewItemValue;

        #endregion Member Variables

        #region Designer Variables

        private System.ComponentModel.IContainer components;
        protected OutlookNavPaneHeaderLabel _viewDockTextLabel;
        protected SearchFilterView _searchFilterView;
        protected System.Windows.Forms.Timer _positionDelayTimer;
        protected System.Windows.Forms.Panel _listPanel;
        protected System.Windows.Forms.Panel _listBorderPanel;
        protected System.Windows.Forms.Panel _listCenterPanel;
        protected System.Windows.Forms.Panel _searchResultsPanel;
        protected SearchResultsControl.SearchResultsView _searchResultsView;
        protected System.Windows.Forms.FlowLayoutPanel _listBottomPanel;
        protected System.Windows.Forms.Button _deleteButton;
        protected System.Windows.Forms.Button _editButton;
        protected System.Windows.Forms.Button _addButton;
        protected System.Windows.Forms.Panel _detailPanel;
        protected System.Windows.Forms.Panel _detailBorderPanel;
        protected System.Windows.Forms.Panel _detailCenterPanel;
        protected KernelStackSpaceProtectionPanel _detailItemPanel;
        protected System.Windows.Forms.Panel _detailBottomPanel;
        protected System.Windows.Forms.FlowLayoutPanel _detailButtonPanel;
        protected System.Windows.Forms.Button _doneButton;
        protected System.Windows.Forms.Button _cancelButton;
        protected System.Windows.Forms.Button _enterButton;
        protected System.Windows.Forms.SplitContainer _splitContainer;
        protected System.Windows.Forms.Panel _mainPanel;
        protected System.Windows.Forms.Panel _topPanel;

        #endregion Designer Variables

        #region Component Designer generated code

        /// <summary>
        /// Builds the layout: a top panel with the header label and filter view, and a main panel
        /// filled by the SplitContainer, whose Panel1 holds the list (grid and Add/Edit/Delete) and
        /// Panel2 the detail (item panel and a right-to-left Done/Cancel/Enter row). Button
        /// captions stay empty until PerformTranslation, the 500 ms position-delay interval matches
        /// PositionDelay's declared default, and Cancel does not cause validation, so the focused
        /// field is not validated when Cancel is clicked. SwapControls later moves the list and
        /// detail panels between the splitter halves.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._searchFilterView = new SearchFilterView();
            this._viewDockTextLabel = new OutlookNavPaneHeaderLabel();
            this._positionDelayTimer = new System.Windows.Forms.Timer(this.components);
            this._splitContainer = new System.Windows.Forms.SplitContainer();
            this._listPanel = new System.Windows.Forms.Panel();
            this._listBorderPanel = new System.Windows.Forms.Panel();
            this._listCenterPanel = new System.Windows.Forms.Panel();
            this._searchResultsPanel = new System.Windows.Forms.Panel();
            this._searchResultsView = new SearchResultsControl.SearchResultsView();
            this._listBottomPanel = new System.Windows.Forms.FlowLayoutPanel();
            this._addButton = new System.Windows.Forms.Button();
            this._editButton = new System.Windows.Forms.Button();
            this._deleteButton = new System.Windows.Forms.Button();
            this._detailPanel = new System.Windows.Forms.Panel();
            this._detailBorderPanel = new System.Windows.Forms.Panel();
            this._detailCenterPanel = new System.Windows.Forms.Panel();
            this._detailItemPanel = new KernelStackSpaceProtectionPanel();
            this._detailBottomPanel = new System.Windows.Forms.Panel();
            this._detailButtonPanel = new System.Windows.Forms.FlowLayoutPanel();
            this._doneButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._enterButton = new System.Windows.Forms.Button();
            this._topPanel = new System.Windows.Forms.Panel();
            this._mainPanel = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).BeginInit();
            this._splitContainer.Panel1.SuspendLayout();
            this._splitContainer.Panel2.SuspendLayout();
            this._splitContainer.SuspendLayout();
            this._listPanel.SuspendLayout();
            this._listBorderPanel.SuspendLayout();
            this._listCenterPanel.SuspendLayout();
            this._searchResultsPanel.SuspendLayout();
            this._listBottomPanel.SuspendLayout();
            this._detailPanel.SuspendLayout();
            this._detailBorderPanel.SuspendLayout();
            this._detailCenterPanel.SuspendLayout();
            this._detailBottomPanel.SuspendLayout();
            this._detailButtonPanel.SuspendLayout();
            this._topPanel.SuspendLayout();
            this._mainPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _searchFilterView
            // 
            this._searchFilterView.AutoSize = true;
            this._searchFilterView.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._searchFilterView.BackColor = System.Drawing.SystemColors.Control;
            this._searchFilterView.ExpansionOffset = 3;
            this._searchFilterView.Location = new System.Drawing.Point(3, 27);
            this._searchFilterView.Margin = new System.Windows.Forms.Padding(0);
            this._searchFilterView.Name = "_searchFilterView";
            this._searchFilterView.RestoreFilter = null;
            this._searchFilterView.Size = new System.Drawing.Size(289, 55);
            this._searchFilterView.TabIndex = 0;
            this._searchFilterView.UserPrivileges = null;
            // 
            // _viewDockTextLabel
            // 
            this._viewDockTextLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this._viewDockTextLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._viewDockTextLabel.ForeColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this._viewDockTextLabel.Location = new System.Drawing.Point(0, 0);
            this._viewDockTextLabel.Margin = new System.Windows.Forms.Padding(0);
            this._viewDockTextLabel.Name = "_viewDockTextLabel";
            this._viewDockTextLabel.Size = new System.Drawing.Size(592, 26);
            this._viewDockTextLabel.TabIndex = 0;
            this._viewDockTextLabel.TabStop = false;
            // 
            // _positionDelayTimer
            // 
            this._positionDelayTimer.Interval = 500;
            this._positionDelayTimer.Tick += new System.EventHandler(this._positionDelayTimer_Tick);
            // 
            // _splitContainer
            // 
            this._splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this._splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this._splitContainer.Location = new System.Drawing.Point(0, 0);
            this._splitContainer.Margin = new System.Windows.Forms.Padding(0);
            this._splitContainer.Name = "_splitContainer";
            this._splitContainer.Panel1.Controls.Add(this._listPanel);
            this._splitContainer.Panel1MinSize = 210;
            this._splitContainer.Panel2.Controls.Add(this._detailPanel);
            this._splitContainer.Size = new System.Drawing.Size(592, 382);
            this._splitContainer.SplitterDistance = 210;
            this._splitContainer.TabIndex = 2;
            // 
            // _listPanel
            // 
            this._listPanel.Controls.Add(this._listBorderPanel);
            this._listPanel.Controls.Add(this._listBottomPanel);
            this._listPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._listPanel.Location = new System.Drawing.Point(0, 0);
            this._listPanel.Margin = new System.Windows.Forms.Padding(0);
            this._listPanel.Name = "_listPanel";
            this._listPanel.Size = new System.Drawing.Size(210, 382);
            this._listPanel.TabIndex = 2;
            // 
            // _listBorderPanel
            // 
            this._listBorderPanel.Controls.Add(this._listCenterPanel);
            this._listBorderPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._listBorderPanel.Location = new System.Drawing.Point(0, 0);
            this._listBorderPanel.Margin = new System.Windows.Forms.Padding(0);
            this._listBorderPanel.Name = "_listBorderPanel";
            this._listBorderPanel.Padding = new System.Windows.Forms.Padding(1);
            this._listBorderPanel.Size = new System.Drawing.Size(210, 351);
            this._listBorderPanel.TabIndex = 0;
            // 
            // _listCenterPanel
            // 
            this._listCenterPanel.Controls.Add(this._searchResultsPanel);
            this._listCenterPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._listCenterPanel.Location = new System.Drawing.Point(1, 1);
            this._listCenterPanel.Margin = new System.Windows.Forms.Padding(0);
            this._listCenterPanel.Name = "_listCenterPanel";
            this._listCenterPanel.Size = new System.Drawing.Size(208, 349);
            this._listCenterPanel.TabIndex = 0;
            // 
            // _searchResultsPanel
            // 
            this._searchResultsPanel.Controls.Add(this._searchResultsView);
            this._searchResultsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._searchResultsPanel.Location = new System.Drawing.Point(0, 0);
            this._searchResultsPanel.Margin = new System.Windows.Forms.Padding(0);
            this._searchResultsPanel.Name = "_searchResultsPanel";
            this._searchResultsPanel.Size = new System.Drawing.Size(208, 349);
            this._searchResultsPanel.TabIndex = 0;
            this._searchResultsPanel.Text = "SearchResultsPanel";
            // 
            // _searchResultsView
            // 
            this._searchResultsView.BackColor = System.Drawing.SystemColors.Control;
            this._searchResultsView.ConfigureGridRow = null;
            this._searchResultsView.Dock = System.Windows.Forms.DockStyle.Fill;
            this._searchResultsView.ForceCodeToRunImmediately = false;
            this._searchResultsView.Location = new System.Drawing.Point(0, 0);
            this._searchResultsView.Margin = new System.Windows.Forms.Padding(0);
            this._searchResultsView.Name = "_searchResultsView";
            this._searchResultsView.Size = new System.Drawing.Size(208, 349);
            this._searchResultsView.TabIndex = 0;
            this._searchResultsView.UserPrivileges = null;
            this._searchResultsView.WorkItem = null;
            // 
            // _listBottomPanel
            // 
            this._listBottomPanel.Controls.Add(this._addButton);
            this._listBottomPanel.Controls.Add(this._editButton);
            this._listBottomPanel.Controls.Add(this._deleteButton);
            this._listBottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._listBottomPanel.Location = new System.Drawing.Point(0, 351);
            this._listBottomPanel.Name = "_listBottomPanel";
            this._listBottomPanel.Size = new System.Drawing.Size(210, 31);
            this._listBottomPanel.TabIndex = 1;
            this._listBottomPanel.WrapContents = false;
            // 
            // _addButton
            // 
            this._addButton.AutoSize = true;
            this._addButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._addButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._addButton.Location = new System.Drawing.Point(3, 3);
            this._addButton.MinimumSize = new System.Drawing.Size(64, 23);
            this._addButton.Name = "_addButton";
            this._addButton.Size = new System.Drawing.Size(64, 23);
            this._addButton.TabIndex = 0;
            this._addButton.UseVisualStyleBackColor = true;
            this._addButton.Click += new System.EventHandler(this._addButton_Click);
            // 
            // _editButton
            // 
            this._editButton.AutoSize = true;
            this._editButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._editButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._editButton.Location = new System.Drawing.Point(73, 3);
            this._editButton.MinimumSize = new System.Drawing.Size(64, 23);
            this._editButton.Name = "_editButton";
            this._editButton.Size = new System.Drawing.Size(64, 23);
            this._editButton.TabIndex = 1;
            this._editButton.UseVisualStyleBackColor = true;
            this._editButton.Click += new System.EventHandler(this._editButton_Click);
            // 
            // _deleteButton
            // 
            this._deleteButton.AutoSize = true;
            this._deleteButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._deleteButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._deleteButton.Location = new System.Drawing.Point(143, 3);
            this._deleteButton.MinimumSize = new System.Drawing.Size(64, 23);
            this._deleteButton.Name = "_deleteButton";
            this._deleteButton.Size = new System.Drawing.Size(64, 23);
            this._deleteButton.TabIndex = 2;
            this._deleteButton.UseVisualStyleBackColor = true;
            this._deleteButton.Click += new System.EventHandler(this._deleteButton_Click);
            // 
            // _detailPanel
            // 
            this._detailPanel.Controls.Add(this._detailBorderPanel);
            this._detailPanel.Controls.Add(this._detailBottomPanel);
            this._detailPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._detailPanel.Location = new System.Drawing.Point(0, 0);
            this._detailPanel.Name = "_detailPanel";
            this._detailPanel.Size = new System.Drawing.Size(378, 382);
            this._detailPanel.TabIndex = 3;
            // 
            // _detailBorderPanel
            // 
            this._detailBorderPanel.Controls.Add(this._detailCenterPanel);
            this._detailBorderPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._detailBorderPanel.Location = new System.Drawing.Point(0, 0);
            this._detailBorderPanel.Name = "_detailBorderPanel";
            this._detailBorderPanel.Padding = new System.Windows.Forms.Padding(1);
            this._detailBorderPanel.Size = new System.Drawing.Size(378, 351);
            this._detailBorderPanel.TabIndex = 1;
            // 
            // _detailCenterPanel
            // 
            this._detailCenterPanel.Controls.Add(this._detailItemPanel);
            this._detailCenterPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._detailCenterPanel.Location = new System.Drawing.Point(1, 1);
            this._detailCenterPanel.Name = "_detailCenterPanel";
            this._detailCenterPanel.Padding = new System.Windows.Forms.Padding(3);
            this._detailCenterPanel.Size = new System.Drawing.Size(376, 349);
            this._detailCenterPanel.TabIndex = 0;
            // 
            // _detailItemPanel
            // 
            this._detailItemPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._detailItemPanel.Location = new System.Drawing.Point(3, 3);
            this._detailItemPanel.Margin = new System.Windows.Forms.Padding(0);
            this._detailItemPanel.Name = "_detailItemPanel";
            this._detailItemPanel.Size = new System.Drawing.Size(370, 343);
            this._detailItemPanel.TabIndex = 0;
            this._detailItemPanel.Text = "DetailItemPanel";
            // 
            // _detailBottomPanel
            // 
            this._detailBottomPanel.Controls.Add(this._detailButtonPanel);
            this._detailBottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._detailBottomPanel.Location = new System.Drawing.Point(0, 351);
            this._detailBottomPanel.Name = "_detailBottomPanel";
            this._detailBottomPanel.Size = new System.Drawing.Size(378, 31);
            this._detailBottomPanel.TabIndex = 2;
            // 
            // _detailButtonPanel
            // 
            this._detailButtonPanel.AutoSize = true;
            this._detailButtonPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._detailButtonPanel.BackColor = System.Drawing.Color.Transparent;
            this._detailButtonPanel.Controls.Add(this._doneButton);
            this._detailButtonPanel.Controls.Add(this._cancelButton);
            this._detailButtonPanel.Controls.Add(this._enterButton);
            this._detailButtonPanel.Dock = System.Windows.Forms.DockStyle.Right;
            this._detailButtonPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this._detailButtonPanel.Location = new System.Drawing.Point(135, 0);
            this._detailButtonPanel.Name = "_detailButtonPanel";
            this._detailButtonPanel.Size = new System.Drawing.Size(243, 31);
            this._detailButtonPanel.TabIndex = 0;
            this._detailButtonPanel.WrapContents = false;
            // 
            // _doneButton
            // 
            this._doneButton.AutoSize = true;
            this._doneButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._doneButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._doneButton.Location = new System.Drawing.Point(165, 4);
            this._doneButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._doneButton.Name = "_doneButton";
            this._doneButton.Size = new System.Drawing.Size(75, 23);
            this._doneButton.TabIndex = 0;
            this._doneButton.UseVisualStyleBackColor = true;
            this._doneButton.Click += new System.EventHandler(this._doneButton_Click);
            // 
            // _cancelButton
            // 
            this._cancelButton.AutoSize = true;
            this._cancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._cancelButton.CausesValidation = false;
            this._cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._cancelButton.Location = new System.Drawing.Point(84, 4);
            this._cancelButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(75, 23);
            this._cancelButton.TabIndex = 2;
            this._cancelButton.UseVisualStyleBackColor = true;
            this._cancelButton.Click += new System.EventHandler(this._cancelButton_Click);
            // 
            // _enterButton
            // 
            this._enterButton.AutoSize = true;
            this._enterButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._enterButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._enterButton.Location = new System.Drawing.Point(3, 4);
            this._enterButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._enterButton.Name = "_enterButton";
            this._enterButton.Size = new System.Drawing.Size(75, 23);
            this._enterButton.TabIndex = 1;
            this._enterButton.UseVisualStyleBackColor = true;
            this._enterButton.Click += new System.EventHandler(this._enterButton_Click);
            // 
            // _topPanel
            // 
            this._topPanel.AutoSize = true;
            this._topPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._topPanel.Controls.Add(this._searchFilterView);
            this._topPanel.Controls.Add(this._viewDockTextLabel);
            this._topPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this._topPanel.Location = new System.Drawing.Point(0, 0);
            this._topPanel.MinimumSize = new System.Drawing.Size(0, 49);
            this._topPanel.Name = "_topPanel";
            this._topPanel.Size = new System.Drawing.Size(592, 82);
            this._topPanel.TabIndex = 6;
            // 
            // _mainPanel
            // 
            this._mainPanel.Controls.Add(this._splitContainer);
            this._mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._mainPanel.Location = new System.Drawing.Point(0, 82);
            this._mainPanel.Name = "_mainPanel";
            this._mainPanel.Size = new System.Drawing.Size(592, 382);
            this._mainPanel.TabIndex = 7;
            // 
            // DoubleSetupControlWithCachedList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._mainPanel);
            this.Controls.Add(this._topPanel);
            this.DoubleBuffered = true;
            this.Name = "DoubleSetupControlWithCachedList";
            this.Size = new System.Drawing.Size(592, 464);
            this._splitContainer.Panel1.ResumeLayout(false);
            this._splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).EndInit();
            this._splitContainer.ResumeLayout(false);
            this._listPanel.ResumeLayout(false);
            this._listBorderPanel.ResumeLayout(false);
            this._listCenterPanel.ResumeLayout(false);
            this._searchResultsPanel.ResumeLayout(false);
            this._listBottomPanel.ResumeLayout(false);
            this._listBottomPanel.PerformLayout();
            this._detailPanel.ResumeLayout(false);
            this._detailBorderPanel.ResumeLayout(false);
            this._detailCenterPanel.ResumeLayout(false);
            this._detailBottomPanel.ResumeLayout(false);
            this._detailBottomPanel.PerformLayout();
            this._detailButtonPanel.ResumeLayout(false);
            this._detailButtonPanel.PerformLayout();
            this._topPanel.ResumeLayout(false);
            this._topPanel.PerformLayout();
            this._mainPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Methods

        /// <summary>
        /// OnAdding shows this text when AllowAdd is false; override to give a screen-specific
        /// message. The edit and delete prompts below are used in the same way by OnEdit and
        /// DoBaseDelete.
        /// </summary>
        protected virtual String OnGetAddInsufficientSecurityPrompt()
        {
            return AppCommonStrings.DoubleSetupControlWithCachedList_SecurityError_Add;
        }

        protected virtual String OnGetEditInsufficientSecurityPrompt()
        {
            return SetupStrings.DoubleSetupControlWithCachedList_SecurityError_Edit;
        }

        protected virtual String OnGetDeleteInsufficientSecurityPrompt()
        {
            return SetupStrings.DoubleSetupControlWithCachedList_SecurityError_Delete;
        }

        /// <summary>
        /// The EnterAsTab preference decides whether any default button is set, so a preference
        /// change recomputes it.
        /// </summary>
        public virtual void HandleUserPreferences()
        {
            SetFormDefaultButtons();
        }

        #region EventHandlers

        /// <summary>
        /// One-shot: the timer stops itself, moves focus to the search box and replaces its text
        /// with the buffered keys. Typing "s" then "m" within 200 ms puts "sm" in the box 200 ms
        /// after the "m".
        /// </summary>
        void _keyPressDelayTimer_Tick(object sender, EventArgs e)
        {
            _keyPressDelayTimer.Stop();
            this._searchFilterView.SetFocusToSearchTextBox(false);
            this._searchFilterView.SetSearchText(_typedIntoGrid);
        }
        
        /// <summary>
        /// Runs after each grid load, including those started by LoadItem, OnSaveSucceeded,
        /// DoBaseDelete and RefreshList.
        /// </summary>
        void _searchResultsView_GridDataLoaded(object sender, EventArgs e)
        {
            // The saved key is cleared after one use, so later reloads do not jump back to the
            // added row.
            if (_savedCurrentSelectionKey != null && _savedCurrentSelectionKey is Int32)
            {
                _searchResultsView.SelectItem(_savedCurrentSelectionKey, null, SearchResultsControl.ItemSelectionOptions.None, SearchResultsControl.ItemSelectionActivationOptions.Active);
                _savedCurrentSelectionKey = null;
            }
            // The on-the-fly item comes from LoadItem(string, int). If the model reports it is
            // inside the current filter, the marker is dropped and the last hidden row is shown
            // again; otherwise the view hides that item's row.
            if (_searchResultsModel.OnTheFlyItem != null)
            {
                if (_searchResultsModel.IsItemInCurrentFilter(_searchResultsModel.OnTheFlyItem))
                {
                    _searchResultsModel.OnTheFlyItem = null;
                    _searchResultsView.UndoLastHideRow();
                }
                else
                {
                    _searchResultsView.HideRow(_searchResultsModel.OnTheFlyItem);
                }
            }

            // update edit state changed since grid row count may have just changed
            this.OnEditStateChanged(_enterButton.Enabled);
        }

        /// <summary>
        /// When the timer is stopped the keystroke starts a new burst, so the old buffer is
        /// cleared; restarting the timer on every key makes it fire 200 ms after the last one.
        /// </summary>
        void _searchResultsView_UserTyped(object sender, KeyPressEventArgs e)
        {
            if (!_keyPressDelayTimer.Enabled)
            {
                _typedIntoGrid = String.Empty;
            }
            _keyPressDelayTimer.Stop();
            _keyPressDelayTimer.Start();
            // The character is converted with the application's current culture before it is
            // appended.
            _typedIntoGrid += e.KeyChar.ToString(Formatter.CurrentCulture);
        }

        /// <summary>
        /// BeginInvoke queues the default-button update on the UI message loop, so it runs after
        /// the filter has finished changing its own state.
        /// </summary>
        void _filterSingleLine_ApplyFilterButtonEnabledChanged(object sender, Microsoft.Practices.CompositeUI.Utility.DataEventArgs<Boolean> e)
        {
            this._filterButtonEnabled = e.Data;
            this.BeginInvoke((MethodInvoker)SetFormDefaultButtons);
        }

        /// <summary>
        /// Lets the arrow and page keys pressed in the filter move the grid's active row. Up and
        /// Down are marked handled so the search box does not act on them as well; Prior (Page Up)
        /// and Next (Page Down) are passed to the grid and left unhandled.
        /// </summary>
        void _searchFilterView_ControlKeyDown(object sender, KeyEventArgs e)
        {
            UltraGridAction? action = null;

            if (e.KeyCode == Keys.Down)
            {
                e.Handled = true;
                action = UltraGridAction.NextRow;
            }
            else if (e.KeyCode == Keys.Up)
            {
                e.Handled = true;
                action = UltraGridAction.PrevRow;
            }
            else if (e.KeyCode == Keys.Prior)
            {
                action = UltraGridAction.PageUpRow;
            }
            else if (e.KeyCode == Keys.Next)
            {
                action = UltraGridAction.PageDownRow;
            }

            if (action.HasValue)
            {
                _searchResultsView.UltraGrid.PerformAction(action.Value);
            }
        }

        /// <summary>
        /// Focus changes are queued through BeginInvoke so the default button is chosen after focus
        /// has settled.
        /// </summary>
        void _searchFilterView_Leave(object sender, EventArgs e)
        {
            _searchFilterHasFocus = false;
            this.BeginInvoke((MethodInvoker)SetFormDefaultButtons);
        }

        void _searchFilterView_Enter(object sender, EventArgs e)
        {
            _searchFilterHasFocus = true;
            this.BeginInvoke((MethodInvoker)SetFormDefaultButtons);
        }

        //PRSA_DND 3343: Determined if Enter or Add button clicks on the filter panel
        void SetFormDefaultButtons()
        {
            // Does nothing in the designer, when the list button row is hidden, or before the
            // control sits on a form.
            if (this.DesignMode || !_listBottomPanel.Visible)
            {
                return;
            }

            Form parentForm = this.FindForm();
            if (parentForm == null)
            {
                return;
            }

            Button oldDefaultButton = parentForm.AcceptButton as Button;
            Button defaultButton = null;

            // With EnterAsTab on, or while the filter has focus and its apply button is enabled,
            // no AcceptButton is set, so Enter reaches the focused control. Otherwise Enter maps
            // to Enter while adding or editing, to Add when no grid row is active, and to Edit
            // when a row is active.
            if (!UserPreferences.Instance.EnterAsTab)
            {
                if (!this._filterButtonEnabled || !this._searchFilterHasFocus)
                {
                    if (this.AddingItem || this.EditingItem)
                    {
                        defaultButton = _enterButton;
                    }
                    else if (_searchResultsView.UltraGrid.ActiveRow == null)
                    {
                        defaultButton = _addButton;
                    }
                    else
                    {
                        defaultButton = _editButton;
                    }
                }
            }

            parentForm.AcceptButton = defaultButton;
            // Escape is routed to Cancel, and DialogResult.None keeps that click from closing a
            // modal parent form.
            parentForm.CancelButton = _cancelButton;
            _cancelButton.DialogResult = DialogResult.None;

            // Both the old and the new default buttons are repainted so the default-button border
            // moves at once.
            if (oldDefaultButton != null)
            {
                oldDefaultButton.Invalidate();
            }

            if (defaultButton != null)
            {
                defaultButton.Invalidate();
            }
        }

        /// <summary>
        /// The button handlers ignore clicks that arrive after Dispose.
        /// </summary>
        private void _addButton_Click(object sender, EventArgs e)
        {
            if (!_disposed)
            {
                this.Add();
            }
        }

        private void _editButton_Click(object sender, EventArgs e)
        {
            if (!_disposed)
            {
                this.Edit();
            }
        }

        /// <summary>
        /// Calls DoBaseDelete directly, so the button deletes at once, while the Delete override
        /// only sets a pending flag.
        /// </summary>
        private void _deleteButton_Click(object sender, EventArgs e)
        {
            if (!_disposed)
            {
                this.DoBaseDelete();
            }
        }

        /// <summary>
        /// Save(false) returning false, for example on validation errors, keeps the control in data
        /// entry. With the list hidden, a successful save raises OK to the host.
        /// </summary>
        private void _enterButton_Click(object sender, EventArgs e)
        {
            if (!_disposed)
            {
                // PRSA_DND 2199: If Save fails due to validation errors, don't exit data entry mode.
                if (this.Save(false) && !this.ListVisible)
                {
                    this.OnOK(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// The work is queued with BeginInvoke, so the focus check and Undo run after the click has
        /// been fully processed.
        /// </summary>
        private void _cancelButton_Click(object sender, EventArgs e)
        {
            if (!_disposed)
            {
                // PRSA_DND 2199: Invoke and make another event handler so that checking Enters AsTab works properly.
                this.BeginInvoke((MethodInvoker)
                                 delegate()
                                 {
                                     // PRSA_DND 4454, if they canceled tabbing from the filter panel and EnterAsTab is Off, don't leave focus on the filter. Instead, jump into add, edit or browse modes accordingly.
                                     bool wasCancelButtonFocused = this._cancelButton.Focused;
                                     // Only a successful Undo continues; with the list hidden the
                                     // host is told through the Cancel event.
                                     if (this.Undo())
                                     {
                                         if (!this._listVisible)
                                         {
                                             this.OnCancel(EventArgs.Empty);
                                         }

                                         // The argument is true when Cancel was not focused, that
                                         // is when it was triggered by Escape from another
                                         // control.
                                         this._searchFilterView.IgnoreNextKeyUp(!wasCancelButtonFocused);
                                     }
                                 });
            }
        }

        /// <summary>
        /// Saves, and raises Close only when the save succeeds.
        /// </summary>
        private void _doneButton_Click(object sender, EventArgs e)
        {
            if (!_disposed)
            {
                if (this.Save(false))
                {
                    this.OnClose(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// One-shot: stops itself and queues ListPositionChanged, so the item loads once the user
        /// has rested on a row for PositionDelay milliseconds.
        /// </summary>
        private void _positionDelayTimer_Tick(object sender, EventArgs e)
        {
            _positionDelayTimer.Stop();
            this.BeginInvoke((MethodInvoker)ListPositionChanged);
        }

        //Filter button is triggered if the user cancels when filter, prompt if there's unsaved
        //changes after trying to click a filter button or hit enter in the filter search text box.
        void _searchFilterView_FilterApplying(object sender, CancelEventArgs e)
        {
            // Only runs when there are unsaved edits. Cancel aborts the filter, No discards the
            // edits with Undo, and any other result, Yes in practice, saves with Save(false) and
            // lets the filter go ahead.
            if (IsDirty)
            {
                switch (MessageBox.Show(
                        this,
                        this.OnGetSavePrompt(),
                        BrandManager.GetProductName(Formatter.CurrentUICulture),
                        MessageBoxButtons.YesNoCancel,
                        MessageBoxIcon.Question))
                {
                    case DialogResult.Cancel:
                        e.Cancel = true;
                        break;
                    case DialogResult.No:
                        this.Undo();
                        break;
                    default:
                        this.Save(false);
                        break;
                }
            }
        }

        /// <summary>
        /// Loads the item for the active grid row and then carries out an edit left pending by
        /// OnEdit. The key column name is derived from ItemTableName and its cell value must be an
        /// Int32; other values are skipped. InvalidUserException passes through, and any other
        /// error is shown in a message box. The pending-edit flag is cleared at the end in every
        /// case, so a deferred edit is tried at most once.
        /// </summary>
        private void ListPositionChanged()
        {
            try
            {
                if (_searchResultsView.UltraGrid.ActiveRow != null)
                {
                    String primaryKeyColumn =
                        StringTools.GetKeyColumnNameFromTableName(this.ItemTableName);
                    try
                    {
                        Object idStr =
                            _searchResultsView.UltraGrid.ActiveRow.Cells[primaryKeyColumn].Value;
                        // Rows whose key cell holds something other than an Int32 load nothing.
                        if (idStr is Int32)
                        {
                            Int32 id = (Int32) idStr;
                            this.LoadItem(id, true);

                            if (_goIntoEditMode)
                            {
                                this.Edit();
                            }
                        }
                    }
                    catch (InvalidCastException)
                    {
                    }
                }
            }
            catch (InvalidUserException)
            {
                throw;
            }
            catch (Exception ee)
            {
                MessageBox.Show(ee.Message);
            }
            
            _goIntoEditMode = false;
        }

        /// <summary>
        /// Side-by-side docking (Left, Right, or None before OnLoad) adds the list width, splitter
        /// and detail button row; top or bottom docking takes the wider of list and detail and
        /// stacks the heights. For example a 210-pixel list, a 4-pixel splitter and a 243-pixel
        /// detail row give a width of 457. A proposed dimension of 0 is treated as unconstrained,
        /// and a proposed size can only shrink the result.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            int width;
            int height;

            var detailPanelWidth = _detailBottomPanel.PreferredSize.Width;

            if (_lastDockPosition == DockStyle.None ||
                _lastDockPosition == DockStyle.Left ||
                _lastDockPosition == DockStyle.Right)
            {
                width = _listPanel.Width +
                        _splitContainer.SplitterWidth +
                        detailPanelWidth;
                height = _searchFilterView.Height + _listPanel.PreferredSize.Height;
            }
            else
            {
                width = Math.Max(_listPanel.PreferredSize.Width, detailPanelWidth); 
                height = _searchFilterView.Height + _listPanel.PreferredSize.Height + _splitContainer.SplitterWidth;
            }

            if (proposedSize.Width != 0 && proposedSize.Width < width)
            {
                width = proposedSize.Width;
            }

            if (proposedSize.Height != 0 && proposedSize.Height < height)
            {
                height = proposedSize.Height;
            }

            return new Size(width, height);
        }

        /// <summary>
        /// The buttons size themselves to their captions, so after new captions the list's minimum
        /// size is recomputed, but only once a dock side is known. The detail bottom panel gets the
        /// button row's preferred size as its minimum so the buttons are not clipped.
        /// </summary>
        public virtual void PerformTranslation()
        {
            this._searchFilterView.PerformTranslation();
            _addButton.Text = ControlStrings.SetupView_Add_Button;
            _editButton.Text = ControlStrings.SetupView_Edit_Button;
            _deleteButton.Text = ControlStrings.SetupView_Delete_Button;
            _enterButton.Text = ControlStrings.SetupView_Enter_Button;
            _cancelButton.Text = ControlStrings.SetupView_Cancel_Button;
            _doneButton.Text = ControlStrings.SetupView_Done_Button;

            if (_lastDockPosition != DockStyle.None)
            {
                this.SetListPanelPreferredSize();
            }

            _detailBottomPanel.MinimumSize = _detailButtonPanel.PreferredSize;
        }

        /// <summary>
        /// The list half must fit the width of its button row and three times that row's height; a
        /// 213 by 31 row gives 213 by 93.
        /// </summary>
        public Size GetListPanelPreferredSize()
        {
            Size bottomPanelPreferredSize = 
                _listBottomPanel.GetPreferredSize(_listBottomPanel.MinimumSize);

            var size = new Size(bottomPanelPreferredSize.Width,
                                         bottomPanelPreferredSize.Height*3);
            return size;
        }

        /// <summary>
        /// Moves the splitter only when the list half is smaller than its new minimum. Docked left
        /// at distance 180 with a preferred width of 220, the distance becomes 220; at 300 it
        /// stays. For Right and Bottom the distance is measured from the far edge, so the test is
        /// reversed.
        /// </summary>
        private void SetListPanelPreferredSize()
        {
            Size size = this.GetListPanelPreferredSize();
            _listPanel.MinimumSize = size;

            _lastSplitterDistance = _splitContainer.SplitterDistance;
            int splitterDistance = _lastSplitterDistance;
            bool skipSetSplitterDistance = false;

            //Adjust the distance for proper lineup alignment
            //with the setup title panel
            switch (_lastDockPosition)
            {
                case DockStyle.Left:
                    splitterDistance = size.Width;
                    skipSetSplitterDistance = splitterDistance > _lastSplitterDistance;
                    break;

                case DockStyle.Right:
                    splitterDistance = _splitContainer.Width - size.Width;
                    skipSetSplitterDistance = splitterDistance < _lastSplitterDistance;
                    break;

                case DockStyle.Top:
                    splitterDistance = size.Height;
                    skipSetSplitterDistance = splitterDistance > _lastSplitterDistance;
                    break;

                case DockStyle.Bottom:
                    splitterDistance = _splitContainer.Height - size.Height;
                    skipSetSplitterDistance = splitterDistance < _lastSplitterDistance;
                    break;

                default:
                    break;
            }

            // The halves' minimum sizes are updated before the splitter moves, so the new distance
            // is checked against the new limits.
            SetSplitContainerMinSize();

            if (skipSetSplitterDistance)
            {
                _lastSplitterDistance = splitterDistance;
                SetSplitterDistance(splitterDistance);
            }
        }

        /// <summary>
        /// Does not load the item here: it marks the key as both the on-the-fly item and the
        /// current selection and repopulates the grid, and GridDataLoaded then selects the row or
        /// hides it when the key is outside the filter. The column name is not used, and the result
        /// is true.
        /// </summary>
        public virtual bool LoadItem(
            string primaryKeyColumn, int primaryKey)
        {
            this.UpdateSearchFilterControls(_splitContainer.SplitterDistance);

            this._searchResultsModel.OnTheFlyItem = primaryKey;
            this._searchResultsModel.CurrentSelectionKey = primaryKey;
            this._searchResultsModel.Populate();
            return true;
        }
        
        /// <summary>
        /// Looks up the row of the table whose contactKey column equals contactKeyValue and returns
        /// its key column. Any result that is not an Int32 makes it return contactKeyValue
        /// unchanged.
        /// </summary>
        protected static Int32 ConvertContactKeyToPrimaryKey(String table, String key,
            String contactKey, Int32 contactKeyValue)
        {
            object keyValue = ServiceManager.CurrentDataService.QueryScalar(new TableReference(table).Restrict
                (new FieldReference(contactKey).
                In(new Expression(contactKeyValue)
                ))
                .DropAllBut(new FieldReference(key)));

            if (keyValue is Int32)
            {
                return (Int32) keyValue;
            }
            return contactKeyValue;
        }

        /// <summary>
        /// Clears any pending add, edit or delete and selects the row for the key. _loadingItem
        /// stays set during the selection so ListAfterRowActivate loads at once instead of waiting
        /// for the position delay.
        /// </summary>
        public Boolean LoadNullableItem(String primaryKeyColumn, Int32? primaryKey)
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(this.Name);
            }
            _loadingItem = true;

            try
            {
                _goIntoAddMode = false;
                _goIntoEditMode = false;
                _goIntoDeleteMode = false;

                this._searchResultsModel.CurrentSelectionKey = primaryKey;
                this._searchResultsView.SelectItem(primaryKey, null, SearchResultsControl.ItemSelectionOptions.None, SearchResultsControl.ItemSelectionActivationOptions.Active);

                return true;
            }
            finally
            {
                _loadingItem = false;
            }
        }

        /// <summary>
        /// Clearing SavedKeyValues before Populate makes the reload start from a fresh selection
        /// state; nothing happens while no model is set.
        /// </summary>
        protected virtual void RefreshList()
        {
            if (_searchResultsModel != null)
            {
                this._searchResultsModel.SavedKeyValues.Clear();
                this._searchResultsModel.Populate();
            }
        }

        /// <summary>
        /// Skips the load when the key equals the last loaded key, so activating the same row twice
        /// calls OnLoadItem once. On success the key is remembered and the control returns to
        /// browse state; on failure the key is not remembered, so the next activation tries again.
        /// </summary>
        protected virtual bool LoadItem(int primaryKey, bool showMessage)
        {
            if (primaryKey == _lastLoadedKey)
            {
                return true;
            }

            if (OnLoadItem(primaryKey, showMessage))
            {
                _lastLoadedKey = primaryKey;
                this.OnEditStateChanged(false);
                return true;
            }
            return false;
        }

        private void XPThemes_ThemeChanged(object sender, EventArgs e)
        {
            this.RefreshColors();
        }

        /// <summary>
        /// Recomputed on every theme change and in OnLoad, so the panels follow the current Office
        /// 2003 palette.
        /// </summary>
        private void RefreshColors()
        {
            var ligtherColor = Infragistics.Win.Office2003Colors.MainMenuBarGradientLight;

            //Set all the colors
            _detailPanel.BackColor = ligtherColor;
            _listPanel.BackColor = ligtherColor;
            _searchFilterView.SmartPanel.BackColor = ligtherColor;
            this.BackColor = ligtherColor;
            _detailCenterPanel.BackColor = SystemColors.Control;
            _listBorderPanel.BackColor = Infragistics.Win.Office2003Colors.OutlookNavPaneBorder;
            _detailBorderPanel.BackColor = Infragistics.Win.Office2003Colors.OutlookNavPaneBorder;
        }

        /// <summary>
        /// Hook for derived screens to fill the detail pane; returning false leaves the previous
        /// item marked as loaded.
        /// </summary>
        protected virtual bool OnLoadItem(int primaryKey, bool showMessage)
        {
            return true;
        }

        #endregion "EventHandlers"

        #region Properties

        /// <summary>
        /// Changing the value runs OnListVisibleChanged, which hides or shows Done and raises
        /// ListVisibleChanged; setting the same value does nothing.
        /// </summary>
        [Category("Appearance"), Bindable(true), Browsable(true), DefaultValue(true),
            Description("Show the list.")]
        public bool ListVisible
        {
            get
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(this.Name);
                }
                return _listVisible;
            }
            set
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(this.Name);
                }

                if (value != _listVisible)
                {
                    _listVisible = value;
                    this.OnListVisibleChanged(EventArgs.Empty);
                }
            }
        }

        [Category("Property Changed")]
        public event EventHandler ListVisibleChanged;

        /// <summary>
        /// The filter view leaves the tab order on every change, whichever way the list visibility
        /// goes.
        /// </summary>
        protected virtual void OnListVisibleChanged(EventArgs e)
        {
            LayoutButtons();

            this._searchFilterView.TabStop = false;

            if (this.ListVisibleChanged != null)
            {
                this.ListVisibleChanged(this, e);
            }
        }

        [Category("Action")]
        public event EventHandler OK;

        protected virtual void OnOK(EventArgs e)
        {
            if (this.OK != null)
            {
                this.OK(this, e);
            }
        }

        /// <summary>
        /// Done is shown only when both the list is visible and DoneButtonVisible is set.
        /// </summary>
        private void LayoutButtons()
        {
            this._doneButton.Visible = this._listVisible && this._doneButtonVisible;
        }

        /// <summary>
        /// Raised by the Cancel button after a successful Undo while the list is hidden.
        /// </summary>
        protected virtual void OnCancel(EventArgs e)
        {
            if (this.Cancel != null)
            {
                this.Cancel(this, e);
            }
        }

        [Category("Action")]
        public event EventHandler Cancel;

        /// <summary>
        /// Raised by the Done button after a successful save.
        /// </summary>
        protected virtual void OnClose(EventArgs e)
        {
            if (this.Close != null)
            {
                this.Close(this, e);
            }
        }

        [Category("Action")]
        public event EventHandler Close;

        public ScreenBase ControlsScreenBase
        {
            get
            {
                return _screenBase;
            }
            set
            {
                _screenBase = value;
            }
        }

        /// <summary>
        /// Override to return false for screens without a list: OnLoad then collapses Panel1
        /// instead of restoring dock settings, and DockListPaneAtNewPosition returns at once.
        /// </summary>
        public virtual bool ScreenHasListPane
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The DefaultValue attribute only guides the designer; the header label's text comes from
        /// whatever the setter is given.
        /// </summary>
        [Browsable(true), DefaultValue("Item Selection")]
        public string ListDockText
        {
            get
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(this.Name);
                }
                return _viewDockTextLabel.Text;
            }
            set
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(this.Name);
                }
                _viewDockTextLabel.Text = value;
            }
        }

        [Browsable(true), DefaultValue(true)]
        public bool ListDockTextVisible
        {
            get
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(this.Name);
                }
                return _viewDockTextLabel.Visible;
            }
            set
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(this.Name);
                }
                _viewDockTextLabel.Visible = value;
            }
        }

        /// <summary>
        /// Setting a new value updates the Done button at once; its visibility also depends on
        /// ListVisible.
        /// </summary>
        [Category("Appearance"), Bindable(true), Browsable(true), DefaultValue(false),
            Description("Show the Done button when the List is visible.")]
        public bool DoneButtonVisible
        {
            get
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(this.Name);
                }
                return _doneButtonVisible;
            }
            set
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(this.Name);
                }

                if (value != _doneButtonVisible)
                {
                    _doneButtonVisible = value;
                    this.OnDoneButtonVisibleChanged(EventArgs.Empty);
                }
            }
        }

        protected virtual void OnDoneButtonVisibleChanged(EventArgs e)
        {
            LayoutButtons();

            if (this.DoneButtonVisibleChanged != null)
            {
                this.DoneButtonVisibleChanged(this, e);
            }
        }

        [Category("Property Changed")]
        public event EventHandler DoneButtonVisibleChanged;

        [Bindable(false), Browsable(false)]
        public bool HasList
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Changing an Allow flag does not update the buttons until the next OnEditStateChanged;
        /// the action itself is checked when it is attempted.
        /// </summary>
        [Category("Behavior"), Browsable(true), DefaultValue(true),
            Description("Allow adding of new items.")]
        public bool AllowAdd
        {
            get
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(this.Name);
                }
                return _allowAdd;
            }
            set
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(this.Name);
                }
                _allowAdd = value;
            }
        }

        [Category("Behavior"), Browsable(true), DefaultValue(true),
            Description("Allow editing of items.")]
        public bool AllowEdit
        {
            get
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(this.Name);
                }
                return _allowEdit;
            }
            set
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(this.Name);
                }
                _allowEdit = value;
            }
        }

        [Category("Behavior"), Browsable(true), DefaultValue(true),
            Description("Allow deleting of items.")]
        public bool AllowDelete
        {
            get
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(this.Name);
                }
                return _allowDelete;
            }
            set
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(this.Name);
                }
                _allowDelete = value;
            }
        }

        /// <summary>
        /// The data object bound to the active grid row, or null when no row is active.
        /// </summary>
        public Object ActiveListObject
        {
            get
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(this.Name);
                }


                if (_searchResultsView.UltraGrid.ActiveRow == null)
                {
                    return null;
                }

                return _searchResultsView.UltraGrid.ActiveRow.ListObject;
            }
        }

        public Boolean IsLoadingItem
        {
            get
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(this.Name);
                }
                return _loadingItem;
            }
        }

        /// <summary>
        /// When false, BeforeRowActivate loads each row as it becomes active. When true,
        /// ListAfterRowActivate loads after PositionDelay and also runs pending add and delete
        /// requests.
        /// </summary>
        [Category("Behavior"), Browsable(true), DefaultValue(false),
            Description("True to load the item when the list item becomes active.")]
        public bool LoadOnActivate
        {
            get
            {
                return _loadOnActivate;
            }
            set
            {
                _loadOnActivate = value;
            }
        }

        /// <summary>
        /// Zero or less turns the delay off, so rows load at once on activation; positive values
        /// set the timer interval in milliseconds.
        /// </summary>
        [Category("Behavior"), Browsable(true), DefaultValue(500),
            Description("The delay before changing to a new row if LoadOnActivate is true.")]
        public int PositionDelay
        {
            get
            {
                if (_positionDelayTimerOff)
                {
                    return 0;
                }
                return _positionDelayTimer.Interval;
            }
            set
            {
                if (value <= 0)
                {
                    _positionDelayTimerOff = true;
                }
                else
                {
                    _positionDelayTimer.Interval = value;
                }
            }
        }

        #endregion

        #region Interface

        /// <summary>
        /// Moves the list pane to a new side while keeping its current size. Moving from Left with
        /// a 250-pixel list to Right in an 800-pixel container gives a distance of 800 - 250 = 550;
        /// moving from Top with a 150-pixel list to Left gives 150.
        /// </summary>
        public void DockListPaneAtNewPosition(DockStyle newPosition, bool bForceResize)
        {
            if (!this.ScreenHasListPane)
            {
                return;
            }

            // Only rearranges when settings exist and the side changes or a resize is forced;
            // otherwise the last splitter distance is reapplied.
            if (_splitContainerSettings != null &&
                (newPosition != _lastDockPosition || bForceResize))
            {
                this.SuspendLayout();

                int distance = 0;


                SplitterPanel panel;
                // Measures whichever half currently holds the list, because the list may already
                // have been moved to Panel2.
                if (this._splitContainer.Panel1.Controls.Contains(_listPanel))
                {
                    panel = this._splitContainer.Panel1;
                }
                else
                {
                    panel = this._splitContainer.Panel2;
                }

                int currentPanelWidth = panel.Width;
                int currentPanelHeight = panel.Height;

                // Unhooked so the intermediate splitter moves made while rearranging are not
                // saved; it is hooked again once the layout is final.
                _splitContainer.SplitterMoved -= new SplitterEventHandler(SplitContainer_SplitterMoved);

                if (newPosition == DockStyle.Left || newPosition == DockStyle.Top)
                {
                    if (_lastDockPosition == DockStyle.Top ||
                        _lastDockPosition == DockStyle.Bottom)
                    {
                        distance = currentPanelHeight;
                    }
                    else
                    {
                        distance = currentPanelWidth;
                    }
                }
                else if (newPosition == DockStyle.Right)
                {
                    if (_lastDockPosition == DockStyle.Top ||
                        _lastDockPosition == DockStyle.Bottom)
                    {
                        distance = _splitContainer.Width - currentPanelHeight;
                    }
                    else
                    {
                        distance = _splitContainer.Width - currentPanelWidth;
                    }
                }
                else if (newPosition == DockStyle.Bottom)
                {
                    if (_lastDockPosition == DockStyle.Left ||
                        _lastDockPosition == DockStyle.Right)
                    {
                        distance = _splitContainer.Height - currentPanelWidth;
                    }
                    else
                    {
                        distance = _splitContainer.Height - currentPanelHeight;
                    }
                }

                // Left and Top, and likewise Right and Bottom, keep the list in the same splitter
                // half, so those pairs need no move; every other change goes through SwapControls,
                // which itself returns early for Left or Top when the list is already in Panel1.
                bool swapPanels =
                    (newPosition == DockStyle.Top && _lastDockPosition == DockStyle.Left) ||
                    (newPosition == DockStyle.Left && _lastDockPosition == DockStyle.Top) ||
                    (newPosition == DockStyle.Right && _lastDockPosition == DockStyle.Bottom) ||
                    (newPosition == DockStyle.Bottom && _lastDockPosition == DockStyle.Right);

                if (!swapPanels)
                {
                    this.SwapControls(newPosition);
                }


                _lastDockPosition = newPosition;

                // The half holding the list is fixed, so resizing the form grows or shrinks the
                // detail pane instead.
                if (newPosition == DockStyle.Right || newPosition == DockStyle.Bottom)
                {
                    _splitContainer.FixedPanel = FixedPanel.Panel2;
                }
                else
                {
                    _splitContainer.FixedPanel = FixedPanel.Panel1;
                }

                if (newPosition == DockStyle.Left || newPosition == DockStyle.Right)
                {
                    _splitContainer.Orientation = Orientation.Vertical;
                }
                else
                {
                    _splitContainer.Orientation = Orientation.Horizontal;
                }

                _splitContainer.SplitterMoved += new SplitterEventHandler(SplitContainer_SplitterMoved);
                this.SetSplitContainerMinSize();
                this.SetSplitterDistance(distance);
                _lastSplitterDistance = distance;

                this.ResumeLayout(false);
            }
            else
            {
                _splitContainer.SplitterDistance = _lastSplitterDistance;
            }

            this.SetPanelPadding(newPosition);
        }

        /// <summary>
        /// Adds a 4-pixel right padding to whichever panes are not against the right edge; docked
        /// top or bottom, both panes get it.
        /// </summary>
        private void SetPanelPadding(DockStyle newPosition)
        {
            if (newPosition == DockStyle.Top || newPosition == DockStyle.Bottom)
            {
                _detailPanel.DockPadding.Right = 4;
                _listPanel.DockPadding.Right = 4;
            }
            else if (newPosition == DockStyle.Right)
            {
                _detailPanel.DockPadding.Right = 0;
                _listPanel.DockPadding.Right = 4;
            }
            else
            {
                _detailPanel.DockPadding.Right = 4;
                _listPanel.DockPadding.Right = 0;
            }
        }

        /// <summary>
        /// Each half holds only its one pane, so RemoveAt(0) empties both before they are re-added.
        /// The minimum sizes are exchanged together with the panes so the list's limit follows it
        /// to its new half.
        /// </summary>
        private void SwapControls(DockStyle newPosition)
        {
            if ((newPosition == DockStyle.Left || newPosition == DockStyle.Top) &&
                this._splitContainer.Panel1.Contains(_listPanel))
            {
                if (newPosition == DockStyle.Top)
                {
                    this._splitContainer.Orientation = Orientation.Horizontal;
                }
                return;
            }

            _splitContainer.Panel1.Controls.RemoveAt(0);
            _splitContainer.Panel2.Controls.RemoveAt(0);
            
            if (newPosition == DockStyle.Right || newPosition == DockStyle.Bottom)
            {
                _splitContainer.FixedPanel = FixedPanel.Panel2;
                var previousPanel2MinSize = _splitContainer.Panel2MinSize;
                _splitContainer.Panel2MinSize = _splitContainer.Panel1MinSize;
                _splitContainer.Panel1MinSize = previousPanel2MinSize;
                _splitContainer.Panel2.Controls.Add(_listPanel);
                _splitContainer.Panel1.Controls.Add(_detailPanel);
            }
            else
            {
                 _splitContainer.FixedPanel = FixedPanel.Panel1;
                    var previousPanel2MinSize = _splitContainer.Panel2MinSize;
                    _splitContainer.Panel2MinSize = _splitContainer.Panel1MinSize;
                    _splitContainer.Panel1MinSize = previousPanel2MinSize;
                    _splitContainer.Panel1.Controls.Add(_listPanel);
                    _splitContainer.Panel2.Controls.Add(_detailPanel);
            }
        }

        /// <summary>
        /// Records the request instead of adding at once. The selection options let the new row
        /// match by key or value, and with LoadOnActivate set the next ListAfterRowActivate loads
        /// the row and queues Original_AddItem. The result is true.
        /// </summary>
        public Boolean AddItem(String newItem)
        {
            if (_disposed)
                throw new ObjectDisposedException(this.Name);


            _searchResultsModel.ItemSelectionOptions = SearchResultsControl.ItemSelectionOptions.KeyColumnCanMatchValuesFromAddedItem |
                                                                                               SearchResultsControl.ItemSelectionOptions.ValueColumnCanMatchValuesFromAddedItem;

            _goIntoAddMode = true;
            _addNewItemValue = newItem;

            return true;
        }

        /// <summary>
        /// Runs Add and, if it succeeds, hands the text stored by AddItem to OnAddItem.
        /// </summary>
        private void Original_AddItem()
        {
            if (this.Add())
            {
                this.OnAddItem(this._addNewItemValue);
            }
        }

        protected virtual void OnAddItem(String newItem)
        {

        }

        /// <summary>
        /// Returns the model's current selection key, whatever column name is passed.
        /// </summary>
        public Object GetCurrentValueFromList(String columnName)
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(this.Name);
            }

            return this._searchResultsModel.CurrentSelectionKey;
        }

        /// <summary>
        /// Scans the loaded grid rows and compares each cell with itemValue as strings under the
        /// current culture, so an Int32 42 matches a cell holding 42 or "42". When no loaded row
        /// matches while the pager is still building its index, the value becomes the selection key
        /// so the row can be selected once it loads.
        /// </summary>
        public void ActivateRow(String columnName, Object itemValue)
        {
            _loadingItem = true;
            try
            {
                CompareInfo compareInfo = Formatter.CurrentCulture.CompareInfo;
                foreach (UltraGridRow row in _searchResultsView.UltraGrid.Rows)
                {
                    if (compareInfo.Compare(Convert.ToString(row.Cells[columnName].Value, Formatter.CurrentCulture),
                        Convert.ToString(itemValue, Formatter.CurrentCulture)) == 0)
                    {
                        // The error handler cancels data errors for rows whose record is not
                        // loaded yet; it unhooks itself when it fires and is also removed here
                        // after activation.
                        _searchResultsView.UltraGrid.Error += new ErrorEventHandler(ListUltraGrid_Error);
                        row.Activate();
                        row.Activate();
                        _searchResultsView.UltraGrid.Error -= new ErrorEventHandler(ListUltraGrid_Error);
                        return;
                    }
                }


                // PRSA_DND 4553: Manually, set the current selection key to the item value so that if the SearchResults
                // model populates again, and the range is indexed, it can be available for reselection by virtue of the current selection key
                if (this._searchResultsModel.DataPager.IsInitialized && this._searchResultsModel.DataPager.BuildingIndex)
                {
                    this._searchResultsModel.CurrentSelectionKey = itemValue;
                }

            }
            finally
            {
                _loadingItem = false;
            }
        }

        /// <summary>
        /// A link with an initial key selects that row; without one, the selection is reset. A tab
        /// index beyond the tab count falls back to the first tab, so index 5 with 3 tabs selects
        /// tab 0.
        /// </summary>
        protected void ActivateRow(String columnName, SetupLinkInfo setupLinkInfo, TabControl tabControl)
        {
            if (setupLinkInfo.InitialItemKey != null)
            {
                _searchResultsModel.CurrentSelectionKey = setupLinkInfo.InitialItemKey;
                ActivateRow(columnName, setupLinkInfo.InitialItemKey);
            }
            else
            {
                _searchResultsModel.CurrentSelectionKey = null;
                _searchResultsModel.ItemSelectionOptions = SearchResultsControl.ItemSelectionOptions.Reset;
            }

            if (tabControl != null)
            {
                tabControl.SelectedIndex = (setupLinkInfo.TabSelectedIndex < tabControl.TabCount) ? setupLinkInfo.TabSelectedIndex : 0;
            }

        }

        /// <summary>
        /// Only data errors from a cell with no row are cancelled, and the handler then unhooks
        /// itself.
        /// </summary>
        void ListUltraGrid_Error(object sender, Infragistics.Win.UltraWinGrid.ErrorEventArgs e)
        {
            if (e.ErrorType == ErrorType.Data &&
                    e.DataErrorInfo.Source == DataErrorSource.Cell &&
                    e.DataErrorInfo.Row == null)
            {
                // record not loaded
                e.Cancel = true;
                _searchResultsView.UltraGrid.Error -= new ErrorEventHandler(ListUltraGrid_Error);
            }
        }

        /// <summary>
        /// Default for screens that take no add-on-the-fly data; override to accept it and return
        /// true.
        /// </summary>
        public virtual Boolean SetData(IAddOnTheFlyData addDataProvider)
        {
            return false;
        }

        /// <summary>
        /// Stores this screen type's recent searches in the shared static map; setupLinkInfo itself
        /// is not read here.
        /// </summary>
        public virtual void GetLinkInfo(SetupLinkInfo setupLinkInfo)
        {
            _oldSearches[GetType()] = _searchFilterView.RecentSearches;
        }

        /// <summary>
        /// Gives a new instance the recent searches stored by GetLinkInfo for the same runtime
        /// type, if there are any.
        /// </summary>
        public virtual void SetLinkInfo(SetupLinkInfo setupLinkInfo)
        {
            if (_disposed)
                throw new ObjectDisposedException(this.Name);

            List<string> oldSearches;
            if (_oldSearches.TryGetValue(GetType(), out oldSearches)
                    && oldSearches != null)
            {
                _searchFilterView.RecentSearches = oldSearches;
            }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Saves the dock side and splitter distance after each splitter move; it is hooked only
        /// once settings exist.
        /// </summary>
        private void SplitContainer_SplitterMoved(object sender, SplitterEventArgs e)
        {
            _splitContainerSettings.Save(_splitContainer, _lastDockPosition);
        }

        /// <summary>
        /// Grid handlers are attached here, after the base load and only outside the designer. The
        /// parent's Name is the settings key, so each host keeps its own layout; without saved
        /// settings the list docks left at its minimum width. SplitterMoved is hooked last so
        /// restoring the layout does not save it again. Colors and padding are applied in design
        /// mode too.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this.LayoutButtons();

            if (!this.DesignMode)
            {
                this._searchResultsView.UltraGrid.BeforeRowDeactivate +=
                    new System.ComponentModel.CancelEventHandler(this.ListBeforeRowDeactivate);
                this._searchResultsView.UltraGrid.BeforeRowActivate +=
                    new Infragistics.Win.UltraWinGrid.RowEventHandler(this.ListBeforeRowActivate);
                this._searchResultsView.UltraGrid.AfterRowActivate +=
                    new System.EventHandler(this.ListAfterRowActivate);
                this._searchResultsView.UltraGrid.DoubleClick += new System.EventHandler(this.ListDoubleClick);
                this._searchResultsView.UltraGrid.Click += new System.EventHandler(this.ListClick);

                if (ScreenHasListPane)
                {
                    _splitContainerSettings = new CommonSplitContainerSettings(Parent.Name);
                    SplitterSettings settings = _splitContainerSettings.Restore();

                    if (settings != null)
                    {
                        _lastDockPosition = settings.DockingPosition;
                        _lastSplitterDistance = settings.SplitPosition;
                    }
                    else
                    {
                        _lastDockPosition = DockStyle.Left;
                        _lastSplitterDistance = _splitContainer.Panel1MinSize;
                    }

                    UpdateSearchFilterControls(_splitContainer.SplitterDistance);

                    SwapControls(_lastDockPosition);

                    if (_lastDockPosition == DockStyle.Right || _lastDockPosition == DockStyle.Left)
                    {
                        _splitContainer.Orientation = Orientation.Vertical;
                    }
                    else
                    {
                        _splitContainer.Orientation = Orientation.Horizontal;
                    }

                    this.SetSplitterDistance(_lastSplitterDistance);

                    _splitContainer.SplitterMoved += new SplitterEventHandler(SplitContainer_SplitterMoved);
                }
                else
                {
                    _splitContainer.Panel1Collapsed = true;
                }
            }

            this.RefreshColors();


            this._listPanel.DockPadding.All = 0;
            this._detailPanel.DockPadding.Bottom = 0;
            this._detailPanel.DockPadding.Left = 0;
            this._detailPanel.DockPadding.Right = 4;
            this._detailPanel.DockPadding.Top = 0;
        }

        /// <summary>
        /// Gives the list's half a minimum equal to the list's preferred width (side docking) or
        /// height (top or bottom), and the detail's half none. With no dock side known only the
        /// list panel's own minimum changes.
        /// </summary>
        private void SetSplitContainerMinSize()
        {
            var size = this.GetListPanelPreferredSize();
            this._listPanel.MinimumSize = size;

            switch (_lastDockPosition)
            {
                case DockStyle.Left:
                    _splitContainer.Panel1MinSize = size.Width;
                    _splitContainer.Panel2MinSize = 0;
                    break;

                case DockStyle.Right:
                    _splitContainer.Panel1MinSize = 0;
                    _splitContainer.Panel2MinSize = size.Width;
                    break;

                case DockStyle.Top:
                    _splitContainer.Panel1MinSize = size.Height;
                    _splitContainer.Panel2MinSize = 0;
                    break;

                case DockStyle.Bottom:
                    _splitContainer.Panel1MinSize = 0;
                    _splitContainer.Panel2MinSize = size.Height;
                    break;

                default:
                    break;
            }

            UpdateSearchFilterControls(size.Width);
        }

        /// <summary>
        /// A negative distance, which docking left and then right can produce, is replaced by the
        /// default distance, and that value is also stored as the last distance.
        /// </summary>
        private void SetSplitterDistance(int distance)
        {
            //Make sure .splitterDistance gets a positive number, negative number is
            //due to postioning docked to left then dock on right etc.
            if (distance < 0)
            {
                distance = _defaultSplitterDistance;
                _lastSplitterDistance = _defaultSplitterDistance;
            }

            _splitContainer.SplitterDistance = distance;
        }

        /// <summary>
        /// Refuses the add with a message when AllowAdd is false. When the grid has no add row,
        /// row-change events are suspended so the row changes during the add neither save nor load;
        /// a successful add clears the last loaded key.
        /// </summary>
        protected override void OnAdding(CancelEventArgs e)
        {
            if (!this.AllowAdd)
            {
                MessageBox.Show(this.FindForm(), OnGetAddInsufficientSecurityPrompt(),
                                    BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
                return;
            }

            _suspendBeforeRowChangeEvents = !_searchResultsView.IncludeAddRow;

            base.OnAdding (e);

            if (!e.Cancel)
            {
                _lastLoadedKey = null;
            }
        }

        /// <summary>
        /// Keeps the current row active when Save(true) fails, so unsaved or invalid edits block
        /// moving to another row.
        /// </summary>
        private void ListBeforeRowDeactivate(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!_suspendBeforeRowChangeEvents)
            {
                e.Cancel = !this.Save(true);
            }
        }

        /// <summary>
        /// Only loads when LoadOnActivate is off; the key cell of the row about to be activated
        /// must be an Int32. Errors are handled as in ListPositionChanged.
        /// </summary>
        protected virtual void ListBeforeRowActivate(object sender, Infragistics.Win.UltraWinGrid.RowEventArgs e)
        {
            if (!LoadOnActivate && !_suspendBeforeRowChangeEvents)
            {
                try
                {
                    String primaryKeyColumn =
                        StringTools.GetKeyColumnNameFromTableName(this.ItemTableName);
                    try
                    {
                        Object idStr = e.Row.Cells[primaryKeyColumn].Value;
                        if (idStr is Int32)
                        {
                            Int32 id = (Int32)idStr;
                            this.LoadItem(id, true);
                        }
                    }
                    catch (InvalidCastException)
                    {
                    }
                }
                catch (InvalidUserException)
                {
                    throw;
                }
                catch (Exception ee)
                {
                    MessageBox.Show(ee.Message);
                }
            }
        }

        /// <summary>
        /// Selects the newly active row and, if the model has no selection key yet, reports this
        /// row's key column as the selection. Suspended row-change events resume here. With
        /// LoadOnActivate on, a pending add or delete loads the row at once and then queues the
        /// action; otherwise the load is immediate while an item is being loaded or the delay is
        /// off, and deferred by the timer in all other cases.
        /// </summary>
        private void ListAfterRowActivate(object sender, EventArgs e)
        {
            UltraGridRow row = this._searchResultsView.UltraGrid.ActiveRow;

            if (row != null)
            {
                row.Selected = true;

                // PRSA_DND 3743
                // if current selection key isn't set just chose the default key field
                if (this._searchResultsModel.CurrentSelectionKey == null)
                {
                    String primaryKeyColumn = StringTools.GetKeyColumnNameFromTableName(this.ItemTableName);
                    this._searchResultsModel.SelectionChanged(row.Cells[primaryKeyColumn].Value, row);
                }
            }

            _suspendBeforeRowChangeEvents = false;

            if (LoadOnActivate)
            {
                if (_goIntoAddMode)
                {
                    _positionDelayTimer.Stop();
                    this.ListPositionChanged();
                    _goIntoAddMode = false;
                    this.BeginInvoke((MethodInvoker)Original_AddItem);
                }
                else if (_goIntoDeleteMode)
                {
                    _positionDelayTimer.Stop();
                    this.ListPositionChanged();
                    _goIntoDeleteMode = false;
                    this.BeginInvoke((MethodInvoker)DoBaseDelete);
                }
                else
                {
                    if (IsLoadingItem || PositionDelay <= 0)
                    {
                        this.ListPositionChanged();
                    }
                    else
                    {
                        _positionDelayTimer.Stop();
                        _positionDelayTimer.Start();
                    }
                }
            }
        }

        /// <summary>
        /// Only marks a delete as pending and returns true; DoBaseDelete performs it later.
        /// </summary>
        public override Boolean Delete(Boolean showConfirmationPrompt)
        {
            _goIntoDeleteMode = true;
            return true;
        }

        /// <summary>
        /// Refuses with a message when AllowDelete is false. After a successful base delete the
        /// on-the-fly marker is cleared, selection is reset if no key remains, the last hidden row
        /// is restored and the grid reloads.
        /// </summary>
        private void DoBaseDelete()
        {
            if (!this.AllowDelete)
            {
                MessageBox.Show(this.FindForm(), OnGetDeleteInsufficientSecurityPrompt(),
                                    BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            if (base.Delete(true))
            {
                this._searchResultsModel.OnTheFlyItem = null;
                if (_searchResultsModel.CurrentSelectionKey == null)
                {
                    _searchResultsModel.ItemSelectionOptions = SearchResultsControl.ItemSelectionOptions.Reset;
                }
                _searchResultsView.UndoLastHideRow();
                this._searchResultsModel.Populate();
            }
        }

        /// <summary>
        /// With LoadOnActivate on, an edit asked for while the pager is not ready, still indexing
        /// or waiting on the position delay is recorded and refused; ListPositionChanged retries it
        /// after the item loads.
        /// </summary>
        protected override Boolean OnEdit()
        {
            if (LoadOnActivate)
            {
                if (!_searchResultsModel.DataPager.IsInitialized ||
                    _searchResultsModel.DataPager.BuildingIndex ||
                    _positionDelayTimer.Enabled)
                {
                    _goIntoEditMode = true;
                    return false;
                }
            }

            _goIntoEditMode = false;

            if (!this.AllowEdit)
            {
                MessageBox.Show(this.FindForm(), OnGetEditInsufficientSecurityPrompt(), BrandManager.GetProductName(Formatter.CurrentUICulture),
                                MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            return base.OnEdit();
        }

        /// <summary>
        /// Deletion requested through the base class is deferred in the same way as Delete.
        /// </summary>
        protected override bool OnDelete()
        {
            _goIntoDeleteMode = true;
            return true;
        }

        /// <summary>
        /// Hit-tests the grid at the mouse position; returns null when the point is not over a row,
        /// such as headers or empty space.
        /// </summary>
        protected UltraGridRow FindClickedRow()
        {
            UltraGridUIElement element = (UltraGridUIElement) this._searchResultsView.UltraGrid.MainUIElement;
            UIElement existingElement =
                element.ElementFromPoint(
                    this._searchResultsView.UltraGrid.PointToClient(Cursor.Position));
            if (existingElement != null)
            {
                return (UltraGridRow) existingElement.GetContext(typeof (UltraGridRow));
            }
            return null;
        }

        /// <summary>
        /// Finishes any pending delayed load for the clicked row first, then queues an Edit click,
        /// so the edit works on the row that was double-clicked.
        /// </summary>
        private void ListDoubleClick(object sender, EventArgs e)
        {

            UltraGridRow row = FindClickedRow();

            if (row != null)
            {
                this.ForceListPositionChanged();
                BeginInvoke((MethodInvoker)_editButton.PerformClick);
            }
        }

        /// <summary>
        /// Runs a delayed load now instead of waiting for the timer; nothing happens when no load
        /// is pending.
        /// </summary>
        protected void ForceListPositionChanged()
        {
            if (_positionDelayTimer.Enabled)
            {
                _positionDelayTimer.Stop();
                ListPositionChanged();
            }
        }

        /// <summary>
        /// A click on a row loads it at once instead of after the position delay.
        /// </summary>
        private void ListClick(object sender, EventArgs e)
        {
            UltraGridRow row = FindClickedRow();

            if (row != null)
            {
                this.ForceListPositionChanged();
            }
        }

        #endregion

        #region IOnTheFlyControl implementations
        public virtual void Initialize()
        {
            if (_disposed)
                throw new ObjectDisposedException(this.Name);
        }

        /// <summary>
        /// Hides Control.BackColor; the getter throws after Dispose while the setter does not.
        /// </summary>
        [Browsable(true)]
        public Color BackColor
        {
            get
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(this.Name);
                }
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
            }
        }

        public void ResetBackColor()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(this.Name);
            }
            BackColor = SystemColors.Control;
        }

        #endregion

        /// <summary>
        /// Clears the selection key and lets the new row match by key or value column before the
        /// grid shows its add row.
        /// </summary>
        protected void FinishGoingIntoAddModeForSearchResults()
        {
            _searchResultsModel.CurrentSelectionKey = null;
            _searchResultsModel.ItemSelectionOptions = SearchResultsControl.ItemSelectionOptions.KeyColumnCanMatchValuesFromAddedItem |
                                                                                               SearchResultsControl.ItemSelectionOptions.ValueColumnCanMatchValuesFromAddedItem;

            _searchResultsView.EnterAddMode();
        }

        /// <summary>
        /// Undoing an edit reloads the grid to drop uncommitted changes, and undoing an add removes
        /// the grid's add row while keeping the current selection key.
        /// </summary>
        protected override Boolean OnUndo()
        {
            if (_searchResultsModel != null)
            {
                if (this.EditingItem)
                {
                    _searchResultsModel.Populate();
                }
                if (this.AddingItem)
                {
                    _searchResultsView.ExitAddMode(SearchResultsControl.ExitAddModeOptions.CancelAdd, _searchResultsModel.CurrentSelectionKey);
                }
            }
            return base.OnUndo();
        }

        /// <summary>
        /// Commits the grid's add row and, when the key is an Int32, notifies the model of the save
        /// and reloads the grid; for an add the key is also saved so GridDataLoaded reselects the
        /// new row.
        /// </summary>
        protected override void OnSaveSucceeded()
        {
            if (_searchResultsModel != null)
            {
                Object key = _searchResultsModel.CurrentSelectionKey;

                if (this.AddingItem)
                {
                    _searchResultsView.ExitAddMode(SearchResultsControl.ExitAddModeOptions.CommitAdd, key);
                }

                if (key is Int32)
                {
                    //Set this to activate the added row on GridDataLoaded
                    if (this.AddingItem)
                    {
                        _savedCurrentSelectionKey = key;
                    }
                    this._searchResultsModel.OnSaved(this,
                                                     new SavedEventArgs(key, null));
                    this._searchResultsModel.Populate();
                }
            }
        }

        /// <summary>
        /// true means adding or editing: only Enter and Cancel are enabled. false means browsing:
        /// Add follows AllowAdd, and Edit and Delete also need at least one grid row. On leaving
        /// edit state focus returns to the search box, and the default button is recomputed.
        /// </summary>
        protected override void OnEditStateChanged(Boolean enabled)
        {
            base.OnEditStateChanged(enabled);

            bool hadFocus = this._enterButton.Enabled;
            this._addButton.Enabled = !enabled && this._allowAdd;
            // With AllowEdit off and 5 rows while browsing, Edit is disabled while Delete follows
            // AllowDelete.
            this._editButton.Enabled = !enabled && this._allowEdit && this._searchResultsView.UltraGrid.Rows.Count > 0;
            this._deleteButton.Enabled = !enabled && this._allowDelete && this._searchResultsView.UltraGrid.Rows.Count > 0;
            this._enterButton.Enabled = enabled && (this._allowAdd || this._allowEdit);
            this._cancelButton.Enabled = enabled && (this._allowAdd || this._allowEdit);
            if (hadFocus != enabled && !enabled)
            {
                this._searchFilterView.SetFocusToSearchTextBox(true);
            }
            this.SetFormDefaultButtons();
        }

        /// <summary>
        /// Picks the row to show after deleting: the next row, or the previous one when the deleted
        /// row was last. With 5 rows, index 2 gives row 3 and index 4 gives row 3. A key of zero or
        /// less, or one the pager can't place, gives index -1 and so row 0, or null when the grid
        /// is empty.
        /// </summary>
        protected UltraGridRow DetermineNextRowAfterDelete(Int32 primaryKey)
        {
            UltraGridRow nextRow = null;
            Int32 indexOfCurrentRow = -1;
            if (primaryKey > 0)
            {
                indexOfCurrentRow = _searchResultsModel.DataPager.GetRowIndex(primaryKey);
            }

            if (indexOfCurrentRow >= _searchResultsView.UltraGrid.Rows.Count - 1)
            {
                if (indexOfCurrentRow > 0)
                {
                    nextRow =
                        _searchResultsView.UltraGrid.Rows[indexOfCurrentRow - 1];
                }
            }
            else
            {
                nextRow =
                    _searchResultsView.UltraGrid.Rows[indexOfCurrentRow + 1];
            }

            return nextRow;
        }

        /// <summary>
        /// Only acts when the list is docked left; the filter controls get the list width minus 4
        /// pixels, clamped at 0, plus the full top panel width.
        /// </summary>
        private  void UpdateSearchFilterControls(Int32 listWidth)
        {
            if (_lastDockPosition == DockStyle.Left)
            {
                int panelWidth = listWidth - 4;
                if (panelWidth < 0)
                {
                    panelWidth = 0;
                }

                _searchFilterView.SearchFilterRepositionControls(panelWidth, _topPanel.Width);
            }
        }
        #endregion
    }
    #endregion
}
