/*
 * Wraps an Infragistics UltraGrid and its context menu items behind an API for selecting rows. The
 * constructor hooks cell changes and the print item. Each cell change commits the row and raises
 * SelectionChanged with the column key, the band index, the underlying DataRow and whether the
 * cell now holds true. SelectAll, DeselectAll, SortChanged and RowExpanding pass subscriptions
 * straight through to the menu items or grid events rather than storing handlers. Grid rows may be
 * bound to DataRowView or ModelBase list objects: GetDataRow resolves both to a DataRow and throws
 * for anything else.
 */
using System;
using System.Data;
using System.Windows.Forms;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.Practice.Reports;
using TelveTro.Practice.Reports.Design;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;

namespace TelveTro.Practice.Billing.Grid
{
    public class SelectionChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Key is the changed column's key. Selected is true only when that cell's value equals
        /// true.
        /// </summary>
        public SelectionChangedEventArgs(string key, int bandIndex, DataRow dataRow, bool selected)
        {
            Key = key;
            BandIndex = bandIndex;
            DataRow = dataRow;
            Selected = selected;
        }

        [NotNull]
        public string Key { get; private set; }

        public int BandIndex { get; private set; }

        [NotNull]
        public DataRow DataRow { get; private set; }

        public bool Selected { get; private set; }
    }

    public sealed class SelectionGridController
    {
        private readonly UltraGrid _grid;
        private readonly MenuItem _selectAllMenuItem;
        private readonly MenuItem _deselectAllMenuItem;
        private readonly MenuItem _printGridMenuItem;
        private readonly PrintJournalMenuItem _previewBillingWorksheetMenuItem;

        /// <summary>
        /// selectAllMenuItem, deselectAllMenuItem and previewBillingWorksheetMenuItem may be null.
        /// grid and printGridMenuItem are dereferenced here and must not be null.
        /// </summary>
        public SelectionGridController(UltraGrid grid, MenuItem selectAllMenuItem, MenuItem deselectAllMenuItem, MenuItem printGridMenuItem, PrintJournalMenuItem previewBillingWorksheetMenuItem, Action<PrintJournalMenuItem> previewBillingWorksheetAction)
        {
            _grid = grid;
            _grid.CellChange += _grid_CellChange;
            _selectAllMenuItem = selectAllMenuItem;
            _deselectAllMenuItem = deselectAllMenuItem;
            _printGridMenuItem = printGridMenuItem;
            _printGridMenuItem.Click += _printGridMenuItem_Click;
            _previewBillingWorksheetMenuItem = previewBillingWorksheetMenuItem;
            if (_previewBillingWorksheetMenuItem != null)
            {
                _previewBillingWorksheetMenuItem.Visible = true;
                // The click lambda reads the field, so previewBillingWorksheetAction receives this
                // menu item when it is invoked.
                _previewBillingWorksheetMenuItem.Initialize(ReportDefinition.BillingWorksheetGuid, grid, (sender, args) => previewBillingWorksheetAction(_previewBillingWorksheetMenuItem));
            }
        }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        /// <summary>
        /// Handlers attach straight to the menu item's Click, so they receive the menu item as
        /// sender. With no menu item, subscriptions are dropped without notice.
        /// </summary>
        public event EventHandler SelectAll
        {
            add
            {
                if (_selectAllMenuItem != null)
                {
                    _selectAllMenuItem.Click += value;
                }
            }
            remove
            {
                if (_selectAllMenuItem != null)
                {
                    _selectAllMenuItem.Click -= value;
                }
            }
        }

        public event EventHandler DeselectAll
        {
            add
            {
                if (_deselectAllMenuItem != null)
                {
                    _deselectAllMenuItem.Click += value;
                }
            }
            remove
            {
                if (_deselectAllMenuItem != null)
                {
                    _deselectAllMenuItem.Click -= value;
                }
            }
        }

        /// <summary>
        /// Forwarded to the grid's AfterSortChange; no handler is stored here.
        /// </summary>
        public event BandEventHandler SortChanged
        {
            add { _grid.AfterSortChange += value; }
            remove { _grid.AfterSortChange -= value; }
        }

        public event CancelableRowEventHandler RowExpanding
        {
            add { _grid.BeforeRowExpanded += value; }
            remove { _grid.BeforeRowExpanded -= value; }
        }

        public event EventHandler PrintGrid;

        public void SetDataBinding(object dataSource, string dataMember)
        {
            _grid.SetDataBinding(dataSource, dataMember);
        }

        /// <summary>
        /// Clears both the active cell and the active row, so neither remains active.
        /// </summary>
        public void ResetFocus()
        {
            _grid.ActiveCell = null;
            _grid.ActiveRow = null;
        }

        public SortedColumnsCollection SortedColumns
        {
            // Exposes only the root band's sorted columns.
            get { return _grid.DisplayLayout.Bands[0].SortedColumns; }
        }

        public RowsCollection Rows
        {
            get { return _grid.DisplayLayout.Rows; }
        }

        public DataRow FirstVisibleRow
        {
            get
            {
                var firstRow = _grid.ActiveRowScrollRegion.FirstRow;
                // Returns null both when no row is shown and when the top row has VisibleIndex 0.
                // For example, a grid scrolled so the row at VisibleIndex 5 is at the top returns
                // that row's DataRow.
                return firstRow == null || firstRow.VisibleIndex == 0 ? null : GetDataRow(firstRow.ListObject);
            }
            set
            {
                // A null value, or the row already at the top, needs no scrolling. Calling the
                // getter here runs GetDataRow, which can throw for unexpected list objects.
                if (value == null || FirstVisibleRow == value)
                {
                    return;
                }

                // Scans only the top-level rows. A match is activated and pinned to the top of the
                // active scroll region. If nothing matches, the grid is left unchanged.
                foreach (UltraGridRow row in _grid.Rows)
                {
                    var dataRow = GetDataRow(row.ListObject);
                    // DataRow uses reference equality, so the value must be the same row instance,
                    // not a row with equal contents.
                    if (dataRow == null || !dataRow.Equals(value))
                    {
                        continue;
                    }

                    row.Activate();
                    _grid.ActiveRowScrollRegion.FirstRow = row;
                    return;
                }
            }
        }

        [CanBeNull]
        private static DataRow GetDataRow([CanBeNull] object listObject)
        {
            DataRow retVal;

            var dataRowView = listObject as DataRowView;
            if (dataRowView != null)
            {
                retVal = dataRowView.Row;
            }
            else
            {
                var modelBase = listObject as ModelBase;
                if (modelBase != null)
                {
                    retVal = modelBase.DataSourceRow;
                }
                else
                {
                    // Any other list object type is treated as a programming error.
                    throw new InvalidOperationException("ListObject was not an expected type.");
                }
            }
            return retVal;
        }

        private void OnPrintGridClick(EventArgs eventArgs)
        {
            var handler = PrintGrid;
            if (handler != null)
            {
                // Handlers receive the grid, not the menu item, as sender.
                handler(_grid, eventArgs);
            }
        }

        private void _grid_CellChange(object sender, CellEventArgs e)
        {
            // Commits the edited cell to the data source before notifying, so handlers reading the
            // DataRow see the new value.
            e.Cell.Row.Update();

            var handler = SelectionChanged;
            if (handler != null)
            {
                var dataRow = GetDataRow(e.Cell.Row.ListObject);
                // Using true.Equals means a null, DBNull or non-bool cell value counts as not
                // selected.
                handler(_grid, new SelectionChangedEventArgs(e.Cell.Column.Key, e.Cell.Band.Index, dataRow, true.Equals(e.Cell.Value)));
            }
        }

        private void _printGridMenuItem_Click(object sender, EventArgs e)
        {
            OnPrintGridClick(e);
        }
    }
}
