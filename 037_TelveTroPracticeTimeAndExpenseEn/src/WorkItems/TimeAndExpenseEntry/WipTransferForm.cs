/*
 * Hosts the WIP transfer view in a dialog with Transfer and Cancel buttons, and closes with OK
 * only when the view leaves the transfer uncancelled. ShowForm creates the form, attaches a new
 * presenter to its view and shows it modally. The Transfer button's enabled state follows the
 * view's TransferButtonEnabled through a change event.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Practice.Resources;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
    [RememberSizeAndLocation]
    public partial class WipTransferForm : JalsaLiaForm
    {
        public WipTransferForm()
        {
            InitializeComponent();
        }

        public WipTransferView WipTransferView
        {
            get { return _wipTransferView; }
        }

        public override void PerformTranslation()
        {
            base.PerformTranslation();

            Text = TimeAndExpenseEntryStrings.TimeEntryEntryTabView_WIPTransferButtonText;
            _transferButton.Text = TimeAndExpenseEntryStrings.WipTransferForm_TransferSelectedButton;
            _cancelButton.Text = Strings.Cancel;
        }

        private void _wipTransferView_TransferButtonEnabledChanged(object sender, EventArgs e)
        {
            _transferButton.Enabled = _wipTransferView.TransferButtonEnabled;
        }

        private void _transferButton_Click(object sender, EventArgs e)
        {
            // If the view sets Cancel while handling TransferButtonClicked, DialogResult is left
            // unset and the dialog stays open.
            var eventArgs = new CancelEventArgs();
            _wipTransferView.TransferButtonClicked(this, eventArgs);
            if (!eventArgs.Cancel)
            {
                DialogResult = DialogResult.OK;
            }
        }

        public static void ShowForm(IWin32Window owner)
        {
            using (var wipTransferForm = new WipTransferForm())
            {
                // The presenter subscribes to the view's events when WipTransferView is assigned,
                // so it needs no other reference here.
                var unused = new WipTransferPresenter {WipTransferView = wipTransferForm.WipTransferView};
                wipTransferForm.ShowDialog(owner);
            }
        }
    }
}
