/*
 * Hosts a receipt entry grid above an entry information panel in a one-column table layout. Two
 * hidden drop-down lists are handed to the grid as its bank account and ledger entry type lists.
 * Translation and user preference calls go straight to the grid. When a grid row is activated, or
 * a cell in the "client_KEY" column changes, the information panel is refreshed from the grid
 * through a call queued with BeginInvoke.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Presentation.ReceiptEntry
{
    /// <summary>
    ///     General receipt entry control
    /// </summary>
    public class ReceiptEntryTabPageControl : UserControl, ITranslator, IUserPreferencesHandler
    {
        /// <summary>
        ///     the information (client, item) of the entry above the grid
        /// </summary>
        private EntryInformationControl _entryInformationControl;

        /// <summary>
        ///     the grid
        /// </summary>
        private ReceiptEntryGrid _receiptEntryGrid;

        /// <summary>
        /// Hidden drop-down that the grid uses as its ledger entry type list; it sits in layout row
        /// 1, and the bank account list sits in row 0.
        /// </summary>
        private CommonDropDownList _ledgerEntryTypeDropDownList;
        private CommonDropDownList _bankAccountDropDownList;
        private TableLayoutPanel tableLayoutPanel1;

        /// <summary>
        ///     constructor
        /// </summary>
        public ReceiptEntryTabPageControl()
        {
            // Builds the layout and subscribes the grid's AfterCellUpdate and AfterRowActivate
            // events, which drive the refresh of the information panel.
            InitializeComponent();
        }

        /// <summary>
        ///     the grid
        /// </summary>
        public ReceiptEntryGrid ReceiptEntryGrid => _receiptEntryGrid;

        /// <summary>
        ///     perform transaltion on the grid
        /// </summary>
        public void PerformTranslation()
        {
            _receiptEntryGrid.PerformTranslation();
        }

        /// <summary>
        ///     see interface
        /// </summary>
        public void HandleUserPreferences()
        {
            _receiptEntryGrid.HandleUserPreferences();
        }

        /// <summary>
        ///     go set the entry information
        /// </summary>
        private void UpdateEntryDescriptions()
        {
            var d =
                new UpdateEntryInformation(_entryInformationControl.
                    UpdateEntryInformationHandler);
            // BeginInvoke posts the refresh to the control's message queue, so the panel reads the
            // grid after the current grid event has finished rather than in the middle of it; the
            // control's handle must already exist.
            BeginInvoke(d, new object[] {_receiptEntryGrid});
        }

        /// <summary>
        ///     set the entry information
        /// </summary>
        private void ReceiptEntryGrid_AfterCellUpdate(object sender, CellEventArgs e)
        {
            // Only a change to the client key column alters what the panel shows, so edits to
            // other columns skip the refresh.
            if (e.Cell.Column.Key == "client_KEY")
                UpdateEntryDescriptions();
        }

        /// <summary>
        ///     set the entry information
        /// </summary>
        private void ReceiptEntryGrid_AfterRowActivate(object sender, EventArgs e)
        {
            // Each row activation refreshes the panel, so it follows whichever row is current.
            UpdateEntryDescriptions();
        }

        #region Windows Form Designer generated code
        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            this._entryInformationControl = new EntryInformationControl();
            this._receiptEntryGrid = new ReceiptEntryGrid();
            this._bankAccountDropDownList = new CommonDropDownList();
            this._ledgerEntryTypeDropDownList = new CommonDropDownList();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this._receiptEntryGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._bankAccountDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._ledgerEntryTypeDropDownList)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _entryInformationControl
            // 
            this._entryInformationControl.Client = "";
            this._entryInformationControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._entryInformationControl.Location = new System.Drawing.Point(0, 312);
            this._entryInformationControl.Margin = new System.Windows.Forms.Padding(0);
            this._entryInformationControl.Name = "_entryInformationControl";
            this._entryInformationControl.Size = new System.Drawing.Size(656, 64);
            this._entryInformationControl.TabIndex = 0;
            this._entryInformationControl.TabStop = false;
            // 
            // _receiptEntryGrid
            // 
            this._receiptEntryGrid.BankAccountList = this._bankAccountDropDownList;
            this._receiptEntryGrid.ControlDate = new System.DateTime(((long)(0)));
            this._receiptEntryGrid.Cursor = System.Windows.Forms.Cursors.Default;
            this._receiptEntryGrid.DataFacade = null;
            this._receiptEntryGrid.DisplayLayout.MaxColScrollRegions = 1;
            this._receiptEntryGrid.DisplayLayout.MaxRowScrollRegions = 1;
            this._receiptEntryGrid.DisplayLayout.Override.AllowColSizing = Infragistics.Win.UltraWinGrid.AllowColSizing.Free;
            this._receiptEntryGrid.DisplayLayout.Override.ExpansionIndicator = Infragistics.Win.UltraWinGrid.ShowExpansionIndicator.Never;
            this._receiptEntryGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            appearance1.BackColor = System.Drawing.SystemColors.Control;
            this._receiptEntryGrid.DisplayLayout.Override.RowAlternateAppearance = appearance1;
            appearance2.BorderColor = System.Drawing.SystemColors.ControlDark;
            this._receiptEntryGrid.DisplayLayout.Override.RowAppearance = appearance2;
            this._receiptEntryGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._receiptEntryGrid.LedgerEntryTypeList = this._ledgerEntryTypeDropDownList;
            this._receiptEntryGrid.Location = new System.Drawing.Point(0, 56);
            this._receiptEntryGrid.Margin = new System.Windows.Forms.Padding(0);
            this._receiptEntryGrid.Name = "_receiptEntryGrid";
            this._receiptEntryGrid.Size = new System.Drawing.Size(656, 256);
            this._receiptEntryGrid.TabIndex = 2;
            this._receiptEntryGrid.AfterCellUpdate += new CellEventHandler(this.ReceiptEntryGrid_AfterCellUpdate);
            this._receiptEntryGrid.AfterRowActivate += new System.EventHandler(this.ReceiptEntryGrid_AfterRowActivate);
            // 
            // _bankAccountDropDownList
            // 
            this._bankAccountDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
            this._bankAccountDropDownList.Cursor = System.Windows.Forms.Cursors.Default;
            appearance4.BackColor = System.Drawing.SystemColors.Control;
            this._bankAccountDropDownList.DisplayLayout.Override.RowAlternateAppearance = appearance4;
            this._bankAccountDropDownList.Location = new System.Drawing.Point(3, 3);
            this._bankAccountDropDownList.Name = "_bankAccountDropDownList";
            this._bankAccountDropDownList.Size = new System.Drawing.Size(100, 22);
            this._bankAccountDropDownList.TabIndex = 6;
            this._bankAccountDropDownList.Visible = false;
            // 
            // _ledgerEntryTypeDropDownList
            // 
            this._ledgerEntryTypeDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
            this._ledgerEntryTypeDropDownList.Cursor = System.Windows.Forms.Cursors.Default;
            appearance5.BackColor = System.Drawing.SystemColors.Control;
            this._ledgerEntryTypeDropDownList.DisplayLayout.Override.RowAlternateAppearance = appearance5;
            this._ledgerEntryTypeDropDownList.Location = new System.Drawing.Point(3, 31);
            this._ledgerEntryTypeDropDownList.Name = "_ledgerEntryTypeDropDownList";
            this._ledgerEntryTypeDropDownList.Size = new System.Drawing.Size(100, 22);
            this._ledgerEntryTypeDropDownList.TabIndex = 8;
            this._ledgerEntryTypeDropDownList.Visible = false;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this._entryInformationControl, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this._bankAccountDropDownList, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._receiptEntryGrid, 0, 3);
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
            this.tableLayoutPanel1.TabIndex = 10;
            // 
            // ReceiptEntryTabPageControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ReceiptEntryTabPageControl";
            this.Size = new System.Drawing.Size(656, 376);
            ((System.ComponentModel.ISupportInitialize)(this._receiptEntryGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._bankAccountDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._ledgerEntryTypeDropDownList)).EndInit();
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
    }
}
