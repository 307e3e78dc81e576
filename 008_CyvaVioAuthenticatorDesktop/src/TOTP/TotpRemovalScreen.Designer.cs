namespace CyvaVio.Authenticator.Desktop.TOTP
{
    partial class TotpRemovalScreen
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
            this.NameLabel = new System.Windows.Forms.Label();
            this.RemoveAuthenticatorButton = new CustomUIControls.RoundedButton();
            this.CloseButton = new CustomUIControls.RoundedButton();
            this.GenDescriptionRichLabel = new CustomUIControls.RichLabel();
            this.SuspendLayout();
            // 
            // NameLabel
            // 
            this.NameLabel.AutoSize = true;
            this.NameLabel.Font = new System.Drawing.Font("Arial", 18F, System.Drawing.FontStyle.Bold);
            this.NameLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.NameLabel.Location = new System.Drawing.Point(42, 23);
            this.NameLabel.Margin = new System.Windows.Forms.Padding(33, 14, 3, 0);
            this.NameLabel.MaximumSize = new System.Drawing.Size(316, 0);
            this.NameLabel.Name = "NameLabel";
            this.NameLabel.Size = new System.Drawing.Size(250, 29);
            this.NameLabel.TabIndex = 6;
            this.NameLabel.Text = "Mobile authenticator";
            // 
            // RemoveAuthenticatorButton
            // 
            this.RemoveAuthenticatorButton.BackColor = System.Drawing.Color.White;
            this.RemoveAuthenticatorButton.BackgroundColor = System.Drawing.Color.White;
            this.RemoveAuthenticatorButton.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(115)))), ((int)(((byte)(115)))), ((int)(((byte)(115)))));
            this.RemoveAuthenticatorButton.BorderRadius = 8;
            this.RemoveAuthenticatorButton.BorderSize = 1;
            this.RemoveAuthenticatorButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.RemoveAuthenticatorButton.FlatAppearance.BorderSize = 0;
            this.RemoveAuthenticatorButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.RemoveAuthenticatorButton.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.RemoveAuthenticatorButton.ForceWhiteButtonBorders = true;
            this.RemoveAuthenticatorButton.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(93)))), ((int)(((byte)(162)))));
            this.RemoveAuthenticatorButton.Location = new System.Drawing.Point(85, 191);
            this.RemoveAuthenticatorButton.Margin = new System.Windows.Forms.Padding(76, 34, 3, 3);
            this.RemoveAuthenticatorButton.MaximumSize = new System.Drawing.Size(186, 44);
            this.RemoveAuthenticatorButton.MinimumSize = new System.Drawing.Size(186, 44);
            this.RemoveAuthenticatorButton.Name = "RemoveAuthenticatorButton";
            this.RemoveAuthenticatorButton.Size = new System.Drawing.Size(186, 44);
            this.RemoveAuthenticatorButton.TabIndex = 9;
            this.RemoveAuthenticatorButton.Text = "Remove authenticator";
            this.RemoveAuthenticatorButton.TextColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(93)))), ((int)(((byte)(162)))));
            this.RemoveAuthenticatorButton.UseVisualStyleBackColor = false;
            this.RemoveAuthenticatorButton.Click += new System.EventHandler(this.RemoveAuthenticatorButton_Click);
            // 
            // CloseButton
            // 
            this.CloseButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(93)))), ((int)(((byte)(162)))));
            this.CloseButton.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(93)))), ((int)(((byte)(162)))));
            this.CloseButton.BorderColor = System.Drawing.Color.Empty;
            this.CloseButton.BorderRadius = 8;
            this.CloseButton.BorderSize = 2;
            this.CloseButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CloseButton.FlatAppearance.BorderSize = 0;
            this.CloseButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.CloseButton.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CloseButton.ForceWhiteButtonBorders = false;
            this.CloseButton.ForeColor = System.Drawing.Color.White;
            this.CloseButton.Location = new System.Drawing.Point(282, 191);
            this.CloseButton.Margin = new System.Windows.Forms.Padding(8, 3, 3, 3);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(70, 44);
            this.CloseButton.TabIndex = 8;
            this.CloseButton.Text = "Close";
            this.CloseButton.TextColor = System.Drawing.Color.White;
            this.CloseButton.UseVisualStyleBackColor = false;
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // GenDescriptionRichLabel
            // 
            this.GenDescriptionRichLabel.AccessibleName = "";
            this.GenDescriptionRichLabel.BackColor = System.Drawing.Color.Transparent;
            this.GenDescriptionRichLabel.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.GenDescriptionRichLabel.Cursor = System.Windows.Forms.Cursors.No;
            this.GenDescriptionRichLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.GenDescriptionRichLabel.Location = new System.Drawing.Point(47, 95);
            this.GenDescriptionRichLabel.Margin = new System.Windows.Forms.Padding(3, 43, 3, 3);
            this.GenDescriptionRichLabel.Name = "GenDescriptionRichLabel";
            this.GenDescriptionRichLabel.ReadOnly = true;
            this.GenDescriptionRichLabel.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.GenDescriptionRichLabel.Size = new System.Drawing.Size(289, 59);
            this.GenDescriptionRichLabel.TabIndex = 7;
            this.GenDescriptionRichLabel.TabStop = false;
            this.GenDescriptionRichLabel.Text = "You successfully paired an authenticator app on MM/DD/YYYY. Use the app to get a " +
    "code to work offline.";
            // 
            // TotpRemovalScreen
            // 
            this.AcceptButton = this.CloseButton;
            this.AccessibleDescription = "Mobile authenticator for offline mode";
            this.AccessibleName = "";
            this.AccessibleRole = System.Windows.Forms.AccessibleRole.Dialog;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.CloseButton;
            this.ClientSize = new System.Drawing.Size(384, 289);
            this.Controls.Add(this.RemoveAuthenticatorButton);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.GenDescriptionRichLabel);
            this.Controls.Add(this.NameLabel);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(400, 328);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(400, 328);
            this.Name = "TotpRemovalScreen";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Mobile authenticator for offline mode";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label NameLabel;
        private CustomUIControls.RichLabel GenDescriptionRichLabel;
        private CustomUIControls.RoundedButton CloseButton;
        private CustomUIControls.RoundedButton RemoveAuthenticatorButton;
    }
}
