using TelveTro.Common.Controls;
using TelveTro.Common.Controls.KernelStackSpaceProtection;
using System.Windows.Forms;
using Infragistics.Win.UltraWinSchedule;

namespace TelveTro.Practice.Billing.QuickBill
{
    partial class QuickBillView
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private KernelStackSpaceProtectionPanel _middlePanel;
        private TelveTro.Common.Controls.CommonShell.CommonDeckWorkspace _deckWorkspace;
        private Button _cancelButton;
        private Button _generateInvoicesButton;
        private DropDownCalendar _invoiceDate;
        private CaptionLabel _dateLabel;
        private BindingSource _quickBillBindingSource;
        private FlowLayoutPanel _bottomPanel;
        private FlowLayoutPanel _topPanel;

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._middlePanel = new TelveTro.Common.Controls.KernelStackSpaceProtection.KernelStackSpaceProtectionPanel();
            this._deckWorkspace = new TelveTro.Common.Controls.CommonShell.CommonDeckWorkspace();
            this._cancelButton = new System.Windows.Forms.Button();
            this._generateInvoicesButton = new System.Windows.Forms.Button();
            this._invoiceDate = new TelveTro.Common.Controls.DropDownCalendar();
            this._dateLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._quickBillBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this._bottomPanel = new System.Windows.Forms.FlowLayoutPanel();
            this._topPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.smartPanelControl.SuspendLayout();
            this._middlePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._quickBillBindingSource)).BeginInit();
            this._topPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._invoiceDate)).BeginInit();
            this._bottomPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // smartPanelControl
            // 
            this.smartPanelControl.BackColor = System.Drawing.SystemColors.Control;
            this.smartPanelControl.Controls.Add(this._middlePanel);
            this.smartPanelControl.Controls.Add(this._bottomPanel);
            this.smartPanelControl.Controls.Add(this._topPanel);
            this.smartPanelControl.Size = new System.Drawing.Size(669, 350);
            // 
            // _middlePanel
            // 
            this._middlePanel.Controls.Add(this._deckWorkspace);
            this._middlePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._middlePanel.Location = new System.Drawing.Point(0, 28);
            this._middlePanel.Name = "_middlePanel";
            this._middlePanel.Size = new System.Drawing.Size(669, 292);
            this._middlePanel.TabIndex = 0;
            // 
            // _deckWorkspace
            // 
            this._deckWorkspace.CurrentSmartPart = null;
            this._deckWorkspace.DataBindings.Add(new System.Windows.Forms.Binding("CurrentSmartPart", this._quickBillBindingSource, "CurrentSmartPart", true));
            this._deckWorkspace.Dock = System.Windows.Forms.DockStyle.Fill;
            this._deckWorkspace.Location = new System.Drawing.Point(0, 0);
            this._deckWorkspace.Name = "_deckWorkspace";
            this._deckWorkspace.Size = new System.Drawing.Size(669, 292);
            this._deckWorkspace.TabIndex = 0;
            // 
            // _cancelButton
            // 
            this._cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._cancelButton.AutoSize = true;
            this._cancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._cancelButton.Location = new System.Drawing.Point(561, 3);
            this._cancelButton.MinimumSize = new System.Drawing.Size(105, 23);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(105, 23);
            this._cancelButton.TabIndex = 3;
            this._cancelButton.UseVisualStyleBackColor = true;
            this._cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // _generateInvoicesButton
            // 
            this._generateInvoicesButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._generateInvoicesButton.AutoSize = true;
            this._generateInvoicesButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._generateInvoicesButton.Location = new System.Drawing.Point(450, 3);
            this._generateInvoicesButton.MinimumSize = new System.Drawing.Size(105, 23);
            this._generateInvoicesButton.Name = "_generateInvoicesButton";
            this._generateInvoicesButton.Size = new System.Drawing.Size(105, 23);
            this._generateInvoicesButton.TabIndex = 2;
            this._generateInvoicesButton.UseVisualStyleBackColor = true;
            this._generateInvoicesButton.Click += new System.EventHandler(this.GenerateInvoicesButton_Click);
            // 
            // _invoiceDate
            // 
            this._invoiceDate.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._quickBillBindingSource, "InvoiceDate", true));
            this._invoiceDate.Location = new System.Drawing.Point(66, 3);
            this._invoiceDate.Name = "_invoiceDate";
            this._invoiceDate.NonAutoSizeHeight = 21;
            this._invoiceDate.Size = new System.Drawing.Size(88, 21);
            this._invoiceDate.TabIndex = 5;
            // 
            // _dateLabel
            // 
            this._dateLabel.AutoSize = true;
            this._dateLabel.Location = new System.Drawing.Point(0, 3);
            this._dateLabel.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this._dateLabel.Name = "_dateLabel";
            this._dateLabel.Padding = new System.Windows.Forms.Padding(0, 4, 0, 4);
            this._dateLabel.Size = new System.Drawing.Size(60, 21);
            this._dateLabel.TabIndex = 4;
            // 
            // _quickBillBindingSource
            // 
            this._quickBillBindingSource.DataSource = typeof(TelveTro.Practice.Billing.QuickBill.Models.QuickBillData);
            // 
            // _bottomPanel
            // 
            this._bottomPanel.Controls.Add(this._cancelButton);
            this._bottomPanel.Controls.Add(this._generateInvoicesButton);
            this._bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._bottomPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this._bottomPanel.Location = new System.Drawing.Point(0, 320);
            this._bottomPanel.Name = "_bottomPanel";
            this._bottomPanel.Size = new System.Drawing.Size(669, 30);
            this._bottomPanel.TabIndex = 2;
            // 
            // _topPanel
            // 
            this._topPanel.Controls.Add(this._dateLabel);
            this._topPanel.Controls.Add(this._invoiceDate);
            this._topPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this._topPanel.Location = new System.Drawing.Point(0, 0);
            this._topPanel.Name = "_topPanel";
            this._topPanel.Size = new System.Drawing.Size(669, 28);
            this._topPanel.TabIndex = 1;
            // 
            // QuickBillView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "QuickBillView";
            this.Size = new System.Drawing.Size(669, 350);
            this.smartPanelControl.ResumeLayout(false);
            this._middlePanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._quickBillBindingSource)).EndInit();
            this._topPanel.ResumeLayout(false);
            this._topPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._invoiceDate)).EndInit();
            this._bottomPanel.ResumeLayout(false);
            this._bottomPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
