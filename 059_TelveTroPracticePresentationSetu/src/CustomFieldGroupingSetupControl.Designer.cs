namespace TelveTro.Practice.Presentation.Setup
{
    using TelveTro.Practice.Controls;
    using TelveTro.Common.Controls;

    partial class CustomFieldGroupingSetupControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance48 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance98 = new Infragistics.Win.Appearance();
            this._practiceErrorProvider = new TelveTro.Practice.Controls.PracticeErrorProvider();
            this._descriptionUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._descriptionLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._idLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._idEnhancedUltraTextEditor = new TelveTro.Practice.Controls.EnhancedUltraTextEditor();
            this._identificationHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._tableLayoutPanelCustomFieldGrouping = new System.Windows.Forms.TableLayoutPanel();
            this._detailPanel.SuspendLayout();
            this._detailCenterPanel.SuspendLayout();
            this._detailBorderPanel.SuspendLayout();
            this._listPanel.SuspendLayout();
            this._listCenterPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._listUltraGrid)).BeginInit();
            this._listBorderPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._practiceErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._descriptionUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._idEnhancedUltraTextEditor)).BeginInit();
            this._tableLayoutPanelCustomFieldGrouping.SuspendLayout();
            this.SuspendLayout();
            // 
            // _detailPanel
            // 
            this._detailPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(218)))), ((int)(((byte)(249)))));
            this._detailPanel.Location = new System.Drawing.Point(208, 26);
            this._detailPanel.Size = new System.Drawing.Size(568, 450);
            // 
            // _detailCenterPanel
            // 
            this._detailCenterPanel.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._detailCenterPanel.Controls.Add(this._tableLayoutPanelCustomFieldGrouping);
            this._detailCenterPanel.Size = new System.Drawing.Size(562, 384);
            // 
            // _detailTopPanel
            // 
            this._detailTopPanel.BackColor = System.Drawing.SystemColors.Control;
            this._detailTopPanel.Size = new System.Drawing.Size(562, 32);
            this._detailTopPanel.Visible = false;
            // 
            // _detailBottomPanel
            // 
            this._detailBottomPanel.Location = new System.Drawing.Point(0, 418);
            this._detailBottomPanel.Size = new System.Drawing.Size(564, 32);
            // 
            // _detailBorderPanel
            // 
            this._detailBorderPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
            this._detailBorderPanel.Size = new System.Drawing.Size(564, 418);
            // 
            // _listPanel
            // 
            this._listPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(218)))), ((int)(((byte)(249)))));
            this._listPanel.Size = new System.Drawing.Size(208, 450);
            // 
            // _listCenterPanel
            // 
            this._listCenterPanel.BackColor = System.Drawing.SystemColors.Control;
            this._listCenterPanel.Size = new System.Drawing.Size(206, 388);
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
            appearance48.BackColor = System.Drawing.SystemColors.Control;
            this._listUltraGrid.DisplayLayout.Override.RowAlternateAppearance = appearance48;
            appearance98.BackColor = System.Drawing.SystemColors.Window;
            appearance98.BorderColor = System.Drawing.SystemColors.ControlDark;
            this._listUltraGrid.DisplayLayout.Override.RowAppearance = appearance98;
            this._listUltraGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this._listUltraGrid.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Fixed;
            this._listUltraGrid.DisplayLayout.Override.RowSizingArea = Infragistics.Win.UltraWinGrid.RowSizingArea.CellsOnly;
            this._listUltraGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._listUltraGrid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._listUltraGrid.DisplayLayout.Override.SelectTypeGroupByRow = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._listUltraGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this._listUltraGrid.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControl;
            this._listUltraGrid.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            this._listUltraGrid.Size = new System.Drawing.Size(206, 388);
            // 
            // _listBorderPanel
            // 
            this._listBorderPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
            this._listBorderPanel.Size = new System.Drawing.Size(208, 419);
            // 
            // _practiceErrorProvider
            // 
            this._practiceErrorProvider.ContainerControl = this;
            // 
            // _descriptionUltraTextEditor
            // 
            this._tableLayoutPanelCustomFieldGrouping.SetColumnSpan(this._descriptionUltraTextEditor, 2);
            this._descriptionUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._descriptionUltraTextEditor.Location = new System.Drawing.Point(115, 67);
            this._descriptionUltraTextEditor.Name = "_descriptionUltraTextEditor";
            this._descriptionUltraTextEditor.Size = new System.Drawing.Size(420, 21);
            this._descriptionUltraTextEditor.TabIndex = 4;
            // 
            // _descriptionLabel
            // 
            this._descriptionLabel.AutoSize = true;
            this._descriptionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._descriptionLabel.Location = new System.Drawing.Point(19, 64);
            this._descriptionLabel.Name = "_descriptionLabel";
            this._descriptionLabel.Size = new System.Drawing.Size(90, 28);
            this._descriptionLabel.TabIndex = 3;
            // 
            // _idLabel
            // 
            this._idLabel.AutoSize = true;
            this._idLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._idLabel.Location = new System.Drawing.Point(19, 36);
            this._idLabel.Name = "_idLabel";
            this._idLabel.Size = new System.Drawing.Size(90, 28);
            this._idLabel.TabIndex = 1;
            // 
            // _idEnhancedUltraTextEditor
            // 
            this._idEnhancedUltraTextEditor.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this._idEnhancedUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._idEnhancedUltraTextEditor.Location = new System.Drawing.Point(115, 39);
            this._idEnhancedUltraTextEditor.Name = "_idEnhancedUltraTextEditor";
            this._idEnhancedUltraTextEditor.Nullable = false;
            this._idEnhancedUltraTextEditor.Size = new System.Drawing.Size(207, 21);
            this._idEnhancedUltraTextEditor.TabIndex = 2;
            // 
            // _identificationHeaderLabel
            // 
            this._identificationHeaderLabel.AutoSize = true;
            this._tableLayoutPanelCustomFieldGrouping.SetColumnSpan(this._identificationHeaderLabel, 5);
            this._identificationHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._identificationHeaderLabel.Location = new System.Drawing.Point(11, 8);
            this._identificationHeaderLabel.Name = "_identificationHeaderLabel";
            this._identificationHeaderLabel.Size = new System.Drawing.Size(538, 28);
            this._identificationHeaderLabel.TabIndex = 0;
            // 
            // _tableLayoutPanelCustomFieldGrouping
            // 
            this._tableLayoutPanelCustomFieldGrouping.AutoScroll = true;
            this._tableLayoutPanelCustomFieldGrouping.AutoScrollMinSize = new System.Drawing.Size(400, 105);
            this._tableLayoutPanelCustomFieldGrouping.ColumnCount = 5;
            this._tableLayoutPanelCustomFieldGrouping.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanelCustomFieldGrouping.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanelCustomFieldGrouping.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._tableLayoutPanelCustomFieldGrouping.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._tableLayoutPanelCustomFieldGrouping.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 14F));
            this._tableLayoutPanelCustomFieldGrouping.Controls.Add(this._descriptionLabel, 1, 2);
            this._tableLayoutPanelCustomFieldGrouping.Controls.Add(this._idLabel, 1, 1);
            this._tableLayoutPanelCustomFieldGrouping.Controls.Add(this._identificationHeaderLabel, 0, 0);
            this._tableLayoutPanelCustomFieldGrouping.Controls.Add(this._idEnhancedUltraTextEditor, 2, 1);
            this._tableLayoutPanelCustomFieldGrouping.Controls.Add(this._descriptionUltraTextEditor, 2, 2);
            this._tableLayoutPanelCustomFieldGrouping.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanelCustomFieldGrouping.Location = new System.Drawing.Point(5, 5);
            this._tableLayoutPanelCustomFieldGrouping.Name = "_tableLayoutPanelCustomFieldGrouping";
            this._tableLayoutPanelCustomFieldGrouping.Padding = new System.Windows.Forms.Padding(8, 8, 0, 0);
            this._tableLayoutPanelCustomFieldGrouping.RowCount = 4;
            this._tableLayoutPanelCustomFieldGrouping.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelCustomFieldGrouping.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelCustomFieldGrouping.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelCustomFieldGrouping.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanelCustomFieldGrouping.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._tableLayoutPanelCustomFieldGrouping.Size = new System.Drawing.Size(552, 374);
            this._tableLayoutPanelCustomFieldGrouping.TabIndex = 39;
            // 
            // CustomFieldGroupingSetupControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "CustomFieldGroupingSetupControl";
            this.Size = new System.Drawing.Size(776, 476);
            this._detailPanel.ResumeLayout(false);
            this._detailCenterPanel.ResumeLayout(false);
            this._detailBorderPanel.ResumeLayout(false);
            this._listPanel.ResumeLayout(false);
            this._listCenterPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._listUltraGrid)).EndInit();
            this._listBorderPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._practiceErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._descriptionUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._idEnhancedUltraTextEditor)).EndInit();
            this._tableLayoutPanelCustomFieldGrouping.ResumeLayout(false);
            this._tableLayoutPanelCustomFieldGrouping.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private PracticeErrorProvider _practiceErrorProvider;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _descriptionUltraTextEditor;
        private CaptionLabel _descriptionLabel;
        private CaptionLabel _idLabel;
        private EnhancedUltraTextEditor _idEnhancedUltraTextEditor;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanelCustomFieldGrouping;
        private CaptionHeaderLabel _identificationHeaderLabel;
    }
}
