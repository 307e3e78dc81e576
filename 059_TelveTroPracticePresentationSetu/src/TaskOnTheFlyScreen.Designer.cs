namespace TelveTro.Practice.Presentation.Setup
{
    partial class TaskOnTheFlyScreen
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private TaskOnTheFlyControl _taskOnTheFlyControl;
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
            this._taskOnTheFlyControl = new TelveTro.Practice.Presentation.Setup.TaskOnTheFlyControl();
            this.SuspendLayout();
            // 
            // taskOnTheFlyControl
            // 
            this._taskOnTheFlyControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._taskOnTheFlyControl.Location = new System.Drawing.Point(0, 0);
            this._taskOnTheFlyControl.Name = "_taskOnTheFlyControl";
            this._taskOnTheFlyControl.Size = new System.Drawing.Size(725, 500);
            this._taskOnTheFlyControl.TabIndex = 0;
            // 
            // ProjectOnTheFlyScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._taskOnTheFlyControl);
            this.Name = "ProjectOnTheFlyScreen";
            this.Size = new System.Drawing.Size(725, 500);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
