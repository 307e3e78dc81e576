namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.ContactExport;

partial class ContactSynchronizationChangesForm
{
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
            components.Dispose();

        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
        Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
        Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
        Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
        Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
        Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
        Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
        Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
        this._outlookChangesSummaryLabel = new TelveTro.Common.Controls.CaptionLabel();
        this._outlookAddedCountLabel = new TelveTro.Common.Controls.CaptionLabel();
        this._outlookModifiedCountLabel = new TelveTro.Common.Controls.CaptionLabel();
        this._outlookRemovedCountLabel = new TelveTro.Common.Controls.CaptionLabel();
        this._practiceModifiedCountLabel = new TelveTro.Common.Controls.CaptionLabel();
        this._practiceAddedCountLabel = new TelveTro.Common.Controls.CaptionLabel();
        this._practiceChangesSummaryLabel = new TelveTro.Common.Controls.CaptionLabel();
        this._modificaitonDetailsLabel = new TelveTro.Common.Controls.CaptionLabel();
        this._okButton = new System.Windows.Forms.Button();
        this._cancelButton = new System.Windows.Forms.Button();
        this._grid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
        this._tableLayoutPanelOutlookSyncChange = new System.Windows.Forms.TableLayoutPanel();
        this._flowLayoutPanelOkCancel = new System.Windows.Forms.FlowLayoutPanel();
        ((System.ComponentModel.ISupportInitialize)(this._grid)).BeginInit();
        this._tableLayoutPanelOutlookSyncChange.SuspendLayout();
        this._flowLayoutPanelOkCancel.SuspendLayout();
        this.SuspendLayout();
        // 
        // _outlookChangesSummaryLabel
        // 
        this._outlookChangesSummaryLabel.AutoSize = true;
        this._tableLayoutPanelOutlookSyncChange.SetColumnSpan(this._outlookChangesSummaryLabel, 3);
        this._outlookChangesSummaryLabel.Dock = System.Windows.Forms.DockStyle.Fill;
        this._outlookChangesSummaryLabel.Location = new System.Drawing.Point(11, 92);
        this._outlookChangesSummaryLabel.Name = "_outlookChangesSummaryLabel";
        this._outlookChangesSummaryLabel.Size = new System.Drawing.Size(474, 28);
        this._outlookChangesSummaryLabel.TabIndex = 7;
        // 
        // _outlookAddedCountLabel
        // 
        this._outlookAddedCountLabel.AddColon = false;
        this._outlookAddedCountLabel.AutoSize = true;
        this._outlookAddedCountLabel.Dock = System.Windows.Forms.DockStyle.Fill;
        this._outlookAddedCountLabel.Location = new System.Drawing.Point(41, 120);
        this._outlookAddedCountLabel.Name = "_outlookAddedCountLabel";
        this._outlookAddedCountLabel.Size = new System.Drawing.Size(148, 28);
        this._outlookAddedCountLabel.TabIndex = 6;
        // 
        // _outlookModifiedCountLabel
        // 
        this._outlookModifiedCountLabel.AddColon = false;
        this._outlookModifiedCountLabel.AutoSize = true;
        this._outlookModifiedCountLabel.Dock = System.Windows.Forms.DockStyle.Fill;
        this._outlookModifiedCountLabel.Location = new System.Drawing.Point(41, 148);
        this._outlookModifiedCountLabel.Name = "_outlookModifiedCountLabel";
        this._outlookModifiedCountLabel.Size = new System.Drawing.Size(148, 28);
        this._outlookModifiedCountLabel.TabIndex = 5;
        // 
        // _outlookRemovedCountLabel
        // 
        this._outlookRemovedCountLabel.AddColon = false;
        this._outlookRemovedCountLabel.AutoSize = true;
        this._outlookRemovedCountLabel.Dock = System.Windows.Forms.DockStyle.Fill;
        this._outlookRemovedCountLabel.Location = new System.Drawing.Point(41, 176);
        this._outlookRemovedCountLabel.Name = "_outlookRemovedCountLabel";
        this._outlookRemovedCountLabel.Size = new System.Drawing.Size(148, 28);
        this._outlookRemovedCountLabel.TabIndex = 4;
        // 
        // _practiceModifiedCountLabel
        // 
        this._practiceModifiedCountLabel.AddColon = false;
        this._practiceModifiedCountLabel.AutoSize = true;
        this._practiceModifiedCountLabel.Dock = System.Windows.Forms.DockStyle.Fill;
        this._practiceModifiedCountLabel.Location = new System.Drawing.Point(41, 64);
        this._practiceModifiedCountLabel.Name = "_practiceModifiedCountLabel";
        this._practiceModifiedCountLabel.Size = new System.Drawing.Size(148, 28);
        this._practiceModifiedCountLabel.TabIndex = 2;
        // 
        // _practiceAddedCountLabel
        // 
        this._practiceAddedCountLabel.AddColon = false;
        this._practiceAddedCountLabel.AutoSize = true;
        this._practiceAddedCountLabel.Dock = System.Windows.Forms.DockStyle.Fill;
        this._practiceAddedCountLabel.Location = new System.Drawing.Point(41, 36);
        this._practiceAddedCountLabel.Name = "_practiceAddedCountLabel";
        this._practiceAddedCountLabel.Size = new System.Drawing.Size(148, 28);
        this._practiceAddedCountLabel.TabIndex = 1;
        // 
        // _practiceChangesSummaryLabel
        // 
        this._practiceChangesSummaryLabel.AutoSize = true;
        this._tableLayoutPanelOutlookSyncChange.SetColumnSpan(this._practiceChangesSummaryLabel, 3);
        this._practiceChangesSummaryLabel.Dock = System.Windows.Forms.DockStyle.Fill;
        this._practiceChangesSummaryLabel.Location = new System.Drawing.Point(11, 8);
        this._practiceChangesSummaryLabel.Name = "_practiceChangesSummaryLabel";
        this._practiceChangesSummaryLabel.Size = new System.Drawing.Size(474, 28);
        this._practiceChangesSummaryLabel.TabIndex = 0;
        // 
        // _modificaitonDetailsLabel
        // 
        this._modificaitonDetailsLabel.AutoSize = true;
        this._tableLayoutPanelOutlookSyncChange.SetColumnSpan(this._modificaitonDetailsLabel, 3);
        this._modificaitonDetailsLabel.Dock = System.Windows.Forms.DockStyle.Fill;
        this._modificaitonDetailsLabel.Location = new System.Drawing.Point(11, 204);
        this._modificaitonDetailsLabel.Name = "_modificaitonDetailsLabel";
        this._modificaitonDetailsLabel.Size = new System.Drawing.Size(474, 28);
        this._modificaitonDetailsLabel.TabIndex = 1;
        // 
        // _okButton
        // 
        this._okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this._okButton.AutoSize = true;
        this._okButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this._okButton.Location = new System.Drawing.Point(329, 3);
        this._okButton.MinimumSize = new System.Drawing.Size(75, 23);
        this._okButton.Name = "_okButton";
        this._okButton.Size = new System.Drawing.Size(75, 23);
        this._okButton.TabIndex = 2;
        this._okButton.UseVisualStyleBackColor = true;
        this._okButton.Click += new System.EventHandler(this._okButton_Click);
        // 
        // _cancelButton
        // 
        this._cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this._cancelButton.AutoSize = true;
        this._cancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this._cancelButton.Location = new System.Drawing.Point(410, 3);
        this._cancelButton.MinimumSize = new System.Drawing.Size(75, 23);
        this._cancelButton.Name = "_cancelButton";
        this._cancelButton.Size = new System.Drawing.Size(75, 23);
        this._cancelButton.TabIndex = 3;
        this._cancelButton.UseVisualStyleBackColor = true;
        this._cancelButton.Click += new System.EventHandler(this._cancelButton_Click);
        // 
        // _grid
        // 
        this._tableLayoutPanelOutlookSyncChange.SetColumnSpan(this._grid, 3);
        this._grid.Cursor = System.Windows.Forms.Cursors.Hand;
        appearance1.BackColor = System.Drawing.SystemColors.Window;
        appearance1.BorderColor = System.Drawing.SystemColors.Window;
        this._grid.DisplayLayout.Appearance = appearance1;
        appearance2.BackColor = System.Drawing.SystemColors.Window;
        appearance2.BorderColor = System.Drawing.SystemColors.Window;
        this._grid.DisplayLayout.CaptionAppearance = appearance2;
        this._grid.DisplayLayout.MaxColScrollRegions = 1;
        this._grid.DisplayLayout.MaxRowScrollRegions = 1;
        this._grid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
        this._grid.DisplayLayout.Override.AllowColMoving = Infragistics.Win.UltraWinGrid.AllowColMoving.NotAllowed;
        this._grid.DisplayLayout.Override.AllowColSwapping = Infragistics.Win.UltraWinGrid.AllowColSwapping.NotAllowed;
        this._grid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
        this._grid.DisplayLayout.Override.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
        this._grid.DisplayLayout.Override.AllowGroupMoving = Infragistics.Win.UltraWinGrid.AllowGroupMoving.NotAllowed;
        this._grid.DisplayLayout.Override.AllowGroupSwapping = Infragistics.Win.UltraWinGrid.AllowGroupSwapping.NotAllowed;
        this._grid.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
        this._grid.DisplayLayout.Override.AllowRowLayoutCellSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.None;
        this._grid.DisplayLayout.Override.AllowRowSummaries = Infragistics.Win.UltraWinGrid.AllowRowSummaries.False;
        this._grid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
        this._grid.DisplayLayout.Override.BorderStyleCardArea = Infragistics.Win.UIElementBorderStyle.None;
        this._grid.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.None;
        this._grid.DisplayLayout.Override.BorderStyleHeader = Infragistics.Win.UIElementBorderStyle.None;
        this._grid.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.None;
        this._grid.DisplayLayout.Override.BorderStyleRowSelector = Infragistics.Win.UIElementBorderStyle.None;
        this._grid.DisplayLayout.Override.BorderStyleSummaryFooter = Infragistics.Win.UIElementBorderStyle.None;
        this._grid.DisplayLayout.Override.BorderStyleSummaryFooterCaption = Infragistics.Win.UIElementBorderStyle.None;
        this._grid.DisplayLayout.Override.BorderStyleSummaryValue = Infragistics.Win.UIElementBorderStyle.None;
        this._grid.DisplayLayout.Override.BorderStyleTemplateAddRow = Infragistics.Win.UIElementBorderStyle.None;
        appearance3.BackColor = System.Drawing.SystemColors.Window;
        appearance3.BorderColor = System.Drawing.SystemColors.Window;
        this._grid.DisplayLayout.Override.CardAreaAppearance = appearance3;
        appearance4.BackColor = System.Drawing.SystemColors.Window;
        appearance4.BorderColor = System.Drawing.SystemColors.Window;
        this._grid.DisplayLayout.Override.CardCaptionAppearance = appearance4;
        appearance5.BackColor = System.Drawing.SystemColors.Window;
        appearance5.BorderColor = System.Drawing.SystemColors.Window;
        this._grid.DisplayLayout.Override.CellAppearance = appearance5;
        this._grid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
        appearance6.BackColor = System.Drawing.SystemColors.Window;
        appearance6.BorderColor = System.Drawing.SystemColors.Window;
        this._grid.DisplayLayout.Override.HeaderAppearance = appearance6;
        this._grid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
        appearance7.BackColor = System.Drawing.SystemColors.Window;
        appearance7.ForeColor = System.Drawing.SystemColors.Window;
        this._grid.DisplayLayout.Override.RowSelectorAppearance = appearance7;
        this._grid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
        this._grid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
        this._grid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
        this._grid.DisplayLayout.Override.SelectTypeGroupByRow = Infragistics.Win.UltraWinGrid.SelectType.None;
        this._grid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.None;
        this._grid.Dock = System.Windows.Forms.DockStyle.Fill;
        this._grid.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this._grid.Location = new System.Drawing.Point(11, 235);
        this._grid.Name = "_grid";
        this._grid.ReadOnlyTemplateOnBottom = true;
        this._grid.Size = new System.Drawing.Size(474, 239);
        this._grid.TabIndex = 0;
        this._grid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._grid_InitializeLayout);
        this._grid.MouseEnterElement += new Infragistics.Win.UIElementEventHandler(this._grid_MouseEnterElement);
        this._grid.MouseLeaveElement += new Infragistics.Win.UIElementEventHandler(this._grid_MouseLeaveElement);
        this._grid.MouseDown += new System.Windows.Forms.MouseEventHandler(this._grid_MouseDown);
        // 
        // _tableLayoutPanelOutlookSyncChange
        // 
        this._tableLayoutPanelOutlookSyncChange.AutoSize = true;
        this._tableLayoutPanelOutlookSyncChange.ColumnCount = 5;
        this._tableLayoutPanelOutlookSyncChange.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
        this._tableLayoutPanelOutlookSyncChange.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
        this._tableLayoutPanelOutlookSyncChange.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this._tableLayoutPanelOutlookSyncChange.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this._tableLayoutPanelOutlookSyncChange.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
        this._tableLayoutPanelOutlookSyncChange.Controls.Add(this._practiceChangesSummaryLabel, 1, 1);
        this._tableLayoutPanelOutlookSyncChange.Controls.Add(this._grid, 1, 9);
        this._tableLayoutPanelOutlookSyncChange.Controls.Add(this._practiceAddedCountLabel, 2, 2);
        this._tableLayoutPanelOutlookSyncChange.Controls.Add(this._modificaitonDetailsLabel, 1, 8);
        this._tableLayoutPanelOutlookSyncChange.Controls.Add(this._practiceModifiedCountLabel, 2, 3);
        this._tableLayoutPanelOutlookSyncChange.Controls.Add(this._outlookModifiedCountLabel, 2, 6);
        this._tableLayoutPanelOutlookSyncChange.Controls.Add(this._outlookAddedCountLabel, 2, 5);
        this._tableLayoutPanelOutlookSyncChange.Controls.Add(this._outlookRemovedCountLabel, 2, 7);
        this._tableLayoutPanelOutlookSyncChange.Controls.Add(this._outlookChangesSummaryLabel, 1, 4);
        this._tableLayoutPanelOutlookSyncChange.Dock = System.Windows.Forms.DockStyle.Fill;
        this._tableLayoutPanelOutlookSyncChange.Location = new System.Drawing.Point(0, 0);
        this._tableLayoutPanelOutlookSyncChange.Name = "_tableLayoutPanelOutlookSyncChange";
        this._tableLayoutPanelOutlookSyncChange.RowCount = 11;
        this._tableLayoutPanelOutlookSyncChange.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
        this._tableLayoutPanelOutlookSyncChange.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
        this._tableLayoutPanelOutlookSyncChange.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
        this._tableLayoutPanelOutlookSyncChange.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
        this._tableLayoutPanelOutlookSyncChange.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
        this._tableLayoutPanelOutlookSyncChange.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
        this._tableLayoutPanelOutlookSyncChange.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
        this._tableLayoutPanelOutlookSyncChange.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
        this._tableLayoutPanelOutlookSyncChange.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
        this._tableLayoutPanelOutlookSyncChange.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this._tableLayoutPanelOutlookSyncChange.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
        this._tableLayoutPanelOutlookSyncChange.Size = new System.Drawing.Size(496, 509);
        this._tableLayoutPanelOutlookSyncChange.TabIndex = 8;
        // 
        // _flowLayoutPanelOkCancel
        // 
        this._flowLayoutPanelOkCancel.AutoSize = true;
        this._flowLayoutPanelOkCancel.Controls.Add(this._cancelButton);
        this._flowLayoutPanelOkCancel.Controls.Add(this._okButton);
        this._flowLayoutPanelOkCancel.Dock = System.Windows.Forms.DockStyle.Bottom;
        this._flowLayoutPanelOkCancel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
        this._flowLayoutPanelOkCancel.Location = new System.Drawing.Point(0, 480);
        this._flowLayoutPanelOkCancel.Name = "_flowLayoutPanelOkCancel";
        this._flowLayoutPanelOkCancel.Padding = new System.Windows.Forms.Padding(0, 0, 8, 0);
        this._flowLayoutPanelOkCancel.Size = new System.Drawing.Size(496, 29);
        this._flowLayoutPanelOkCancel.TabIndex = 9;
        // 
        // ContactSynchronizationChangesForm
        // 
        this.AcceptButton = this._okButton;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.CancelButton = this._cancelButton;
        this.ClientSize = new System.Drawing.Size(496, 512);
        this.Controls.Add(this._flowLayoutPanelOkCancel);
        this.Controls.Add(this._tableLayoutPanelOutlookSyncChange);
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.MinimumSize = new System.Drawing.Size(512, 550);
        this.Name = "ContactSynchronizationChangesForm";
        this.Padding = new System.Windows.Forms.Padding(0, 0, 0, 3);
        this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Controls.SetChildIndex(this._tableLayoutPanelOutlookSyncChange, 0);
        this.Controls.SetChildIndex(this._flowLayoutPanelOkCancel, 0);
        ((System.ComponentModel.ISupportInitialize)(this._grid)).EndInit();
        this._tableLayoutPanelOutlookSyncChange.ResumeLayout(false);
        this._tableLayoutPanelOutlookSyncChange.PerformLayout();
        this._flowLayoutPanelOkCancel.ResumeLayout(false);
        this._flowLayoutPanelOkCancel.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    #endregion

    private TelveTro.Common.Controls.CaptionLabel _practiceChangesSummaryLabel;
    private System.Windows.Forms.Button _okButton;
    private System.Windows.Forms.Button _cancelButton;
    private TelveTro.Common.Controls.CaptionLabel _practiceModifiedCountLabel;
    private TelveTro.Common.Controls.CaptionLabel _practiceAddedCountLabel;
    private TelveTro.Common.Controls.CaptionLabel _outlookRemovedCountLabel;
    private TelveTro.Common.Controls.CaptionLabel _outlookChangesSummaryLabel;
    private TelveTro.Common.Controls.CaptionLabel _outlookAddedCountLabel;
    private TelveTro.Common.Controls.CaptionLabel _outlookModifiedCountLabel;
    private TelveTro.Common.Controls.CaptionLabel _modificaitonDetailsLabel;
    private TelveTro.Common.Controls.Grid.CommonAccessGrid _grid;
    private System.Windows.Forms.TableLayoutPanel _tableLayoutPanelOutlookSyncChange;
    private System.Windows.Forms.FlowLayoutPanel _flowLayoutPanelOkCancel;
}
