/*
 * Builds a tabbed dashboard screen in which each tab page holds its own DashboardControl in the
 * page's Tag, and the active-tab lookups, refresh, translation, portlet actions and serialization
 * all read that control back. The constructor lays out the controls and the tab context menu.
 * Deserialize then restores tabs from the "TabbedDashboard" table, or converts an untabbed layout
 * into a single tab, or adds a default tab. Only after that does it hook ActiveTabChanged, so from
 * then on a tab switch queues a translation and a data refresh. Serialize writes one row per tab,
 * and that row's id becomes the parent id for the tab's dashboard content. Tabs are added, renamed
 * and deleted from the header labels and the context menu, and deleting is refused while only one
 * tab remains.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TelveTro.Common.Log;
using Infragistics.Win;
using JetBrains.Annotations;

namespace TelveTro.Common.Dashboard {
    public class TabbedDashboardScreenBase : DashboardScreenBaseCore {
        private Panel _titleBarPanel;
        protected Infragistics.Win.UltraWinTabControl.UltraTabControl _tabControl;
        protected DashboardHeaderControl _dashboardHeaderControl;
        private Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage _sharedTab;
        protected Infragistics.Win.Misc.UltraLabel _nameLabel;
        protected Panel _firmNamePanel;
        private Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage ultraTabSharedControlsPage1;
        protected Infragistics.Win.Misc.UltraLabel _addTabUltraLabel;
        protected Infragistics.Win.Misc.UltraLabel _addPortletUltraLabel;
        protected Panel _topStuffPanel;
        protected ContextMenu _tabControlContextMenu;
        private MenuItem addTabToolStripMenuItem;
        private MenuItem editTabToolStripMenuItem;
        private MenuItem deleteTabToolStripMenuItem;
        /// <summary>
        /// Set by the first Dispose call, so later calls return at once instead of unhooking
        /// handlers again.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// Copied into every DashboardControl as its tab is created, so a change made through
        /// DashboardContext reaches only tabs created afterwards.
        /// </summary>
        private string _dashboardContext = "Any";
        /// <summary>
        /// Every tab's context menu whose Popup this screen subscribed to, kept so Dispose can
        /// unsubscribe each one.
        /// </summary>
        private readonly List<ContextMenu> _menus = new List<ContextMenu>();
        /// <summary>
        /// Replaced on each RefreshData and read back through RefreshDataRequestId.
        /// </summary>
        protected Guid _refreshDataRequestId;

        /// <summary>
        /// InitializeComponent must run first, because SetupContextMenu sets text on menu items and
        /// labels that it creates.
        /// </summary>
        protected TabbedDashboardScreenBase() : base() {
            InitializeComponent();
            SetupContextMenu();
        }

        /// <summary>
        /// An override that replaces this menu must still assign _tabControlContextMenu, because
        /// AddTabPageControls merges it into every tab's menu and Dispose unsubscribes its Popup
        /// handler.
        /// </summary>
        protected virtual void SetupContextMenu() {
            _tabControlContextMenu = new ContextMenu();
            addTabToolStripMenuItem.Text = DashboardStrings.TabbedDashboardScreenBase_AddView;
            editTabToolStripMenuItem.Text = DashboardStrings.TabbedDashboardScreenBase_EditView;
            deleteTabToolStripMenuItem.Text = DashboardStrings.TabbedDashboardScreenBase_DeleteView;
            _addTabUltraLabel.Text = DashboardStrings.DashboardScreen_AddView;
            _addPortletUltraLabel.Text = DashboardStrings.DashboardScreen_SelectPortlets;
            _tabControlContextMenu.MenuItems.AddRange(new MenuItem[] { addTabToolStripMenuItem, editTabToolStripMenuItem, deleteTabToolStripMenuItem });
            _tabControlContextMenu.Popup += _tabControlContextMenu_Popup;
            ContextMenu = _tabControlContextMenu;
        }

        /// <summary>
        /// Designer-style layout: the title bar and the name row are stacked in the top panel, the
        /// two link labels dock right inside the name row, and the tab control fills the rest. The
        /// menu items get empty text here; SetupContextMenu fills it in.
        /// </summary>
        private void InitializeComponent() {
            var appearance1 = new Infragistics.Win.Appearance();
            var appearance2 = new Infragistics.Win.Appearance();
            var appearance4 = new Infragistics.Win.Appearance();
            var appearance5 = new Infragistics.Win.Appearance();
            var appearance6 = new Infragistics.Win.Appearance();
            var appearance17 = new Infragistics.Win.Appearance();
            _titleBarPanel = new Panel();
            _dashboardHeaderControl = new DashboardHeaderControl();
            _nameLabel = new Infragistics.Win.Misc.UltraLabel();
            _firmNamePanel = new Panel();
            _addTabUltraLabel = new Infragistics.Win.Misc.UltraLabel();
            _addPortletUltraLabel = new Infragistics.Win.Misc.UltraLabel();
            _topStuffPanel = new Panel();
            _tabControl = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
            ultraTabSharedControlsPage1 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
            addTabToolStripMenuItem = new MenuItem();
            editTabToolStripMenuItem = new MenuItem();
            deleteTabToolStripMenuItem = new MenuItem();
            _sharedTab = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
            _titleBarPanel.SuspendLayout();
            _firmNamePanel.SuspendLayout();
            _topStuffPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(_tabControl)).BeginInit();
            SuspendLayout();
            // 
            // titleBarPanel
            // 
            _titleBarPanel.Controls.Add(_dashboardHeaderControl);
            _titleBarPanel.Dock = DockStyle.Top;
            _titleBarPanel.Location = new Point(0, 0);
            _titleBarPanel.Name = "_titleBarPanel";
            _titleBarPanel.Size = new Size(874, 25);
            _titleBarPanel.TabIndex = 1;
            // 
            // dashboardHeaderControl
            // 
            _dashboardHeaderControl.Dock = DockStyle.Fill;
            _dashboardHeaderControl.Location = new Point(0, 0);
            _dashboardHeaderControl.Name = "_dashboardHeaderControl";
            _dashboardHeaderControl.Size = new Size(874, 24);
            _dashboardHeaderControl.TabIndex = 0;
            // 
            // nameLabel
            // 
            appearance1.BackColor = SystemColors.Control;
            appearance1.BackColor2 = Color.White;
            appearance1.BackGradientStyle = GradientStyle.Vertical;
            appearance1.TextHAlignAsString = "Left";
            appearance1.TextVAlignAsString = "Middle";
            _nameLabel.Appearance = appearance1;
            _nameLabel.Dock = DockStyle.Fill;
            _nameLabel.Font = new Font("Arial", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            _nameLabel.Location = new Point(0, 0);
            _nameLabel.Name = "_nameLabel";
            _nameLabel.Padding = new Padding(5, 0, 5, 0);
            _nameLabel.Size = new Size(874, 26);
            _nameLabel.TabIndex = 2;
            _nameLabel.WrapText = false;
            // 
            // firmNamePanel
            // 
            _firmNamePanel.Controls.Add(_addTabUltraLabel);
            _firmNamePanel.Controls.Add(_addPortletUltraLabel);
            _firmNamePanel.Controls.Add(_nameLabel);
            _firmNamePanel.Dock = DockStyle.Top;
            _firmNamePanel.Location = new Point(0, 25);
            _firmNamePanel.Name = "_firmNamePanel";
            _firmNamePanel.Size = new Size(874, 26);
            _firmNamePanel.TabIndex = 6;
            // 
            // addTabUltraLabel
            // 
            appearance2.BackColor = SystemColors.Control;
            appearance2.BackColor2 = Color.White;
            appearance2.BackGradientStyle = GradientStyle.Vertical;
            appearance2.ForeColor = Color.Blue;
            appearance2.TextHAlignAsString = "Right";
            appearance2.TextVAlignAsString = "Middle";
            _addTabUltraLabel.Appearance = appearance2;
            _addTabUltraLabel.Dock = DockStyle.Right;
            _addTabUltraLabel.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Underline, GraphicsUnit.Point, ((byte)(0)));
            appearance4.FontData.UnderlineAsString = "True";
            appearance4.ForeColor = Color.Blue;
            _addTabUltraLabel.HotTrackAppearance = appearance4;
            _addTabUltraLabel.Location = new Point(704, 0);
            _addTabUltraLabel.Name = "_addTabUltraLabel";
            _addTabUltraLabel.Size = new Size(76, 26);
            _addTabUltraLabel.TabIndex = 7;
            _addTabUltraLabel.UseHotTracking = DefaultableBoolean.True;
            _addTabUltraLabel.Click += _addTabUltraLabel_Click;
            _addTabUltraLabel.MouseEnter += _addTabUltraLabel_MouseEnter;
            _addTabUltraLabel.MouseLeave += _addTabUltraLabel_MouseLeave;
            // 
            // addPortletUltraLabel
            // 
            appearance5.BackColor = SystemColors.Control;
            appearance5.BackColor2 = Color.White;
            appearance5.BackGradientStyle = GradientStyle.Vertical;
            appearance5.ForeColor = Color.Blue;
            appearance5.TextHAlignAsString = "Center";
            appearance5.TextVAlignAsString = "Middle";
            _addPortletUltraLabel.Appearance = appearance5;
            _addPortletUltraLabel.Dock = DockStyle.Right;
            _addPortletUltraLabel.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Underline, GraphicsUnit.Point, ((byte)(0)));
            appearance6.FontData.UnderlineAsString = "True";
            appearance6.ForeColor = Color.Blue;
            _addPortletUltraLabel.HotTrackAppearance = appearance6;
            _addPortletUltraLabel.Location = new Point(780, 0);
            _addPortletUltraLabel.Name = "_addPortletUltraLabel";
            _addPortletUltraLabel.Size = new Size(94, 26);
            _addPortletUltraLabel.TabIndex = 6;
            _addPortletUltraLabel.UseHotTracking = DefaultableBoolean.True;
            _addPortletUltraLabel.Click += _addPortletUltraLabel_Click;
            _addPortletUltraLabel.MouseEnter += _addPortletUltraLabel_MouseEnter;
            _addPortletUltraLabel.MouseLeave += _addPortletUltraLabel_MouseLeave;
            // 
            // topStuffPanel
            // 
            _topStuffPanel.Controls.Add(_firmNamePanel);
            _topStuffPanel.Controls.Add(_titleBarPanel);
            _topStuffPanel.Dock = DockStyle.Top;
            _topStuffPanel.Location = new Point(0, 0);
            _topStuffPanel.Name = "_topStuffPanel";
            _topStuffPanel.Size = new Size(874, 53);
            _topStuffPanel.TabIndex = 8;
            // 
            // tabControl
            // 
            this._tabControl.AllowTabMoving = true;
            appearance17.Image = global::TelveTro.Common.Dashboard.Properties.Resources.TabCloseButtonPlaceholder;
            appearance17.ImageHAlign = Infragistics.Win.HAlign.Right;
            appearance17.ImageVAlign = Infragistics.Win.VAlign.Top;
            this._tabControl.Appearance = appearance17;
            this._tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tabControl.Location = new System.Drawing.Point(0, 53);
            this._tabControl.Name = "_tabControl";
            this._tabControl.SharedControlsPage = this.ultraTabSharedControlsPage1;
            this._tabControl.Size = new System.Drawing.Size(874, 435);
            this._tabControl.TabIndex = 0;
            this.ultraTabSharedControlsPage1.Location = new System.Drawing.Point(1, 20);
            this.ultraTabSharedControlsPage1.Name = "ultraTabSharedControlsPage1";
            this.ultraTabSharedControlsPage1.Size = new System.Drawing.Size(870, 412);
            // 
            // addTabToolStripMenuItem
            // 
            this.addTabToolStripMenuItem.Index = -1;
            this.addTabToolStripMenuItem.Text = "";
            this.addTabToolStripMenuItem.Click += new System.EventHandler(this.addTabToolStripMenuItem_Click);
            // 
            // editTabToolStripMenuItem
            // 
            this.editTabToolStripMenuItem.Index = -1;
            this.editTabToolStripMenuItem.Text = "";
            this.editTabToolStripMenuItem.Click += new System.EventHandler(this.editTabToolStripMenuItem_Click);
            // 
            // deleteTabToolStripMenuItem
            // 
            this.deleteTabToolStripMenuItem.Index = -1;
            this.deleteTabToolStripMenuItem.Text = "";
            this.deleteTabToolStripMenuItem.Click += new System.EventHandler(this.deleteTabToolStripMenuItem_Click);
            // 
            // _sharedTab
            // 
            this._sharedTab.Location = new System.Drawing.Point(-10000, -10000);
            this._sharedTab.Name = "_sharedTab";
            this._sharedTab.Size = new System.Drawing.Size(870, 409);
            // 
            // TabbedDashboardScreenBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this._tabControl);
            this.Controls.Add(this._topStuffPanel);
            this.Name = "TabbedDashboardScreenBase";
            this.Size = new System.Drawing.Size(874, 488);
            this._titleBarPanel.ResumeLayout(false);
            this._firmNamePanel.ResumeLayout(false);
            this._topStuffPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._tabControl)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The close-button creation filter is attached only at run time; inside the designer the
        /// method returns right after the base load.
        /// </summary>
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);

            if (ZenlelixEnvironment.InVisualStudio) {
                return;
            }
            _tabControl.CreationFilter = new TabControlCloseButtonCreationFilter(_tabControl);
        }
        
        /// <summary>
        /// Every handler wired in InitializeComponent, SetupContextMenu, Deserialize and
        /// AddTabPageControls is removed here, and each field is null-checked in case construction
        /// failed partway.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (_disposed) return;

            if (disposing) {
                if (_addTabUltraLabel != null) {
                    _addTabUltraLabel.MouseLeave -= _addTabUltraLabel_MouseLeave;
                    _addTabUltraLabel.MouseEnter -= _addTabUltraLabel_MouseEnter;
                    _addTabUltraLabel.Click -= _addTabUltraLabel_Click;
                }

                if (_tabControlContextMenu != null) {
                    _tabControlContextMenu.Popup -= _tabControlContextMenu_Popup;
                }

                if (_addPortletUltraLabel != null) {
                    _addPortletUltraLabel.MouseLeave -= _addPortletUltraLabel_MouseLeave;
                    _addPortletUltraLabel.MouseEnter -= _addPortletUltraLabel_MouseEnter;
                    _addPortletUltraLabel.Click -= _addPortletUltraLabel_Click;
                }

                if (addTabToolStripMenuItem != null) {
                    addTabToolStripMenuItem.Click -= addTabToolStripMenuItem_Click;
                }

                if (editTabToolStripMenuItem != null) {
                    editTabToolStripMenuItem.Click -= editTabToolStripMenuItem_Click;
                }

                if (deleteTabToolStripMenuItem != null) {
                    deleteTabToolStripMenuItem.Click -= deleteTabToolStripMenuItem_Click;
                }

                if (_tabControl != null) {
                    _tabControl.ActiveTabChanged -= _tabControl_ActiveTabChanged;
                }

                // These menus belong to the tabs' DashboardControls; clearing the list drops this
                // screen's references to them.
                foreach (ContextMenu m in _menus) {
                    m.Popup -= DashboardContextMenu_Popup;
                }
                _menus.Clear();
            }

            _disposed = true;
            base.Dispose(disposing);
        }

        public override void RefreshData() {
            base.RefreshData();
            // One new id is stored in the field and shared by every portlet in this refresh, and
            // RefreshDataRequestId returns that same id.
            _refreshDataRequestId = Guid.NewGuid();
            if (ActiveDashboardControl != null) {
                // The portlet list is shallow-copied before enumeration, so a portlet that changes
                // the live list during its refresh does not break the loop.
                ArrayList portlets = ActiveDashboardControl.Portlets.Clone() as ArrayList;
                if (portlets != null) {
                    foreach (IPortlet portlet in portlets) {
                        portlet.RefreshData(_refreshDataRequestId);
                    }
                }
            }
            // The header is refreshed after the portlets of the active tab; portlets on other tabs
            // are not refreshed here.
            _dashboardHeaderControl.RefreshData();
        }

        /// <summary>
        /// Returns the active tab's menu, which already has the tab menu items merged in by
        /// AddTabPageControls. The plain tab menu is returned only when no tab with a dashboard
        /// control is active.
        /// </summary>
        public override ContextMenu DashboardContextMenu {
            get {
                DashboardControl dashboardControl = ActiveDashboardControl;
                if (dashboardControl != null) return dashboardControl.DashboardContextMenu;
                return _tabControlContextMenu;
            }
            [UsedImplicitly] set => base.DashboardContextMenu = value;
        }

        /// <summary>
        /// Returns null when the tab, its page or a DashboardControl in the page's Tag is missing,
        /// so callers must skip nulls.
        /// </summary>
        protected virtual DashboardControl GetDashboardControl(Infragistics.Win.UltraWinTabControl.UltraTab tab) {
            if (tab != null) {
                var tabPage = tab.TabPage;
                if (tabPage != null) {
                    return tabPage.Tag as DashboardControl;
                }
            }

            return null;
        }

        /// <summary>
        /// Searches every tab, not just the active one, by reference equality against each
        /// dashboard's portlets. It returns that dashboard's ContextMenu property, or null when the
        /// portlet is on no tab.
        /// </summary>
        public ContextMenu DashboardContextMenuForPortlet(IPortlet portlet) {
            foreach (DashboardControl dashboardControl in _tabControl.Tabs.Cast<Infragistics.Win.UltraWinTabControl.UltraTab>().Select(GetDashboardControl)) {
                if (dashboardControl != null) {
                    foreach (object control in dashboardControl.Portlets) {
                        if (portlet == control) {
                            return dashboardControl.ContextMenu;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Reads the DashboardControl that AddTabPageControls stored in the active page's Tag; any
        /// missing link in the chain gives null.
        /// </summary>
        protected virtual DashboardControl ActiveDashboardControl {
            get {
                if (_tabControl != null && _tabControl.ActiveTab != null && _tabControl.ActiveTab.TabPage != null && _tabControl.ActiveTab.TabPage.Tag != null) {
                    var ret = _tabControl.ActiveTab.TabPage.Tag as DashboardControl;
                    return ret;
                }

                return null;
            }
        }

        [CanBeNull]
        public string ActiveTabText {
            get {
                if (_tabControl == null || _tabControl.ActiveTab == null)
                    return null;
                return _tabControl.ActiveTab.Text;
            }
        }

        /// <summary>
        /// Only the active tab's dashboard is asked to remove the portlet; with no active dashboard
        /// the call does nothing.
        /// </summary>
        public void RemovePortlet(IPortlet portlet) {
            DashboardControl dashboardControl = ActiveDashboardControl;
            if (dashboardControl != null) {
                dashboardControl.RemovePortlet(portlet);
            }
        }

        /// <summary>
        /// Resets the same texts as SetupContextMenu and then translates only the active tab's
        /// dashboard. Other tabs get translated when they become active through
        /// _tabControl_ActiveTabChanged.
        /// </summary>
        public override void PerformTranslation() {
            addTabToolStripMenuItem.Text = DashboardStrings.TabbedDashboardScreenBase_AddView;
            editTabToolStripMenuItem.Text = DashboardStrings.TabbedDashboardScreenBase_EditView;
            deleteTabToolStripMenuItem.Text = DashboardStrings.TabbedDashboardScreenBase_DeleteView;
            _addTabUltraLabel.Text = DashboardStrings.DashboardScreen_AddView;
            _addPortletUltraLabel.Text = DashboardStrings.DashboardScreen_SelectPortlets;
            DashboardControl dashboardControl = ActiveDashboardControl;
            if (dashboardControl != null)
                dashboardControl.PerformTranslation();
        }

        /// <summary>
        /// Table and column names of the stored tab layout; changing any value breaks reading
        /// layouts saved with the old names.
        /// </summary>
        private class SerializationStrings : TelveTro.Common.Dashboard.SerializationStrings {
            public const string TableName = "TabbedDashboard";
            public const string TabPageName = "TabName";
            public const string TabPageIndex = "TabPosition";
            public const string TabPageSelected = "TabPageSelected";
            public const string TabPageActive = "TabPageActive";
        }

        /// <summary>
        /// DataSetThis holds the row's own id and DataSetParent the id of its parent row; these two
        /// columns link tab rows to the content rows written by each DashboardControl.
        /// </summary>
        private void AddSerializationTable(DataSet dataSet) {
            DataTable table;

            table = dataSet.Tables.Add(SerializationStrings.TableName);

            table.Columns.Add("DataSetThis", typeof(string));
            table.Columns.Add("DataSetParent", typeof(string));
            table.Columns.Add(SerializationStrings.TabPageName, typeof(string));
            table.Columns.Add(SerializationStrings.TabPageIndex, typeof(int));
            table.Columns.Add(SerializationStrings.TabPageActive, typeof(bool));
            table.Columns.Add(SerializationStrings.TabPageSelected, typeof(bool));
        }

        /// <summary>
        /// The fresh id passed in becomes the parent id under which the tab's DashboardControl
        /// writes its rows; DeserializeTabPageControls reads the same id back from the tab row's
        /// DataSetThis.
        /// </summary>
        protected virtual void SerializeTabPageControls(DataSet dataSet, DataRow parentRow, Infragistics.Win.UltraWinTabControl.UltraTab tab, Guid tabPageControlsSerializationParentGuid) {
            (tab.TabPage.Tag as DashboardControl).Serialize(dataSet, tabPageControlsSerializationParentGuid);
        }

        /// <summary>
        /// Writes one row per tab with a new id, the name, the position, and the active and
        /// selected flags, then has the tab's dashboard write its content under that id.
        /// </summary>
        private void SerializeTabPage(DataSet dataSet, DataRow parentRow, Infragistics.Win.UltraWinTabControl.UltraTab tab) {
            DataRow dataRow = dataSet.Tables[SerializationStrings.TableName].NewRow();
            Guid serializableParentGuid = Guid.NewGuid();
            dataRow["DataSetThis"] = serializableParentGuid.ToString();
            dataRow["DataSetParent"] = parentRow["DataSetThis"];
            dataRow[SerializationStrings.TabPageName] = tab.Text;
            dataRow[SerializationStrings.TabPageIndex] = tab.VisibleIndex;
            dataRow[SerializationStrings.TabPageActive] = tab.Active;
            dataRow[SerializationStrings.TabPageSelected] = tab.Selected;

            dataSet.Tables[SerializationStrings.TableName].Rows.Add(dataRow);
            SerializeTabPageControls(dataSet, parentRow, tab, serializableParentGuid);
        }

        /// <summary>
        /// Throws unless a derived screen overrides it.
        /// </summary>
        protected virtual string SerializationColumnName {
            get {
                throw new System.NotImplementedException("This must be overridden in the derived class.");
            }
        }

        /// <summary>
        /// Expects AddTabPageControls to have already put a DashboardControl into the page's Tag.
        /// </summary>
        protected virtual void DeserializeTabPageControls(DataSet dataSet, DataRow tabPageRow, Infragistics.Win.UltraWinTabControl.UltraTab tab) {
            DashboardControl dashboardControl = tab.TabPage.Tag as DashboardControl;
            dashboardControl.Deserialize(dataSet, new Guid((string)(tabPageRow["DataSetThis"])));
        }

        /// <summary>
        /// The tab is appended with the stored name as both key and text, which lets
        /// DeserializeTabCotrolTabPages find it later by name. The dashboard control has to exist
        /// before its content is read into it.
        /// </summary>
        private bool DeserializeTabPage(DataSet dataSet, DataRow tabPageRow) {
            Infragistics.Win.UltraWinTabControl.UltraTab tab = _tabControl.Tabs.Insert(_tabControl.Tabs.Count, (string)tabPageRow[SerializationStrings.TabPageName], (string)tabPageRow[SerializationStrings.TabPageName]);
            if (((bool)(tabPageRow["TabPageActive"]) == true)) {
                _tabControl.ActiveTab = tab;
            }
            if (((bool)(tabPageRow["TabPageSelected"]) == true)) {
                _tabControl.SelectedTab = tab;
            }

            AddTabPageControls(tab.TabPage);

            DeserializeTabPageControls(dataSet, tabPageRow, tab);

            return true;
        }

        /// <summary>
        /// Makes a parent row with a new id that every tab row links to through DataSetParent.
        /// </summary>
        private void SerializeTabControl(DataSet dataSet) {
            Guid serializableParentGuid;
            DataRow dataRow;

            dataRow = dataSet.Tables[SerializationStrings.TableName].NewRow();
            serializableParentGuid = Guid.NewGuid();
            dataRow["DataSetThis"] = serializableParentGuid.ToString();

            foreach (Infragistics.Win.UltraWinTabControl.UltraTab tab in _tabControl.Tabs) {
                SerializeTabPage(dataSet, dataRow, tab);
            }

        }

        /// <summary>
        /// Builds all tabs first, in row order, then applies the stored positions; once a page
        /// fails, ret turns false and the &amp;&amp; skips the remaining pages.
        /// </summary>
        private bool DeserializeTabCotrolTabPages(DataSet dataSet) {
            bool ret = true;

            foreach (DataRow dr in dataSet.Tables[SerializationStrings.TableName].Rows) {
                ret = ret && DeserializeTabPage(dataSet, dr);
            }

            // The position pass runs once per tab. With 3 tabs it runs 3 times, so a position
            // moved by a later assignment in one pass is set again in the next.
            int i = _tabControl.Tabs.Count;
            while (i > 0) {
                foreach (DataRow dr in dataSet.Tables[SerializationStrings.TableName].Rows) {
                    _tabControl.Tabs[(string)dr["TabName"]].VisibleIndex = (int)dr["TabPosition"];
                }
                i--;
            }
            return ret;
        }

        /// <summary>
        /// Converts a layout saved without tabs by adding the tab table and one active, selected
        /// row at position 0 with the default tab name.
        /// </summary>
        private bool DeserializeUntabbedDashboardToTabPage(DataSet dataSet) {
            DataTable tabTable;
            DataRow dataSetTabPageRow;
            DataRow[] dataSetDockAreaPaneRows;
            DataRow dataSetDockAreaPaneRow;

            AddSerializationTable(dataSet);
            tabTable = dataSet.Tables[SerializationStrings.TableName];
            dataSetTabPageRow = tabTable.NewRow();
            dataSetTabPageRow["DataSetParent"] = Guid.NewGuid();
            dataSetTabPageRow[SerializationStrings.TabPageActive] = true;
            dataSetTabPageRow[SerializationStrings.TabPageSelected] = true;
            dataSetTabPageRow[SerializationStrings.TabPageIndex] = 0;
            dataSetTabPageRow[SerializationStrings.TabPageName] = DashboardStrings.DashboardScreen_DefaultTabName;

            // With no DockAreaPane row there is nothing to attach, so an empty default tab is
            // added and the method reports success.
            dataSetDockAreaPaneRows = dataSet.Tables["DashboardElement"].Select("Type = 'DockAreaPane'");
            if (dataSetDockAreaPaneRows.Length == 0) {
                AddDefaultTab();
                return true;
            }
            dataSetDockAreaPaneRow = dataSetDockAreaPaneRows[0];
            // Giving the tab row the first pane's parent id makes the existing dashboard rows read
            // as that tab's content.
            dataSetTabPageRow["DataSetThis"] = dataSetDockAreaPaneRow["DataSetParent"];
            tabTable.Rows.Add(dataSetTabPageRow);

            return DeserializeTabPage(dataSet, dataSetTabPageRow);
        }

        /// <summary>
        /// A stored tab table means a tabbed layout; otherwise the older untabbed layout is
        /// converted.
        /// </summary>
        private bool DeserializeTabControl(DataSet dataSet) {

            if (dataSet.Tables.Contains(SerializationStrings.TableName)) {
                return DeserializeTabCotrolTabPages(dataSet);
            }

            return DeserializeUntabbedDashboardToTabPage(dataSet);
        }

        /// <summary>
        /// The default tab name serves as both key and text.
        /// </summary>
        private void AddDefaultTab() {
            AddTabPageControls(_tabControl.Tabs.Add(DashboardStrings.DashboardScreen_DefaultTabName, DashboardStrings.DashboardScreen_DefaultTabName).TabPage);
        }

        /// <summary>
        /// In the designer nothing is loaded and false is returned.
        /// </summary>
        protected override bool Deserialize(DataSet dataSet) {
            
            if (DesignMode) {
                return false;
            }

            bool result;
            // Holding only Shift while the screen loads skips the stored layout and gives one
            // empty default tab; the result is still false.
            if (ModifierKeys == Keys.Shift) {
                AddDefaultTab();
                result = false;
            }
            else {
                result = base.Deserialize(dataSet) && DeserializeTabControl(dataSet);
                if (!result) {
                    Logger.Info(LogCategory + "Could not deserialize.");
                }
            }
            // Hooked only after loading, so the tabs created and activated during deserialization
            // do not queue translation or refresh.
            _tabControl.ActiveTabChanged += _tabControl_ActiveTabChanged;

            return result;
        }

        /// <summary>
        /// Adds the tab table only if it is missing, then appends the tab rows; the result is
        /// always true.
        /// </summary>
        protected override bool Serialize(DataSet dataSet) {
            if (!dataSet.Tables.Contains(SerializationStrings.TableName)) {
                AddSerializationTable(dataSet);
            }

            SerializeTabControl(dataSet);


            return true;
        }

        protected override string DefaultLayoutAssembly {
            get { return "TelveTro.Practice.Presentation.View"; }
        }

        public System.Guid RefreshDataRequestId {
            get {
                return _refreshDataRequestId;
            }
        }

        /// <summary>
        /// Does nothing when no tab is selected.
        /// </summary>
        public void DeleteSelectedTab() {
            if (_tabControl.SelectedTab != null) {
                DeleteTab(_tabControl.SelectedTab);
            }
        }

        /// <summary>
        /// Deleting is refused while one tab remains, and the user must confirm with Yes. No is the
        /// default button, and a null tab text shows as empty in the prompt.
        /// </summary>
        public void DeleteTab(Infragistics.Win.UltraWinTabControl.UltraTab tab) {
            if (AllowDeleteTab()) {
                if (DialogResult.Yes == MessageBox.Show(this, StringFormatter.Format(DashboardStrings.DashboardScreen_DeleteDashboard, new string[] { tab.Text == null ? string.Empty : tab.Text }), BrandManager.GetProductName(Formatter.CurrentUICulture),
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2)) {
                    tab.TabControl.Tabs.Remove(tab);
                }
            }
        }

        private void deleteTabToolStripMenuItem_Click(object sender, System.EventArgs e) {
            DeleteSelectedTab();
        }

        private void _addTabButton_Click(object sender, EventArgs e) {
            CreateNewTab();
        }

        /// <summary>
        /// The name is checked against the existing tab keys; on a match a warning is shown and no
        /// tab is added. The new tab becomes the selected one.
        /// </summary>
        private void CreateNewTab(string tabName) {
            if (_tabControl.Tabs.Exists(tabName)) {
                MessageBox.Show(this, DashboardStrings.DashboardScreen_AddViewError, BrandManager.GetProductName(Formatter.CurrentUICulture),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            Infragistics.Win.UltraWinTabControl.UltraTab tab = _tabControl.Tabs.Add(tabName, tabName);
            //First suspend the layout of the tab's control because
            //otherwise the ctrl will already be initialized by calling AddTabPageControls
            tab.TabControl.SuspendLayout();

            AddTabPageControls(tab.TabPage);

            //Resume the layout after the controls on the tab have been added
            tab.TabControl.ResumeLayout(false);

            _tabControl.SelectedTab = tab;
        }

        /// <summary>
        /// Names are trimmed and upper-cased in the current culture, for the name form to reject
        /// duplicates regardless of case or padding.
        /// </summary>
        private IList<string> GetTabNames() {
            IList<string> l = new List<string>();
            foreach (Infragistics.Win.UltraWinTabControl.UltraTab tab in _tabControl.Tabs) {
                l.Add(tab.Text.Trim().ToUpper(Formatter.CurrentCulture));
            }

            return l;
        }

        /// <summary>
        /// Scans every tab page's direct child controls for a DashboardControl whose Dashboard is
        /// the given screen, and returns the first match's tab text or null.
        /// </summary>
        public string GetTabNameForDashboard(DashboardScreenBaseCore dashboard) {
            if (_tabControl == null) {
                return null;
            }

            foreach (Infragistics.Win.UltraWinTabControl.UltraTab tab in _tabControl.Tabs) {
                foreach (Control control in tab.TabPage.Controls) {
                    var c = control as DashboardControl;
                    if (c != null && c.Dashboard == dashboard) {
                        return tab.Text;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The new tab is created only when the name dialog returns OK; the form is disposed either
        /// way.
        /// </summary>
        protected void CreateNewTab() {
            using (var f = new TabNameForm()) {
                f.InvalidTabNames = GetTabNames();
                if (f.ShowDialog(this) == DialogResult.OK) {
                    CreateNewTab(f.TabName);
                }
            }
        }

        /// <summary>
        /// Works on the selected tab and returns at once without one. On OK the text and key are
        /// both set to the new name, so lookups by name keep working.
        /// </summary>
        protected void EditTab() {
            Infragistics.Win.UltraWinTabControl.UltraTab tab = _tabControl.SelectedTab;
            if (tab == null) {
                return;
            }

            using (var f = new TabNameForm()) {
                f.EditMode = true;
                f.TabName = tab.Text;
                f.InvalidTabNames = GetTabNames();
                if (f.ShowDialog(this) == DialogResult.OK) {
                    if (Formatter.CurrentCulture.CompareInfo.Compare(tab.Text, f.Name, CompareOptions.IgnoreCase) != 0) {
                        tab.Text = f.TabName;
                        tab.Key = f.TabName;
                        // The change event is raised later through the message loop, after the
                        // dialog has closed and this method has returned.
                        BeginInvoke(new Action<Infragistics.Win.UltraWinTabControl.UltraTab>(OnTabTextChanged), tab);
                    }
                }
            }
        }

        /// <summary>
        /// Raised only from EditTab, with the renamed tab in the arguments.
        /// </summary>
        public event EventHandler<TabTextChangedEventArgs> TabTextChanged;
        private void OnTabTextChanged([NotNull] Infragistics.Win.UltraWinTabControl.UltraTab tab) {
            if (TabTextChanged != null) {
                TabTextChanged(this, new TabTextChangedEventArgs { Tab = tab });
            }
        }
        protected string NameText {
            set { _nameLabel.Text = value; }
        }

        protected string DashboardHeaderControlText {
            set { _dashboardHeaderControl.Text = value; }
        }
        private void editTabToolStripMenuItem_Click(object sender, System.EventArgs e) {
            EditTab();
        }

        private void addTabToolStripMenuItem_Click(object sender, System.EventArgs e) {
            CreateNewTab();
        }

        private void _addTabUltraLabel_Click(object sender, System.EventArgs e) {
            CreateNewTab();
        }

        /// <summary>
        /// Opens the portlet picker of the active tab's dashboard; with no active dashboard nothing
        /// happens.
        /// </summary>
        protected void AddPortletToActiveTab() {
            if (ActiveDashboardControl != null) {
                ActiveDashboardControl.OpenAddPortlet();
            }
        }

        [UsedImplicitly]
        protected virtual void _addPortletUltraLabel_Click(object sender, EventArgs e) {
            AddPortletToActiveTab();
        }

        /// <summary>
        /// The hand cursor is set on the whole screen while the pointer is over the link label, and
        /// the default cursor comes back on leave.
        /// </summary>
        private void _addTabUltraLabel_MouseEnter(object sender, EventArgs e) {
            Cursor = Cursors.Hand;
        }

        private void _addTabUltraLabel_MouseLeave(object sender, EventArgs e) {
            Cursor = Cursors.Default;
        }

        private void _addPortletUltraLabel_MouseEnter(object sender, EventArgs e) {
            Cursor = Cursors.Hand;
        }

        private void _addPortletUltraLabel_MouseLeave(object sender, EventArgs e) {
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Creates the page's DashboardControl and docks it to fill the page. It merges the tab
        /// menu into the control's menu and hooks that menu's Popup, so the delete item's state is
        /// updated on every popup. Storing the control in Tag is the link all active-tab lookups
        /// rely on.
        /// </summary>
        protected virtual void AddTabPageControls(Infragistics.Win.UltraWinTabControl.UltraTabPageControl tabPage) {
            if (tabPage == null) {
                throw new ArgumentNullException("tabPage", "tabPage must not be null.");
            }

            var dashboardControl = new DashboardControl();
            tabPage.Controls.Add(dashboardControl);
            tabPage.Location = new Point(1, 23);
            tabPage.Name = "ultraTabPageControl";
            tabPage.Size = new Size(870, 409);

            dashboardControl.Dashboard = this;
            dashboardControl.BackColor = SystemColors.Control;
            dashboardControl.Dock = DockStyle.Fill;
            dashboardControl.Location = new Point(0, 28);
            dashboardControl.Name = "dashboardControl";
            dashboardControl.Size = new Size(870, 381);
            dashboardControl.TabIndex = 0;
            dashboardControl.DashboardContext = _dashboardContext;
            dashboardControl.DashboardContextMenu.MergeMenu(_tabControlContextMenu);
            dashboardControl.DashboardContextMenu.Popup += DashboardContextMenu_Popup;
            _menus.Add(dashboardControl.DashboardContextMenu);

            dashboardControl.BackColor = SystemColors.ControlLightLight;
            tabPage.Controls.Add(dashboardControl);
            // Child index 0 puts the dashboard at the front of the page's z-order.
            tabPage.Controls.SetChildIndex(dashboardControl, 0);
            tabPage.Tag = dashboardControl;
        }

        protected void DashboardContextMenu_Popup(object sender, EventArgs e) {
            SetDeleteTabEnabled();
        }

        protected string DashboardContext {
            get {
                return _dashboardContext;
            }
            set { _dashboardContext = value; }
        }

        /// <summary>
        /// Keeps at least one tab: with 1 tab this is false and the delete item is disabled; with 2
        /// it is true.
        /// </summary>
        private bool AllowDeleteTab() {
            return (_tabControl.Tabs.Count > 1);
        }

        private void SetDeleteTabEnabled() {
            deleteTabToolStripMenuItem.Enabled = AllowDeleteTab();
        }

        private void _tabControlContextMenu_Popup(object sender, System.EventArgs e) {
            SetDeleteTabEnabled();
        }

        /// <summary>
        /// Both calls are queued, not run inside the tab change event; translation is queued first,
        /// so it runs before the refresh of the newly active tab.
        /// </summary>
        private void _tabControl_ActiveTabChanged(object sender, Infragistics.Win.UltraWinTabControl.ActiveTabChangedEventArgs e) {
            BeginInvoke((MethodInvoker)this.PerformTranslation);
            BeginInvoke((MethodInvoker)this.RefreshData);
        }
    }
}
