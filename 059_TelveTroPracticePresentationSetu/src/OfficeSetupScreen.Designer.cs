namespace TelveTro.Practice.Presentation.Setup
{
    partial class OfficeSetupScreen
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._officeSetupControl = new TelveTro.Practice.Presentation.Setup.OfficeSetupControl();
            this.SuspendLayout();
            //
            // _officeSetupControl
            //
            this._officeSetupControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._officeSetupControl.Location = new System.Drawing.Point(0, 0);
            this._officeSetupControl.Name = "_officeSetupControl";
            this._officeSetupControl.Size = new System.Drawing.Size(768, 424);
            this._officeSetupControl.TabIndex = 0;
            //
            // OfficeSetupScreen
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._officeSetupControl);
            this.Name = "OfficeSetupScreen";
            this.Size = new System.Drawing.Size(782, 634);
            this.ResumeLayout(false);

        }

        #endregion

        private OfficeSetupControl _officeSetupControl;

    }
}
