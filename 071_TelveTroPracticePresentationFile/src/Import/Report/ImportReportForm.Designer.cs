namespace TelveTro.Practice.Presentation.File.Import.Report
{
    partial class ImportReportForm
    {
        private ImportReportView _view;

        private void InitializeComponent()
        {
            this._view = new TelveTro.Practice.Presentation.File.Import.Report.ImportReportView();
            this.SuspendLayout();
            // 
            // _view
            // 
            this._view.AllowImport = false;
            this._view.BackColor = System.Drawing.Color.Transparent;
            this._view.Dock = System.Windows.Forms.DockStyle.Fill;
            this._view.Location = new System.Drawing.Point(3, 3);
            this._view.Name = "_view";
            this._view.Size = new System.Drawing.Size(712, 328);
            this._view.TabIndex = 5;
            this._view.UserPrivileges = null;
            // 
            // ImportReportForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(718, 334);
            this.Controls.Add(this._view);
            this.MaximumSize = new System.Drawing.Size(1024, 768);
            this.MinimumSize = new System.Drawing.Size(734, 372);
            this.Name = "ImportReportForm";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Controls.SetChildIndex(this._view, 0);
            this.ResumeLayout(false);
        }
    }
}
