using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

using TelveTro.Common.Controls;

namespace TelveTro.Common.Office.Outlook
{
    [ExcludeFromCodeCoverage]
    partial class OutlookErrorForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        [SuppressMessage("Microsoft.Security", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "_components", Justification = "The designer here does not use this appropriately. However, it IS part of the generated code in the designer.")]
        private IContainer components = null;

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
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Relates to the size/complexity style warning."), SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Relates to the size/complexity style warning.")]
        private void InitializeComponent()
        {
            _disableCheckBox = new System.Windows.Forms.CheckBox();
            _detailsButton = new System.Windows.Forms.Button();
            _closeButton = new System.Windows.Forms.Button();
            _errorLabel2 = new CaptionLabel();
            _errorLabel1 = new CaptionLabel();
            _panelMiddle = new System.Windows.Forms.Panel();
            _tableLayoutPanelOutLookError = new System.Windows.Forms.TableLayoutPanel();
            _outlookErrorTextBox = new System.Windows.Forms.TextBox();
            flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            panel1 = new System.Windows.Forms.Panel();
            _panelMiddle.SuspendLayout();
            _tableLayoutPanelOutLookError.SuspendLayout();
            flowLayoutPanel1.SuspendLayout();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // _disableCheckBox
            // 
            _disableCheckBox.AutoSize = true;
            _disableCheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
            _disableCheckBox.Location = new System.Drawing.Point(12, 0);
            _disableCheckBox.Name = "_disableCheckBox";
            _disableCheckBox.Size = new System.Drawing.Size(583, 34);
            _disableCheckBox.TabIndex = 4;
            _disableCheckBox.UseVisualStyleBackColor = true;
            _disableCheckBox.CheckedChanged += _disableCheckBox_CheckedChanged;
            // 
            // _detailsButton
            // 
            _detailsButton.AutoSize = true;
            _detailsButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            _detailsButton.Location = new System.Drawing.Point(405, 3);
            _detailsButton.MinimumSize = new System.Drawing.Size(90, 23);
            _detailsButton.Name = "_detailsButton";
            _detailsButton.Size = new System.Drawing.Size(90, 23);
            _detailsButton.TabIndex = 0;
            _detailsButton.UseVisualStyleBackColor = true;
            _detailsButton.Click += _detailsButton_Click;
            // 
            // _closeButton
            // 
            _closeButton.AutoSize = true;
            _closeButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            _closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            _closeButton.Location = new System.Drawing.Point(501, 3);
            _closeButton.MinimumSize = new System.Drawing.Size(75, 23);
            _closeButton.Name = "_closeButton";
            _closeButton.Size = new System.Drawing.Size(75, 23);
            _closeButton.TabIndex = 1;
            _closeButton.UseVisualStyleBackColor = true;
            // 
            // _errorLabel2
            // 
            _errorLabel2.AddColon = false;
            _errorLabel2.AutoSize = true;
            _tableLayoutPanelOutLookError.SetColumnSpan(_errorLabel2, 2);
            _errorLabel2.Dock = System.Windows.Forms.DockStyle.Fill;
            _errorLabel2.Location = new System.Drawing.Point(56, 21);
            _errorLabel2.Name = "_errorLabel2";
            _errorLabel2.Size = new System.Drawing.Size(528, 13);
            _errorLabel2.TabIndex = 1;
            // 
            // _errorLabel1
            // 
            _errorLabel1.AddColon = false;
            _errorLabel1.AutoSize = true;
            _tableLayoutPanelOutLookError.SetColumnSpan(_errorLabel1, 2);
            _errorLabel1.Dock = System.Windows.Forms.DockStyle.Fill;
            _errorLabel1.Location = new System.Drawing.Point(56, 8);
            _errorLabel1.Name = "_errorLabel1";
            _errorLabel1.Size = new System.Drawing.Size(528, 13);
            _errorLabel1.TabIndex = 0;
            // 
            // _panelMiddle
            // 
            _panelMiddle.Controls.Add(_tableLayoutPanelOutLookError);
            _panelMiddle.Controls.Add(panel1);
            _panelMiddle.Dock = System.Windows.Forms.DockStyle.Fill;
            _panelMiddle.Location = new System.Drawing.Point(0, 0);
            _panelMiddle.Name = "_panelMiddle";
            _panelMiddle.Size = new System.Drawing.Size(595, 367);
            _panelMiddle.TabIndex = 2;
            // 
            // _tableLayoutPanelOutLookError
            // 
            _tableLayoutPanelOutLookError.ColumnCount = 5;
            _tableLayoutPanelOutLookError.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            _tableLayoutPanelOutLookError.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 45F));
            _tableLayoutPanelOutLookError.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            _tableLayoutPanelOutLookError.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            _tableLayoutPanelOutLookError.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            _tableLayoutPanelOutLookError.Controls.Add(_outlookErrorTextBox, 1, 6);
            _tableLayoutPanelOutLookError.Controls.Add(flowLayoutPanel1, 1, 4);
            _tableLayoutPanelOutLookError.Controls.Add(_errorLabel1, 2, 1);
            _tableLayoutPanelOutLookError.Controls.Add(_errorLabel2, 2, 2);
            _tableLayoutPanelOutLookError.Dock = System.Windows.Forms.DockStyle.Fill;
            _tableLayoutPanelOutLookError.Location = new System.Drawing.Point(0, 0);
            _tableLayoutPanelOutLookError.Name = "_tableLayoutPanelOutLookError";
            _tableLayoutPanelOutLookError.RowCount = 7;
            _tableLayoutPanelOutLookError.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            _tableLayoutPanelOutLookError.RowStyles.Add(new System.Windows.Forms.RowStyle());
            _tableLayoutPanelOutLookError.RowStyles.Add(new System.Windows.Forms.RowStyle());
            _tableLayoutPanelOutLookError.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 4F));
            _tableLayoutPanelOutLookError.RowStyles.Add(new System.Windows.Forms.RowStyle());
            _tableLayoutPanelOutLookError.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 4F));
            _tableLayoutPanelOutLookError.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            _tableLayoutPanelOutLookError.Size = new System.Drawing.Size(595, 333);
            _tableLayoutPanelOutLookError.TabIndex = 4;
            _tableLayoutPanelOutLookError.Paint += _tableLayoutPanelOutLookError_Paint;
            // 
            // _outlookErrorTextBox
            // 
            _outlookErrorTextBox.BackColor = System.Drawing.SystemColors.Window;
            _tableLayoutPanelOutLookError.SetColumnSpan(_outlookErrorTextBox, 3);
            _outlookErrorTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            _outlookErrorTextBox.Location = new System.Drawing.Point(11, 71);
            _outlookErrorTextBox.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            _outlookErrorTextBox.Multiline = true;
            _outlookErrorTextBox.Name = "_outlookErrorTextBox";
            _outlookErrorTextBox.ReadOnly = true;
            _outlookErrorTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            _outlookErrorTextBox.Size = new System.Drawing.Size(573, 262);
            _outlookErrorTextBox.TabIndex = 3;
            // 
            // flowLayoutPanel1
            // 
            flowLayoutPanel1.AutoSize = true;
            flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            _tableLayoutPanelOutLookError.SetColumnSpan(flowLayoutPanel1, 3);
            flowLayoutPanel1.Controls.Add(_closeButton);
            flowLayoutPanel1.Controls.Add(_detailsButton);
            flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            flowLayoutPanel1.Location = new System.Drawing.Point(8, 38);
            flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Size = new System.Drawing.Size(579, 29);
            flowLayoutPanel1.TabIndex = 5;
            // 
            // panel1
            // 
            panel1.AutoSize = true;
            panel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            panel1.Controls.Add(_disableCheckBox);
            panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            panel1.Location = new System.Drawing.Point(0, 333);
            panel1.MinimumSize = new System.Drawing.Size(0, 34);
            panel1.Name = "panel1";
            panel1.Padding = new System.Windows.Forms.Padding(12, 0, 0, 0);
            panel1.Size = new System.Drawing.Size(595, 34);
            panel1.TabIndex = 6;
            // 
            // OutlookErrorForm
            // 
            AcceptButton = _closeButton;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = _closeButton;
            ClientSize = new System.Drawing.Size(595, 367);
            Controls.Add(_panelMiddle);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "OutlookErrorForm";
            ShowIcon = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            TopMost = true;
            Controls.SetChildIndex(_panelMiddle, 0);
            _panelMiddle.ResumeLayout(false);
            _panelMiddle.PerformLayout();
            _tableLayoutPanelOutLookError.ResumeLayout(false);
            _tableLayoutPanelOutLookError.PerformLayout();
            flowLayoutPanel1.ResumeLayout(false);
            flowLayoutPanel1.PerformLayout();
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel _panelMiddle;
        private System.Windows.Forms.CheckBox _disableCheckBox;
        private CaptionLabel _errorLabel2;
        private CaptionLabel _errorLabel1;
        private System.Windows.Forms.Button _closeButton;
        private System.Windows.Forms.TextBox _outlookErrorTextBox;
        private System.Windows.Forms.Button _detailsButton;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanelOutLookError;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Panel panel1;
    }
}
