/*
 * Hosts one CustomFieldSetupControl that fills the screen and gives it to the base setup screen
 * through both overrides. Each time the screen is shown, the control is pointed at the activity
 * table.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using TelveTro.Common.Controls;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Office;
using TelveTro.Practice.Datasharing;
using TelveTro.Practice.Presentation;

using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup
{
	[ScreenAttribute( typeof( SetupLinkInfo ), false, true, true )]
	public class ActivityCustomFieldSetupScreen : PracticeSetupScreen
	{
		/// <summary>
		/// Built in InitializeComponent with its done button hidden; both overrides return this
		/// same instance.
		/// </summary>
		private CustomFieldSetupControl _setupControl; 
		
		private System.ComponentModel.IContainer components;

		public ActivityCustomFieldSetupScreen()
		{
			InitializeComponent();
		}

		public override DoubleSetupControl ScreensDoubleSetupControl()
		{
			return _setupControl;
		}

		protected override ISetupScreenControl SetupScreenControl
		{
			get
			{
				return _setupControl;
			}
		}

		protected override void OnShowScreen()
		{
			// Set on every show, not only the first, and before the base call so the base show
			// logic sees the activity table.
			_setupControl.OwnerTableInfo = TableInfo.Activity;
			base.OnShowScreen ();
		}


		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this._setupControl = new TelveTro.Practice.Presentation.Setup.CustomFieldSetupControl();
            this.SuspendLayout();
            // 
            // _setupControl
            // 
            this._setupControl.AutoScroll = true;
            this._setupControl.AutoScrollMinSize = new System.Drawing.Size(349, 288);
            this._setupControl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(218)))), ((int)(((byte)(249)))));
            this._setupControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._setupControl.DoneButtonVisible = false;
            this._setupControl.Location = new System.Drawing.Point(0, 0);
            this._setupControl.Name = "_setupControl";
            this._setupControl.Size = new System.Drawing.Size(768, 424);
            this._setupControl.TabIndex = 0;
            // 
            // ActivityCustomFieldSetupScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._setupControl);
            this.Name = "ActivityCustomFieldSetupScreen";
            this.Size = new System.Drawing.Size(786, 458);
            this.ResumeLayout(false);

		}
		#endregion
	}
}
