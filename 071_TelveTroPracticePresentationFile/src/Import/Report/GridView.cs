/*
 * Shows report rows in a grid whose Selected checkbox column lets the user pick formats. Rows is
 * the one list bound through the binding source: callers add to it and then call UpdateGrid to
 * make the grid show the change. A checkbox click, or select or deselect all from the context
 * menu, raises RowSelectedChanged. SelectedRows is rebuilt from each row's Selected flag on every
 * read. Edits to the Sort column are refused while empty, and a message is written to the row's
 * Error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.Common.Reflection;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Presentation.File.Export;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Presentation.File.Import.Report
{
    public partial class GridView : UserControl, IGridView<ReportRow>, ITranslator
    {
        /// <summary>
        /// These keys must match the band and column keys in the designer layout, because
        /// PerformTranslation and the grid handlers look columns up by them.
        /// </summary>
        private static readonly string ReportRowBandKey = typeof (ReportRow).Name;
        private static readonly string FileNameColumnKey = MemberName.Of((ReportRow r) => r.FileName);
        private const string SelectedColumnKey = "Selected";
        private const string SortColumnKey = "Sort";

        public GridView()
        {
            InitializeComponent();

            // In the designer the settings and the live list are not attached, so the binding
            // source keeps only its type-based data source.
            if (!ZenlelixEnvironment.InVisualStudio)
            {
                _grid.GridSettings = new Common.Settings.Client.CommonGridSettings("File.Import.Report");
                _gridBindingSource.DataSource = Rows;
            }
        }

        public void PerformTranslation()
        {
            _selectAllMenuItem.Text = Strings.SelectAll;
            _deselectAllMenuItem.Text = Strings.DeselectAll;
            _printGridMenuItem.Text = Strings.FileImportReportGridView_PrintGrid;

            ColumnsCollection columns = _grid.DisplayLayout.Bands[ReportRowBandKey].Columns;
            columns[FileNameColumnKey].Header.Caption = Strings.FileImportReportGridView_FormatFile;
            columns[SortColumnKey].Header.Caption = Strings.FileImportReportGridView_FormatDescription;
        }

        public event EventHandler<RowSelectedChangedEventArgs<ReportRow>> RowSelectedChanged;
        private readonly List<ReportRow> _rows = new List<ReportRow>();

        public List<ReportRow> Rows
        {
            get
            {
                return _rows;
            }
        }

        public List<ReportRow> SelectedRows
        {
            get
            {
                // FindAll builds a new list on each call, so adding or removing items in it leaves
                // Rows unchanged, though the row objects are shared.
                return Rows.FindAll (r => r.Selected);
            }
        }

        public void UpdateGrid()
        {
            // ResetBindings(false) makes the grid reread values but not the schema. The row
            // refresh then runs InitializeRow again, and Invalidate repaints.
            _gridBindingSource.ResetBindings(false);

            if (_grid.Rows != null)
            {
                _grid.Rows.Refresh (RefreshRow.FireInitializeRow);
            }

            _grid.Invalidate();
        }

        public void IndicateLoading(bool loading)
        {
        }

        /// <summary>
        /// A single event carrying the whole list is raised for a bulk change, instead of one event
        /// per row.
        /// </summary>
        private void AssignSelectedForAllRows(bool selected)
        {
            _rows.ForEach (r => r.Selected = selected);
            OnRowSelectedChanged (new RowSelectedChangedEventArgs<ReportRow> (selected, Rows));
            UpdateGrid();
        }

        protected virtual void OnRowSelectedChanged(RowSelectedChangedEventArgs<ReportRow> e)
        {
            if (RowSelectedChanged != null)
            {
                RowSelectedChanged.Invoke (this, e);
            }
        }

        private void Grid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            if (e.Layout.Bands.Count == 0)
            {
                return;
            }

            // Only the first band stays visible, and any child bands are hidden.
            foreach (UltraGridBand band in e.Layout.Bands)
            {
                if (band.Index != 0)
                {
                    band.Hidden = true;
                }
            }

            UltraGridBand rowBand = e.Layout.Bands[0];
            if (rowBand.Columns.Exists (SortColumnKey))
            {
                UltraGridColumn column = rowBand.Columns[SortColumnKey];
                // Limiting Sort input to the description column's precision keeps edited text
                // within what that column can hold.
                column.MaxLength = ReportDefinitionEntity.DescriptionColumnDescriptor.Precision;
            }
        }

        private void Grid_CellChange(object sender, CellEventArgs e)
        {
            if (e.Cell.Column.Key.Equals (SelectedColumnKey, StringComparison.Ordinal))
            {
                // Update commits the pending checkbox value to the bound ReportRow first;
                // otherwise listeners would still see the old Selected value. A null cell value is
                // reported as false.
                e.Cell.Row.Update();

                ReportRow row = e.Cell.Row.ListObject as ReportRow;

                if (row != null)
                {
                    OnRowSelectedChanged (new RowSelectedChangedEventArgs<ReportRow> (((bool?)e.Cell.Value).GetValueOrDefault(), row));
                }
            }
        }

        private void Grid_BeforeExitEditMode(object sender, BeforeExitEditModeEventArgs e)
        {
            if (e.CancellingEditOperation)
            {
                return;
            }

            // The cell comes from the grid's active cell, not from the event arguments.
            UltraGridCell activeCell = _grid.ActiveCell;

            if (activeCell.Column.Key.Equals (SortColumnKey, StringComparison.Ordinal))
            {
                ReportRow row = activeCell.Row.ListObject as ReportRow;

                if (string.IsNullOrEmpty(activeCell.Text))
                {
                    // Cancelling keeps the editor open, so an empty Sort can't be committed. A
                    // later non-empty entry clears the error.
                    e.Cancel = true;

                    if (row != null)
                    {
                        row.Error = Strings.FileImportReportGridView_EnterValue;
                    }
                }
                else if (row != null)
                {
                    row.Error = string.Empty;
                }
            }
        }

        private void SelectAllMenuItem_Click(object sender, EventArgs e)
        {
            AssignSelectedForAllRows (true);
        }

        private void DeselectAllMenuItem_Click(object sender, EventArgs e)
        {
            AssignSelectedForAllRows (false);
        }

        private void PrintGridMenuItem_Click(object sender, EventArgs e)
        {
            // The preview includes all row property categories.
            TelveTro.Practice.Controls.Extensions.ExtensionMethods.PrintPreviewSafely (_grid, RowPropertyCategories.All);
        }
    }
}
