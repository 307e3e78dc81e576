/*
 * Hosts a ProjectTemplateSetupControl that fills the screen, and hands that one control to the
 * base PracticeSetupScreen both as its ISetupScreenControl and as its DoubleSetupControl. The
 * screen creates the control and disposes it itself.
 */
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.IUI;
using System.ComponentModel;

namespace TelveTro.Practice.Presentation.Setup
{
	[Screen("<Project> Templates", typeof(SetupLinkInfo), "tbd", false, true, true, CloseOnScreenChange = true)]
	public class ProjectTemplateSetupScreen : PracticeSetupScreen
	{
		#region Declarations
		private IContainer components;
		private ProjectTemplateSetupControl _projectTemplateSetupControl;
		#endregion

		#region Constructor
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if disposing; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
				// The child control is disposed explicitly, because it is not added to components.
				_projectTemplateSetupControl.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Initialize component
		private void InitializeComponent()
		{
			_projectTemplateSetupControl = new ProjectTemplateSetupControl();
			this.SuspendLayout();
			// 
			// _projectTemplateSetupControl
			// 
			_projectTemplateSetupControl.BackColor = System.Drawing.Color.FromArgb(195, 218, 249);
			_projectTemplateSetupControl.ControlsScreenBase = null;
			_projectTemplateSetupControl.Dock = DockStyle.Fill;
			_projectTemplateSetupControl.DoneButtonVisible = false;
			_projectTemplateSetupControl.ListDockText = "";
			_projectTemplateSetupControl.Location = new System.Drawing.Point(0, 0);
			_projectTemplateSetupControl.Name = "_projectTemplateSetupControl";
			_projectTemplateSetupControl.Size = new System.Drawing.Size(950, 707);
			_projectTemplateSetupControl.TabIndex = 0;
			// 
			// ProjectTemplateSetupScreen
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(_projectTemplateSetupControl);
			this.Name = "ProjectTemplateSetupScreen";
			this.Size = new System.Drawing.Size(950, 707);
			this.ResumeLayout(false);
		}
		#endregion

		public ProjectTemplateSetupScreen()
		{
			InitializeComponent();
		}
		#endregion

		protected override ISetupScreenControl SetupScreenControl
		{
			get
			{
				return _projectTemplateSetupControl;
			}
		}

		/// <summary>
		/// Returns the same instance as SetupScreenControl, so both base-class paths act on one
		/// control.
		/// </summary>
		public override DoubleSetupControl ScreensDoubleSetupControl()
		{
			return this._projectTemplateSetupControl;
		}
	}
}
