/*
 * Builds a six-column, two-row table. The header spans row 0. Row 1 holds the client caption and
 * editor, then the balance caption and calculator. Fixed 8 and 9 pixel gutters sit at the edges,
 * and the two editors split the leftover width 50/50. Both editors are disabled for display only.
 */
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.SmartControls;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;

namespace TelveTro.Practice.Presentation.ReceiptEntry
{
    public partial class EntryInformationControl
    {
        private CaptionLabel _clientLabel;
        private UltraTextEditor _clientUltraTextEditor;
        private CaptionLabel _balanceLabel;
        private SmartCalculatorDropDown _balanceSmartCalculatorDropDown;
        private TableLayoutPanel tableLayoutPanel1;
        private CaptionHeaderLabel _entryInformationHeaderLabel;

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var appearance14 = new Infragistics.Win.Appearance();
            var appearance15 = new Infragistics.Win.Appearance();
            _balanceLabel = new CaptionLabel();
            _clientLabel = new CaptionLabel();
            _balanceSmartCalculatorDropDown = new SmartCalculatorDropDown();
            _clientUltraTextEditor = new UltraTextEditor();
            _entryInformationHeaderLabel = new CaptionHeaderLabel();
            tableLayoutPanel1 = new TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)_balanceSmartCalculatorDropDown).BeginInit();
            ((System.ComponentModel.ISupportInitialize)_clientUltraTextEditor).BeginInit();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // _balanceLabel
            // 
            _balanceLabel.AutoSize = true;
            _balanceLabel.Dock = DockStyle.Fill;
            _balanceLabel.Location = new Point(305, 28);
            _balanceLabel.Name = "_balanceLabel";
            _balanceLabel.Size = new Size(71, 28);
            _balanceLabel.TabIndex = 11;
            _balanceLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // _clientLabel
            // 
            _clientLabel.AutoSize = true;
            _clientLabel.Dock = DockStyle.Fill;
            _clientLabel.Location = new Point(11, 28);
            _clientLabel.Name = "_clientLabel";
            _clientLabel.Size = new Size(36, 28);
            _clientLabel.TabIndex = 9;
            _clientLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // _balanceSmartCalculatorDropDown
            // 
            appearance14.ForeColorDisabled = SystemColors.ControlText;
            appearance14.TextHAlignAsString = "Right";
            _balanceSmartCalculatorDropDown.Appearance = appearance14;
            _balanceSmartCalculatorDropDown.Dock = DockStyle.Fill;
            _balanceSmartCalculatorDropDown.DropDownButtonDisplayStyle = ButtonDisplayStyle.Always;
            _balanceSmartCalculatorDropDown.Enabled = false;
            _balanceSmartCalculatorDropDown.ImpliedDecimal = ImpliedDecimalType.Billing;
            _balanceSmartCalculatorDropDown.Location = new Point(382, 31);
            _balanceSmartCalculatorDropDown.Name = "_balanceSmartCalculatorDropDown";
            _balanceSmartCalculatorDropDown.Size = new Size(246, 21);
            _balanceSmartCalculatorDropDown.TabIndex = 13;
            _balanceSmartCalculatorDropDown.UseSymbols = true;
            // 
            // _clientUltraTextEditor
            // 
            appearance15.ForeColorDisabled = SystemColors.ControlText;
            _clientUltraTextEditor.Appearance = appearance15;
            _clientUltraTextEditor.Dock = DockStyle.Fill;
            _clientUltraTextEditor.Enabled = false;
            _clientUltraTextEditor.Location = new Point(53, 31);
            _clientUltraTextEditor.Name = "_clientUltraTextEditor";
            _clientUltraTextEditor.Size = new Size(246, 21);
            _clientUltraTextEditor.TabIndex = 12;
            // 
            // _entryInformationHeaderLabel
            // 
            tableLayoutPanel1.SetColumnSpan(_entryInformationHeaderLabel, 6);
            _entryInformationHeaderLabel.Dock = DockStyle.Fill;
            _entryInformationHeaderLabel.Location = new Point(0, 0);
            _entryInformationHeaderLabel.Margin = new Padding(0);
            _entryInformationHeaderLabel.Name = "_entryInformationHeaderLabel";
            _entryInformationHeaderLabel.Size = new Size(640, 28);
            _entryInformationHeaderLabel.TabIndex = 14;
            _entryInformationHeaderLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 6;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 8F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 9F));
            tableLayoutPanel1.Controls.Add(_entryInformationHeaderLabel, 0, 0);
            tableLayoutPanel1.Controls.Add(_balanceSmartCalculatorDropDown, 4, 1);
            tableLayoutPanel1.Controls.Add(_balanceLabel, 3, 1);
            tableLayoutPanel1.Controls.Add(_clientLabel, 1, 1);
            tableLayoutPanel1.Controls.Add(_clientUltraTextEditor, 2, 1);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            tableLayoutPanel1.Size = new Size(640, 56);
            tableLayoutPanel1.TabIndex = 15;
            // 
            // EntryInformationControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel1);
            Name = "EntryInformationControl";
            Size = new Size(640, 56);
            ((System.ComponentModel.ISupportInitialize)_balanceSmartCalculatorDropDown).EndInit();
            ((System.ComponentModel.ISupportInitialize)_clientUltraTextEditor).EndInit();
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ResumeLayout(false);
        }
    }
}
