namespace TelveTro.Practice.Presentation.Setup
{
    partial class StandardTextSetupScreen
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private StandardTextSetupControl _standardTextSetupControl;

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
            this._standardTextSetupControl = new TelveTro.Practice.Presentation.Setup.StandardTextSetupControl();
            this.SuspendLayout();
            // 
            // standardTextSetupControl
            // 
            this._standardTextSetupControl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(218)))), ((int)(((byte)(249)))));
            this._standardTextSetupControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._standardTextSetupControl.DoneButtonVisible = false;
            this._standardTextSetupControl.Location = new System.Drawing.Point(0, 0);
            this._standardTextSetupControl.Name = "_standardTextSetupControl";
            this._standardTextSetupControl.Size = new System.Drawing.Size(786, 458);
            this._standardTextSetupControl.TabIndex = 0;
            // 
            // StandardTextSetupScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._standardTextSetupControl);
            this.Name = "StandardTextSetupScreen";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
