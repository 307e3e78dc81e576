using System.ComponentModel;
using System.Windows.Forms;

namespace TelveTro.Common.Controls
{
    public partial class CabOnTheFlyControl : UserControl
    {
        private IContainer components;
        private CommonShell.CommonDeckWorkspace _onTheFlyWorkspace;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this._onTheFlyWorkspace = new CommonShell.CommonDeckWorkspace();
            this.SuspendLayout();
            // 
            // _onTheFlyWorkspace
            // 
            this._onTheFlyWorkspace.CurrentSmartPart = null;
            this._onTheFlyWorkspace.Dock = System.Windows.Forms.DockStyle.Fill;
            this._onTheFlyWorkspace.Location = new System.Drawing.Point(0, 0);
            this._onTheFlyWorkspace.Name = "_onTheFlyWorkspace";
            this._onTheFlyWorkspace.Size = new System.Drawing.Size(150, 150);
            this._onTheFlyWorkspace.TabIndex = 0;
            this._onTheFlyWorkspace.Text = "deckWorkspace1";
            // 
            // CabOnTheFlyControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._onTheFlyWorkspace);
            this.Name = "CabOnTheFlyControl";
            this.ResumeLayout(false);
        }
    }
}
