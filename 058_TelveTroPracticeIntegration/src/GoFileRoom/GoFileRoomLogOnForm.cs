/*
 * A fixed-size modal dialog that collects a login name and a password, with the password masked by
 * the system password character. Callers set and read the values through the properties, which
 * pass straight through to the controls. OK and Cancel close the dialog with the matching
 * DialogResult, and Enter and Escape trigger those two buttons.
 */
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;

namespace TelveTro.Practice.Integration.GoFileRoom
{
    /// <summary>
    /// Asks for the login name and password of an online service, optionally offering to remember them.
    /// </summary>
    public class GoFileRoomLogOnForm : JalsaLiaForm
    {
        private Label _loginLabel;
        private TextBox _loginTextBox;
        private Label _passwordLabel;
        private TextBox _passwordTextBox;
        private CheckBox _rememberCheckBox;
        private Button _okButton;
        private Button _cancelButton;

        public GoFileRoomLogOnForm()
        {
            InitializeComponent();
        }

        public string Login
        {
            get => _loginTextBox.Text;
            set => _loginTextBox.Text = value;
        }

        public string Password
        {
            get => _passwordTextBox.Text;
            set => _passwordTextBox.Text = value;
        }

        public bool RememberInformation
        {
            get => _rememberCheckBox.Checked;
            set => _rememberCheckBox.Checked = value;
        }

        /// <summary>
        /// The check box is created hidden, so a caller must set this to true before the user can
        /// choose to remember the login.
        /// </summary>
        public bool RememberInformationVisible
        {
            get => _rememberCheckBox.Visible;
            set => _rememberCheckBox.Visible = value;
        }

        public override void PerformTranslation()
        {
            base.PerformTranslation();
            // The title resource is filled with the brand's GoFileRoom name for the current UI
            // culture.
            Text = StringFormatter.Format(Resources.Strings.GoFileRoomLogOnForm_Title, BrandManager.GetString("GoFileRoom", Formatter.CurrentUICulture));
            _loginLabel.Text = Resources.Strings.GoFileRoomLogOnForm_Login;
            _passwordLabel.Text = Resources.Strings.GoFileRoomLogOnForm_Password;
            _rememberCheckBox.Text = Resources.Strings.GoFileRoomLogOnForm_Remember_login_information;
        }

        private void InitializeComponent()
        {
            _loginLabel = new Label { Name = "_loginLabel", Location = new System.Drawing.Point(12, 15), AutoSize = true, Text = "Login:" };
            _loginTextBox = new TextBox { Name = "_loginTextBox", Location = new System.Drawing.Point(100, 12), Width = 210, TabIndex = 0 };
            _passwordLabel = new Label { Name = "_passwordLabel", Location = new System.Drawing.Point(12, 44), AutoSize = true, Text = "Password:" };
            _passwordTextBox = new TextBox { Name = "_passwordTextBox", Location = new System.Drawing.Point(100, 41), Width = 210, TabIndex = 1, UseSystemPasswordChar = true };
            _rememberCheckBox = new CheckBox { Name = "_rememberCheckBox", Location = new System.Drawing.Point(100, 70), AutoSize = true, TabIndex = 2, Visible = false, Text = "Remember login information" };
            _okButton = new Button { Name = "_okButton", Location = new System.Drawing.Point(154, 104), TabIndex = 3, Text = "OK", DialogResult = DialogResult.OK };
            _cancelButton = new Button { Name = "_cancelButton", Location = new System.Drawing.Point(235, 104), TabIndex = 4, Text = "Cancel", DialogResult = DialogResult.Cancel };
            SuspendLayout();
            AcceptButton = _okButton;
            CancelButton = _cancelButton;
            ClientSize = new System.Drawing.Size(325, 141);
            Controls.AddRange(new Control[] { _loginLabel, _loginTextBox, _passwordLabel, _passwordTextBox, _rememberCheckBox, _okButton, _cancelButton });
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "GoFileRoomLogOnForm";
            StartPosition = FormStartPosition.CenterParent;
            Text = "GoFileRoom Login Information";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
