namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// Class representing the popup for adding/editing Task Templates.
    /// </summary>
    public partial class TaskTemplateSetupForm
    {
        private TaskTemplateSetupScreen _taskTemplateSetupScreen;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this._taskTemplateSetupScreen.Dispose();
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
            _taskTemplateSetupScreen = new TaskTemplateSetupScreen();
            this.SuspendLayout();
            // 
            // _taskTemplateSetupScreen
            // 
            this._taskTemplateSetupScreen.BackColor = System.Drawing.SystemColors.Control;
            this._taskTemplateSetupScreen.DataMember = null;
            this._taskTemplateSetupScreen.DataSource = null;
            this._taskTemplateSetupScreen.Dock = System.Windows.Forms.DockStyle.Fill;
            this._taskTemplateSetupScreen.Location = new System.Drawing.Point(0, 0);
            this._taskTemplateSetupScreen.Name = "_taskTemplateSetupScreen";
            this._taskTemplateSetupScreen.ReadOnly = false;
            this._taskTemplateSetupScreen.Size = new System.Drawing.Size(694, 515);
            this._taskTemplateSetupScreen.TabIndex = 0;
            this._taskTemplateSetupScreen.IsDirtyChanged += new System.EventHandler(this.TaskTemplateSetupScreen_IsDirtyChanged);
            // 
            // TaskTemplateSetupForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(694, 515);
            this.Controls.Add(this._taskTemplateSetupScreen);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(710, 553);
            this.Name = "TaskTemplateSetupForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Controls.SetChildIndex(this._taskTemplateSetupScreen, 0);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
