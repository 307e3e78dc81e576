namespace TelveTro.Practice.Presentation.Setup
{
    partial class GarrirelVatPeriodsControl
    {
        private TelveTro.Common.Controls.CaptionLabel _dateRangeLabel;
        private System.Windows.Forms.ComboBox _accountingSystemCombo;
        private TelveTro.Common.Controls.CaptionLabel _isCashBasisLabel;
        private TelveTro.Common.Controls.CaptionLabel _standardRateLabel;
        private System.Windows.Forms.CheckBox _isClosedCheckbox;
        private TelveTro.Common.Controls.DropDownCalendar _fromDateCalendarCombo;
        private TelveTro.Common.Controls.DropDownCalendar _toDateCalendarCombo;
        private System.Windows.Forms.ComboBox _keyComboBox;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
        private TelveTro.Common.Controls.CaptionHeaderLabel _idHeaderLabel;
        private TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown _standardRateEditor;

        private System.ComponentModel.IContainer components = null;
        private TelveTro.Practice.Controls.PracticeErrorProvider _vatPeriodsErrorProvider;
        private System.Windows.Forms.Panel _vatPeriodPanel;

        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinSchedule.CalendarCombo.DateButton dateButton1 = new Infragistics.Win.UltraWinSchedule.CalendarCombo.DateButton();
            Infragistics.Win.UltraWinSchedule.CalendarCombo.DateButton dateButton2 = new Infragistics.Win.UltraWinSchedule.CalendarCombo.DateButton();
            _dateRangeLabel = new TelveTro.Common.Controls.CaptionLabel();
            _vatPeriodsErrorProvider = new TelveTro.Practice.Controls.PracticeErrorProvider();
            _vatPeriodPanel = new System.Windows.Forms.Panel();
            _tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            _idHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            _isCashBasisLabel = new TelveTro.Common.Controls.CaptionLabel();
            _standardRateLabel = new TelveTro.Common.Controls.CaptionLabel();
            _accountingSystemCombo = new System.Windows.Forms.ComboBox();
            _isClosedCheckbox = new System.Windows.Forms.CheckBox();
            _fromDateCalendarCombo = new TelveTro.Common.Controls.DropDownCalendar();
            _toDateCalendarCombo = new TelveTro.Common.Controls.DropDownCalendar();
            _keyComboBox = new System.Windows.Forms.ComboBox();
            _standardRateEditor = new TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown();
            _detailPanel.SuspendLayout();
            _detailCenterPanel.SuspendLayout();
            _detailBottomPanel.SuspendLayout();
            _detailBorderPanel.SuspendLayout();
            _listPanel.SuspendLayout();
            _listCenterPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(_standardRateEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(_listUltraGrid)).BeginInit();
            _listBorderPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(_vatPeriodsErrorProvider)).BeginInit();
            _vatPeriodPanel.SuspendLayout();
            _tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(_fromDateCalendarCombo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(_toDateCalendarCombo)).BeginInit();
            this.SuspendLayout();
            // 
            // _detailPanel
            // 
            _detailPanel.BackColor = System.Drawing.Color.FromArgb(195, 218, 249);
            _detailPanel.Size = new System.Drawing.Size(564, 406);
            // 
            // _detailCenterPanel
            // 
            _detailCenterPanel.BackColor = System.Drawing.SystemColors.ControlLightLight;
            _detailCenterPanel.Controls.Add(_vatPeriodPanel);
            _detailCenterPanel.Size = new System.Drawing.Size(558, 341);
            // 
            // _detailTopPanel
            // 
            _detailTopPanel.BackColor = System.Drawing.SystemColors.Control;
            _detailTopPanel.Size = new System.Drawing.Size(558, 32);
            _detailTopPanel.Visible = false;
            // 
            // _detailBottomPanel
            // 
            _detailBottomPanel.Controls.Add(_keyComboBox);
            _detailBottomPanel.Location = new System.Drawing.Point(0, 375);
            _detailBottomPanel.Size = new System.Drawing.Size(560, 31);
            _detailBottomPanel.Controls.SetChildIndex(_keyComboBox, 0);
            // 
            // _detailBorderPanel
            // 
            _detailBorderPanel.BackColor = System.Drawing.Color.FromArgb(0, 45, 150);
            _detailBorderPanel.Size = new System.Drawing.Size(560, 375);
            // 
            // _listPanel
            // 
            _listPanel.BackColor = System.Drawing.Color.FromArgb(195, 218, 249);
            _listPanel.Size = new System.Drawing.Size(212, 406);
            // 
            // _listCenterPanel
            // 
            _listCenterPanel.BackColor = System.Drawing.SystemColors.Control;
            _listCenterPanel.Size = new System.Drawing.Size(210, 344);
            // 
            // _listUltraGrid
            // 
            _listUltraGrid.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            _listUltraGrid.DisplayLayout.MaxColScrollRegions = 1;
            _listUltraGrid.DisplayLayout.MaxRowScrollRegions = 1;
            _listUltraGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            _listUltraGrid.DisplayLayout.Override.AllowColSizing = Infragistics.Win.UltraWinGrid.AllowColSizing.Free;
            _listUltraGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            _listUltraGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            _listUltraGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            _listUltraGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            _listUltraGrid.DisplayLayout.Override.NullText = "";
            appearance1.BackColor = System.Drawing.SystemColors.Control;
            _listUltraGrid.DisplayLayout.Override.RowAlternateAppearance = appearance1;
            appearance2.BackColor = System.Drawing.SystemColors.Window;
            appearance2.BorderColor = System.Drawing.SystemColors.ControlDark;
            _listUltraGrid.DisplayLayout.Override.RowAppearance = appearance2;
            _listUltraGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            _listUltraGrid.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Fixed;
            _listUltraGrid.DisplayLayout.Override.RowSizingArea = Infragistics.Win.UltraWinGrid.RowSizingArea.RowSelectorsOnly;
            _listUltraGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            _listUltraGrid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            _listUltraGrid.DisplayLayout.Override.SelectTypeGroupByRow = Infragistics.Win.UltraWinGrid.SelectType.None;
            _listUltraGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            _listUltraGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            _listUltraGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            _listUltraGrid.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControl;
            _listUltraGrid.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            _listUltraGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            _listUltraGrid.Location = new System.Drawing.Point(0, 0);
            _listUltraGrid.Name = "_listUltraGrid";
            _listUltraGrid.Size = new System.Drawing.Size(210, 344);
            _listUltraGrid.TabIndex = 0;
            // 
            // _listBorderPanel
            // 
            _listBorderPanel.BackColor = System.Drawing.Color.FromArgb(0, 45, 150);
            _listBorderPanel.Size = new System.Drawing.Size(212, 375);
            // 
            // _dateRangeLabel
            // 
            _dateRangeLabel.AutoSize = true;
            _dateRangeLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            _dateRangeLabel.Location = new System.Drawing.Point(19, 36);
            _dateRangeLabel.Name = "_dateRangeLabel";
            _dateRangeLabel.Size = new System.Drawing.Size(95, 28);
            _dateRangeLabel.TabIndex = 0;
            // 
            // _standardRateLabel
            // 
            _standardRateLabel.AutoSize = true;
            _standardRateLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            _standardRateLabel.Location = new System.Drawing.Point(19, 36);
            _standardRateLabel.Name = "_standardRateLabel";
            _standardRateLabel.Size = new System.Drawing.Size(95, 28);
            _standardRateLabel.TabIndex = 0;
            // 
            // _vatPeriodsErrorProvider
            // 
            _vatPeriodsErrorProvider.ContainerControl = this;
            // 
            // _vatPeriodPanel
            // 
            _vatPeriodPanel.Controls.Add(_tableLayoutPanel);
            _vatPeriodPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            _vatPeriodPanel.Location = new System.Drawing.Point(5, 5);
            _vatPeriodPanel.Name = "_vatPeriodPanel";
            _vatPeriodPanel.Size = new System.Drawing.Size(548, 331);
            _vatPeriodPanel.TabIndex = 8;
            // 
            // _tableLayoutPanel
            // 
            _tableLayoutPanel.AutoScroll = true;
            _tableLayoutPanel.AutoScrollMinSize = new System.Drawing.Size(380, 67);
            _tableLayoutPanel.AutoSize = true;
            _tableLayoutPanel.ColumnCount = 5;
            _tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            _tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            _tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            _tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            _tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 13F));
            _tableLayoutPanel.Controls.Add(_idHeaderLabel, 0, 0);
            _tableLayoutPanel.Controls.Add(_isCashBasisLabel, 1, 2);
            _tableLayoutPanel.Controls.Add(_dateRangeLabel, 1, 1);
            _tableLayoutPanel.Controls.Add(_accountingSystemCombo, 2, 2);
            _tableLayoutPanel.Controls.Add(_isClosedCheckbox, 1, 4);
            _tableLayoutPanel.Controls.Add(_fromDateCalendarCombo, 2, 1);
            _tableLayoutPanel.Controls.Add(_toDateCalendarCombo, 3, 1);
            _tableLayoutPanel.Controls.Add(_standardRateLabel, 1, 3);
            _tableLayoutPanel.Controls.Add(_standardRateEditor, 2, 3);
            _tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            _tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            _tableLayoutPanel.Name = "_tableLayoutPanel";
            _tableLayoutPanel.Padding = new System.Windows.Forms.Padding(8, 8, 0, 0);
            _tableLayoutPanel.RowCount = 7;
            _tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            _tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            _tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            _tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            _tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 31F));
            _tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 14F));
            _tableLayoutPanel.Size = new System.Drawing.Size(548, 331);
            _tableLayoutPanel.TabIndex = 0;
            // 
            // _idHeaderLabel
            // 
            _tableLayoutPanel.SetColumnSpan(_idHeaderLabel, 5);
            _idHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            _idHeaderLabel.Location = new System.Drawing.Point(11, 8);
            _idHeaderLabel.Name = "_idHeaderLabel";
            _idHeaderLabel.Size = new System.Drawing.Size(534, 28);
            _idHeaderLabel.TabIndex = 8;
            // 
            // _isCashBasisLabel
            // 
            _isCashBasisLabel.AutoSize = true;
            _isCashBasisLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            _isCashBasisLabel.Location = new System.Drawing.Point(19, 64);
            _isCashBasisLabel.Name = "_isCashBasisLabel";
            _isCashBasisLabel.Size = new System.Drawing.Size(95, 28);
            _isCashBasisLabel.TabIndex = 10;
            // 
            // _accountingSystemCombo
            // 
            _accountingSystemCombo.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            _accountingSystemCombo.AutoSize = false;
            _tableLayoutPanel.SetColumnSpan(_accountingSystemCombo, 2);
            _accountingSystemCombo.Location = new System.Drawing.Point(87, 3);
            _accountingSystemCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            _accountingSystemCombo.Name = "_accountingSystemCombo";
            _accountingSystemCombo.Size = new System.Drawing.Size(125, 22);
            _accountingSystemCombo.TabIndex = 3;
            _accountingSystemCombo.ValueMember = "Method";
            // 
            // _isClosedCheckbox
            // 
            _isClosedCheckbox.AutoSize = true;
            _isClosedCheckbox.Location = new System.Drawing.Point(120, 95);
            _isClosedCheckbox.Name = "_isClosedCheckbox";
            _isClosedCheckbox.Size = new System.Drawing.Size(15, 14);
            _isClosedCheckbox.TabIndex = 4;
            _isClosedCheckbox.UseVisualStyleBackColor = true;
            _isClosedCheckbox.Click += _IsClosedCheckboxCheckedChanged;
            _isClosedCheckbox.CheckAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _fromDateCalendarCombo
            // 
            _fromDateCalendarCombo.DateButtons.Add(dateButton1);
            _fromDateCalendarCombo.Location = new System.Drawing.Point(120, 39);
            _fromDateCalendarCombo.Name = "_fromDateCalendarCombo";
            _fromDateCalendarCombo.NonAutoSizeHeight = 20;
            _fromDateCalendarCombo.Size = new System.Drawing.Size(100, 21);
            _fromDateCalendarCombo.TabIndex = 1;
            _fromDateCalendarCombo.Value = null;
            // 
            // _toDateCalendarCombo
            // 
            _toDateCalendarCombo.DateButtons.Add(dateButton2);
            _toDateCalendarCombo.Location = new System.Drawing.Point(329, 39);
            _toDateCalendarCombo.Name = "_toDateCalendarCombo";
            _toDateCalendarCombo.NonAutoSizeHeight = 20;
            _toDateCalendarCombo.Size = new System.Drawing.Size(100, 21);
            _toDateCalendarCombo.TabIndex = 2;
            _toDateCalendarCombo.Value = null;
            _toDateCalendarCombo.ValueChanged += _ToDateCalendarComboValueChanged;
            // 
            // _keyComboBox
            // 
            _keyComboBox.BackColor = System.Drawing.Color.Red;
            _keyComboBox.Enabled = false;
            _keyComboBox.Location = new System.Drawing.Point(33, 5);
            _keyComboBox.Name = "_keyComboBox";
            _keyComboBox.Size = new System.Drawing.Size(48, 21);
            _keyComboBox.TabIndex = 4;
            _keyComboBox.TabStop = false;
            // 
            // _standardRateEditor
            // 
            _standardRateEditor.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            appearance3.TextHAlignAsString = "Right";
            _standardRateEditor.Appearance = appearance3;
            ((Infragistics.Win.UltraWinEditors.UltraWinCalc.UltraCalculatorDropDown)(_standardRateEditor)).CalculatorDropDownStyle = Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.ContextSpecificDecimal;
            _standardRateEditor.ImpliedDecimal = TelveTro.Common.ImpliedDecimalType.Rate;
            _standardRateEditor.Location = new System.Drawing.Point(419, 291);
            _standardRateEditor.Name = "_standardRateEditor";
            _standardRateEditor.Size = new System.Drawing.Size(60, 21);
            _standardRateEditor.TabIndex = 35;
            _standardRateEditor.UseSymbols = false;
            _standardRateEditor.MaxValue = 100m;
            _standardRateEditor.MinValue = 0m;
            // 
            // GarrirelVatPeriodsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "VatPeriodsControl";
            this.Size = new System.Drawing.Size(776, 432);
            _detailPanel.ResumeLayout(false);
            _detailCenterPanel.ResumeLayout(false);
            _detailBottomPanel.ResumeLayout(false);
            _detailBottomPanel.PerformLayout();
            _detailBorderPanel.ResumeLayout(false);
            _listPanel.ResumeLayout(false);
            _listCenterPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(_standardRateEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(_listUltraGrid)).EndInit();
            _listBorderPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(_vatPeriodsErrorProvider)).EndInit();
            _vatPeriodPanel.ResumeLayout(false);
            _vatPeriodPanel.PerformLayout();
            _tableLayoutPanel.ResumeLayout(false);
            _tableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(_fromDateCalendarCombo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(_toDateCalendarCombo)).EndInit();
            ResumeLayout(false);
        }
        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
