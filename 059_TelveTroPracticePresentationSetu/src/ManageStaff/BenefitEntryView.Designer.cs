namespace TelveTro.Practice.Presentation.Setup.ManageStaff
{
    partial class BenefitEntryView
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private TelveTro.Common.Controls.Grid.CommonAccessGrid benefitEntryGrid;
        private System.Windows.Forms.BindingSource benefitEntryBindingSource;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ContextMenu contextMenuStrip1;
        private System.Windows.Forms.MenuItem deleteToolStripMenuItem;
        private System.Windows.Forms.MenuItem printGridToolStripMenuItem;
        private System.Windows.Forms.MenuItem separatorMenuItem;
        private TelveTro.Common.Controls.Grid.CommonDropDownList _benefitSelectionTypeDropDownList;
        private TelveTro.Common.Controls.CaptionLabel _viewLabel;
        private Infragistics.Win.UltraWinCalcManager.UltraCalcManager ultraCalcManager1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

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
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("StaffBenefitEntryModel", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("StaffBenefitEntryKey");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("SheetEntryKey");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("StaffBenefitKey");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn4 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("SheetDate");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn5 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("EntryDate");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn6 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("BenefitEntryTypeKey");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn7 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("BenefitEntryType");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn8 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Description");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn9 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Comments");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn10 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("HoursEntered");
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn11 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Hours");
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn12 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Error");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn13 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("RunningBalance", 0);
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            this.benefitEntryGrid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
            this.ultraCalcManager1 = new Infragistics.Win.UltraWinCalcManager.UltraCalcManager(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenu();
            this.deleteToolStripMenuItem = new System.Windows.Forms.MenuItem();
            this.separatorMenuItem = new System.Windows.Forms.MenuItem();
            this.printGridToolStripMenuItem = new System.Windows.Forms.MenuItem();
            this.benefitEntryBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this._benefitSelectionTypeDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            this._viewLabel = new TelveTro.Common.Controls.CaptionLabel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.benefitEntryGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraCalcManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.benefitEntryBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._benefitSelectionTypeDropDownList)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // benefitEntryGrid
            // 
            this.benefitEntryGrid.CalcManager = this.ultraCalcManager1;
            this.tableLayoutPanel1.SetColumnSpan(this.benefitEntryGrid, 4);
            this.benefitEntryGrid.ContextMenu = this.contextMenuStrip1;
            this.benefitEntryGrid.DataSource = this.benefitEntryBindingSource;
            ultraGridColumn1.Header.VisiblePosition = 0;
            ultraGridColumn2.Header.VisiblePosition = 1;
            ultraGridColumn3.Header.VisiblePosition = 2;
            ultraGridColumn4.Header.VisiblePosition = 3;
            ultraGridColumn5.Header.VisiblePosition = 4;
            ultraGridColumn6.Header.VisiblePosition = 5;
            ultraGridColumn7.Header.VisiblePosition = 6;
            ultraGridColumn8.Header.VisiblePosition = 7;
            ultraGridColumn9.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            ultraGridColumn9.Header.VisiblePosition = 8;
            appearance1.TextHAlignAsString = "Right";
            ultraGridColumn10.CellAppearance = appearance1;
            ultraGridColumn10.Format = "#,###.00";
            ultraGridColumn10.Header.VisiblePosition = 9;
            appearance2.TextHAlignAsString = "Right";
            ultraGridColumn11.CellAppearance = appearance2;
            ultraGridColumn11.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            ultraGridColumn11.Format = "#,###.00";
            ultraGridColumn11.Header.VisiblePosition = 10;
            ultraGridColumn12.Header.VisiblePosition = 11;
            ultraGridColumn13.DataType = typeof(decimal);
            ultraGridColumn13.Format = "#,###.00";
            ultraGridColumn13.Formula = "sum([Hours(0)]:[Hours])";
            ultraGridColumn13.Header.VisiblePosition = 12;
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
            ultraGridColumn13});
            this.benefitEntryGrid.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this.benefitEntryGrid.DisplayLayout.MaxColScrollRegions = 1;
            this.benefitEntryGrid.DisplayLayout.MaxRowScrollRegions = 1;
            this.benefitEntryGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.FixedAddRowOnTop;
            this.benefitEntryGrid.DisplayLayout.Override.CellPadding = 0;
            this.benefitEntryGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
            appearance3.BorderColor = System.Drawing.Color.Silver;
            this.benefitEntryGrid.DisplayLayout.Override.RowAppearance = appearance3;
            this.benefitEntryGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.benefitEntryGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this.benefitEntryGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.benefitEntryGrid.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.benefitEntryGrid.Location = new System.Drawing.Point(0, 28);
            this.benefitEntryGrid.Margin = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this.benefitEntryGrid.Name = "benefitEntryGrid";
            this.benefitEntryGrid.Size = new System.Drawing.Size(641, 341);
            this.benefitEntryGrid.SyncWithCurrencyManagerAfterRowDeletion = true;
            this.benefitEntryGrid.TabIndex = 3;
            this.benefitEntryGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.benefitEntryGrid_InitializeLayout);
            this.benefitEntryGrid.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this.benefitEntryGrid_InitializeRow);
            this.benefitEntryGrid.AfterRowsDeleted += new System.EventHandler(this.benefitEntryGrid_AfterRowsDeleted);
            this.benefitEntryGrid.AfterRowUpdate += new Infragistics.Win.UltraWinGrid.RowEventHandler(this.benefitEntryGrid_AfterRowUpdate);
            this.benefitEntryGrid.AfterRowCancelUpdate += new Infragistics.Win.UltraWinGrid.RowEventHandler(this.benefitEntryGrid_AfterRowCancelUpdate);
            this.benefitEntryGrid.BeforeRowUpdate += new Infragistics.Win.UltraWinGrid.CancelableRowEventHandler(this.benefitEntryGrid_BeforeRowUpdate);
            this.benefitEntryGrid.BeforeExitEditMode += new Infragistics.Win.UltraWinGrid.BeforeExitEditModeEventHandler(this.benefitEntryGrid_BeforeExitEditMode);
            this.benefitEntryGrid.BeforeRowDeactivate += new System.ComponentModel.CancelEventHandler(this.benefitEntryGrid_BeforeRowDeactivate);
            this.benefitEntryGrid.BeforeRowsDeleted += new Infragistics.Win.UltraWinGrid.BeforeRowsDeletedEventHandler(this.benefitEntryGrid_BeforeRowsDeleted);
            this.benefitEntryGrid.Error += new Infragistics.Win.UltraWinGrid.ErrorEventHandler(this.benefitEntryGrid_Error);
            this.benefitEntryGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.benefitEntryGrid_MouseDown);
            // 
            // ultraCalcManager1
            // 
            this.ultraCalcManager1.ContainingControl = this;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.deleteToolStripMenuItem,
            this.separatorMenuItem,
            this.printGridToolStripMenuItem});
            this.contextMenuStrip1.Popup += new System.EventHandler(this.contextMenuStrip_Popup);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Index = 0;
            this.deleteToolStripMenuItem.Text = "";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // separatorMenuItem
            // 
            this.separatorMenuItem.Index = 1;
            this.separatorMenuItem.Text = "-";
            // 
            // printGridToolStripMenuItem
            // 
            this.printGridToolStripMenuItem.Index = 2;
            this.printGridToolStripMenuItem.Text = "";
            this.printGridToolStripMenuItem.Click += new System.EventHandler(this.printGridToolStripMenuItem_Click);
            // 
            // benefitEntryBindingSource
            // 
            this.benefitEntryBindingSource.DataSource = typeof(TelveTro.Practice.Presentation.Setup.ManageStaff.Models.StaffBenefitEntryModel);
            this.benefitEntryBindingSource.AddingNew += new System.ComponentModel.AddingNewEventHandler(this.benefitEntryBindingSource_AddingNew);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Location = new System.Drawing.Point(3, 3);
            this.label1.Margin = new System.Windows.Forms.Padding(3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(1, 22);
            this.label1.TabIndex = 0;
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _benefitSelectionTypeDropDownList
            // 
            this._benefitSelectionTypeDropDownList.AllowPopupMenu = false;
            this._benefitSelectionTypeDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
            this._benefitSelectionTypeDropDownList.CalcManager = this.ultraCalcManager1;
            this._benefitSelectionTypeDropDownList.CheckedListSettings.CheckStateMember = " ";
            this._benefitSelectionTypeDropDownList.Dock = System.Windows.Forms.DockStyle.Fill;
            this._benefitSelectionTypeDropDownList.Location = new System.Drawing.Point(524, 3);
            this._benefitSelectionTypeDropDownList.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this._benefitSelectionTypeDropDownList.Name = "_benefitSelectionTypeDropDownList";
            this._benefitSelectionTypeDropDownList.Size = new System.Drawing.Size(119, 22);
            this._benefitSelectionTypeDropDownList.TabIndex = 2;
            // 
            // _viewLabel
            // 
            this._viewLabel.AutoSize = true;
            this._viewLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._viewLabel.Location = new System.Drawing.Point(460, 0);
            this._viewLabel.Margin = new System.Windows.Forms.Padding(0);
            this._viewLabel.Name = "_viewLabel";
            this._viewLabel.Size = new System.Drawing.Size(61, 28);
            this._viewLabel.TabIndex = 1;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this._viewLabel, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.benefitEntryGrid, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this._benefitSelectionTypeDropDownList, 3, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(643, 369);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // BenefitEntryView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "BenefitEntryView";
            this.Size = new System.Drawing.Size(643, 369);
            this.Load += new System.EventHandler(this.BenefitEntryView_Load);
            ((System.ComponentModel.ISupportInitialize)(this.benefitEntryGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraCalcManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.benefitEntryBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._benefitSelectionTypeDropDownList)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
