// Written for the missing ExportOptionsForm (ExportGLEntryView opens it) from IExportOptionsView and ExportOptionsPresenter.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.File.Export.GL
{
	/// <summary>
	/// Dialog of the GL export options: accounting method, bill amount and tax bases, and the GL account of each
	/// entry kind. ShowView loads the stored options and shows the dialog; OK saves them and sets OptionsModified.
	/// </summary>
	public class ExportOptionsForm : Form, IExportOptionsView
	{
		/// <summary>
		/// Table name passed to GetCaption with each column name to find that field's caption; the
		/// same column names are the keys of _fields.
		/// </summary>
		private const string OptionTable = "GL_Entry_Export_Option";
		private readonly TableLayoutPanel _layout = new TableLayoutPanel();
		/// <summary>
		/// Field controls by option column name. The four method and basis fields are ComboBoxes
		/// and the ten GL accounts are TextBoxes; the typed properties cast to these.
		/// </summary>
		private readonly Dictionary<string, Control> _fields = new Dictionary<string, Control>();
		private readonly ExportOptionsPresenter _presenter;
		private bool _optionsModified;

		/// <summary>
		/// Uses a new ExportGLEntryService, while the other constructor takes any
		/// IExportGLEntryService.
		/// </summary>
		public ExportOptionsForm() : this(new ExportGLEntryService()) { }

		public ExportOptionsForm(IExportGLEntryService service)
		{
			Text = Strings.ExportOptionsForm_Options;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			_layout.ColumnCount = 2;
			_layout.AutoSize = true;
			_layout.Padding = new Padding(9);
			_layout.Dock = DockStyle.Fill;
			// Each header and row takes the next row through RowCount++, so rows follow the call
			// order: header 0, combos 1 to 4, header 5, account boxes 6 to 15, buttons 16.
			AddHeader(Strings.ExportOptionsForm_GLInformation);
			AddCombo("gl_entry_export_accounting_method_KEY", typeof(GLEntryExportAccountingMethod));
			AddCombo("time_expense__gl_entry_export_bill_amount_basis_KEY", typeof(GLEntryExportBillAmountBasis));
			AddCombo("progress_bill__gl_entry_export_bill_amount_basis_KEY", typeof(GLEntryExportBillAmountBasis));
			AddCombo("gl_entry_export_tax_basis_KEY", typeof(GLEntryExportTaxBasis));
			AddHeader(Strings.ExportOptionsForm_GLAccountAssignments);
			foreach (string column in new[] { "time_expense_gl_account", "progress_bill_gl_account", "tax_gl_account", "receipts_gl_account",
				"unapplied_receipts_gl_account", "accounts_receivable_gl_account", "service_charges_gl_account", "credit_memos_gl_account",
				"debit_memos_gl_account", "write_off_gl_account" })
			{
				AddRow(column, new TextBox { Width = 160 });
			}
			// Right-to-left flow with Cancel added first puts Cancel at the right edge and OK to
			// its left.
			var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Dock = DockStyle.Fill };
			var cancel = new Button { Text = Strings.Cancel, DialogResult = DialogResult.Cancel, FlatStyle = FlatStyle.System };
			var ok = new Button { Text = Strings.OK, DialogResult = DialogResult.OK, FlatStyle = FlatStyle.System };
			buttons.Controls.Add(cancel);
			buttons.Controls.Add(ok);
			_layout.Controls.Add(buttons, 0, _layout.RowCount++);
			_layout.SetColumnSpan(buttons, 2);
			AcceptButton = ok;
			CancelButton = cancel;
			Controls.Add(_layout);
			// The presenter is built last and receives the finished form together with the
			// service.
			_presenter = new ExportOptionsPresenter(this, service);
		}

		public event EventHandler LoadView;
		public event EventHandler SaveOptions;

		public bool OptionsModified { get { return _optionsModified; } }

		/// <summary>
		/// LoadView is raised before the dialog opens so the fields show the stored options. Only
		/// OK raises SaveOptions and then sets the flag; Cancel, Escape or closing the window does
		/// neither. Once an OK has happened, OptionsModified stays true for the life of this form.
		/// </summary>
		public void ShowView()
		{
			LoadView?.Invoke(this, EventArgs.Empty);
			if (ShowDialog(Form.ActiveForm) == DialogResult.OK)
			{
				SaveOptions?.Invoke(this, EventArgs.Empty);
				_optionsModified = true;
			}
		}

		public void HideView() { Hide(); }

		public GLEntryExportAccountingMethod AccountingMethod
		{
			// The cast holds because Selected returns a value of the enum type the combo was
			// filled with.
			get { return (GLEntryExportAccountingMethod)Selected("gl_entry_export_accounting_method_KEY"); }
			set { Select("gl_entry_export_accounting_method_KEY", value); }
		}

		public GLEntryExportBillAmountBasis TimeExpenseBasis
		{
			get { return (GLEntryExportBillAmountBasis)Selected("time_expense__gl_entry_export_bill_amount_basis_KEY"); }
			set { Select("time_expense__gl_entry_export_bill_amount_basis_KEY", value); }
		}

		public GLEntryExportBillAmountBasis ProgressBillBasis
		{
			get { return (GLEntryExportBillAmountBasis)Selected("progress_bill__gl_entry_export_bill_amount_basis_KEY"); }
			set { Select("progress_bill__gl_entry_export_bill_amount_basis_KEY", value); }
		}

		public GLEntryExportTaxBasis TaxBasis
		{
			get { return (GLEntryExportTaxBasis)Selected("gl_entry_export_tax_basis_KEY"); }
			set { Select("gl_entry_export_tax_basis_KEY", value); }
		}

		/// <summary>
		/// Account numbers are read and written exactly as typed, with no trimming or checks here.
		/// </summary>
		public string TimeExpenseAccountNumber { get { return _fields["time_expense_gl_account"].Text; } set { _fields["time_expense_gl_account"].Text = value; } }
		public string ProgressBillAccountNumber { get { return _fields["progress_bill_gl_account"].Text; } set { _fields["progress_bill_gl_account"].Text = value; } }
		public string TaxAccountNumber { get { return _fields["tax_gl_account"].Text; } set { _fields["tax_gl_account"].Text = value; } }
		public string ReceiptsAccountNumber { get { return _fields["receipts_gl_account"].Text; } set { _fields["receipts_gl_account"].Text = value; } }
		public string UnappliedReceiptsAccountNumber { get { return _fields["unapplied_receipts_gl_account"].Text; } set { _fields["unapplied_receipts_gl_account"].Text = value; } }
		public string AccountsReceivableAccountNumber { get { return _fields["accounts_receivable_gl_account"].Text; } set { _fields["accounts_receivable_gl_account"].Text = value; } }
		public string ServiceChargesAccountNumber { get { return _fields["service_charges_gl_account"].Text; } set { _fields["service_charges_gl_account"].Text = value; } }
		public string CreditMemosAccountNumber { get { return _fields["credit_memos_gl_account"].Text; } set { _fields["credit_memos_gl_account"].Text = value; } }
		public string DebitMemosAccountNumber { get { return _fields["debit_memos_gl_account"].Text; } set { _fields["debit_memos_gl_account"].Text = value; } }
		public string WriteOffsAccountNumber { get { return _fields["write_off_gl_account"].Text; } set { _fields["write_off_gl_account"].Text = value; } }

		private sealed class EnumItem
		{
			public Enum Value;
			/// <summary>
			/// The combo shows ToString, so each item appears as its enum's translated description
			/// while Value keeps the enum itself.
			/// </summary>
			public override string ToString() { return Value.GetTranslatedEnumDescription(); }
		}

		private void AddHeader(string text)
		{
			var label = new Label { Text = text, AutoSize = true, Font = new System.Drawing.Font(Font, System.Drawing.FontStyle.Bold) };
			_layout.Controls.Add(label, 0, _layout.RowCount++);
			_layout.SetColumnSpan(label, 2);
		}

		private void AddCombo(string column, Type enumType)
		{
			var combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };
			// Items follow the order Enum.GetValues returns, which is sorted by underlying value.
			foreach (Enum value in Enum.GetValues(enumType))
			{
				combo.Items.Add(new EnumItem { Value = value });
			}
			AddRow(column, combo);
		}

		private void AddRow(string column, Control field)
		{
			int row = _layout.RowCount++;
			_layout.Controls.Add(new Label { Text = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, OptionTable, column), AutoSize = true, Anchor = AnchorStyles.Left }, 0, row);
			_layout.Controls.Add(field, 1, row);
			_fields[column] = field;
		}

		private Enum Selected(string column)
		{
			var item = ((ComboBox)_fields[column]).SelectedItem as EnumItem;
			// With nothing selected, this falls back to the value numbered 1 of the combo's enum
			// type, taken from the first item's type. That needs at least one item; otherwise
			// Items[0] throws.
			return item != null ? item.Value : (Enum)Enum.ToObject(((EnumItem)((ComboBox)_fields[column]).Items[0]).Value.GetType(), 1);
		}

		private void Select(string column, Enum value)
		{
			var combo = (ComboBox)_fields[column];
			// Compares with Enum.Equals, which needs the same enum type and value; if no item
			// matches, the current selection stays.
			foreach (EnumItem item in combo.Items)
			{
				if (item.Value.Equals(value))
				{
					combo.SelectedItem = item;
				}
			}
		}
	}
}
