using System;
using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using Infragistics.Win.UltraWinDataSource;

namespace TelveTro.Practice.Reports.PrintScreen
{
    partial class DateRangePanel
    {
        #region Fields

        private IContainer components;
        private TableLayoutPanel _tableLayoutPanel;
        private CaptionLabel _reportDateLabel;
        private DateOptionDropDownList _reportDateDropDownList;
        private DropDownCalendar _reportDateDropDownCalendar;
        private UltraDataSource _dateRangeDataSource;

        #endregion

        #region InitializeComponent

        private void InitializeComponent()
        {
            components = new Container();

            var reportDateBand = new UltraDataBand("ReportDate");
            var reportDateDescColumn = new UltraDataColumn("Description");
            var reportDateOptionColumn = new UltraDataColumn("ReportDateOption");

            reportDateOptionColumn.DataType = typeof(int);

            var detailLineBand = new UltraDataBand("DetailLine");
            var detailLineDescColumn = new UltraDataColumn("Description");
            var detailLineOptionColumn = new UltraDataColumn("DetailLineOption");

            reportDateBand.Columns.AddRange(new Object[] { reportDateDescColumn, reportDateOptionColumn });
            detailLineOptionColumn.DataType = typeof(int);

            var detailBasedOnBand = new UltraDataBand("DetailBasedOn");
            var detailBasedOnDescColumn = new UltraDataColumn("Description");
            var detailBasedOnOptionColumn = new UltraDataColumn("DetailBasedOnOption");
            detailLineBand.Columns.AddRange(new Object[] { detailLineDescColumn, detailLineOptionColumn });

            _tableLayoutPanel = new TableLayoutPanel();
            _reportDateLabel = new Common.Controls.CaptionLabel();
            _reportDateDropDownList = new DateOptionDropDownList();
            _reportDateDropDownCalendar = new DropDownCalendar();
            _dateRangeDataSource = new UltraDataSource(components);
            detailBasedOnOptionColumn.DataType = typeof(int);
            detailBasedOnBand.Columns.AddRange(new Object[] { detailBasedOnDescColumn, detailBasedOnOptionColumn });
            ((ISupportInitialize)(_reportDateDropDownList)).BeginInit();
            ((ISupportInitialize)(_reportDateDropDownCalendar)).BeginInit();
            ((ISupportInitialize)(_dateRangeDataSource)).BeginInit();
            SuspendLayout();
            //
            // _tableLayoutPanel
            // 
            _tableLayoutPanel.AutoSize = true;
            _tableLayoutPanel.ColumnCount = 6;
            _tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Absolute, 84F));
            _tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Absolute, 124F));
            _tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Absolute, 92F));
            _tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            _tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Absolute, 92F));
            _tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            _tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            _tableLayoutPanel.Location = new System.Drawing.Point(8, 8);
            _tableLayoutPanel.Name = "_tableLayoutPanel";
            _tableLayoutPanel.RowCount = 7;
            _tableLayoutPanel.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            _tableLayoutPanel.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            _tableLayoutPanel.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            _tableLayoutPanel.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            _tableLayoutPanel.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            _tableLayoutPanel.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            _tableLayoutPanel.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            _tableLayoutPanel.Size = new System.Drawing.Size(598, 168);
            _tableLayoutPanel.TabIndex = 0;
            //
            // _reportDateLabel
            // 
            _reportDateLabel.AutoSize = true;
            _reportDateLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            _reportDateLabel.Location = new System.Drawing.Point(0, 0);
            _reportDateLabel.Margin = new System.Windows.Forms.Padding(0, 0, 4, 1);
            _reportDateLabel.Name = "_reportDateLabel";
            _reportDateLabel.Size = new System.Drawing.Size(80, 23);
            _reportDateLabel.TabIndex = 0;
            //
            // _reportDateDropDownList
            // 
            _reportDateDropDownList.Dock = System.Windows.Forms.DockStyle.Fill;
            _reportDateDropDownList.Location = new System.Drawing.Point(80, 0);
            _reportDateDropDownList.Margin = new System.Windows.Forms.Padding(0, 0, 4, 2);
            _reportDateDropDownList.Name = "_reportDateDropDownList";
            _reportDateDropDownList.Size = new System.Drawing.Size(120, 22);
            _reportDateDropDownList.TabIndex = 1;
            _reportDateDropDownList.ValueChanged += ReportDate_ValueChanged;
            //
            // _reportDateDropDownCalendar
            // 
            _reportDateDropDownCalendar.AllowNull = false;
            _reportDateDropDownCalendar.BackColor = System.Drawing.SystemColors.Window;
            _reportDateDropDownCalendar.Dock = System.Windows.Forms.DockStyle.Fill;
            _reportDateDropDownCalendar.Enabled = false;
            _reportDateDropDownCalendar.Location = new System.Drawing.Point(200, 0);
            _reportDateDropDownCalendar.Margin = new System.Windows.Forms.Padding(0, 0, 4, 2);
            _reportDateDropDownCalendar.Name = "_reportDateDropDownCalendar";
            _reportDateDropDownCalendar.NonAutoSizeHeight = 23;
            _reportDateDropDownCalendar.Size = new System.Drawing.Size(88, 22);
            _reportDateDropDownCalendar.TabIndex = 2;
            _reportDateDropDownCalendar.Value = new DateTime(2012, 12, 21, 0, 0, 0, 0);
            _reportDateDropDownCalendar.ValueChanged += ReportDateCalendar_ValueChanged;
            //
            // DateRangePanel
            // 
            AutoSize = true;
            Controls.Add(_tableLayoutPanel);
            Margin = new System.Windows.Forms.Padding(0);
            Name = "DateRangePanel";
            Padding = new System.Windows.Forms.Padding(8);
            Size = new System.Drawing.Size(614, 184);
            //
            // _dateRangeDataSource
            //
            _dateRangeDataSource.Band.ChildBands.AddRange(new object[] {
            reportDateBand,
            detailLineBand,
            detailBasedOnBand});
            _dateRangeDataSource.Band.Key = "DateRange";
            ((System.ComponentModel.ISupportInitialize)(_reportDateDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._reportDateDropDownCalendar)).EndInit();
            ((ISupportInitialize)(_dateRangeDataSource)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _reportOptionsControl = null;

                CancelEvents();

                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }
    }
}
