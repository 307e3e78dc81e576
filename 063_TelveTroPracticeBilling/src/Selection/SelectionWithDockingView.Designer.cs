namespace TelveTro.Practice.Billing.Selection {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    using Infragistics.Win;
    using Infragistics.Win.UltraWinDock;

    using TelveTro.Common.Controls.Grid;
    using TelveTro.Common.Glossary;
    using TelveTro.Practice.Billing.Properties;
    using TelveTro.Practice.Controls;
    using TelveTro.Practice.Controls.Grid;
    using TelveTro.Practice.Reports.Design;
    using TelveTro.Practice.Resources;

    /// <summary>
    /// Shows the billing selection grids along with the selection criteria.
    /// </summary>
    public class SelectionWithDockingView : UserControl, ITranslator {
        private TelveTro.Common.Settings.Client.CommonDockingSettings _dockSettings;
        private IContainer components;
        private Panel _selectionPanel;
        private UltraDockManager _ultraDockManager;
        private AutoHideControl _SelectionWithDockingViewAutoHideControl;
        private UnpinnedTabArea _SelectionWithDockingViewUnpinnedTabAreaBottom;
        private UnpinnedTabArea _SelectionWithDockingViewUnpinnedTabAreaTop;
        private UnpinnedTabArea _SelectionWithDockingViewUnpinnedTabAreaRight;
        private UnpinnedTabArea _SelectionWithDockingViewUnpinnedTabAreaLeft;
        private DockableWindow _dockableWindow;
        private WindowDockingArea _windowDockingArea;
        private CommonAccessGrid _rightGrid;
        private ResultLimitIndicatorPanel _resultLimitIndicatorPanel;
        private CommonAccessGrid _leftGrid;
        private ContextMenu _leftContextMenu;
        private MenuItem _leftSelectAllMenuItem;
        private MenuItem _leftDeselectAllMenuItem;
        private MenuItem _leftMenuItemSeparator;
        private MenuItem _leftPrintGridMenuItem;
        private PrintJournalMenuItem _leftPreviewBillingWorksheetMenuItem;
        private ContextMenu _rightContextMenu;
        private MenuItem _rightDeselectAllMenuItem;
        private MenuItem _rightMenuItemSeparator;
        private MenuItem _rightPrintGridMenuItem;
        private PrintJournalMenuItem _rightPreviewBillingWorksheetMenuItem;

        public SelectionWithDockingView() {
            InitializeComponent();
        }

        // Overriden form methods

        /// <summary>
        /// Performs the necessary frame operations when the form is shown.
        /// </summary>
        /// 
        /// <remarks>
        /// Here, we are doing these tasks:
        /// <list type="bullet">
        /// <item>
        /// <description>
        /// Restore dockable window settings from the config file.
        /// </description>
        /// </item>
        /// </list>
        /// </remarks>
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);

            // RuntimeIsExecutingCheck - Only instantiate and restore dockable windows at runtime
            if (!this.DesignMode && _ultraDockManager.ControlPanes.Count > 0) {

                // Not sure why the dock area is a part of the control pane,
                // but this seems to be the pane we want
                DockableControlPane dockableControlPane = _ultraDockManager.ControlPanes[0];

                // Unsubscribe from dock manager events

                _ultraDockManager.AfterDockChange -= new PaneEventHandler(_ultraDockManager_AfterDockChange);
                _ultraDockManager.AfterSplitterDrag -= new PanesEventHandler(_ultraDockManager_AfterSplitterDrag);
                _ultraDockManager.PropertyChanged -= new Infragistics.Win.PropertyChangedEventHandler(_ultraDockManager_PropertyChanged);
                dockableControlPane.SubObjectPropChanged -= new Infragistics.Shared.SubObjectPropChangeEventHandler(DockableControlPane_SubObjectPropChanged);

                // Initialize dockable windows
                _dockSettings = new TelveTro.Common.Settings.Client.CommonDockingSettings("BillingSelectionScreen.SelectionGrid");
                _dockSettings.Restore(_ultraDockManager);

                // Resubscribe to dock manager events

                _ultraDockManager.AfterDockChange += new PaneEventHandler(_ultraDockManager_AfterDockChange);
                _ultraDockManager.AfterSplitterDrag += new PanesEventHandler(_ultraDockManager_AfterSplitterDrag);
                _ultraDockManager.PropertyChanged += new Infragistics.Win.PropertyChangedEventHandler(_ultraDockManager_PropertyChanged);
                dockableControlPane.SubObjectPropChanged += new Infragistics.Shared.SubObjectPropChangeEventHandler(DockableControlPane_SubObjectPropChanged);
            }
        }

        // Clients

        public void PerformTranslation() {
            // Dockable window titles
            foreach (DockableControlPane pane in _ultraDockManager.ControlPanes)
                if (pane.Control == _selectionPanel) {
                    pane.Text = BillingStrings.DetailBilling_BillingSelectionTab;
                    break;
                }

            // Left group
            _leftSelectAllMenuItem.Text = Strings.SelectAll;
            _leftDeselectAllMenuItem.Text = Strings.DeselectAll;
            _leftPrintGridMenuItem.Text = Strings.PrintGrid;
            _leftPreviewBillingWorksheetMenuItem.Text = BillingStrings.SelectionWithDockingView_PreviewBillingWorksheetMenuText;
            _leftPreviewBillingWorksheetMenuItem.PerformTranslation();

            // Right group
            _rightDeselectAllMenuItem.Text = Strings.DeselectAll;
            _rightPrintGridMenuItem.Text = Strings.PrintGrid;
            _rightPreviewBillingWorksheetMenuItem.Text = BillingStrings.SelectionWithDockingView_PreviewBillingWorksheetMenuText;
            _rightPreviewBillingWorksheetMenuItem.PerformTranslation();
        }

        // Events raised by this component

        internal event EventHandler ResultLimitIncreased {
            add { _resultLimitIndicatorPanel.ResultLimitIncreased += value; }
            remove { _resultLimitIndicatorPanel.ResultLimitIncreased -= value; }
        }

        internal MenuItem LeftSelectAllMenuItem { get { return _leftSelectAllMenuItem; } }
        internal MenuItem LeftDeselectAllMenuItem { get { return _leftDeselectAllMenuItem; } }
        internal MenuItem LeftPrintGridMenuItem { get { return _leftPrintGridMenuItem; } }
        internal PrintJournalMenuItem LeftPreviewBillingWorksheetMenuItem { get { return _leftPreviewBillingWorksheetMenuItem; } }
        internal MenuItem RightDeselectAllMenuItem { get { return _rightDeselectAllMenuItem; } }
        internal MenuItem RightPrintGridMenuItem { get { return _rightPrintGridMenuItem; } }
        internal PrintJournalMenuItem RightPreviewBillingWorksheetMenuItem { get { return _rightPreviewBillingWorksheetMenuItem; } }

        // Clients

        internal CommonAccessGrid LeftGrid { get { return _leftGrid; } }
        internal CommonAccessGrid RightGrid { get { return _rightGrid; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal int ResultLimit {
            get { return _resultLimitIndicatorPanel.ResultLimit; }
            set { _resultLimitIndicatorPanel.RestoreResultLimit(value); }
        }

        internal void SetResultLimitVisible(bool value) {
            _resultLimitIndicatorPanel.Visible = value;
        }

        internal void SetBillingWorksheetMenuItemsVisible(bool rowsAreSelected) {
                _leftPreviewBillingWorksheetMenuItem.SetVisible(rowsAreSelected);
                bool billingWorksheetMenuItemAreVisible = _leftPreviewBillingWorksheetMenuItem.Visible;
                _leftMenuItemSeparator.Visible = billingWorksheetMenuItemAreVisible;
                _rightPreviewBillingWorksheetMenuItem.Visible = billingWorksheetMenuItemAreVisible;
                _rightMenuItemSeparator.Visible = billingWorksheetMenuItemAreVisible;
            }

        /// <summary>
        /// Reload the Billing Worksheet Preview menu items (left and right menus)
        /// using a new billing client
        /// </summary>
        internal void ReloadBillingWorksheetMenuItems() {
                _leftPreviewBillingWorksheetMenuItem.Load();
                _rightPreviewBillingWorksheetMenuItem.Load();

                SetBillingWorksheetMenuItemsVisible(true);
            }

        // Events

        private void _ultraDockManager_AfterDockChange(object sender, PaneEventArgs e) {
            _dockSettings.Save(_ultraDockManager);
        }

        private void _ultraDockManager_AfterSplitterDrag(object sender, PanesEventArgs e) {
            _dockSettings.Save(_ultraDockManager);
        }

        private void _ultraDockManager_PropertyChanged(object sender, Infragistics.Win.PropertyChangedEventArgs e) {
            _dockSettings.Save(_ultraDockManager);
        }

        private void DockableControlPane_SubObjectPropChanged(Infragistics.Shared.PropChangeInfo propChange) {
            _dockSettings.Save(_ultraDockManager);
        }

        // Focus

        private void _leftGrid_Enter(object sender, EventArgs e) {
            GridEffects.ActivateFirstCell(_leftGrid);
        }

        private void _rightGrid_Enter(object sender, EventArgs e) {
            GridEffects.ActivateFirstCell(_rightGrid);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance captionAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.DockedRight, new System.Guid("66ea4c55-0937-490c-8736-a7d4a26b0d05"));
            Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("16cd2f54-3675-4db9-9c1f-aa1624a56528"), new System.Guid("00000000-0000-0000-0000-000000000000"), -1, new System.Guid("66ea4c55-0937-490c-8736-a7d4a26b0d05"), 0);
            Infragistics.Win.Appearance splitterBarAppearance = new Infragistics.Win.Appearance();
            this._selectionPanel = new System.Windows.Forms.Panel();
            this._rightGrid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
            this._rightContextMenu = new System.Windows.Forms.ContextMenu();
            this._rightDeselectAllMenuItem = new System.Windows.Forms.MenuItem();
            this._rightPrintGridMenuItem = new System.Windows.Forms.MenuItem();
            this._rightMenuItemSeparator = new System.Windows.Forms.MenuItem();
            this._rightPreviewBillingWorksheetMenuItem = new TelveTro.Practice.Reports.Design.PrintJournalMenuItem();
            this._ultraDockManager = new Infragistics.Win.UltraWinDock.UltraDockManager(this.components);
            this._SelectionWithDockingViewUnpinnedTabAreaLeft = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._SelectionWithDockingViewUnpinnedTabAreaRight = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._SelectionWithDockingViewUnpinnedTabAreaTop = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._SelectionWithDockingViewUnpinnedTabAreaBottom = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._SelectionWithDockingViewAutoHideControl = new Infragistics.Win.UltraWinDock.AutoHideControl();
            this._dockableWindow = new Infragistics.Win.UltraWinDock.DockableWindow();
            this._windowDockingArea = new Infragistics.Win.UltraWinDock.WindowDockingArea();
            this._resultLimitIndicatorPanel = new TelveTro.Practice.Controls.ResultLimitIndicatorPanel();
            this._leftGrid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
            this._leftContextMenu = new System.Windows.Forms.ContextMenu();
            this._leftSelectAllMenuItem = new System.Windows.Forms.MenuItem();
            this._leftDeselectAllMenuItem = new System.Windows.Forms.MenuItem();
            this._leftPrintGridMenuItem = new System.Windows.Forms.MenuItem();
            this._leftMenuItemSeparator = new System.Windows.Forms.MenuItem();
            this._leftPreviewBillingWorksheetMenuItem = new TelveTro.Practice.Reports.Design.PrintJournalMenuItem();
            this._selectionPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._rightGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._ultraDockManager)).BeginInit();
            this._dockableWindow.SuspendLayout();
            this._windowDockingArea.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._leftGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // _selectionPanel
            // 
            this._selectionPanel.Controls.Add(this._rightGrid);
            this._selectionPanel.Location = new System.Drawing.Point(0, 23);
            this._selectionPanel.Name = "_selectionPanel";
            this._selectionPanel.Size = new System.Drawing.Size(200, 260);
            this._selectionPanel.TabIndex = 7;
            // 
            // _rightGrid
            // 
            this._rightGrid.CausesValidation = false;
            this._rightGrid.ContextMenu = this._rightContextMenu;
            this._rightGrid.DisplayLayout.MaxColScrollRegions = 1;
            this._rightGrid.DisplayLayout.MaxRowScrollRegions = 1;
            this._rightGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this._rightGrid.DisplayLayout.Override.AllowColSizing = Infragistics.Win.UltraWinGrid.AllowColSizing.Synchronized;
            this._rightGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this._rightGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.True;
            this._rightGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
            this._rightGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this._rightGrid.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Fixed;
            this._rightGrid.DisplayLayout.Override.RowSizingArea = Infragistics.Win.UltraWinGrid.RowSizingArea.RowSelectorsOnly;
            this._rightGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this._rightGrid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._rightGrid.DisplayLayout.Override.SelectTypeGroupByRow = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._rightGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._rightGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToLastItem;
            this._rightGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this._rightGrid.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControl;
            this._rightGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._rightGrid.Location = new System.Drawing.Point(0, 0);
            this._rightGrid.Name = "_rightGrid";
            this._rightGrid.Size = new System.Drawing.Size(200, 260);
            this._rightGrid.TabIndex = 0;
            this._rightGrid.Enter += new System.EventHandler(this._rightGrid_Enter);
            // 
            // _rightContextMenu
            // 
            this._rightContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this._rightDeselectAllMenuItem,
            this._rightPrintGridMenuItem,
            this._rightMenuItemSeparator,
            this._rightPreviewBillingWorksheetMenuItem});
            // 
            // _rightDeselectAllMenuItem
            // 
            this._rightDeselectAllMenuItem.Index = 0;
            // 
            // _rightPrintGridMenuItem
            // 
            this._rightPrintGridMenuItem.Index = 1;
            // 
            // _rightMenuItemSeparator
            // 
            this._rightMenuItemSeparator.Index = 2;
            this._rightMenuItemSeparator.Text = "-";
            // 
            // _rightPreviewBillingWorksheetMenuItem
            // 
            this._rightPreviewBillingWorksheetMenuItem.Index = 3;
            this._rightPreviewBillingWorksheetMenuItem.Visible = false;
            // 
            // _ultraDockManager
            // 
            this._ultraDockManager.AnimationEnabled = false;
            this._ultraDockManager.AnimationSpeed = Infragistics.Win.UltraWinDock.AnimationSpeed.StandardSpeedPlus5;
            this._ultraDockManager.BorderStyleSplitterBars = Infragistics.Win.UIElementBorderStyle.None;
            this._ultraDockManager.DefaultPaneSettings.AllowClose = Infragistics.Win.DefaultableBoolean.False;
            captionAppearance.BackColor = System.Drawing.SystemColors.ControlDark;
            captionAppearance.FontData.BoldAsString = "True";
            captionAppearance.FontData.SizeInPoints = 12F;
            captionAppearance.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this._ultraDockManager.DefaultPaneSettings.CaptionAppearance = captionAppearance;
            dockableControlPane.Control = this._selectionPanel;
            dockableControlPane.FlyoutSize = new System.Drawing.Size(200, -1);
            dockableControlPane.OriginalControlBounds = new System.Drawing.Rectangle(137, 39, 213, 360);
            dockableControlPane.Size = new System.Drawing.Size(100, 100);
            dockAreaPane.Panes.AddRange(new Infragistics.Win.UltraWinDock.DockablePaneBase[] {
            dockableControlPane});
            dockAreaPane.Size = new System.Drawing.Size(200, 283);
            dockAreaPane.TextTab = "";
            this._ultraDockManager.DockAreas.AddRange(new Infragistics.Win.UltraWinDock.DockAreaPane[] {
            dockAreaPane});
            this._ultraDockManager.HostControl = this;
            this._ultraDockManager.ShowCloseButton = false;
            this._ultraDockManager.ShowDisabledButtons = false;
            splitterBarAppearance.BackColor = System.Drawing.Color.Transparent;
            this._ultraDockManager.SplitterBarAppearance = splitterBarAppearance;
            // 
            // _SelectionWithDockingViewUnpinnedTabAreaLeft
            // 
            this._SelectionWithDockingViewUnpinnedTabAreaLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this._SelectionWithDockingViewUnpinnedTabAreaLeft.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._SelectionWithDockingViewUnpinnedTabAreaLeft.Location = new System.Drawing.Point(0, 0);
            this._SelectionWithDockingViewUnpinnedTabAreaLeft.Name = "_SelectionWithDockingViewUnpinnedTabAreaLeft";
            this._SelectionWithDockingViewUnpinnedTabAreaLeft.Owner = this._ultraDockManager;
            this._SelectionWithDockingViewUnpinnedTabAreaLeft.Size = new System.Drawing.Size(0, 283);
            this._SelectionWithDockingViewUnpinnedTabAreaLeft.TabIndex = 8;
            // 
            // _SelectionWithDockingViewUnpinnedTabAreaRight
            // 
            this._SelectionWithDockingViewUnpinnedTabAreaRight.Dock = System.Windows.Forms.DockStyle.Right;
            this._SelectionWithDockingViewUnpinnedTabAreaRight.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._SelectionWithDockingViewUnpinnedTabAreaRight.Location = new System.Drawing.Point(564, 0);
            this._SelectionWithDockingViewUnpinnedTabAreaRight.Name = "_SelectionWithDockingViewUnpinnedTabAreaRight";
            this._SelectionWithDockingViewUnpinnedTabAreaRight.Owner = this._ultraDockManager;
            this._SelectionWithDockingViewUnpinnedTabAreaRight.Size = new System.Drawing.Size(21, 283);
            this._SelectionWithDockingViewUnpinnedTabAreaRight.TabIndex = 9;
            // 
            // _SelectionWithDockingViewUnpinnedTabAreaTop
            // 
            this._SelectionWithDockingViewUnpinnedTabAreaTop.Dock = System.Windows.Forms.DockStyle.Top;
            this._SelectionWithDockingViewUnpinnedTabAreaTop.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._SelectionWithDockingViewUnpinnedTabAreaTop.Location = new System.Drawing.Point(0, 0);
            this._SelectionWithDockingViewUnpinnedTabAreaTop.Name = "_SelectionWithDockingViewUnpinnedTabAreaTop";
            this._SelectionWithDockingViewUnpinnedTabAreaTop.Owner = this._ultraDockManager;
            this._SelectionWithDockingViewUnpinnedTabAreaTop.Size = new System.Drawing.Size(564, 0);
            this._SelectionWithDockingViewUnpinnedTabAreaTop.TabIndex = 1;
            // 
            // _SelectionWithDockingViewUnpinnedTabAreaBottom
            // 
            this._SelectionWithDockingViewUnpinnedTabAreaBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._SelectionWithDockingViewUnpinnedTabAreaBottom.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._SelectionWithDockingViewUnpinnedTabAreaBottom.Location = new System.Drawing.Point(0, 283);
            this._SelectionWithDockingViewUnpinnedTabAreaBottom.Name = "_SelectionWithDockingViewUnpinnedTabAreaBottom";
            this._SelectionWithDockingViewUnpinnedTabAreaBottom.Owner = this._ultraDockManager;
            this._SelectionWithDockingViewUnpinnedTabAreaBottom.Size = new System.Drawing.Size(564, 0);
            this._SelectionWithDockingViewUnpinnedTabAreaBottom.TabIndex = 11;
            // 
            // _SelectionWithDockingViewAutoHideControl
            // 
            this._SelectionWithDockingViewAutoHideControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._SelectionWithDockingViewAutoHideControl.Location = new System.Drawing.Point(375, 0);
            this._SelectionWithDockingViewAutoHideControl.Name = "_SelectionWithDockingViewAutoHideControl";
            this._SelectionWithDockingViewAutoHideControl.Owner = this._ultraDockManager;
            this._SelectionWithDockingViewAutoHideControl.Size = new System.Drawing.Size(189, 283);
            this._SelectionWithDockingViewAutoHideControl.TabIndex = 12;
            // 
            // _dockableWindow
            // 
            this._dockableWindow.Controls.Add(this._selectionPanel);
            this._dockableWindow.Location = new System.Drawing.Point(5, 0);
            this._dockableWindow.Name = "_dockableWindow";
            this._dockableWindow.Owner = this._ultraDockManager;
            this._dockableWindow.Size = new System.Drawing.Size(200, 283);
            this._dockableWindow.TabIndex = 13;
            // 
            // _windowDockingArea
            // 
            this._windowDockingArea.Controls.Add(this._dockableWindow);
            this._windowDockingArea.Dock = System.Windows.Forms.DockStyle.Right;
            this._windowDockingArea.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._windowDockingArea.Location = new System.Drawing.Point(359, 0);
            this._windowDockingArea.Name = "_windowDockingArea";
            this._windowDockingArea.Owner = this._ultraDockManager;
            this._windowDockingArea.Size = new System.Drawing.Size(205, 283);
            this._windowDockingArea.TabIndex = 3;
            // 
            // _resultLimitIndicatorPanel
            // 
            this._resultLimitIndicatorPanel.BackColor = System.Drawing.Color.FromArgb(255, 145, 0);
            this._resultLimitIndicatorPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this._resultLimitIndicatorPanel.Location = new System.Drawing.Point(0, 0);
            this._resultLimitIndicatorPanel.Name = "_resultLimitIndicatorPanel";
            this._resultLimitIndicatorPanel.Padding = new System.Windows.Forms.Padding(1);
            this._resultLimitIndicatorPanel.Size = new System.Drawing.Size(359, 23);
            this._resultLimitIndicatorPanel.TabIndex = 0;
            this._resultLimitIndicatorPanel.Visible = false;
            // 
            // _leftGrid
            // 
            this._leftGrid.CausesValidation = false;
            this._leftGrid.ContextMenu = this._leftContextMenu;
            this._leftGrid.DisplayLayout.MaxColScrollRegions = 1;
            this._leftGrid.DisplayLayout.MaxRowScrollRegions = 1;
            this._leftGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this._leftGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this._leftGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.True;
            this._leftGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.ExternalSortMulti;
            this._leftGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this._leftGrid.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Fixed;
            this._leftGrid.DisplayLayout.Override.RowSizingArea = Infragistics.Win.UltraWinGrid.RowSizingArea.RowSelectorsOnly;
            this._leftGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this._leftGrid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._leftGrid.DisplayLayout.Override.SelectTypeGroupByRow = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._leftGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._leftGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToLastItem;
            this._leftGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this._leftGrid.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControl;
            this._leftGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._leftGrid.Location = new System.Drawing.Point(0, 23);
            this._leftGrid.Name = "_leftGrid";
            this._leftGrid.Size = new System.Drawing.Size(359, 260);
            this._leftGrid.TabIndex = 2;
            this._leftGrid.Enter += new System.EventHandler(this._leftGrid_Enter);
            // 
            // _leftContextMenu
            // 
            this._leftContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this._leftSelectAllMenuItem,
            this._leftDeselectAllMenuItem,
            this._leftPrintGridMenuItem,
            this._leftMenuItemSeparator,
            this._leftPreviewBillingWorksheetMenuItem});
            // 
            // _leftSelectAllMenuItem
            // 
            this._leftSelectAllMenuItem.Index = 0;
            // 
            // _leftDeselectAllMenuItem
            // 
            this._leftDeselectAllMenuItem.Index = 1;
            // 
            // _leftPrintGridMenuItem
            // 
            this._leftPrintGridMenuItem.Index = 2;
            // 
            // _leftMenuItemSeparator
            // 
            this._leftMenuItemSeparator.Index = 3;
            this._leftMenuItemSeparator.Text = "-";
            // 
            // _leftPreviewBillingWorksheetMenuItem
            // 
            this._leftPreviewBillingWorksheetMenuItem.Index = 4;
            this._leftPreviewBillingWorksheetMenuItem.Visible = false;
            // 
            // SelectionWithDockingView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._SelectionWithDockingViewAutoHideControl);
            this.Controls.Add(this._leftGrid);
            this.Controls.Add(this._resultLimitIndicatorPanel);
            this.Controls.Add(this._windowDockingArea);
            this.Controls.Add(this._SelectionWithDockingViewUnpinnedTabAreaTop);
            this.Controls.Add(this._SelectionWithDockingViewUnpinnedTabAreaBottom);
            this.Controls.Add(this._SelectionWithDockingViewUnpinnedTabAreaLeft);
            this.Controls.Add(this._SelectionWithDockingViewUnpinnedTabAreaRight);
            this.Name = "SelectionWithDockingView";
            this.Size = new System.Drawing.Size(585, 283);
            this._selectionPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._rightGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._ultraDockManager)).EndInit();
            this._dockableWindow.ResumeLayout(false);
            this._windowDockingArea.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._leftGrid)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
