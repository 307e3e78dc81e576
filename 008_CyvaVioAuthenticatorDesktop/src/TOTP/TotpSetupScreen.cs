/*
 * Pairs a mobile authenticator app with this desktop user. On construction the form generates a
 * secret and shows it both as a QR code and as a base32 setup key, then waits for the user to type
 * the app's current code. Activate checks that code against the same secret and saves the secret
 * and pairing date only when the check passes. Each failure path records a status, shows the error
 * text and icon, and repaints, so the Paint handler can read the status and frame the input box in
 * red.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CyvaVio.Authenticator.Desktop.Interfaces;
using CyvaVio.Authenticator.Desktop.Localizations;
using CyvaVio.Authenticator.Desktop.Utilities;

namespace CyvaVio.Authenticator.Desktop.TOTP
{
    public partial class TotpSetupScreen : Form
    {
        private readonly IQRCodeGenerator _qrCodeGenerator;
        private readonly ITotpManager _totpManager;
        private readonly IBase32Encoder _base32Encoder;
        /// <summary>
        /// Account name placed in the OTP URI, read from the operating system user once when the
        /// form is constructed.
        /// </summary>
        private readonly string _totpUsername = Environment.UserName;
        /// <summary>
        /// One secret is shared by the QR code, the setup key, code validation and the final save,
        /// so all four always refer to the same value.
        /// </summary>
        private byte[] _totpSecret;
        /// <summary>
        /// Read by the Paint handler, which draws the red frame for every value except Default.
        /// </summary>
        private TotpStatus _totpStatus = TotpStatus.Default;
        
        public TotpSetupScreen(
            IQRCodeGenerator qrCodeGenerator,
            ITotpManager totpManager,
            IBase32Encoder base32Encoder)
        {
            // Controls must exist before SetLabels writes to them.
            InitializeComponent();
            SetLabels();
            _qrCodeGenerator = qrCodeGenerator;
            _totpManager = totpManager;
            _base32Encoder = base32Encoder;
            // Must run before the QR code and setup key are built, because both check the secret
            // and throw when it is null or empty.
            GenerateAndSetTotpSecret();
            GenerateAndSetQRCode();
            SetManualEntryCode();
        }

        private void GenerateAndSetTotpSecret()
        {
            var totpSecretManager = new TotpSecretManager();
            _totpSecret = totpSecretManager.GenerateTotpSecret();
        }

        private void GenerateAndSetQRCode()
        {
            Constraint.ThrowIfNullOrEmpty(_totpSecret, nameof(_totpSecret));
            var uri = _totpManager.CreateOtpUri(_totpSecret, _totpUsername, "CyvaVio");
            // The generator returns encoded image bytes, which are decoded below into the picture
            // box image.
            var qrCodeArray = _qrCodeGenerator.GenerateQR(uri, false);

            using (var stream = new MemoryStream(qrCodeArray))
            {
                QRPictureBox.Image = Image.FromStream(stream);
            }
        }

        private void SetManualEntryCode()
        {
            Constraint.ThrowIfNullOrEmpty(_totpSecret, nameof(_totpSecret));
            // Gives the same secret as text, for users who type the key into the app instead of
            // scanning.
            var base32Code = _base32Encoder.ToString(_totpSecret);
            ManualCodeTextBox.Text = base32Code;
        }

        private bool ValidateTotp(string totp)
        {
            return _totpManager.ValidateTotp(totp, _totpSecret);
        }

        private void SetLabels()
        {
            SetTitle();
            SetNameLabel();
            SetGenDescriptionLabel();
            SetStepOneLabel();
            SetStepOneDescriptionLabel();
            SetStepTwoLabel();
            SetStepTwoDescriptionLabel();
            SetQRDescriptionLabel();
            SetQRA11yText();
            SetOrLabel();
            SetManualCodeDescriptionLabel();
            SetManualCodeA11yText();
            SetStepThreeLabel();
            SetStepThreeDescriptionLabel();
            SetActivateButtonText();
            SetErrorIconA11Text();
            SetBackLinkLabel();
            SetTotpInputBoxA11yText();
        }

        private void SetTitle()
        {
            Text = Localization.TotpSetupScreen_TotpSetupScreenTitle;
            AccessibleDescription = Localization.TotpSetupScreen_TotpSetupScreenTitle;
        }

        private void SetNameLabel()
        {
            NameLabel.Text = Localization.TotpSetupScreen_NameLabel;
        }

        private void SetGenDescriptionLabel()
        {
            var textLabel = Localization.TotpSetupScreen_GenDescriptionLabel;
            // If the localized text lacks the placeholder, Replace leaves it unchanged.
            textLabel = textLabel.Replace("{{ApplicationName}}", Configure.applicationName);
            GenDescriptionLabel.Text = textLabel;
        }

        private void SetStepOneLabel()
        {
            StepOneLabel.Text = Localization.TotpSetupScreen_StepOneLabel;
        }

        private void SetStepOneDescriptionLabel()
        {
            StepOneDescriptionLabel.Text = Localization.TotpSetupScreen_StepOneDescriptionLabel;
        }

        private void SetStepTwoLabel()
        {
            StepTwoLabel.Text = Localization.TotpSetupScreen_StepTwoLabel;
        }

        private void SetStepTwoDescriptionLabel()
        {
            StepTwoDescriptionLabel.Text = Localization.TotpSetupScreen_StepTwoDescriptionLabel;
        }

        private void SetQRDescriptionLabel()
        {
            QRDescriptionLabel.Text = Localization.TotpSetupScreen_QRDescriptionLabel;
        }

        private void SetQRA11yText()
        {
            QRPictureBox.AccessibleName = Localization.TotpSetupScreen_QRCodeA11yText;
        }

        private void SetOrLabel()
        {
            OrLabel.Text = Localization.TotpSetupScreen_OrLabel;
        }

        private void SetManualCodeDescriptionLabel()
        {
            ManualCodeDescriptionLabel.Text = Localization.TotpSetupScreen_ManualCodeDescriptionLabel;
        }

        private void SetManualCodeA11yText()
        {
            ManualCodeTextBox.AccessibleName = Localization.TotpSetupScreen_ManualCodeA11yText;
        }

        private void SetStepThreeLabel()
        {
            StepThreeLabel.Text = Localization.TotpSetupScreen_StepThreeLabel;
        }

        private void SetStepThreeDescriptionLabel()
        {
            StepThreeDescriptionLabel.Text = Localization.TotpSetupScreen_StepThreeDescriptionLabel;
        }

        private void SetActivateButtonText()
        {
            ActivateButton.Text = Localization.TotpSetupScreen_ActivateButton;
        }

        private void SetErrorIconA11Text()
        {
            ErrorIconBox.AccessibleName = Localization.TotpSetupScreen_ErrorIconA11yText;
        }

        private void SetBackLinkLabel()
        {
            // The leading spaces keep the text clear of the back-arrow image, which is aligned to
            // the left of the link.
            BackLink.Text = $"     {Localization.TotpSetupScreen_BackLinkLabel}";
        }

        private void SetTotpInputBoxA11yText()
        {
            TOTPInputBox.AccessibleDescription = Localization.TotpSetupScreen_TotpInputFieldA11yText;
        }

        private void ActivateButton_Click(object sender, EventArgs e)
        {
            // Whitespace-only input counts as empty, so it never reaches the validator.
            if (string.IsNullOrWhiteSpace(TOTPInputBox.Text))
            {
                SetEmptyTotpStatus();
                return;
            }

            var validationResponse = ValidateTotp(TOTPInputBox.Text);

            if (!validationResponse)
            {
                SetInvalidStatus();
                return;
            }

            // The save runs only after a valid code. Any exception is turned into the Error status
            // and keeps the form open so the user can try again.
            try
            {
                var totpSecretManager = new TotpSecretManager();
                totpSecretManager.SaveTotpSecretAndPairingDate(_totpSecret);
            }
            catch (Exception)
            {
                SetErrorStatus();
                return;
            }

            // The form closes only on this success path.
            Close();
        }

        private void SetEmptyTotpStatus()
        {
            _totpStatus = TotpStatus.Empty;
            ErrorLabel.Text = Localization.TotpSetupScreen_ErrorLabel_EmptyTotp;
            // Copying the error text into the box's accessible name lets a screen reader announce
            // the error when focus moves back to the box.
            TOTPInputBox.AccessibleName = ErrorLabel.Text;
            TOTPInputBox.Focus();
            SetErrorLabelsVisibility(true);
        }

        private void SetInvalidStatus()
        {
            _totpStatus = TotpStatus.Invalid;
            ErrorLabel.Text = Localization.TotpSetupScreen_ErrorLabel_InvalidTotp;
            TOTPInputBox.AccessibleName = ErrorLabel.Text;
            TOTPInputBox.Focus();
            SetErrorLabelsVisibility(true);
        }

        private void SetErrorStatus()
        {
            _totpStatus = TotpStatus.Error;
            ErrorLabel.Text = Localization.TotpSetupScreen_ErrorLabel_ErrorTotp;
            TOTPInputBox.AccessibleName = ErrorLabel.Text;
            TOTPInputBox.Focus();
            SetErrorLabelsVisibility(true);
        }

        /// <summary>
        /// The rectangle grows outward to surround the input box. For bounds at (60, 582) sized 225
        /// by 40, it becomes (58, 580) sized 228 by 43. DrawRectangle covers width plus one pixel,
        /// so the frame spans x 58 to 286 around a box that spans 60 to 284, leaving a one-pixel
        /// gap on each side.
        /// </summary>
        private Rectangle GetRedBorderRectangle(Rectangle sourceRect)
        {
            sourceRect.X -= 2;
            sourceRect.Y -= 2;
            sourceRect.Width += 3;
            sourceRect.Height += 3;

            return sourceRect;
        }

        private void DrawErrorBorder(PaintEventArgs paintEvent)
        {
            var target = paintEvent.Graphics;

            var invalidRect = GetRedBorderRectangle(TOTPInputBox.Bounds);

            target.DrawRectangle(new Pen(Color.Red), invalidRect);
        }

        private void TotpSetupScreen_Paint(object sender, PaintEventArgs e)
        {
            // Default draws nothing, so the frame appears only after a failed Activate attempt and
            // stays through later repaints.
            switch (_totpStatus)
            {
                case TotpStatus.Empty:
                case TotpStatus.Invalid:
                case TotpStatus.Error:
                    DrawErrorBorder(e);
                    break;
            }
        }

        private void SetErrorLabelsVisibility(bool isVisible)
        {
            ErrorLabel.Visible = isVisible;
            ErrorIconBox.Visible = isVisible;
            // Refresh forces an immediate repaint, so the Paint handler sees the new status
            // without waiting for another invalidation.
            Refresh();
        }

        private void TOTPInputBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Marking the key as handled drops the character. Digits and control keys such as
            // backspace pass through, and the designer's MaxLength of 6 caps the length.
            e.Handled = !char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar);
        }

        private void BackLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Leaves without going through the save step that Activate performs.
            Close();
        }
      
        /// <summary>
        /// Default means no attempt has failed yet. The other values name the failure that set the
        /// error text.
        /// </summary>
        private enum TotpStatus
        {
            Default,
            Empty,
            Invalid,
            Error,
        }
    }
}
