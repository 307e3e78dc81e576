/*
 * Fills in and lays out the login dialog for one DialogStatus. Each call builds a transformer that
 * picks the status image and button text up front. A fixed run of Configure steps then sets the
 * caption and stacks the status image, status label, sign-in button or message, and links below
 * the logo. For non-production environments it also places a version label. Later steps read
 * positions and sizes left on the dialog by earlier ones, so the order in UpdateDialog matters.
 * SetFocusingMode is separate and only toggles tab stops on the four links.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using CyvaVio.Authenticator.Desktop.Enums;
using CyvaVio.Authenticator.Desktop.Localizations;
using CyvaVio.Authenticator.Desktop.Properties;
using System.Reflection;

namespace CyvaVio.Authenticator.Desktop
{
    internal class LoginDialogTransformer
    {
        private LoginDialog dialog;

        private DialogStatus status;

        private Bitmap statusImage;

        private string buttonText;

        /// <summary>
        /// Pixel gap kept between the version label and the dialog's right and bottom edges.
        /// </summary>
        private const int cornerMargin = 5;

        /// <summary>
        /// Vertical gap in pixels inserted between stacked text elements.
        /// </summary>
        private const int textVertSpacing = 24;

        /// <summary>
        /// Vertical gap in pixels added below the logo before the status image, and again after the
        /// image before the status label.
        /// </summary>
        private const int imageVertSpacing = 32;

        /// <summary>
        /// Caller's permission to show the offline-mode link; the link additionally needs
        /// AuthenticationError status.
        /// </summary>
        private readonly bool _isOfflineVisible;

        /// <summary>
        /// Caller's permission to show the status link; it is still hidden during OfflineLogin.
        /// </summary>
        private readonly bool _isStatusLinkVisible;

        public static void UpdateDialog(LoginDialog dialog, DialogStatus status, bool isOfflineVisible, bool isStatusLinkVisible)
        {
            // A fresh instance per call holds the status and its derived image and button text for
            // the Configure steps, so nothing carries over between calls.
            LoginDialogTransformer transformer = new LoginDialogTransformer(dialog, status, isOfflineVisible, isStatusLinkVisible);
            transformer.UpdateDialog();
        }

        /// <summary>
        /// Touches only tab stops; visibility and layout of the links are left as they are.
        /// </summary>
        public static void SetFocusingMode(LoginDialog dialog, bool isFocusable)
        {
            dialog.HelpLink.TabStop = isFocusable;
            dialog.StatusLink.TabStop = isFocusable;
            dialog.linkDetails.TabStop = isFocusable;
            dialog.linkOfflineMode.TabStop = isFocusable;
        }

        private LoginDialogTransformer(LoginDialog ld, DialogStatus newStatus, bool isOfflineVisible, bool isStatusLinkVisible)
        {
            dialog = ld;
            status = newStatus;
            statusImage = GetStatusImage(newStatus);
            buttonText = GetButtonText(newStatus);
            _isOfflineVisible = isOfflineVisible;
            _isStatusLinkVisible = isStatusLinkVisible;
        }

        private void UpdateDialog()
        {
            // The button, message and links read StatusLabel.Location, so the status label must be
            // placed first, and the links block reads the message label's Visible flag set by
            // ConfigureMessageLabel.
            ConfigureCaption();
            ConfigureStatusPictureBox();
            ConfigureStatusLabel();
            ConfigureSignInButton();
            ConfigureMessageLabel();
            ConfigureLinksBlock();
            ConfigureAssemblyInformationalVersionBlock();
        }

        private void ConfigureCaption()
        {
            var caption = new StringBuilder();
            // The caption is a base title chosen by status followed by optional " | " segments;
            // with a firm id and a non-production environment it reads base | firm label: id |
            // environment: url.
            if (status == DialogStatus.SignedOut || status == DialogStatus.SignedOutInactivity)
            {
                caption.Append(Localization.LoginDialog_Caption_SignOut);
            }
            else if (status == DialogStatus.AccountVerification || status == DialogStatus.AccountVerificationDone)
            {
                caption.Append(Localization.LoginDialog_Caption_AccountVerification);
            }
            else
            {
                caption.Append(Localization.LoginDialog_Caption_SignIn);
            }
            if (!string.IsNullOrEmpty(Configure.firmId))
            {
                caption.Append(" | " + Localization.LoginDialog_Caption_FirmId + ": " + Configure.firmId);
            }

            // The environment is derived from the configured URL and decides whether the URL is
            // shown in the caption.
            EnvironmentEnum environment = Manager.GetEnvironmentViaUrl(Configure.Url);
            if (Manager.IsNonProdEnvironment(environment))
            {
                caption.Append(string.Format("{0}{1}: {2}", " | ", environment, Configure.Url));
            }

            dialog.Text = caption.ToString();
        }

        private void ConfigureStatusPictureBox()
        {
            PictureBox statusPictureBox = dialog.StatusPictureBox;
            statusPictureBox.Image = statusImage;
            // Statuses without an image, such as NotStarted or SignedOut, get null and the picture
            // box is hidden.
            statusPictureBox.Visible = statusImage != null;
            // The image top is the logo bottom plus imageVertSpacing; with the logo at y 10 and 50
            // px tall, the image sits at y 92.
            Point pos = AlignPoint();
            pos.Y += LoginDialogTransformer.imageVertSpacing;
            statusPictureBox.Location = pos;
            statusPictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
        }

        private void ConfigureStatusLabel()
        {
            LinkLabel statusLabel = dialog.StatusLabel;
            string statusText = GetStatusText(status);
            statusLabel.Text = statusText;
            statusLabel.Visible = !string.IsNullOrEmpty(statusText);

            dialog.AccessibleDescription = "Fabrikam Office Tools " + statusText + " dialog";

            // The label top is the logo bottom plus textVertSpacing, pushed further by the image
            // height and imageVertSpacing when an image shows: continuing the example with a 40 px
            // image, 60 + 24 + 40 + 32 = 156, which is 24 px below the image bottom at 132.
            Point pos = AlignPoint();
            pos.Y += LoginDialogTransformer.textVertSpacing;
            if (statusImage != null)
            {
                pos.Y += statusImage.Height + LoginDialogTransformer.imageVertSpacing;
            }

            statusLabel.Location = pos;
        }

        private void ConfigureSignInButton()
        {
            CustomUIControls.RoundedButton button = dialog.SignInButton;
            button.Text = buttonText;
            // Statuses with no button text, including pending, successful and offline login, hide
            // the button.
            button.Visible = !string.IsNullOrEmpty(buttonText);
            // The button is placed textVertSpacing below the status label's bottom edge.
            Point pos = dialog.StatusLabel.Location;
            pos.Y += LoginDialogTransformer.textVertSpacing + dialog.StatusLabel.Height;
            button.Location = pos;
            button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            dialog.ActiveControl = button;
        }

        private void ConfigureMessageLabel()
        {
            LinkLabel messageLabel = dialog.MessageLinkLabel;
            messageLabel.Text = GetMessageText(status);
            messageLabel.Visible = !string.IsNullOrEmpty(messageLabel.Text);
            if (messageLabel.Visible)
            {
                // The message takes the slot the sign-in button would use; they never show
                // together, because GetButtonText returns empty for both statuses that produce a
                // message.
                Point pos = dialog.StatusLabel.Location;
                pos.Y += dialog.StatusLabel.Height + LoginDialogTransformer.textVertSpacing;
                messageLabel.Location = pos;

                if (status == DialogStatus.OfflineLogin)
                {
                    // ensure that we show the entire text for offline login
                    messageLabel.AutoSize = false;
                    messageLabel.Height = 100;

                    // remove the default link because of the display name
                    messageLabel.LinkArea = new LinkArea(0, 0);
                }
                else if (status == DialogStatus.PendingAuthentication)
                {
                    // The message ends with the link text, so the link covers its last characters:
                    // a 30-character message whose link text is 10 characters gets LinkArea(20,
                    // 10).
                    int linkTextLength = Localization.LoginDialog_MessageLabel_PendingAuthentication_LinkText.Length;
                    messageLabel.LinkArea = new LinkArea(messageLabel.Text.Length - linkTextLength, linkTextLength);
                }
            }
        }

        private void ConfigureLinksBlock()
        {
            // Links start at the status label's bottom and move down past the button and the
            // message only when those are shown.
            Point pos = dialog.StatusLabel.Location;
            pos.Y += dialog.StatusLabel.Height;
            dialog.linkDetails.Text = Localization.LoginDialog_Link_Details;
            dialog.linkOfflineMode.Text = Localization.LoginDialog_Link_WorkOffline;
            dialog.StatusLink.Text = Localization.LoginDialog_Link_Status;
            dialog.HelpLink.Text = Localization.LoginDialog_Link_Help;

            if (!string.IsNullOrEmpty(buttonText))
            {
                pos.Y += dialog.SignInButton.Height + LoginDialogTransformer.textVertSpacing;
            }

            // Relies on the visibility ConfigureMessageLabel has just set.
            if (dialog.MessageLinkLabel.Visible)
            {
                pos.Y += dialog.MessageLinkLabel.Height + LoginDialogTransformer.textVertSpacing;
            }

            // The details link needs all three: an error message on the dialog,
            // AuthenticationError status and a DEMO environment.
            bool isDetailsVisible = !string.IsNullOrEmpty(dialog.ErrorMessage) && status == DialogStatus.AuthenticationError && Manager.GetEnvironmentViaUrl(Configure.Url) == EnvironmentEnum.DEMO;
            bool isOfflineVisible = status == DialogStatus.AuthenticationError && _isOfflineVisible;
            bool isStatusLinkVisible = status != DialogStatus.OfflineLogin && _isStatusLinkVisible;
            dialog.linkDetails.Visible = isDetailsVisible;
            dialog.linkOfflineMode.Visible = isOfflineVisible;
            dialog.StatusLink.Visible = isStatusLinkVisible;

            // Each shown link is placed at the running position, which then moves down by its
            // height plus 3 px, so hidden links leave no gap.
            pos.Y += LoginDialogTransformer.textVertSpacing;
            if (isDetailsVisible == true)
            {
                dialog.linkDetails.Location = pos;
                pos.Y += dialog.linkDetails.Height + 3;
            }

            if (isOfflineVisible == true)
            {
                dialog.linkOfflineMode.Location = pos;
                pos.Y += dialog.linkOfflineMode.Height + 3;
            }

            if (isStatusLinkVisible == true)
            {
                dialog.StatusLink.Location = pos;
                pos.Y += dialog.StatusLink.Height + 3;
            }

            // The help link always takes the final position, but is hidden during OfflineLogin.
            dialog.HelpLink.Location = pos;
            dialog.HelpLink.Visible = status != DialogStatus.OfflineLogin;
        }

        private void ConfigureAssemblyInformationalVersionBlock()
        {
            var environment = Manager.GetEnvironmentViaUrl(Configure.Url);
            // Production environments hide the version label and skip positioning it.
            if (Manager.IsNonProdEnvironment(environment) == false)
            {
                dialog.VersionLabel.Visible = false;
                return;
            }

            var versionText = GetAssemblyVersion();
            dialog.VersionLabel.Text = versionText;
            // Bottom-right placement with cornerMargin: in a 400 by 300 client area, an 80 by 15
            // label lands at (315, 280).
            dialog.VersionLabel.Location = new Point(dialog.ClientSize.Width - dialog.VersionLabel.Width - LoginDialogTransformer.cornerMargin,
                                                     dialog.ClientSize.Height - dialog.VersionLabel.Height - LoginDialogTransformer.cornerMargin);
        }

        private static string GetAssemblyVersion()
        {
            // Prefers the informational version attribute and falls back to the assembly's numeric
            // version when it is absent.
            Assembly assembly = Assembly.GetExecutingAssembly();
            AssemblyInformationalVersionAttribute versionAttribute =
                Attribute.GetCustomAttribute(assembly, typeof(AssemblyInformationalVersionAttribute)) as AssemblyInformationalVersionAttribute;
            if (versionAttribute != null)
            {
                return versionAttribute.InformationalVersion;
            }
            else
            {
                return assembly.GetName().Version.ToString();
            }
        }

        /// <summary>
        /// Returns the point directly under the logo's left edge, the anchor for the status image
        /// and status label.
        /// </summary>
        private Point AlignPoint()
        {
            Point logoLocation = dialog.LogoBox.Location;
            logoLocation.Y += dialog.LogoBox.Height;
            return logoLocation;
        }
                
        private string GetStatusText(DialogStatus status)
        {
            switch (status)
            {
                case DialogStatus.NotStarted:
                    return Localization.LoginDialog_StatusText_NotStarted;
                case DialogStatus.PendingAuthentication:
                    return Localization.LoginDialog_StatusText_PendingAuthentication;
                case DialogStatus.AuthenticationSuccessful:
                    return Localization.LoginDialog_StatusText_AuthenticationSuccesful;
                case DialogStatus.AuthenticationError:
                    return Localization.LoginDialog_StatusText_AuthenticationError;
                case DialogStatus.SignedOut:
                    return Localization.LoginDialog_StatusText_SignedOut;
                case DialogStatus.SignedOutInactivity:
                    return Localization.LoginDialog_StatusText_SignedOutInactivity;
                case DialogStatus.OfflineLogin:
                    return Localization.LoginDialog_StatusText_OfflineLogin;
                case DialogStatus.PendingAuthenticationVO:
                    return Localization.LoginDialog_StatusText_PendingAuthenticationVO;
                case DialogStatus.AccountVerification:
                    return Localization.LoginDialog_StatusText_AccountVerification;
                case DialogStatus.AccountVerificationDone:
                    return Localization.LoginDialog_StatusText_AccountVerificationDone;
                // Unlisted statuses give empty text, which hides the status label.
                default:
                    return "";
            }
        }

        private string GetButtonText(DialogStatus status)
        {
            switch (status)
            {
                case DialogStatus.NotStarted:
                    return Localization.LoginDialog_ButtonText_SignIn;
                case DialogStatus.AuthenticationError:
                    return Localization.LoginDialog_ButtonText_TryAgain;
                case DialogStatus.SignedOut:
                case DialogStatus.SignedOutInactivity:
                    return Localization.LoginDialog_ButtonText_SignBackIn;
                case DialogStatus.AccountVerification:
                    return Localization.LoginDialog_ButtonText_AccountVerification;
                case DialogStatus.AccountVerificationDone:
                    return Localization.LoginDialog_ButtonText_AccountVerificationDone;
                default:
                    return "";
            }
        }

        private string GetMessageText(DialogStatus status)
        {
            switch (status)
            {
                case DialogStatus.PendingAuthentication:
                    return Localization.LoginDialog_MessageLabel_PendingAuthentication + " " + Localization.LoginDialog_MessageLabel_PendingAuthentication_LinkText;
                case DialogStatus.OfflineLogin:
                    // The offline message is prefixed with the configured application name.
                    return Configure.applicationName + " " + Localization.LoginDialog_MessageLabel_OfflineLogin;
            }
            // Only the two statuses above produce a message; all others hide the message label.
            return "";

        }

        /// <summary>
        /// Null means no image: ConfigureStatusPictureBox hides the picture box and
        /// ConfigureStatusLabel skips the image offset.
        /// </summary>
        private static Bitmap GetStatusImage(DialogStatus status)
        {
            switch (status)
            {
                case DialogStatus.PendingAuthentication:
                case DialogStatus.PendingAuthenticationVO:
                    return Resources.a_sync;
                case DialogStatus.AuthenticationSuccessful:
                case DialogStatus.OfflineLogin:
                case DialogStatus.AccountVerificationDone:
                    return Resources.a_check;
                case DialogStatus.AuthenticationError:
                    return Resources.a_alert;
                default:
                    return null;
            }
        }
    }
}
