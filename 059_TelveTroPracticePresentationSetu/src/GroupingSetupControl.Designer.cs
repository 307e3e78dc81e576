namespace TelveTro.Practice.Presentation.Setup
{
    partial class GroupingSetupControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private global::System.ComponentModel.Container components = null;

        #region Component Designer generated code

        private void InitializeComponent() {
            Infragistics.Win.Appearance appearance17 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance18 = new Infragistics.Win.Appearance();
            this._idLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._idEnhancedUltraTextEditor = new TelveTro.Practice.Controls.EnhancedUltraTextEditor();
            this._descriptionLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._groupingPanel = new global::System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._descriptionUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._identificationHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._longDescriptionLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._longDescriptionVariableTextEditorControl = new TelveTro.Practice.Controls.VariableText.VariableTexEditorControl();
            this._descriptionErrorProvider = new TelveTro.Practice.Controls.PracticeErrorProvider();
            this._keyComboBox = new System.Windows.Forms.ComboBox();
            this._detailPanel.SuspendLayout();
            this._detailCenterPanel.SuspendLayout();
            this._detailBottomPanel.SuspendLayout();
            this._detailBorderPanel.SuspendLayout();
            this._listPanel.SuspendLayout();
            this._listCenterPanel.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this._listUltraGrid)).BeginInit();
            this._listBorderPanel.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this._idEnhancedUltraTextEditor)).BeginInit();
            this._groupingPanel.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this._descriptionUltraTextEditor)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this._descriptionErrorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _detailPanel
            // 
            this._detailPanel.BackColor = global::System.Drawing.Color.FromArgb(195, 218, 249);
            this._detailPanel.Size = new global::System.Drawing.Size(290, 273);
            // 
            // _detailCenterPanel
            // 
            this._detailCenterPanel.BackColor = global::System.Drawing.SystemColors.ControlLightLight;
            this._detailCenterPanel.Controls.Add(this._groupingPanel);
            this._detailCenterPanel.Size = new global::System.Drawing.Size(284, 208);
            // 
            // _detailTopPanel
            // 
            this._detailTopPanel.BackColor = global::System.Drawing.SystemColors.Control;
            this._detailTopPanel.Size = new global::System.Drawing.Size(284, 32);
            this._detailTopPanel.Visible = false;
            // 
            // _detailBottomPanel
            // 
            this._detailBottomPanel.Controls.Add(this._keyComboBox);
            this._detailBottomPanel.Location = new global::System.Drawing.Point(0, 242);
            this._detailBottomPanel.Size = new global::System.Drawing.Size(286, 31);
            this._detailBottomPanel.Controls.SetChildIndex(this._keyComboBox, 0);
            // 
            // _detailBorderPanel
            // 
            this._detailBorderPanel.BackColor = global::System.Drawing.Color.FromArgb(0, 45, 150);
            this._detailBorderPanel.Size = new global::System.Drawing.Size(286, 242);
            // 
            // _listPanel
            // 
            this._listPanel.BackColor = global::System.Drawing.Color.FromArgb(195, 218, 249);
            this._listPanel.Size = new global::System.Drawing.Size(212, 273);
            // 
            // _listCenterPanel
            // 
            this._listCenterPanel.BackColor = global::System.Drawing.SystemColors.Control;
            this._listCenterPanel.Size = new global::System.Drawing.Size(210, 211);
            // 
            // _listUltraGrid
            // 
            this._listUltraGrid.DisplayLayout.MaxColScrollRegions = 1;
            this._listUltraGrid.DisplayLayout.MaxRowScrollRegions = 1;
            this._listUltraGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this._listUltraGrid.DisplayLayout.Override.AllowColSizing = Infragistics.Win.UltraWinGrid.AllowColSizing.Synchronized;
            this._listUltraGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this._listUltraGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this._listUltraGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this._listUltraGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
            this._listUltraGrid.DisplayLayout.Override.NullText = "";
            appearance17.BackColor = global::System.Drawing.SystemColors.Control;
            this._listUltraGrid.DisplayLayout.Override.RowAlternateAppearance = appearance17;
            appearance18.BackColor = global::System.Drawing.SystemColors.Window;
            appearance18.BorderColor = global::System.Drawing.SystemColors.ControlDark;
            this._listUltraGrid.DisplayLayout.Override.RowAppearance = appearance18;
            this._listUltraGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this._listUltraGrid.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Fixed;
            this._listUltraGrid.DisplayLayout.Override.RowSizingArea = Infragistics.Win.UltraWinGrid.RowSizingArea.RowSelectorsOnly;
            this._listUltraGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._listUltraGrid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._listUltraGrid.DisplayLayout.Override.SelectTypeGroupByRow = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._listUltraGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this._listUltraGrid.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControl;
            this._listUltraGrid.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            this._listUltraGrid.Size = new global::System.Drawing.Size(210, 211);
            this._listUltraGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._listUltraGrid_InitializeLayout);
            // 
            // _listBorderPanel
            // 
            this._listBorderPanel.BackColor = global::System.Drawing.Color.FromArgb(0, 45, 150);
            this._listBorderPanel.Size = new global::System.Drawing.Size(212, 242);
            // 
            // _idLabel
            // 
            this._idLabel.AutoSize = true;
            this._idLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._idLabel.Location = new global::System.Drawing.Point(19, 36);
            this._idLabel.Margin = new global::System.Windows.Forms.Padding(3, 0, 6, 0);
            this._idLabel.Name = "_idLabel";
            this._idLabel.Size = new global::System.Drawing.Size(109, 27);
            this._idLabel.TabIndex = 1;
            // 
            // _idEnhancedUltraTextEditor
            // 
            this._idEnhancedUltraTextEditor.Anchor = ((global::System.Windows.Forms.AnchorStyles)((((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom) 
            | global::System.Windows.Forms.AnchorStyles.Left) 
            | global::System.Windows.Forms.AnchorStyles.Right)));
            this._idEnhancedUltraTextEditor.CharacterCasing = global::System.Windows.Forms.CharacterCasing.Upper;
            this._idEnhancedUltraTextEditor.Location = new global::System.Drawing.Point(134, 39);
            this._idEnhancedUltraTextEditor.Margin = new global::System.Windows.Forms.Padding(0, 3, 0, 3);
            this._idEnhancedUltraTextEditor.MinimumSize = new global::System.Drawing.Size(60, 0);
            this._idEnhancedUltraTextEditor.Name = "_idEnhancedUltraTextEditor";
            this._idEnhancedUltraTextEditor.Nullable = false;
            this._idEnhancedUltraTextEditor.Size = new global::System.Drawing.Size(62, 21);
            this._idEnhancedUltraTextEditor.TabIndex = 2;
            // 
            // _descriptionLabel
            // 
            this._descriptionLabel.AutoSize = true;
            this._descriptionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._descriptionLabel.Location = new global::System.Drawing.Point(19, 63);
            this._descriptionLabel.Margin = new global::System.Windows.Forms.Padding(3, 0, 6, 0);
            this._descriptionLabel.Name = "_descriptionLabel";
            this._descriptionLabel.Size = new global::System.Drawing.Size(109, 27);
            this._descriptionLabel.TabIndex = 3;
            // 
            // _groupingPanel
            // 
            this._groupingPanel.Controls.Add(this.tableLayoutPanel1);
            this._groupingPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._groupingPanel.Location = new System.Drawing.Point(5, 5);
            this._groupingPanel.Name = "_groupingPanel";
            this._groupingPanel.Size = new System.Drawing.Size(274, 198);
            this._groupingPanel.TabIndex = 37;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoScroll = true;
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.ColumnCount = 5;
            this.tableLayoutPanel1.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel1.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Absolute, 16F));
            this.tableLayoutPanel1.Controls.Add(this._descriptionUltraTextEditor, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this._identificationHeaderLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._descriptionLabel, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this._idEnhancedUltraTextEditor, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this._idLabel, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this._longDescriptionLabel, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this._longDescriptionVariableTextEditorControl, 2, 3);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Padding = new System.Windows.Forms.Padding(8, 8, 0, 0);
            this.tableLayoutPanel1.RowCount = 6;
            this.tableLayoutPanel1.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(274, 198);
            this.tableLayoutPanel1.TabIndex = 7;
            // 
            // _descriptionUltraTextEditor
            // 
            this._descriptionUltraTextEditor.Anchor = ((global::System.Windows.Forms.AnchorStyles)((((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom) 
            | global::System.Windows.Forms.AnchorStyles.Left) 
            | global::System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.SetColumnSpan(this._descriptionUltraTextEditor, 2);
            this._descriptionUltraTextEditor.Location = new global::System.Drawing.Point(134, 66);
            this._descriptionUltraTextEditor.Margin = new global::System.Windows.Forms.Padding(0, 3, 0, 3);
            this._descriptionUltraTextEditor.MinimumSize = new global::System.Drawing.Size(120, 0);
            this._descriptionUltraTextEditor.Name = "_descriptionUltraTextEditor";
            this._descriptionUltraTextEditor.Size = new global::System.Drawing.Size(124, 21);
            this._descriptionUltraTextEditor.TabIndex = 4;
            // 
            // _identificationHeaderLabel
            // 
            this._identificationHeaderLabel.Anchor = ((global::System.Windows.Forms.AnchorStyles)((((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom) 
            | global::System.Windows.Forms.AnchorStyles.Left) 
            | global::System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.SetColumnSpan(this._identificationHeaderLabel, 5);
            this._identificationHeaderLabel.Location = new global::System.Drawing.Point(11, 8);
            this._identificationHeaderLabel.Name = "_identificationHeaderLabel";
            this._identificationHeaderLabel.Size = new global::System.Drawing.Size(260, 28);
            this._identificationHeaderLabel.TabIndex = 0;
            // 
            // _longDescriptionLabel
            // 
            this._longDescriptionLabel.AutoSize = true;
            this._longDescriptionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._longDescriptionLabel.Location = new global::System.Drawing.Point(19, 90);
            this._longDescriptionLabel.Name = "_longDescriptionLabel";
            this._longDescriptionLabel.Size = new global::System.Drawing.Size(112, 28);
            this._longDescriptionLabel.TabIndex = 8;
            // 
            // _longDescriptionVariableTextEditorControl
            // 
            this._longDescriptionVariableTextEditorControl.AcceptsReturn = true;
            this._longDescriptionVariableTextEditorControl.Anchor = ((global::System.Windows.Forms.AnchorStyles)((((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom) 
            | global::System.Windows.Forms.AnchorStyles.Left) 
            | global::System.Windows.Forms.AnchorStyles.Right)));
            this._longDescriptionVariableTextEditorControl.BackColor = global::System.Drawing.Color.Transparent;
            this.tableLayoutPanel1.SetColumnSpan(this._longDescriptionVariableTextEditorControl, 2);
            this._longDescriptionVariableTextEditorControl.Location = new global::System.Drawing.Point(134, 93);
            this._longDescriptionVariableTextEditorControl.Margin = new global::System.Windows.Forms.Padding(0, 3, 0, 0);
            this._longDescriptionVariableTextEditorControl.MaxLength = 32767;
            this._longDescriptionVariableTextEditorControl.Name = "_longDescriptionVariableTextEditorControl";
            this._longDescriptionVariableTextEditorControl.ReadOnly = false;
            this.tableLayoutPanel1.SetRowSpan(this._longDescriptionVariableTextEditorControl, 2);
            this._longDescriptionVariableTextEditorControl.Size = new global::System.Drawing.Size(124, 104);
            this._longDescriptionVariableTextEditorControl.TabIndex = 9;
            this._longDescriptionVariableTextEditorControl.Value = null;
            // 
            // _descriptionErrorProvider
            // 
            this._descriptionErrorProvider.ContainerControl = this;
            this._descriptionErrorProvider.DataMember = "";
            // 
            // _keyComboBox
            // 
            this._keyComboBox.BackColor = System.Drawing.Color.Red;
            this._keyComboBox.Location = new System.Drawing.Point(16, 6);
            this._keyComboBox.Name = "_keyComboBox";
            this._keyComboBox.Size = new System.Drawing.Size(56, 21);
            this._keyComboBox.TabIndex = 4;
            this._keyComboBox.TabStop = false;
            // 
            // GroupingSetupControl
            // 
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "GroupingSetupControl";
            this.Size = new global::System.Drawing.Size(502, 299);
            this._detailPanel.ResumeLayout(false);
            this._detailCenterPanel.ResumeLayout(false);
            this._detailBottomPanel.ResumeLayout(false);
            this._detailBottomPanel.PerformLayout();
            this._detailBorderPanel.ResumeLayout(false);
            this._listPanel.ResumeLayout(false);
            this._listCenterPanel.ResumeLayout(false);
            ((global::System.ComponentModel.ISupportInitialize)(this._listUltraGrid)).EndInit();
            this._listBorderPanel.ResumeLayout(false);
            ((global::System.ComponentModel.ISupportInitialize)(this._idEnhancedUltraTextEditor)).EndInit();
            this._groupingPanel.ResumeLayout(false);
            this._groupingPanel.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this._descriptionUltraTextEditor)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this._descriptionErrorProvider)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
