// Missing class of this part, written from its caller OpenFirmForm.GetNewPasswordFromUser and the
// ChangePasswordForm_* texts of TelveTro.Practice.Resources.Strings.
using System;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema;
using Strings = TelveTro.Practice.Resources.Strings;

namespace TelveTro.Practice.Presentation.OpenFirm
{
    /// <summary>
    /// Asks for the old password and a new one (twice), checks the new one against the firm's
    /// password rules and changes it on the server. NewPassword holds it after OK.
    /// </summary>
    public class ChangePasswordForm : Form
    {
        /// <summary>
        /// The data source, firm, catalog and user name are kept only so that OkClick can log on
        /// again with the old password.
        /// </summary>
        private readonly int _dataSourceId;
        private readonly int _firmId;
        private readonly string _catalogName;
        private readonly string _userName;
        /// <summary>
        /// The three boxes mask their input with the system password character, and only OkClick
        /// reads their text.
        /// </summary>
        private readonly TextBox _oldPassword = new TextBox { UseSystemPasswordChar = true, Width = 200 };
        private readonly TextBox _newPassword = new TextBox { UseSystemPasswordChar = true, Width = 200 };
        private readonly TextBox _confirmPassword = new TextBox { UseSystemPasswordChar = true, Width = 200 };

        public ChangePasswordForm(int dataSourceId, int firmId, string catalogName, string userName, bool mustChangePassword)
        {
            _dataSourceId = dataSourceId;
            _firmId = firmId;
            _catalogName = catalogName;
            _userName = userName;

            Text = Strings.ChangePasswordForm_Title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            // This is a two-column grid. AddRow adds a caption and then its editor, so each pair
            // fills one row, and the spanning controls take a whole row.
            var layout = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Padding = new Padding(8) };
            if (mustChangePassword)
            {
                // A MaximumSize of width 360 and height 0 lets the notice wrap onto as many lines
                // as it needs inside the auto-sized dialog.
                var label = new Label { Text = Strings.ChangePasswordForm_MustChangePasswordLabel, AutoSize = true, MaximumSize = new Size(360, 0) };
                layout.Controls.Add(label);
                layout.SetColumnSpan(label, 2);
            }
            AddRow(layout, Strings.ChangePasswordForm_OldPassword, _oldPassword);
            AddRow(layout, Strings.ChangePasswordForm_NewPassword, _newPassword);
            AddRow(layout, Strings.ChangePasswordForm_ConfirmNewPassword, _confirmPassword);
            // OK has no DialogResult, so clicking it does not close the form. Only OkClick sets
            // OK, after the change succeeds, so any failed check leaves the dialog open. Cancel
            // closes the dialog and leaves NewPassword null.
            var ok = new Button { Text = "OK" };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            ok.Click += OkClick;
            // With right-to-left flow, Cancel, which is added first, sits at the far right and OK
            // sits to its left.
            var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Dock = DockStyle.Fill };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            layout.Controls.Add(buttons);
            layout.SetColumnSpan(buttons, 2);
            Controls.Add(layout);
            // Enter triggers OK and Escape triggers Cancel.
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>The new password, set when the change succeeded (DialogResult.OK).</summary>
        public string NewPassword { get; private set; }

        private static void AddRow(TableLayoutPanel layout, string caption, Control editor)
        {
            layout.Controls.Add(new Label { Text = caption, AutoSize = true, Anchor = AnchorStyles.Left });
            layout.Controls.Add(editor);
        }

        /// <summary>
        /// The checks run in order: the confirmation must match, the password rules must pass, and
        /// the old password must log on. Each failure shows a warning and returns, so a mismatch
        /// never reaches the server.
        /// </summary>
        private void OkClick(object sender, EventArgs e)
        {
            // The != operator compares ordinally and is case-sensitive, so "Abc1" and "abc1" do
            // not match.
            if (_newPassword.Text != _confirmPassword.Text)
            {
                MessageBox.Show(this, Strings.ChangePasswordForm_ConfirmPasswordDNM, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            var security = ServiceManager.CurrentSecurityService;
            var language = new LanguageProvider(() => Formatter.CurrentUICulture);
            // A null or empty result means the rules are met; any other text is shown to the user
            // as the reason.
            var problem = security.MeetsPasswordRequirements(_newPassword.Text, language);
            if (!string.IsNullOrEmpty(problem))
            {
                MessageBox.Show(this, problem, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // The old password is proved by logging on with it; the change is made in that session.
            var auth = security.Login(_dataSourceId, _firmId, _catalogName, _userName, _oldPassword.Text, language, Formatter.CurrentCulture);
            // A null session means the logon failed, and this is reported as an incorrect old
            // password.
            if (auth == null)
            {
                MessageBox.Show(this, Strings.ChangePasswordForm_OldPasswordIncorrect, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            bool changed;
            // The finally block logs out even when ChangePassword throws, so the session is always
            // ended; the exception still leaves the click handler.
            try
            {
                changed = security.ChangePassword(auth, _userName, _newPassword.Text, false);
            }
            finally
            {
                security.Logout(auth);
            }
            // A false result is shown as an error, and the dialog stays open for another try.
            if (!changed)
            {
                MessageBox.Show(this, Strings.ChangePasswordForm_CannotChangePassword, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // NewPassword is set before DialogResult, so a caller that sees OK from ShowDialog can
            // read the new value.
            NewPassword = _newPassword.Text;
            DialogResult = DialogResult.OK;
        }
    }
}
