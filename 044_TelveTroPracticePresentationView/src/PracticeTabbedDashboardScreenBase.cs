/*
 * A dashboard screen with tabs that keeps each user's current layout in a column of that user's
 * preference row and also manages named layouts in the Dashboard_Layout table. Save, select and
 * delete actions come from a context menu merged into the tab menu and from a link label; each
 * opens a DashboardLayoutForm, then queries or updates through an ICommonDataService. Loading a
 * named layout removes every tab and portlet before deserializing the stored XML and refreshing
 * data. Each tab page gets its own DashboardControl, which shares this screen's context, context
 * menu and custom-portlet delegates. Derived screens must override DashboardLayoutType, because
 * most of these layout paths read it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Dashboard;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Common.Portlets.Configuration;
using TelveTro.Common.Portlets.Models;
using TelveTro.Common.Portlets.Utilities;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Core.Facade;
using TelveTro.PracticeSchema;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinTabControl;
using JetBrains.Annotations;
using TelveTro.Common.Controls.OptionalPromptDialog;
using TelveTro.Common.Controls.Setup;
using TelveTro.Common.Portlets.DataSource;

namespace TelveTro.Practice.Presentation.View
{
    /// <summary>
    /// Derived from DashboardScreenBase but managed layout saving and loading via UserPreference entity
    /// handled by derived classes. Layout stored into extra user preference column.
    /// </summary>
    [CLSCompliant(isCompliant: false)]
    [NoZenlelixHelp("Handled by derived classes")]
    public class PracticeTabbedDashboardScreenBase : TabbedDashboardScreenBase
    {
        #region Layout and Menu fields

        
        /// <summary>
        /// Clickable underlined label docked right in the firm name panel; clicking it runs the
        /// same select-layout flow as the menu item.
        /// </summary>
        protected UltraLabel _selectLayoutLayout;
        /// <summary>
        /// Built in the constructor as a separator followed by the select, save-as and delete
        /// items, then merged into the tab control's context menu.
        /// </summary>
        protected ContextMenu _dashboardLayoutMenu;
        private MenuItem _menuItemSelectLayout;
        private readonly MenuItem _menuItemSaveLayout;
        private readonly MenuItem _menuItemDeleteLayout;

        #endregion

        #region InitializeComponent
        /// <summary>
        /// Each SetChildIndex(…, 0) call moves its control to the front, so the last call wins. The
        /// final front-to-back order is add-tab, add-portlet, name, select-layout, which puts the
        /// new label at the back.
        /// </summary>
        private void InitializeComponent()
        {
            var appearance1 = new Infragistics.Win.Appearance();
            var appearance2 = new Infragistics.Win.Appearance();
            this._selectLayoutLayout = new Infragistics.Win.Misc.UltraLabel();
            ((System.ComponentModel.ISupportInitialize)(this._tabControl)).BeginInit();
            this._firmNamePanel.SuspendLayout();
            this._topStuffPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _tabControl
            // 
            this._tabControl.TabPageMargins.ForceSerialization = true;
            // 
            // _nameLabel
            // 
            this._nameLabel.Size = new System.Drawing.Size(797, 26);
            // 
            // _firmNamePanel
            // 
            this._firmNamePanel.Controls.Add(this._selectLayoutLayout);
            
            this._firmNamePanel.Controls.SetChildIndex(this._selectLayoutLayout, 0);
            this._firmNamePanel.Controls.SetChildIndex(this._nameLabel, 0);
            this._firmNamePanel.Controls.SetChildIndex(this._addPortletUltraLabel, 0);
            this._firmNamePanel.Controls.SetChildIndex(this._addTabUltraLabel, 0);
            // _addTabUltraLabel
            // 
            this._addTabUltraLabel.AutoSize = true;
            this._addTabUltraLabel.Location = new System.Drawing.Point(663, 0);
            this._addTabUltraLabel.MinimumSize = new System.Drawing.Size(57, 26);
            this._addTabUltraLabel.Size = new System.Drawing.Size(57, 26);
            // 
            // _addPortletUltraLabel
            // 
            this._addPortletUltraLabel.AutoSize = true;
            this._addPortletUltraLabel.Location = new System.Drawing.Point(720, 0);
            this._addPortletUltraLabel.MinimumSize = new System.Drawing.Size(77, 26);
            this._addPortletUltraLabel.Size = new System.Drawing.Size(77, 26);
            // 
            appearance1.BackColor = System.Drawing.SystemColors.Control;
            appearance1.BackColor2 = System.Drawing.Color.White;
            appearance1.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance1.ForeColor = System.Drawing.Color.Blue;
            appearance1.TextHAlignAsString = "Left";
            appearance1.TextVAlignAsString = "Middle";
            this._selectLayoutLayout.Appearance = appearance1;
            this._selectLayoutLayout.AutoSize = true;
            this._selectLayoutLayout.Cursor = System.Windows.Forms.Cursors.Hand;
            this._selectLayoutLayout.Dock = System.Windows.Forms.DockStyle.Right;
            this._selectLayoutLayout.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            appearance2.FontData.UnderlineAsString = "True";
            appearance2.ForeColor = System.Drawing.Color.Blue;
            this._selectLayoutLayout.HotTrackAppearance = appearance2;
            this._selectLayoutLayout.Location = new System.Drawing.Point(797, 0);
            this._selectLayoutLayout.MinimumSize = new System.Drawing.Size(77, 26);
            this._selectLayoutLayout.Name = "_selectLayoutLayout";
            this._selectLayoutLayout.Size = new System.Drawing.Size(77, 26);
            this._selectLayoutLayout.TabIndex = 11;
            this._selectLayoutLayout.UseHotTracking = Infragistics.Win.DefaultableBoolean.True;
            this._selectLayoutLayout.Click += new System.EventHandler(this._selectLayoutLayout_Click);
            
            // 
            // PracticeTabbedDashboardScreenBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "PracticeTabbedDashboardScreenBase";
            ((System.ComponentModel.ISupportInitialize)(this._tabControl)).EndInit();
            this._firmNamePanel.ResumeLayout(false);
            this._firmNamePanel.PerformLayout();
            this._topStuffPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the PracticeTabbedDashboardScreenBase class.
        /// </summary>
        public PracticeTabbedDashboardScreenBase()
        {
            // Runs before the menu items are built, so the label and the base panels exist before
            // any menu work.
            InitializeComponent();

            // Each item is bound to a handler that passes the current data service to the matching
            // layout flow.
            _menuItemSelectLayout = new MenuItem(ViewStrings.Select_Layout_With_Ellipsis, _dashboardLayoutMenu_SelectLayout_OnClick);
            _menuItemSaveLayout = new MenuItem(ViewStrings.DashboardScreen_SaveLayoutAs, _dashboardLayoutMenu_SaveLayoutAs_OnClick);
            _menuItemDeleteLayout = new MenuItem(ViewStrings.DashboardScreen_DeleteLayout, _dashboardLayoutMenu_DeleteLayout_OnClick);

            // The leading "-" item adds a separator, so after the merge the layout commands sit
            // apart from the existing tab commands.
            _dashboardLayoutMenu = new ContextMenu(
                new MenuItem[]
                {
                    new MenuItem("-"), _menuItemSelectLayout, _menuItemSaveLayout, _menuItemDeleteLayout
                });

            // Merging here means every tab page built later can merge _tabControlContextMenu into
            // its own dashboard menu and pick up the layout commands with it.
            _tabControlContextMenu.MergeMenu(_dashboardLayoutMenu);
        }
        #endregion

        #region PerformTranslation
        /// <summary>
        /// Re-reads the localized strings for the three menu items and the link label, then lets
        /// the base class translate its own controls.
        /// </summary>
        public override void PerformTranslation()
        {
            _menuItemSelectLayout.Text = ViewStrings.Select_Layout_With_Ellipsis;
            _menuItemSaveLayout.Text = ViewStrings.DashboardScreen_SaveLayoutAs;
            _menuItemDeleteLayout.Text = ViewStrings.DashboardScreen_DeleteLayout;
            _selectLayoutLayout.Text = ViewStrings.Select_Layout;
            
            // Called last, so the base translation runs after this class's texts are set.
            base.PerformTranslation();
        }
        #endregion

        #region Layout and Menu methods

        private void _dashboardLayoutMenu_SaveLayoutAs_OnClick(object sender, EventArgs args)
        {
            // Passes this screen as the dashboard whose layout is serialized and whose
            // DashboardLayoutType picks the layout group.
            SaveLayoutAsPrompt(ServiceManager.CurrentDataService, this);
        }

        private void _dashboardLayoutMenu_SelectLayout_OnClick(object sender, EventArgs args)
        {
            // Runs the select-layout dialog flow, which can also offer to save the current layout
            // first.
            SelectLayout(ServiceManager.CurrentDataService, this);
        }

        private void _dashboardLayoutMenu_DeleteLayout_OnClick(object sender, EventArgs args)
        {
            // Opens the delete dialog. The actual row delete happens only after the user confirms
            // the chosen description.
            DeleteLayout(ServiceManager.CurrentDataService);
        }

        /// <summary>
        /// Write serialized layout to a database row.
        /// </summary>
        /// <param name="xml">Serialized layout.</param>
        protected override bool WriteSerializedLayout(string xml)
        {
            // Loads the preference rows for the signed-in staff key. Zero rows leads to an insert,
            // one row to an update, and more than one to no write at all.
            var set = new UserPreferencesSetupFacade();
            set.Initialize();

            set.Load(ServiceManager.CurrentAuthorization.StaffKey);

            DataRow row;
            // A user with no row gets a new one: it is filled from the template, then given the
            // staff key and the layout XML.
            if (set.UserPreferencesTable.Rows.Count == 0)
            {
                // Know the user has no preferences whatsoever.
                set.UserPreferencesTable.ExtendedProperties.Add("ignore-add-privileges", true);
                
                // The row is added to the table before the template copy and field writes, so
                // those values land on a row the update will insert.
                var newUser = set.UserPreferencesTable.NewRow();
                set.UserPreferencesTable.Rows.Add(newUser);
                UserPreferencesSetupFacade.CopyUserPreferenceTemplate(newUser);
                newUser[UserPreferenceEntity.StaffKey] = ServiceManager.CurrentAuthorization.StaffKey;
                newUser[SerializationColumnName] = xml;

                row = newUser;
            }
            else if (set.UserPreferencesTable.Rows.Count == 1)
            {
                // The single existing row is reused, and only its layout column is overwritten
                // below.
                row = set.UserPreferencesTable.Rows[0];
            }
            else
            {
                // With, for example, two rows for the same staff key, nothing is written and the
                // method returns false.
                Logger.Info(LogCategory + "WriteToDatabase() expected [0,1] rows");
                return false;
            }

            // Both the insert and the update path pass through here, so the layout column always
            // holds the newest XML before Update.
            row[SerializationColumnName] = xml;
            // A failed update is only logged with the column and row errors; control still goes on
            // to return true.
            if (!set.Update())
            {
                Logger.Warning("Could not serialize dashboard layout. Column error:" + set.GetColumnError() +
                    " Row error: " + set.GetRowError());
            }

            // True here means an update was tried, not that it succeeded.
            return true;
        }

        /// <summary>
        /// Read serialized layout from a database row.
        /// </summary>
        /// <returns>Serialized layout.</returns>
        protected override string ReadSerializedLayout()
        {
            // Queries User_Preference by the signed-in staff key, reading the same column that
            // WriteSerializedLayout writes.
            var ds = ServiceManager.CurrentDataService.GetByKey("User_Preference", UserPreferenceEntity.StaffKey, ServiceManager.CurrentAuthorization.StaffKey);
            var tbl = ds.Tables["User_Preference"];
            // Null is returned unless there is exactly one row and its layout column holds a
            // non-empty value; null, DBNull and "" are all treated as "no saved layout". The
            // checks run in order, so the string cast only happens on a non-DBNull value.
            if (tbl.Rows.Count != 1 || tbl.Rows[0][SerializationColumnName] == null ||
                tbl.Rows[0][SerializationColumnName] is DBNull ||
                (string)tbl.Rows[0][SerializationColumnName] == string.Empty)
            {
                return null;
            }
            return (string)tbl.Rows[0][SerializationColumnName];
        }

        /// <summary>
        /// Create a practice <code>DashboardControl</code> in the specified <code>UltraTabPageControl</code>
        /// </summary>
        /// <param name="tabPage">Tab page in which to add dashboard control.</param>
        protected override void AddTabPageControls(UltraTabPageControl tabPage)
        {
            // Every tab page needs a page to host its dashboard control, so a null page is
            // rejected at once.
            if (tabPage == null)
            {
                throw new ArgumentNullException("tabPage");
            }

            // The control gets its Dashboard set to this screen, so its portlets can reach the tab
            // screen that owns them.
            var sourceControl = new DashboardControl();
            tabPage.Controls.Add(sourceControl);
            sourceControl.Dashboard = this;
            sourceControl.BackColor = SystemColors.Control;
            sourceControl.Dock = System.Windows.Forms.DockStyle.Fill;
            sourceControl.Location = new System.Drawing.Point(0, 28);
            sourceControl.Name = "dashboardControl";
            sourceControl.Size = new System.Drawing.Size(870, 381);
            sourceControl.TabIndex = 0;
            

            // Gives the control the same dashboard context as the screen, so every tab shares it.
            sourceControl.DashboardContext = DashboardContext;
            // A separator is added before the merge, so the tab and layout commands appear below
            // the control's own menu items.
            sourceControl.DashboardContextMenu.MenuItems.Add("-");
            sourceControl.DashboardContextMenu.MergeMenu(_tabControlContextMenu);
            // The base class's popup handler is hooked to each tab's menu.
            sourceControl.DashboardContextMenu.Popup += DashboardContextMenu_Popup;

            // The custom-portlet hooks come from DataSourceManager and AddPortletFormUtility. The
            // control uses them to recognise custom portlets and add them; the three events below
            // open the setup form.
            sourceControl.IsCustomPortletDelegate = DataSourceManager.Instance.Find;
            sourceControl.AddCustomPortletsDelegate = AddPortletFormUtility.AddCustomPortlets;
            sourceControl.IsCustomPortletInternalDisplayName = AddPortletFormUtility.IsCustomPortletInternalDisplayName;
            sourceControl.AddCustomPortletClicked += dashboardControl_AddCustomPortletClicked;
            sourceControl.EditCustomPortletClicked += dashboardControl_EditCustomPortletClicked;
            sourceControl.DeleteCustomPortletClicked += dashboardControl_DeleteCustomPortletClicked;
            


            // Tag holds the DashboardControl, so code that starts from a tab can find its control
            // without searching the page's child controls.
            tabPage.BackColor = SystemColors.ControlLightLight;
            tabPage.Controls.Add(sourceControl);
            // Index 0 brings the dashboard control to the front of the page's z-order.
            tabPage.Controls.SetChildIndex(sourceControl, 0);
            tabPage.Tag = sourceControl;
        }

        /// <summary>
        /// A null model in Add mode opens an empty setup form; afterwards the active tab is updated
        /// whatever the dialog result.
        /// </summary>
        private void dashboardControl_AddCustomPortletClicked(object sender, IdentifyEventArgs e)
        {
            // The using block disposes the modal form before the active tab is updated.
            using (CustomPortletSetupForm form = new CustomPortletSetupForm(null, EditSequencerAction.Add))
            {
                form.ShowDialog();
            }
            AddPortletToActiveTab();
        }
        
        private void dashboardControl_EditCustomPortletClicked(object sender, IdentifyEventArgs e)
        {
            // The clicked identity loads the stored custom portlet model that the form edits.
            CustomPortletModel model = DataSourceManager.Instance.Load(e.Identity);

            using (CustomPortletSetupForm form = new CustomPortletSetupForm(model, EditSequencerAction.Edit))
            {
                form.ShowDialog();
            }
            // The active tab is updated after the dialog closes, even if the user cancelled.
            AddPortletToActiveTab();
        }
        
        void dashboardControl_DeleteCustomPortletClicked(object sender, IdentifyEventArgs e)
        {
            // Loads the model so the form can show which custom portlet is being deleted.
            CustomPortletModel model = DataSourceManager.Instance.Load(e.Identity);

            using (CustomPortletSetupForm form = new CustomPortletSetupForm(model, EditSequencerAction.Delete))
            {
                form.ShowDialog();
            }
            // The active tab is updated after the delete dialog closes, the same as after add and
            // edit.
            AddPortletToActiveTab();
        }

        /// <summary>
        /// Save the current dashboard layout.
        /// </summary>
        public void SaveLayout()
        {
            // The invariant culture keeps the serialized XML the same whatever the user's regional
            // settings.
            var set = new DataSet { Locale = CultureInfo.InvariantCulture };
            Serialize(set);
            var xml = ConvertToString(set);
            // Writes to the user preference row. The bool result is not checked here.
            WriteSerializedLayout(xml);
        }

        /// <summary>
        /// Writes the current layout as a named Dashboard_Layout row. A non-null key updates that
        /// row and a null key inserts a new one. The result is the data service's update result, or
        /// null when the key is refused.
        /// </summary>
        public DataSet SaveLayoutAs(TelveTro.Common.DataService.ICommonDataService dataService,
            int? dashboardLayoutKey, TelveTro.PracticeSchema.Enumerations.DashboardLayoutType layoutType, string description)
        {
            if (dataService == null)
            {
                throw new ArgumentNullException("dataService");
            }

            // Keys 1, 2, 3 and 4 are refused with a warning and nothing is saved. A null key
            // matches no case and falls through to the insert path.
            switch (dashboardLayoutKey)
            {
                case 2:
                case 3:
                case 4:
                case 1:
                    MessageBox.Show(this, ViewStrings.DashboardScreen_DefaultDashboardSaveError,
                        ViewStrings.DashboardScreen_SaveLayoutAs, MessageBoxButtons.OK, MessageBoxIcon.Warning,
                        MessageBoxDefaultButton.Button1);
                    return null;

            }

            // Serialize
            var dashboardLayoutDataSet = 
                new DataSet { Locale = CultureInfo.InvariantCulture };
            // The layout is serialized into its own data set, which is later turned into the XML
            // stored in the Layout column.
            Serialize(dashboardLayoutDataSet);

            // Get Dashboard_Layout table
            var dataSet = new DataSet { Locale = CultureInfo.InvariantCulture };
            // FillSchema gives an empty Dashboard_Layout table with the entity's columns. Both the
            // insert and the update path write into it.
            DashboardLayoutEntity.Instance.FillSchema(dataSet, false);

            DataTable dashboardLayoutTable;
            if (dashboardLayoutKey.HasValue)
            {
                // Update
                dashboardLayoutTable = dataService.QueryTable(Entities.DashboardLayout.Restrict(Fields.DashboardLayoutKey == dashboardLayoutKey.Value).DropAllBut(FieldReference.FromDataTable(dataSet.Tables["Dashboard_Layout"])));
                if (dashboardLayoutTable != null && dashboardLayoutTable.Rows.Count > 0)
                {
                    // Merge the records that we got back with this one.
                    dashboardLayoutTable.TableName = "Dashboard_Layout";
                    // After the merge the first row of dataSet's table is edited, and that is the
                    // row Update will write.
                    dataSet.Merge(dashboardLayoutTable);
                    dashboardLayoutTable = dataSet.Tables["Dashboard_Layout"];
                    DataRow updateRow = dashboardLayoutTable.Rows[0];
                    updateRow[DashboardLayoutEntity.DashboardLayoutKey] = dashboardLayoutKey;
                    updateRow[DashboardLayoutEntity.DashboardLayoutTypeKey] = layoutType;
                    updateRow[DashboardLayoutEntity.Description] = description;
                    updateRow[DashboardLayoutEntity.Layout] =
                        ConvertToString(dashboardLayoutDataSet);
                }
            }
            else
            {
                // Insert
                dashboardLayoutTable = dataSet.Tables["Dashboard_Layout"];
                // A new key is allocated from the data service, so the inserted row never reuses a
                // key already given out.
                DataRow newRow = dashboardLayoutTable.NewRow();
                newRow[DashboardLayoutEntity.DashboardLayoutKey] =
                    dataService.AllocateUniqueIdentifier(DashboardLayoutEntity.Instance);
                newRow[DashboardLayoutEntity.DashboardLayoutTypeKey] = layoutType;
                newRow[DashboardLayoutEntity.Description] = description;
                newRow[DashboardLayoutEntity.Layout] =
                    ConvertToString(dashboardLayoutDataSet);
                dashboardLayoutTable.Rows.Add(newRow);
            }

            // Sends the inserted or changed row. The caller checks HasErrors on the returned set.
            return dataService.Update(dataSet);
        }

        /// <summary>
        /// Looks up a layout key by description within this screen's layout type. It deletes only
        /// when the scalar is an int, so a description with no match does nothing.
        /// </summary>
        internal void DeleteLayout(TelveTro.Common.DataService.ICommonDataService dataService, string layoutDescription)
        {
            // find layout key
            var dashboardLayoutKey = dataService.QueryScalar(Entities.DashboardLayout.Restrict(Fields.Description == layoutDescription
                          & Fields.DashboardLayoutTypeKey == DashboardLayoutType
                          ).DropAllBut(Fields.DashboardLayoutKey));
            // A null or non-int scalar result means no matching layout, and the method ends
            // without a message.
            if (dashboardLayoutKey is int)
                DeleteLayout(dataService, (int)dashboardLayoutKey);
        }

        /// <summary>
        /// True when any FirmDashboardLayout row points at the key, whatever its layout type.
        /// </summary>
        private static bool LayoutSetAsFirmDefault(ICommonDataService dataService, int dashboardLayoutKey)
        {
            DataTable dt = dataService.QueryTable(Entities.FirmDashboardLayout.Restrict(Fields.DashboardLayoutKey == dashboardLayoutKey));
            return dt.Rows.Count > 0;
        }

        /// <summary>
        /// Three guards run in order before the row is removed: the refused keys 1 to 4, then the
        /// firm-default check, then a row lookup. Any guard that fires returns early.
        /// </summary>
        internal void DeleteLayout(TelveTro.Common.DataService.ICommonDataService dataService, int dashboardLayoutKey)
        {
            // Avoid deleting certain layouts
            switch (dashboardLayoutKey)
            {
                case 2:
                case 3:
                case 4:
                case 1:
                    MessageBox.Show(this, ViewStrings.DashboardScreen_DefaultDashboardLayoutDeleteError,
                        ViewStrings.DashboardScreen_DeleteLayout, MessageBoxButtons.OK, MessageBoxIcon.Warning,
                        MessageBoxDefaultButton.Button1);
                    return;

            }

            // Avoid deleting set as firm default
            if (LayoutSetAsFirmDefault(dataService, dashboardLayoutKey))
            {
                GlossaryTerms terms = GlossaryTerms.Instance;
                MessageBox.Show(this, StringFormatter.Format(ViewStrings.DashboardScreen_NewStaffLayoutDeleteError,
                                                             terms.GetGlossaryTerm(CustomTerm.Staff).Plural,
                                                             terms.GetGlossaryTerm(CustomTerm.Firm).Singular),
                    ViewStrings.DashboardScreen_DeleteLayout, MessageBoxButtons.OK, MessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button1);
                return;
            }

            // Now delete the record.
            DataSet  set = new DataSet { Locale = CultureInfo.InvariantCulture };
            // The whole Dashboard_Layout table is loaded and merged into a new set, so the row can
            // be deleted there and sent back through Update.
            DataTable table = ServiceManager.CurrentDataService.QueryTable("Dashboard_Layout", Entities.DashboardLayout); 
            
            set.Merge(table);
            // Builds a filter expression that compares the key column to the key;
            // DataSetExpressionFormatter handles the column name's format.
            DataRow[] rows =
                set.Tables["Dashboard_Layout"].Select(
                    string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}",
                                  DashboardLayoutEntity.DashboardLayoutKey, dashboardLayoutKey));
            // With no matching row there is nothing to delete and no message.
            if (rows.Length == 0)
            {
                return;
            }

            // Delete only marks the row, and the deletion reaches the database through the Update
            // call below.
            rows[0].Delete();

            // Only HasErrors on the returned set is checked, and a failure shows a message with no
            // other details.
            if (dataService.Update(set).HasErrors)
            {
                MessageBox.Show(ViewStrings.DashboardScreen_DeleteLayoutError);
            }
        }

        /// <summary>
        /// Remove all portlets from dashboard. This is to simplify cloning updated changes, as
        /// the clone will load in the layout it was built with.
        /// </summary>
        public void RemovePortlets()
        {
            // The tabs are gathered first and removed in a second loop, because removing them in
            // the first loop would change the collection being enumerated.
            List<UltraTab> removeTabs = new List<UltraTab>(_tabControl.Tabs.Count);
            foreach (UltraTab tab in _tabControl.Tabs)
            {
                // Each tab's portlets are cleared through its own control before the tab itself is
                // removed.
                DashboardControl dashControl = GetDashboardControl(tab);
                dashControl.RemovePortlets();
                removeTabs.Add(tab);
            }

            foreach (UltraTab tab in removeTabs)
            {
                _tabControl.Tabs.Remove(tab);
            }
        }

        #endregion

        /// <summary>
        /// Returns the current dashboard layout type key.
        /// </summary>
        protected virtual TelveTro.PracticeSchema.Enumerations.DashboardLayoutType DashboardLayoutType
        {
            // Throws in this class, so every derived screen must override it. DefaultLayout, the
            // dialogs and the layout lookups all read it.
            get { throw new InvalidOperationException("Dashboard Screens must override DashboardLayoutType property."); }
        }

        /// <summary>
        /// Returns the default layout for the current dashboard screen.
        /// </summary>
        protected override string DefaultLayout
        {
            get
            {
                // The default layout is the firm's chosen layout for this dashboard type. If there
                // is none, or its Layout column is not a string, the screen's embedded default is used.
                var firmDashboardLayout = ServiceManager.CurrentDataService.QueryScalar(Entities.FirmDashboardLayout.Restrict(Fields.DashboardLayoutTypeKey == DashboardLayoutType).DropAllBut(Fields.DashboardLayoutKey));
                object layoutStringObject = null;
                if (firmDashboardLayout is int)
                {
                    layoutStringObject = ServiceManager.CurrentDataService.QueryScalar(Entities.DashboardLayout.Restrict(Fields.DashboardLayoutKey == (int)firmDashboardLayout).DropAllBut(Fields.Layout));
                }
                return layoutStringObject as string ?? base.DefaultLayout;
            }
        }

        /// <summary>
        /// Gets the name of the active tab. Only used for logging.
        /// </summary>
        [NotNull]
        public string ActiveTabName
        {
            get
            {
                // Each step up from control to tab page to tab can be missing, and any missing
                // link gives an empty string, never null, to match NotNull.
                DashboardControl active = ActiveDashboardControl;
                if (active == null)
                {
                    return string.Empty;
                }
                UltraTabPageControl ctl = active.Parent as UltraTabPageControl;
                if (ctl == null)
                {
                    return string.Empty;
                }
                UltraTab tab = ctl.Tab;
                if (tab == null)
                {
                    return string.Empty;
                }
                return tab.Text ?? string.Empty;
            }
        }


        /// <summary>
        /// Flow: pick or type a description, look for an existing layout with that description and
        /// type, and confirm before overwriting. Only then is SaveLayoutAs called, and its errors
        /// are logged as XML.
        /// </summary>
        private void SaveLayoutAsPrompt(TelveTro.Common.DataService.ICommonDataService dataService, PracticeTabbedDashboardScreenBase dashboard)
        {
            using (DashboardLayoutForm dashboardLayoutDialog = new DashboardLayoutForm())
            {
                dashboardLayoutDialog.Text = ViewStrings.DashboardScreen_SaveLayoutAs;
                dashboardLayoutDialog.Dashboard = dashboard;
                dashboardLayoutDialog.DashboardLayoutType = (int)dashboard.DashboardLayoutType;
                // Typed text that matches no existing layout is allowed, which is how a new layout
                // name is entered.
                dashboardLayoutDialog.AllowUnmatchedText = true;
                if (DialogResult.OK == dashboardLayoutDialog.ShowDialog())
                {
                    var existingLayoutKey = LayoutExists(dataService, dashboard.DashboardLayoutType, dashboardLayoutDialog.LayoutDescription);
                    // A new description skips the prompt. An existing one is overwritten only
                    // after Yes; the prompt's default is No.
                    if (existingLayoutKey == null || (DialogResult.Yes == DisplayConfirmSaveAsPrompt(dashboard, dashboardLayoutDialog.LayoutDescription)))
                    {
                        // When existingLayoutKey is set, SaveLayoutAs updates that row instead of
                        // inserting a duplicate description.
                        var result = SaveLayoutAs(dataService, existingLayoutKey, dashboard.DashboardLayoutType, dashboardLayoutDialog.LayoutDescription);
                        // A null result means the key was refused, and that case has already shown
                        // its own warning.
                        if (result != null && result.HasErrors)
                        {
                            // The returned set, errors included, is written as XML into the log
                            // message.
                            TextWriter textWriter = new StringWriter(CultureInfo.InvariantCulture);
                            result.WriteXml(textWriter);
                            textWriter.Flush();
                            textWriter.Close();
                            Logger.Error("Could not save Dashboard Layout: " + textWriter);
                        }
                    }
                }
            }
        }

        internal void DeleteLayout(TelveTro.Common.DataService.ICommonDataService dataService)
        {
            using (DashboardLayoutForm dashboardLayoutDialog = new DashboardLayoutForm())
            {
                // The dialog lists layouts of this screen's type, and the chosen description goes
                // to the overload that looks up the key.
                dashboardLayoutDialog.Text = ViewStrings.DashboardScreen_DeleteLayout;
                dashboardLayoutDialog.Dashboard = Parent as PracticeTabbedDashboardScreenBase;
                dashboardLayoutDialog.DashboardLayoutType = (int)(DashboardLayoutType);
                
                if (DialogResult.OK == dashboardLayoutDialog.ShowDialog(this))
                {
                    // The confirmation defaults to No, so the delete runs only after an explicit
                    // Yes.
                    if (MessageBox.Show(this,
                        StringFormatter.Format(ViewStrings.DashboardScreen_DeleteLayoutConfirm,
                                               dashboardLayoutDialog.LayoutDescription),
                        ViewStrings.DashboardScreen_DeleteLayout, MessageBoxButtons.YesNo,
                        MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes) DeleteLayout(dataService, dashboardLayoutDialog.LayoutDescription);
                }
            }
            
        }

        /// <summary>
        /// After a layout is picked, the user may save the current one first. The chosen layout is
        /// then loaded into the dashboard passed in.
        /// </summary>
        internal void SelectLayout(TelveTro.Common.DataService.ICommonDataService dataService, PracticeTabbedDashboardScreenBase dashboard)
        {
            using (var dashboardLayoutDialog = new DashboardLayoutForm())
            {
                dashboardLayoutDialog.Text = ViewStrings.Select_Layout_With_Ellipsis;
                dashboardLayoutDialog.Dashboard = Parent as PracticeTabbedDashboardScreenBase;
                dashboardLayoutDialog.DashboardLayoutType = (int)(DashboardLayoutType);
                if (DialogResult.OK == dashboardLayoutDialog.ShowDialog(this))
                {
                    // The prompt result is mapped so that any answer other than No or no user
                    // action counts as Yes and opens the save-as flow.
                    if (DialogResult.Yes == DisplaySaveCurrentLayoutPrompt())
                        SaveLayoutAsPrompt(dataService, dashboard);

                    // Loading happens after any save, so the layout being replaced can still be
                    // saved before it is lost.
                    LoadLayout(dataService, dashboard, dashboardLayoutDialog.LayoutDescription);
                }
            }
        }

        /// <summary>
        /// Finds the key with this screen's layout type but loads into the dashboard argument. A
        /// description with no match leaves the dashboard unchanged.
        /// </summary>
        private void LoadLayout(TelveTro.Common.DataService.ICommonDataService dataService, PracticeTabbedDashboardScreenBase dashboard, string layoutDescription)
        {
            var dashboardLayoutKey = dataService.QueryScalar(
                            Entities.DashboardLayout.Restrict(Fields.Description == layoutDescription
                               & Fields.DashboardLayoutTypeKey == DashboardLayoutType).DropAllBut(Fields.DashboardLayoutKey));
            if (dashboardLayoutKey is int)
                dashboard.LoadLayout(dataService, (int)dashboardLayoutKey);
        }

        /// <summary>
        /// Replaces the tabs and portlets of this dashboard with the saved layout of the given key.
        /// A missing layout or one that cannot be read leaves the dashboard as it is.
        /// </summary>
        internal void LoadLayout(TelveTro.Common.DataService.ICommonDataService dataService, int dashboardLayoutKey)
        {
            // A missing row or a non-string Layout gives null, and that exits before anything
            // changes.
            var layoutXml = dataService.QueryScalar(Entities.DashboardLayout.Restrict(Fields.DashboardLayoutKey == dashboardLayoutKey).DropAllBut(Fields.Layout)) as string;
            if (string.IsNullOrEmpty(layoutXml))
                return;

            // A null from CreateLayoutDataSet also exits, so a layout that cannot be read never
            // clears the current tabs.
            var layoutSettings = CreateLayoutDataSet(layoutXml);
            if (layoutSettings == null)
                return;

            // Tabs are removed before deserializing so the loaded tabs replace the current ones
            // instead of adding to them, and data is refreshed once the new portlets exist.
            RemovePortlets();
            Deserialize(layoutSettings);
            RefreshData();
        }

        #region ***** PRIVATE METHODS *****

        /// <summary>
        /// Asks whether to save the current layout. Yes and any unlisted result give Yes; No and
        /// NoUserAction give No.
        /// </summary>
        private static DialogResult DisplaySaveCurrentLayoutPrompt()
        {
            var result = ConfigurablePromptDialog.ShowOptionalPrompt(
                ViewStrings.DashboardScreen_SaveCurrentLayout, 
                "SaveDashboardLayoutPrompt",
                BrandManager.GetProductName(TelveTro.Common.Formatter.CurrentUICulture),
                ConfigurablePromptDialogButtons.YesNo,
                false);
            switch (result)
            {
                case ConfigurablePromptDialogResult.Yes:
                default:
                    return DialogResult.Yes;
                case ConfigurablePromptDialogResult.NoUserAction:
                case ConfigurablePromptDialogResult.No:
                    return DialogResult.No;
            }
        }

        /// <summary>
        /// The message names the existing description, and Button2 (No) is the default, so pressing
        /// Enter does not overwrite.
        /// </summary>
        private static DialogResult DisplayConfirmSaveAsPrompt(IWin32Window parent, string existingLayoutDescription)
        {
            return MessageBox.Show(
                        parent,
                        StringFormatter.Format(
                            ViewStrings.DashboardScreen_LayoutExists,
                            existingLayoutDescription),
                        ViewStrings.DashboardScreen_SaveAs,
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Warning,
                        MessageBoxDefaultButton.Button2);
        }

        /// <summary>
        /// Returns the key of the layout with this type and description, or null when none matches.
        /// The caller uses the key to update instead of insert.
        /// </summary>
        private static int? LayoutExists(TelveTro.Common.DataService.ICommonDataService dataService, TelveTro.PracticeSchema.Enumerations.DashboardLayoutType layoutType, string description)
        {
            var layoutKey = dataService.QueryScalar(Entities.DashboardLayout.Restrict(
                Expression.And(
                    Fields.DashboardLayoutTypeKey == (int)layoutType,
                    Fields.Description == description)).DropAllBut(Fields.DashboardLayoutKey));

            // A non-null scalar is unboxed as an int and used as the existing layout key.
            if (layoutKey != null)
            {
                return (int)layoutKey;
            }
            return null;
        }
        #endregion

        private void _selectLayoutLayout_Click(object sender, EventArgs e)
        {
            // Same flow as the menu item, with this screen as the dashboard to load into.
            SelectLayout(ServiceManager.CurrentDataService, this);
        }

        /// <summary>
        /// Refreshes the data of the portlets on the active tab whose types are given.
        /// </summary>
        /// <param name="portletsTypesToRefresh">Types of the portlets to refresh.</param>
        public void RefreshPortlets([NotNull] IEnumerable<Type> portletsTypesToRefresh)
        {
            // Only the active tab is searched. With no active control or no portlet list the
            // method returns without refreshing.
            DashboardControl active = ActiveDashboardControl;
            if (active == null)
            {
                return;
            }
            ArrayList portlets = active.Portlets;
            if (portlets == null)
            {
                return;
            }

            List<IPortlet> portletInstancesToRefresh = new List<IPortlet>();
            // Types are matched exactly with GetType().Equals, so subclasses of a listed type are
            // not included. Contains stops a portlet listed twice from being refreshed twice.
            foreach (Type portletType in portletsTypesToRefresh)
            {
                foreach (IPortlet portlet in portlets)
                {
                    if (portlet != null && portlet.GetType().Equals(portletType) && !portletInstancesToRefresh.Contains(portlet))
                    {
                        portletInstancesToRefresh.Add(portlet);
                    }
                }
            }

            // BeginInvoke queues the refresh on the control's message loop instead of running it
            // within this call.
            BeginInvoke(new Action(() =>
            {
                foreach (IPortlet portlet in portletInstancesToRefresh)
                {
                    portlet.RefreshData();
                }
            }));
        }
    }
}
