// Stand-in for the missing SmartBillForm, written from this program's calls (TimeExpenseView): splits the
// selected open amount into a billed amount and a carryover.
using System;
using System.Windows.Forms;

namespace TelveTro.Practice.Billing.DetailBilling
{
    public class SmartBillForm : Form
    {
        private readonly decimal _selected;
        /// <summary>
        /// The range spans all of decimal, so any amount, negative included, can be entered, shown
        /// to two places.
        /// </summary>
        private readonly NumericUpDown _billed = new NumericUpDown { DecimalPlaces = 2, Minimum = decimal.MinValue, Maximum = decimal.MaxValue, Dock = DockStyle.Top };
        private readonly Label _carryover = new Label { Dock = DockStyle.Top };

        public SmartBillForm(decimal selectedAmount)
        {
            _selected = selectedAmount;
            Text = BillingStrings.SmartBillForm_FormTitleText;
            FormBorderStyle = FormBorderStyle.FixedDialog; MinimizeBox = MaximizeBox = false; StartPosition = FormStartPosition.CenterParent;
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            // Docking runs from the last control added back to the first, so the selected-amount
            // label is topmost, then the billed label, the input and the carryover label, with OK
            // at the very bottom and Cancel just above it.
            Controls.AddRange(new Control[] { cancel, ok, _carryover, _billed,
                new Label { Text = BillingStrings.SmartBillForm_BilledLabelText, Dock = DockStyle.Top },
                new Label { Text = BillingStrings.SmartBillForm_SelectedAmountLabelText + " " + selectedAmount.ToString("N2"), Dock = DockStyle.Top } });
            AcceptButton = ok; CancelButton = cancel;
            // The value is set before the handler is attached, so the explicit ShowCarryOver call
            // is what fills the label at first, with a carryover of 0.00.
            _billed.Value = selectedAmount;
            _billed.ValueChanged += (s, e) => ShowCarryOver();
            ShowCarryOver();
        }

        public decimal Billed => _billed.Value;

        /// <summary>The part of the selected amount not billed now.</summary>
        public decimal CarryOver => _selected - _billed.Value;

        /// <summary>
        /// With 100.00 selected and 80.00 billed, the label shows 20.00; billing more than was
        /// selected gives a negative carryover.
        /// </summary>
        private void ShowCarryOver() => _carryover.Text = BillingStrings.SmartBillForm_CarryoverLabelText + " " + CarryOver.ToString("N2");
    }
}
