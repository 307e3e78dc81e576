/*
 * Shows the trial-license screen as a fixed-size dialog without maximize or minimize buttons,
 * centered on its parent. The screen fills the client area, does all the work, and sets this
 * form's DialogResult when OK is clicked.
 */
using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Practice.Controls;

namespace TelveTro.Practice.Presentation.Help
{
	/// 
	/// Form for configuring the trial licenses.
	/// 
	
	[NoZenlelixHelp("Help not necessary")]
	public class TrialLicensesForm : JalsaLiaForm
	{

		#region Private Fields

		private TrialLicensesScreen _trialLicensesScreen;

		private IContainer components;

		#endregion Private Fields

		#region Public Constructors

		public TrialLicensesForm()
		{
			InitializeComponent();
			
			Icon = null;
		}

		#endregion Public Constructors

		#region Public Methods

		/// <summary>
		/// The title is set after the base translation, from the localized help resources.
		/// </summary>
		public override void PerformTranslation()
		{
			base.PerformTranslation();
			Text = HelpStrings.TrialLicensesForm_FormTitleText;
		}
		
		#endregion Public Methods

		#region Private Methods

		private void InitializeComponent()
		{
			_trialLicensesScreen = new TrialLicensesScreen();
			SuspendLayout();
			// 
			// _trialLicensesScreen
			// 
			_trialLicensesScreen.BackColor = System.Drawing.SystemColors.Control;
			_trialLicensesScreen.Dock = DockStyle.Fill;
			_trialLicensesScreen.Location = new System.Drawing.Point(0, 0);
			_trialLicensesScreen.Margin = new Padding(0);
			_trialLicensesScreen.Name = "_trialLicensesScreen";
			_trialLicensesScreen.Size = new System.Drawing.Size(304, 204);
			_trialLicensesScreen.TabIndex = 0;
			// 
			// TrialLicensesForm
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(304, 204);
			Controls.Add(_trialLicensesScreen);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "TrialLicensesForm";
			StartPosition = FormStartPosition.CenterParent;
			Controls.SetChildIndex(_trialLicensesScreen, 0);
			ResumeLayout(false);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}
		
		#endregion Private Methods

	}
}
