// Missing from the tree: written from this program's calls (ZenlelixTextBox, DateTextBox): the Windows Forms
// face of 017's CommonTextFormatter.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace TelveTro.Common {
    /// <summary>Formats and checks a text box's text while it is typed, by the rules of CommonTextFormatter.</summary>
    public class TextFormatter : CommonTextFormatter, ITextFormatter {
        public TextFormatter() {
        }

        public TextFormatter(IContainer container) : base(container) {
        }

        [DefaultValue(60)]
        public int TwoDigitYearCutoff { get; set; } = 60;

        public string FormatOnKeyDown(string value, KeyEventArgs e) {
            KeyCode code = e.KeyCode == Keys.Delete ? KeyCode.Delete : e.KeyCode == Keys.Back ? KeyCode.Back : KeyCode.NotOfInterest;
            bool handled = e.Handled;
            string result = FormatOnKeyDown(value, code, ref handled);
            e.Handled = handled;
            return result;
        }

        public string FormatOnKeyPress(string value, ref int selectionStart, int selectionLength, KeyPressEventArgs e) {
            bool handled = e.Handled;
            string result = FormatOnKeyPress(value, ref selectionStart, selectionLength, e.KeyChar, ref handled);
            e.Handled = handled;
            return result;
        }

        /// <summary>
        /// Month, day and year in the current culture's order, separated or as 6 or 8 digits
        /// (e.g. 013125 or 01312025 for January 31, 2025 in month-first cultures).
        /// </summary>
        public bool SplitDate(string value, out DateTime date) {
            date = DateTime.MinValue;
            if (string.IsNullOrWhiteSpace(value)) return false;
            string[] parts = Regex.Split(value.Trim(), @"[^0-9]+");
            if (parts.Length == 1) {
                string d = parts[0];
                if (d.Length != 6 && d.Length != 8) return false;
                parts = new[] { d.Substring(0, 2), d.Substring(2, 2), d.Substring(4) };
            }
            if (parts.Length != 3) return false;
            string pattern = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern.ToUpperInvariant();
            int m = pattern.IndexOf('M'), dd = pattern.IndexOf('D'), y = pattern.IndexOf('Y');
            int[] order = { m, dd, y };
            Array.Sort(order);
            int month = int.Parse(parts[Array.IndexOf(order, m)], CultureInfo.InvariantCulture);
            int day = int.Parse(parts[Array.IndexOf(order, dd)], CultureInfo.InvariantCulture);
            string yearText = parts[Array.IndexOf(order, y)];
            int year = int.Parse(yearText, CultureInfo.InvariantCulture);
            if (yearText.Length <= 2) year += year <= TwoDigitYearCutoff ? 2000 : 1900;
            if (month < 1 || month > 12 || year < 1 || year > 9999 || day < 1 || day > DateTime.DaysInMonth(year, month)) return false;
            date = new DateTime(year, month, day);
            return true;
        }
    }
}
