namespace TelveTro.Practice.Billing.DetailBilling
{
    partial class ComposeInvoiceView
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private TelveTro.Practice.Billing.DetailBilling.Compose.DocumentEditor _editor;
        private TelveTro.Common.Controls.CaptionHeaderLabel _totalsHeaderLabel;
        private TelveTro.Common.Controls.CaptionLabel _invoiceExpectedLabel;
        private TelveTro.Common.Controls.CaptionLabel _invoiceExpectedAmount;
        private TelveTro.Common.Controls.CaptionLabel _invoiceComputedLabel;
        private TelveTro.Common.Controls.CaptionLabel _invoiceComputedAmount;
        private TelveTro.Common.Controls.CaptionLabel _invoiceDifferenceLabel;
        private TelveTro.Common.Controls.CaptionLabel _invoiceDifferenceAmount;
        private TelveTro.Common.Controls.CaptionLabel _sectionExpectedLabel;
        private TelveTro.Common.Controls.CaptionLabel _sectionExpectedAmount;
        private TelveTro.Common.Controls.CaptionLabel _sectionComputedLabel;
        private TelveTro.Common.Controls.CaptionLabel _sectionComputedAmount;
        private TelveTro.Common.Controls.CaptionLabel _sectionDifferenceLabel;
        private TelveTro.Common.Controls.CaptionLabel _sectionDifferenceAmount;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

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
            this._editor = new TelveTro.Practice.Billing.DetailBilling.Compose.DocumentEditor();
            this._totalsHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._invoiceExpectedLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._invoiceExpectedAmount = new TelveTro.Common.Controls.CaptionLabel();
            this._invoiceComputedLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._invoiceComputedAmount = new TelveTro.Common.Controls.CaptionLabel();
            this._invoiceDifferenceLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._invoiceDifferenceAmount = new TelveTro.Common.Controls.CaptionLabel();
            this._sectionExpectedLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._sectionExpectedAmount = new TelveTro.Common.Controls.CaptionLabel();
            this._sectionComputedLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._sectionComputedAmount = new TelveTro.Common.Controls.CaptionLabel();
            this._sectionDifferenceLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._sectionDifferenceAmount = new TelveTro.Common.Controls.CaptionLabel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.smartPanelControl.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // smartPanelControl
            // 
            this.smartPanelControl.BackColor = System.Drawing.Color.Transparent;
            this.smartPanelControl.Controls.Add(this.tableLayoutPanel1);
            this.smartPanelControl.Margin = new System.Windows.Forms.Padding(0);
            this.smartPanelControl.Size = new System.Drawing.Size(780, 524);
            this.smartPanelControl.Visible = false;
            // 
            // _editor
            // 
            this._editor.BackColor = System.Drawing.SystemColors.AppWorkspace;
            this.tableLayoutPanel1.SetColumnSpan(this._editor, 7);
            this._editor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._editor.Location = new System.Drawing.Point(0, 0);
            this._editor.Margin = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this._editor.Name = "_editor";
            this._editor.Size = new System.Drawing.Size(778, 446);
            this._editor.TabIndex = 0;
            // 
            // _totalsHeaderLabel
            // 
            this.tableLayoutPanel1.SetColumnSpan(this._totalsHeaderLabel, 7);
            this._totalsHeaderLabel.AutoSize = true;
            this._totalsHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._totalsHeaderLabel.Location = new System.Drawing.Point(3, 446);
            this._totalsHeaderLabel.Name = "_totalsHeaderLabel";
            this._totalsHeaderLabel.Size = new System.Drawing.Size(774, 18);
            this._totalsHeaderLabel.TabIndex = 0;
            this._totalsHeaderLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _invoiceExpectedLabel
            // 
            this._invoiceExpectedLabel.AutoSize = true;
            this._invoiceExpectedLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._invoiceExpectedLabel.Location = new System.Drawing.Point(63, 467);
            this._invoiceExpectedLabel.Margin = new System.Windows.Forms.Padding(3);
            this._invoiceExpectedLabel.Name = "_invoiceExpectedLabel";
            this._invoiceExpectedLabel.Size = new System.Drawing.Size(87, 14);
            this._invoiceExpectedLabel.TabIndex = 1;
            this._invoiceExpectedLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _invoiceExpectedAmount
            // 
            this._invoiceExpectedAmount.AddColon = false;
            this._invoiceExpectedAmount.AutoSize = true;
            this._invoiceExpectedAmount.Dock = System.Windows.Forms.DockStyle.Fill;
            this._invoiceExpectedAmount.Location = new System.Drawing.Point(156, 467);
            this._invoiceExpectedAmount.Margin = new System.Windows.Forms.Padding(3);
            this._invoiceExpectedAmount.MinimumSize = new System.Drawing.Size(87, 14);
            this._invoiceExpectedAmount.Name = "_invoiceExpectedAmount";
            this._invoiceExpectedAmount.Size = new System.Drawing.Size(87, 14);
            this._invoiceExpectedAmount.TabIndex = 2;
            this._invoiceExpectedAmount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _invoiceComputedLabel
            // 
            this._invoiceComputedLabel.AutoSize = true;
            this._invoiceComputedLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._invoiceComputedLabel.Location = new System.Drawing.Point(63, 487);
            this._invoiceComputedLabel.Margin = new System.Windows.Forms.Padding(3);
            this._invoiceComputedLabel.Name = "_invoiceComputedLabel";
            this._invoiceComputedLabel.Size = new System.Drawing.Size(87, 14);
            this._invoiceComputedLabel.TabIndex = 3;
            this._invoiceComputedLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _invoiceComputedAmount
            // 
            this._invoiceComputedAmount.AddColon = false;
            this._invoiceComputedAmount.AutoSize = true;
            this._invoiceComputedAmount.Dock = System.Windows.Forms.DockStyle.Fill;
            this._invoiceComputedAmount.Location = new System.Drawing.Point(156, 487);
            this._invoiceComputedAmount.Margin = new System.Windows.Forms.Padding(3);
            this._invoiceComputedAmount.MinimumSize = new System.Drawing.Size(87, 14);
            this._invoiceComputedAmount.Name = "_invoiceComputedAmount";
            this._invoiceComputedAmount.Size = new System.Drawing.Size(87, 14);
            this._invoiceComputedAmount.TabIndex = 4;
            this._invoiceComputedAmount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _invoiceDifferenceLabel
            // 
            this._invoiceDifferenceLabel.AutoSize = true;
            this._invoiceDifferenceLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._invoiceDifferenceLabel.Location = new System.Drawing.Point(63, 507);
            this._invoiceDifferenceLabel.Margin = new System.Windows.Forms.Padding(3);
            this._invoiceDifferenceLabel.Name = "_invoiceDifferenceLabel";
            this._invoiceDifferenceLabel.Size = new System.Drawing.Size(87, 14);
            this._invoiceDifferenceLabel.TabIndex = 5;
            this._invoiceDifferenceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _invoiceDifferenceAmount
            // 
            this._invoiceDifferenceAmount.AddColon = false;
            this._invoiceDifferenceAmount.AutoSize = true;
            this._invoiceDifferenceAmount.Dock = System.Windows.Forms.DockStyle.Fill;
            this._invoiceDifferenceAmount.Location = new System.Drawing.Point(156, 507);
            this._invoiceDifferenceAmount.Margin = new System.Windows.Forms.Padding(3);
            this._invoiceDifferenceAmount.MinimumSize = new System.Drawing.Size(87, 14);
            this._invoiceDifferenceAmount.Name = "_invoiceDifferenceAmount";
            this._invoiceDifferenceAmount.Size = new System.Drawing.Size(87, 14);
            this._invoiceDifferenceAmount.TabIndex = 6;
            this._invoiceDifferenceAmount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _sectionExpectedLabel
            // 
            this._sectionExpectedLabel.AutoSize = true;
            this._sectionExpectedLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._sectionExpectedLabel.Location = new System.Drawing.Point(309, 467);
            this._sectionExpectedLabel.Margin = new System.Windows.Forms.Padding(3);
            this._sectionExpectedLabel.Name = "_sectionExpectedLabel";
            this._sectionExpectedLabel.Size = new System.Drawing.Size(87, 14);
            this._sectionExpectedLabel.TabIndex = 7;
            this._sectionExpectedLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._sectionExpectedLabel.Visible = false;
            // 
            // _sectionExpectedAmount
            // 
            this._sectionExpectedAmount.AddColon = false;
            this._sectionExpectedAmount.AutoSize = true;
            this._sectionExpectedAmount.Dock = System.Windows.Forms.DockStyle.Fill;
            this._sectionExpectedAmount.Location = new System.Drawing.Point(402, 467);
            this._sectionExpectedAmount.Margin = new System.Windows.Forms.Padding(3);
            this._sectionExpectedAmount.MinimumSize = new System.Drawing.Size(87, 14);
            this._sectionExpectedAmount.Name = "_sectionExpectedAmount";
            this._sectionExpectedAmount.Size = new System.Drawing.Size(87, 14);
            this._sectionExpectedAmount.TabIndex = 8;
            this._sectionExpectedAmount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this._sectionExpectedAmount.Visible = false;
            // 
            // _sectionComputedLabel
            // 
            this._sectionComputedLabel.AutoSize = true;
            this._sectionComputedLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._sectionComputedLabel.Location = new System.Drawing.Point(309, 487);
            this._sectionComputedLabel.Margin = new System.Windows.Forms.Padding(3);
            this._sectionComputedLabel.Name = "_sectionComputedLabel";
            this._sectionComputedLabel.Size = new System.Drawing.Size(87, 14);
            this._sectionComputedLabel.TabIndex = 9;
            this._sectionComputedLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._sectionComputedLabel.Visible = false;
            // 
            // _sectionComputedAmount
            // 
            this._sectionComputedAmount.AddColon = false;
            this._sectionComputedAmount.AutoSize = true;
            this._sectionComputedAmount.Dock = System.Windows.Forms.DockStyle.Fill;
            this._sectionComputedAmount.Location = new System.Drawing.Point(402, 487);
            this._sectionComputedAmount.Margin = new System.Windows.Forms.Padding(3);
            this._sectionComputedAmount.MinimumSize = new System.Drawing.Size(87, 14);
            this._sectionComputedAmount.Name = "_sectionComputedAmount";
            this._sectionComputedAmount.Size = new System.Drawing.Size(87, 14);
            this._sectionComputedAmount.TabIndex = 10;
            this._sectionComputedAmount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this._sectionComputedAmount.Visible = false;
            // 
            // _sectionDifferenceLabel
            // 
            this._sectionDifferenceLabel.AutoSize = true;
            this._sectionDifferenceLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._sectionDifferenceLabel.Location = new System.Drawing.Point(309, 507);
            this._sectionDifferenceLabel.Margin = new System.Windows.Forms.Padding(3);
            this._sectionDifferenceLabel.Name = "_sectionDifferenceLabel";
            this._sectionDifferenceLabel.Size = new System.Drawing.Size(87, 14);
            this._sectionDifferenceLabel.TabIndex = 11;
            this._sectionDifferenceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._sectionDifferenceLabel.Visible = false;
            // 
            // _sectionDifferenceAmount
            // 
            this._sectionDifferenceAmount.AddColon = false;
            this._sectionDifferenceAmount.AutoSize = true;
            this._sectionDifferenceAmount.Dock = System.Windows.Forms.DockStyle.Fill;
            this._sectionDifferenceAmount.Location = new System.Drawing.Point(402, 507);
            this._sectionDifferenceAmount.Margin = new System.Windows.Forms.Padding(3);
            this._sectionDifferenceAmount.MinimumSize = new System.Drawing.Size(87, 14);
            this._sectionDifferenceAmount.Name = "_sectionDifferenceAmount";
            this._sectionDifferenceAmount.Size = new System.Drawing.Size(87, 14);
            this._sectionDifferenceAmount.TabIndex = 12;
            this._sectionDifferenceAmount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this._sectionDifferenceAmount.Visible = false;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 7;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this._sectionDifferenceAmount, 5, 4);
            this.tableLayoutPanel1.Controls.Add(this._editor, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._sectionComputedAmount, 5, 3);
            this.tableLayoutPanel1.Controls.Add(this._sectionExpectedAmount, 5, 2);
            this.tableLayoutPanel1.Controls.Add(this._sectionExpectedLabel, 4, 2);
            this.tableLayoutPanel1.Controls.Add(this._sectionComputedLabel, 4, 3);
            this.tableLayoutPanel1.Controls.Add(this._sectionDifferenceLabel, 4, 4);
            this.tableLayoutPanel1.Controls.Add(this._invoiceDifferenceAmount, 2, 4);
            this.tableLayoutPanel1.Controls.Add(this._invoiceDifferenceLabel, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this._invoiceComputedAmount, 2, 3);
            this.tableLayoutPanel1.Controls.Add(this._invoiceComputedLabel, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this._invoiceExpectedAmount, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this._invoiceExpectedLabel, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this._totalsHeaderLabel, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 6;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 18F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(780, 524);
            this.tableLayoutPanel1.TabIndex = 2;
            // 
            // ComposeInvoiceView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "ComposeInvoiceView";
            this.Size = new System.Drawing.Size(780, 524);
            this.smartPanelControl.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
