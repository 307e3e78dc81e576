namespace CyvaVio.Authenticator.Desktop
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using CyvaVio.Authenticator.Desktop.Interfaces;
    using CyvaVio.Authenticator.Desktop.Properties;

    public partial class OfflinePasswordInputDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// The app name label
        /// </summary>
        private Label AppNameLabel;

        /// <summary>
        /// The back link
        /// </summary>
        private LinkLabel BackLink;

        /// <summary>
        /// The invite label
        /// </summary>
        private Label InviteLabel;

        /// <summary>
        /// The password input box
        /// </summary>
        private CyvaVio.Authenticator.Desktop.CustomUIControls.CustomTextBox PasswordInputBox;

        /// <summary>
        /// The contact label
        /// </summary>
        private Label ContactLabel;

        /// <summary>
        /// The continue button
        /// </summary>
        public CyvaVio.Authenticator.Desktop.CustomUIControls.RoundedButton ContinueButton;

        /// <summary>
        /// The error icon box
        /// </summary>
        private System.Windows.Forms.PictureBox ErrorIconBox;

        /// <summary>
        /// The error label
        /// </summary>
        private Label ErrorLabel;

        /// <summary>
        /// The panel password form
        /// </summary>
        private Panel PanelPasswordForm;

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.AppNameLabel = new System.Windows.Forms.Label();
            this.BackLink = new System.Windows.Forms.LinkLabel();
            this.InviteLabel = new System.Windows.Forms.Label();
            this.PasswordInputBox = new CyvaVio.Authenticator.Desktop.CustomUIControls.CustomTextBox();
            this.ContactLabel = new System.Windows.Forms.Label();
            this.ContinueButton = new CyvaVio.Authenticator.Desktop.CustomUIControls.RoundedButton();
            this.ErrorIconBox = new System.Windows.Forms.PictureBox();
            this.ErrorLabel = new System.Windows.Forms.Label();
            this.PanelPasswordForm = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorIconBox)).BeginInit();
            this.PanelPasswordForm.SuspendLayout();
            this.SuspendLayout();

            // 
            // AppNameLabel
            // 
            this.AppNameLabel.AutoSize = true;
            this.AppNameLabel.Font = new System.Drawing.Font("Arial", 18F, System.Drawing.FontStyle.Bold);
            this.AppNameLabel.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.AppNameLabel.Location = new System.Drawing.Point(60, 89);
            this.AppNameLabel.MaximumSize = new System.Drawing.Size(316, 0);
            this.AppNameLabel.Name = "AppNameLabel";
            this.AppNameLabel.Size = new System.Drawing.Size(316, 58);
            this.AppNameLabel.TabIndex = 1;
            this.AppNameLabel.Text = "Enter temporary password\r\nfor {app_name}";

            // 
            // BackLink
            // 
            this.BackLink.AccessibleDescription = "";
            this.BackLink.AccessibleName = "";
            this.BackLink.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.BackLink.AutoSize = true;
            this.BackLink.Cursor = System.Windows.Forms.Cursors.Hand;
            this.BackLink.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.BackLink.Image = Resources.BackArrow;
            this.BackLink.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.BackLink.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.BackLink.LinkColor = System.Drawing.Color.FromArgb(0, 93, 162);
            this.BackLink.Location = new System.Drawing.Point(65, 41);
            this.BackLink.Name = "BackLink";
            this.BackLink.Size = new System.Drawing.Size(59, 16);
            this.BackLink.TabIndex = 3;
            this.BackLink.TabStop = true;
            this.BackLink.Text = "     Back";
            this.BackLink.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.BackLink.VisitedLinkColor = System.Drawing.Color.FromArgb(0, 93, 162);
            this.BackLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.BackLink_LinkClicked);
            this.BackLink.Click += new System.EventHandler(this.BackLink_Click);

            // 
            // InviteLabel
            // 
            this.InviteLabel.AccessibleName = "";
            this.InviteLabel.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            this.InviteLabel.AutoSize = true;
            this.InviteLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.InviteLabel.ForeColor = System.Drawing.Color.FromArgb(31, 31, 31);
            this.InviteLabel.Location = new System.Drawing.Point(2, 0);
            this.InviteLabel.Name = "InviteLabel";
            this.InviteLabel.Size = new System.Drawing.Size(171, 19);
            this.InviteLabel.TabIndex = 2;
            this.InviteLabel.Text = "Temporary password";

            // 
            // PasswordInputBox
            // 
            this.PasswordInputBox.AccessibleName = "Temporary password";
            this.PasswordInputBox.BorderColor = System.Drawing.Color.FromArgb(115, 115, 115);
            this.PasswordInputBox.BorderStyle = BorderStyle.FixedSingle;
            this.PasswordInputBox.Font = new System.Drawing.Font("Arial", 18F);
            this.PasswordInputBox.ForeColor = System.Drawing.Color.FromArgb(115, 115, 115);
            this.PasswordInputBox.Location = new System.Drawing.Point(8, 27);
            this.PasswordInputBox.Name = "PasswordInputBox";
            this.PasswordInputBox.MaxLength = 32;
            this.PasswordInputBox.Size = new System.Drawing.Size(270, 35);
            this.PasswordInputBox.TabIndex = 1;

            // 
            // ContactLabel
            // 
            this.ContactLabel.AccessibleDescription = "Not working? Contact your firm admin or call Support at (555) 010-0199.";
            this.ContactLabel.AutoSize = true;
            this.ContactLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ContactLabel.ForeColor = System.Drawing.Color.Black;
            this.ContactLabel.Location = new System.Drawing.Point(2, 102);
            this.ContactLabel.MaximumSize = new System.Drawing.Size(320, 75);
            this.ContactLabel.Name = "ContactLabel";
            this.ContactLabel.Size = new System.Drawing.Size(289, 36);
            this.ContactLabel.TabIndex = 3;
            this.ContactLabel.Text = "Not working? Contact your firm admin or \r\ncall Support at (555) 010-0199.";

            // 
            // ContinueButton
            // 
            this.ContinueButton.AutoSize = true;
            this.ContinueButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ContinueButton.BackColor = System.Drawing.Color.FromArgb(0, 93, 162);
            this.ContinueButton.BackgroundColor = Color.FromArgb(0, 93, 162);
            this.ContinueButton.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.ContinueButton.BorderRadius = 8;
            this.ContinueButton.BorderSize = 2;
            this.ContinueButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ContinueButton.FlatAppearance.BorderSize = 0;
            this.ContinueButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ContinueButton.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Bold);
            this.ContinueButton.ForeColor = Color.White;
            this.ContinueButton.Location = new System.Drawing.Point(4, 182);
            this.ContinueButton.Name = "ContinueButton";
            this.ContinueButton.Padding = new Padding(16, 12, 16, 12);
            this.ContinueButton.Size = new Size(143, 58);
            this.ContinueButton.TabIndex = 2;
            this.ContinueButton.TextColor = Color.White;
            this.ContinueButton.Text = "Continue";
            this.ContinueButton.UseVisualStyleBackColor = false;
            this.ContinueButton.Click += new System.EventHandler(this.ContinueButton_Click);

            // 
            // ErrorIconBox
            // 
            this.ErrorIconBox.Image = Resources.ErrorIcon;
            this.ErrorIconBox.Location = new System.Drawing.Point(6, 70);
            this.ErrorIconBox.Name = "ErrorIconBox";
            this.ErrorIconBox.Size = new System.Drawing.Size(16, 16);
            this.ErrorIconBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.ErrorIconBox.TabIndex = 5;
            this.ErrorIconBox.TabStop = false;
            this.ErrorIconBox.Visible = false;

            // 
            // ErrorLabel
            // 
            this.ErrorLabel.AutoSize = true;
            this.ErrorLabel.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold);
            this.ErrorLabel.ForeColor = System.Drawing.Color.FromArgb(220, 10, 10);
            this.ErrorLabel.Location = new System.Drawing.Point(DistancePixelsBetweenAppNameAndPasswordForm, 70);
            this.ErrorLabel.Name = "ErrorLabel";
            this.ErrorLabel.Size = new System.Drawing.Size(309, 16);
            this.ErrorLabel.TabIndex = 6;
            this.ErrorLabel.Text = "Password not recognized. Please try again.";
            this.ErrorLabel.Visible = false;

            // 
            // PanelPasswordForm
            // 
            this.PanelPasswordForm.Controls.Add(this.InviteLabel);
            this.PanelPasswordForm.Controls.Add(this.PasswordInputBox);
            this.PanelPasswordForm.Controls.Add(this.ErrorLabel);
            this.PanelPasswordForm.Controls.Add(this.ContactLabel);
            this.PanelPasswordForm.Controls.Add(this.ErrorIconBox);
            this.PanelPasswordForm.Controls.Add(this.ContinueButton);
            this.PanelPasswordForm.Location = new System.Drawing.Point(52, 200);
            this.PanelPasswordForm.Name = "PanelPasswordForm";
            this.PanelPasswordForm.Size = new Size(AppNameLabelMaxWidth, 313);
            this.PanelPasswordForm.TabIndex = 0;

            // 
            // OfflinePasswordInputDialog
            // 
            this.AcceptButton = this.ContinueButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.BackLink;
            this.ClientSize = new System.Drawing.Size(434, 561);
            this.Controls.Add(this.PanelPasswordForm);
            this.Controls.Add(this.BackLink);
            this.Controls.Add(this.AppNameLabel);
            this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(450, 600);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(450, 600);
            this.Name = "OfflinePasswordInputDialog";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Work offline";
            ((System.ComponentModel.ISupportInitialize)(this.ErrorIconBox)).EndInit();
            this.PanelPasswordForm.ResumeLayout(false);
            this.PanelPasswordForm.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        DialogResult IOfflineModeScreen.ShowDialog()
        {
            return this.ShowDialog();
        }
    }
}
