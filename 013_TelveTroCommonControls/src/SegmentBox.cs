/*
 * Builds the segment box: a borderless, read-only text box near the top, and a Paint hook that
 * draws the colored underline beneath it.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TelveTro.Common.Controls
{
    public partial class SegmentBox : UserControl
    {
        private IContainer components;
        private TextBox _segmentTextBox;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this._segmentTextBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // _segmentTextBox
            // 
            this._segmentTextBox.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                                                                                  | System.Windows.Forms.AnchorStyles.Right)));
            this._segmentTextBox.BackColor = System.Drawing.SystemColors.Control;
            this._segmentTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._segmentTextBox.Cursor = System.Windows.Forms.Cursors.Default;
            this._segmentTextBox.Location = new System.Drawing.Point(0, 4);
            this._segmentTextBox.Name = "_segmentTextBox";
            this._segmentTextBox.ReadOnly = true;
            this._segmentTextBox.Size = new System.Drawing.Size(100, 13);
            this._segmentTextBox.TabIndex = 0;
            // 
            // SegmentBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._segmentTextBox);
            this.Name = "SegmentBox";
            this.Size = new System.Drawing.Size(100, 28);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.SegmentBox_Paint);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
