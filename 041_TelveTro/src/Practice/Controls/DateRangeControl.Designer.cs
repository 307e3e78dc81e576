namespace TelveTro.Practice.Controls
{
    partial class DateRangeControl
    {
        private System.ComponentModel.IContainer components;
        private TelveTro.Common.Controls.CaptionLabel _toLabel;
        private TelveTro.Common.Controls.DropDownCalendar _endDateEditor;
        private TelveTro.Common.Controls.DropDownCalendar _beginDateEditor;
        private TelveTro.Common.Controls.CaptionLabel _weekEndsOnLabel;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor _weekEndsOnCombo;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor _dateRangeCombo;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.FlowLayoutPanel _flowLayoutPanel1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            this._toLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._weekEndsOnLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._weekEndsOnCombo = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this._dateRangeCombo = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._endDateEditor = new TelveTro.Common.Controls.DropDownCalendar();
            this._beginDateEditor = new TelveTro.Common.Controls.DropDownCalendar();
            this._flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._endDateEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._beginDateEditor)).BeginInit();
            this._flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _toLabel
            // 
            this._toLabel.AddColon = false;
            this._toLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this._toLabel.AutoSize = true;
            this._toLabel.Location = new System.Drawing.Point(128, 0);
            this._toLabel.Name = "_toLabel";
            this._toLabel.Size = new System.Drawing.Size(48, 27);
            this._toLabel.TabIndex = 3;
            // 
            // _weekEndsOnLabel
            // 
            this._weekEndsOnLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this._weekEndsOnLabel.AutoSize = true;
            this._weekEndsOnLabel.Location = new System.Drawing.Point(282, 0);
            this._weekEndsOnLabel.Name = "_weekEndsOnLabel";
            this._weekEndsOnLabel.Size = new System.Drawing.Size(103, 27);
            this._weekEndsOnLabel.TabIndex = 5;
            // 
            // _weekEndsOnCombo
            // 
            this._weekEndsOnCombo.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this._weekEndsOnCombo.Location = new System.Drawing.Point(391, 3);
            this._weekEndsOnCombo.Name = "_weekEndsOnCombo";
            this._weekEndsOnCombo.Size = new System.Drawing.Size(20, 21);
            this._weekEndsOnCombo.TabIndex = 6;
            this._weekEndsOnCombo.SelectionChangeCommitted += new System.EventHandler(this._weekEndsOnCombo_SelectedValueChanged);
            // 
            // _dateRangeCombo
            // 
            this._dateRangeCombo.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this._dateRangeCombo.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this._dateRangeCombo.Location = new System.Drawing.Point(3, 3);
            this._dateRangeCombo.Name = "_dateRangeCombo";
            this._dateRangeCombo.Size = new System.Drawing.Size(20, 21);
            this._dateRangeCombo.TabIndex = 1;
            this._dateRangeCombo.SelectionChangeCommitted += new System.EventHandler(this._dateRangeCombo_SelectedValueChanged);
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // _endDateEditor
            // 
            this._endDateEditor.AllowNull = false;
            this._endDateEditor.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            appearance1.ForeColorDisabled = System.Drawing.SystemColors.WindowText;
            this._endDateEditor.Appearance = appearance1;
            this._endDateEditor.Enabled = false;
            this._endDateEditor.Location = new System.Drawing.Point(182, 3);
            this._endDateEditor.Name = "_endDateEditor";
            this._endDateEditor.NonAutoSizeHeight = 21;
            this._endDateEditor.Size = new System.Drawing.Size(94, 21);
            this._endDateEditor.TabIndex = 4;
            this._endDateEditor.Value = new System.DateTime(2008, 10, 28, 0, 0, 0, 0);
            this._endDateEditor.ValueChanged += new System.EventHandler(this._endDateEditor_ValueChanged);
            // 
            // _beginDateEditor
            // 
            this._beginDateEditor.AllowNull = false;
            this._beginDateEditor.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            appearance2.ForeColorDisabled = System.Drawing.SystemColors.WindowText;
            this._beginDateEditor.Appearance = appearance2;
            this._beginDateEditor.Enabled = false;
            this._beginDateEditor.Location = new System.Drawing.Point(29, 3);
            this._beginDateEditor.Name = "_beginDateEditor";
            this._beginDateEditor.NonAutoSizeHeight = 21;
            this._beginDateEditor.Size = new System.Drawing.Size(93, 21);
            this._beginDateEditor.TabIndex = 2;
            this._beginDateEditor.Value = new System.DateTime(2008, 10, 28, 0, 0, 0, 0);
            this._beginDateEditor.ValueChanged += new System.EventHandler(this._beginDateEditor_ValueChanged);
            // 
            // _flowLayoutPanel1
            // 
            this._flowLayoutPanel1.AutoSize = true;
            this._flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._flowLayoutPanel1.Controls.Add(this._dateRangeCombo);
            this._flowLayoutPanel1.Controls.Add(this._beginDateEditor);
            this._flowLayoutPanel1.Controls.Add(this._toLabel);
            this._flowLayoutPanel1.Controls.Add(this._endDateEditor);
            this._flowLayoutPanel1.Controls.Add(this._weekEndsOnLabel);
            this._flowLayoutPanel1.Controls.Add(this._weekEndsOnCombo);
            this._flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this._flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this._flowLayoutPanel1.Name = "_flowLayoutPanel1";
            this._flowLayoutPanel1.Size = new System.Drawing.Size(0, 27);
            this._flowLayoutPanel1.TabIndex = 7;
            this._flowLayoutPanel1.WrapContents = false;
            // 
            // DateRangeControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this._flowLayoutPanel1);
            this.Name = "DateRangeControl";
            this.Size = new System.Drawing.Size(0, 27);
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._endDateEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._beginDateEditor)).EndInit();
            this._flowLayoutPanel1.ResumeLayout(false);
            this._flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
