namespace TelveTro.Practice.Presentation.Setup.ManageProjects
{
	partial class BudgetRemainingEntryView
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("ScheduleItemBudgetRemainingEntryModel", -1);
			Infragistics.Win.UltraWinGrid.UltraGridColumn budgetRemainingEntryKeyColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("BudgetRemainingEntryKey");
			Infragistics.Win.UltraWinGrid.UltraGridColumn staffIdColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("StaffId");
			Infragistics.Win.UltraWinGrid.UltraGridColumn postedStaffId = new Infragistics.Win.UltraWinGrid.UltraGridColumn("PostedStaffKey");
			Infragistics.Win.UltraWinGrid.UltraGridColumn entryDateColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("EntryDate");
			Infragistics.Win.UltraWinGrid.UltraGridColumn descriptionColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Description");
			Infragistics.Win.UltraWinGrid.UltraGridColumn sheetEntryKeyColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("SheetEntryKey");
			Infragistics.Win.UltraWinGrid.UltraGridColumn scheduleItemKeyColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ScheduleItemKey");
			Infragistics.Win.UltraWinGrid.UltraGridColumn commentsColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Comments");
			Infragistics.Win.UltraWinGrid.UltraGridColumn hoursColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Hours");
			Infragistics.Win.UltraWinGrid.UltraGridColumn balanceColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("RunningBalance");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Error");
			this._remainingEntryGrid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
			this.ultraCalcManager1 = new Infragistics.Win.UltraWinCalcManager.UltraCalcManager(this.components);
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenu();
			this.deleteToolStripMenuItem = new System.Windows.Forms.MenuItem();
			this.separatorMenuItem = new System.Windows.Forms.MenuItem();
			this.printGridToolStripMenuItem = new System.Windows.Forms.MenuItem();
			this._bindingSource = new System.Windows.Forms.BindingSource(this.components);
			((System.ComponentModel.ISupportInitialize)(this._remainingEntryGrid)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraCalcManager1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._bindingSource)).BeginInit();
			this.SuspendLayout();
			// 
			// _remainingEntryGrid
			// 
			this._remainingEntryGrid.CalcManager = this.ultraCalcManager1;
			this._remainingEntryGrid.ContextMenu = this.contextMenuStrip1;
			this._remainingEntryGrid.DataSource = this._bindingSource;
			budgetRemainingEntryKeyColumn.Header.VisiblePosition = 0;
			budgetRemainingEntryKeyColumn.Hidden = true;
			staffIdColumn.Header.VisiblePosition = 2;
			staffIdColumn.Width = 50;
			postedStaffId.Header.VisiblePosition = 3;
			entryDateColumn.Header.VisiblePosition = 5;
			entryDateColumn.Width = 75;
			descriptionColumn.Header.VisiblePosition = 1;
			descriptionColumn.Width = 175;
			sheetEntryKeyColumn.Header.VisiblePosition = 4;
			sheetEntryKeyColumn.Hidden = true;
			scheduleItemKeyColumn.Header.VisiblePosition = 6;
			scheduleItemKeyColumn.Hidden = true;
			commentsColumn.Header.VisiblePosition = 9;
			commentsColumn.Width = 205;
			hoursColumn.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
			hoursColumn.Header.VisiblePosition = 7;
			hoursColumn.Width = 50;
			balanceColumn.Header.VisiblePosition = 8;
			balanceColumn.Width = 50;
			ultraGridColumn1.Header.VisiblePosition = 10;
			ultraGridColumn1.Hidden = true;
			ultraGridBand1.Columns.AddRange(new object[] {
            budgetRemainingEntryKeyColumn,
            staffIdColumn,
            postedStaffId,
            entryDateColumn,
            descriptionColumn,
            sheetEntryKeyColumn,
            scheduleItemKeyColumn,
            commentsColumn,
            hoursColumn,
            balanceColumn,
            ultraGridColumn1});
			this._remainingEntryGrid.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
			this._remainingEntryGrid.DisplayLayout.MaxColScrollRegions = 1;
			this._remainingEntryGrid.DisplayLayout.MaxRowScrollRegions = 1;
			this._remainingEntryGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.TemplateOnBottom;
			this._remainingEntryGrid.DisplayLayout.Override.CellPadding = 0;
			this._remainingEntryGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
			this._remainingEntryGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.True;
			this._remainingEntryGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.Single;
			this._remainingEntryGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this._remainingEntryGrid.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._remainingEntryGrid.Location = new System.Drawing.Point(0, 0);
			this._remainingEntryGrid.Name = "_remainingEntryGrid";
			this._remainingEntryGrid.Size = new System.Drawing.Size(635, 354);
			this._remainingEntryGrid.TabIndex = 0;
			this._remainingEntryGrid.AfterCellUpdate += new Infragistics.Win.UltraWinGrid.CellEventHandler(this._remainingEntryGrid_AfterCellUpdate);
			this._remainingEntryGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._remainingEntryGrid_InitializeLayout);
			this._remainingEntryGrid.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this._remainingEntryGrid_InitializeRow);
			this._remainingEntryGrid.AfterRowUpdate += new Infragistics.Win.UltraWinGrid.RowEventHandler(this._remainingEntryGrid_AfterRowUpdate);
			this._remainingEntryGrid.AfterRowCancelUpdate += new Infragistics.Win.UltraWinGrid.RowEventHandler(this._remainingEntryGrid_AfterRowCancelUpdate);
			this._remainingEntryGrid.BeforeRowUpdate += new Infragistics.Win.UltraWinGrid.CancelableRowEventHandler(this._remainingEntryGrid_BeforeRowUpdate);
			this._remainingEntryGrid.BeforeRowsDeleted += new Infragistics.Win.UltraWinGrid.BeforeRowsDeletedEventHandler(this._remainingEntryGrid_BeforeRowsDeleted);
			this._remainingEntryGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this._remainingEntryGrid_MouseDown);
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
			this.printGridToolStripMenuItem.Click += new System.EventHandler(this.printGridToolStripMenuItem_Click);
			// 
			// _bindingSource
			// 
			this._bindingSource.DataSource = typeof(TelveTro.Practice.Presentation.Setup.ScheduleItems.ScheduleItemBudgetRemainingEntryModel);
			this._bindingSource.AddingNew += new System.ComponentModel.AddingNewEventHandler(this._remainingEntryBindingSource_AddingNew);
			// 
			// BudgetRemainingEntryView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._remainingEntryGrid);
			this.Name = "BudgetRemainingEntryView";
			this.Size = new System.Drawing.Size(635, 354);
			this.Load += new System.EventHandler(this.BudgetRemainingEntryView_Load);
			((System.ComponentModel.ISupportInitialize)(this._remainingEntryGrid)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ultraCalcManager1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._bindingSource)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private TelveTro.Common.Controls.Grid.CommonAccessGrid _remainingEntryGrid;
		private System.Windows.Forms.BindingSource _bindingSource;
		private System.Windows.Forms.ContextMenu contextMenuStrip1;
		private System.Windows.Forms.MenuItem deleteToolStripMenuItem;
		private System.Windows.Forms.MenuItem printGridToolStripMenuItem;
		private System.Windows.Forms.MenuItem separatorMenuItem;
		private Infragistics.Win.UltraWinCalcManager.UltraCalcManager ultraCalcManager1;
	}
}
