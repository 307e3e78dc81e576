// Written for the missing StatementOptionsForm (StatementsTabPageControl opens it) from the statement preferences
// that PrintInvoiceStatementPresenter.LoadStatementSelectionsByFilter reads.
using System;
using System.Data;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Practice.Reports;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Settings;

namespace TelveTro.Practice.Presentation.File
{
	/// <summary>
	/// Dialog of the statement selection options kept in the user's preferences: print with debit balances greater
	/// than an amount and older than a number of days, credit balances, zero balances with current activity; exclude
	/// clients with invoices. OK saves them through the presenter and reloads the preferences; the dialog then
	/// closes with DialogResult.OK, so the caller reloads its grid. A failed save keeps the dialog open.
	/// </summary>
	internal class StatementOptionsForm : Form
	{
		/// <summary>
		/// The presenter owns UserPreferencesData. The dialog reads and writes only the first row
		/// of its User_Preference table.
		/// </summary>
		private readonly PrintInvoiceStatementPresenter _presenter;
		private readonly CheckBox _debitBalances = new CheckBox { AutoSize = true };
		private readonly NumericUpDown _debitsOverBalance = new NumericUpDown { DecimalPlaces = 2, Maximum = 999999999999999m, Width = 110 };
		/// <summary>
		/// With the maximum capped at int.MaxValue, the (int) cast in OkButton_Click always fits.
		/// </summary>
		private readonly NumericUpDown _debitsOverAge = new NumericUpDown { Maximum = int.MaxValue, Width = 60 };
		private readonly CheckBox _credits = new CheckBox { AutoSize = true };
		private readonly CheckBox _zeroBalances = new CheckBox { AutoSize = true };
		private readonly CheckBox _clientsWithInvoices = new CheckBox { AutoSize = true };

		public StatementOptionsForm(PrintInvoiceStatementPresenter presenter)
		{
			// A null presenter fails here, before any control is built.
			_presenter = presenter ?? throw new ArgumentNullException(nameof(presenter));
			Text = Strings.StatementOptionsForm_Options;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;

			_debitBalances.Text = Strings.StatementOptionsForm_DebitBalances;
			_credits.Text = Strings.StatementOptionsForm_CreditBalances;
			_zeroBalances.Text = Strings.StatementOptionsForm_ZeroBalances;
			_clientsWithInvoices.Text = Strings.StatementOptionsForm_ClientsWithInvoices;
			// The amount and age boxes can be edited only while debit balances is checked.
			_debitBalances.CheckedChanged += (s, e) => _debitsOverBalance.Enabled = _debitsOverAge.Enabled = _debitBalances.Checked;

			var layout = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Padding = new Padding(9), Dock = DockStyle.Fill };
			var debits = new FlowLayoutPanel { AutoSize = true, WrapContents = false };
			debits.Controls.AddRange(new Control[] { _debitBalances, Label(Strings.StatementOptionsForm_GreaterThan), _debitsOverBalance,
				Label(Strings.StatementOptionsForm_OlderThan), _debitsOverAge });
			var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Dock = DockStyle.Fill };
			// Cancel closes the dialog through its DialogResult without writing anything. OK has
			// no DialogResult, so closing is left to OkButton_Click after a successful save.
			var cancel = new Button { Text = Strings.Cancel, DialogResult = DialogResult.Cancel, FlatStyle = FlatStyle.System };
			var ok = new Button { Text = Strings.OK, FlatStyle = FlatStyle.System };
			ok.Click += OkButton_Click;
			buttons.Controls.Add(cancel);
			buttons.Controls.Add(ok);
			layout.Controls.AddRange(new Control[] { Label(Strings.StatementOptionsForm_PrintWith), debits, _credits, _zeroBalances,
				Label(Strings.StatementOptionsForm_Exclude), _clientsWithInvoices, buttons });
			// Enter triggers OK and Esc triggers Cancel.
			AcceptButton = ok;
			CancelButton = cancel;
			Controls.Add(layout);
		}

		private DataRow PreferenceRow
		{
			// This requires the User_Preference table to hold at least one row; Rows[0] throws on
			// an empty table.
			get { return _presenter.UserPreferencesData.Tables["User_Preference"].Rows[0]; }
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (DesignMode)
			{
				return;
			}
			// The preferences are reloaded before the controls are filled from the row.
			_presenter.LoadUserPreferences();
			var row = PreferenceRow;
			_debitBalances.Checked = Flag(row, UserPreferenceEntity.StatementIncludeDebits);
			// A null amount shows as 0, and negatives are raised to 0; for example, a stored -5
			// shows as 0.
			_debitsOverBalance.Value = row.IsNull(UserPreferenceEntity.StatementIncludeDebitsOverBalance) ? 0m
				: Math.Max(0m, Convert.ToDecimal(row[UserPreferenceEntity.StatementIncludeDebitsOverBalance]));
			_debitsOverAge.Value = row.IsNull(UserPreferenceEntity.StatementIncludeDebitsOverAge) ? 0m
				: Math.Max(0m, Convert.ToDecimal(row[UserPreferenceEntity.StatementIncludeDebitsOverAge]));
			_credits.Checked = Flag(row, UserPreferenceEntity.StatementIncludeCredits);
			_zeroBalances.Checked = Flag(row, UserPreferenceEntity.StatementIncludeZeroBalanceWithCurrentActivity);
			_clientsWithInvoices.Checked = Flag(row, UserPreferenceEntity.StatementExcludeCurrentInvoiceActivityClients);
			// This is set again here because assigning false to an already unchecked box raises no
			// CheckedChanged event. Without it, the two boxes would stay enabled.
			_debitsOverBalance.Enabled = _debitsOverAge.Enabled = _debitBalances.Checked;
		}

		private void OkButton_Click(object sender, EventArgs e)
		{
			var row = PreferenceRow;
			row[UserPreferenceEntity.StatementIncludeDebits] = _debitBalances.Checked;
			// The amount is stored as a decimal and the age as an int.
			row[UserPreferenceEntity.StatementIncludeDebitsOverBalance] = _debitsOverBalance.Value;
			row[UserPreferenceEntity.StatementIncludeDebitsOverAge] = (int)_debitsOverAge.Value;
			row[UserPreferenceEntity.StatementIncludeCredits] = _credits.Checked;
			row[UserPreferenceEntity.StatementIncludeZeroBalanceWithCurrentActivity] = _zeroBalances.Checked;
			row[UserPreferenceEntity.StatementExcludeCurrentInvoiceActivityClients] = _clientsWithInvoices.Checked;
			// On failure, the first error of the preferences data set is shown. DialogResult is
			// left unset so the dialog stays open, and the row keeps the edited values for another
			// try.
			if (!_presenter.UpdateUserPreferences())
			{
				MessageBox.Show(this, _presenter.UserPreferencesData.GetFirstError(), BrandManager.GetProductName(Formatter.CurrentUICulture),
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			// The statement selection reads UserPreferences.Instance, so it must see the saved values.
			UserPreferences.Instance.Refresh();
			// Setting DialogResult closes the modal dialog and returns OK to the caller.
			DialogResult = DialogResult.OK;
		}

		private static bool Flag(DataRow row, string column)
		{
			// DBNull counts as false; any other value must be a bool for the cast to succeed.
			return !row.IsNull(column) && (bool)row[column];
		}

		private static Label Label(string text)
		{
			return new Label { Text = text, AutoSize = true, Anchor = AnchorStyles.Left };
		}
	}
}
