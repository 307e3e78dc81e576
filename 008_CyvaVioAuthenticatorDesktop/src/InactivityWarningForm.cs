using CyvaVio.Authenticator.Desktop.Localizations;
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CyvaVio.Authenticator.Desktop.Utilities;

namespace CyvaVio.Authenticator.Desktop
{
    /// <summary>
    /// This form is raised when there is a certain number of seconds
    /// left before the logout occurs due to inactivity.
    /// This form should be always be shown on top of all other windows,
    /// communicate how much time is left before the logout and if any
    /// keyboard or mouse activity is detected, quit.
    /// </summary>
    public partial class InactivityWarningForm : Form
    {
        private readonly ConfigurationBundle configurationBundle;

        public InactivityWarningForm(IWin32Window applicationWindow, ConfigurationBundle configurationBundle)
        {
            this.configurationBundle = configurationBundle;
            InitializeComponent();

            // Set the desired label width of warning icon.
            float columnIcon = tableLayoutPanel.ColumnStyles[0].Width - this.iconExclamation.Width;

            // Show the warning icon.
            this.iconExclamation.Image = SystemIcons.Warning.ToBitmap();

            // Resize label column.
            tableLayoutPanel.ColumnStyles[0].SizeType = SizeType.Absolute;
            // With the designer values the padding beside the icon is 40 - 28 = 12. The column is
            // switched to absolute and sized to the system warning icon plus that padding, e.g. 32
            // + 12 = 44.
            tableLayoutPanel.ColumnStyles[0].Width = SystemIcons.Warning.Width + columnIcon;

            // set popup text
            string commonText = Localization.InactivityWarning_Caption;

            // A blank application name falls back to the localized generic name, so the token is
            // always replaced by readable text.
            string changeToApplicationName = configurationBundle.applicationName;
            if (string.IsNullOrWhiteSpace(changeToApplicationName))
            {
                changeToApplicationName = Localization.LoginDialog_ThisApp;
            }

            commonText = commonText.Replace(Constants.InactivityWarningForm_ApplicationNameVariable, changeToApplicationName);
            this.label.Text = commonText;
            // Caps the auto-sized label to the panel, so long text wraps instead of widening the
            // form.
            SetLabelMaximumSize(this.tableLayoutPanel.ClientSize);

            // Set the form location at the center of the parent form
            NativeMethods.RECT rc;
            // Without an owner window, or if GetWindowRect fails, the form keeps its default
            // location because StartPosition is Manual.
            if (null != applicationWindow
                && NativeMethods.GetWindowRect(new HandleRef(applicationWindow, applicationWindow.Handle), out rc))
            {
                Rectangle applicationRect = new Rectangle(rc.Left, rc.Top, rc.Right - rc.Left + 1, rc.Bottom - rc.Top + 1);
                this.Location = new Point((applicationRect.Left + applicationRect.Width / 2) - (this.Width / 2),
                    (applicationRect.Top + applicationRect.Height / 2) - (this.Height / 2));
            }
        }

        #region Public Properties

        /// <summary>
        /// Set the current number of seconds left before the logout occurs
        /// </summary>
        public long SecondsUntilNoActivity
        {
            set
            {
                string strTime;
                // 120 seconds and up show whole minutes, truncated (179 gives 2). 60 to 119 show
                // one minute, 1 uses the singular, and zero or negative values show 0 seconds.
                if (value >= 2 * 60)
                {
                    strTime = (value / 60) + (" ");
                    strTime += Localization.InactivityWarning_Minutes;
                }
                else if (value >= 1 * 60)
                {
                    strTime = Localization.InactivityWarning_1Minute;
                }
                else if (value != 1)
                {
                    strTime = (value > 0 ? value : 0) + (" ") + Localization.InactivityWarning_Seconds;
                }
                else
                {
                    strTime = Localization.InactivityWarning_1Second;
                }

                // Rebuilt from the localized template on every set, so the name token is replaced
                // each time.
                string commonText = Localization.InactivityWarning_CaptionWithTime + strTime;
                string changeToApplicationName = this.configurationBundle.applicationName;
                if (string.IsNullOrWhiteSpace(changeToApplicationName))
                {
                    changeToApplicationName = Localization.LoginDialog_ThisApp;
                }
                commonText = commonText.Replace(Constants.InactivityWarningForm_ApplicationNameVariable, changeToApplicationName);
                this.label.Text = commonText;
            }
        }

        #endregion Public Properties

        private void tableLayoutPanel_ClientSizeChanged(object sender, EventArgs e)
        {
            SetLabelMaximumSize(((Control)sender).ClientSize);
        }

        #region Private Methods

        private void SetLabelMaximumSize(Size TableLayoutPanelClientSize)
        {
            // The width excludes the label's left offset: 586 - 46 = 540 with the designer sizes.
            this.label.MaximumSize =
                new Size(TableLayoutPanelClientSize.Width - label.Left, TableLayoutPanelClientSize.Height);
        }

        #endregion Private Methods

        private void InactivityWarningForm_Load(object sender, EventArgs e)
        {
            // Fades the window in over 500 ms and activates it.
            NativeMethods.AnimateWindow(this.Handle, Constants.WindowAnimationDurationMilliseconds, NativeMethods.AnimateWindowFlags.AW_ACTIVATE | NativeMethods.AnimateWindowFlags.AW_BLEND);
        }

        private void InactivityWarningForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.label.Text = string.Empty;
        }
    }
}
