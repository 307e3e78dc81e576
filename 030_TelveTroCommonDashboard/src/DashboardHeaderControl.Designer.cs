using System.Drawing;

namespace TelveTro.Common.Dashboard {
  public partial class DashboardHeaderControl {
    private System.Windows.Forms.Label _dateLabel;
    private TelveTro.Common.Controls.OutlookNavPaneHeaderLabel _textLabel;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    private System.ComponentModel.Container components = null;

    private void InitializeComponent() {
      this._dateLabel = new System.Windows.Forms.Label();
      this._textLabel = new TelveTro.Common.Controls.OutlookNavPaneHeaderLabel();
      this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
      this.tableLayoutPanel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // _dateLabel
      // 
      this._dateLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this._dateLabel.BackColor = System.Drawing.SystemColors.ActiveCaption;
      this._dateLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this._dateLabel.ForeColor = System.Drawing.SystemColors.Window;
      this._dateLabel.Location = new System.Drawing.Point(491, 0);
      this._dateLabel.Margin = new System.Windows.Forms.Padding(0);
      this._dateLabel.Name = "_dateLabel";
      this._dateLabel.Size = new System.Drawing.Size(301, 24);
      this._dateLabel.TabIndex = 1;
      this._dateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      this._dateLabel.Paint += _dateLabel_Paint;
      // 
      // _textLabel
      // 
      this._textLabel.BackColor = System.Drawing.SystemColors.ActiveCaption;
      this._textLabel.Dock = System.Windows.Forms.DockStyle.Fill;
      this._textLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this._textLabel.ForeColor = System.Drawing.Color.White;
      this._textLabel.Location = new System.Drawing.Point(0, 0);
      this._textLabel.Margin = new System.Windows.Forms.Padding(0);
      this._textLabel.Name = "_textLabel";
      this._textLabel.Size = new System.Drawing.Size(491, 25);
      this._textLabel.TabIndex = 0;
      // 
      // tableLayoutPanel1
      //       
      this.tableLayoutPanel1.AutoSize = true;
      this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.tableLayoutPanel1.ColumnCount = 2;
      tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 62.12121F));
      tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 37.87879F));
      this.tableLayoutPanel1.Controls.Add(this._dateLabel, 1, 0);
      this.tableLayoutPanel1.Controls.Add(this._textLabel, 0, 0);
      this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
      this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      this.tableLayoutPanel1.RowCount = 1;
      tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this.tableLayoutPanel1.Size = new System.Drawing.Size(792, 25);
      this.tableLayoutPanel1.TabIndex = 2;
      // 
      // DashboardHeaderControl
      // 
      this.Controls.Add(this.tableLayoutPanel1);
      this.Name = "DashboardHeaderControl";
      this.Size = new System.Drawing.Size(792, 25);
      this.tableLayoutPanel1.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    void _dateLabel_Paint(object sender, System.Windows.Forms.PaintEventArgs e) {
      using (System.Drawing.Drawing2D.LinearGradientBrush g = new System.Drawing.Drawing2D.LinearGradientBrush(_dateLabel.Location, new Point(_dateLabel.Location.X, _dateLabel.Height), Infragistics.Win.Office2003Colors.OutlookNavPaneCurrentGroupHeaderGradientLight, Infragistics.Win.Office2003Colors.OutlookNavPaneCurrentGroupHeaderGradientDark)) {
        e.Graphics.FillRectangle(g, 0, 0, Width, Height);
      }

      using (System.Drawing.StringFormat contentStringFormat = new System.Drawing.StringFormat()) {
        contentStringFormat.Alignment = StringAlignment.Far;
        contentStringFormat.LineAlignment = StringAlignment.Center;
        contentStringFormat.Trimming = StringTrimming.None;
        using (System.Drawing.Brush brush = new SolidBrush(_dateLabel.ForeColor)) {
          e.Graphics.DrawString(_dateLabel.Text, _dateLabel.Font, brush, Rectangle.Inflate(_dateLabel.ClientRectangle, -4, 0), contentStringFormat);
        }
      }
    }
  }
}
