using ColumnStyle = System.Windows.Forms.ColumnStyle;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common.Controls.Grid;
using Infragistics.Shared;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Common.Controls
{
    public partial class CheckListExplanationControl : UserControl
    {
        private IContainer components;
        private UltraTextEditor _txtExplanation;
        private CheckedListGrid _gridOptions;
        private TableLayoutPanel tableLayoutPanel1;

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
            this._gridOptions = new CheckedListGrid();
            this._txtExplanation = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            ((ISupportInitialize)(this._gridOptions)).BeginInit();
            ((ISupportInitialize)(this._txtExplanation)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _gridOptions
            // 
            this._gridOptions.DisplayColumnKey = "";
            this._gridOptions.Dock = DockStyle.Fill;
            this._gridOptions.Location = new Point(0, 0);
            this._gridOptions.Margin = new Padding(0);
            this._gridOptions.Name = "_gridOptions";
            this._gridOptions.Size = new Size(235, 192);
            this._gridOptions.TabIndex = 5;
            this._gridOptions.ValueColumnKey = ""; 
            this._gridOptions.AfterRowActivate += this._gridOptions_AfterRowActivate;
            this._gridOptions.CellChange += this._gridOptions_CellChange;
            // 
            // _txtExplanation
            // 
            var appearance1 = new Infragistics.Win.Appearance();
            appearance1.BackColorDisabled = Color.Transparent;
            appearance1.ForeColorDisabled = SystemColors.ControlText;
            this._txtExplanation.Appearance = appearance1;
            this._txtExplanation.Dock = DockStyle.Fill;
            this._txtExplanation.Enabled = false;
            this._txtExplanation.Location = new Point(0, 212);
            this._txtExplanation.Margin = new Padding(0);
            this._txtExplanation.Multiline = true;
            this._txtExplanation.Name = "_txtExplanation";
            this._txtExplanation.Size = new Size(235, 83);
            this._txtExplanation.TabIndex = 6;
            this._txtExplanation.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this._txtExplanation, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this._gridOptions, 0, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Margin = new Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 70F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 30F));
            this.tableLayoutPanel1.Size = new Size(235, 295);
            this.tableLayoutPanel1.TabIndex = 7;
            // 
            // CheckListExplanationControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "CheckListExplanationControl";
            this.Size = new Size(235, 295);
            ((ISupportInitialize)(this._gridOptions)).EndInit();
            ((ISupportInitialize)(this._txtExplanation)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
