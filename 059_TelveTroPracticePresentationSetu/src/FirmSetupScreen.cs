/*
 * Hosts one FirmSetupControl that fills the screen and is registered through the Screen attribute.
 * The base screen reaches it through the cached-list double setup control accessor and through
 * SetupScreenControl.
 */
using TelveTro.Common.Controls.IUI;

namespace TelveTro.Practice.Presentation.Setup
{
    [Screen("Firm Setup Screen",
		typeof(SetupLinkInfo),
		isRadioButtonMenuScreen: false,
		isNoNeedToActivateOthers: true)]
    public class FirmSetupScreen : PracticeSetupScreen
	{
		private System.ComponentModel.IContainer components;
		private FirmSetupControl _firmSetupControl;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer Generated Code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			_firmSetupControl = new FirmSetupControl();
			SuspendLayout();
			// 
			// _firmSetupControl
			// 
			_firmSetupControl.Dock = System.Windows.Forms.DockStyle.Fill;
			_firmSetupControl.Location = new System.Drawing.Point(0, 0);
			_firmSetupControl.Name = "_firmSetupControl";
			_firmSetupControl.Size = new System.Drawing.Size(504, 650);
			_firmSetupControl.TabIndex = 0;
			// 
			// FirmSetupScreen
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			Controls.Add(_firmSetupControl);
			Name = "FirmSetupScreen";
			Size = new System.Drawing.Size(782, 650);
			ResumeLayout(false);

		}
		#endregion

		public FirmSetupScreen()
		{
			InitializeComponent();
		}
		/// <summary>
		/// There is no plain double setup control here; the firm control is reached only through
		/// the cached-list accessor and SetupScreenControl.
		/// </summary>
		public override DoubleSetupControl ScreensDoubleSetupControl()
		{
			return null;
		}
		public override DoubleSetupControlWithCachedList ScreensDoubleSetupControlWithCachedList()
		{
			return _firmSetupControl;
		}

		protected override ISetupScreenControl SetupScreenControl
		{
			get { return _firmSetupControl; }
		}
	}
}
