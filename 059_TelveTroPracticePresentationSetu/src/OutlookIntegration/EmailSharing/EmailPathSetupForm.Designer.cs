namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.EmailSharing
{
    partial class EmailPathSetupForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button _okButton;
        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.TextBox _publicFolderTextBox;
        private System.Windows.Forms.Button _folderBrowseButton;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanelEmailPathSetup;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private global::TelveTro.Common.Controls.CaptionLabel _instructionsLabel;
        private global::TelveTro.Common.Controls.CaptionUltraCheckEditor _accessPublicFolderCheckBox;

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
            _okButton = new System.Windows.Forms.Button();
            _cancelButton = new System.Windows.Forms.Button();
            _instructionsLabel = new TelveTro.Common.Controls.CaptionLabel();
            _publicFolderTextBox = new System.Windows.Forms.TextBox();
            _folderBrowseButton = new System.Windows.Forms.Button();
            _accessPublicFolderCheckBox = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            _tableLayoutPanelEmailPathSetup = new System.Windows.Forms.TableLayoutPanel();
            flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            _tableLayoutPanelEmailPathSetup.SuspendLayout();
            flowLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // _okButton
            // 
            _okButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            _okButton.AutoSize = true;
            _okButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            _okButton.Location = new System.Drawing.Point(435, 3);
            _okButton.MinimumSize = new System.Drawing.Size(75, 23);
            _okButton.Name = "_okButton";
            _okButton.Size = new System.Drawing.Size(75, 23);
            _okButton.TabIndex = 4;
            _okButton.UseVisualStyleBackColor = true;
            _okButton.Click += _okButton_Click;
            // 
            // _cancelButton
            // 
            _cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            _cancelButton.AutoSize = true;
            _cancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            _cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            _cancelButton.Location = new System.Drawing.Point(516, 3);
            _cancelButton.MinimumSize = new System.Drawing.Size(75, 23);
            _cancelButton.Name = "_cancelButton";
            _cancelButton.Size = new System.Drawing.Size(75, 23);
            _cancelButton.TabIndex = 5;
            _cancelButton.UseVisualStyleBackColor = true;
            _cancelButton.Click += _cancelButton_Click;
            // 
            // _instructionsLabel
            // 
            _instructionsLabel.AddColon = false;
            _instructionsLabel.AutoSize = true;
            _instructionsLabel.BackColor = System.Drawing.SystemColors.Control;
            _tableLayoutPanelEmailPathSetup.SetColumnSpan(_instructionsLabel, 3);
            _instructionsLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            _instructionsLabel.Location = new System.Drawing.Point(9, 8);
            _instructionsLabel.Margin = new System.Windows.Forms.Padding(1, 0, 3, 0);
            _instructionsLabel.Name = "_instructionsLabel";
            _instructionsLabel.Size = new System.Drawing.Size(579, 26);
            _instructionsLabel.TabIndex = 0;
            _instructionsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _publicFolderTextBox
            // 
            _publicFolderTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            _publicFolderTextBox.Location = new System.Drawing.Point(190, 45);
            _publicFolderTextBox.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            _publicFolderTextBox.Name = "_publicFolderTextBox";
            _publicFolderTextBox.ReadOnly = true;
            _publicFolderTextBox.Size = new System.Drawing.Size(376, 20);
            _publicFolderTextBox.TabIndex = 5;
            _publicFolderTextBox.TabStop = false;
            _publicFolderTextBox.TextChanged += _publicFolderTextBox_TextChanged;
            // 
            // _folderBrowseButton
            // 
            _folderBrowseButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            _folderBrowseButton.Location = new System.Drawing.Point(569, 44);
            _folderBrowseButton.Margin = new System.Windows.Forms.Padding(0, 2, 0, 0);
            _folderBrowseButton.Name = "_folderBrowseButton";
            _folderBrowseButton.Size = new System.Drawing.Size(22, 22);
            _folderBrowseButton.TabIndex = 3;
            _folderBrowseButton.UseVisualStyleBackColor = true;
            _folderBrowseButton.Click += _folderBrowseButton_Click;
            // 
            // _accessPublicFolderCheckBox
            // 
            _accessPublicFolderCheckBox.AddColon = true;
            _accessPublicFolderCheckBox.AutoSize = true;
            _accessPublicFolderCheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
            _accessPublicFolderCheckBox.Location = new System.Drawing.Point(11, 45);
            _accessPublicFolderCheckBox.Name = "_accessPublicFolderCheckBox";
            _accessPublicFolderCheckBox.Size = new System.Drawing.Size(173, 22);
            _accessPublicFolderCheckBox.TabIndex = 1;
            _accessPublicFolderCheckBox.CheckedChanged += _accessPublicFolderCheckBox_CheckedChanged;
            // 
            // _tableLayoutPanelEmailPathSetup
            // 
            _tableLayoutPanelEmailPathSetup.ColumnCount = 5;
            _tableLayoutPanelEmailPathSetup.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            _tableLayoutPanelEmailPathSetup.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            _tableLayoutPanelEmailPathSetup.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            _tableLayoutPanelEmailPathSetup.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            _tableLayoutPanelEmailPathSetup.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            _tableLayoutPanelEmailPathSetup.Controls.Add(_instructionsLabel, 1, 1);
            _tableLayoutPanelEmailPathSetup.Controls.Add(_folderBrowseButton, 3, 3);
            _tableLayoutPanelEmailPathSetup.Controls.Add(_accessPublicFolderCheckBox, 1, 3);
            _tableLayoutPanelEmailPathSetup.Controls.Add(_publicFolderTextBox, 2, 3);
            _tableLayoutPanelEmailPathSetup.Dock = System.Windows.Forms.DockStyle.Fill;
            _tableLayoutPanelEmailPathSetup.Location = new System.Drawing.Point(0, 0);
            _tableLayoutPanelEmailPathSetup.Margin = new System.Windows.Forms.Padding(2);
            _tableLayoutPanelEmailPathSetup.Name = "_tableLayoutPanelEmailPathSetup";
            _tableLayoutPanelEmailPathSetup.RowCount = 5;
            _tableLayoutPanelEmailPathSetup.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            _tableLayoutPanelEmailPathSetup.RowStyles.Add(new System.Windows.Forms.RowStyle());
            _tableLayoutPanelEmailPathSetup.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            _tableLayoutPanelEmailPathSetup.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            _tableLayoutPanelEmailPathSetup.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            _tableLayoutPanelEmailPathSetup.Size = new System.Drawing.Size(599, 107);
            _tableLayoutPanelEmailPathSetup.TabIndex = 6;
            // 
            // flowLayoutPanel1
            // 
            flowLayoutPanel1.Controls.Add(_cancelButton);
            flowLayoutPanel1.Controls.Add(_okButton);
            flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            flowLayoutPanel1.Location = new System.Drawing.Point(0, 78);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(0, 0, 5, 0);
            flowLayoutPanel1.Size = new System.Drawing.Size(599, 29);
            flowLayoutPanel1.TabIndex = 7;
            // 
            // EmailPathSetupForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6.0F, 13.0F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(599, 115);
            Controls.Add(flowLayoutPanel1);
            Controls.Add(_tableLayoutPanelEmailPathSetup);
            MaximizeBox = false;
            MaximumSize = new System.Drawing.Size(20000, 153);
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(615, 153);
            Name = "EmailPathSetupForm";
            Padding = new System.Windows.Forms.Padding(0, 0, 0, 8);
            SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Controls.SetChildIndex(_tableLayoutPanelEmailPathSetup, 0);
            Controls.SetChildIndex(flowLayoutPanel1, 0);
            _tableLayoutPanelEmailPathSetup.ResumeLayout(false);
            _tableLayoutPanelEmailPathSetup.PerformLayout();
            flowLayoutPanel1.ResumeLayout(false);
            flowLayoutPanel1.PerformLayout();
            ResumeLayout(false);
        }

        #endregion
    }
}
