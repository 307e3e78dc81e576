/*
 * Wraps a single ActivitySetupControl that is docked to fill the screen and passes everything to
 * it. The flag for defaulting new activities as accruable benefits and the translation call go
 * straight through to the control. The control is returned both as the cached-list double setup
 * control and as the setup screen control, while the plain double setup control query answers
 * null. InitializeComponent creates the control from the constructor, so every other member
 * depends on construction having finished.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.IUI;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.Setup
{
	[Screen(typeof(SetupLinkInfo), false, true, true, CloseOnScreenChange = true)]
	public class ActivitySetupScreen : PracticeSetupScreen
	{
		#region Private Members
		private ActivitySetupControl _activitySetupControl;
		#endregion Private Members

		#region Public Methods and Properties
		public ActivitySetupScreen() : base()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Gets/Sets whether to default new activities as accruable benefits.
		/// </summary>
		[Category("Data"),
		Bindable(false),
		Browsable(false),
		DefaultValue(false),
		Description("Gets/Sets whether to default new activities as accruable benefits.")]
		public bool DefaultNewItemsAsAccruableBenefits
		{
			get
			{
				// Reads and writes go to the inner control; the screen keeps no copy of the flag.
				return _activitySetupControl.DefaultNewItemsAsAccruableBenefits;
			}
			set
			{
				_activitySetupControl.DefaultNewItemsAsAccruableBenefits = value;
			}
		}

		/// <summary>
		/// Answers null because this screen's control is exposed through the cached-list variant.
		/// </summary>
		public override DoubleSetupControl ScreensDoubleSetupControl()
		{
			return null;
		}

		public override DoubleSetupControlWithCachedList ScreensDoubleSetupControlWithCachedList()
		{
			return _activitySetupControl;
		}

		protected override ISetupScreenControl SetupScreenControl
		{
			get
			{
				return _activitySetupControl;
			}
		}

		public override void PerformTranslation()
		{
			_activitySetupControl.PerformTranslation();
		}
		#endregion Public Methods and Properties

		#region Dispose
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion Dispose

		#region Component Designer Generated Code
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;


		private void InitializeComponent()
		{
			_activitySetupControl = new TelveTro.Practice.Presentation.Setup.ActivitySetupControl();
			SuspendLayout();
			// 
			// _activitySetupControl
			// 
			_activitySetupControl.Dock = System.Windows.Forms.DockStyle.Fill;
			_activitySetupControl.Location = new System.Drawing.Point(0, 0);
			_activitySetupControl.Name = "_activitySetupControl";
			_activitySetupControl.Size = new System.Drawing.Size(768, 424);
			_activitySetupControl.TabIndex = 0;
			// 
			// ActivitySetupScreen
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			AutoScroll = true;
			Controls.Add(_activitySetupControl);
			Name = "ActivitySetupScreen";
			Size = new System.Drawing.Size(786, 508);
			ResumeLayout(false);
		}
		#endregion Component Designer Generated Code
	}
}
