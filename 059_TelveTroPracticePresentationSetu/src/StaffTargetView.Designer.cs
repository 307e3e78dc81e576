namespace TelveTro.Practice.Presentation.Setup {
    partial class StaffTargetView {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("StaffTargetRangeModel", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("StaffTargetRangeKey");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("StaffKey");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("PossibleBillingRateTypeKeys");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn4 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("RangeLocal");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn5 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("LowerDate");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn6 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("UpperDate");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn7 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("SundayTargetHours");
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn8 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("MondayTargetHours");
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn9 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("TuesdayTargetHours");
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn10 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("WednesdayTargetHours");
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn11 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ThursdayTargetHours");
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn12 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("FridayTargetHours");
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn13 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("SaturdayTargetHours");
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn14 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("WeeklyWorkHours");
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn15 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("BillablePercent");
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn16 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("BillableHours");
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn17 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("BillableAmountOverridden");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn18 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("BillableAmountReset", -1, null, 0, Infragistics.Win.UltraWinGrid.SortIndicator.Ascending, false);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn19 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("BillableAmount");
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn20 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("BillingRateTypeKey");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn21 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("BillingRateTypeDescription");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn22 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Error");
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand2 = new Infragistics.Win.UltraWinGrid.UltraGridBand("PossibleBillingRateTypeKeys", 0);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn23 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Value");
            Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance16 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance17 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance18 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance19 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance20 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance21 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance22 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance23 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance24 = new Infragistics.Win.Appearance();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.commonAccessGrid1 = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this._deleteOverrideMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.printGridToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.staffTargetBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.commonAccessGrid1)).BeginInit();
            this.contextMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.staffTargetBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.commonAccessGrid1, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(787, 436);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // commonAccessGrid1
            // 
            this.commonAccessGrid1.ContextMenuStrip = this.contextMenuStrip;
            this.commonAccessGrid1.DataSource = this.staffTargetBindingSource;
            appearance1.BackColor = System.Drawing.SystemColors.Control;
            appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.commonAccessGrid1.DisplayLayout.Appearance = appearance1;
            ultraGridColumn1.Header.VisiblePosition = 13;
            ultraGridColumn1.Hidden = true;
            ultraGridColumn2.Header.VisiblePosition = 17;
            ultraGridColumn2.Hidden = true;
            ultraGridColumn3.Header.VisiblePosition = 22;
            ultraGridColumn4.Header.VisiblePosition = 0;
            ultraGridColumn4.Hidden = true;
            ultraGridColumn5.Header.VisiblePosition = 1;
            ultraGridColumn5.Width = 88;
            ultraGridColumn6.Header.VisiblePosition = 2;
            ultraGridColumn6.Width = 83;
            appearance2.TextHAlignAsString = "Right";
            ultraGridColumn7.CellAppearance = appearance2;
            ultraGridColumn7.Format = "0.00";
            ultraGridColumn7.Header.VisiblePosition = 3;
            ultraGridColumn7.MaxLength = 12;
            ultraGridColumn7.Nullable = Infragistics.Win.UltraWinGrid.Nullable.Null;
            ultraGridColumn7.Width = 36;
            appearance3.TextHAlignAsString = "Right";
            ultraGridColumn8.CellAppearance = appearance3;
            ultraGridColumn8.Format = "0.00";
            ultraGridColumn8.Header.VisiblePosition = 4;
            ultraGridColumn8.MaxLength = 12;
            ultraGridColumn8.Nullable = Infragistics.Win.UltraWinGrid.Nullable.Null;
            ultraGridColumn8.Width = 40;
            appearance4.TextHAlignAsString = "Right";
            ultraGridColumn9.CellAppearance = appearance4;
            ultraGridColumn9.Format = "0.00";
            ultraGridColumn9.Header.VisiblePosition = 5;
            ultraGridColumn9.MaxLength = 12;
            ultraGridColumn9.Nullable = Infragistics.Win.UltraWinGrid.Nullable.Null;
            ultraGridColumn9.Width = 41;
            appearance5.TextHAlignAsString = "Right";
            ultraGridColumn10.CellAppearance = appearance5;
            ultraGridColumn10.Format = "0.00";
            ultraGridColumn10.Header.VisiblePosition = 6;
            ultraGridColumn10.MaxLength = 12;
            ultraGridColumn10.Nullable = Infragistics.Win.UltraWinGrid.Nullable.Null;
            ultraGridColumn10.Width = 38;
            appearance6.TextHAlignAsString = "Right";
            ultraGridColumn11.CellAppearance = appearance6;
            ultraGridColumn11.Format = "0.00";
            ultraGridColumn11.Header.VisiblePosition = 7;
            ultraGridColumn11.MaxLength = 12;
            ultraGridColumn11.Nullable = Infragistics.Win.UltraWinGrid.Nullable.Null;
            ultraGridColumn11.Width = 36;
            appearance7.TextHAlignAsString = "Right";
            ultraGridColumn12.CellAppearance = appearance7;
            ultraGridColumn12.Format = "0.00";
            ultraGridColumn12.Header.VisiblePosition = 8;
            ultraGridColumn12.MaxLength = 12;
            ultraGridColumn12.Nullable = Infragistics.Win.UltraWinGrid.Nullable.Null;
            ultraGridColumn12.Width = 38;
            appearance8.TextHAlignAsString = "Right";
            ultraGridColumn13.CellAppearance = appearance8;
            ultraGridColumn13.Format = "0.00";
            ultraGridColumn13.Header.VisiblePosition = 9;
            ultraGridColumn13.MaxLength = 12;
            ultraGridColumn13.Nullable = Infragistics.Win.UltraWinGrid.Nullable.Null;
            ultraGridColumn13.Width = 37;
            ultraGridColumn14.CellActivation = Infragistics.Win.UltraWinGrid.Activation.Disabled;
            appearance9.TextHAlignAsString = "Right";
            ultraGridColumn14.CellAppearance = appearance9;
            ultraGridColumn14.Format = "0.00";
            ultraGridColumn14.Header.VisiblePosition = 10;
            ultraGridColumn14.TabStop = false;
            ultraGridColumn14.Width = 79;
            appearance10.TextHAlignAsString = "Right";
            ultraGridColumn15.CellAppearance = appearance10;
            ultraGridColumn15.Format = "#0.0000";
            ultraGridColumn15.Header.VisiblePosition = 11;
            ultraGridColumn15.MaxLength = 7;
            ultraGridColumn15.Width = 85;
            ultraGridColumn16.CellActivation = Infragistics.Win.UltraWinGrid.Activation.Disabled;
            appearance11.TextHAlignAsString = "Right";
            ultraGridColumn16.CellAppearance = appearance11;
            ultraGridColumn16.Format = "0.00";
            ultraGridColumn16.Header.VisiblePosition = 12;
            ultraGridColumn16.TabStop = false;
            ultraGridColumn16.Width = 68;
            ultraGridColumn17.Header.VisiblePosition = 16;
            ultraGridColumn17.Hidden = true;
            ultraGridColumn18.Header.VisiblePosition = 18;
            appearance12.TextHAlignAsString = "Right";
            ultraGridColumn19.CellAppearance = appearance12;
            ultraGridColumn19.Header.VisiblePosition = 15;
            ultraGridColumn19.Width = 79;
            ultraGridColumn20.Header.VisiblePosition = 20;
            ultraGridColumn20.Hidden = true;
            ultraGridColumn21.Header.VisiblePosition = 14;
            ultraGridColumn21.Width = 102;
            ultraGridColumn22.Header.VisiblePosition = 21;
            ultraGridColumn22.Hidden = true;
            ultraGridBand1.Columns.AddRange(new object[] {
            ultraGridColumn1,
            ultraGridColumn2,
            ultraGridColumn3,
            ultraGridColumn4,
            ultraGridColumn5,
            ultraGridColumn6,
            ultraGridColumn7,
            ultraGridColumn8,
            ultraGridColumn9,
            ultraGridColumn10,
            ultraGridColumn11,
            ultraGridColumn12,
            ultraGridColumn13,
            ultraGridColumn14,
            ultraGridColumn15,
            ultraGridColumn16,
            ultraGridColumn17,
            ultraGridColumn18,
            ultraGridColumn19,
            ultraGridColumn20,
            ultraGridColumn21,
            ultraGridColumn22});
            ultraGridBand1.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.True;
            ultraGridBand1.Override.WrapHeaderText = Infragistics.Win.DefaultableBoolean.False;
            ultraGridColumn23.Header.VisiblePosition = 0;
            ultraGridBand2.Columns.AddRange(new object[] {
            ultraGridColumn23});
            this.commonAccessGrid1.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this.commonAccessGrid1.DisplayLayout.BandsSerializer.Add(ultraGridBand2);
            this.commonAccessGrid1.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.commonAccessGrid1.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance13.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance13.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance13.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance13.BorderColor = System.Drawing.SystemColors.Window;
            this.commonAccessGrid1.DisplayLayout.GroupByBox.Appearance = appearance13;
            appearance14.ForeColor = System.Drawing.SystemColors.GrayText;
            this.commonAccessGrid1.DisplayLayout.GroupByBox.BandLabelAppearance = appearance14;
            this.commonAccessGrid1.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance15.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance15.BackColor2 = System.Drawing.SystemColors.Control;
            appearance15.BackGradientStyle = Infragistics.Win.GradientStyle.Elliptical;
            appearance15.ForeColor = System.Drawing.SystemColors.GrayText;
            this.commonAccessGrid1.DisplayLayout.GroupByBox.PromptAppearance = appearance15;
            this.commonAccessGrid1.DisplayLayout.MaxColScrollRegions = 1;
            this.commonAccessGrid1.DisplayLayout.MaxRowScrollRegions = 1;
            appearance16.BackColor = System.Drawing.SystemColors.Window;
            appearance16.ForeColor = System.Drawing.SystemColors.ControlText;
            this.commonAccessGrid1.DisplayLayout.Override.ActiveCellAppearance = appearance16;
            appearance17.BackColor = System.Drawing.SystemColors.Highlight;
            appearance17.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.commonAccessGrid1.DisplayLayout.Override.ActiveRowAppearance = appearance17;
            this.commonAccessGrid1.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.TemplateOnBottom;
            this.commonAccessGrid1.DisplayLayout.Override.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
            this.commonAccessGrid1.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Solid;
            this.commonAccessGrid1.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance18.BackColor = System.Drawing.SystemColors.Window;
            this.commonAccessGrid1.DisplayLayout.Override.CardAreaAppearance = appearance18;
            appearance19.BorderColor = System.Drawing.Color.Silver;
            appearance19.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.commonAccessGrid1.DisplayLayout.Override.CellAppearance = appearance19;
            this.commonAccessGrid1.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.commonAccessGrid1.DisplayLayout.Override.CellPadding = 0;
            appearance20.BackColor = System.Drawing.SystemColors.Control;
            appearance20.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance20.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance20.BackGradientStyle = Infragistics.Win.GradientStyle.Elliptical;
            appearance20.BorderColor = System.Drawing.SystemColors.Window;
            this.commonAccessGrid1.DisplayLayout.Override.GroupByRowAppearance = appearance20;
            appearance21.TextHAlignAsString = "Left";
            this.commonAccessGrid1.DisplayLayout.Override.HeaderAppearance = appearance21;
            this.commonAccessGrid1.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.commonAccessGrid1.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance22.BackColor = System.Drawing.SystemColors.Control;
            this.commonAccessGrid1.DisplayLayout.Override.RowAlternateAppearance = appearance22;
            appearance23.BackColor = System.Drawing.SystemColors.Window;
            appearance23.BorderColor = System.Drawing.Color.Silver;
            this.commonAccessGrid1.DisplayLayout.Override.RowAppearance = appearance23;
            this.commonAccessGrid1.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.commonAccessGrid1.DisplayLayout.Override.SupportDataErrorInfo = Infragistics.Win.UltraWinGrid.SupportDataErrorInfo.RowsAndCells;
            appearance24.BackColor = System.Drawing.SystemColors.ControlLight;
            this.commonAccessGrid1.DisplayLayout.Override.TemplateAddRowAppearance = appearance24;
            this.commonAccessGrid1.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.commonAccessGrid1.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.commonAccessGrid1.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            this.commonAccessGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.commonAccessGrid1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.commonAccessGrid1.Location = new System.Drawing.Point(3, 3);
            this.commonAccessGrid1.Name = "commonAccessGrid1";
            this.commonAccessGrid1.Size = new System.Drawing.Size(781, 430);
            this.commonAccessGrid1.TabIndex = 0;
            this.commonAccessGrid1.Text = "commonAccessGrid1";
            this.commonAccessGrid1.AfterCellActivate += new System.EventHandler(this.CommonAccessGrid1_AfterCellActivate);
            this.commonAccessGrid1.AfterCellUpdate += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.CommonAccessGrid1_AfterCellUpdate);
            this.commonAccessGrid1.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.CommonAccessGrid1_InitializeLayout);
            this.commonAccessGrid1.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this.CommonAccessGrid1_InitializeRow);
            this.commonAccessGrid1.AfterRowActivate += new System.EventHandler(this.CommonAccessGrid1_AfterRowActivate);
            this.commonAccessGrid1.AfterRowCancelUpdate += new Infragistics.Win.UltraWinGrid.RowEventHandler(this.CommonAccessGrid1_AfterRowCancelUpdate);
            this.commonAccessGrid1.BeforeRowActivate += new Infragistics.Win.UltraWinGrid.RowEventHandler(this.CommonAccessGrid1_BeforeRowActivate);
            this.commonAccessGrid1.BeforeRowUpdate += new Infragistics.Win.UltraWinGrid.CancelableRowEventHandler(this.CommonAccessGrid1_BeforeRowUpdate);
            this.commonAccessGrid1.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.CommonAccessGrid1_AfterSelectChange);
            this.commonAccessGrid1.BeforeExitEditMode += new Infragistics.Win.UltraWinGrid.BeforeExitEditModeEventHandler(this.CommonAccessGrid1_BeforeExitEditMode);
            this.commonAccessGrid1.BeforeRowDeactivate += new System.ComponentModel.CancelEventHandler(this.CommonAccessGrid1_BeforeRowDeactivate);
            this.commonAccessGrid1.BeforeRowsDeleted += new Infragistics.Win.UltraWinGrid.BeforeRowsDeletedEventHandler(this.CommonAccessGrid1_BeforeRowsDeleted);
            this.commonAccessGrid1.InitializePrintPreview += new Infragistics.Win.UltraWinGrid.InitializePrintPreviewEventHandler(this.CommonAccessGrid1_InitializePrintPreview);
            this.commonAccessGrid1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CommonAccessGrid1_MouseDown);
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deleteToolStripMenuItem,
            this.toolStripMenuItem2,
            this._deleteOverrideMenuItem,
            this.toolStripSeparator1,
            this.printGridToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.contextMenuStrip.ShowImageMargin = false;
            this.contextMenuStrip.Size = new System.Drawing.Size(43, 82);
            this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_Opening);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(42, 22);
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(39, 6);
            // 
            // _deleteOverrideMenuItem
            // 
            this._deleteOverrideMenuItem.Name = "_deleteOverrideMenuItem";
            this._deleteOverrideMenuItem.Size = new System.Drawing.Size(42, 22);
            this._deleteOverrideMenuItem.Click += new System.EventHandler(this.DeleteOverrideMenuItemClick);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(39, 6);
            // 
            // printGridToolStripMenuItem
            // 
            this.printGridToolStripMenuItem.Name = "printGridToolStripMenuItem";
            this.printGridToolStripMenuItem.Size = new System.Drawing.Size(42, 22);
            this.printGridToolStripMenuItem.Click += new System.EventHandler(this.printGridToolStripMenuItem_Click);
            // 
            // staffTargetBindingSource
            // 
            this.staffTargetBindingSource.DataSource = typeof(StaffTargetRangeModel);
            this.staffTargetBindingSource.AddingNew += new System.ComponentModel.AddingNewEventHandler(this.staffTargetBindingSource_AddingNew);
            // 
            // StaffTargetView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "StaffTargetView";
            this.Size = new System.Drawing.Size(787, 436);
            this.Load += new System.EventHandler(this.StaffTargetView_Load);
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.commonAccessGrid1)).EndInit();
            this.contextMenuStrip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.staffTargetBindingSource)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private TelveTro.Common.Controls.Grid.CommonAccessGrid commonAccessGrid1;
        private System.Windows.Forms.BindingSource staffTargetBindingSource;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem printGridToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _deleteOverrideMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    }
}
