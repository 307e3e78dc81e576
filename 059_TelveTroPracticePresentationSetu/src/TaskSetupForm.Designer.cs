using TelveTro.Practice.Datasharing;

namespace TelveTro.Practice.Presentation.Setup
{
    partial class TaskSetupForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private TaskSetupScreen _taskSetupScreen;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            _taskSetupScreen = new TaskSetupScreen();
            this.SuspendLayout();
            // 
            // _taskSetupScreen
            // 
            this._taskSetupScreen.BackColor = System.Drawing.SystemColors.Control;
            this._taskSetupScreen.Dock = System.Windows.Forms.DockStyle.Fill;
            this._taskSetupScreen.Location = new System.Drawing.Point(0, 0);
            this._taskSetupScreen.Name = "_taskSetupScreen";
            this._taskSetupScreen.Size = new System.Drawing.Size(840, 487);
            this._taskSetupScreen.TabIndex = 0;
            this._taskSetupScreen.TaskKey = null;
            this._taskSetupScreen.IsDirtyChanged += new System.EventHandler(this.TaskSetupScreen_IsDirtyChanged);
            // 
            // TaskSetupForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(840, 487);
            this.Controls.Add(this._taskSetupScreen);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(856, 525);
            this.Name = "TaskSetupForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Controls.SetChildIndex(this._taskSetupScreen, 0);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                this._taskSetupScreen.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
