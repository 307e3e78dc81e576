using System.ComponentModel;
using System.Windows.Forms;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
    partial class WipTransferForm
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
            this._wipTransferView = new TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry.WipTransferView();
            this._buttonPanel = new System.Windows.Forms.FlowLayoutPanel();
            this._cancelButton = new System.Windows.Forms.Button();
            this._transferButton = new System.Windows.Forms.Button();
            this._buttonPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _wipTransferView
            // 
            this._wipTransferView.Dock = System.Windows.Forms.DockStyle.Fill;
            this._wipTransferView.Location = new System.Drawing.Point(0, 0);
            this._wipTransferView.Name = "_wipTransferView";
            this._wipTransferView.Size = new System.Drawing.Size(674, 515);
            this._wipTransferView.TabIndex = 1;
            this._wipTransferView.TransferButtonEnabledChanged += new System.EventHandler(this._wipTransferView_TransferButtonEnabledChanged);
            // 
            // _buttonPanel
            // 
            this._buttonPanel.AutoScroll = true;
            this._buttonPanel.AutoSize = true;
            this._buttonPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._buttonPanel.BackColor = System.Drawing.Color.Transparent;
            this._buttonPanel.Controls.Add(this._cancelButton);
            this._buttonPanel.Controls.Add(this._transferButton);
            this._buttonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._buttonPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this._buttonPanel.Location = new System.Drawing.Point(0, 515);
            this._buttonPanel.Margin = new System.Windows.Forms.Padding(0);
            this._buttonPanel.Name = "_buttonPanel";
            this._buttonPanel.Padding = new System.Windows.Forms.Padding(0, 9, 9, 9);
            this._buttonPanel.Size = new System.Drawing.Size(674, 47);
            this._buttonPanel.TabIndex = 11;
            // 
            // _cancelButton
            // 
            this._cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._cancelButton.AutoSize = true;
            this._cancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._cancelButton.Location = new System.Drawing.Point(587, 12);
            this._cancelButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(75, 23);
            this._cancelButton.TabIndex = 98;
            // 
            // _transferButton
            // 
            this._transferButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._transferButton.AutoSize = true;
            this._transferButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._transferButton.Enabled = false;
            this._transferButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._transferButton.Location = new System.Drawing.Point(506, 12);
            this._transferButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._transferButton.Name = "_transferButton";
            this._transferButton.Size = new System.Drawing.Size(75, 23);
            this._transferButton.TabIndex = 97;
            this._transferButton.Click += new System.EventHandler(this._transferButton_Click);
            // 
            // WipTransferForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(674, 562);
            this.Controls.Add(this._wipTransferView);
            this.Controls.Add(this._buttonPanel);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(690, 590);
            this.Name = "WipTransferForm";
            this.Controls.SetChildIndex(this._buttonPanel, 0);
            this.Controls.SetChildIndex(this._wipTransferView, 0);
            this._buttonPanel.ResumeLayout(false);
            this._buttonPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private FlowLayoutPanel _buttonPanel;
        private Button _cancelButton;
        private Button _transferButton;
        private WipTransferView _wipTransferView;
    }
}
