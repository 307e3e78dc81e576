/*
 * Asks for a code from the paired app, checks it through ITotpManager against the stored secret,
 * and records the outcome in _status, which the caller reads with GetStatus after the form has
 * closed. Every exit path sets _status and then calls Close. Closing the window any other way
 * leaves the starting value, Cancel. A failed check keeps the form open, shows an icon and a red
 * message, and copies that message into the input box's accessible description so the user can
 * retry. SetStartLocation and GetLocation let a caller place the form and read back where it is.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CyvaVio.Authenticator.Desktop.Enums;
using CyvaVio.Authenticator.Desktop.Interfaces;
using CyvaVio.Authenticator.Desktop.Localizations;
using CyvaVio.Authenticator.Desktop.Properties;

namespace CyvaVio.Authenticator.Desktop.TOTP
{
    /// <summary>
    /// Offline sign-in with a code from the paired authenticator app. A code the secret accepts
    /// gives Success; "I don't have the app" switches to the temporary password screen; closing or
    /// going back gives Cancel.
    /// </summary>
    internal class TotpOfflineModeScreen : Form, IOfflineModeScreen
    {
        private readonly ITotpManager _totpManager;
        private readonly byte[] _totpSecret;
        /// <summary>
        /// Starts as Cancel, so closing with the title-bar button, without using a link or entering
        /// a valid code, reports Cancel.
        /// </summary>
        private OfflineModeScreenStatus _status = OfflineModeScreenStatus.Cancel;
        private readonly TextBox _totpInputBox;
        private readonly Label _errorLabel;
        private readonly PictureBox _errorIcon;

        public TotpOfflineModeScreen(ITotpManager totpManager, byte[] totpSecret)
        {
            _totpManager = totpManager ?? throw new ArgumentNullException(nameof(totpManager));
            _totpSecret = totpSecret ?? throw new ArgumentNullException(nameof(totpSecret));

            Text = Localization.TotpOfflineModeScreen_TotpOfflineModeScreenTitle;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(420, 260);
            Font = new Font("Segoe UI", 9F);

            var topLabel = new Label { Text = Localization.TotpOfflineModeScreen_TopLabel, Font = new Font("Segoe UI", 12F, FontStyle.Bold), AutoSize = true, Location = new Point(24, 20) };
            var enterCodeLabel = new Label { Text = Localization.TotpOfflineModeScreen_EnterCodeLabel, AutoSize = true, Location = new Point(24, 64) };
            // MaxLength counts the spaces the user types, even though Continue removes them before
            // checking.
            _totpInputBox = new TextBox { Location = new Point(24, 88), Width = 370, MaxLength = 10, AccessibleName = Localization.TotpOfflineModeScreen_TotpInputFieldA11yText };
            _errorIcon = new PictureBox { Image = Resources.ErrorIcon, SizeMode = PictureBoxSizeMode.Zoom, Size = new Size(16, 16), Location = new Point(24, 118), Visible = false, AccessibleName = Localization.TotpOfflineModeScreen_ErrorIconA11yText };
            _errorLabel = new Label { ForeColor = Color.Red, AutoSize = true, Location = new Point(44, 118), Visible = false };
            var continueButton = new Button { Text = Localization.TotpOfflineModeScreen_ContinueButton, Location = new Point(24, 148), Size = new Size(370, 32) };
            var switchLink = new LinkLabel { Text = Localization.TotpOfflineModeScreen_DescriptionLinkLabel, AutoSize = true, Location = new Point(24, 192) };
            var backLink = new LinkLabel { Text = Localization.TotpOfflineModeScreen_BackLinkLabel, AutoSize = true, Location = new Point(24, 222) };

            continueButton.Click += (s, e) => Continue();
            switchLink.LinkClicked += (s, e) => { _status = OfflineModeScreenStatus.SwitchToTempPswd; Close(); };
            backLink.LinkClicked += (s, e) => { _status = OfflineModeScreenStatus.Cancel; Close(); };
            // Pressing Enter anywhere in the form runs Continue, just as clicking the button does.
            AcceptButton = continueButton;
            Controls.AddRange(new Control[] { topLabel, enterCodeLabel, _totpInputBox, _errorIcon, _errorLabel, continueButton, switchLink, backLink });
        }

        /// <summary>
        /// Checks the typed code (spaces ignored) against the stored secret.
        /// </summary>
        private void Continue()
        {
            // For example, "123 456" becomes "123456". Only ordinary spaces are removed; tabs and
            // other whitespace stay in the code.
            var code = _totpInputBox.Text.Replace(" ", string.Empty);
            if (code.Length == 0)
            {
                ShowError(Localization.TotpOfflineModeScreen_ErrorLabel_EmptyTotp);
                return;
            }
            // A false result leaves the form open with an error, so the user can try again as
            // often as they like.
            if (!_totpManager.ValidateTotp(code, _totpSecret))
            {
                ShowError(Localization.TotpOfflineModeScreen_ErrorLabel_InvalidTotp);
                return;
            }
            // The status is set before Close, so a caller reading GetStatus after the form has
            // closed sees Success.
            _status = OfflineModeScreenStatus.Success;
            Close();
        }

        private void ShowError(string text)
        {
            _errorLabel.Text = text;
            _errorLabel.Visible = _errorIcon.Visible = true;
            // Setting the description lets screen readers announce the error together with the
            // field. Focus then returns the user to the box to retype.
            _totpInputBox.AccessibleDescription = text;
            _totpInputBox.Focus();
        }

        public OfflineModeScreenStatus GetStatus()
        {
            return _status;
        }

        public Point GetLocation()
        {
            return Location;
        }

        public void SetStartLocation(Point location)
        {
            // Without Manual, the CenterScreen value set in the constructor would override
            // Location when the form is shown. For that reason this has to be called before the
            // form is shown.
            StartPosition = FormStartPosition.Manual;
            Location = location;
        }
    }
}
