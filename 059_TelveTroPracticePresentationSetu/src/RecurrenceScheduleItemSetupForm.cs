/*
 * A recurrence setup form built on RecurrenceProjectTemplateSetupForm that shows the inherited
 * screen's recurrence section, hides its project section, and sizes the form to fit.
 */
using System.ComponentModel;

namespace TelveTro.Practice.Presentation.Setup
{
	public class RecurrenceScheduleItemSetupForm : RecurrenceProjectTemplateSetupForm
	{
		#region UI controls
		private System.ComponentModel.IContainer components = null;
		#endregion

		#region constructors
		/// <summary>
		/// The base constructor runs first, so these designer settings override the inherited
		/// screen's defaults.
		/// </summary>
		public RecurrenceScheduleItemSetupForm()
		{
			InitializeComponent();
		}
		#endregion

		#region dispose objects
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region component designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// _scheduleItemSeriesSetupScreen
			// 
			this._scheduleItemSeriesSetupScreen.HideProject = true;
			this._scheduleItemSeriesSetupScreen.HideRecurrence = false;
			this._scheduleItemSeriesSetupScreen.Size = new System.Drawing.Size(548, 793);
			// 
			// RecurrenceScheduleItemSetupForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.ClientSize = new System.Drawing.Size(548, 822);
			this.Name = "RecurrenceScheduleItemSetupForm";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
