namespace TelveTro.Practice.Presentation.File.Export.Staff
{
    partial class GridView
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
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.UltraWinGrid.UltraGridBand gridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("GridRow", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn lastName = new Infragistics.Win.UltraWinGrid.UltraGridColumn("LastName");
            Infragistics.Win.UltraWinGrid.UltraGridColumn sort = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Sort");
            Infragistics.Win.UltraWinGrid.UltraGridColumn firstName = new Infragistics.Win.UltraWinGrid.UltraGridColumn("FirstName");
            Infragistics.Win.UltraWinGrid.UltraGridColumn key = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Key");
            Infragistics.Win.UltraWinGrid.UltraGridColumn selected = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Selected");
            Infragistics.Win.UltraWinGrid.UltraGridColumn email = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Email");
            Infragistics.Win.UltraWinGrid.UltraGridColumn id = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ID");
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            _grid = new TelveTro.Practice.Presentation.Setup.SmartGrid();
            _contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            _selectAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            _deselectAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            _printGridMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._gridBindingSource = new System.Windows.Forms.BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(_grid)).BeginInit();
            _contextMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._gridBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // _grid
            // 
            _grid.ContextMenuStrip = _contextMenuStrip;
            _grid.DataSource = _gridBindingSource;
            lastName.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            lastName.Header.VisiblePosition = 4;
            sort.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            sort.Header.VisiblePosition = 2;
            firstName.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            firstName.Header.VisiblePosition = 3;
            key.Header.VisiblePosition = 5;
            key.Hidden = true;
            selected.Header.VisiblePosition = 0;
            selected.Width = 22;
            email.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            email.Header.VisiblePosition = 6;
            id.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            id.Header.VisiblePosition = 1;
            gridBand1.Columns.AddRange(new object[] {
            lastName,
            sort,
            firstName,
            key,
            selected,
            email,
            id});
            _grid.DisplayLayout.BandsSerializer.Add(gridBand1);
            _grid.DisplayLayout.MaxColScrollRegions = 1;
            _grid.DisplayLayout.MaxRowScrollRegions = 1;
            _grid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            _grid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            _grid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.Edit;
            _grid.DisplayLayout.Override.SupportDataErrorInfo = Infragistics.Win.UltraWinGrid.SupportDataErrorInfo.RowsOnly;
            _grid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
            appearance6.BackColor = System.Drawing.SystemColors.Control;
            _grid.DisplayLayout.Override.RowAlternateAppearance = appearance6;
            appearance5.BorderColor = System.Drawing.SystemColors.ControlDark;
            _grid.DisplayLayout.Override.RowAppearance = appearance5;
            _grid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            _grid.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Fixed;
            _grid.DisplayLayout.Override.SupportDataErrorInfo = Infragistics.Win.UltraWinGrid.SupportDataErrorInfo.RowsOnly;
            _grid.Dock = System.Windows.Forms.DockStyle.Fill;
            _grid.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            _grid.Location = new System.Drawing.Point(0, 0);
            _grid.Name = "_grid";
            _grid.ReadOnly = true;
            _grid.Size = new System.Drawing.Size(856, 610);
            _grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "GridRowLastName"));
            _grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "GridRowSort"));
            _grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "GridRowFirstName"));
            _grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "GridRowKey"));
            _grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "GridRowSelected"));
            _grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "GridRowEmail"));
            _grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "GridRowID"));
            _grid.TabIndex = 0;
            _grid.CellChange += new Infragistics.Win.UltraWinGrid.CellEventHandler(Grid_CellChange);
            // 
            // _contextMenuStrip
            // 
            _contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            _selectAllMenuItem,
            _deselectAllMenuItem,
            toolStripSeparator1,
            _printGridMenuItem});
            _contextMenuStrip.Name = "_contextMenuStrip";
            _contextMenuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            _contextMenuStrip.ShowImageMargin = false;
            _contextMenuStrip.Size = new System.Drawing.Size(141, 76);
            // 
            // _selectAllMenuItem
            // 
            _selectAllMenuItem.Name = "_selectAllMenuItem";
            _selectAllMenuItem.Size = new System.Drawing.Size(140, 22);
            _selectAllMenuItem.Click += new System.EventHandler(SelectAllMenuItem_Click);
            // 
            // _deselectAllMenuItem
            // 
            _deselectAllMenuItem.Name = "_deselectAllMenuItem";
            _deselectAllMenuItem.Size = new System.Drawing.Size(140, 22);
            _deselectAllMenuItem.Click += new System.EventHandler(DeselectAllMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new System.Drawing.Size(137, 6);
            // 
            // _printGridMenuItem
            // 
            _printGridMenuItem.Name = "_printGridMenuItem";
            _printGridMenuItem.Size = new System.Drawing.Size(140, 22);
            _printGridMenuItem.Click += new System.EventHandler(PrintGridMenuItem_Click);
            // 
            // _gridBindingSource
            // 
            this._gridBindingSource.DataSource = typeof(GridRow);
            // 
            // GridView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(_grid);
            this.Name = "GridView";
            this.Size = new System.Drawing.Size(856, 610);
            ((System.ComponentModel.ISupportInitialize)(_grid)).EndInit();
            _contextMenuStrip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._gridBindingSource)).EndInit();
            this.ResumeLayout(false);
        }
        private System.Windows.Forms.BindingSource _gridBindingSource;
        private TelveTro.Practice.Presentation.Setup.SmartGrid _grid;
        private System.Windows.Forms.ContextMenuStrip _contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem _selectAllMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _deselectAllMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem _printGridMenuItem;
        #endregion
    }
}
