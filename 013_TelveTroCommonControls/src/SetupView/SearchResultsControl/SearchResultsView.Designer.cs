namespace TelveTro.Common.Controls.SetupView.SearchResultsControl
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using TelveTro.Common.Controls.Grid;
    
    partial class SearchResultsView
    {
        private System.ComponentModel.IContainer components;
        private SearchResultsView.SearchResultsGrid _grid;
        private CommonResultLimitIndicatorPanel _resultLimitPanel;

        private void InitializeComponent()
        {
            this._grid = new SearchResultsGrid();
            this._resultLimitPanel = new TelveTro.Common.Controls.Grid.CommonResultLimitIndicatorPanel();
            this.smartPanelControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._grid)).BeginInit();
            this.SuspendLayout();
            // 
            // smartPanelControl
            // 
            this.smartPanelControl.BackColor = System.Drawing.SystemColors.Control;
            this.smartPanelControl.Controls.Add(this._grid);
            this.smartPanelControl.Controls.Add(this._resultLimitPanel);
            this.smartPanelControl.Size = new System.Drawing.Size(286, 427);
            // 
            // _grid
            // 
            this._grid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this._grid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this._grid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this._grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._grid.Location = new System.Drawing.Point(0, 0);
            this._grid.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this._grid.Name = "_grid";
            this._grid.ReadOnlyTemplateOnBottom = true;
            this._grid.Size = new System.Drawing.Size(286, 404);
            this._grid.TabIndex = 0;
            this._grid.BeforeRowActivate += new Infragistics.Win.UltraWinGrid.RowEventHandler(this._grid_BeforeRowActivate);
            this._grid.DoubleClickRow += new Infragistics.Win.UltraWinGrid.DoubleClickRowEventHandler(this._grid_DoubleClickRow);
            this._grid.KeyDown += new System.Windows.Forms.KeyEventHandler(this._grid_KeyDown);
            this._grid.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._grid_KeyPress);
            this._grid.KeyUp += new System.Windows.Forms.KeyEventHandler(this._grid_KeyUp);
            this._grid.MouseDown += new System.Windows.Forms.MouseEventHandler(this._grid_MouseDown);
            this._grid.MouseUp += new System.Windows.Forms.MouseEventHandler(this._grid_MouseUp);
            this._grid.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this._grid_PreviewKeyDown);
            // 
            // _resultLimitPanel
            // 
            this._resultLimitPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(145)))), ((int)(((byte)(0)))));
            this._resultLimitPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._resultLimitPanel.Location = new System.Drawing.Point(0, 404);
            this._resultLimitPanel.Name = "_resultLimitPanel";
            this._resultLimitPanel.Padding = new System.Windows.Forms.Padding(1);
            this._resultLimitPanel.Size = new System.Drawing.Size(286, 23);
            this._resultLimitPanel.TabIndex = 2;
            // 
            // SearchResultsView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "SearchResultsView";
            this.Size = new System.Drawing.Size(286, 427);
            this.Load += new System.EventHandler(this.SearchResultsView_Load);
            this.smartPanelControl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._grid)).EndInit();
            this.ResumeLayout(false);

        }

    }
}
