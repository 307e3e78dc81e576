namespace TelveTro.Common.Controls.Web
{
    partial class WebBrowserForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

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

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this._webBrowserControl = new TelveTro.Common.Controls.Web.WebBrowserControl();
            this.SuspendLayout();
            // 
            // _webBrowserControl
            // 
            this._webBrowserControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._webBrowserControl.Location = new System.Drawing.Point(0, 0);
            this._webBrowserControl.MinimumSize = new System.Drawing.Size(20, 20);
            this._webBrowserControl.Name = "_webBrowserControl";
            this._webBrowserControl.ScriptErrorsSuppressed = true;
            this._webBrowserControl.Size = new System.Drawing.Size(792, 566);
            this._webBrowserControl.TabIndex = 5;
            this._webBrowserControl.Quit += new System.EventHandler(this._webBrowserControl_Quit);
            // 
            // WebBrowserForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(800, 600);
            this.Controls.Add(this._webBrowserControl);
            this.Name = "WebBrowserForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "";
            this.Controls.SetChildIndex(this._webBrowserControl, 0);
            this.ResumeLayout(false);
        }

        private WebBrowserControl _webBrowserControl;
    }
}
