namespace TelveTro.Practice.Presentation.Setup
{
    partial class ProjectExtensionSetupForm
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._projectExtensionSetupScreen = new TelveTro.Practice.Presentation.Setup.ProjectExtensionSetupScreen();
            this.SuspendLayout();
            // 
            // _projectExtensionSetupScreen
            // 
            this._projectExtensionSetupScreen.AutoSize = true;
            this._projectExtensionSetupScreen.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._projectExtensionSetupScreen.BackColor = System.Drawing.SystemColors.Control;
            this._projectExtensionSetupScreen.Dock = System.Windows.Forms.DockStyle.Fill;
            this._projectExtensionSetupScreen.Location = new System.Drawing.Point(0, 0);
            this._projectExtensionSetupScreen.Name = "_projectExtensionSetupScreen";
            this._projectExtensionSetupScreen.ProjectExtensionKey = null;
            this._projectExtensionSetupScreen.Size = new System.Drawing.Size(484, 83);
            this._projectExtensionSetupScreen.TabIndex = 0;
            this._projectExtensionSetupScreen.IsDirtyChanged += new System.EventHandler(this.ProjectExtensionSetupScreen_IsDirtyChanged);
            // 
            // ProjectExtensionSetupForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(484, 83);
            this.Controls.Add(this._projectExtensionSetupScreen);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProjectExtensionSetupForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Controls.SetChildIndex(this._projectExtensionSetupScreen, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion 
    }
}
