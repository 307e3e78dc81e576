#pragma warning disable 1591
namespace TelveTro.Practice.Infolets.FinancialSummary
{
    partial class AccountsReceivableOpenItemsPortlet
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._grid = new TelveTro.Practice.Controls.LinkGrid();
            ((System.ComponentModel.ISupportInitialize)(this._grid)).BeginInit();
            this.SuspendLayout();
            // 
            // _grid
            // 
            this._grid.DisplayLayout.MaxColScrollRegions = 1;
            this._grid.DisplayLayout.MaxRowScrollRegions = 1;
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            appearance3.BackColor = System.Drawing.SystemColors.Control;
            this._grid.DisplayLayout.Override.RowAlternateAppearance = appearance3;
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            appearance4.BorderColor = System.Drawing.SystemColors.ControlDark;
            this._grid.DisplayLayout.Override.RowAppearance = appearance4;
            this._grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._grid.GridSettings = null;
            this._grid.Location = new System.Drawing.Point(0, 0);
            this._grid.Name = "_grid";
            this._grid.Size = new System.Drawing.Size(608, 216);
            this._grid.TabIndex = 5;
            // 
            // AccountsReceivableOpenItemsPortlet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._grid);
            this.Name = "AccountsReceivableOpenItemsPortlet";
            this.Size = new System.Drawing.Size(608, 216);
            this.Controls.SetChildIndex(this._grid, 0);
            ((System.ComponentModel.ISupportInitialize)(this._grid)).EndInit();
            this.ResumeLayout(false);

        }
        private TelveTro.Practice.Controls.LinkGrid _grid;
    }
}
