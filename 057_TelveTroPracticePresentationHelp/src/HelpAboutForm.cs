namespace TelveTro.Practice.Presentation.Help
{
	using System.ComponentModel;
	using System.Windows.Forms;

	using TelveTro.Common;
	using TelveTro.Common.CSConnectMui;
	using TelveTro.Common.Controls;
	using TelveTro.Practice.Controls;
	using System;
    using System.Drawing;

	using CsdResources = TelveTro.Practice.Resources;

	#region About Form

	/// <summary>
	/// Summary description for HelpAboutForm.
	/// </summary>
	[NoZenlelixHelp("Handled by screen.")]
	public sealed class HelpAboutForm : JalsaLiaForm
	{
		#region Constants

		/// <summary>
		/// The height of the Garrirel contact information plus spacing.
		/// </summary>
		public const int GarrirelContactInfoHeight = 60;
		#endregion

		#region Data Members

		private IContainer components;

		private HelpAboutScreen _helpAboutScreen;
		#endregion

		#region Methods
		private void InitializeComponent()
		{
			this._helpAboutScreen = new TelveTro.Practice.Presentation.Help.HelpAboutScreen();
			this.SuspendLayout();
			// 
			// _helpAboutScreen
			// 
			this._helpAboutScreen.BackColor = System.Drawing.SystemColors.Control;
			this._helpAboutScreen.Dock = System.Windows.Forms.DockStyle.Fill;
			this._helpAboutScreen.Location = new System.Drawing.Point(0, 0);
			this._helpAboutScreen.Name = "_helpAboutScreen";
			this._helpAboutScreen.Padding = new System.Windows.Forms.Padding(0, 0, 0, 5);
			this._helpAboutScreen.Size = new System.Drawing.Size(684, 482);
			this._helpAboutScreen.TabIndex = 1;
			// 
			// HelpAboutForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(684, 482);
			this.Controls.Add(this._helpAboutScreen);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(700, 520);
			this.Name = "HelpAboutForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Controls.SetChildIndex(this._helpAboutScreen, 0);
			this.ResumeLayout(false);

		}
		#endregion

		#region Properties
		#endregion

		#region Construction

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
				// The screen is disposed here directly because it was never added to components.
				this._helpAboutScreen.Dispose();
			}
			base.Dispose(disposing);
		}

		#region HelpAbout Code
		public HelpAboutForm()
		{
			InitializeComponent();

			// Setting the Icon property to null will prevent the icon from appearing by the Control Box.
			this.Icon = null;

			// OK serves as both Escape and Enter, so every way of dismissing the dialog goes
			// through OKButton_Click and returns DialogResult.OK.
			this.CancelButton = this._helpAboutScreen.OkButton;
			this.AcceptButton = this._helpAboutScreen.OkButton;

			this._helpAboutScreen.OkButton.Click += new EventHandler(this.OKButton_Click);
			this._helpAboutScreen.LicenseButton.Click += new EventHandler(LicenseButton_Click);
			this._helpAboutScreen.DownloadLicensesButton.Click += new EventHandler(this.DownloadLicensesButton_Click);
		}
		#endregion

		private void OKButton_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
		#endregion

		#region LicenseButton_Click
		private static void LicenseButton_Click(object sender, EventArgs e)
		{
			// The CS brand opens the web agreement. Every other brand opens the bundled PDF.
			ZenlelixHelp.Default.RequestHelp(BrandManager.BrandId == "CS" ? "https://tax.vendor.example/customer-agreement/" : "pdfs/license.pdf");
		}
		#endregion

		#region DownloadLicensesButton_Click
		private void DownloadLicensesButton_Click(object sender, EventArgs e)
		{
			// Closes the dialog before starting the download, so it isn't left open behind
			// whatever the download shows.
			this.Close();
			var appInfo = new PracticeApplicationInformation();
			Connect.DownloadInitialLicenses(appInfo, PracticeApplicationInformation.FirmId, PracticeApplicationInformation.FirmZip, PracticeApplicationInformation.ProductCodes, PracticeApplicationInformation.IsTrial, Connect.Language);
		}
		#endregion

		#region Static Methods

		/// <summary>
		/// Helper function to return DPI-adjusted value.
		/// </summary>
		/// <param name="control">The control whose graphics object will be used.</param>
		/// <param name="value">The value to convert.</param>
		/// <returns>The converted value.</returns>
		public static int ScaleValue(Control control, int value)
		{
		    using (var graphics = control.CreateGraphics())
		    {
		        // Multiplies by DpiX/96, so the result grows as DPI rises.
		        // At 96 DPI 60 stays 60; at 144 DPI it becomes Ceiling(90) = 90. Ceiling never
		        // rounds a nonzero fraction down to less space.
		        return (int)Math.Ceiling(value * (graphics.DpiX / 96d));
		    }
		}
		#endregion

	    public override void PerformTranslation()
	    {
	        base.PerformTranslation();

			this.Text = StringFormatter.Format(HelpStrings.HelpAboutForm_FormTitleText,
				BrandManager.GetProductName(Formatter.CurrentUICulture));

	        // Only the DPM brand gets extra height. It runs each time translation is performed, so
	        // each call adds the spacing again.
	        if (BrandManager.BrandId == "DPM")
	        {
		        var spacing = ScaleValue(this, GarrirelContactInfoHeight);
		        // Grows the client height together with the minimum size, so the form can't be
		        // shrunk back over the contact details.
		        this.ClientSize = new Size(this.ClientSize.Width, this.ClientSize.Height + spacing);
		        this.MinimumSize = new Size(MinimumSize.Width, MinimumSize.Height + spacing);
			}


		}
	}
	#endregion
}
