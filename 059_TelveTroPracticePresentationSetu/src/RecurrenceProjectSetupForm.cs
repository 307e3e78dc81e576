/*
 * A recurrence setup form that reuses RecurrenceProjectTemplateSetupForm and only switches on the
 * inherited schedule item series screen's recurrence section and resizes the form to fit it.
 */
using System.ComponentModel;

namespace TelveTro.Practice.Presentation.Setup
{
	public class RecurrenceProjectSetupForm : RecurrenceProjectTemplateSetupForm
	{
		#region UI controls
		private System.ComponentModel.IContainer components = null;
		#endregion

		#region constructors
		/// <summary>
		/// The base constructor runs first, so these designer settings override the inherited
		/// screen's defaults.
		/// </summary>
		public RecurrenceProjectSetupForm()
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
			this._scheduleItemSeriesSetupScreen.HideRecurrence = false;
			this._scheduleItemSeriesSetupScreen.Size = new System.Drawing.Size(486, 788);
			// 
			// RecurrenceProjectSetupForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.ClientSize = new System.Drawing.Size(486, 817);
			this.Name = "RecurrenceProjectSetupForm";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
