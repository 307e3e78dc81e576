namespace TelveTro.Practice.Presentation.Setup
{
    partial class CopyTargetsScreen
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
            this._copyTargetsLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._staffSearchTextBox = new TelveTro.Practice.Controls.Grid.StaffSearchTextBox();
            this.staffTargetView1 = new TelveTro.Practice.Presentation.Setup.StaffTargetView();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._staffSearchTextBox.BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _copyTargetsLabel
            // 
            this._copyTargetsLabel.AutoSize = true;
            this._copyTargetsLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._copyTargetsLabel.Location = new System.Drawing.Point(3, 0);
            this._copyTargetsLabel.Name = "_copyTargetsLabel";
            this._copyTargetsLabel.Size = new System.Drawing.Size(98, 30);
            this._copyTargetsLabel.TabIndex = 24;
            // 
            // _staffSearchTextBox
            // 
            this._staffSearchTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._staffSearchTextBox.Location = new System.Drawing.Point(107, 3);
            this._staffSearchTextBox.Name = "_staffSearchTextBox";
            this._staffSearchTextBox.Size = new System.Drawing.Size(213, 21);
            this._staffSearchTextBox.TabIndex = 0;
            this._staffSearchTextBox.ValueChanged += new System.EventHandler(this._staffSearchTextBox_ValueChanged);
            // 
            // staffTargetView1
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.staffTargetView1, 3);
            this.staffTargetView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.staffTargetView1.Location = new System.Drawing.Point(3, 33);
            this.staffTargetView1.Name = "staffTargetView1";
            this.staffTargetView1.Size = new System.Drawing.Size(745, 397);
            this.staffTargetView1.TabIndex = 25;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this._copyTargetsLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.staffTargetView1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this._staffSearchTextBox, 1, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(751, 433);
            this.tableLayoutPanel1.TabIndex = 26;
            // 
            // CopyTargetsScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "CopyTargetsScreen";
            this.Size = new System.Drawing.Size(751, 433);
            this._staffSearchTextBox.EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private TelveTro.Common.Controls.CaptionLabel _copyTargetsLabel;
        private Practice.Controls.Grid.StaffSearchTextBox _staffSearchTextBox;
        private StaffTargetView staffTargetView1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    }
}
