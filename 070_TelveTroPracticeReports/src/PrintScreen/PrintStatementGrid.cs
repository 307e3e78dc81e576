/*
 * Extends the invoice print grid for statements by adding a top panel that holds a date-range
 * panel above the inherited filter panel and selection grid. On load it checks the stacking of
 * these three controls. It then sets up one detail line with bill-date reporting and links the
 * date panel so that any range change refreshes the data. BuildUserOptions refills the same
 * options object from the date panel on each call.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Practice.Reports.CustomLayout;
using TelveTro.Practice.Reports.ReportOutput;
using TelveTro.PracticeSchema.Reports.Variables.DataEnumerations;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using JetBrains.Annotations;
using ReportStrings = TelveTro.Practice.Reports.ReportStrings;

namespace TelveTro.Practice.Reports.PrintScreen
{
    public class PrintStatementGrid : PrintInvoiceGrid
    {
        private readonly CustomReportLayout _customLayout = new CustomReportLayout();
        private readonly UserReportOptions _userOptions = new UserReportOptions();

        public PrintStatementGrid()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!DesignMode)
            {
                // Docking lays controls out from the highest child index down, so the top panel at
                // 2 docks first, the filter panel at 1 comes below it, and the grid at 0 takes the
                // rest; any other order throws.
                if (Controls.GetChildIndex(Controls["_topPanel"]) != 2 ||
                    Controls.GetChildIndex(Controls["_filterPanel"]) != 1 ||
                    Controls.GetChildIndex(Controls["_selectionGrid"]) != 0)
                    throw new InvalidOperationException();

                _customLayout.Options.DetailLineCount = 1;
                _userOptions.DetailLine1 = new DetailLineOption();
                _userOptions.ReportDateOption = ReportDateOption.BillDate;
                _dateRangePanel.InitializeForStatements(_userOptions, _customLayout, DateRangeChanged);
            }
        }

        /// <summary>
        /// Puts the top panel ahead of the base class's panels.
        /// </summary>
        public override ReadOnlyCollection<TableLayoutPanel> TableLayoutPanels =>
            new List<TableLayoutPanel> { _topPanel }.Concat(base.TableLayoutPanels).ToList().AsReadOnly();

        public override UserReportOptions BuildUserOptions(bool cancelEvents = false, bool performTranslation = false)
        {
            // Fills and returns the one options instance created with this grid, so every caller
            // shares the same object.
            _dateRangePanel.BuildDateRangeOptionsForStatements(_userOptions, _customLayout, performTranslation);

            // Event cancelling only happens when asked for.
            if (cancelEvents)
                _dateRangePanel.CancelEvents();

            return _userOptions;
        }

        public void AddControlToTopPanel([NotNull] Control control)
        {
            TableLayoutPanelResizeManager.AddControl(_topPanel, control);
        }

        private void DateRangeChanged(object sender, EventArgs e)
        {
            RefreshDataForEvent();
        }

        #region Initialization Code

        private TableLayoutPanel _topPanel;
        private DateRangePanel _dateRangePanel;

        private void InitializeComponent()
        {
            _topPanel = new TableLayoutPanel();
            _dateRangePanel = new DateRangePanel();
            _topPanel.SuspendLayout();
            SuspendLayout();
            // 
            // _topPanel
            // 
            _topPanel.AutoSize = true;
            _topPanel.ColumnCount = 1;
            _topPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            _topPanel.Controls.Add(_dateRangePanel, 0, 0);
            _topPanel.Dock = DockStyle.Top;
            _topPanel.Location = new System.Drawing.Point(0, 0);
            _topPanel.Margin = new Padding(0);
            _topPanel.Name = "_topPanel";
            _topPanel.Padding = new Padding(0, 4, 0, 0);
            _topPanel.RowCount = 1;
            _topPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 64F));
            _topPanel.Size = new System.Drawing.Size(696, 68);
            _topPanel.TabIndex = 0;
            // 
            // _dateRangePanel
            // 
            _dateRangePanel.Dock = DockStyle.Fill;
            _dateRangePanel.Location = new System.Drawing.Point(0, 4);
            _dateRangePanel.MaximumSize = new System.Drawing.Size(0, 64);
            _dateRangePanel.Name = "_dateRangePanel";
            _dateRangePanel.Size = new System.Drawing.Size(489, 64);
            _dateRangePanel.TabIndex = 0;
            // 
            // PrintStatementGrid
            // 
            Controls.Add(_topPanel);
            Name = "PrintStatementGrid";
            Controls.SetChildIndex(_topPanel, 2);
            _topPanel.ResumeLayout(false);
            _topPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion

        protected override void Dispose([SuppressMessage("ReSharper", "InvertIf")] bool disposing)
        {
            // The layout is disposed only on an explicit Dispose, not from a finalizer.
            if (disposing)
                _customLayout.Dispose();

            base.Dispose(disposing);
        }
    }
}
