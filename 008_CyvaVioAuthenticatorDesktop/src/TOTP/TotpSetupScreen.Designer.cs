namespace CyvaVio.Authenticator.Desktop.TOTP
{
    partial class TotpSetupScreen
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.BackLink = new System.Windows.Forms.LinkLabel();
            this.NameLabel = new System.Windows.Forms.Label();
            this.GenDescriptionLabel = new System.Windows.Forms.Label();
            this.StepOneLabel = new System.Windows.Forms.Label();
            this.StepOneDescriptionLabel = new System.Windows.Forms.Label();
            this.StepTwoLabel = new System.Windows.Forms.Label();
            this.StepTwoDescriptionLabel = new System.Windows.Forms.Label();
            this.QRPictureBox = new System.Windows.Forms.PictureBox();
            this.QRDescriptionLabel = new System.Windows.Forms.Label();
            this.OrLabel = new System.Windows.Forms.Label();
            this.StepThreeLabel = new System.Windows.Forms.Label();
            this.StepThreeDescriptionLabel = new System.Windows.Forms.Label();
            this.ManualCodeDescriptionLabel = new System.Windows.Forms.Label();
            this.ErrorIconBox = new System.Windows.Forms.PictureBox();
            this.ErrorLabel = new System.Windows.Forms.Label();
            this.ManualCodeTextBox = new System.Windows.Forms.TextBox();
            this.TOTPInputBox = new CyvaVio.Authenticator.Desktop.CustomUIControls.CustomTextBox();
            this.ActivateButton = new CyvaVio.Authenticator.Desktop.CustomUIControls.RoundedButton();
            ((System.ComponentModel.ISupportInitialize)(this.QRPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorIconBox)).BeginInit();
            this.SuspendLayout();
            // 
            // BackLink
            // 
            this.BackLink.AutoSize = true;
            this.BackLink.Cursor = System.Windows.Forms.Cursors.Hand;
            this.BackLink.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.BackLink.Image = global::CyvaVio.Authenticator.Desktop.Properties.Resources.BackArrow;
            this.BackLink.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.BackLink.LinkArea = new System.Windows.Forms.LinkArea(0, 100);
            this.BackLink.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.BackLink.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(93)))), ((int)(((byte)(162)))));
            this.BackLink.Location = new System.Drawing.Point(57, 42);
            this.BackLink.Margin = new System.Windows.Forms.Padding(48, 33, 3, 0);
            this.BackLink.Name = "BackLink";
            this.BackLink.Size = new System.Drawing.Size(57, 21);
            this.BackLink.TabIndex = 4;
            this.BackLink.TabStop = true;
            this.BackLink.Text = "     Back";
            this.BackLink.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.BackLink.UseCompatibleTextRendering = true;
            this.BackLink.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(93)))), ((int)(((byte)(162)))));
            this.BackLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.BackLink_LinkClicked);
            // 
            // NameLabel
            // 
            this.NameLabel.AutoSize = true;
            this.NameLabel.Font = new System.Drawing.Font("Arial", 18F, System.Drawing.FontStyle.Bold);
            this.NameLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.NameLabel.Location = new System.Drawing.Point(55, 91);
            this.NameLabel.Margin = new System.Windows.Forms.Padding(3, 33, 3, 0);
            this.NameLabel.MaximumSize = new System.Drawing.Size(316, 0);
            this.NameLabel.Name = "NameLabel";
            this.NameLabel.Size = new System.Drawing.Size(250, 29);
            this.NameLabel.TabIndex = 5;
            this.NameLabel.Text = "Mobile authenticator";
            // 
            // GenDescriptionLabel
            // 
            this.GenDescriptionLabel.AutoSize = true;
            this.GenDescriptionLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.GenDescriptionLabel.ForeColor = System.Drawing.Color.Black;
            this.GenDescriptionLabel.Location = new System.Drawing.Point(57, 132);
            this.GenDescriptionLabel.Margin = new System.Windows.Forms.Padding(3, 23, 3, 0);
            this.GenDescriptionLabel.MaximumSize = new System.Drawing.Size(392, 75);
            this.GenDescriptionLabel.Name = "GenDescriptionLabel";
            this.GenDescriptionLabel.Size = new System.Drawing.Size(385, 72);
            this.GenDescriptionLabel.TabIndex = 6;
            this.GenDescriptionLabel.Text = "{{ApplicationName}} requires an internet connection to sign in.\r\nWhen no connect" +
    "ion is available, you can choose to \r\nwork offline using a code from your mobil" +
    "e device.";
            // 
            // StepOneLabel
            // 
            this.StepOneLabel.AutoSize = true;
            this.StepOneLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.StepOneLabel.ForeColor = System.Drawing.Color.Black;
            this.StepOneLabel.Location = new System.Drawing.Point(56, 218);
            this.StepOneLabel.Margin = new System.Windows.Forms.Padding(3, 32, 3, 0);
            this.StepOneLabel.MaximumSize = new System.Drawing.Size(392, 75);
            this.StepOneLabel.Name = "StepOneLabel";
            this.StepOneLabel.Size = new System.Drawing.Size(57, 19);
            this.StepOneLabel.TabIndex = 7;
            this.StepOneLabel.Text = "Step 1";
            // 
            // StepOneDescriptionLabel
            // 
            this.StepOneDescriptionLabel.AutoSize = true;
            this.StepOneDescriptionLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.StepOneDescriptionLabel.ForeColor = System.Drawing.Color.Black;
            this.StepOneDescriptionLabel.Location = new System.Drawing.Point(57, 245);
            this.StepOneDescriptionLabel.Margin = new System.Windows.Forms.Padding(3, 8, 3, 0);
            this.StepOneDescriptionLabel.Name = "StepOneDescriptionLabel";
            this.StepOneDescriptionLabel.Size = new System.Drawing.Size(378, 18);
            this.StepOneDescriptionLabel.TabIndex = 8;
            this.StepOneDescriptionLabel.Text = "Download an authenticator app to your mobile device.";
            // 
            // StepTwoLabel
            // 
            this.StepTwoLabel.AutoSize = true;
            this.StepTwoLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.StepTwoLabel.ForeColor = System.Drawing.Color.Black;
            this.StepTwoLabel.Location = new System.Drawing.Point(56, 296);
            this.StepTwoLabel.Margin = new System.Windows.Forms.Padding(3, 32, 3, 0);
            this.StepTwoLabel.MaximumSize = new System.Drawing.Size(392, 75);
            this.StepTwoLabel.Name = "StepTwoLabel";
            this.StepTwoLabel.Size = new System.Drawing.Size(57, 19);
            this.StepTwoLabel.TabIndex = 10;
            this.StepTwoLabel.Text = "Step 2";
            // 
            // StepTwoDescriptionLabel
            // 
            this.StepTwoDescriptionLabel.AutoSize = true;
            this.StepTwoDescriptionLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.StepTwoDescriptionLabel.ForeColor = System.Drawing.Color.Black;
            this.StepTwoDescriptionLabel.Location = new System.Drawing.Point(57, 323);
            this.StepTwoDescriptionLabel.Margin = new System.Windows.Forms.Padding(3, 8, 3, 0);
            this.StepTwoDescriptionLabel.MaximumSize = new System.Drawing.Size(392, 75);
            this.StepTwoDescriptionLabel.Name = "StepTwoDescriptionLabel";
            this.StepTwoDescriptionLabel.Size = new System.Drawing.Size(277, 18);
            this.StepTwoDescriptionLabel.TabIndex = 11;
            this.StepTwoDescriptionLabel.Text = "Open the app, then add a new account.";
            // 
            // QRPictureBox
            // 
            this.QRPictureBox.AccessibleName = "QR Code";
            this.QRPictureBox.Location = new System.Drawing.Point(60, 376);
            this.QRPictureBox.Margin = new System.Windows.Forms.Padding(3, 8, 3, 3);
            this.QRPictureBox.MaximumSize = new System.Drawing.Size(120, 120);
            this.QRPictureBox.MinimumSize = new System.Drawing.Size(120, 120);
            this.QRPictureBox.Name = "QRPictureBox";
            this.QRPictureBox.Size = new System.Drawing.Size(120, 120);
            this.QRPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.QRPictureBox.TabIndex = 8;
            this.QRPictureBox.TabStop = false;
            // 
            // QRDescriptionLabel
            // 
            this.QRDescriptionLabel.AutoSize = true;
            this.QRDescriptionLabel.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.QRDescriptionLabel.ForeColor = System.Drawing.Color.Black;
            this.QRDescriptionLabel.Location = new System.Drawing.Point(57, 352);
            this.QRDescriptionLabel.Margin = new System.Windows.Forms.Padding(3, 11, 3, 0);
            this.QRDescriptionLabel.MaximumSize = new System.Drawing.Size(392, 75);
            this.QRDescriptionLabel.Name = "QRDescriptionLabel";
            this.QRDescriptionLabel.Size = new System.Drawing.Size(104, 16);
            this.QRDescriptionLabel.TabIndex = 12;
            this.QRDescriptionLabel.Text = "Scan QR code:";
            // 
            // OrLabel
            // 
            this.OrLabel.AutoSize = true;
            this.OrLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.OrLabel.ForeColor = System.Drawing.Color.Black;
            this.OrLabel.Location = new System.Drawing.Point(201, 418);
            this.OrLabel.Margin = new System.Windows.Forms.Padding(18, 0, 18, 0);
            this.OrLabel.MaximumSize = new System.Drawing.Size(392, 75);
            this.OrLabel.Name = "OrLabel";
            this.OrLabel.Size = new System.Drawing.Size(22, 18);
            this.OrLabel.TabIndex = 13;
            this.OrLabel.Text = "or";
            // 
            // StepThreeLabel
            // 
            this.StepThreeLabel.AutoSize = true;
            this.StepThreeLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.StepThreeLabel.ForeColor = System.Drawing.Color.Black;
            this.StepThreeLabel.Location = new System.Drawing.Point(56, 523);
            this.StepThreeLabel.Margin = new System.Windows.Forms.Padding(3, 24, 3, 0);
            this.StepThreeLabel.MaximumSize = new System.Drawing.Size(392, 75);
            this.StepThreeLabel.Name = "StepThreeLabel";
            this.StepThreeLabel.Size = new System.Drawing.Size(57, 19);
            this.StepThreeLabel.TabIndex = 16;
            this.StepThreeLabel.Text = "Step 3";
            // 
            // StepThreeDescriptionLabel
            // 
            this.StepThreeDescriptionLabel.AutoSize = true;
            this.StepThreeDescriptionLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.StepThreeDescriptionLabel.ForeColor = System.Drawing.Color.Black;
            this.StepThreeDescriptionLabel.Location = new System.Drawing.Point(57, 550);
            this.StepThreeDescriptionLabel.Margin = new System.Windows.Forms.Padding(3, 8, 3, 0);
            this.StepThreeDescriptionLabel.MaximumSize = new System.Drawing.Size(392, 75);
            this.StepThreeDescriptionLabel.Name = "StepThreeDescriptionLabel";
            this.StepThreeDescriptionLabel.Size = new System.Drawing.Size(256, 18);
            this.StepThreeDescriptionLabel.TabIndex = 17;
            this.StepThreeDescriptionLabel.Text = "Enter the 6-digit code shown in app:";
            // 
            // ManualCodeDescriptionLabel
            // 
            this.ManualCodeDescriptionLabel.AutoSize = true;
            this.ManualCodeDescriptionLabel.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ManualCodeDescriptionLabel.ForeColor = System.Drawing.Color.Black;
            this.ManualCodeDescriptionLabel.Location = new System.Drawing.Point(244, 352);
            this.ManualCodeDescriptionLabel.MaximumSize = new System.Drawing.Size(392, 75);
            this.ManualCodeDescriptionLabel.Name = "ManualCodeDescriptionLabel";
            this.ManualCodeDescriptionLabel.Size = new System.Drawing.Size(111, 16);
            this.ManualCodeDescriptionLabel.TabIndex = 14;
            this.ManualCodeDescriptionLabel.Text = "Enter setup key:";
            // 
            // ErrorIconBox
            // 
            this.ErrorIconBox.AccessibleName = "Error icon";
            this.ErrorIconBox.Image = global::CyvaVio.Authenticator.Desktop.Properties.Resources.ErrorIcon;
            this.ErrorIconBox.Location = new System.Drawing.Point(60, 628);
            this.ErrorIconBox.Name = "ErrorIconBox";
            this.ErrorIconBox.Size = new System.Drawing.Size(16, 16);
            this.ErrorIconBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.ErrorIconBox.TabIndex = 17;
            this.ErrorIconBox.TabStop = false;
            this.ErrorIconBox.Visible = false;
            // 
            // ErrorLabel
            // 
            this.ErrorLabel.AutoSize = true;
            this.ErrorLabel.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold);
            this.ErrorLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(10)))), ((int)(((byte)(10)))));
            this.ErrorLabel.Location = new System.Drawing.Point(82, 628);
            this.ErrorLabel.Name = "ErrorLabel";
            this.ErrorLabel.Size = new System.Drawing.Size(185, 16);
            this.ErrorLabel.TabIndex = 2;
            this.ErrorLabel.Text = "Enter a code to continue.";
            this.ErrorLabel.Visible = false;
            // 
            // ManualCodeTextBox
            // 
            this.ManualCodeTextBox.AccessibleName = "Setup key";
            this.ManualCodeTextBox.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(242)))), ((int)(((byte)(242)))));
            this.ManualCodeTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.ManualCodeTextBox.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ManualCodeTextBox.Location = new System.Drawing.Point(247, 376);
            this.ManualCodeTextBox.Margin = new System.Windows.Forms.Padding(3, 8, 3, 3);
            this.ManualCodeTextBox.MaximumSize = new System.Drawing.Size(120, 120);
            this.ManualCodeTextBox.MinimumSize = new System.Drawing.Size(120, 120);
            this.ManualCodeTextBox.Multiline = true;
            this.ManualCodeTextBox.Name = "ManualCodeTextBox";
            this.ManualCodeTextBox.ReadOnly = true;
            this.ManualCodeTextBox.Size = new System.Drawing.Size(120, 120);
            this.ManualCodeTextBox.TabIndex = 15;
            // 
            // TOTPInputBox
            // 
            this.TOTPInputBox.AccessibleDescription = "6-digit code";
            this.TOTPInputBox.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(115)))), ((int)(((byte)(115)))), ((int)(((byte)(115)))));
            this.TOTPInputBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TOTPInputBox.Font = new System.Drawing.Font("Arial", 18F);
            this.TOTPInputBox.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(115)))), ((int)(((byte)(115)))), ((int)(((byte)(115)))));
            this.TOTPInputBox.Location = new System.Drawing.Point(60, 582);
            this.TOTPInputBox.Margin = new System.Windows.Forms.Padding(3, 14, 3, 3);
            this.TOTPInputBox.MaximumSize = new System.Drawing.Size(225, 40);
            this.TOTPInputBox.MaxLength = 6;
            this.TOTPInputBox.MinimumSize = new System.Drawing.Size(225, 40);
            this.TOTPInputBox.Name = "TOTPInputBox";
            this.TOTPInputBox.Size = new System.Drawing.Size(225, 35);
            this.TOTPInputBox.TabIndex = 1;
            this.TOTPInputBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TOTPInputBox_KeyPress);
            // 
            // ActivateButton
            // 
            this.ActivateButton.AutoSize = true;
            this.ActivateButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(93)))), ((int)(((byte)(162)))));
            this.ActivateButton.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(93)))), ((int)(((byte)(162)))));
            this.ActivateButton.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.ActivateButton.BorderRadius = 8;
            this.ActivateButton.BorderSize = 2;
            this.ActivateButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ActivateButton.FlatAppearance.BorderSize = 0;
            this.ActivateButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ActivateButton.Font = new System.Drawing.Font("Arial", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.ActivateButton.ForeColor = System.Drawing.Color.White;
            this.ActivateButton.Location = new System.Drawing.Point(60, 661);
            this.ActivateButton.Margin = new System.Windows.Forms.Padding(0, 14, 0, 0);
            this.ActivateButton.MaximumSize = new System.Drawing.Size(95, 44);
            this.ActivateButton.MinimumSize = new System.Drawing.Size(95, 44);
            this.ActivateButton.Name = "ActivateButton";
            this.ActivateButton.Padding = new System.Windows.Forms.Padding(1);
            this.ActivateButton.Size = new System.Drawing.Size(95, 44);
            this.ActivateButton.TabIndex = 3;
            this.ActivateButton.Text = "Activate";
            this.ActivateButton.TextColor = System.Drawing.Color.White;
            this.ActivateButton.UseCompatibleTextRendering = true;
            this.ActivateButton.UseVisualStyleBackColor = false;
            this.ActivateButton.Click += new System.EventHandler(this.ActivateButton_Click);
            // 
            // TotpSetupScreen
            // 
            this.AcceptButton = this.ActivateButton;
            this.AccessibleDescription = "Mobile authenticator for offline mode";
            this.AccessibleName = "";
            this.AccessibleRole = System.Windows.Forms.AccessibleRole.Dialog;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.BackLink;
            this.ClientSize = new System.Drawing.Size(478, 734);
            this.Controls.Add(this.ManualCodeTextBox);
            this.Controls.Add(this.ErrorLabel);
            this.Controls.Add(this.ErrorIconBox);
            this.Controls.Add(this.TOTPInputBox);
            this.Controls.Add(this.ActivateButton);
            this.Controls.Add(this.ManualCodeDescriptionLabel);
            this.Controls.Add(this.StepThreeDescriptionLabel);
            this.Controls.Add(this.StepThreeLabel);
            this.Controls.Add(this.OrLabel);
            this.Controls.Add(this.QRDescriptionLabel);
            this.Controls.Add(this.QRPictureBox);
            this.Controls.Add(this.StepTwoDescriptionLabel);
            this.Controls.Add(this.StepTwoLabel);
            this.Controls.Add(this.StepOneDescriptionLabel);
            this.Controls.Add(this.StepOneLabel);
            this.Controls.Add(this.GenDescriptionLabel);
            this.Controls.Add(this.NameLabel);
            this.Controls.Add(this.BackLink);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(494, 773);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(494, 773);
            this.Name = "TotpSetupScreen";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Mobile authenticator for offline mode";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.TotpSetupScreen_Paint);
            ((System.ComponentModel.ISupportInitialize)(this.QRPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorIconBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.LinkLabel BackLink;
        private System.Windows.Forms.Label NameLabel;
        private System.Windows.Forms.Label GenDescriptionLabel;
        private System.Windows.Forms.Label StepOneLabel;
        private System.Windows.Forms.Label StepOneDescriptionLabel;
        private System.Windows.Forms.Label StepTwoLabel;
        private System.Windows.Forms.Label StepTwoDescriptionLabel;
        private System.Windows.Forms.PictureBox QRPictureBox;
        private System.Windows.Forms.Label QRDescriptionLabel;
        private System.Windows.Forms.Label OrLabel;
        private System.Windows.Forms.Label StepThreeLabel;
        private System.Windows.Forms.Label StepThreeDescriptionLabel;
        private System.Windows.Forms.Label ManualCodeDescriptionLabel;
        private CustomUIControls.CustomTextBox TOTPInputBox;
        private System.Windows.Forms.PictureBox ErrorIconBox;
        private System.Windows.Forms.Label ErrorLabel;
        public CustomUIControls.RoundedButton ActivateButton;
        private System.Windows.Forms.TextBox ManualCodeTextBox;
    }
}
