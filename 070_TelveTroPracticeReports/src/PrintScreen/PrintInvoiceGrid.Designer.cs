namespace TelveTro.Practice.Reports.PrintScreen
{
  public partial class PrintInvoiceGrid
  {
    private System.Windows.Forms.TableLayoutPanel _filterPanel;
    private TelveTro.Common.Controls.Filters.FilterSingleLine _filterSingleLine;
    private TelveTro.Common.Controls.Grid.CommonAccessGrid _selectionGrid;

    protected override void Dispose(bool disposing)
    {
      if (disposing && _multiSelectionManager != null)
      {
        _multiSelectionManager.Dispose();
      }

      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this._filterPanel = new System.Windows.Forms.TableLayoutPanel();
      this._filterSingleLine = new TelveTro.Common.Controls.Filters.FilterSingleLine();
      this._selectionGrid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
      this._filterPanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._selectionGrid)).BeginInit();
      this.SuspendLayout();
      // 
      // _filterPanel
      // 
      this._filterPanel.AutoSize = true;
      this._filterPanel.ColumnCount = 1;
      this._filterPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this._filterPanel.Controls.Add(this._filterSingleLine, 0, 0);
      this._filterPanel.Dock = System.Windows.Forms.DockStyle.Top;
      this._filterPanel.Location = new System.Drawing.Point(0, 0);
      this._filterPanel.Name = "_filterPanel";
      this._filterPanel.Padding = new System.Windows.Forms.Padding(4, 4, 4, 8);
      this._filterPanel.RowCount = 1;
      this._filterPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
      this._filterPanel.Size = new System.Drawing.Size(696, 40);
      this._filterPanel.TabIndex = 1;
      // 
      // _filterSingleLine
      // 
      this._filterSingleLine.AutoSize = true;
      this._filterSingleLine.Dock = System.Windows.Forms.DockStyle.Fill;
      this._filterSingleLine.Location = new System.Drawing.Point(4, 4);
      this._filterSingleLine.Margin = new System.Windows.Forms.Padding(0);
      this._filterSingleLine.MinimumSize = new System.Drawing.Size(640, 28);
      this._filterSingleLine.Name = "_filterSingleLine";
      this._filterSingleLine.ShowSearch = false;
      this._filterSingleLine.Size = new System.Drawing.Size(688, 28);
      this._filterSingleLine.TabIndex = 0;
      // 
      // _selectionGrid
      // 
      this._selectionGrid.DisplayLayout.MaxColScrollRegions = 1;
      this._selectionGrid.DisplayLayout.MaxRowScrollRegions = 1;
      this._selectionGrid.Dock = System.Windows.Forms.DockStyle.Fill;
      this._selectionGrid.Location = new System.Drawing.Point(0, 40);
      this._selectionGrid.Name = "_selectionGrid";
      this._selectionGrid.Size = new System.Drawing.Size(696, 472);
      this._selectionGrid.TabIndex = 2;
      // 
      // PrintInvoiceGrid
      // 
      this.AutoSize = true;
      this.Controls.Add(this._selectionGrid);
      this.Controls.Add(this._filterPanel);
      this.Name = "PrintInvoiceGrid";
      this.Size = new System.Drawing.Size(696, 512);
      this._filterPanel.ResumeLayout(false);
      this._filterPanel.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this._selectionGrid)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
