namespace TelveTro.Practice.Presentation.Setup {
    partial class FirmEmailSetupForm {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this._firmEmailSetupScreen = new TelveTro.Practice.Presentation.Setup.FirmEmailSetupScreen();
            this.SuspendLayout();
            // 
            // _firmEmailSetupScreen
            // 
            this._firmEmailSetupScreen.BackColor = System.Drawing.SystemColors.Control;
            this._firmEmailSetupScreen.Dock = System.Windows.Forms.DockStyle.Fill;
            this._firmEmailSetupScreen.Location = new System.Drawing.Point(0, 0);
            this._firmEmailSetupScreen.Margin = new System.Windows.Forms.Padding(0);
            this._firmEmailSetupScreen.Name = "_firmEmailSetupScreen";
            this._firmEmailSetupScreen.Size = new System.Drawing.Size(639, 307);
            this._firmEmailSetupScreen.TabIndex = 5;
            // 
            // FirmEmailSetupForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(639, 307);
            this.Controls.Add(this._firmEmailSetupScreen);
            this.MinimumSize = new System.Drawing.Size(655, 345);
            this.Name = "FirmEmailSetupForm";
            this.Controls.SetChildIndex(this._firmEmailSetupScreen, 0);
            this.ResumeLayout(false);
        }

        #endregion

        private TelveTro.Practice.Presentation.Setup.FirmEmailSetupScreen _firmEmailSetupScreen;
    }
}
