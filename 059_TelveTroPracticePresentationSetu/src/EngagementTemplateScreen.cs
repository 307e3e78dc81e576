/*
 * Wraps the engagement template setup control in a screen that the attribute marks as linkable to
 * but not from. The constructor docks one control instance to fill the screen, and both
 * ScreensDoubleSetupControl and SetupScreenControl return that same instance, so the base screen
 * works through it.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common.Controls.IUI;

namespace TelveTro.Practice.Presentation.Setup
{
	[Screen("Engagement Template Screen",
		   typeof(SetupLinkInfo), // Source link info type
		   "tbd", // Source naming info
		   false, // Can link from?
		   true, // Can link to?
		   true // Can close on forced close?
		)]
	public class EngagementTemplateScreen : PracticeSetupScreen
	{
		#region Declarations

		private Container components;
		private EngagementTemplateSetupControl _engagementTemplateSetupControl;

		#endregion

		#region Constructor

		#region Dispose

		protected override void Dispose( bool disposing )
		{
			if ( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#endregion

		#region InitializeComponent

		private void InitializeComponent()
		{
			this._engagementTemplateSetupControl = new EngagementTemplateSetupControl();
			this.SuspendLayout();
			// 
			// _engagementTemplateSetupControl
			// 
			this._engagementTemplateSetupControl.Dock = DockStyle.Fill;
			this._engagementTemplateSetupControl.Location = new Point( 0, 0 );
			this._engagementTemplateSetupControl.Name = "_engagementTemplateSetupControl";
			this._engagementTemplateSetupControl.Size = new Size( 648, 398 );
			this._engagementTemplateSetupControl.TabIndex = 0;
			// 
			// EngagementTemplateScreen
			// 
			this.AutoScaleDimensions = new SizeF( 6F, 13F );
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add( this._engagementTemplateSetupControl );
			this.Name = "EngagementTemplateScreen";
			this.Size = new Size( 660, 438 );
			this.ResumeLayout( false );
		}

		#endregion

		public EngagementTemplateScreen()
		{
			// Both accessors return the field set here, so they give null until this has run.
			this.InitializeComponent();
		}

		#endregion

		#region Methods

		public override DoubleSetupControl ScreensDoubleSetupControl()
		{
			return this._engagementTemplateSetupControl;
		}

		#endregion

		#region Properties

		protected override ISetupScreenControl SetupScreenControl
		{
			get
			{
				return this._engagementTemplateSetupControl;
			}
		}

		#endregion
	}
}
