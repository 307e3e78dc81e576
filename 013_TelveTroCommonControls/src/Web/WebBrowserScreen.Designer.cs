namespace TelveTro.Common.Controls.Web
{
    public partial class WebBrowserScreen
    {
        /// <summary>
        /// Designer variable used to keep track of non-visual components.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Web browser user control.
        /// </summary>
        private WebBrowserSansAddressEntry _helpBrowser;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">A value indicating whether managed resources should be disposed.</param>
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
            this._helpBrowser = new TelveTro.Common.Controls.Web.WebBrowserSansAddressEntry();
            this.SuspendLayout();
            // 
            // _helpBrowser
            // 
            this._helpBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this._helpBrowser.Location = new System.Drawing.Point(0, 0);
            this._helpBrowser.Name = "_helpBrowser";
            this._helpBrowser.Size = new System.Drawing.Size(347, 189);
            this._helpBrowser.TabIndex = 0;
            // 
            // WebBrowserScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._helpBrowser);
            this.Name = "WebBrowserScreen";
            this.Size = new System.Drawing.Size(347, 189);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
