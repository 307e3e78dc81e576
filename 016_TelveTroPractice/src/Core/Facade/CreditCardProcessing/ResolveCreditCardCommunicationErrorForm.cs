/*
 * Asks the user how an electronic payment whose reply was lost ended, and returns the answer as a
 * nullable status. The constructor builds the whole dialog in code: a line naming the transaction
 * type (ACH or credit card), the order number, an explanation, four radio buttons and an OK/Cancel
 * row, all in one top-down flow panel. StatusSelected reads the radio buttons each time it is
 * called. After the dialog closes, it therefore reports the last choice, whichever button closed
 * the dialog.
 */
using System.Windows.Forms;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Core.Facade.CreditCardProcessing
{
    /// <summary>
    /// Asks the user how an electronic payment whose reply was lost ended: accepted, declined, pending (sent again) or left
    /// unresolved. Missing from the tree: written from ReceiptEntryFacade.ResolveCommunicationError and the FacadeStrings texts.
    /// </summary>
    public class ResolveCreditCardCommunicationErrorForm : Form
    {
        private readonly RadioButton _accepted = new RadioButton { Text = FacadeStrings.ResolveCreditCardCommunicationErrorForm_AcceptedRadioButtonText, AutoSize = true };
        private readonly RadioButton _declined = new RadioButton { Text = FacadeStrings.ResolveCreditCardCommunicationErrorForm_DeclinedRadioButtonText, AutoSize = true };
        private readonly RadioButton _pending = new RadioButton { Text = FacadeStrings.ResolveCreditCardCommunicationErrorForm_PendingRadioButtonText, AutoSize = true };
        /// <summary>
        /// The "none" choice starts checked, so pressing OK without touching anything leaves the
        /// payment unresolved rather than approved or declined.
        /// </summary>
        private readonly RadioButton _none = new RadioButton { Text = FacadeStrings.ResolveCreditCardCommunicationErrorForm_NoneRadioButtonText, AutoSize = true, Checked = true };

        public ResolveCreditCardCommunicationErrorForm(string orderNumber, bool isAch)
        {
            Text = FacadeStrings.ResolveCreditCardCommunicationErrorForm_Title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            // Setting DialogResult on each button closes a modal dialog with that result when the
            // button is clicked, with no click handlers.
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill };
            // With a right-to-left flow, Cancel is added first so that it sits at the far right
            // and OK appears to its left.
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            var layout = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.TopDown, Padding = new Padding(10) };
            layout.Controls.AddRange(new Control[] {
                new System.Windows.Forms.Label { AutoSize = true, Text = isAch ? FacadeStrings.ResolveCreditCardCommunicationErrorForm_ACHTransactionType : FacadeStrings.ResolveCreditCardCommunicationErrorForm_CreditCardTransactionType },
                new System.Windows.Forms.Label { AutoSize = true, Text = FacadeStrings.ResolveCreditCardCommunicationErrorForm_OrderNumberLabelText + " " + orderNumber },
                new System.Windows.Forms.Label { AutoSize = true, MaximumSize = new System.Drawing.Size(360, 0), Text = FacadeStrings.ResolveCreditCardCommunicationErrorForm_InterceptEFTLabelText },
                _accepted, _declined, _pending, _none, buttons });
            Controls.Add(layout);
            // Enter presses OK and Escape presses Cancel.
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>The status chosen: ApprovedByUser, DeclinedByUser, Requested (send again), or null to leave it unresolved.</summary>
        public SubmittalStatus? StatusSelected
        {
            get
            {
                // Radio buttons in one container exclude each other, so at most one test below
                // succeeds; the order of the checks does not matter.
                if (_accepted.Checked) return SubmittalStatus.ApprovedByUser;
                if (_declined.Checked) return SubmittalStatus.DeclinedByUser;
                if (_pending.Checked) return SubmittalStatus.Requested;
                // Null is the "none" choice, which is also the checked one at the start.
                return null;
            }
        }
    }
}
