/*
 * A user control that stacks three hidden drop-down lists, the adjustment grid and an entry
 * information panel in a one-column table, and keeps the panel in step with the grid. When the
 * grid's active row changes, or a row's client_KEY cell is updated, it queues the panel's update
 * handler and passes it the grid. Translation and user preference requests go to the grid.
 */
#region Using Directives

using System;
using System.Drawing;
using System.Windows.Forms;

using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinEditors;

using TelveTro.Common.Glossary;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Settings;

#endregion

namespace TelveTro.Practice.Presentation.ReceiptEntry
{
	public class AdjustmentEntryTabPageControl : UserControl, ITranslator, IUserPreferencesHandler
	{
		private EntryInformationControl _entryInformationControl;
		private AdjustmentEntryGrid _adjustmentEntryGrid;
		/// <summary>
		/// Hidden at design time; the grid gets this list and the bank account list as its
		/// LedgerEntryTypeList and BankAccountList.
		/// </summary>
		private CommonDropDownList _ledgerEntryTypeDropDownList;
		private CommonDropDownList _bankAccountDropDownList;
        private TableLayoutPanel tableLayoutPanel1;
        private CommonDropDownList _applicationTypeDropDownList;

        public AdjustmentEntryTabPageControl()
		{
			InitializeComponent();
		}

		public AdjustmentEntryGrid AdjustmentEntryGrid
		{
			get { return _adjustmentEntryGrid; }
		}

		public void PerformTranslation()
		{
			this._adjustmentEntryGrid.PerformTranslation();
		}

		#region Utility Functions

		/// <summary>
		/// BeginInvoke queues the call on the control's message loop, so the panel update runs
		/// after the current grid event handler returns.
		/// </summary>
		private void UpdateEntryDescriptions()
		{
			//create the delegate instance
			UpdateEntryInformation invoker =
				new UpdateEntryInformation(_entryInformationControl.UpdateEntryInformationHandler);

			//invoke it asynchronously
			this.BeginInvoke(invoker, new object[] {this._adjustmentEntryGrid});
		}

		#endregion
		#region Event Handlers

		/// <summary>
		/// Edits to any column other than client_KEY leave the panel as it is.
		/// </summary>
		private void AdjustmentEntryGrid_AfterCellUpdate(object sender,
			CellEventArgs e)
		{
			//only when the client changes
			if(e.Cell.Column.Key == "client_KEY")
			{
				//update the entry descriptions
				UpdateEntryDescriptions();
			}
		}

		private void AdjustmentEntryGrid_AfterRowActivate(object sender,
			EventArgs e)
		{
			//update the entry descriptions
			UpdateEntryDescriptions();
		}

		#endregion
		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            this._entryInformationControl = new TelveTro.Practice.Presentation.ReceiptEntry.EntryInformationControl();
            this._adjustmentEntryGrid = new TelveTro.Practice.Presentation.ReceiptEntry.AdjustmentEntryGrid();
            this._bankAccountDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            this._ledgerEntryTypeDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            this._applicationTypeDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this._adjustmentEntryGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._bankAccountDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._ledgerEntryTypeDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._applicationTypeDropDownList)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _entryInformationControl
            // 
            this._entryInformationControl.Client = "";
            this._entryInformationControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._entryInformationControl.Location = new System.Drawing.Point(0, 320);
            this._entryInformationControl.Margin = new System.Windows.Forms.Padding(0);
            this._entryInformationControl.Name = "_entryInformationControl";
            this._entryInformationControl.Size = new System.Drawing.Size(656, 56);
            this._entryInformationControl.TabIndex = 1;
            // 
            // _adjustmentEntryGrid
            // 
            this._adjustmentEntryGrid.BankAccountList = this._bankAccountDropDownList;
            this._adjustmentEntryGrid.ControlDate = new System.DateTime(((long)(0)));
            this._adjustmentEntryGrid.Cursor = System.Windows.Forms.Cursors.Default;
            this._adjustmentEntryGrid.DataFacade = null;
            this._adjustmentEntryGrid.DisplayLayout.MaxColScrollRegions = 1;
            this._adjustmentEntryGrid.DisplayLayout.MaxRowScrollRegions = 1;
            this._adjustmentEntryGrid.DisplayLayout.Override.AllowColSizing = Infragistics.Win.UltraWinGrid.AllowColSizing.Free;
            this._adjustmentEntryGrid.DisplayLayout.Override.ExpansionIndicator = Infragistics.Win.UltraWinGrid.ShowExpansionIndicator.CheckOnExpand;
            this._adjustmentEntryGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
            appearance1.BackColor = System.Drawing.SystemColors.Control;
            this._adjustmentEntryGrid.DisplayLayout.Override.RowAlternateAppearance = appearance1;
            appearance2.BorderColor = System.Drawing.SystemColors.ControlDark;
            this._adjustmentEntryGrid.DisplayLayout.Override.RowAppearance = appearance2;
            this._adjustmentEntryGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._adjustmentEntryGrid.LedgerEntryTypeList = this._ledgerEntryTypeDropDownList;
            this._adjustmentEntryGrid.Location = new System.Drawing.Point(0, 84);
            this._adjustmentEntryGrid.Margin = new System.Windows.Forms.Padding(0);
            this._adjustmentEntryGrid.Name = "_adjustmentEntryGrid";
            this._adjustmentEntryGrid.Size = new System.Drawing.Size(656, 236);
            this._adjustmentEntryGrid.TabIndex = 1;
            this._adjustmentEntryGrid.AfterCellUpdate += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.AdjustmentEntryGrid_AfterCellUpdate);
            this._adjustmentEntryGrid.AfterRowActivate += new System.EventHandler(this.AdjustmentEntryGrid_AfterRowActivate);
            // 
            // _bankAccountDropDownList
            // 
            this._bankAccountDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
            this._bankAccountDropDownList.Cursor = System.Windows.Forms.Cursors.Default;
            appearance3.BackColor = System.Drawing.SystemColors.Control;
            this._bankAccountDropDownList.DisplayLayout.Override.RowAlternateAppearance = appearance3;
            this._bankAccountDropDownList.Location = new System.Drawing.Point(3, 3);
            this._bankAccountDropDownList.Name = "_bankAccountDropDownList";
            this._bankAccountDropDownList.Size = new System.Drawing.Size(100, 22);
            this._bankAccountDropDownList.TabIndex = 6;
            this._bankAccountDropDownList.Text = "dropDownList1";
            this._bankAccountDropDownList.Visible = false;
            // 
            // _ledgerEntryTypeDropDownList
            // 
            this._ledgerEntryTypeDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
            this._ledgerEntryTypeDropDownList.Cursor = System.Windows.Forms.Cursors.Default;
            appearance4.BackColor = System.Drawing.SystemColors.Control;
            this._ledgerEntryTypeDropDownList.DisplayLayout.Override.RowAlternateAppearance = appearance4;
            this._ledgerEntryTypeDropDownList.Location = new System.Drawing.Point(3, 31);
            this._ledgerEntryTypeDropDownList.Name = "_ledgerEntryTypeDropDownList";
            this._ledgerEntryTypeDropDownList.Size = new System.Drawing.Size(100, 22);
            this._ledgerEntryTypeDropDownList.TabIndex = 8;
            this._ledgerEntryTypeDropDownList.Text = "dropDownList3";
            this._ledgerEntryTypeDropDownList.Visible = false;
            // 
            // _applicationTypeDropDownList
            // 
            this._applicationTypeDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
            this._applicationTypeDropDownList.Cursor = System.Windows.Forms.Cursors.Default;
            appearance5.BackColor = System.Drawing.SystemColors.Control;
            this._applicationTypeDropDownList.DisplayLayout.Override.RowAlternateAppearance = appearance5;
            this._applicationTypeDropDownList.Location = new System.Drawing.Point(3, 59);
            this._applicationTypeDropDownList.Name = "_applicationTypeDropDownList";
            this._applicationTypeDropDownList.Size = new System.Drawing.Size(100, 22);
            this._applicationTypeDropDownList.TabIndex = 10;
            this._applicationTypeDropDownList.Text = "dropDownList3";
            this._applicationTypeDropDownList.Visible = false;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this._entryInformationControl, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this._bankAccountDropDownList, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._adjustmentEntryGrid, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this._applicationTypeDropDownList, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this._ledgerEntryTypeDropDownList, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 5;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(656, 376);
            this.tableLayoutPanel1.TabIndex = 11;
            // 
            // AdjustmentEntryTabPageControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "AdjustmentEntryTabPageControl";
            this.Size = new System.Drawing.Size(656, 376);
            ((System.ComponentModel.ISupportInitialize)(this._adjustmentEntryGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._bankAccountDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._ledgerEntryTypeDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._applicationTypeDropDownList)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

		}

		#endregion

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		#region IUserPreferencesHandler Members

		public void HandleUserPreferences()
		{
			//let the grid handle itself
			_adjustmentEntryGrid.HandleUserPreferences();
		}

		#endregion
	}
}
