namespace TelveTro.Practice.Presentation.File.Export.GL
{
    using System.ComponentModel;

    using Infragistics.Win.UltraWinGrid;

    using TelveTro.Common.Controls.SmartControls.Grid;

    using TelveTro.Practice.Presentation.Setup;

    partial class GridView
    {
        private IContainer components;
        private System.Windows.Forms.BindingSource _gridBindingSource;
        private SmartGrid _grid;
        private System.Windows.Forms.ContextMenuStrip _contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem _printGridMenuItem;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            var gridRowBand = new UltraGridBand("GridRow", -1);
            var descriptionColumn = new UltraGridColumn("Description");
            var accountColumn = new UltraGridColumn("Account");
            var debitAmountColumn = new UltraGridColumn("DebitAmount");
            var appearance4 = new Infragistics.Win.Appearance();
            var creditAmountColumn = new UltraGridColumn("CreditAmount");
            var appearance3 = new Infragistics.Win.Appearance();
            var keyColumn = new UltraGridColumn("Key");
            var selectedColumn = new UltraGridColumn("Selected");
            var entityColumn = new UltraGridColumn("ID");
            var sortColumn = new UltraGridColumn("Sort");
            var appearance2 = new Infragistics.Win.Appearance();
            var appearance1 = new Infragistics.Win.Appearance();
            this._grid = new SmartGrid();
            this._contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._printGridMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._gridBindingSource = new System.Windows.Forms.BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._grid)).BeginInit();
            this._contextMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._gridBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // _grid
            // 
            this._grid.ContextMenuStrip = this._contextMenuStrip;
            this._grid.DataSource = this._gridBindingSource;
            descriptionColumn.CellActivation = Activation.NoEdit;
            descriptionColumn.Header.VisiblePosition = 2;
            descriptionColumn.Width = 150;
            accountColumn.AutoSizeMode = ColumnAutoSizeMode.AllRowsInBand;
            accountColumn.CellActivation = Activation.NoEdit;
            accountColumn.Header.VisiblePosition = 3;
            debitAmountColumn.AutoSizeMode = ColumnAutoSizeMode.AllRowsInBand;
            debitAmountColumn.CellActivation = Activation.NoEdit;
            appearance4.TextHAlignAsString = "Right";
            debitAmountColumn.CellAppearance = appearance4;
            debitAmountColumn.Header.VisiblePosition = 4;
            debitAmountColumn.MinWidth = 100;
            debitAmountColumn.Width = 100;
            creditAmountColumn.AutoSizeMode = ColumnAutoSizeMode.AllRowsInBand;
            creditAmountColumn.CellActivation = Activation.NoEdit;
            appearance3.TextHAlignAsString = "Right";
            creditAmountColumn.CellAppearance = appearance3;
            creditAmountColumn.Header.VisiblePosition = 5;
            creditAmountColumn.MinWidth = 100;
            creditAmountColumn.Width = 100;
            keyColumn.Header.VisiblePosition = 6;
            keyColumn.Hidden = true;
            selectedColumn.Header.VisiblePosition = 1;
            selectedColumn.Hidden = true;
            entityColumn.CellActivation = Activation.ActivateOnly;
            entityColumn.Header.VisiblePosition = 7;
            entityColumn.Hidden = true;
            sortColumn.Header.VisiblePosition = 0;
            sortColumn.Hidden = true;
            gridRowBand.Columns.AddRange(new object[] {
            descriptionColumn,
            accountColumn,
            debitAmountColumn,
            creditAmountColumn,
            keyColumn,
            selectedColumn,
            entityColumn,
            sortColumn});
            gridRowBand.Override.CellClickAction = CellClickAction.Edit;
            gridRowBand.Override.SummaryFooterCaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            gridRowBand.SummaryFooterCaption = "";
            this._grid.DisplayLayout.BandsSerializer.Add(gridRowBand);
            this._grid.DisplayLayout.MaxColScrollRegions = 1;
            this._grid.DisplayLayout.MaxRowScrollRegions = 1;
            this._grid.DisplayLayout.Override.AllowAddNew = AllowAddNew.No;
            this._grid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this._grid.DisplayLayout.Override.CellClickAction = CellClickAction.Edit;
            this._grid.DisplayLayout.Override.HeaderClickAction = HeaderClickAction.SortSingle;
            appearance2.BackColor = System.Drawing.SystemColors.Control;
            this._grid.DisplayLayout.Override.RowAlternateAppearance = appearance2;
            appearance1.BorderColor = System.Drawing.SystemColors.ControlDark;
            this._grid.DisplayLayout.Override.RowAppearance = appearance1;
            this._grid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this._grid.DisplayLayout.Override.RowSizing = RowSizing.Fixed;
            this._grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._grid.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._grid.Location = new System.Drawing.Point(0, 0);
            this._grid.Name = "_grid";
            this._grid.ReadOnly = true;
            this._grid.Size = new System.Drawing.Size(856, 610);
            this._grid.SmartColumns.Add(new SmartColumnInfo(DropDownListManager.DefinedLists.None, "GridRowDescription"));
            this._grid.SmartColumns.Add(new SmartColumnInfo(DropDownListManager.DefinedLists.None, "GridRowAccount"));
            this._grid.SmartColumns.Add(new SmartColumnInfo(DropDownListManager.DefinedLists.None, "GridRowDebitAmount"));
            this._grid.SmartColumns.Add(new SmartColumnInfo(DropDownListManager.DefinedLists.None, "GridRowCreditAmount"));
            this._grid.SmartColumns.Add(new SmartColumnInfo(DropDownListManager.DefinedLists.None, "GridRowKey"));
            this._grid.SmartColumns.Add(new SmartColumnInfo(DropDownListManager.DefinedLists.None, "GridRowSelected"));
            this._grid.SmartColumns.Add(new SmartColumnInfo(DropDownListManager.DefinedLists.None, "GridRowID"));
            this._grid.SmartColumns.Add(new SmartColumnInfo(DropDownListManager.DefinedLists.None, "GridRowSort"));
            this._grid.TabIndex = 0;
            // 
            // _contextMenuStrip
            // 
            this._contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._printGridMenuItem});
            this._contextMenuStrip.Name = "_contextMenuStrip";
            this._contextMenuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this._contextMenuStrip.ShowImageMargin = false;
            this._contextMenuStrip.Size = new System.Drawing.Size(130, 26);
            // 
            // _printGridMenuItem
            // 
            this._printGridMenuItem.Name = "_printGridMenuItem";
            this._printGridMenuItem.Size = new System.Drawing.Size(129, 22);
            this._printGridMenuItem.Click += new System.EventHandler(this.PrintGridMenuItem_Click);
            // 
            // _gridBindingSource
            // 
            this._gridBindingSource.DataSource = typeof(TelveTro.Practice.Presentation.File.Export.GL.GridRow);
            // 
            // GridView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._grid);
            this.Name = "GridView";
            this.Size = new System.Drawing.Size(856, 610);
            ((System.ComponentModel.ISupportInitialize)(this._grid)).EndInit();
            this._contextMenuStrip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._gridBindingSource)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
