namespace TelveTro.Practice.Presentation.File.Export.Report {
    partial class ExportReportView {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
        private System.Windows.Forms.Button _exportButton;
        private ReportTreeView _treeView;
        private TelveTro.Common.Controls.CaptionUltraCheckEditor _exportToEmail;
        private System.Windows.Forms.Button _exportFolderSelectionButton;
        private System.Windows.Forms.TextBox _exportFileFolder;
        private TelveTro.Common.Controls.CaptionUltraCheckEditor _exportToFile;
        private TelveTro.Common.Controls.CaptionLabel _exportToLabel;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private Infragistics.Win.Misc.UltraButton _emailRecipientsButton;
        private System.Windows.Forms.TextBox _emailRecipients;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;

        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
                if (Presenter is System.IDisposable) {
                    ((System.IDisposable)Presenter).Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._emailRecipientsButton = new Infragistics.Win.Misc.UltraButton();
            this._emailRecipients = new System.Windows.Forms.TextBox();
            this._exportFolderSelectionButton = new System.Windows.Forms.Button();
            this._treeView = new TelveTro.Practice.Presentation.File.Export.Report.ReportTreeView();
            this._exportToLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._exportToEmail = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._exportFileFolder = new System.Windows.Forms.TextBox();
            this._exportToFile = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._exportButton = new System.Windows.Forms.Button();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.smartPanelControl.SuspendLayout();
            this._tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._exportToEmail)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._exportToFile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // smartPanelControl
            // 
            this.smartPanelControl.Controls.Add(this._tableLayoutPanel);
            this.smartPanelControl.Controls.Add(this.flowLayoutPanel1);
            this.smartPanelControl.Size = new System.Drawing.Size(825, 672);
            // 
            // _tableLayoutPanel
            // 
            this._tableLayoutPanel.BackColor = System.Drawing.Color.Transparent;
            this._tableLayoutPanel.ColumnCount = 7;
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 12F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 0F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 12F));
            this._tableLayoutPanel.Controls.Add(this._emailRecipientsButton, 4, 2);
            this._tableLayoutPanel.Controls.Add(this._emailRecipients, 3, 2);
            this._tableLayoutPanel.Controls.Add(this._exportFolderSelectionButton, 4, 1);
            this._tableLayoutPanel.Controls.Add(this._treeView, 1, 3);
            this._tableLayoutPanel.Controls.Add(this._exportToLabel, 1, 1);
            this._tableLayoutPanel.Controls.Add(this._exportToEmail, 2, 2);
            this._tableLayoutPanel.Controls.Add(this._exportFileFolder, 3, 1);
            this._tableLayoutPanel.Controls.Add(this._exportToFile, 2, 1);
            this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            this._tableLayoutPanel.RowCount = 4;
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.Size = new System.Drawing.Size(825, 625);
            this._tableLayoutPanel.TabIndex = 7;
            // 
            // _emailRecipientsButton
            // 
            this._emailRecipientsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this._emailRecipientsButton.Enabled = false;
            this._emailRecipientsButton.Location = new System.Drawing.Point(785, 39);
            this._emailRecipientsButton.Margin = new System.Windows.Forms.Padding(0);
            this._emailRecipientsButton.Name = "_emailRecipientsButton";
            this._emailRecipientsButton.Size = new System.Drawing.Size(28, 22);
            this._emailRecipientsButton.TabIndex = 124;
            this._emailRecipientsButton.Click += new System.EventHandler(this.EmailRecipientsButton_Click);
            // 
            // _emailRecipients
            // 
            this._emailRecipients.Dock = System.Windows.Forms.DockStyle.Fill;
            this._emailRecipients.Enabled = false;
            this._errorProvider.SetIconPadding(this._emailRecipients, 34);
            this._emailRecipients.Location = new System.Drawing.Point(209, 40);
            this._emailRecipients.Margin = new System.Windows.Forms.Padding(3, 4, 3, 2);
            this._emailRecipients.Name = "_emailRecipients";
            this._emailRecipients.Size = new System.Drawing.Size(573, 20);
            this._emailRecipients.TabIndex = 125;
            this._emailRecipients.Validating += new System.ComponentModel.CancelEventHandler(this.EmailRecipients_Validating);
            this._emailRecipients.Validated += new System.EventHandler(this.EmailRecipients_Validated);
            // 
            // _exportFolderSelectionButton
            // 
            this._exportFolderSelectionButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this._exportFolderSelectionButton.Enabled = false;
            this._exportFolderSelectionButton.Location = new System.Drawing.Point(785, 11);
            this._exportFolderSelectionButton.Margin = new System.Windows.Forms.Padding(0);
            this._exportFolderSelectionButton.Name = "_exportFolderSelectionButton";
            this._exportFolderSelectionButton.Size = new System.Drawing.Size(28, 22);
            this._exportFolderSelectionButton.TabIndex = 119;
            this._exportFolderSelectionButton.UseVisualStyleBackColor = true;
            this._exportFolderSelectionButton.Click += new System.EventHandler(this.ExportFolderSelectionButton_Click);
            // 
            // _treeView
            // 
            this._treeView.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this._tableLayoutPanel.SetColumnSpan(this._treeView, 5);
            this._treeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this._treeView.Location = new System.Drawing.Point(12, 64);
            this._treeView.Margin = new System.Windows.Forms.Padding(0, 0, 1, 0);
            this._treeView.Name = "_treeView";
            this._treeView.Size = new System.Drawing.Size(800, 561);
            this._treeView.TabIndex = 5;
            // 
            // _exportToLabel
            // 
            this._exportToLabel.AutoSize = true;
            this._exportToLabel.BackColor = System.Drawing.Color.Transparent;
            this._exportToLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._exportToLabel.Location = new System.Drawing.Point(15, 8);
            this._exportToLabel.Name = "_exportToLabel";
            this._exportToLabel.Size = new System.Drawing.Size(81, 28);
            this._exportToLabel.TabIndex = 121;
            // 
            // _exportToEmail
            // 
            this._exportToEmail.AutoSize = true;
            this._exportToEmail.Dock = System.Windows.Forms.DockStyle.Fill;
            this._exportToEmail.Location = new System.Drawing.Point(102, 39);
            this._exportToEmail.Name = "_exportToEmail";
            this._exportToEmail.Size = new System.Drawing.Size(101, 22);
            this._exportToEmail.TabIndex = 120;
            this._exportToEmail.CheckedChanged += new System.EventHandler(this.ExportToCheckBox_CheckChanged);
            // 
            // _exportFileFolder
            // 
            this._exportFileFolder.Dock = System.Windows.Forms.DockStyle.Fill;
            this._exportFileFolder.Enabled = false;
            this._errorProvider.SetIconPadding(this._exportFileFolder, 34);
            this._exportFileFolder.Location = new System.Drawing.Point(209, 12);
            this._exportFileFolder.Margin = new System.Windows.Forms.Padding(3, 4, 3, 2);
            this._exportFileFolder.Name = "_exportFileFolder";
            this._exportFileFolder.Size = new System.Drawing.Size(573, 20);
            this._exportFileFolder.TabIndex = 118;
            this._exportFileFolder.Validating += new System.ComponentModel.CancelEventHandler(this.ExportFileFolder_Validating);
            this._exportFileFolder.Validated += new System.EventHandler(this.ExportFileFolder_Validated);
            // 
            // _exportToFile
            // 
            this._exportToFile.AutoSize = true;
            this._exportToFile.Dock = System.Windows.Forms.DockStyle.Fill;
            this._exportToFile.Location = new System.Drawing.Point(102, 11);
            this._exportToFile.Name = "_exportToFile";
            this._exportToFile.Size = new System.Drawing.Size(101, 22);
            this._exportToFile.TabIndex = 117;
            this._exportToFile.CheckedChanged += new System.EventHandler(this.ExportToCheckBox_CheckChanged);
            // 
            // _exportButton
            // 
            this._exportButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._exportButton.AutoSize = true;
            this._exportButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._exportButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._exportButton.Location = new System.Drawing.Point(738, 12);
            this._exportButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._exportButton.Name = "_exportButton";
            this._exportButton.Size = new System.Drawing.Size(75, 23);
            this._exportButton.TabIndex = 97;
            this._exportButton.Click += new System.EventHandler(this.ExportButton_Click);
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Controls.Add(this._exportButton);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 625);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(0, 9, 9, 9);
            this.flowLayoutPanel1.Size = new System.Drawing.Size(825, 47);
            this.flowLayoutPanel1.TabIndex = 98;
            // 
            // ExportReportView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ExportReportView";
            this.Size = new System.Drawing.Size(825, 672);
            this.smartPanelControl.ResumeLayout(false);
            this.smartPanelControl.PerformLayout();
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._exportToEmail)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._exportToFile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
