/*
 * Builds a formula that prints a report date in a chosen format. The user picks a date variable
 * from a fixed list and a format from a list or by typing one. A preview of today's date in that
 * format updates as the format text changes. FormulaText combines the two choices, and the dialog
 * will not close with OK while the formula is empty.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace TelveTro.Practice.Controls.VariableText
{
    /// <summary>
    /// Picks a report date (invoice date, period begin/end, ...) and a display format and gives the
    /// formula that prints it, e.g. "[Date Format(Report Date, MM/dd/yyyy)]".
    /// </summary>
    public class InsertVariableDateForm : Form
    {
        /// <summary>
        /// DropDownList allows only the listed dates.
        /// </summary>
        private readonly ComboBox _dateCombo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 260 };
        /// <summary>
        /// DropDown lets the user type a custom format as well as pick a listed one.
        /// </summary>
        private readonly ComboBox _formatCombo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDown, Width = 260 };
        private readonly Label _previewLabel = new Label { AutoSize = true };
        private readonly ErrorProvider _errorProvider = new ErrorProvider();

        /// <summary>The date formats offered, the culture's own short and long patterns first.</summary>
        public static IEnumerable<string> DateFormats
        {
            get
            {
                var info = CultureInfo.CurrentCulture.DateTimeFormat;
                // Distinct drops repeats, so a culture whose short pattern is "M/d/yyyy" does not
                // list it twice.
                return new[] { info.ShortDatePattern, info.LongDatePattern, "MM/dd/yyyy", "M/d/yyyy", "MMMM d, yyyy", "MMM d, yyyy", "dd-MMM-yyyy", "yyyy-MM-dd", "MMMM yyyy", "yyyy" }.Distinct();
            }
        }

        /// <summary>The dates offered: display text and the report variable that gives the date.</summary>
        public static IList<KeyValuePair<string, string>> Dates
        {
            get
            {
                // A new array is built on every read. The argument is the period offset: 0 is the
                // current period and -1 is the prior one.
                return new[]
                {
                    new KeyValuePair<string, string>(ControlStrings.InsertVariableDateForm_InvoiceDateFormulaDescription, "Report Date"),
                    new KeyValuePair<string, string>(ControlStrings.InsertVariableDateForm_PeriodBeginDateFormulaDescription, "Report Date Period Start(0)"),
                    new KeyValuePair<string, string>(ControlStrings.InsertVariableDateForm_PeriodEndDateFormulaDescription, "Report Date Period End(0)"),
                    new KeyValuePair<string, string>(ControlStrings.InsertVariableDateForm_PriorPeriodBeginDateFormulaDescription, "Report Date Period Start(-1)"),
                    new KeyValuePair<string, string>(ControlStrings.InsertVariableDateForm_PriorPeriodEndDateFormulaDescription, "Report Date Period End(-1)"),
                    new KeyValuePair<string, string>(ControlStrings.InsertVariableDateForm_FirmYearEndDateFormulaDescription, "Firm Current Year End Date"),
                    new KeyValuePair<string, string>(ControlStrings.InsertVariableDateForm_ClientFiscalYearEndDateFormulaDescription, "Client Fiscal Year End Date"),
                };
            }
        }

        public InsertVariableDateForm()
        {
            Text = ControlStrings.InsertVariableDateForm_Title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            // With two columns, controls fill row by row, so each label is followed by its own
            // control on the same row.
            var layout = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Dock = DockStyle.Fill, Padding = new Padding(8) };
            layout.Controls.Add(new Label { Text = ControlStrings.InsertVariableDateForm_DatesLabelText, AutoSize = true });
            layout.Controls.Add(_dateCombo);
            layout.Controls.Add(new Label { Text = ControlStrings.InsertVariableDateForm_FormatLabelText, AutoSize = true });
            layout.Controls.Add(_formatCombo);
            layout.Controls.Add(new Label { Text = ControlStrings.InsertVariableDateForm_FormatPreviewLabelText, AutoSize = true });
            layout.Controls.Add(_previewLabel);
            var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Dock = DockStyle.Fill };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            layout.Controls.Add(buttons);
            // The buttons span both columns so they sit on their own row under the pairs.
            layout.SetColumnSpan(buttons, 2);
            Controls.Add(layout);
            AcceptButton = ok;
            CancelButton = cancel;
            // Key supplies the display text and Value makes SelectedValue the variable name. Both
            // are set before DataSource so the binding uses them from the start.
            _dateCombo.DisplayMember = "Key";
            _dateCombo.ValueMember = "Value";
            _dateCombo.DataSource = Dates;
            // AddRange takes object[], so the strings are cast first.
            _formatCombo.Items.AddRange(DateFormats.Cast<object>().ToArray());
            // Selects the culture's short pattern, so the form opens with a usable format.
            _formatCombo.SelectedIndex = 0;
            // Text changes both when the user types and when a listed item is picked, so the
            // preview follows either.
            _formatCombo.TextChanged += (s, e) => ShowPreview();
            // The handler was attached after the initial selection, so the first preview is drawn
            // here.
            ShowPreview();
        }

        /// <summary>The chosen report variable, e.g. "Report Date".</summary>
        public string SelectedDateVariable
        {
            // Null when nothing is selected.
            get { return _dateCombo.SelectedValue as string; }
            set { _dateCombo.SelectedValue = value; }
        }

        /// <summary>The chosen format, e.g. "MM/dd/yyyy".</summary>
        public string SelectedFormat
        {
            // Reads Text rather than the selected item, so a typed custom format counts.
            get { return _formatCombo.Text; }
            set { _formatCombo.Text = value; }
        }

        /// <summary>The formula for the chosen date and format; empty while either is missing.</summary>
        public string FormulaText
        {
            get
            {
                // A format of only spaces counts as missing.
                if (string.IsNullOrEmpty(SelectedDateVariable) || string.IsNullOrWhiteSpace(SelectedFormat))
                    return string.Empty;
                // Example: "Report Date Period End(-1)" with " yyyy " gives "[Date Format(Report
                // Date Period End(-1), yyyy)]".
                return "[Date Format(" + SelectedDateVariable + ", " + SelectedFormat.Trim() + ")]";
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Only an OK close is checked, so Cancel always closes. The error is shown beside the
            // format box even when the date is what is missing.
            if (DialogResult == DialogResult.OK && FormulaText.Length == 0)
            {
                _errorProvider.SetError(_formatCombo, ControlStrings.InsertVariableDateForm_SelectFormulaPrompt);
                e.Cancel = true;
            }
            base.OnFormClosing(e);
        }

        private void ShowPreview()
        {
            try
            {
                // An empty format shows the culture's default date and time text, not an error.
                _previewLabel.Text = DateTime.Today.ToString(SelectedFormat, CultureInfo.CurrentCulture);
            }
            catch (FormatException)
            {
                // An invalid format clears the preview instead of letting the exception escape the
                // TextChanged handler.
                _previewLabel.Text = string.Empty;
            }
        }
    }
}
