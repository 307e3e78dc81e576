/*
 * Lets the user turn trial licenses for the project, client and staff management products on or
 * off. OnLoad reads the license from the current data service. Each check box is enabled only for
 * a product that is a trial, and checked only when that trial is also enabled. The OK handler
 * compares each trial product's enabled state with its check box, then creates or deletes that
 * trial license where they differ. It shows a localized message for each change and then sets the
 * hosting form's DialogResult to OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Services;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.License;
using Infragistics.Win.UltraWinEditors;

namespace TelveTro.Practice.Presentation.Help
{
	/// 
	/// A user control for configuring the trial licenses.
	/// 
	
	[NoZenlelixHelp("Help not necessary")]
	public class TrialLicensesScreen : ApplicationScreenBase
	{

		#region Private Fields

		private CaptionUltraCheckEditor _projectManagementUltraCheckEditor;
		private CaptionUltraCheckEditor _clientManagementUltraCheckEditor;
		private CaptionUltraCheckEditor _staffManagementUltraCheckEditor;
		private FlowLayoutPanel flowLayoutPanel1;
		private TableLayoutPanel tableLayoutPanel1;
		private CaptionLabel _lblMessage;
		private Button _cancelButton;
		private Button _okButton;

		#endregion Private Fields
		#region Public Constructors

		public TrialLicensesScreen()
		{
			InitializeComponent();
		}

		#endregion Public Constructors
		#region Protected Methods

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Form wiring and license reading happen only at run time, not in the designer.
			if (!DesignMode)
			{

				var form = FindForm();

				// Registering the buttons on the hosting form makes Enter click OK and Escape
				// click Cancel; if there is no form, the screen still loads.
				if (form != null)
				{
					form.CancelButton = _cancelButton;
					form.AcceptButton = _okButton;
				}

				// For example, a trial product that is currently disabled gives an enabled,
				// unchecked box; a product that is not a trial gives a disabled, unchecked box
				// whatever its enabled state.
				PracticeLicenseData license = ServiceManager.CurrentDataService.License;

				_projectManagementUltraCheckEditor.Enabled = license.IsProjectManagementTrial;
				_projectManagementUltraCheckEditor.Checked = license.IsProjectManagementTrial &&
					license.IsProjectManagementEnabled;

			    _clientManagementUltraCheckEditor.Enabled = license.IsClientManagementTrial;
				_clientManagementUltraCheckEditor.Checked = license.IsClientManagementTrial &&
					license.IsClientManagementEnabled;

			    _staffManagementUltraCheckEditor.Enabled = license.IsStaffManagementTrial;
				_staffManagementUltraCheckEditor.Checked = license.IsStaffManagementTrial &&
					license.IsStaffManagementEnabled;
			}
		}

		#endregion Protected Methods

		/// <summary>
		/// The chosen template has a {0} placeholder, which the OK handler fills with the
		/// application name.
		/// </summary>
		private static string GetClickMessageTemplateString(bool enabled)
		{
			if (!enabled)
				return HelpStrings.TrialLicensesScreen_OKButtonClick_DisableMessage;
			else
				return HelpStrings.TrialLicensesScreen_OKButtonClick_EnableMessage;
		}
		#region Private Methods

		/// <summary>
		/// Each product is checked against the license as read now, not as it was at load, and is
		/// handled in its own try block, so one failure does not stop the others.
		/// </summary>
		private void _okButton_Click(object sender, EventArgs e)
		{
			string appName = BrandManager.GetProductName(Formatter.CurrentUICulture);

			// Only a trial whose check box disagrees with its enabled state is touched: checked
			// creates a trial license and unchecked deletes it. For example, an enabled trial left
			// unchecked is deleted and reported as disabled.
			if (ServiceManager.CurrentDataService.License.IsProjectManagementTrial && ServiceManager.CurrentDataService.License.IsProjectManagementEnabled != _projectManagementUltraCheckEditor.Checked)
			{
				try
				{
					LicenseService licenseService = PracticeLicenseService.CreateLicenseService();

					if (_projectManagementUltraCheckEditor.Checked)
						licenseService.CreateTrialLicense(PracticeProductInformation.ProjectManagementProductCode);
					else
						licenseService.Delete(PracticeProductInformation.ProjectManagementProductCode);
				    var templateString = GetClickMessageTemplateString(_projectManagementUltraCheckEditor.Checked);
				    var finalTranslatedString = StringFormatter.Format(templateString, new []{appName});
				    MessageBox.Show(this, finalTranslatedString, appName);
				}
				catch (Exception ex)
				{
					// A failure shows only the exception text and moves on to the next product.
					MessageBox.Show(this, ex.Message);
				}
			}

			if (ServiceManager.CurrentDataService.License.IsClientManagementTrial && ServiceManager.CurrentDataService.License.IsClientManagementEnabled != _clientManagementUltraCheckEditor.Checked)
			{
				try
				{
					LicenseService licenseService = PracticeLicenseService.CreateLicenseService();

					if (_clientManagementUltraCheckEditor.Checked)
						licenseService.CreateTrialLicense(PracticeProductInformation.ClientManagementProductCode);
					else
						licenseService.Delete(PracticeProductInformation.ClientManagementProductCode);
				    var templateString = GetClickMessageTemplateString(_clientManagementUltraCheckEditor.Checked);
				    var finalTranslatedString = StringFormatter.Format(templateString, new[] { appName });
					MessageBox.Show(this, finalTranslatedString, appName);
				}
				catch (Exception ex)
				{
					MessageBox.Show(this, ex.Message);
				}
			}

			if (ServiceManager.CurrentDataService.License.IsStaffManagementTrial && ServiceManager.CurrentDataService.License.IsStaffManagementEnabled != _staffManagementUltraCheckEditor.Checked)
			{
				try
				{
					LicenseService licenseService = PracticeLicenseService.CreateLicenseService();

					if (_staffManagementUltraCheckEditor.Checked)
						licenseService.CreateTrialLicense(PracticeProductInformation.StaffManagementProductCode);
					else
						licenseService.Delete(PracticeProductInformation.StaffManagementProductCode);
				    var templateString = GetClickMessageTemplateString(_staffManagementUltraCheckEditor.Checked);
				    var finalTranslatedString = StringFormatter.Format(templateString, new[] { appName });
					MessageBox.Show(this, finalTranslatedString, appName);
				}
				catch (Exception ex)
				{
					MessageBox.Show(this, ex.Message);
				}
			}

			// OK is returned even if some changes failed; on a modally shown form, setting it
			// closes the dialog.
			Form form = FindForm();

			if (form != null)
				form.DialogResult = DialogResult.OK;
		}

		public override void PerformTranslation()
		{
			base.PerformTranslation();
			_lblMessage.Text = HelpStrings.TrialLicensesScreen_MessageLabelText;
			// Check box captions are the product names for the current UI culture, for the same
			// product codes the OK handler changes.
			_projectManagementUltraCheckEditor.Text = PracticeProductInformation.GetProductName(PracticeProductInformation.ProjectManagementProductCode, Formatter.CurrentUICulture);
			_clientManagementUltraCheckEditor.Text = PracticeProductInformation.GetProductName(PracticeProductInformation.ClientManagementProductCode, Formatter.CurrentUICulture);
			_staffManagementUltraCheckEditor.Text = PracticeProductInformation.GetProductName(PracticeProductInformation.StaffManagementProductCode, Formatter.CurrentUICulture);

			_cancelButton.Text = Strings.Cancel;
			_okButton.Text = Strings.OK;
		}

		/// <summary>
		/// Five columns: 8-pixel edges around two 50% columns that center the auto-sized check box
		/// column. Seven rows: the message row takes the spare height above three 28-pixel check
		/// box rows, a 15-pixel gap and a 32-pixel button row. Buttons flow right to left, so
		/// Cancel sits far right with OK beside it.
		/// </summary>
		private void InitializeComponent()
		{
			
			_projectManagementUltraCheckEditor = new CaptionUltraCheckEditor();
			_clientManagementUltraCheckEditor = new CaptionUltraCheckEditor();
			_staffManagementUltraCheckEditor = new CaptionUltraCheckEditor();
			flowLayoutPanel1 = new FlowLayoutPanel();
			_cancelButton = new Button();
			_okButton = new Button();
			tableLayoutPanel1 = new TableLayoutPanel();
			_lblMessage = new CaptionLabel();
			((System.ComponentModel.ISupportInitialize)(_projectManagementUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_clientManagementUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_staffManagementUltraCheckEditor)).BeginInit();
			flowLayoutPanel1.SuspendLayout();
			tableLayoutPanel1.SuspendLayout();
			SuspendLayout();
			// 
			// _projectManagementUltraCheckEditor
			// 
			_projectManagementUltraCheckEditor.AutoSize = true;
			_projectManagementUltraCheckEditor.Dock = DockStyle.Fill;
			_projectManagementUltraCheckEditor.Location = new Point(36, 68);
			_projectManagementUltraCheckEditor.Name = "_projectManagementUltraCheckEditor";
			_projectManagementUltraCheckEditor.Size = new Size(213, 22);
			_projectManagementUltraCheckEditor.TabIndex = 1;
			// 
			// _clientManagementUltraCheckEditor
			// 
			_clientManagementUltraCheckEditor.AutoSize = true;
			_clientManagementUltraCheckEditor.Dock = DockStyle.Fill;
			_clientManagementUltraCheckEditor.Location = new Point(36, 96);
			_clientManagementUltraCheckEditor.Name = "_clientManagementUltraCheckEditor";
			_clientManagementUltraCheckEditor.Size = new Size(213, 22);
			_clientManagementUltraCheckEditor.TabIndex = 2;
			// 
			// _staffManagementUltraCheckEditor
			// 
			_staffManagementUltraCheckEditor.AutoSize = true;
			_staffManagementUltraCheckEditor.Dock = DockStyle.Fill;
			_staffManagementUltraCheckEditor.Location = new Point(36, 124);
			_staffManagementUltraCheckEditor.Margin = new Padding(3, 3, 3, 0);
			_staffManagementUltraCheckEditor.Name = "_staffManagementUltraCheckEditor";
			_staffManagementUltraCheckEditor.Size = new Size(213, 25);
			_staffManagementUltraCheckEditor.TabIndex = 3;
			// 
			// flowLayoutPanel1
			// 
			flowLayoutPanel1.AutoSize = true;
			flowLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			tableLayoutPanel1.SetColumnSpan(flowLayoutPanel1, 3);
			flowLayoutPanel1.Controls.Add(_cancelButton);
			flowLayoutPanel1.Controls.Add(_okButton);
			flowLayoutPanel1.Dock = DockStyle.Bottom;
			flowLayoutPanel1.FlowDirection = FlowDirection.RightToLeft;
			flowLayoutPanel1.Location = new Point(11, 167);
			flowLayoutPanel1.Margin = new Padding(3, 0, 0, 3);
			flowLayoutPanel1.Name = "flowLayoutPanel1";
			flowLayoutPanel1.Size = new Size(266, 26);
			flowLayoutPanel1.TabIndex = 7;
			// 
			// _cancelButton
			// 
			_cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			_cancelButton.AutoSize = true;
			_cancelButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			_cancelButton.FlatStyle = FlatStyle.System;
			_cancelButton.Location = new Point(188, 0);
			_cancelButton.Margin = new Padding(3, 0, 3, 3);
			_cancelButton.MinimumSize = new Size(75, 23);
			_cancelButton.Name = "_cancelButton";
			_cancelButton.Size = new Size(75, 23);
			_cancelButton.TabIndex = 1;
			// 
			// _okButton
			// 
			_okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			_okButton.AutoSize = true;
			_okButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			_okButton.FlatStyle = FlatStyle.System;
			_okButton.Location = new Point(107, 0);
			_okButton.Margin = new Padding(3, 0, 3, 3);
			_okButton.MinimumSize = new Size(75, 23);
			_okButton.Name = "_okButton";
			_okButton.Size = new Size(75, 23);
			_okButton.TabIndex = 0;
			_okButton.Click += new EventHandler(_okButton_Click);
			// 
			// tableLayoutPanel1
			// 
			tableLayoutPanel1.ColumnCount = 5;
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 8F));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 8F));
			tableLayoutPanel1.Controls.Add(flowLayoutPanel1, 1, 6);
			tableLayoutPanel1.Controls.Add(_staffManagementUltraCheckEditor, 2, 4);
			tableLayoutPanel1.Controls.Add(_lblMessage, 1, 1);
			tableLayoutPanel1.Controls.Add(_clientManagementUltraCheckEditor, 2, 3);
			tableLayoutPanel1.Controls.Add(_projectManagementUltraCheckEditor, 2, 2);
			tableLayoutPanel1.Dock = DockStyle.Fill;
			tableLayoutPanel1.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
			tableLayoutPanel1.Location = new Point(0, 0);
			tableLayoutPanel1.Name = "tableLayoutPanel1";
			tableLayoutPanel1.Padding = new Padding(0, 0, 0, 6);
			tableLayoutPanel1.RowCount = 7;
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 8F));
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 15F));
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 32F));
			tableLayoutPanel1.Size = new Size(286, 202);
			tableLayoutPanel1.TabIndex = 0;
			// 
			// _lblMessage
			// 
			_lblMessage.AddColon = false;
			_lblMessage.AutoSize = true;
			tableLayoutPanel1.SetColumnSpan(_lblMessage, 3);
			_lblMessage.Dock = DockStyle.Fill;
			_lblMessage.Location = new Point(11, 11);
			_lblMessage.Margin = new Padding(3, 3, 0, 3);
			_lblMessage.Name = "_lblMessage";
			_lblMessage.Size = new Size(266, 51);
			_lblMessage.TabIndex = 0;
			_lblMessage.TextAlign = ContentAlignment.TopLeft;
			// 
			// TrialLicensesScreen
			// 
			AutoScaleMode = AutoScaleMode.None;
			Controls.Add(tableLayoutPanel1);
			Margin = new Padding(0);
			Name = "TrialLicensesScreen";
			Size = new Size(286, 202);
			((System.ComponentModel.ISupportInitialize)(_projectManagementUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_clientManagementUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_staffManagementUltraCheckEditor)).EndInit();
			flowLayoutPanel1.ResumeLayout(false);
			flowLayoutPanel1.PerformLayout();
			tableLayoutPanel1.ResumeLayout(false);
			tableLayoutPanel1.PerformLayout();
			ResumeLayout(false);
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		#endregion Private Methods
	}
}
