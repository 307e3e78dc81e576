/*
 * Edits security groups: a grid on the left lists the groups, and the detail side edits the
 * selected group's description and its privilege set, shown as a checkbox tree. Row activation in
 * the grid drives InternalRefreshData, which loads the privileges and the group's privilege data
 * into the tree while _refreshingData is true, so those checks do not propagate. A user check runs
 * PerfomDependencyCheck, which follows the dependency table to check or uncheck related nodes.
 * Follow-up nodes are queued and handled later through BeginInvoke by CheckDependentNodes, and
 * ShowCheckResult then copies every changed node into the read-only result tree. OnSave writes the
 * tree's privilege data back into the facade row, saves, and copies the saved values into the list
 * row.
 */
#pragma warning disable format

namespace TelveTro.Practice.Presentation.Setup
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Forms;
    using TelveTro.Common;
    using TelveTro.Common.Glossary;
    using TelveTro.Common.Settings.Client;
    using TelveTro.Practice.Core.Facade;
    using TelveTro.PracticeSchema;
    using TelveTro.PracticeSchema.TableModules;
    using Infragistics.Win;
    using Infragistics.Win.UltraWinGrid;
    using Infragistics.Win.UltraWinTree;
    using TelveTro.Practice.Controls;
    using TelveTro.Common.Controls;
    using ControlStrings = TelveTro.Common.Controls.ControlStrings;

    /// <summary>
    /// Represents a SecurityGroupSetupControl
    /// </summary>
    public partial class SecurityGroupSetupControl : DoubleSetupControl, ISetupScreenControl
    {
        ///<summary>
        ///Initializes and instance of a SecurityGroupSetupControl
        ///</summary>
        public SecurityGroupSetupControl()
        {
            // Designer setup must come first because the facade's fields and the description
            // editor's MaxLength below need the designer-created controls.
            this.InitializeComponent();
            // The facade field is readonly, so the constructor is the only place it can be
            // created.
            this._securityGroupSetupFacade = new SecurityGroupSetupFacade();
            this._securityGroupSetupFacade.DataSetName = "NewDataSet";
            this._securityGroupSetupFacade.Locale = System.Globalization.CultureInfo.InvariantCulture;
            // The control's dirty flag follows the facade's own IsDirty whenever that changes.
            this._securityGroupSetupFacade.IsDirtyChanged += this.SecurityGroupSetupFacade_IsDirtyChanged;
            // Caps typed input at the column's declared maximum, so the text box cannot hold more
            // than the data row accepts.
            this._descriptionUltraTextEditor.MaxLength = SecurityGroup.DescriptionColumnDescriptor.MaxLength;
        }

        /// <summary>
        /// Performs initialization logic for the control.
        /// </summary>
        public override void Initialize()
        {
            // With a width of 48, a Left of -100 puts the combo box's right edge at -52, entirely
            // outside its panel, while it stays in the control tree.
            this._keyComboBox.Left = -100; // hide security_group_key that is used only for binding

            this.SetItemTableName("Security_Group");
            ListFacade.Instance.LoadList("Security_Group", true);

            // Prepares and loads the facade before any binding is made; when the list has rows,
            // the first listed group is also loaded by key, so the item binding has a current row.
            // On an empty list, only the parameterless Load runs.
            this._securityGroupSetupFacade.Initialize();
            this._securityGroupSetupFacade.Load();
            DataTable sg = ListFacade.Instance.Tables["Security_Group"];
            if (sg.Rows.Count > 0)
            {
                this._securityGroupSetupFacade.Load((int)sg.Rows[0][SecurityGroupEntity.SecurityGroupKey]);
            }

            base.Initialize();

            // Two separate managers: the list manager tracks the position in ListFacade's
            // Security_Group table, and the item manager tracks the facade's own copy, which
            // CurrentSecurityGroupDataRowView reads.
            this._listBindingManager = this.BindingContext[ListFacade.Instance, "Security_Group"];
            this._itemBindingManager = this.BindingContext[this._securityGroupSetupFacade, "Security_Group"];

            this.ListBindingManagers.Add(this._listBindingManager);
            this.DataBindingManagers.Add(this._itemBindingManager);
            // The data member path takes the form "Security_Group.<description column>", so the
            // text edits the facade row directly.
            this._descriptionUltraTextEditor.DataBindings.Add("Text", this._securityGroupSetupFacade, StringFormatter.Format("{0}.{1}", "Security_Group", SecurityGroupEntity.Description));
            this._securityGroupErrorProvider.DataMember = "Security_Group";
            this._securityGroupErrorProvider.DataSource = this._securityGroupSetupFacade;
            // These column names tell the tree how to build its hierarchy. They are set here,
            // before InternalRefreshData assigns the tree's DataSource.
            this._securityTreeView.DescriptionMember = PrivilegeEntity.Description;
            this._securityTreeView.KeyMember = PrivilegeEntity.PrivilegeKey;
            this._securityTreeView.ParentMember = PrivilegeEntity.ParentPrivilegeKey;
            this._listUltraGrid.DataMember = "Security_Group";
            this._listUltraGrid.DataSource = ListFacade.Instance;
            // The combo box lists the item manager's rows, while its SelectedValue is bound to the
            // list's current key. Moving in the grid therefore selects the facade entry with the
            // same key, which links the two managers.
            this._keyComboBox.DataSource = new CurrencyManagerListSource(this._itemBindingManager);
            this._keyComboBox.DisplayMember = SecurityGroupEntity.SecurityGroupKey;
            this._keyComboBox.ValueMember = SecurityGroupEntity.SecurityGroupKey;
            this._keyComboBox.DataBindings.Add("SelectedValue", ListFacade.Instance, StringFormatter.Format("{0}.{1}", "Security_Group", SecurityGroupEntity.SecurityGroupKey));
        }

        /// <summary>
        /// Refreshes the data for this control.
        /// </summary>
        public void RefreshData()
        {
            // Pending edits are saved first, and the reload happens only if that save succeeds, so
            // a failed save leaves the unsaved edits in place.
            if (this.Save(true))
            {
                this.InternalRefreshData();
            }
        }

        /// <summary>
        /// Gets link information from this control for use in determining backward and forward navigation.
        /// </summary>
        public void GetLinkInfo(SetupLinkInfo setupLinkInfo)
        {
            // The grid's active row is what backward and forward navigation later restores through
            // SetLinkInfo.
            setupLinkInfo.ListActiveRow = this._listUltraGrid.ActiveRow;
        }

        /// <summary>
        /// Sets link information from the specified SetupLinkInfo for use in backward and forward navigation.
        /// </summary>
        /// <param name="setupLinkInfo"></param>
        public override void SetLinkInfo(SetupLinkInfo setupLinkInfo)
        {
            base.SetLinkInfo(setupLinkInfo);
            // Runs after the base class has applied the link info, so the stored row is
            // reactivated last.
            this.ActivateRow(setupLinkInfo);
        }

        /// <summary>
        /// Translates the resources of the <see cref="CaptionLabel.Text"/> Property of the Labels
        /// control base
        /// </summary>
        public override void PerformTranslation()
        {
            this._identificationHeaderLabel.Text = ControlStrings.SetupView_IdentificationHeaderLabel;
            this._descriptionLabel.Text = ControlStrings.SingleFilterControl_DescriptionColumnName;
            this._securityGroupHeaderLabel.Text = SetupStrings.SecurityGroupSetupControl_SecurityGroupHeaderLabelText;
            this._privilegeSelectionLabel.Text = SetupStrings.SecurityGroupSetupControl_PrivilegeSelectionLabelText;
            this._resultLabel.Text = SetupStrings.SecurityGroupSetupControl_ResultLabelText;

            // The plural caption serves as both the docked list's title and the control's own
            // text.
            string window = DesktopEntityExtensions.GetPluralCaption(Formatter.CurrentUICulture, "Security_Group");
            this.ListDockText = window;
            this.Text = window;

            base.PerformTranslation();
        }

        #region Event Handlers

        /// <summary>
        /// Raises the GetDeletePrompt event.
        /// </summary>
        protected override string OnGetDeletePrompt()
        {
            // The prompt names the group by its description. A null or empty description falls
            // back to the base prompt.
            string identifier = this.GetItemIdentifier();
            if (!String.IsNullOrEmpty(identifier))
            {
                return StringFormatter.Format(SetupStrings.SecurityGroupSetupControl_ConfirmDeletePrompt, identifier);
            }

            return base.OnGetDeletePrompt();
        }

        /// <summary>
        /// Raises the GetSavePrompt event.
        /// </summary>
        protected override string OnGetSavePrompt()
        {
            return SetupStrings.SecurityGroupSetupControl_DoYouWantToSaveChangesPrompt;
        }

        /// <summary>
        /// Raises the LoadItem event.
        /// </summary>
        /// <param name="primaryKey"></param>
        /// <param name="showMessage"></param>
        protected override bool OnLoadItem(int primaryKey, bool showMessage)
        {
            // The facade row is loaded before the base handler runs, so the base sees the
            // requested group as current.
            this._securityGroupSetupFacade.Load(primaryKey);
            return base.OnLoadItem(primaryKey, showMessage);
        }

        /// <summary>
        /// Raises the Add event.
        /// </summary>
        protected override bool OnAdd()
        {
            if (base.OnAdd())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Raises the Edit event.
        /// </summary>
        protected override bool OnEdit()
        {
            // When the facade refuses the edit, the row's RowError text is translated and shown,
            // and the control stays out of edit mode by returning false.
            if (!this._securityGroupSetupFacade.CanEdit(this.CurrentSecurityGroupDataRowView.Row))
            {
                MessageBox.Show(this.FindForm(), GlossaryTerms.Instance.Translate(this.CurrentSecurityGroupDataRowView.Row.RowError), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }

            return base.OnEdit();
        }

        /// <summary>
        /// Raises the EditStateChanged event.
        /// </summary>
        protected override void OnEditStateChanged(bool enabled)
        {
            // The description editor and the privilege tree always switch together between
            // editable and read-only.
            bool readOnly = !enabled;
            this._descriptionUltraTextEditor.ReadOnly = readOnly;
            this._securityTreeView.ReadOnly = readOnly;
            if (enabled)
            {
                this._securityTreeView.Appearance.BackColor = SystemColors.ControlLightLight;
                // When adding, focus always moves to the first tab stop in the detail panel. When
                // editing, it moves only if the active control is not already inside the detail
                // center panel, so a click into a detail field keeps its focus.
                bool focusDetailControl = true;
                if (!this.AddingItem)
                {
                    focusDetailControl = !IsDescendent(this._detailCenterPanel, this.ActiveControl);
                }

                if (focusDetailControl)
                {
                    this.FindNextTabStop(this, this._detailCenterPanel).Focus();
                }
            }
            else
            {
                // Restores the read-only background that matches the designer's appearance.
                this._securityTreeView.Appearance.BackColor = SystemColors.Control;

            }

            base.OnEditStateChanged(enabled);
        }

        /// <summary>
        /// Raises the Load event.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Initialize runs only at run time, because designer hosting has no data facades to
            // load.
            if (!this.DesignMode)
            {
                this.Initialize();
                // Splitter settings are stored under the parent's name plus ".Tree". This needs
                // the control to have a parent by the time it loads.
                this._splitContainerSettings = new CommonSplitContainerSettings(this.Parent.Name + ".Tree");
                SplitterSettings setting = this._splitContainerSettings.Restore();
                if (setting != null)
                {
                    // A stored position of -1 means no distance was saved, so the designer's 331
                    // is kept.
                    if (setting.SplitPosition != -1)
                    {
                        this._splitContainer.SplitterDistance = setting.SplitPosition;
                    }

                    this._splitContainer.Dock = setting.DockingPosition;
                }

                // The handler is attached only after the stored distance is applied, so restoring
                // the splitter does not save it straight back.
                this._splitContainer.SplitterMoved += this.SplitContainer_SplitterMoved;
            }
        }

        /// <summary>
        /// Performs the save action.
        /// </summary>
        protected override bool OnSave()
        {
            // The tree's privilege data is written into the row only when it differs from what the
            // row already holds, which avoids a needless row change.
            if (this._securityGroupSetupFacade.GetPrivilegeData(this.CurrentSecurityGroupDataRowView.Row) != this._securityTreeView.PrivilegeData)
            {
                //don't show first chance validation error about privilege_data being too long until save is performed 
                using (this._refreshingData.BoundTo(true))
                {
                    this._securityGroupSetupFacade.SetPrivilegeData(this.CurrentSecurityGroupDataRowView.Row, this._securityTreeView.PrivilegeData);
                }
            }

            // The list row is captured before the facade saves, so it still refers to the group
            // that was selected when Save began.
            DataRowView currentDataRowView = (DataRowView)this._listBindingManager.Current;

            if (this._securityGroupSetupFacade.Save())
            {
                string description = this._descriptionUltraTextEditor.Text;

                this.SetDirty(false);
                // After a save, the previous result tree no longer describes pending changes, so
                // it is cleared.
                this._resultSecurityTreeView.Nodes.Clear();
                // The saved group is found by comparing descriptions under the current culture. A
                // facade row whose description equals the editor text has its key, description and
                // privilege data copied into the list row.
                CompareInfo compareInfo = Formatter.CurrentCulture.CompareInfo;
                foreach (DataRow dataRow in this._securityGroupSetupFacade.Tables["Security_Group"].Rows)
                {
                    if (compareInfo.Compare(dataRow.Field<string>(SecurityGroupEntity.Description), description) == 0)
                    {
                        currentDataRowView[SecurityGroupEntity.SecurityGroupKey] = dataRow[SecurityGroupEntity.SecurityGroupKey];
                        currentDataRowView[SecurityGroupEntity.Description] = dataRow[SecurityGroupEntity.Description];
                        currentDataRowView[SecurityGroupEntity.PrivilegeData] = dataRow[SecurityGroupEntity.PrivilegeData];
                        // The edit on the list row is ended and then accepted, so the copied
                        // values count as unchanged data rather than a pending modification.
                        this._listBindingManager.EndCurrentEdit();
                        currentDataRowView.Row.AcceptChanges();
                        return true;
                    }
                }
                //Force "optimal" row selection 
                ListFacade.Instance.LoadList("Security_Group", true);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Performs the undo action.
        /// </summary>
        protected override bool OnUndo()
        {
            // The dirty flag is read before Undo, because Undo can raise IsDirtyChanged and reset
            // the flag.
            bool dirtyWasSet = this.IsDirty;

            this._securityGroupSetupFacade.Undo();
            // The restored privilege data is pushed into the tree with refreshing set, so the
            // resulting checks do not start a dependency propagation.
            using (this._refreshingData.BoundTo(true))
            {
                this._securityTreeView.PrivilegeData = this._securityGroupSetupFacade.GetPrivilegeData(this.CurrentSecurityGroupDataRowView.Row);
            }

            this._resultSecurityTreeView.Nodes.Clear();
            if (dirtyWasSet)
            {
                this.SetDirty(false);
            }

            return base.OnUndo();
        }

        /// <summary>
        /// Perform the before delete action.
        /// </summary>
        protected override bool OnBeforeDelete()
        {
            // Deletion goes ahead only if the facade allows it for the current row.
            return this._securityGroupSetupFacade.CanDelete(this.CurrentSecurityGroupDataRowView.Row);
        }

        /// <summary>
        /// Performs the delete action.
        /// </summary>
        protected override bool OnDelete()
        {
            int primaryKey = (int)this.CurrentSecurityGroupDataRowView[SecurityGroupEntity.SecurityGroupKey];

            UltraGridRow rowToActivate = null;
            // Picks the grid row to show after deletion. The last row falls back to the row before
            // it, and any other row moves to the next one. For example, with 5 rows, deleting
            // index 4 activates index 3, and deleting index 2 activates the old index 3. A single
            // row leaves nothing to activate.
            if (this._listUltraGrid.ActiveRow.Index >= this._listUltraGrid.Rows.Count - 1)
            {
                if (this._listUltraGrid.ActiveRow.Index > 0)
                {
                    rowToActivate = this._listUltraGrid.Rows[this._listUltraGrid.ActiveRow.Index - 1];
                }
            }
            else
            {
                rowToActivate = this._listUltraGrid.Rows[this._listUltraGrid.ActiveRow.Index + 1];
            }

            if (this._securityGroupSetupFacade.Delete(primaryKey))
            {
                if (rowToActivate != null)
                {
                    // The neighbour is loaded into the facade before the list changes, so the item
                    // side already holds it when the grid moves.
                    this._securityGroupSetupFacade.Load((int)rowToActivate.Cells[SecurityGroupEntity.SecurityGroupKey].Value);
                }

                // Removes the deleted key's rows from the shared list table by filtering on the
                // key, rather than reloading the whole list.
                foreach (DataRow dataRow in ListFacade.Instance.Tables["Security_Group"].Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", SecurityGroupEntity.SecurityGroupKey, primaryKey)))
                {
                    ListFacade.Instance.Tables["Security_Group"].Rows.Remove(dataRow);
                }

                if (rowToActivate != null)
                {
                    // Activating the row raises AfterRowActivate, which runs InternalRefreshData
                    // for the neighbour.
                    rowToActivate.Activate();
                }

                return true;
            }
            else
            {
                // On failure, the facade's pending delete is rolled back, and the deleted key is
                // selected again through the combo box so the item binding returns to that group.
                this._securityGroupSetupFacade.RejectChanges();
                this._keyComboBox.SelectedValue = primaryKey;
            }

            return false;
        }

        /// <summary>
        /// Raises the GetDeleteFailurePrompt event.
        /// </summary>
        protected override string OnGetDeleteFailurePrompt()
        {
            // The first non-empty row error in the facade's table takes priority. If there is
            // none, a message naming the group by description is used, and then the base text.
            if (this._securityGroupSetupFacade.SecurityGroupTable.HasErrors)
            {
                DataRow[] rows = this._securityGroupSetupFacade.SecurityGroupTable.GetErrors();
                foreach (DataRow dataRow in rows)
                {
                    if (dataRow.RowError.Length > 0)
                    {
                        return dataRow.RowError;
                    }
                }
            }

            string identifier = this.GetItemIdentifier();
            if (!String.IsNullOrEmpty(identifier))
            {
                return  StringFormatter.Format(SetupStrings.SecurityGroupSetupControl_DeleteFailurePrompt, identifier);
            }

            return base.OnGetDeleteFailurePrompt();
        }

        private string GetItemIdentifier()
        {
            // Field<string> gives null for a DBNull description, and the callers test for that
            // with IsNullOrEmpty.
            return this.CurrentSecurityGroupDataRowView.Row.Field<string>(SecurityGroupEntity.Description);
        }
        
        /// <summary>
        /// Raises the GetSaveFailurePrompt event.
        /// </summary>
        protected override string OnGetSaveFailurePrompt(bool showConfirmationPrompt)
        {
            // A row error wins. Only when it is empty and the error provider shows no errors are
            // column errors and then the base prompt tried. If the provider does show errors, the
            // empty row error string is returned.
            string errorMessage = this._securityGroupSetupFacade.GetRowError();
            if (errorMessage.Length <= 0 && !this._securityGroupErrorProvider.HasErrors)
            {
                errorMessage = this._securityGroupSetupFacade.GetColumnError();
                if (errorMessage.Length <= 0)
                {
                    errorMessage = base.OnGetSaveFailurePrompt(showConfirmationPrompt);
                }
            }

            return errorMessage;
        }
        #endregion

        /// <summary>
        /// Gets the current view/proxy object currently bound to the current Item.
        /// </summary>
        private DataRowView CurrentSecurityGroupDataRowView
        {
            // The cast expects the item manager to have a current row, so callers must not use
            // this when the facade table is empty.
            get { return (DataRowView)this._itemBindingManager.Current; }
        }

        private void InternalRefreshData()
        {
            // The whole reload runs with refreshing set, so the tree's check events during loading
            // skip dependency propagation.
            using (this._refreshingData.BoundTo(true))
            {
                // The list is reloaded only when no item is being added.
                if (!this.AddingItem)
                {
                    ListFacade.Instance.LoadList("Security_Group", true);
                }

                // A negative position means the facade has no current row, and then the tree is
                // left as it is.
                if (this._itemBindingManager.Position >= 0)
                {
                    this._securityGroupSetupFacade.LoadReportSecurity();
                    // The privilege rows reach the tree sorted by their SortHierarchy column.
                    DataView privilegeView = new DataView(this._securityGroupSetupFacade.PrivilegeTable); 
                    privilegeView.Sort = PrivilegeEntity.SortHierarchy;
                    this._securityTreeView.DataSource = privilegeView;
                    // The group is reloaded by the key of the current item row, and its stored
                    // privilege data then sets the tree's checks.
                    int securityGroupKey = (int)((DataRowView)this._itemBindingManager.Current).Row[SecurityGroupEntity.SecurityGroupKey];
                    this._securityGroupSetupFacade.Load(securityGroupKey);
                    this._securityTreeView.PrivilegeData = this._securityGroupSetupFacade.GetPrivilegeData(this.CurrentSecurityGroupDataRowView.Row);
                }
            }
        }

        private void SecurityGroupSetupFacade_IsDirtyChanged(object sender, EventArgs e)
        {
            this.SetDirty(this._securityGroupSetupFacade.IsDirty);
        }

        private void ListUltraGrid_ListAfterRowActivate(object sender, EventArgs e)
        {
            // Every grid row activation reloads the detail side, including the activation that
            // follows a delete.
            this.InternalRefreshData();
        }

        private void PrivilegeDataChanged(object sender, EventArgs e)
        {
            // A tree change only marks the control dirty. The facade row receives the new
            // privilege data in OnSave.
            this.SetDirty(true);
        }

        private void SplitContainer_SplitterMoved(object sender, SplitterEventArgs e)
        {
            // Both the splitter distance and the dock style are saved, matching what OnLoad
            // restores.
            this._splitContainerSettings.Save(this._splitContainer, this._splitContainer.Dock);
        }

        private void ResultSecurityTreeView_BeforeCheck(object sender, BeforeCheckEventArgs e)
        {
            // Cancelling every check attempt keeps the result tree display-only, while its nodes
            // still show the copied states.
            e.Cancel = true;
        }
        private void SecurityTreeView_AfterCheck(object sender, NodeEventArgs e)
        {
            // Checks made by loading or undo happen while _refreshingData is true, and are not
            // propagated.
            if (!this._refreshingData.Value)
            {
                this.PerfomDependencyCheck(sender as UltraTree, e.TreeNode);
            }
        }

        private void PerfomDependencyCheck(UltraTree securityTreeView, UltraTreeNode treeNode)
        {
            // The first call in a burst of related checks resets the changed set, records the
            // tree's checked node as the start, and posts ShowCheckResult. Later calls in the same
            // burst, including queued follow-ups, only add to the set until ShowCheckResult clears
            // the flag.
            if (!this._showResult)
            {
                this._showResult = true;
                this._nodesThatChanged.Clear();
                this._startingNode = this._securityTreeView.CheckedNode;
                this.BeginInvoke(new MethodInvoker(this.ShowCheckResult));
            }

            this.AddNodeThatsChanged(securityTreeView, treeNode);

            // Rows where this node is the PrivilegeKey list the privileges that depend on it. For
            // a row (10, 20), unchecking node 10 unchecks node 20 and queues it for its own
            // propagation.
            DataView dependencyView = new DataView(this._securityGroupSetupFacade.PrivilegeDependencyTable);
            dependencyView.RowFilter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", PrivilegeDependencyEntity.PrivilegeKey, treeNode.Key);
            foreach (DataRowView dependencyRow in dependencyView)
            {
                UltraTreeNode dependentNode = securityTreeView.GetNodeByKey(Convert.ToString(dependencyRow[PrivilegeDependencyEntity.DependentPrivilegeKey], System.Globalization.CultureInfo.InvariantCulture));

                if (treeNode.CheckedState == CheckState.Unchecked && dependentNode.CheckedState != CheckState.Unchecked)
                {
                    this.AddNodeThatsChanged(securityTreeView, dependentNode);
                    dependentNode.CheckedState = CheckState.Unchecked;
                    this.AddDependentNodeToCheck(dependentNode);
                }
            }

            // Only leaf nodes go on to follow dependencies in both directions.
            if (!treeNode.HasNodes)
            {
                dependencyView = new DataView(this._securityGroupSetupFacade.PrivilegeDependencyTable);
                DataView privilegeView = new DataView(this._securityGroupSetupFacade.PrivilegeTable);

                string key;

                // Checking a leaf checks the privileges it depends on: with a row (10, 20),
                // checking 20 checks 10. Unchecking a leaf instead targets its dependents.
                if (treeNode.CheckedState != CheckState.Unchecked)
                {
                    dependencyView.RowFilter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", PrivilegeDependencyEntity.DependentPrivilegeKey, treeNode.Key);
                    key = PrivilegeDependencyEntity.PrivilegeKey;
                    this.CheckAdditionalDependencies(securityTreeView, treeNode);
                }
                else
                {
                    dependencyView.RowFilter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", PrivilegeDependencyEntity.PrivilegeKey, treeNode.Key);
                    key = PrivilegeDependencyEntity.DependentPrivilegeKey;
                }

                foreach (DataRowView dependencyRow in dependencyView)
                {
                    privilegeView.RowFilter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", PrivilegeEntity.PrivilegeKey, dependencyRow[PrivilegeDependencyEntity.PrivilegeKey]);
                    UltraTreeNode dependentNode = securityTreeView.GetNodeByKey(Convert.ToString(dependencyRow[key], System.Globalization.CultureInfo.InvariantCulture));

                    // The test is true when the dependent's checked-or-not state differs from the
                    // leaf's. The dependent then takes the leaf's exact state and is queued, so
                    // nodes already in agreement are left alone.
                    if ((dependentNode.CheckedState == CheckState.Unchecked) == (treeNode.CheckedState != CheckState.Unchecked))
                    {
                        this.AddNodeThatsChanged(securityTreeView, dependentNode);
                        dependentNode.CheckedState = treeNode.CheckedState;
                        this.AddDependentNodeToCheck(dependentNode);
                    }

                }
            }

            // When a child is unchecked, its parent is unchecked too, provided the parent has
            // dependency rows of its own and no other checked sibling exists outside the parent's
            // dependents.
            if (treeNode.CheckedState == CheckState.Unchecked && treeNode.Parent != null)
            {
                dependencyView = new DataView(this._securityGroupSetupFacade.PrivilegeDependencyTable, string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", PrivilegeDependencyEntity.PrivilegeKey, treeNode.Parent.Key), string.Empty, DataViewRowState.CurrentRows);
                if (dependencyView.Count > 0)
                {
                    bool childIsChecked = false;
                    foreach (UltraTreeNode childNode in treeNode.Parent.Nodes)
                    {
                        if (childNode != treeNode && childNode.CheckedState != CheckState.Unchecked)
                        {
                            // For example, a parent 5 with rows (5,6) and (5,7) and children 6, 7
                            // and 8: unchecking 8 while only 6 stays checked still unchecks 5,
                            // because 6 is a dependent of 5.
                            dependencyView.RowFilter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1} AND {2:@} = {3}", PrivilegeDependencyEntity.PrivilegeKey, treeNode.Parent.Key, PrivilegeDependencyEntity.DependentPrivilegeKey, childNode.Key);
                            if (dependencyView.Count == 0)
                            {
                                childIsChecked = true;
                                break;
                            }
                        }
                    }

                    if (!childIsChecked && treeNode.Parent.CheckedState != CheckState.Unchecked)
                    {
                        this.AddNodeThatsChanged(securityTreeView, treeNode.Parent);
                        treeNode.Parent.CheckedState = CheckState.Unchecked;
                    }
                }
            }
        }

        private void CheckAdditionalDependencies(UltraTree securityTreeView, UltraTreeNode treeNode)
        {
            // The lookup table is built on first use. If it comes out empty, it is built again on
            // each call.
            if (this._additionalDependencies.Count <= 0)
            {
                this.IntializeAdditonalDependencies(this._securityGroupSetupFacade.PrivilegeDependencyTable);
            }

            AdditionalDependency additionalDependency;
            // The key is the node just checked. If any of its UncheckedDependentKeys nodes is
            // unchecked, every DependentKeys node is checked and queued. For the third entry, an
            // unchecked ApprovPost or Print checks View, ApprovPost and Print together.
            if (this._additionalDependencies.TryGetValue(treeNode.Key, out additionalDependency))
            {
                UltraTreeNode additionalTreeNode;
                bool checkNodes = false;
                foreach (string key in additionalDependency.UncheckedDependentKeys)
                {
                    additionalTreeNode = securityTreeView.GetNodeByKey(key);
                    if (additionalTreeNode.CheckedState == CheckState.Unchecked)
                    {
                        checkNodes = true;
                        break;
                    }
                }

                if (checkNodes)
                {
                    foreach (string key in additionalDependency.DependentKeys)
                    {
                        additionalTreeNode = securityTreeView.GetNodeByKey(key);
                        this.AddNodeThatsChanged(securityTreeView, additionalTreeNode);
                        additionalTreeNode.CheckedState = CheckState.Checked;
                        this.AddDependentNodeToCheck(additionalTreeNode);
                    }
                }
            }
        }

        private void IntializeAdditonalDependencies(DataTable dependentDataTable)
        {
            var additionalDependencies = new[]
                                             {               //privilege keys with PrivilegeDependencyKey < 0 are the results of a group that requires all nodes to be checked
                                                 new
                                                     {
                                                         ApplyToReports = true,
                                                         NonReportPrivilegeKeys = new[]{Privileges.CSP_Actions_TEEntry_EnterTE.Position}, //for non-report dependcies that don't have negative PrivilegeDependencyKey's)
                                                         AdditionalDependency = new AdditionalDependency()
                                                                                    {
                                                                                        PrimaryDependentKey = Privileges.CSP_Data_TEEntry_EnterTE.Position.ToString(System.Globalization.CultureInfo.InvariantCulture), //this is the new dependent
                                                                                        UncheckedDependentKeys = new string[]{Privileges.CSP_Data_TEEntry_EnterTE.Position.ToString(System.Globalization.CultureInfo.InvariantCulture)}, //if any of these keys are unchecked then all of the DependentKeys will be checked
                                                                                        DependentKeys = new string[]{Privileges.CSP_Data_TEEntry_EnterTE.Position.ToString(System.Globalization.CultureInfo.InvariantCulture), //these keys will be checked if any of the AdditionalDependency.UncheckedDependentKeys are unchecked
                                                                                                                        Privileges.CSP_Data_TEEntry_OverideRat.Position.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                                                                                                        Privileges.CSP_Data_TEEntry_EditPrior.Position.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                                                                                                        Privileges.CSP_Data_TEEntry_WIPAmount_Edit.Position.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                                                                                                        Privileges.CSP_Data_TEEntry_NegWIP.Position.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                                                                                                        Privileges.CSP_Data_TEEntry_Links_Edit.Position.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                                                                                                        Privileges.CSP_Data_TEEntry_CustFields_Edit.Position.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                                                                                                        Privileges.CSP_Data_TEEntry_History.Position.ToString(System.Globalization.CultureInfo.InvariantCulture)
                                                                                                                    }
                                                                                    }
                                                     },
                                                 new
                                                     {
                                                         ApplyToReports = true,
                                                         NonReportPrivilegeKeys = new[]{Privileges.CSP_Actions_Billing_Bill.Position},
                                                         AdditionalDependency = new AdditionalDependency()
                                                                                    {
                                                                                        PrimaryDependentKey = Privileges.CSP_Data_Billing_Bill.Position.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                                                                        UncheckedDependentKeys = new string[]{Privileges.CSP_Data_Billing_Bill.Position.ToString(System.Globalization.CultureInfo.InvariantCulture)},
                                                                                        DependentKeys = new string[]{Privileges.CSP_Data_Billing_Bill.Position.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                                                                                                        Privileges.CSP_Data_Billing_Invoice.Position.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                                                                                                        Privileges.CSP_Data_Billing_EditPrior.Position.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                                                                                                        Privileges.CSP_Data_Billing_NegInvoice.Position.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                                                                                                        Privileges.CSP_Data_Billing_Links_Edit.Position.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                                                                                                        Privileges.CSP_Data_Billing_CustFields_Edit.Position.ToString(System.Globalization.CultureInfo.InvariantCulture)
                                                                                                                    }
                                                                                    }
                                                     },
                                                 new
                                                     {
                                                         ApplyToReports = false,
                                                         NonReportPrivilegeKeys = new[]{Privileges.CSP_Actions_Billing_Review.Position},
                                                         AdditionalDependency = new AdditionalDependency()
                                                                                   {
                                                                                       PrimaryDependentKey = Privileges.CSP_Data_Billing_View.Position.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                                                                       UncheckedDependentKeys = new string[]{Privileges.CSP_Data_Billing_ApprovPost.Position.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                                                                                                      Privileges.CSP_Data_Billing_Print.Position.ToString(System.Globalization.CultureInfo.InvariantCulture)},
                                                                                       DependentKeys = new string[]{Privileges.CSP_Data_Billing_View.Position.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                                                                                                      Privileges.CSP_Data_Billing_ApprovPost.Position.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                                                                                                      Privileges.CSP_Data_Billing_Print.Position.ToString(System.Globalization.CultureInfo.InvariantCulture)}
                                                                                   }
                                                     },
                                                 new
                                                     {
                                                         ApplyToReports = true,
                                                         NonReportPrivilegeKeys = new[]{Privileges.CSP_Actions_Receipts_Entry.Position},
                                                         AdditionalDependency = new AdditionalDependency()
                                                                                   {
                                                                                       PrimaryDependentKey = Privileges.CSP_Data_Receipt_Enter.Position.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                                                                       UncheckedDependentKeys = new string[]{Privileges.CSP_Data_Receipt_Enter.Position.ToString(System.Globalization.CultureInfo.InvariantCulture)},
                                                                                       DependentKeys = new string[]{Privileges.CSP_Data_Receipt_Enter.Position.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                                                                                                      Privileges.CSP_Data_Receipt_EditPrior.Position.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                                                                                                      Privileges.CSP_Data_Receipt_Links_Edit.Position.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                                                                                                      Privileges.CSP_Data_Receipt_CustFields_Edit.Position.ToString(System.Globalization.CultureInfo.InvariantCulture)}
                                                                                   }
                                                     }
                                             };

            // Each dependency row is matched against the four entries by the row's PrivilegeKey,
            // written as an invariant-culture string.
            foreach (DataRow row in dependentDataTable.Rows)
            {
                string key = row.Field<int>(PrivilegeDependencyEntity.PrivilegeKey).ToString(System.Globalization.CultureInfo.InvariantCulture); //privilege
                int dependentKey = row.Field<int>(PrivilegeDependencyEntity.DependentPrivilegeKey);
                string newKey = dependentKey.ToString(System.Globalization.CultureInfo.InvariantCulture); //dependent privilege
                int privilegeDependencyKey = row.Field<int>(PrivilegeDependencyEntity.PrivilegeDependencyKey);

                foreach (var additionalDependencyInfo in additionalDependencies)
                {
                    if (key == additionalDependencyInfo.AdditionalDependency.PrimaryDependentKey)
                    {
                        // An entry is registered under the row's dependent key when the row has a
                        // negative PrivilegeDependencyKey and the entry applies to those rows, or
                        // when the dependent key is in the entry's NonReportPrivilegeKeys list.
                        // The third entry never uses negative rows.
                        if ((privilegeDependencyKey < 0 && additionalDependencyInfo.ApplyToReports) || additionalDependencyInfo.NonReportPrivilegeKeys.Contains(dependentKey))
                        {
                            // Registration keeps only the first entry for a dependent key, so
                            // later matches do not replace it.
                            if (!this._additionalDependencies.Keys.Contains(newKey))
                            {
                                this._additionalDependencies.Add(newKey, additionalDependencyInfo.AdditionalDependency);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each repost goes to the back of the message queue, so the queued CheckDependentNodes
        /// pass runs before this method checks the queue again. When nothing changed, the old
        /// result tree stays as it is.
        /// </summary>
        private void ShowCheckResult()
        {
            //this is delayed until _dependentNodesToCheck is empty to ensure that the _nodesThatChanged is correct.
            if (this._dependentNodesToCheck.Count > 0)
            {
                this.BeginInvoke(new MethodInvoker(this.ShowCheckResult));
                return;
            }
            else
            {
                if (this._nodesThatChanged.Count > 0)
                {
                    // Changed nodes are shown ordered by their privilege rows' SortHierarchy, and
                    // the node the user clicked is highlighted.
                    var orderedNodes = SortBySortHierarchy(this._nodesThatChanged);
                    this._resultSecurityTreeView.Nodes.Clear();
                    foreach (UltraTreeNode item in orderedNodes)
                    {
                        UltraTreeNode resultNode = this.CreateResultNode(item);
                        if (resultNode.Key.Equals(this._startingNode.Key, StringComparison.Ordinal))
                        {
                            resultNode.Override.NodeAppearance.BackColor = SystemColors.Highlight;
                            resultNode.Override.NodeAppearance.ForeColor = SystemColors.ControlLightLight;
                        }
                    }
                    this._nodesThatChanged.Clear();
                }
            }

            // Clearing the flag lets the next user check start a new burst in
            // PerfomDependencyCheck.
            this._showResult = false;
        }

        private UltraTreeNode CreateResultNode(UltraTreeNode item)
        {
            // The copy carries the key, text, Tag and checked state. Nodes whose text starts with
            // "--" are added but hidden.
            UltraTreeNode childNode = new UltraTreeNode(item.Key, item.Text)
                                          {
                                              Tag = item.Tag,
                                              CheckedState = item.CheckedState,
                                              Visible = !item.Text.StartsWith("--", StringComparison.Ordinal)
                                          };

            UltraTreeNode resultNode = childNode;

            if (item.Parent == null)
            {
                this._resultSecurityTreeView.Nodes.Add(resultNode);
            }
            else
            {
                // A missing parent is created first by recursion, so the whole ancestor chain
                // exists down to the root, and each parent is expanded to show the changed child.
                UltraTreeNode parentNode = this._resultSecurityTreeView.GetNodeByKey(item.Parent.Key);
                if (parentNode == null)
                {
                    parentNode = this.CreateResultNode(item.Parent);
                }

                parentNode.Nodes.Add(resultNode);
                parentNode.Expanded = true;
            }

            return resultNode;
        }

        private static IEnumerable<UltraTreeNode> SortBySortHierarchy(IEnumerable<UltraTreeNode> nodes)
        {
            // Each node's Tag must hold a privilege DataRowView, otherwise the cast throws.
            return nodes.OrderBy(node => ((DataRowView)node.Tag)[PrivilegeEntity.SortHierarchy]);
        }

        private void AddNodeThatsChanged(UltraTree securityTreeView, UltraTreeNode treeNode)
        {
            if (securityTreeView == this._securityTreeView) //only save/report on actual privilege_nodes
            {
                // The set ignores duplicates, so a node changed several times in one burst appears
                // once in the result.
                this._nodesThatChanged.Add(treeNode);
            }
        }

        private void AddDependentNodeToCheck(UltraTreeNode node)
        {
            // queue up a method to check the next node.
            if (!this._checkingDependentNodes && this._dependentNodesToCheck.Count == 0)
            {
                this.BeginInvoke(new MethodInvoker(this.CheckDependentNodes));
            }
            this._dependentNodesToCheck.Add(node);
        }
        private void CheckDependentNodes()
        {
            try
            {
                this._checkingDependentNodes = true;
                // AfterCheck may cause more to be added to the collection so the collection is copied and then cleared before calling AfterCheck.
                // AfterCheck may again cause more node to be added so that also may need to be processed, hence the while loop.
                while (this._dependentNodesToCheck.Count > 0)
                {
                    // The batch is copied and the queue cleared before processing, so nodes queued
                    // while the batch runs are kept for the next round.
                    var nodesToProcess = this._dependentNodesToCheck.ToArray();
                    this._dependentNodesToCheck.Clear();
                    foreach (var node in nodesToProcess)
                    {
                        // The tree re-raises its check handling for the node, which can call
                        // PerfomDependencyCheck and queue further nodes.
                        this._securityTreeView.CheckedStateChanged(node);
                    }
                }
            }
            finally
            {
                // in the unlikely case that we threw an exception (other than out of memory where theres nothing that I can do)
                // clear the queue so that processing may resume (probably on another thread).				
                this._dependentNodesToCheck.Clear();
                // Resetting the flag lets the next AddDependentNodeToCheck post a fresh pass.
                this._checkingDependentNodes = false;
            }
        }

        /// <summary>
        /// The explicit interface member forwards to the control's own Size in both directions.
        /// </summary>
        Size ISetupScreenControl.Size
        {
            get { return this.Size; }
            set { this.Size = value; }
        }
    }
}
