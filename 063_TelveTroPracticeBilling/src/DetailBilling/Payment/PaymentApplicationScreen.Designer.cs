using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SmartControls;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;

namespace TelveTro.Practice.Billing.DetailBilling.Payment
{
    partial class PaymentApplicationScreen
    {
        private System.ComponentModel.Container components;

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
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            _creditNoteDateCalendar = new DropDownCalendar();
            _creditNoteRecoverWIPCheckBox = new System.Windows.Forms.CheckBox();
            _creditNoteAmountSmartCalculatorDropDown = new SmartCalculatorDropDown();
            _openAmountSmartCalculatorDropDown = new SmartCalculatorDropDown();
            _invoiceAmountSmartCalculatorDropDown = new SmartCalculatorDropDown();
            _invoiceNumberUltraTextEditor = new UltraTextEditor();
            _clientUltraTextEditor = new UltraTextEditor();
            _cancelButton = new System.Windows.Forms.Button();
            _okButton = new System.Windows.Forms.Button();
            _autoApplyButton = new System.Windows.Forms.Button();
            _creditNoteDateLabel = new CaptionLabel();
            _creditNoteAmountLabel = new CaptionLabel();
            _openAmountLabel = new CaptionLabel();
            _invoiceAmountLabel = new CaptionLabel();
            _invoiceNumberLabel = new CaptionLabel();
            _clientLabel = new CaptionLabel();
            _entryInformationHeaderLabel = new CaptionHeaderLabel();
            _applicationsPracticeAccessGrid = new CommonAccessGrid();
            _tableLayoutPanelPaymentApplication = new System.Windows.Forms.TableLayoutPanel();
            flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(_creditNoteAmountSmartCalculatorDropDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(_openAmountSmartCalculatorDropDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(_invoiceAmountSmartCalculatorDropDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(_invoiceNumberUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(_clientUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(_applicationsPracticeAccessGrid)).BeginInit();
            _tableLayoutPanelPaymentApplication.SuspendLayout();
            flowLayoutPanel1.SuspendLayout();
            flowLayoutPanel2.SuspendLayout();
            SuspendLayout();
            // 
            // _creditNoteAmountSmartCalculatorDropDown
            // 
            _creditNoteAmountSmartCalculatorDropDown.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            appearance1.TextHAlignAsString = "Right";
            _creditNoteAmountSmartCalculatorDropDown.Appearance = appearance1;
            _creditNoteAmountSmartCalculatorDropDown.DropDownButtonDisplayStyle = ButtonDisplayStyle.Always;
            _creditNoteAmountSmartCalculatorDropDown.ImpliedDecimal = ImpliedDecimalType.None;
            _creditNoteAmountSmartCalculatorDropDown.Location = new System.Drawing.Point(455, 338);
            _creditNoteAmountSmartCalculatorDropDown.MinimumSize = new System.Drawing.Size(94, 21);
            _creditNoteAmountSmartCalculatorDropDown.Name = "_creditNoteAmountSmartCalculatorDropDown";
            _creditNoteAmountSmartCalculatorDropDown.ReadOnly = false;
            _creditNoteAmountSmartCalculatorDropDown.Size = new System.Drawing.Size(94, 21);
            _creditNoteAmountSmartCalculatorDropDown.TabIndex = 14;
            // 
            // _creditNoteDateCalendar
            // 
            _creditNoteDateCalendar.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            _creditNoteDateCalendar.Location = new System.Drawing.Point(124, 338);
            _creditNoteDateCalendar.MinimumSize = new System.Drawing.Size(74, 0);
            _creditNoteDateCalendar.NonAutoSizeHeight = 21;
            _creditNoteDateCalendar.Size = new System.Drawing.Size(86, 18);
            _creditNoteDateCalendar.Name = "_creditNoteDateCalendar";
            _creditNoteDateCalendar.TabIndex = 13;
            _creditNoteDateCalendar.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // _creditNoteRecoverWIPCheckBox
            // 
            _creditNoteRecoverWIPCheckBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            _creditNoteRecoverWIPCheckBox.Checked = true;
            _creditNoteRecoverWIPCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            _creditNoteRecoverWIPCheckBox.Cursor = System.Windows.Forms.Cursors.Default;
            _creditNoteRecoverWIPCheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
            _creditNoteRecoverWIPCheckBox.Location = new System.Drawing.Point(8, 0);
            _creditNoteRecoverWIPCheckBox.Margin = new System.Windows.Forms.Padding(4);
            _creditNoteRecoverWIPCheckBox.Name = "_creditNoteRecoverWIPCheckBox";
            _creditNoteRecoverWIPCheckBox.Size = new System.Drawing.Size(110, 21);
            _creditNoteRecoverWIPCheckBox.TabIndex = 12;
            _creditNoteRecoverWIPCheckBox.UseVisualStyleBackColor = true;
            _creditNoteRecoverWIPCheckBox.AutoSize = true;
            _creditNoteRecoverWIPCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
            _creditNoteRecoverWIPCheckBox.MinimumSize = new System.Drawing.Size(110, 21);
            // 
            // _openAmountSmartCalculatorDropDown
            // 
            _openAmountSmartCalculatorDropDown.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            appearance1.TextHAlignAsString = "Right";
            _openAmountSmartCalculatorDropDown.Appearance = appearance1;
            _openAmountSmartCalculatorDropDown.DropDownButtonDisplayStyle = ButtonDisplayStyle.Always;
            _openAmountSmartCalculatorDropDown.ImpliedDecimal = ImpliedDecimalType.None;
            _openAmountSmartCalculatorDropDown.Location = new System.Drawing.Point(455, 310);
            _openAmountSmartCalculatorDropDown.MinimumSize = new System.Drawing.Size(94, 21);
            _openAmountSmartCalculatorDropDown.Name = "_openAmountSmartCalculatorDropDown";
            _openAmountSmartCalculatorDropDown.ReadOnly = true;
            _openAmountSmartCalculatorDropDown.Size = new System.Drawing.Size(94, 21);
            _openAmountSmartCalculatorDropDown.TabIndex = 11;
            _openAmountSmartCalculatorDropDown.TabStop = false;
            // 
            // _invoiceAmountSmartCalculatorDropDown
            // 
            _invoiceAmountSmartCalculatorDropDown.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            appearance2.TextHAlignAsString = "Right";
            _invoiceAmountSmartCalculatorDropDown.Appearance = appearance2;
            _invoiceAmountSmartCalculatorDropDown.DropDownButtonDisplayStyle = ButtonDisplayStyle.Always;
            _invoiceAmountSmartCalculatorDropDown.ImpliedDecimal = ImpliedDecimalType.None;
            _invoiceAmountSmartCalculatorDropDown.Location = new System.Drawing.Point(455, 282);
            _invoiceAmountSmartCalculatorDropDown.MinimumSize = new System.Drawing.Size(94, 21);
            _invoiceAmountSmartCalculatorDropDown.Name = "_invoiceAmountSmartCalculatorDropDown";
            _invoiceAmountSmartCalculatorDropDown.ReadOnly = true;
            _invoiceAmountSmartCalculatorDropDown.Size = new System.Drawing.Size(94, 21);
            _invoiceAmountSmartCalculatorDropDown.TabIndex = 10;
            _invoiceAmountSmartCalculatorDropDown.TabStop = false;
            // 
            // _invoiceNumberUltraTextEditor
            // 
            _invoiceNumberUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            _invoiceNumberUltraTextEditor.Location = new System.Drawing.Point(124, 310);
            _invoiceNumberUltraTextEditor.MinimumSize = new System.Drawing.Size(210, 21);
            _invoiceNumberUltraTextEditor.Name = "_invoiceNumberUltraTextEditor";
            _invoiceNumberUltraTextEditor.ReadOnly = true;
            _invoiceNumberUltraTextEditor.Size = new System.Drawing.Size(210, 21);
            _invoiceNumberUltraTextEditor.TabIndex = 9;
            _invoiceNumberUltraTextEditor.TabStop = false;
            // 
            // _clientUltraTextEditor
            // 
            _clientUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            _clientUltraTextEditor.Location = new System.Drawing.Point(124, 282);
            _clientUltraTextEditor.MinimumSize = new System.Drawing.Size(210, 21);
            _clientUltraTextEditor.Name = "_clientUltraTextEditor";
            _clientUltraTextEditor.ReadOnly = true;
            _clientUltraTextEditor.Size = new System.Drawing.Size(210, 21);
            _clientUltraTextEditor.TabIndex = 8;
            _clientUltraTextEditor.TabStop = false;
            // 
            // _cancelButton
            // 
            _cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            _cancelButton.AutoSize = true;
            _cancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            _cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            _cancelButton.Location = new System.Drawing.Point(84, 3);
            _cancelButton.MinimumSize = new System.Drawing.Size(75, 23);
            _cancelButton.Name = "_cancelButton";
            _cancelButton.Size = new System.Drawing.Size(75, 23);
            _cancelButton.TabIndex = 15;
            _cancelButton.Click += new System.EventHandler(Cancel_Click);
            // 
            // _okButton
            // 
            _okButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            _okButton.AutoSize = true;
            _okButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            _okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            _okButton.Location = new System.Drawing.Point(3, 3);
            _okButton.MinimumSize = new System.Drawing.Size(75, 23);
            _okButton.Name = "_okButton";
            _okButton.Size = new System.Drawing.Size(75, 23);
            _okButton.TabIndex = 14;
            _okButton.Click += new System.EventHandler(Ok_Click);
            // 
            // _autoApplyButton
            // 
            _autoApplyButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            _autoApplyButton.AutoSize = true;
            _autoApplyButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            _autoApplyButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            _autoApplyButton.Location = new System.Drawing.Point(3, 3);
            _autoApplyButton.MinimumSize = new System.Drawing.Size(75, 23);
            _autoApplyButton.Name = "_autoApplyButton";
            _autoApplyButton.Size = new System.Drawing.Size(75, 23);
            _autoApplyButton.TabIndex = 13;
            _autoApplyButton.Click += new System.EventHandler(AutoApply_Click);
            // 
            // _creditNoteDateLabel
            // 
            _creditNoteDateLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            _creditNoteDateLabel.AutoSize = true;
            _creditNoteDateLabel.Location = new System.Drawing.Point(8, 335);
            _creditNoteDateLabel.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            _creditNoteDateLabel.Name = "_creditNoteDateLabel";
            _creditNoteDateLabel.Size = new System.Drawing.Size(109, 28);
            _creditNoteDateLabel.TabIndex = 6;
            // 
            // _creditNoteAmountLabel
            // 
            _creditNoteAmountLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            _creditNoteAmountLabel.AutoSize = true;
            _creditNoteAmountLabel.Location = new System.Drawing.Point(340, 335);
            _creditNoteAmountLabel.Name = "_creditNoteAmountLabel";
            _creditNoteAmountLabel.Size = new System.Drawing.Size(109, 28);
            _creditNoteAmountLabel.TabIndex = 5;
            // 
            // _openAmountLabel
            // 
            _openAmountLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            _openAmountLabel.AutoSize = true;
            _openAmountLabel.Location = new System.Drawing.Point(340, 307);
            _openAmountLabel.Name = "_openAmountLabel";
            _openAmountLabel.Size = new System.Drawing.Size(109, 28);
            _openAmountLabel.TabIndex = 4;
            // 
            // _invoiceAmountLabel
            // 
            _invoiceAmountLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            _invoiceAmountLabel.AutoSize = true;
            _invoiceAmountLabel.Location = new System.Drawing.Point(340, 279);
            _invoiceAmountLabel.Name = "_invoiceAmountLabel";
            _invoiceAmountLabel.Size = new System.Drawing.Size(109, 28);
            _invoiceAmountLabel.TabIndex = 3;
            // 
            // _invoiceNumberLabel
            // 
            _invoiceNumberLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            _invoiceNumberLabel.AutoSize = true;
            _invoiceNumberLabel.Location = new System.Drawing.Point(8, 307);
            _invoiceNumberLabel.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            _invoiceNumberLabel.Name = "_invoiceNumberLabel";
            _invoiceNumberLabel.Size = new System.Drawing.Size(110, 28);
            _invoiceNumberLabel.TabIndex = 2;
            // 
            // _clientLabel
            // 
            _clientLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            _clientLabel.AutoSize = true;
            _clientLabel.Location = new System.Drawing.Point(8, 279);
            _clientLabel.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            _clientLabel.Name = "_clientLabel";
            _clientLabel.Size = new System.Drawing.Size(110, 28);
            _clientLabel.TabIndex = 1;
            // 
            // _entryInformationHeaderLabel
            // 
            _entryInformationHeaderLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            _entryInformationHeaderLabel.AutoSize = true;
            _tableLayoutPanelPaymentApplication.SetColumnSpan(_entryInformationHeaderLabel, 6);
            _entryInformationHeaderLabel.Location = new System.Drawing.Point(3, 251);
            _entryInformationHeaderLabel.Name = "_entryInformationHeaderLabel";
            _entryInformationHeaderLabel.Size = new System.Drawing.Size(554, 28);
            _entryInformationHeaderLabel.TabIndex = 0;
            // 
            // _applicationsPracticeAccessGrid
            // 
            _tableLayoutPanelPaymentApplication.SetColumnSpan(_applicationsPracticeAccessGrid, 6);
            _applicationsPracticeAccessGrid.Cursor = System.Windows.Forms.Cursors.Default;
            _applicationsPracticeAccessGrid.DisplayLayout.MaxColScrollRegions = 1;
            _applicationsPracticeAccessGrid.DisplayLayout.MaxRowScrollRegions = 1;
            _applicationsPracticeAccessGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            _applicationsPracticeAccessGrid.Location = new System.Drawing.Point(0, 0);
            _applicationsPracticeAccessGrid.Margin = new System.Windows.Forms.Padding(0);
            _applicationsPracticeAccessGrid.Name = "_applicationsPracticeAccessGrid";
            _applicationsPracticeAccessGrid.Size = new System.Drawing.Size(560, 251);
            _applicationsPracticeAccessGrid.TabIndex = 1;
            _applicationsPracticeAccessGrid.GridSettingsSaving += new GridSettingsSavingEventHandler(Applications_GridSettingsSaving);
            _applicationsPracticeAccessGrid.AfterCellUpdate += new Infragistics.Win.UltraWinGrid.CellEventHandler(Applications_AfterCellUpdate);
            _applicationsPracticeAccessGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(Applications_InitializeLayout);
            _applicationsPracticeAccessGrid.BeforeSelectChange += new Infragistics.Win.UltraWinGrid.BeforeSelectChangeEventHandler(Applications_BeforeSelectChange);
            _applicationsPracticeAccessGrid.BeforeExitEditMode += new Infragistics.Win.UltraWinGrid.BeforeExitEditModeEventHandler(Applications_BeforeExitEditMode);
            // 
            // _tableLayoutPanelPaymentApplication
            // 
            _tableLayoutPanelPaymentApplication.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            _tableLayoutPanelPaymentApplication.ColumnCount = 6;
            _tableLayoutPanelPaymentApplication.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            _tableLayoutPanelPaymentApplication.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            _tableLayoutPanelPaymentApplication.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            _tableLayoutPanelPaymentApplication.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            _tableLayoutPanelPaymentApplication.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            _tableLayoutPanelPaymentApplication.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            _tableLayoutPanelPaymentApplication.Controls.Add(_applicationsPracticeAccessGrid, 0, 0);
            _tableLayoutPanelPaymentApplication.Controls.Add(_entryInformationHeaderLabel, 0, 1);
            _tableLayoutPanelPaymentApplication.Controls.Add(_invoiceAmountSmartCalculatorDropDown, 4, 2);
            _tableLayoutPanelPaymentApplication.Controls.Add(_openAmountSmartCalculatorDropDown, 4, 3);
            _tableLayoutPanelPaymentApplication.Controls.Add(_creditNoteDateCalendar, 2, 4);
            _tableLayoutPanelPaymentApplication.Controls.Add(_creditNoteAmountSmartCalculatorDropDown, 4, 4);
            _tableLayoutPanelPaymentApplication.Controls.Add(_invoiceAmountLabel, 3, 2);
            _tableLayoutPanelPaymentApplication.Controls.Add(_clientUltraTextEditor, 2, 2);
            _tableLayoutPanelPaymentApplication.Controls.Add(_clientLabel, 1, 2);
            _tableLayoutPanelPaymentApplication.Controls.Add(_invoiceNumberUltraTextEditor, 2, 3);
            _tableLayoutPanelPaymentApplication.Controls.Add(_openAmountLabel, 3, 3);
            _tableLayoutPanelPaymentApplication.Controls.Add(_invoiceNumberLabel, 1, 3);
            _tableLayoutPanelPaymentApplication.Controls.Add(_creditNoteAmountLabel, 3, 4);
            _tableLayoutPanelPaymentApplication.Controls.Add(_creditNoteDateLabel, 1, 4);
            _tableLayoutPanelPaymentApplication.Location = new System.Drawing.Point(0, 0);
            _tableLayoutPanelPaymentApplication.Name = "_tableLayoutPanelPaymentApplication";
            _tableLayoutPanelPaymentApplication.RowCount = 5;
            _tableLayoutPanelPaymentApplication.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            _tableLayoutPanelPaymentApplication.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            _tableLayoutPanelPaymentApplication.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            _tableLayoutPanelPaymentApplication.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            _tableLayoutPanelPaymentApplication.RowStyles.Add(new System.Windows.Forms.RowStyle());
            _tableLayoutPanelPaymentApplication.Size = new System.Drawing.Size(560, 335);
            _tableLayoutPanelPaymentApplication.TabIndex = 2;
            // 
            // flowLayoutPanel1
            // 
            flowLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            flowLayoutPanel1.AutoSize = true;
            flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            flowLayoutPanel1.Controls.Add(_autoApplyButton);
            flowLayoutPanel1.Controls.Add(_creditNoteRecoverWIPCheckBox);
            flowLayoutPanel1.Location = new System.Drawing.Point(2, 338);
            flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Size = new System.Drawing.Size(81, 29);
            flowLayoutPanel1.TabIndex = 12;
            // 
            // flowLayoutPanel2
            // 
            flowLayoutPanel2.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            flowLayoutPanel2.AutoSize = true;
            flowLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            flowLayoutPanel2.Controls.Add(_cancelButton);
            flowLayoutPanel2.Controls.Add(_okButton);
            flowLayoutPanel2.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            flowLayoutPanel2.Location = new System.Drawing.Point(390, 338);
            flowLayoutPanel2.Name = "flowLayoutPanel2";
            flowLayoutPanel2.Size = new System.Drawing.Size(162, 29);
            flowLayoutPanel2.TabIndex = 13;
            // 
            // PaymentApplicationScreen
            // 
            Controls.Add(_tableLayoutPanelPaymentApplication);
            Controls.Add(flowLayoutPanel1);
            Controls.Add(flowLayoutPanel2);
            Name = "PaymentApplicationScreen";
            Size = new System.Drawing.Size(560, 370);
            ((System.ComponentModel.ISupportInitialize)(_creditNoteAmountSmartCalculatorDropDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(_openAmountSmartCalculatorDropDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(_invoiceAmountSmartCalculatorDropDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(_invoiceNumberUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(_clientUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(_applicationsPracticeAccessGrid)).EndInit();
            _tableLayoutPanelPaymentApplication.ResumeLayout(false);
            _tableLayoutPanelPaymentApplication.PerformLayout();
            flowLayoutPanel1.ResumeLayout(false);
            flowLayoutPanel1.PerformLayout();
            flowLayoutPanel2.ResumeLayout(false);
            flowLayoutPanel2.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        private CaptionHeaderLabel _entryInformationHeaderLabel;
        private CaptionLabel _clientLabel;
        private System.Windows.Forms.Button _autoApplyButton;
        private System.Windows.Forms.Button _okButton;
        private System.Windows.Forms.Button _cancelButton;
        private UltraTextEditor _clientUltraTextEditor;
        private CommonAccessGrid _applicationsPracticeAccessGrid;
        private SmartCalculatorDropDown _openAmountSmartCalculatorDropDown;
        private SmartCalculatorDropDown _invoiceAmountSmartCalculatorDropDown;
        private UltraTextEditor _invoiceNumberUltraTextEditor;
        private CaptionLabel _openAmountLabel;
        private CaptionLabel _invoiceAmountLabel;
        private CaptionLabel _invoiceNumberLabel;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanelPaymentApplication;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
        private CaptionLabel _creditNoteAmountLabel;
        private SmartCalculatorDropDown _creditNoteAmountSmartCalculatorDropDown;
        private System.Windows.Forms.CheckBox _creditNoteRecoverWIPCheckBox;
        private CaptionLabel _creditNoteDateLabel;
        private DropDownCalendar _creditNoteDateCalendar;
    }
}
