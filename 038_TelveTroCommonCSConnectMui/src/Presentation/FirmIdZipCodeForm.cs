/*
 * A modal dialog that collects a firm ID and an office zip or postal code. The constructor lays
 * out the instructions, two labelled text boxes and a button row in a table, and
 * PerformTranslation fills in every caption. Next checks IsComplete and closes the form with OK
 * only when at least one trimmed entry is non-empty. Cancel and Escape close the form with Cancel
 * through the button's DialogResult. Callers read the trimmed FirmId and ZipCode after an OK
 * result.
 */
using System;
using System.Windows.Forms;

using TelveTro.Common.Controls;

namespace TelveTro.Common.CSConnectMui.Presentation
{
	/// <summary>
	/// Asks for the firm ID and the office zip or postal code before initial licences are requested
	/// (brands other than CS). Next is refused until at least one of the two is filled in.
	/// </summary>
	public class FirmIdZipCodeForm : JalsaLiaForm
	{
		private readonly Label _lblInstructions = new Label();
		private readonly Label _lblFirmId = new Label();
		private readonly Label _lblZipCode = new Label();
		private readonly TextBox _txtFirmId = new TextBox();
		private readonly TextBox _txtZipCode = new TextBox();
		private readonly Button _btnNext = new Button();
		private readonly Button _btnCancel = new Button();

		public FirmIdZipCodeForm()
		{
			// Four rows hold the instructions, the firm ID, the zip code and the buttons; the
			// first and last rows span both columns.
			TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 4, Padding = new Padding(8) };
			_lblInstructions.AutoSize = true;
			// A height of 0 leaves the height unlimited, so the auto-sized instructions wrap at
			// 360 pixels and grow downward.
			_lblInstructions.MaximumSize = new System.Drawing.Size(360, 0);
			layout.Controls.Add(_lblInstructions, 0, 0);
			layout.SetColumnSpan(_lblInstructions, 2);
			_lblFirmId.AutoSize = _lblZipCode.AutoSize = true;
			_txtFirmId.Width = _txtZipCode.Width = 200;
			layout.Controls.Add(_lblFirmId, 0, 1);
			layout.Controls.Add(_txtFirmId, 1, 1);
			layout.Controls.Add(_lblZipCode, 0, 2);
			layout.Controls.Add(_txtZipCode, 1, 2);
			// With right-to-left flow the first button added (Cancel) sits at the far right and
			// Next sits to its left.
			FlowLayoutPanel buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill, AutoSize = true };
			// Cancel closes the dialog through its DialogResult without a handler. Next has no
			// DialogResult, so its click handler can keep the form open.
			_btnCancel.DialogResult = DialogResult.Cancel;
			_btnNext.Click += NextButton_Click;
			buttons.Controls.Add(_btnCancel);
			buttons.Controls.Add(_btnNext);
			layout.Controls.Add(buttons, 0, 3);
			layout.SetColumnSpan(buttons, 2);
			Controls.Add(layout);
			// Pressing Enter clicks Next, so the keyboard path runs the same completeness check as
			// the mouse.
			AcceptButton = _btnNext;
			CancelButton = _btnCancel;
			ClientSize = new System.Drawing.Size(390, 190);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
		}

		public string FirmId
		{
			// Both getters trim, so an entry of only spaces counts as empty for IsComplete. Both
			// setters turn null into empty text.
			get { return _txtFirmId.Text.Trim(); }
			set { _txtFirmId.Text = value ?? string.Empty; }
		}

		public string ZipCode
		{
			get { return _txtZipCode.Text.Trim(); }
			set { _txtZipCode.Text = value ?? string.Empty; }
		}

		/// <summary>True when the entries may be sent: a firm ID or a zip code is given.</summary>
		public bool IsComplete => FirmId.Length > 0 || ZipCode.Length > 0;

		public override void PerformTranslation()
		{
			base.PerformTranslation();
			Text = CSConnectStrings.FirmIdZipCodeForm_DialogTitle;
			_lblInstructions.Text = CSConnectStrings.FirmIdZipCodeForm_Instructions;
			_lblFirmId.Text = CSConnectStrings.FirmIdZipCodeForm_FirmId;
			// The caption is looked up by its key name in the resource manager, using the same
			// culture as the other captions.
			_lblZipCode.Text = CSConnectStrings.ResourceManager.GetString("FirmIdZipCodeForm_ZipCode", CSConnectStrings.Culture);
			_btnNext.Text = CSConnectStrings.FirmIdZipCodeForm_NextButtonText;
			_btnCancel.Text = ControlStrings.Dialog_Cancel_Button;
		}

		/// <summary>
		/// For example, a firm ID of three spaces and an empty zip both trim to empty, so the
		/// warning shows and the dialog stays open. An empty firm ID with zip 12345 passes and
		/// closes the modal form with OK.
		/// </summary>
		private void NextButton_Click(object sender, EventArgs e)
		{
			if (!IsComplete)
			{
				MessageBox.Show(this, CSConnectStrings.FirmIdZipCodeForm_Error_FirmIdPostalCodeRequired, Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			DialogResult = DialogResult.OK;
		}
	}
}
