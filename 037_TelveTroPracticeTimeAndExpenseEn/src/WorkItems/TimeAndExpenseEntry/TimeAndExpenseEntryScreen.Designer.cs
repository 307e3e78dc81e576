namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
  partial class TimeAndExpenseEntryScreen
  {
    private System.ComponentModel.IContainer components;
    private Microsoft.Practices.CompositeUI.WinForms.TabWorkspace detailWorkspace;
    private TelveTro.Common.Controls.OutlookNavPaneHeaderLabel outlookNavPaneHeaderLabel1;
    private System.Windows.Forms.Panel _padPanel;

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    private void InitializeComponent()
    {
      this.detailWorkspace = new Microsoft.Practices.CompositeUI.WinForms.TabWorkspace();
      this.outlookNavPaneHeaderLabel1 = new TelveTro.Common.Controls.OutlookNavPaneHeaderLabel();
      this._padPanel = new System.Windows.Forms.Panel();
      this._padPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // detailWorkspace
      // 
      this.detailWorkspace.Dock = System.Windows.Forms.DockStyle.Fill;
      this.detailWorkspace.Location = new System.Drawing.Point(3, 3);
      this.detailWorkspace.Name = "detailWorkspace";
      this.detailWorkspace.SelectedIndex = 0;
      this.detailWorkspace.Size = new System.Drawing.Size(616, 485);
      this.detailWorkspace.TabIndex = 0;
      // 
      // outlookNavPaneHeaderLabel1
      // 
      this.outlookNavPaneHeaderLabel1.Dock = System.Windows.Forms.DockStyle.Top;
      this.outlookNavPaneHeaderLabel1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.outlookNavPaneHeaderLabel1.ForeColor = System.Drawing.Color.White;
      this.outlookNavPaneHeaderLabel1.Location = new System.Drawing.Point(0, 0);
      this.outlookNavPaneHeaderLabel1.Name = "outlookNavPaneHeaderLabel1";
      this.outlookNavPaneHeaderLabel1.Size = new System.Drawing.Size(620, 26);
      this.outlookNavPaneHeaderLabel1.TabIndex = 1;
      // 
      // _padPanel
      // 
      this._padPanel.Controls.Add(this.detailWorkspace);
      this._padPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this._padPanel.Location = new System.Drawing.Point(0, 26);
      this._padPanel.Name = "_padPanel";
      this._padPanel.Padding = new System.Windows.Forms.Padding(3, 3, 3, 3);
      this._padPanel.Size = new System.Drawing.Size(620, 490);
      this._padPanel.TabIndex = 2;
      // 
      // TimeAndExpenseEntryScreen
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this._padPanel);
      this.Controls.Add(this.outlookNavPaneHeaderLabel1);
      this.Name = "TimeAndExpenseEntryScreen";
      this.Size = new System.Drawing.Size(620, 516);
      this.Load += new System.EventHandler(this.TimeAndExpenseEntryScreen_Load);
      this._padPanel.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    #endregion
  }
}
