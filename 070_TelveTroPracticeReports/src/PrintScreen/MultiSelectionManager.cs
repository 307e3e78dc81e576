/*
 * Drives a grid that has a boolean selection column: it builds the grid's context menu (optional
 * Open and Edit, Select All, Deselect All, Print Grid) and keeps a running count of selected rows.
 * Each change to that count goes to the caller as a signed delta through the
 * adjustSelectedRowsCount callback, so the caller's total stays in step with this object's count.
 * Grid events feed the count and row setup. InitializeRow shows a wait cursor and passes each
 * row's cells to the initializeRow callback, BeforeRowActivate restores the cursor, and edits to
 * the selection column change the count. FinishRefreshData zeroes the count after a reload and
 * sets SkipRefreshData until RefreshDataReset clears it.
 */
using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Settings;
using TelveTro.PracticeSchema.Settings;
using TelveTro.Practice.Controls.Extensions;
using JetBrains.Annotations;

using ReportStrings = TelveTro.Practice.Reports.ReportStrings;

namespace TelveTro.Practice.Reports.PrintScreen
{
    public sealed class MultiSelectionManager : IDisposable
    {
        /// <summary>
        /// Key of the column whose cell value marks a row as selected; its values are cast straight
        /// to bool, so every row must hold a bool there.
        /// </summary>
        public const string SelectedColumnName = "X";

        private readonly CommonAccessGrid _multiSelectionGrid;
        private readonly System.Windows.Forms.MenuItem _menuItemOpen;
        private readonly System.Windows.Forms.MenuItem _menuItemEdit;
        private readonly System.Windows.Forms.MenuItem _menuItemSeperatorLine1;
        private readonly System.Windows.Forms.MenuItem _menuItemSelectAll;
        private readonly System.Windows.Forms.MenuItem _menuItemDeselectAll;
        private readonly System.Windows.Forms.MenuItem _menuItemSeperatorLine2;
        private readonly System.Windows.Forms.MenuItem _menuItemPrintGrid;

        // Manually maintain disposed state.
        private bool _isDisposed;
        private bool _isDisposing;

        /// <summary>
        /// Holds the cursor saved by the first InitializeRow so BeforeRowActivate can put it back;
        /// null means no wait cursor is pending.
        /// </summary>
        private System.Windows.Forms.Cursor _cursorInitializeRow;
        /// <summary>
        /// This object's own count of selected rows, clamped at zero; the caller learns of it only
        /// through deltas.
        /// </summary>
        private int _selectedRowsCount;
        private readonly Action<int> _adjustSelectedRowsCount;
        private readonly Action<CellsCollection> _initializeRow;

        internal MultiSelectionManager([NotNull] CommonAccessGrid multiSelectionGrid, [NotNull] Action<int> adjustSelectedRowsCount,
            [NotNull] Action<CellsCollection> initializeRow, Tuple<EventHandler, EventHandler> clickOpenEditMenuItems)
        {
            // Open, Edit and their separator start hidden and become visible only when click
            // handlers are passed in; the separator's visibility later serves as the marker for
            // that mode.
            _menuItemOpen = new System.Windows.Forms.MenuItem(string.Empty) { Visible = false };
            _menuItemEdit = new System.Windows.Forms.MenuItem(string.Empty) { Visible = false };
            _menuItemSeperatorLine1 = new System.Windows.Forms.MenuItem("-") { Visible = false };
            _menuItemSelectAll = new System.Windows.Forms.MenuItem(string.Empty, SelectAllMenuItem_Click);
            _menuItemDeselectAll = new System.Windows.Forms.MenuItem(string.Empty, DeselectAllMenuItem_Click);
            _menuItemSeperatorLine2 = new System.Windows.Forms.MenuItem("-");
            _menuItemPrintGrid = new System.Windows.Forms.MenuItem(string.Empty, PrintGridMenuItem_Click);

            _adjustSelectedRowsCount = adjustSelectedRowsCount;
            _initializeRow = initializeRow;

            if (clickOpenEditMenuItems != null)
            {
                _menuItemOpen.Visible = true;
                _menuItemEdit.Visible = true;
                _menuItemSeperatorLine1.Visible = true;

                _menuItemOpen.Click += clickOpenEditMenuItems.Item1;
                _menuItemEdit.Click += clickOpenEditMenuItems.Item2;
            }

            _multiSelectionGrid = multiSelectionGrid;

            // The menu order is fixed here: Open and Edit first, then the selection commands, then
            // Print Grid.
            _multiSelectionGrid.ContextMenu = new System.Windows.Forms.ContextMenu(new[]
            {
                _menuItemOpen, _menuItemEdit, _menuItemSeperatorLine1,
                _menuItemSelectAll, _menuItemDeselectAll, _menuItemSeperatorLine2, _menuItemPrintGrid
            });

            _multiSelectionGrid.BeforeRowActivate += PrintSelectionGrid_BeforeRowActivate;
            _multiSelectionGrid.CellChange += PrintSelectionGrid_CellChange;
            _multiSelectionGrid.InitializePrintPreview += PrintSelectionGrid_InitializePrintPreview;
            _multiSelectionGrid.InitializeRow += PrintSelectionGrid_InitializeRow;
        }

        public void Dispose()
        {
            // If you need thread safety, use a lock around these  
            // operations, as well as in your methods that use the resource. 
            if (_isDisposed || _isDisposing) return;
            // The finally block marks the object disposed even if one item's Dispose throws, so a
            // later call returns at once; the grid itself is not disposed here.
            try
            {
                _isDisposing = true;

                // Release all managed resources.
                _menuItemOpen.Dispose();
                _menuItemEdit.Dispose();
                _menuItemSeperatorLine1.Dispose();
                _menuItemSelectAll.Dispose();
                _menuItemDeselectAll.Dispose();
                _menuItemSeperatorLine2.Dispose();
                _menuItemPrintGrid.Dispose();
            }
            finally
            {
                _isDisposed = true;
                _isDisposing = false;
            }
        }

        public void EnableOpenEditMenuItems()
        {
            // Skipped when no open/edit handlers were given; otherwise both items are enabled only
            // while at least one row is counted as selected.
            if (_menuItemSeperatorLine1.Visible)
            {
                _menuItemOpen.Enabled = _selectedRowsCount > 0;
                _menuItemEdit.Enabled = _menuItemOpen.Enabled;
            }
        }

        public void RecalculateSelectedRowsCountAndEnableOpenEditMenuItems()
        {
            // Rescans the rows and reports only the difference, e.g. a count of 3 and a scan
            // finding 5 sends +2 to the callback and stores 5.
            var selectedRowsCountNew = GetSelectedRows().Count;
            _adjustSelectedRowsCount(selectedRowsCountNew - _selectedRowsCount);
            _selectedRowsCount = selectedRowsCountNew;
            EnableOpenEditMenuItems();
        }

        public void ToggleRowSelections(bool isRowSelected)
        {
            // Commits any pending cell edit first, so a checkbox being edited is read with its new
            // value.
            _multiSelectionGrid.UpdateData();
            var rows = _multiSelectionGrid.Rows;
            if (rows == null) return;

            foreach (UltraGridRow row in rows)
            {
                // Selecting skips rows IsSelected ignores; deselecting still clears every row.
                if (isRowSelected && (row.Hidden || row.IsFilteredOut)) continue;
                var cell = row.Cells[SelectedColumnName];
                // Only cells whose value actually changes are written and counted, so with 10
                // visible rows and 4 already checked, Select All adds exactly 6.
                if ((bool)cell.Value != isRowSelected)
                {
                    cell.Value = isRowSelected;
                    AdjustSelectedRowsCount(isRowSelected);
                }
            }
        }

        public static bool IsSelected([NotNull] UltraGridRow gridRow)
        {
            // A checked row counts only while it is visible and not filtered out; hidden or
            // filtered rows keep their checked value but are left out.
            return (bool)gridRow.Cells[SelectedColumnName].Value && !gridRow.Hidden && !gridRow.IsFilteredOut;
        }

        public ArrayList GetSelectedRows()
        {
            var selectedRows = new ArrayList();
            // Walks only the grid's top-level Rows collection.
            foreach (UltraGridRow gridRow in _multiSelectionGrid.Rows)
            {
                if (IsSelected(gridRow))
                    selectedRows.Add(gridRow);
            }

            return selectedRows;
        }

        public SortedColumnsCollection GetSortedColumns()
        {
            // Reads the sort columns of the first band only.
            return _multiSelectionGrid.DisplayLayout.Bands[0].SortedColumns;
        }

        public void RefreshDataReset()
        {
            SkipRefreshData = false;
        }

        /// <summary>
        /// Set to true by FinishRefreshData and back to false by RefreshDataReset; other code in
        /// the assembly reads it.
        /// </summary>
        internal bool SkipRefreshData { get; private set; }

        internal void FinishRefreshData()
        {
            // A reload rebuilds the rows, so the count restarts at zero and Open and Edit are
            // disabled until rows are selected again.
            _selectedRowsCount = 0;
            EnableOpenEditMenuItems();

            if (_menuItemSeperatorLine1.Visible)
            {
                // When sharing edit functionality, only allow if not pending approval
                _menuItemEdit.Visible = !FirmSettings.Instance.RequireBillingApproval;
            }

            SkipRefreshData = true;
        }

        internal void PerformTranslation()
        {
            // The items are created with empty text, so they stay blank until this runs.
            _menuItemOpen.Text = ReportStrings.PrintInvoiceGrid_OpenSelected;
            _menuItemEdit.Text = ReportStrings.PrintInvoiceGrid_EditSelected;
            _menuItemSelectAll.Text = ReportStrings.PrintInvoiceGrid_SelectAll;
            _menuItemDeselectAll.Text = ReportStrings.PrintInvoiceGrid_DeselectAll;
            _menuItemPrintGrid.Text = ReportStrings.PrintInvoiceGrid_PrintGrid;
        }

        private void PrintSelectionGrid_BeforeRowActivate(object sender, RowEventArgs e)
        {
            // Performance optimization to only change this lazily on initial grid display
            if (_cursorInitializeRow != null)
            {
                // Clearing the field lets the next burst of InitializeRow events save the cursor
                // and show the wait cursor again.
                System.Windows.Forms.Cursor.Current = _cursorInitializeRow;
                _cursorInitializeRow = null;
            }
        }

        private void PrintSelectionGrid_CellChange(object sender, CellEventArgs e)
        {
            if (e.Cell.Column.Key == SelectedColumnName)
            {
                // Reads the cell's Text, which holds the box's new state while it is being edited,
                // and counts +1 for checked and -1 for unchecked.
                AdjustSelectedRowsCount(InvariantCulture.ToBoolean(e.Cell.Text));
            }
        }

        private void PrintSelectionGrid_InitializePrintPreview(object sender, CancelablePrintPreviewEventArgs e)
        {
            // Based upon the default logic Iterate Method, columns that do not fit on the page are clipped, therefore not printed
            e.DefaultLogicalPageLayoutInfo.ClippingOverride = ClippingOverride.No;
            // Landscape paper gives room for the unclipped columns set above.
            e.PrintDocument.DefaultPageSettings.Landscape = true;
            
            // In case the ctrl+P is pressed, we could get a very large print preview - limit size of preview
            e.PrintLayout.AutoFitStyle = AutoFitStyle.None;
            // Columns are sized to fit every row in the band, and rows may take their own heights.
            e.PrintLayout.Override.ColumnAutoSizeMode = ColumnAutoSizeMode.AllRowsInBand;
            e.PrintLayout.Override.RowSizing = RowSizing.Free;
        }

        private void PrintSelectionGrid_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            // Performance optimization to only change this lazily on initial grid display
            if (_cursorInitializeRow == null)
            {
                _cursorInitializeRow = System.Windows.Forms.Cursor.Current;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            }

            // Every initialized row's cells go to the caller's callback, whether or not the cursor
            // was swapped.
            _initializeRow(e.Row.Cells);
        }

        private void SelectAllMenuItem_Click(object sender, EventArgs e)
        {
            ToggleRowSelections(true);
        }

        private void DeselectAllMenuItem_Click(object sender, EventArgs e)
        {
            ToggleRowSelections(false);
        }

        private void PrintGridMenuItem_Click(object sender, EventArgs e)
        {
            // Previews all row categories; the InitializePrintPreview handler above then adjusts
            // the page and layout.
            _multiSelectionGrid.PrintPreviewSafely(RowPropertyCategories.All);
        }

        private void AdjustSelectedRowsCount(bool isRowSelected)
        {
            // Each call moves the count by one. At zero, a decrement leaves the local count at 0,
            // but the callback still receives -1.
            var count = isRowSelected ? 1 : -1;
            _selectedRowsCount += count;
            _selectedRowsCount = _selectedRowsCount < 0 ? 0 : _selectedRowsCount;

            _adjustSelectedRowsCount(count);
        }
    }
}
