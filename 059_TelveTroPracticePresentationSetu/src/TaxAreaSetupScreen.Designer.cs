using TelveTro.Practice.Presentation.Setup;

namespace TelveTro.Practice.Presentation.Setup
{
    partial class TaxAreaSetupScreen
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
            this._taxAreaSetupControl = new TaxAreaControl();
            this.SuspendLayout();
            // 
            // taxAreaSetupControl
            // 
            this._taxAreaSetupControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._taxAreaSetupControl.Location = new System.Drawing.Point(0, 0);
            this._taxAreaSetupControl.Name = "_taxAreaSetupControl";
            this._taxAreaSetupControl.Size = new System.Drawing.Size(768, 424);
            this._taxAreaSetupControl.TabIndex = 0;
            // 
            // TaxAreaSetupScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this._taxAreaSetupControl);
            this.Name = "TaxAreaSetupScreen";
            this.Size = new System.Drawing.Size(786, 458);
            this.ResumeLayout(false);
        }
        #endregion

        TaxAreaControl _taxAreaSetupControl;
    }
}
