namespace TelveTro.Practice.Infolets.FinancialSummary
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public partial class BillingSummaryInfolet
     {
        private new Container components = null;

        private TelveTro.Common.Controls.CaptionLabel _billedLabel;
        private TelveTro.Common.Controls.CaptionLabel _progressBilledLabel;
        private TelveTro.Common.Controls.CaptionLabel _surchargesLabel;
        private TelveTro.Common.Controls.CaptionLabel _salesTaxesLabel;
        private TelveTro.Common.Controls.CaptionLabel _discountsLabel;
        private TelveTro.Common.Controls.CaptionLabel _serviceTaxesLabel;
        private TelveTro.Common.Controls.CaptionLabel _totalInvoicedLabel;
        private System.Windows.Forms.Label _billedAmountLabel;
        private System.Windows.Forms.Label _totalInvoicedAmountLabel;
        private System.Windows.Forms.Label _serviceTaxesAmountLabel;
        private System.Windows.Forms.Label _salesTaxesAmountLabel;
        private System.Windows.Forms.Label _discountsAmountLabel;
        private System.Windows.Forms.Label _surchargesAmountLabel;
        private System.Windows.Forms.Label _progressBilledAmountLabel;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
        private System.Windows.Forms.GroupBox _grandTotalGroupBox;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox _sumUnderlineGroupBox;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                if (_limiter != null)
                {
                    _limiter.Cancelled -= _limiter_Cancelled;
                    _limiter.Completed -= _limiter_Completed;
                    _limiter.Failed -= _limiter_Failed;
                    _limiter.Dispose();
                    _limiter = null;
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this._billedLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._progressBilledLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._surchargesLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._salesTaxesLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._discountsLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._serviceTaxesLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._totalInvoicedLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._billedAmountLabel = new System.Windows.Forms.Label();
            this._totalInvoicedAmountLabel = new System.Windows.Forms.Label();
            this._serviceTaxesAmountLabel = new System.Windows.Forms.Label();
            this._salesTaxesAmountLabel = new System.Windows.Forms.Label();
            this._discountsAmountLabel = new System.Windows.Forms.Label();
            this._surchargesAmountLabel = new System.Windows.Forms.Label();
            this._progressBilledAmountLabel = new System.Windows.Forms.Label();
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._grandTotalGroupBox = new System.Windows.Forms.GroupBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this._sumUnderlineGroupBox = new System.Windows.Forms.GroupBox();
            this._tableLayoutPanel.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            this._billedLabel.AutoSize = true;
            this._billedLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._billedLabel.Location = new System.Drawing.Point(3, 0);
            this._billedLabel.Name = "_billedLabel";
            this._billedLabel.Size = new System.Drawing.Size(104, 25);
            this._billedLabel.TabIndex = 18;
            this._progressBilledLabel.AutoSize = true;
            this._progressBilledLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._progressBilledLabel.Location = new System.Drawing.Point(3, 25);
            this._progressBilledLabel.Name = "_progressBilledLabel";
            this._progressBilledLabel.Size = new System.Drawing.Size(104, 25);
            this._progressBilledLabel.TabIndex = 19;
            this._surchargesLabel.AutoSize = true;
            this._surchargesLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._surchargesLabel.Location = new System.Drawing.Point(3, 50);
            this._surchargesLabel.Name = "_surchargesLabel";
            this._surchargesLabel.Size = new System.Drawing.Size(104, 25);
            this._surchargesLabel.TabIndex = 20;
            this._salesTaxesLabel.AutoSize = true;
            this._salesTaxesLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._salesTaxesLabel.Location = new System.Drawing.Point(3, 100);
            this._salesTaxesLabel.Name = "_salesTaxesLabel";
            this._salesTaxesLabel.Size = new System.Drawing.Size(104, 25);
            this._salesTaxesLabel.TabIndex = 21;
            this._discountsLabel.AutoSize = true;
            this._discountsLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._discountsLabel.Location = new System.Drawing.Point(3, 75);
            this._discountsLabel.Name = "_discountsLabel";
            this._discountsLabel.Size = new System.Drawing.Size(104, 25);
            this._discountsLabel.TabIndex = 22;
            this._serviceTaxesLabel.AutoSize = true;
            this._serviceTaxesLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._serviceTaxesLabel.Location = new System.Drawing.Point(3, 125);
            this._serviceTaxesLabel.Name = "_serviceTaxesLabel";
            this._serviceTaxesLabel.Size = new System.Drawing.Size(104, 25);
            this._serviceTaxesLabel.TabIndex = 23;
            this._totalInvoicedLabel.AutoSize = true;
            this._totalInvoicedLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._totalInvoicedLabel.Location = new System.Drawing.Point(3, 158);
            this._totalInvoicedLabel.Name = "_totalInvoicedLabel";
            this._totalInvoicedLabel.Size = new System.Drawing.Size(104, 25);
            this._totalInvoicedLabel.TabIndex = 24;
            this._billedAmountLabel.AutoSize = true;
            this._billedAmountLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._billedAmountLabel.Location = new System.Drawing.Point(121, 0);
            this._billedAmountLabel.Name = "_billedAmountLabel";
            this._billedAmountLabel.Size = new System.Drawing.Size(102, 25);
            this._billedAmountLabel.TabIndex = 25;
            this._billedAmountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this._totalInvoicedAmountLabel.AutoSize = true;
            this._totalInvoicedAmountLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._totalInvoicedAmountLabel.Location = new System.Drawing.Point(121, 158);
            this._totalInvoicedAmountLabel.Name = "_totalInvoicedAmountLabel";
            this._totalInvoicedAmountLabel.Size = new System.Drawing.Size(102, 25);
            this._totalInvoicedAmountLabel.TabIndex = 26;
            this._totalInvoicedAmountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this._serviceTaxesAmountLabel.AutoSize = true;
            this._serviceTaxesAmountLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._serviceTaxesAmountLabel.Location = new System.Drawing.Point(121, 125);
            this._serviceTaxesAmountLabel.Name = "_serviceTaxesAmountLabel";
            this._serviceTaxesAmountLabel.Size = new System.Drawing.Size(102, 25);
            this._serviceTaxesAmountLabel.TabIndex = 27;
            this._serviceTaxesAmountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this._salesTaxesAmountLabel.AutoSize = true;
            this._salesTaxesAmountLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._salesTaxesAmountLabel.Location = new System.Drawing.Point(121, 100);
            this._salesTaxesAmountLabel.Name = "_salesTaxesAmountLabel";
            this._salesTaxesAmountLabel.Size = new System.Drawing.Size(102, 25);
            this._salesTaxesAmountLabel.TabIndex = 28;
            this._salesTaxesAmountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this._discountsAmountLabel.AutoSize = true;
            this._discountsAmountLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._discountsAmountLabel.Location = new System.Drawing.Point(121, 75);
            this._discountsAmountLabel.Name = "_discountsAmountLabel";
            this._discountsAmountLabel.Size = new System.Drawing.Size(102, 25);
            this._discountsAmountLabel.TabIndex = 29;
            this._discountsAmountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this._surchargesAmountLabel.AutoSize = true;
            this._surchargesAmountLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._surchargesAmountLabel.Location = new System.Drawing.Point(121, 50);
            this._surchargesAmountLabel.Name = "_surchargesAmountLabel";
            this._surchargesAmountLabel.Size = new System.Drawing.Size(102, 25);
            this._surchargesAmountLabel.TabIndex = 30;
            this._surchargesAmountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this._progressBilledAmountLabel.AutoSize = true;
            this._progressBilledAmountLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._progressBilledAmountLabel.Location = new System.Drawing.Point(121, 25);
            this._progressBilledAmountLabel.Name = "_progressBilledAmountLabel";
            this._progressBilledAmountLabel.Size = new System.Drawing.Size(102, 25);
            this._progressBilledAmountLabel.TabIndex = 31;
            this._progressBilledAmountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this._tableLayoutPanel.AutoSize = true;
            this._tableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._tableLayoutPanel.ColumnCount = 4;
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.Controls.Add(this._surchargesAmountLabel, 2, 2);
            this._tableLayoutPanel.Controls.Add(this._billedAmountLabel, 2, 0);
            this._tableLayoutPanel.Controls.Add(this._progressBilledAmountLabel, 2, 1);
            this._tableLayoutPanel.Controls.Add(this._billedLabel, 0, 0);
            this._tableLayoutPanel.Controls.Add(this._discountsAmountLabel, 2, 3);
            this._tableLayoutPanel.Controls.Add(this._progressBilledLabel, 0, 1);
            this._tableLayoutPanel.Controls.Add(this._serviceTaxesLabel, 0, 5);
            this._tableLayoutPanel.Controls.Add(this._serviceTaxesAmountLabel, 2, 5);
            this._tableLayoutPanel.Controls.Add(this._surchargesLabel, 0, 2);
            this._tableLayoutPanel.Controls.Add(this._discountsLabel, 0, 3);
            this._tableLayoutPanel.Controls.Add(this._salesTaxesLabel, 0, 4);
            this._tableLayoutPanel.Controls.Add(this._salesTaxesAmountLabel, 2, 4);
            this._tableLayoutPanel.Controls.Add(this._grandTotalGroupBox, 3, 6);
            this._tableLayoutPanel.Controls.Add(this._totalInvoicedAmountLabel, 2, 7);
            this._tableLayoutPanel.Controls.Add(this._totalInvoicedLabel, 0, 7);
            this._tableLayoutPanel.Controls.Add(this.panel2, 2, 8);
            this._tableLayoutPanel.Controls.Add(this._sumUnderlineGroupBox, 2, 6);
            this._tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            this._tableLayoutPanel.RowCount = 10;
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.Size = new System.Drawing.Size(233, 208);
            this._tableLayoutPanel.TabIndex = 35;
            this._tableLayoutPanel.Resize += new System.EventHandler(this._tableLayoutPanel_Resize);
            this._grandTotalGroupBox.Location = new System.Drawing.Point(229, 153);
            this._grandTotalGroupBox.Name = "_grandTotalGroupBox";
            this._grandTotalGroupBox.Size = new System.Drawing.Size(1, 2);
            this._grandTotalGroupBox.TabIndex = 32;
            this._grandTotalGroupBox.TabStop = false;
            this.panel2.Controls.Add(this.groupBox3);
            this.panel2.Controls.Add(this.groupBox2);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(118, 186);
            this.panel2.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(105, 19);
            this.panel2.TabIndex = 40;
            this.groupBox3.Location = new System.Drawing.Point(3, 8);
            this.groupBox3.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(200, 2);
            this.groupBox3.TabIndex = 1;
            this.groupBox3.TabStop = false;
            this.groupBox2.Location = new System.Drawing.Point(3, 3);
            this.groupBox2.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(200, 2);
            this.groupBox2.TabIndex = 0;
            this.groupBox2.TabStop = false;
            this._sumUnderlineGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._sumUnderlineGroupBox.Location = new System.Drawing.Point(121, 150);
            this._sumUnderlineGroupBox.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this._sumUnderlineGroupBox.Name = "_sumUnderlineGroupBox";
            this._sumUnderlineGroupBox.Padding = new System.Windows.Forms.Padding(0);
            this._sumUnderlineGroupBox.Size = new System.Drawing.Size(102, 8);
            this._sumUnderlineGroupBox.TabIndex = 41;
            this._sumUnderlineGroupBox.TabStop = false;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this._tableLayoutPanel);
            this.Name = "BillingSummaryInfolet";
            this.Size = new System.Drawing.Size(243, 232);
            this.Controls.SetChildIndex(this._tableLayoutPanel, 0);
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
