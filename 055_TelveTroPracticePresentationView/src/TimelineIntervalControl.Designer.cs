namespace TelveTro.Practice.Presentation.View.CalendarControls
{
    partial class TimelineIntervalControl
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
            this._cmbViewStyle = new System.Windows.Forms.ComboBox();
            this._intervalLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._intervalTextBox = new System.Windows.Forms.TextBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _cmbViewStyle
            // 
            this._cmbViewStyle.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._cmbViewStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cmbViewStyle.FormattingEnabled = true;
            this._cmbViewStyle.Location = new System.Drawing.Point(107, 3);
            this._cmbViewStyle.Margin = new System.Windows.Forms.Padding(3, 3, 3, 2);
            this._cmbViewStyle.Name = "_cmbViewStyle";
            this._cmbViewStyle.Size = new System.Drawing.Size(40, 21);
            this._cmbViewStyle.TabIndex = 2;
            // 
            // _intervalLabel
            // 
            this._intervalLabel.AutoSize = true;
            this._intervalLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._intervalLabel.Location = new System.Drawing.Point(3, 0);
            this._intervalLabel.Name = "_intervalLabel";
            this._intervalLabel.Size = new System.Drawing.Size(73, 26);
            this._intervalLabel.TabIndex = 0;
            // 
            // _intervalTextBox
            // 
            this._intervalTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._intervalTextBox.Location = new System.Drawing.Point(82, 3);
            this._intervalTextBox.Name = "_intervalTextBox";
            this._intervalTextBox.Size = new System.Drawing.Size(19, 20);
            this._intervalTextBox.TabIndex = 1;
            this._intervalTextBox.Text = "1";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this._intervalLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._intervalTextBox, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this._cmbViewStyle, 2, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(150, 26);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // TimelineIntervalControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "TimelineIntervalControl";
            this.Size = new System.Drawing.Size(153, 29);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Infragistics.Win.UltraWinSchedule.UltraTimelineView _ultraTimeLine;
        private System.Windows.Forms.ComboBox _cmbViewStyle;
        private TelveTro.Common.Controls.CaptionLabel _intervalLabel;
        private System.Windows.Forms.TextBox _intervalTextBox;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    }
}
