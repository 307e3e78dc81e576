namespace TelveTro.Common.Controls.SetupView.SearchFilterControl
{
    partial class SearchFilterView
    {
        private System.ComponentModel.IContainer components;

        [System.CLSCompliant(false)]
        protected TelveTro.Common.Controls.Filters.FilterSingleLine _filterSingleLine;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this._filterSingleLine = new TelveTro.Common.Controls.Filters.FilterSingleLine();
            this.smartPanelControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // smartPanelControl
            // 
            this.smartPanelControl.AutoSize = true;
            this.smartPanelControl.Controls.Add(this._filterSingleLine);
            this.smartPanelControl.Margin = new System.Windows.Forms.Padding(0);
            this.smartPanelControl.Size = new System.Drawing.Size(595, 55);
            // 
            // _filterSingleLine
            // 
            this._filterSingleLine.AutoFitWidth = true;
            this._filterSingleLine.FilterLabelResizeHedge = 0;
            this._filterSingleLine.Location = new System.Drawing.Point(0, 3);
            this._filterSingleLine.Margin = new System.Windows.Forms.Padding(0);
            this._filterSingleLine.Name = "_filterSingleLine";
            this._filterSingleLine.Size = new System.Drawing.Size(595, 52);
            this._filterSingleLine.TabIndex = 2;
            // 
            // SearchFilterView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "SearchFilterView";
            this.Size = new System.Drawing.Size(595, 55);
            this.Load += new System.EventHandler(this.SearchFilterView_Load);
            this.Leave += new System.EventHandler(this.SearchFilterView_Leave);
            this.Enter += new System.EventHandler(this.SearchFilterView_Enter);
            this.smartPanelControl.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
