/*
 * Two-step dialog. In the first step the user enters or is given a firm ID and generates a
 * time-based password; in the second step the password is shown and can be copied, refreshed or
 * discarded with Back. IsLaunchedFromCSApp is set once in the constructor and locks the ID field.
 * Whether Password is empty drives UpdateForm, which switches control visibility, focus and the
 * Enter-key button between the two steps. ChangeLocale sets the shared Localization culture and
 * relabels every control.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using CyvaVio.Authenticator.Desktop.PasswordGenerator.Localizations;

namespace CyvaVio.Authenticator.Desktop.PasswordGenerator
{
    public class GeneratorForm : Form
    {
        /// <summary>
        /// True when the constructor received a firm ID. In that case FirmId stays as given and is
        /// never reread from the text box.
        /// </summary>
        private bool IsLaunchedFromCSApp;
        private System.ComponentModel.IContainer components = null;
        private Panel panel1;
        private Button CloseButton;
        private TextBox FirmIdInputField;
        private Label label1;
        private Button GenerateButton;
        private Label MessageLabel;
        private Button BackButton;
        private Button CopyButton;
        private Button RefreshButton;
        private TextBox PasswordBox;

        public string Password { get; private set; }

        public string FirmId { get; private set; }

        /// <summary>
        /// A null or empty Password means step 1. Any other value means step 2.
        /// </summary>
        public bool IsPassGenerated => !String.IsNullOrEmpty(Password);
        
        
        #region Constructor

        public GeneratorForm(string initFirmId = null, string locale = "en-US")
        {
            IsLaunchedFromCSApp = !string.IsNullOrEmpty(initFirmId);

            FirmId = initFirmId;
            
            // Must run before UpdateForm and ChangeLocale, because both touch the controls created
            // here.
            InitializeComponent();
            
            UpdateForm();

            ChangeLocale(locale);
        }

        #endregion
        
        #region User Interactions
        
        private void CloseButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void FirmIdInputField_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Marks every key that is neither a digit nor a control character as handled, so it is
            // not typed. Backspace and Ctrl shortcuts still pass.
            e.Handled = !Char.IsDigit(e.KeyChar) && !Char.IsControl(e.KeyChar);
        }
        
        private void GenerateButton_Click(object sender, EventArgs e)
        {
            OnGenerate();
        }

        private void RefreshButton_Click(object sender, EventArgs e)
        {
            // Takes the same path as Generate, so the password only changes once the UTC minute
            // has moved on.
            OnGenerate();
        }   
        
        private void CopyButton_Click(object sender, EventArgs e)
        {
            Clipboard.SetText(PasswordBox.Text);
            SetFocusForStep2();
        }
        
        private void BackButton_Click(object sender, EventArgs e)
        {
            // Clearing Password sends UpdateForm back to step 1. With a supplied ID, UpdateForm
            // refills the cleared field from FirmId.
            Password = String.Empty;
            FirmIdInputField.Clear();
            UpdateForm();
        }

        #endregion

        #region Miscellaneous
        
        public void UpdateForm()
        {
            bool isPassGenerated = IsPassGenerated;
            
            GenerateButton.Visible = !isPassGenerated;
            MessageLabel.Visible = isPassGenerated;
            RefreshButton.Visible = isPassGenerated;
            CopyButton.Visible = isPassGenerated;
            BackButton.Visible = isPassGenerated;
            PasswordBox.Visible = isPassGenerated;
            PasswordBox.Text = Password;
            FirmIdInputField.ReadOnly = isPassGenerated;
            // The field is editable only when no ID was supplied and no password is shown.
            FirmIdInputField.Enabled = (!IsLaunchedFromCSApp) && (!isPassGenerated);
            
            // Runs after the generic settings so that a supplied ID overrides them, keeping the
            // field filled and read-only in both steps.
            if(IsLaunchedFromCSApp){
                FirmIdInputField.Text = FirmId;
                FirmIdInputField.ReadOnly = true;
            }

            if (!isPassGenerated)
            {
                SetFocusForStep1();
            }
            else
            {
                SetFocusForStep2();
            }
            
            // Repaints the invalidated areas now instead of waiting for the message loop.
            Update();
        }

        public void ChangeLocale(string locale)
        {
            try
            {
                // An unknown culture name throws, and the catch falls back to en-US.
                // Localization.Culture is static, so the choice also applies to any later lookups
                // elsewhere.
                Localization.Culture = new CultureInfo(locale);
            }
            catch (Exception)
            {
                Localization.Culture = new CultureInfo("en-US");
            }

            this.Text = Localization.PasswordGenerator_FormTitle;
            label1.Text = Localization.PasswordGenerator_LabelText_FirmId;
            GenerateButton.Text = Localization.PasswordGenerator_ButtonText_Generate;
            MessageLabel.Text = Localization.PasswordGenerator_MessageLabel_Expiration;
            RefreshButton.Text = Localization.PasswordGenerator_ButtonText_Refresh;
            CopyButton.Text = Localization.PasswordGenerator_ButtonText_Copy;
            BackButton.Text = Localization.PasswordGenerator_ButtonText_Back;
            CloseButton.Text = Localization.PasswordGenerator_ButtonText_Close;

            // For fr-CA only, label1 moves 60 pixels and MessageLabel 30 pixels left of where they
            // currently sit.
            if (Localization.Culture.ToString().Equals("fr-CA"))
            {
                Point pNew = new Point(label1.Location.X - 60, label1.Location.Y);   
                label1.Location = pNew;
                pNew = new Point(MessageLabel.Location.X - 30, MessageLabel.Location.Y);
                MessageLabel.Location = pNew;
            }
        }

        public string GeneratePassword()
        {
            // A supplied ID is used as is. Otherwise the ID is read from the text box, and an
            // empty box returns an empty string instead of a hash.
            if (!IsLaunchedFromCSApp)
            {
                FirmId = FirmIdInputField.Text;
                if (String.IsNullOrEmpty(FirmId))
                {
                    return String.Empty;
                }
            }
            return Generator.GeneratePassword(DateTime.UtcNow, FirmId);
        } 

        #endregion

        #region Private Methods
        
        private void OnGenerate()
        { 
            // In manual mode an empty box shows a warning and stays on step 1, leaving Password
            // and the form unchanged. A supplied ID skips this check.
            if (String.IsNullOrEmpty(FirmIdInputField.Text) && (!IsLaunchedFromCSApp))
            {
                MessageBox.Show(Localization.PasswordGenerator_ErrorMsg_MissingFirmId,
                    Localization.PasswordGenerator_ErrorMsg_Warning,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);

                SetFocusForStep1();
                return;
            }
            Password = GeneratePassword();
            UpdateForm();
        }        
        
        private void PasswordBox_GotFocus(object sender, EventArgs e)
        {
            PasswordBox.SelectAll();
        }  
        
        private void SetFocusForStep1()
        { 
            // Enter triggers Generate in step 1. The ID field then takes the caret when it is
            // editable.
            AcceptButton = GenerateButton;
            ActiveControl = GenerateButton;
            if(!IsLaunchedFromCSApp)
                FirmIdInputField.Select();
        }
        
        private void SetFocusForStep2()
        {
            PasswordBox.Select();
            // Enter triggers Copy in step 2. When focus moves into the box, GotFocus selects its
            // whole text.
            AcceptButton = CopyButton;
        }
        #endregion

        #region Windows Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls with their starting layout. Among the step controls only
        /// GenerateButton starts visible, and ChangeLocale replaces the English texts set here.
        /// CloseButton is the CancelButton, so Esc closes the dialog.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new Panel();
            this.PasswordBox = new TextBox();
            this.BackButton = new Button();
            this.CopyButton = new Button();
            this.RefreshButton = new Button();
            this.MessageLabel = new Label();
            this.GenerateButton = new Button();
            this.label1 = new Label();
            this.FirmIdInputField = new TextBox();
            this.CloseButton = new Button();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = SystemColors.HighlightText;
            this.panel1.BorderStyle = BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.PasswordBox);
            this.panel1.Controls.Add(this.BackButton);
            this.panel1.Controls.Add(this.CopyButton);
            this.panel1.Controls.Add(this.RefreshButton);
            this.panel1.Controls.Add(this.MessageLabel);
            this.panel1.Controls.Add(this.GenerateButton);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.FirmIdInputField);
            this.panel1.Location = new Point(13, 13);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(379, 190);
            this.panel1.TabIndex = 0;
            // 
            // PasswordBox
            // 
            this.PasswordBox.BorderStyle = BorderStyle.None;
            this.PasswordBox.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.PasswordBox.Location = new Point(83, 65);
            this.PasswordBox.Name = "PasswordBox";
            this.PasswordBox.ReadOnly = true;
            this.PasswordBox.Size = new Size(213, 19);
            this.PasswordBox.TabIndex = 1;
            this.PasswordBox.TextAlign = HorizontalAlignment.Center;
            this.PasswordBox.Visible = false;
            this.PasswordBox.GotFocus += new EventHandler(this.PasswordBox_GotFocus);
            // 
            // BackButton
            // 
            this.BackButton.Font = new Font("Microsoft Sans Serif", 8.25F);
            this.BackButton.Location = new Point(232, 130);
            this.BackButton.Name = "BackButton";
            this.BackButton.Size = new Size(75, 23);
            this.BackButton.TabIndex = 5;
            this.BackButton.Text = "Back";
            this.BackButton.UseVisualStyleBackColor = true;
            this.BackButton.Visible = false;
            this.BackButton.Click += new EventHandler(this.BackButton_Click);
            // 
            // CopyButton
            // 
            this.CopyButton.Font = new Font("Microsoft Sans Serif", 8.25F);
            this.CopyButton.Location = new Point(151, 130);
            this.CopyButton.Name = "CopyButton";
            this.CopyButton.Size = new Size(75, 23);
            this.CopyButton.TabIndex = 4;
            this.CopyButton.Text = "Copy";
            this.CopyButton.UseVisualStyleBackColor = true;
            this.CopyButton.Visible = false;
            this.CopyButton.Click += new EventHandler(this.CopyButton_Click);
            // 
            // RefreshButton
            // 
            this.RefreshButton.Font = new Font("Microsoft Sans Serif", 8.25F);
            this.RefreshButton.Location = new Point(70, 130);
            this.RefreshButton.Name = "RefreshButton";
            this.RefreshButton.Size = new Size(75, 23);
            this.RefreshButton.TabIndex = 3;
            this.RefreshButton.Text = "Refresh";
            this.RefreshButton.UseVisualStyleBackColor = true;
            this.RefreshButton.Visible = false;
            this.RefreshButton.Click += new EventHandler(this.RefreshButton_Click);
            // 
            // MessageLabel
            // 
            this.MessageLabel.AutoSize = true;
            this.MessageLabel.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.MessageLabel.Location = new Point(72, 102);
            this.MessageLabel.Name = "MessageLabel";
            this.MessageLabel.Size = new Size(222, 13);
            this.MessageLabel.TabIndex = 3;
            this.MessageLabel.Text = "Temporary passwords expire after 15 minutes.";
            this.MessageLabel.TextAlign = ContentAlignment.MiddleCenter;
            this.MessageLabel.Visible = false;
            // 
            // GenerateButton
            // 
            this.GenerateButton.Font = new Font("Microsoft Sans Serif", 8.25F);
            this.GenerateButton.Location = new Point(83, 61);
            this.GenerateButton.Name = "GenerateButton";
            this.GenerateButton.Size = new Size(213, 27);
            this.GenerateButton.TabIndex = 2;
            this.GenerateButton.Text = "Generate temporary password";
            this.GenerateButton.UseVisualStyleBackColor = true;
            this.GenerateButton.Click += new EventHandler(this.GenerateButton_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new Font("Microsoft Sans Serif", 8.25F);
            this.label1.Location = new Point(80, 27);
            this.label1.Name = "label1";
            this.label1.Size = new Size(40, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Firm ID";
            this.label1.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // FirmIdInputField
            // 
            this.FirmIdInputField.ImeMode = ImeMode.NoControl;
            this.FirmIdInputField.Location = new Point(126, 26);
            this.FirmIdInputField.MaxLength = 10;
            this.FirmIdInputField.Name = "FirmIdInputField";
            this.FirmIdInputField.Size = new Size(170, 20);
            this.FirmIdInputField.TabIndex = 0;
            this.FirmIdInputField.KeyPress += new KeyPressEventHandler(this.FirmIdInputField_KeyPress);
            // 
            // CloseButton
            // 
            this.CloseButton.DialogResult = DialogResult.Cancel;
            this.CloseButton.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.CloseButton.Location = new Point(317, 214);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new Size(75, 23);
            this.CloseButton.TabIndex = 0;
            this.CloseButton.Text = "Close";
            this.CloseButton.UseVisualStyleBackColor = true;
            this.CloseButton.Click += new EventHandler(this.CloseButton_Click);
            // 
            // GeneratorForm
            // 
            this.AcceptButton = this.GenerateButton;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.CloseButton;
            this.ClientSize = new Size(404, 245);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GeneratorForm";
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Temporary Password for Offline Mode";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
