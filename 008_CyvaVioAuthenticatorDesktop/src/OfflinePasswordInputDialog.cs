/*
 * Asks for a temporary password before offline work for one application and firm id. The
 * constructor fills the designer-built controls with localized text, then measures the app name
 * label and places the password panel just below it. Continue checks the typed text with
 * PasswordGenerator.Generator.ValidatePassword against FirmId. On success it sets the status to
 * Success and closes. On failure it shows the error text and icon and hooks a panel Paint handler
 * that draws a red frame around the input box. After the dialog closes, callers read GetStatus and
 * Password.
 */
namespace CyvaVio.Authenticator.Desktop
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using CyvaVio.Authenticator.Desktop.Enums;
    using CyvaVio.Authenticator.Desktop.Interfaces;
    using PassowrdLocalization = Localizations.Localization;

    public partial class OfflinePasswordInputDialog : Form, IOfflineModeScreen
    {
        private const int AppNameLabelMaxWidth = 340;
        private const int AppNameLabelMaxHeight = 110;
        private const int DistancePixelsBetweenAppNameAndPasswordForm = 24;
        /// <summary>
        /// Starts as Cancel, so every way of closing except a successful Continue reports Cancel.
        /// </summary>
        private OfflineModeScreenStatus _dialogStatus = OfflineModeScreenStatus.Cancel;
        /// <summary>
        /// Set on each Continue click and read by the panel Paint handler, which draws the red
        /// frame only while it is true.
        /// </summary>
        private bool isPasswordInvalid;

        public OfflinePasswordInputDialog(string appName, string firmId)
        {
            if (string.IsNullOrEmpty(appName) || string.IsNullOrEmpty(firmId))
            {
                throw new ArgumentNullException("ApplicationName or FirmId is empty.");
            }

            this.ApplicationName = appName;
            this.FirmId = firmId;
            // Creates the controls, so it must run before any line below that touches them.
            this.InitializeComponent();
            // Replaces the designer cap of 316 wide with 340 by 110, so the height measured later
            // wraps at 340 pixels.
            this.AppNameLabel.MaximumSize = new Size(AppNameLabelMaxWidth, AppNameLabelMaxHeight);

            this.AppNameLabel.Text = PassowrdLocalization.OfflineDialog_LabelText + " \n" + this.ApplicationName;
            this.Text = PassowrdLocalization.OfflineDialog_Title;

            this.BackLink.Text = "     " + PassowrdLocalization.OfflineDialog_BackLinkText;

            this.InviteLabel.Text = PassowrdLocalization.OfflineDialog_InviteLabel;
            this.ErrorLabel.Text = PassowrdLocalization.OfflineDialog_ErrorLabel_NotRecognized;
            // Uses the configured contact text unless it is empty, in which case the localized
            // default is shown.
            string contactLabelText = Configure.OfflineDialogContactText == string.Empty ? PassowrdLocalization.OfflineDialog_ContactLabel : Configure.OfflineDialogContactText;

            this.ContactLabel.Text = contactLabelText;
            this.ContactLabel.AccessibleDescription = contactLabelText;

            this.ContinueButton.Text = PassowrdLocalization.OfflineDialog_ContinueButton;
            this.AddAccessibilityProperties();

            this.isPasswordInvalid = false;
            // Must run after AppNameLabel.Text is final, because the panel position depends on the
            // measured height of that text.
            this.SetPanelPasswordFormLocation();
        }

        public string ApplicationName { get; private set; }

        public string FirmId { get; private set; }

        public string Password { get; private set; }

        /// <summary>
        /// Handles the Click event of the ContinueButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void ContinueButton_Click(object sender, EventArgs e)
        {
            this.Password = this.PasswordInputBox.Text;
            bool string_IsNullorEmpty = string.IsNullOrEmpty(this.Password);
            this.isPasswordInvalid = !PasswordGenerator.Generator.ValidatePassword(this.Password, this.FirmId);

            if (!this.isPasswordInvalid)
            {
                this._dialogStatus = OfflineModeScreenStatus.Success;
                this.Close();
            }
            else
            {
                // Picks the message only. The error is shown whenever validation fails, and an
                // empty box gets its own text.
                this.ErrorLabel.Text = string_IsNullorEmpty ? PassowrdLocalization.OfflineDialog_ErrorLabel_Empty : PassowrdLocalization.OfflineDialog_ErrorLabel_NotRecognized;
                this.ErrorIconBox.Show();
                this.ErrorLabel.Show();
                this.PasswordInputBox.AccessibleName = this.InviteLabel.Text;
                this.PasswordInputBox.AccessibleDescription = this.ErrorLabel.Text;
                this.PasswordInputBox.Focus();
                // Handler draws the frame once Refresh repaints the panel straight away.
                this.PanelPasswordForm.Paint += this.PanelPasswordForm_Paint;
                this.PanelPasswordForm.Refresh();
                this.Invalidate();
            }
        }

        /// <summary>
        /// Handles the Click event of the BackLink control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void BackLink_Click(object sender, EventArgs e)
        {
            this._dialogStatus = OfflineModeScreenStatus.Cancel;
            this.Close();
        }

        private void BackLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Closes without touching _dialogStatus, so the status keeps its current value.
            this.Close();
        }

        private void PanelPasswordForm_Paint(object sender, PaintEventArgs e)
        {
            const int PenWidth = 1;

            if (!this.isPasswordInvalid)
            {
                return;
            }

            Rectangle rect = this.PasswordInputBox.Bounds;
            rect = this.GetRedBorderRectangle(rect);
            e.Graphics.DrawRectangle(new Pen(Color.Red, PenWidth), rect);
        }

        /// <summary>
        /// Example with the designer bounds (8, 27, 270, 35): the result is (6, 25, 273, 38). With
        /// a 1-pixel pen, the frame lies at x 6 and 279 and y 25 and 63, leaving one pixel of space
        /// on every side of the box.
        /// </summary>
        private Rectangle GetRedBorderRectangle(Rectangle rect)
        {
            /* Increase the size for the textbox border to be outside of the textbox */
            rect.X -= 2;
            rect.Y -= 2;
            rect.Width += 3;
            rect.Height += 3;
            return rect;
        }

        /// <summary>
        /// This method returns the AppName label height.
        /// </summary>
        /// <returns>Returns the height of the AppName label text</returns>
        private int GetAppNameHeight()
        {
            // Measures the text wrapped at the label's maximum size, giving the height the label
            // will need.
            return TextRenderer.MeasureText(this.AppNameLabel.Text, this.AppNameLabel.Font, this.AppNameLabel.MaximumSize, TextFormatFlags.WordBreak).Height;
        }

        private void SetPanelPasswordFormLocation()
        {
            int textHeight = this.GetAppNameHeight();
            // Caps the label at the measured height, so its Bottom matches the text.
            this.AppNameLabel.MaximumSize = new Size(AppNameLabelMaxWidth, textHeight);
            // Example: if the label ends at y 147, the panel moves to (60, 171), keeping 24 pixels
            // of space.
            Point panelPasswordLocation = new Point(this.AppNameLabel.Location.X, this.AppNameLabel.Bottom + DistancePixelsBetweenAppNameAndPasswordForm);
            this.PanelPasswordForm.Location = panelPasswordLocation;
        }

        private void AddAccessibilityProperties()
        {
            this.PasswordInputBox.AccessibleName = this.InviteLabel.Text;
            this.ContactLabel.AccessibleDescription = this.ContactLabel.Text;
        }

        public OfflineModeScreenStatus GetStatus()
        {
            return this._dialogStatus;
        }

        public Point GetLocation()
        {
            return this.Location;
        }

        public void SetStartLocation(Point location)
        {
            // Manual is needed because the designer sets CenterParent, which would replace this
            // location when the dialog is shown.
            this.StartPosition = FormStartPosition.Manual;
            this.Location = location;
        }
    }
}
