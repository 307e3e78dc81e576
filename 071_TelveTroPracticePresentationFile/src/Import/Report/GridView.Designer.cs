using TelveTro.Common.Controls.SmartControls.Grid;
using TelveTro.Practice.Presentation.Setup;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Presentation.File.Import.Report
{
	partial class GridView
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && ( components != null ))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

		#region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("ReportRow", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("FileName");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("FilePath");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Error");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn4 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Key");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn5 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Selected");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn6 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ID");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn7 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Sort");
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            this._grid = new TelveTro.Practice.Presentation.Setup.SmartGrid();
            this._contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._selectAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._deselectAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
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
            ultraGridColumn1.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn1.Header.VisiblePosition = 1;
            ultraGridColumn1.Width = 238;
            ultraGridColumn2.Header.VisiblePosition = 2;
            ultraGridColumn2.Hidden = true;
            ultraGridColumn3.Header.VisiblePosition = 4;
            ultraGridColumn3.Hidden = true;
            ultraGridColumn4.Header.VisiblePosition = 5;
            ultraGridColumn4.Hidden = true;
            ultraGridColumn5.Header.Caption = "X";
            ultraGridColumn5.Header.VisiblePosition = 0;
            ultraGridColumn6.Header.VisiblePosition = 6;
            ultraGridColumn6.Hidden = true;
            ultraGridColumn7.Header.VisiblePosition = 7;
            ultraGridColumn7.Width = 254;
            ultraGridBand1.Columns.AddRange(new object[] {
            ultraGridColumn1,
            ultraGridColumn2,
            ultraGridColumn3,
            ultraGridColumn4,
            ultraGridColumn5,
            ultraGridColumn6,
            ultraGridColumn7});
            this._grid.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this._grid.DisplayLayout.MaxColScrollRegions = 1;
            this._grid.DisplayLayout.MaxRowScrollRegions = 1;
            this._grid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this._grid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this._grid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this._grid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.Select;
            appearance1.BackColor = System.Drawing.SystemColors.Control;
            this._grid.DisplayLayout.Override.RowAlternateAppearance = appearance1;
            appearance2.BorderColor = System.Drawing.SystemColors.ControlDark;
            this._grid.DisplayLayout.Override.RowAppearance = appearance2;
            this._grid.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.AutoFree;
            this._grid.DisplayLayout.Override.SupportDataErrorInfo = Infragistics.Win.UltraWinGrid.SupportDataErrorInfo.CellsOnly;
            this._grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._grid.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._grid.Location = new System.Drawing.Point(0, 0);
            this._grid.Name = "_grid";
            this._grid.ReadOnly = true;
            this._grid.Size = new System.Drawing.Size(592, 226);
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "GridRowLastName"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "GridRowSort"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "GridRowFirstName"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "GridRowKey"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "GridRowName"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "GridRowSelected"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "GridRowEmail"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "GridRowID"));
            this._grid.TabIndex = 0;
            this._grid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.Grid_InitializeLayout);
            this._grid.BeforeExitEditMode += new Infragistics.Win.UltraWinGrid.BeforeExitEditModeEventHandler(this.Grid_BeforeExitEditMode);
            this._grid.CellChange += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.Grid_CellChange);
            // 
            // _contextMenuStrip
            // 
            this._contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._selectAllMenuItem,
            this._deselectAllMenuItem,
            this.toolStripSeparator1,
            this._printGridMenuItem});
            this._contextMenuStrip.Name = "_contextMenuStrip";
            this._contextMenuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this._contextMenuStrip.ShowImageMargin = false;
            this._contextMenuStrip.Size = new System.Drawing.Size(141, 76);
            // 
            // _selectAllMenuItem
            // 
            this._selectAllMenuItem.Name = "_selectAllMenuItem";
            this._selectAllMenuItem.Size = new System.Drawing.Size(140, 22);
            this._selectAllMenuItem.Click += new System.EventHandler(this.SelectAllMenuItem_Click);
            // 
            // _deselectAllMenuItem
            // 
            this._deselectAllMenuItem.Name = "_deselectAllMenuItem";
            this._deselectAllMenuItem.Size = new System.Drawing.Size(140, 22);
            this._deselectAllMenuItem.Click += new System.EventHandler(this.DeselectAllMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(137, 6);
            // 
            // _printGridMenuItem
            // 
            this._printGridMenuItem.Name = "_printGridMenuItem";
            this._printGridMenuItem.Size = new System.Drawing.Size(140, 22);
            this._printGridMenuItem.Click += new System.EventHandler(this.PrintGridMenuItem_Click);
            // 
            // _gridBindingSource
            // 
            this._gridBindingSource.DataSource = typeof(TelveTro.Practice.Presentation.File.Import.Report.ReportRow);
            // 
            // GridView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._grid);
            this.Name = "GridView";
            this.Size = new System.Drawing.Size(592, 226);
            ((System.ComponentModel.ISupportInitialize)(this._grid)).EndInit();
            this._contextMenuStrip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._gridBindingSource)).EndInit();
            this.ResumeLayout(false);

        }

		#endregion

        private System.Windows.Forms.BindingSource _gridBindingSource;
        private SmartGrid _grid;
        private System.Windows.Forms.ContextMenuStrip _contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem _selectAllMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _deselectAllMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem _printGridMenuItem;
    }
}
