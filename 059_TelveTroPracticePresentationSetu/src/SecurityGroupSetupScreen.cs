/*
 * Hosts one security-group setup control that fills the screen, and returns that same control to
 * the base class as both its double-setup control and its setup-screen control; the window caption
 * comes from the control on load and from a translated plural caption on translation.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.IUI;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup
{
	[Screen("SecurityGroup Setup Screen", typeof(SetupLinkInfo), "tbd", false, true, true)]
	public class SecurityGroupSetupScreen : PracticeSetupScreen
	{
		private IContainer components;
		private SecurityGroupSetupControl _securityGroupSetupControl;

		protected override void Dispose(bool disposing)
		{
			if ( disposing && components != null )
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			_securityGroupSetupControl = new SecurityGroupSetupControl();
			SuspendLayout();

			//
			// _securityGroupSetupControl
			//
			_securityGroupSetupControl.BackColor = Color.FromArgb(195, 218, 249);
			_securityGroupSetupControl.Dock = DockStyle.Fill;
			_securityGroupSetupControl.DoneButtonVisible = false;
			_securityGroupSetupControl.Location = new Point(0, 0);
			_securityGroupSetupControl.Name = "_securityGroupSetupControl";
			_securityGroupSetupControl.Size = new Size(786, 458);
			_securityGroupSetupControl.TabIndex = 0;

			//
			// SecurityGroupSetupScreen
			//
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(_securityGroupSetupControl);
			Name = "SecurityGroupSetupScreen";
			ResumeLayout(false);
		}

		public SecurityGroupSetupScreen()
		{
			InitializeComponent();
		}

		public override DoubleSetupControl ScreensDoubleSetupControl() => _securityGroupSetupControl;

		protected override ISetupScreenControl SetupScreenControl => _securityGroupSetupControl;

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Runs after base.OnLoad, so it sets the caption last and overrides any caption set
			// there.
			Text = _securityGroupSetupControl.Text;
		}

		public override void PerformTranslation()
		{
			// Replaces whatever caption OnLoad copied from the control.
			Text = Formatter.CurrentUICulture.GetPluralCaption("Security_Group");
		}
	}
}
