/*
 * Windows Forms setup screen that hosts a single custom-field setup control, docked to fill it.
 * The same control is handed to the base class both as its double setup control and as its setup
 * screen control. When the screen is shown, the control's owner table is set to the engagement
 * table before the base class runs its own show logic.
 */
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.CustomFieldview;
using TelveTro.PracticeSchema;
using System.Windows.Forms;

namespace TelveTro.Practice.Presentation.Setup
{
	[Screen(typeof(SetupLinkInfo), false, true, true)]
	public class EngagementCustomFieldSetupScreen : PracticeSetupScreen
	{
		private System.ComponentModel.IContainer components;
		private CustomFieldSetupControl _setupControl;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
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
			_setupControl = new CustomFieldSetupControl();
			SuspendLayout();
			// 
			// _setupControl
			// 
			_setupControl.AutoScroll = true;
			_setupControl.AutoScrollMinSize = new System.Drawing.Size(349, 288);
			_setupControl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(218)))), ((int)(((byte)(249)))));
			_setupControl.Dock = System.Windows.Forms.DockStyle.Fill;
			_setupControl.DoneButtonVisible = false;
			_setupControl.Location = new System.Drawing.Point(5, 5);
			_setupControl.Name = "_setupControl";
			_setupControl.Size = new System.Drawing.Size(648, 371);
			_setupControl.TabIndex = 0;
			// 
			// EngagementCustomFieldSetupScreen
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			Controls.Add(_setupControl);
			Name = "EngagementCustomFieldSetupScreen";
			Size = new System.Drawing.Size(658, 376);
			ResumeLayout(false);
		}
		#endregion

		public EngagementCustomFieldSetupScreen()
		{
			InitializeComponent();
		}

		public override DoubleSetupControl ScreensDoubleSetupControl()
		{
			return _setupControl;
		}

		protected override ISetupScreenControl SetupScreenControl
		{
			get { return _setupControl; }
		}

		protected override void OnShowScreen()
		{
			// Assigned before calling the base so the owner table is already in place when the
			// base show logic runs.
			_setupControl.OwnerTableInfo = TableInfo.Engagement;
			base.OnShowScreen();
		}
	}
}
