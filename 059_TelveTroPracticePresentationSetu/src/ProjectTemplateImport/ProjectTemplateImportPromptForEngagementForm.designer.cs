namespace TelveTro.Practice.Presentation.Setup.ProjectTemplateImport {
    
    
    public partial class ProjectTemplateImportPromptForEngagementForm {
        
        private System.ComponentModel.IContainer components;
        
        private System.Windows.Forms.FlowLayoutPanel _buttonFlowLayoutPanel;
        
        private System.Windows.Forms.Button _cancelButton;
        
        private System.Windows.Forms.Button _okButton;
        
        private Controls.Grid.EngagementSearchTextBox _engagementSearchTextBox;
        
        private Common.Controls.CaptionLabel _instructionLabel;
        
        private System.Windows.Forms.Panel _mainPanel;
        
        protected override void Dispose(bool disposing) {
            if ((disposing && (this.components != null))) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        private void InitializeComponent() {
            this._buttonFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this._cancelButton = new System.Windows.Forms.Button();
            this._okButton = new System.Windows.Forms.Button();
            this._engagementSearchTextBox = new TelveTro.Practice.Controls.Grid.EngagementSearchTextBox();
            this._instructionLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._mainPanel = new System.Windows.Forms.Panel();
            this._buttonFlowLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._engagementSearchTextBox)).BeginInit();
            this._mainPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _buttonFlowLayoutPanel
            // 
            this._buttonFlowLayoutPanel.AutoSize = true;
            this._buttonFlowLayoutPanel.Controls.Add(this._cancelButton);
            this._buttonFlowLayoutPanel.Controls.Add(this._okButton);
            this._buttonFlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._buttonFlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this._buttonFlowLayoutPanel.Location = new System.Drawing.Point(0, 112);
            this._buttonFlowLayoutPanel.Name = "_buttonFlowLayoutPanel";
            this._buttonFlowLayoutPanel.Size = new System.Drawing.Size(284, 41);
            this._buttonFlowLayoutPanel.TabIndex = 1;
            // 
            // _cancelButton
            // 
            this._cancelButton.AutoSize = true;
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Location = new System.Drawing.Point(200, 9);
            this._cancelButton.Margin = new System.Windows.Forms.Padding(6, 9, 9, 9);
            this._cancelButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(75, 23);
            this._cancelButton.TabIndex = 3;
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _okButton
            // 
            this._okButton.AutoSize = true;
            this._okButton.Enabled = false;
            this._okButton.Location = new System.Drawing.Point(113, 9);
            this._okButton.Margin = new System.Windows.Forms.Padding(6, 9, 6, 9);
            this._okButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(75, 23);
            this._okButton.TabIndex = 2;
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new System.EventHandler(this._okButton_Click);
            // 
            // _engagementSearchTextBox
            // 
            this._engagementSearchTextBox.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._engagementSearchTextBox.Location = new System.Drawing.Point(12, 71);
            this._engagementSearchTextBox.Name = "_engagementSearchTextBox";
            this._engagementSearchTextBox.Size = new System.Drawing.Size(260, 21);
            this._engagementSearchTextBox.TabIndex = 0;
            this._engagementSearchTextBox.KeyChanged += new System.EventHandler(this._engagementSearchTextBox_KeyChanged);
            // 
            // _instructionLabel
            // 
            this._instructionLabel.AddColon = false;
            this._instructionLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this._instructionLabel.Location = new System.Drawing.Point(12, 0);
            this._instructionLabel.Name = "_instructionLabel";
            this._instructionLabel.Size = new System.Drawing.Size(260, 62);
            this._instructionLabel.TabIndex = 1;
            // 
            // _mainPanel
            // 
            this._mainPanel.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._mainPanel.Controls.Add(this._engagementSearchTextBox);
            this._mainPanel.Controls.Add(this._instructionLabel);
            this._mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._mainPanel.Location = new System.Drawing.Point(0, 0);
            this._mainPanel.Name = "_mainPanel";
            this._mainPanel.Padding = new System.Windows.Forms.Padding(12, 0, 12, 20);
            this._mainPanel.Size = new System.Drawing.Size(284, 112);
            this._mainPanel.TabIndex = 2;
            // 
            // ProjectTemplateImportPromptForEngagementForm
            // 
            this.AcceptButton = this._okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.ClientSize = new System.Drawing.Size(284, 153);
            this.Controls.Add(this._mainPanel);
            this.Controls.Add(this._buttonFlowLayoutPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProjectTemplateImportPromptForEngagementForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Controls.SetChildIndex(this._buttonFlowLayoutPanel, 0);
            this.Controls.SetChildIndex(this._mainPanel, 0);
            this._buttonFlowLayoutPanel.ResumeLayout(false);
            this._buttonFlowLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._engagementSearchTextBox)).EndInit();
            this._mainPanel.ResumeLayout(false);
            this._mainPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
