using TelveTro.Common.Controls.IUI;

namespace TelveTro.Practice.Presentation.Setup
{
	[Screen("Vat Periods Setup Screen", typeof (SetupLinkInfo), "tbd", false, true, true)]
	public class GarrirelVatPeriodsSetupScreen : PracticeSetupScreen
	{
		private GarrirelVatPeriodsControl _vatPeriodsControl;
		private System.ComponentModel.IContainer components = null;

		public GarrirelVatPeriodsSetupScreen()
		{
			InitializeComponent();
		}

		public override DoubleSetupControl ScreensDoubleSetupControl()
		{
			return _vatPeriodsControl;
		}

		protected override ISetupScreenControl SetupScreenControl => _vatPeriodsControl;

		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this._vatPeriodsControl = new global::TelveTro.Practice.Presentation.Setup.GarrirelVatPeriodsControl();
			this.SuspendLayout();
			this._vatPeriodsControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this._vatPeriodsControl.Location = new System.Drawing.Point(0, 0);
			this._vatPeriodsControl.Name = "_vatPeriodsControl";
			this._vatPeriodsControl.Size = new System.Drawing.Size(768, 424);
			this._vatPeriodsControl.TabIndex = 0;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._vatPeriodsControl);
			this.Name = "VatPeriodsSetupScreen";
			this.Size = new System.Drawing.Size(786, 458);
			this.ResumeLayout(false);
		}
	}
}
