/*
 * Dialog that shows when an authenticator was paired and lets the user remove it. After the
 * designer builds the controls, every visible text is replaced with a localized string. The
 * description reads the stored pairing date through TotpSecretManager and falls back to a shorter
 * sentence without a date if reading fails. A successful removal replaces the description with a
 * success message, hides the remove button, and starts a one-shot five-second timer that closes
 * the form if it is still shown.
 */
using System;
using System.Windows.Forms;
using CyvaVio.Authenticator.Desktop.Localizations;

namespace CyvaVio.Authenticator.Desktop.TOTP
{
    public partial class TotpRemovalScreen : Form
    {
        public TotpRemovalScreen()
        {
            InitializeComponent();
            // The labels can only be set after InitializeComponent, because the controls are
            // created there.
            SetLabels();
        }

        private void SetLabels()
        {
            SetTitle();
            SetNameLabel();
            SetGenDescriptionLabel();
            SetRemoveAuthenticatorButtonText();
            SetCloseButtonText();
        }

        private void SetTitle()
        {
            Text = Localization.TotpRemovalScreen_TotpRemovalScreenTitle;
            AccessibleDescription = Localization.TotpRemovalScreen_TotpRemovalScreenTitle;
        }

        private void SetNameLabel()
        {
            NameLabel.Text = Localization.TotpRemovalScreen_NameLabel;
        }

        private void SetGenDescriptionLabel()
        {
            string totpPairindDateText = GetTotpPairingDate();

            // An empty date string means no date could be read, so the shorter opening is chosen
            // and the sentence reads without a gap.
            string genDescriptionBeginning = string.IsNullOrEmpty(totpPairindDateText)
                ? Localization.TotpRemovalScreen_GenDescriptionBeginningShort
                : Localization.TotpRemovalScreen_GenDescriptionBeginning;

            string genDescriptionEnd = Localization.TotpRemovalScreen_GenDescriptionEnd;

            // Clearing first drops the designer's placeholder sentence, so only the appended parts
            // remain.
            GenDescriptionRichLabel.Text = string.Empty;
            GenDescriptionRichLabel.AppendRegularText(genDescriptionBeginning);

            if (!string.IsNullOrEmpty(totpPairindDateText))
            {
                GenDescriptionRichLabel.AppendBoldText(totpPairindDateText);
            }

            GenDescriptionRichLabel.AppendRegularText(genDescriptionEnd);
        }

        private string GetTotpPairingDate()
        {
            string totpPairingDateText = string.Empty;

            try
            {
                TotpSecretManager totpSecretManager = new TotpSecretManager();
                // The fixed month/day/year pattern with invariant culture gives the same format in
                // every user locale. Any failure here, such as a missing stored date, leaves the
                // empty string.
                totpPairingDateText = totpSecretManager.LoadTotpPairingDate()
                                                       .ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            {
                // Unable to get date, don't show it in the dialog
            }

            return totpPairingDateText;
        }

        private void SetRemoveAuthenticatorButtonText()
        {
            RemoveAuthenticatorButton.Text = Localization.TotpRemovalScreen_RemoveAuthenticatorButton;
        }

        private void SetCloseButtonText()
        {
            CloseButton.Text = Localization.TotpRemovalScreen_CloseButton;
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void RemoveAuthenticatorButton_Click(object sender, EventArgs e)
        {
            TotpSecretManager totpSecretManager = new TotpSecretManager();

            // If removal throws, only a message box appears and the dialog stays unchanged. The
            // success screen and timer follow only a removal that completed.
            try
            {
                totpSecretManager.RemoveTotpSecretAndPairingDate();
            }
            catch
            {
                MessageBox.Show("Error while removing authenticator");
                return;
            }

            ShowSuccessScreen();
            InitAutoCloseTimer();
        }

        private void ShowSuccessScreen()
        {
            RemoveAuthenticatorButton.Hide();

            GenDescriptionRichLabel.Text = string.Empty;
            GenDescriptionRichLabel.AppendRegularText(Localization.TotpRemovalScreen_SuccessText);
        }

        private void InitAutoCloseTimer()
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, which is why Close is
            // marshalled through Invoke. AutoReset false makes it fire once.
            System.Timers.Timer autoCloseTimer = new System.Timers.Timer(5000)
            {
                AutoReset = false
            };
            autoCloseTimer.Elapsed += (o, e) =>
            {
                // Skips the Invoke when the user has already closed the dialog.
                if (Visible) // Form hasn't been closed already
                {
                    Invoke(new MethodInvoker(() =>
                    {
                        Close();
                    }));
                }
            };
            autoCloseTimer.Enabled = true;
        }
    }
}
