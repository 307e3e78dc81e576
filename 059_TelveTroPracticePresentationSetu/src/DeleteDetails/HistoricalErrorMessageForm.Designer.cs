namespace TelveTro.Practice.Presentation.Setup.DeleteDetails
{
    partial class HistoricalErrorMessageForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._okButton = new System.Windows.Forms.Button();
            this._viewDetails = new System.Windows.Forms.Button();
            this._messageLabel = new System.Windows.Forms.TextBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this._tableLayoutPanelHisErrorMsg = new System.Windows.Forms.TableLayoutPanel();
            this._flowLayoutPanelErrorMsg = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this._tableLayoutPanelHisErrorMsg.SuspendLayout();
            this._flowLayoutPanelErrorMsg.SuspendLayout();
            this.SuspendLayout();
            // 
            // _okButton
            // 
            this._okButton.AutoSize = true;
            this._okButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._okButton.Location = new System.Drawing.Point(89, 3);
            this._okButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(75, 23);
            this._okButton.TabIndex = 1;
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new System.EventHandler(this._okButton_Click);
            // 
            // _viewDetails
            // 
            this._viewDetails.AutoSize = true;
            this._viewDetails.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._viewDetails.Location = new System.Drawing.Point(3, 3);
            this._viewDetails.MinimumSize = new System.Drawing.Size(80, 23);
            this._viewDetails.Name = "_viewDetails";
            this._viewDetails.Size = new System.Drawing.Size(80, 23);
            this._viewDetails.TabIndex = 0;
            this._viewDetails.UseVisualStyleBackColor = true;
            this._viewDetails.Click += new System.EventHandler(this._viewDetails_Click);
            // 
            // _messageLabel
            // 
            this._messageLabel.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._messageLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._messageLabel.Location = new System.Drawing.Point(66, 11);
            this._messageLabel.Multiline = true;
            this._messageLabel.Name = "_messageLabel";
            this._messageLabel.ReadOnly = true;
            this._tableLayoutPanelHisErrorMsg.SetRowSpan(this._messageLabel, 3);
            this._messageLabel.Size = new System.Drawing.Size(424, 71);
            this._messageLabel.TabIndex = 1;
            this._messageLabel.TabStop = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::TelveTro.Practice.Presentation.Setup.Properties.Resources.information;
            this.pictureBox1.Location = new System.Drawing.Point(11, 22);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(49, 46);
            this.pictureBox1.TabIndex = 5;
            this.pictureBox1.TabStop = false;
            // 
            // _tableLayoutPanelHisErrorMsg
            // 
            this._tableLayoutPanelHisErrorMsg.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tableLayoutPanelHisErrorMsg.ColumnCount = 4;
            this._tableLayoutPanelHisErrorMsg.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanelHisErrorMsg.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 55F));
            this._tableLayoutPanelHisErrorMsg.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanelHisErrorMsg.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanelHisErrorMsg.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._tableLayoutPanelHisErrorMsg.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._tableLayoutPanelHisErrorMsg.Controls.Add(this.pictureBox1, 1, 2);
            this._tableLayoutPanelHisErrorMsg.Controls.Add(this._messageLabel, 2, 1);
            this._tableLayoutPanelHisErrorMsg.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanelHisErrorMsg.Name = "_tableLayoutPanelHisErrorMsg";
            this._tableLayoutPanelHisErrorMsg.RowCount = 4;
            this._tableLayoutPanelHisErrorMsg.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanelHisErrorMsg.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this._tableLayoutPanelHisErrorMsg.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 71.25F));
            this._tableLayoutPanelHisErrorMsg.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 13.75F));
            this._tableLayoutPanelHisErrorMsg.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._tableLayoutPanelHisErrorMsg.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._tableLayoutPanelHisErrorMsg.Size = new System.Drawing.Size(501, 85);
            this._tableLayoutPanelHisErrorMsg.TabIndex = 6;
            // 
            // _flowLayoutPanelErrorMsg
            // 
            this._flowLayoutPanelErrorMsg.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._flowLayoutPanelErrorMsg.AutoSize = true;
            this._flowLayoutPanelErrorMsg.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._flowLayoutPanelErrorMsg.Controls.Add(this._okButton);
            this._flowLayoutPanelErrorMsg.Controls.Add(this._viewDetails);
            this._flowLayoutPanelErrorMsg.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this._flowLayoutPanelErrorMsg.Location = new System.Drawing.Point(324, 91);
            this._flowLayoutPanelErrorMsg.Name = "_flowLayoutPanelErrorMsg";
            this._flowLayoutPanelErrorMsg.Size = new System.Drawing.Size(167, 29);
            this._flowLayoutPanelErrorMsg.TabIndex = 7;
            // 
            // HistoricalErrorMessageForm
            // 
            this.AcceptButton = this._okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._okButton;
            this.ClientSize = new System.Drawing.Size(502, 128);
            this.Controls.Add(this._flowLayoutPanelErrorMsg);
            this.Controls.Add(this._tableLayoutPanelHisErrorMsg);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HistoricalErrorMessageForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Controls.SetChildIndex(this._tableLayoutPanelHisErrorMsg, 0);
            this.Controls.SetChildIndex(this._flowLayoutPanelErrorMsg, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this._tableLayoutPanelHisErrorMsg.ResumeLayout(false);
            this._tableLayoutPanelHisErrorMsg.PerformLayout();
            this._flowLayoutPanelErrorMsg.ResumeLayout(false);
            this._flowLayoutPanelErrorMsg.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button _okButton;
        private System.Windows.Forms.Button _viewDetails;
        private System.Windows.Forms.TextBox _messageLabel;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanelHisErrorMsg;
        private System.Windows.Forms.FlowLayoutPanel _flowLayoutPanelErrorMsg;
    }
}
