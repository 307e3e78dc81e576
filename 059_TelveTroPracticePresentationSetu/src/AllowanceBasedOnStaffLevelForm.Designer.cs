using System.Drawing;
using System.Windows.Forms;

namespace TelveTro.Practice.Presentation.Setup
{
    partial class AllowanceBasedOnStaffLevelForm
    {
        private AllowanceBasedOnStaffLevelScreen _allowanceScreen;

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this._allowanceScreen = new AllowanceBasedOnStaffLevelScreen();
            this.SuspendLayout();
            // 
            // _allowanceScreen
            // 
            this._allowanceScreen.BackColor = SystemColors.Control;
            this._allowanceScreen.Dock = DockStyle.Fill;
            this._allowanceScreen.Location = new Point(8, 8);
            this._allowanceScreen.Name = "_allowanceScreen";
            this._allowanceScreen.Size = new Size(466, 276);
            this._allowanceScreen.TabIndex = 0;
            // 
            // AllowanceBasedOnStaffLevelForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(482, 290);
            this.Controls.Add(this._allowanceScreen);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(498, 328);
            this.Name = "AllowanceBasedOnStaffLevelForm";
            this.Padding = new Padding(8, 8, 8, 6);
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Controls.SetChildIndex(this._allowanceScreen, 0);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
