#pragma warning disable format

namespace TelveTro.Practice.Presentation.Setup
{
    partial class SecurityGroupSetupControl
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinTree.Override _override1 = new Infragistics.Win.UltraWinTree.Override();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinTree.Override _override2 = new Infragistics.Win.UltraWinTree.Override();
            this._securityTreeView = new TelveTro.Practice.Controls.SecurityTreeView();
            this._privilegeSelectionLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._descriptionLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._descriptionUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._securityGroupErrorProvider = new TelveTro.Practice.Controls.PracticeErrorProvider();
            this._keyComboBox = new System.Windows.Forms.ComboBox();
            this._identificationHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._securityGroupHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._splitContainer = new System.Windows.Forms.SplitContainer();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this._resultLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._resultSecurityTreeView = new Infragistics.Win.UltraWinTree.UltraTree();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._detailPanel.SuspendLayout();
            this._detailCenterPanel.SuspendLayout();
            this._detailBottomPanel.SuspendLayout();
            this._detailBorderPanel.SuspendLayout();
            this._listPanel.SuspendLayout();
            this._listCenterPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._listUltraGrid)).BeginInit();
            this._listBorderPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._securityTreeView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._descriptionUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._securityGroupErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).BeginInit();
            this._splitContainer.Panel1.SuspendLayout();
            this._splitContainer.Panel2.SuspendLayout();
            this._splitContainer.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._resultSecurityTreeView)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _detailPanel
            // 
            this._detailPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(218)))), ((int)(((byte)(249)))));
            this._detailPanel.Location = new System.Drawing.Point(208, 26);
            this._detailPanel.Size = new System.Drawing.Size(560, 454);
            // 
            // _detailCenterPanel
            // 
            this._detailCenterPanel.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._detailCenterPanel.Controls.Add(this.tableLayoutPanel1);
            this._detailCenterPanel.Size = new System.Drawing.Size(554, 389);
            // 
            // _detailTopPanel
            // 
            this._detailTopPanel.BackColor = System.Drawing.SystemColors.Control;
            this._detailTopPanel.Size = new System.Drawing.Size(554, 32);
            this._detailTopPanel.Visible = false;
            // 
            // _detailBottomPanel
            // 
            this._detailBottomPanel.Controls.Add(this._keyComboBox);
            this._detailBottomPanel.Location = new System.Drawing.Point(0, 423);
            this._detailBottomPanel.Size = new System.Drawing.Size(556, 31);
            this._detailBottomPanel.Controls.SetChildIndex(this._keyComboBox, 0);
            // 
            // _detailBorderPanel
            // 
            this._detailBorderPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
            this._detailBorderPanel.Size = new System.Drawing.Size(556, 423);
            // 
            // _listPanel
            // 
            this._listPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(218)))), ((int)(((byte)(249)))));
            this._listPanel.Size = new System.Drawing.Size(208, 454);
            // 
            // _listCenterPanel
            // 
            this._listCenterPanel.BackColor = System.Drawing.SystemColors.Control;
            this._listCenterPanel.Size = new System.Drawing.Size(206, 392);
            // 
            // _listUltraGrid
            // 
            this._listUltraGrid.DisplayLayout.MaxColScrollRegions = 1;
            this._listUltraGrid.DisplayLayout.MaxRowScrollRegions = 1;
            this._listUltraGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this._listUltraGrid.DisplayLayout.Override.AllowColSizing = Infragistics.Win.UltraWinGrid.AllowColSizing.Free;
            this._listUltraGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this._listUltraGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this._listUltraGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this._listUltraGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
            this._listUltraGrid.DisplayLayout.Override.NullText = "";
            appearance4.BackColor = System.Drawing.SystemColors.Control;
            this._listUltraGrid.DisplayLayout.Override.RowAlternateAppearance = appearance4;
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            appearance1.BorderColor = System.Drawing.SystemColors.ControlDark;
            this._listUltraGrid.DisplayLayout.Override.RowAppearance = appearance1;
            this._listUltraGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this._listUltraGrid.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Fixed;
            this._listUltraGrid.DisplayLayout.Override.RowSizingArea = Infragistics.Win.UltraWinGrid.RowSizingArea.RowSelectorsOnly;
            this._listUltraGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._listUltraGrid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._listUltraGrid.DisplayLayout.Override.SelectTypeGroupByRow = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._listUltraGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this._listUltraGrid.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControl;
            this._listUltraGrid.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            this._listUltraGrid.Size = new System.Drawing.Size(206, 392);
            this._listUltraGrid.AfterRowActivate += new System.EventHandler(this.ListUltraGrid_ListAfterRowActivate);
            // 
            // _listBorderPanel
            // 
            this._listBorderPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
            this._listBorderPanel.Size = new System.Drawing.Size(208, 423);
            // 
            // _securityTreeView
            // 
            appearance2.BackColor = System.Drawing.SystemColors.Control;
            this._securityTreeView.Appearance = appearance2;
            this.tableLayoutPanel2.SetColumnSpan(this._securityTreeView, 2);
            this._securityTreeView.DescriptionMember = null;
            this._securityTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this._securityTreeView.KeyMember = null;
            this._securityTreeView.Location = new System.Drawing.Point(3, 17);
            this._securityTreeView.Name = "_securityTreeView";
            _override1.NodeStyle = Infragistics.Win.UltraWinTree.NodeStyle.CheckBox;
            this._securityTreeView.Override = _override1;
            this._securityTreeView.ParentMember = null;
            this._securityTreeView.PrivilegeData = null;
            this._securityTreeView.Size = new System.Drawing.Size(325, 275);
            this._securityTreeView.TabIndex = 2;
            this._securityTreeView.PrivilegeDataChanged += new System.EventHandler(this.PrivilegeDataChanged);
            this._securityTreeView.AfterCheck += new Infragistics.Win.UltraWinTree.AfterNodeChangedEventHandler(this.SecurityTreeView_AfterCheck);
            // 
            // _privilegeSelectionLabel
            // 
            this._privilegeSelectionLabel.AutoSize = true;
            this.tableLayoutPanel2.SetColumnSpan(this._privilegeSelectionLabel, 2);
            this._privilegeSelectionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._privilegeSelectionLabel.Location = new System.Drawing.Point(3, 0);
            this._privilegeSelectionLabel.Name = "_privilegeSelectionLabel";
            this._privilegeSelectionLabel.Size = new System.Drawing.Size(325, 14);
            this._privilegeSelectionLabel.TabIndex = 1;
            // 
            // _descriptionLabel
            // 
            this._descriptionLabel.AutoSize = true;
            this._descriptionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._descriptionLabel.Location = new System.Drawing.Point(19, 36);
            this._descriptionLabel.Name = "_descriptionLabel";
            this._descriptionLabel.Size = new System.Drawing.Size(90, 28);
            this._descriptionLabel.TabIndex = 1;
            // 
            // _descriptionUltraTextEditor
            // 
            this._descriptionUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._descriptionUltraTextEditor.Location = new System.Drawing.Point(115, 39);
            this._descriptionUltraTextEditor.Name = "_descriptionUltraTextEditor";
            this._descriptionUltraTextEditor.Size = new System.Drawing.Size(422, 21);
            this._descriptionUltraTextEditor.TabIndex = 2;
            // 
            // _securityGroupErrorProvider
            // 
            this._securityGroupErrorProvider.ContainerControl = this;
            // 
            // _keyComboBox
            // 
            this._keyComboBox.BackColor = System.Drawing.Color.Red;
            this._keyComboBox.ForeColor = System.Drawing.SystemColors.InfoText;
            this._keyComboBox.Location = new System.Drawing.Point(8, 8);
            this._keyComboBox.Name = "_keyComboBox";
            this._keyComboBox.Size = new System.Drawing.Size(48, 21);
            this._keyComboBox.TabIndex = 4;
            this._keyComboBox.TabStop = false;
            // 
            // _identificationHeaderLabel
            // 
            this._identificationHeaderLabel.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this._identificationHeaderLabel, 4);
            this._identificationHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._identificationHeaderLabel.Location = new System.Drawing.Point(11, 8);
            this._identificationHeaderLabel.Name = "_identificationHeaderLabel";
            this._identificationHeaderLabel.Size = new System.Drawing.Size(538, 28);
            this._identificationHeaderLabel.TabIndex = 0;
            // 
            // _securityGroupHeaderLabel
            // 
            this._securityGroupHeaderLabel.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this._securityGroupHeaderLabel, 4);
            this._securityGroupHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._securityGroupHeaderLabel.Location = new System.Drawing.Point(11, 64);
            this._securityGroupHeaderLabel.Name = "_securityGroupHeaderLabel";
            this._securityGroupHeaderLabel.Size = new System.Drawing.Size(538, 28);
            this._securityGroupHeaderLabel.TabIndex = 0;
            // 
            // _splitContainer
            // 
            this.tableLayoutPanel1.SetColumnSpan(this._splitContainer, 2);
            this._splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this._splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this._splitContainer.Location = new System.Drawing.Point(16, 92);
            this._splitContainer.Margin = new System.Windows.Forms.Padding(0);
            this._splitContainer.Name = "_splitContainer";
            // 
            // _splitContainer.Panel1
            // 
            this._splitContainer.Panel1.Controls.Add(this.tableLayoutPanel2);
            this._splitContainer.Panel1MinSize = 210;
            // 
            // _splitContainer.Panel2
            // 
            this._splitContainer.Panel2.Controls.Add(this.tableLayoutPanel3);
            this._splitContainer.Panel2MinSize = 0;
            this._splitContainer.Size = new System.Drawing.Size(524, 295);
            this._splitContainer.SplitterDistance = 331;
            this._splitContainer.TabIndex = 5;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this._privilegeSelectionLabel, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this._securityTreeView, 0, 1);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 14F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(331, 295);
            this.tableLayoutPanel2.TabIndex = 3;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 2;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Controls.Add(this._resultLabel, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this._resultSecurityTreeView, 0, 1);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel3.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 2;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 14F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(189, 295);
            this.tableLayoutPanel3.TabIndex = 5;
            // 
            // _resultLabel
            // 
            this._resultLabel.AutoSize = true;
            this.tableLayoutPanel3.SetColumnSpan(this._resultLabel, 2);
            this._resultLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._resultLabel.Location = new System.Drawing.Point(3, 0);
            this._resultLabel.Name = "_resultLabel";
            this._resultLabel.Size = new System.Drawing.Size(183, 14);
            this._resultLabel.TabIndex = 3;
            // 
            // _resultSecurityTreeView
            // 
            this._resultSecurityTreeView.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            appearance3.BackColor = System.Drawing.SystemColors.Control;
            this._resultSecurityTreeView.Appearance = appearance3;
            this.tableLayoutPanel3.SetColumnSpan(this._resultSecurityTreeView, 2);
            this._resultSecurityTreeView.Location = new System.Drawing.Point(3, 17);
            this._resultSecurityTreeView.Name = "_resultSecurityTreeView";
            _override2.NodeStyle = Infragistics.Win.UltraWinTree.NodeStyle.CheckBox;
            _override2.SelectionType = Infragistics.Win.UltraWinTree.SelectType.ExtendedAutoDrag;
            this._resultSecurityTreeView.Override = _override2;
            this._resultSecurityTreeView.Size = new System.Drawing.Size(183, 275);
            this._resultSecurityTreeView.TabIndex = 4;
            this._resultSecurityTreeView.TabStop = false;
            this._resultSecurityTreeView.BeforeCheck += new Infragistics.Win.UltraWinTree.BeforeCheckEventHandler(this.ResultSecurityTreeView_BeforeCheck);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoScroll = true;
            this.tableLayoutPanel1.AutoScrollMinSize = new System.Drawing.Size(544, 379);
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 12F));
            this.tableLayoutPanel1.Controls.Add(this._identificationHeaderLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._splitContainer, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this._descriptionLabel, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this._securityGroupHeaderLabel, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this._descriptionUltraTextEditor, 2, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(5, 5);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Padding = new System.Windows.Forms.Padding(8, 8, 0, 0);
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(544, 379);
            this.tableLayoutPanel1.TabIndex = 6;
            // 
            // SecurityGroupSetupControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "SecurityGroupSetupControl";
            this.Size = new System.Drawing.Size(768, 480);
            this._detailPanel.ResumeLayout(false);
            this._detailCenterPanel.ResumeLayout(false);
            this._detailBottomPanel.ResumeLayout(false);
            this._detailBottomPanel.PerformLayout();
            this._detailBorderPanel.ResumeLayout(false);
            this._listPanel.ResumeLayout(false);
            this._listCenterPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._listUltraGrid)).EndInit();
            this._listBorderPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._securityTreeView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._descriptionUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._securityGroupErrorProvider)).EndInit();
            this._splitContainer.Panel1.ResumeLayout(false);
            this._splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).EndInit();
            this._splitContainer.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._resultSecurityTreeView)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private TelveTro.Common.Settings.Client.CommonSplitContainerSettings _splitContainerSettings;
        private global::System.Windows.Forms.BindingManagerBase _listBindingManager;
        private global::System.Windows.Forms.BindingManagerBase _itemBindingManager;
        private readonly TelveTro.Common.DynamicallyBindable<bool> _refreshingData = new TelveTro.Common.DynamicallyBindable<bool>(false);
        private bool _showResult;
        private readonly global::System.Collections.Generic.HashSet<Infragistics.Win.UltraWinTree.UltraTreeNode> _dependentNodesToCheck = new global::System.Collections.Generic.HashSet<Infragistics.Win.UltraWinTree.UltraTreeNode>();
        private bool _checkingDependentNodes;
        private readonly global::System.Collections.Generic.HashSet<Infragistics.Win.UltraWinTree.UltraTreeNode> _nodesThatChanged = new global::System.Collections.Generic.HashSet<Infragistics.Win.UltraWinTree.UltraTreeNode>();
        private TelveTro.Common.Controls.CaptionLabel _privilegeSelectionLabel;
        private TelveTro.Common.Controls.CaptionLabel _descriptionLabel;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _descriptionUltraTextEditor;
        private readonly TelveTro.Practice.Core.Facade.SecurityGroupSetupFacade _securityGroupSetupFacade;
        private TelveTro.Practice.Controls.PracticeErrorProvider _securityGroupErrorProvider;
        private global::System.Windows.Forms.ComboBox _keyComboBox;
        private TelveTro.Common.Controls.CaptionHeaderLabel _identificationHeaderLabel;
        private TelveTro.Common.Controls.CaptionHeaderLabel _securityGroupHeaderLabel;
        private TelveTro.Common.Controls.CaptionLabel _resultLabel;
        private Infragistics.Win.UltraWinTree.UltraTree _resultSecurityTreeView;
        private global::System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private global::System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private global::System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private TelveTro.Practice.Controls.SecurityTreeView _securityTreeView;
        private global::System.Windows.Forms.SplitContainer _splitContainer;
        private Infragistics.Win.UltraWinTree.UltraTreeNode _startingNode;
        private readonly global::System.Collections.Generic.Dictionary<string, AdditionalDependency> _additionalDependencies = new global::System.Collections.Generic.Dictionary<string, AdditionalDependency>();

        private class AdditionalDependency
        {
            public string PrimaryDependentKey { get; set; }
            public global::System.Collections.Generic.IEnumerable<string> UncheckedDependentKeys { get; set; }
            public global::System.Collections.Generic.IEnumerable<string> DependentKeys { get; set; }
        }
    }
}
