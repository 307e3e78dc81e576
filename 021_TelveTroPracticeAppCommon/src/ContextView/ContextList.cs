/*
 * Hosts a read-only, single-selection grid bound to a BindingSource, with add, edit and delete
 * buttons below it, and passes grid activity on to a presenter and to subscribers. Row activation,
 * row deactivation and sort changes are raised again as this control's own events. Layout, row
 * setup, translation and double-click edit requests go to the ContextListPresenterBase assigned
 * through Presenter. Rows are identified by the value in the column named by the presenter's
 * ContextPresenter.PrimaryKeyFieldName, read from the DataRowView behind each grid row. AddMode
 * stores the current row's key in _lastSelection so that a later Cancel can select that row again.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Common.Glossary;
using TelveTro.Common.Controls;
using System.ComponentModel;
using Microsoft.Practices.CompositeUI.SmartParts;
using TelveTro.Common.Controls.CommonShell;
using TelveTro.Common.Controls.SmartControls;
using TelveTro.Common.Controls.SmartControls.UserControl;
using TelveTro.Common.Controls.SmartControls.Grid;

namespace TelveTro.Practice.AppCommon.ContextView
{
    [SmartPartAttribute()]
    [System.CLSCompliant(false)]
    public partial class ContextList : SmartUserControl, ITranslator
    {
        /// <summary>
        /// Set through Presenter. While it is null, the layout, row and translation callbacks do
        /// nothing and key lookups return null.
        /// </summary>
        ContextListPresenterBase _presenter = null;
        /// <summary>
        /// Key of the row that was active when AddMode ran. Cancel selects it again only if nothing
        /// else was selected in the meantime, then clears it.
        /// </summary>
        object _lastSelection = null;

        public ContextList()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Raised after the grid activates a row; the handler receives only this control.
        /// </summary>
        public event NavigationHandler OnContextListKeyUpdate;
        /// <summary>
        /// Raised before the grid deactivates the current row, with the grid's own CancelEventArgs,
        /// so a handler that sets Cancel keeps the user on that row.
        /// </summary>
        public event CancelEventHandler OnBeforeContextListRowChange;
        public event BeforeSortChangeEventHandler BeforeSortChange;
        public event BandEventHandler AfterSortChange;

        public BindingSource GridBindingSource
        {
            get { return _gridBindingSource; }
        }

        /// <summary>
        /// Write-only. Add always follows the value, and edit and delete follow it except when
        /// enabling an empty list: value true with Count 0 enables add only. The ListChanged
        /// handler applies this again so that edit and delete track the row count.
        /// </summary>
        public bool EnableButtons
        {
            set
            {
                _add.Enabled = value;

                if (value && this.GridBindingSource.Count == 0)
                {
                    _edit.Enabled = false;
                    _delete.Enabled = false;
                }
                else
                {
                    _edit.Enabled = value;
                    _delete.Enabled = value;
                }
            }
        }

        /// <summary>
        /// The setter casts, so assigning a presenter that does not derive from
        /// ContextListPresenterBase throws InvalidCastException.
        /// </summary>
        public override PresenterBase Presenter
        {
            set
            {
                _presenter = (ContextListPresenterBase)value;
            }
            get
            {
                return _presenter;
            }
        }

        public void PerformTranslation()
        {
            if (_presenter != null)
            {
                _presenter.PerformTranslation(_smartGrid);
            }
        }

        /// <summary>
        /// Finds the first row whose fieldName value equals key and returns false, changing
        /// nothing, when none matches. On a match it selects and activates the grid row whose
        /// primary key equals key, then moves the binding position to the found index.
        /// </summary>
        internal bool SelectItem(string fieldName, object key)
        {
            int foundIndex = this.GridBindingSource.Find(fieldName, key);
            if (foundIndex >= 0)
            {
                this.SelectItem(key);

                GridBindingSource.Position = foundIndex;
                return true;
            }

            return false;
        }

        internal void AddMode()
        {
            // The "Add" button was clicked, which clears out the current item(s)
            // selected, so see if there are any selected items so that we can
            // capture them first.
            if (_smartGrid.Selected.Rows.Count > 0)
            {
                // The key is read from the active row and is null when no presenter or key field
                // name is set.
                _lastSelection = GetKey(_smartGrid.ActiveRow);
                _smartGrid.Selected.Rows.Clear();
            }
            // Clearing the active row leaves the grid with no current record while a new one is
            // entered.
            _smartGrid.ActiveRow = null;
        }

        internal void Cancel()
        {
            // The old row is restored only if nothing was selected since AddMode; in either case
            // the stored key is dropped, so a second Cancel does nothing.
            if (_smartGrid.Selected.Rows.Count == 0 && _lastSelection != null)
            {
                this.SelectItem(_lastSelection);
            }
            _lastSelection = null;
        }

        internal void ManualSort(string fieldName, bool descending)
        {
            // Columns are read from the first row's band, so an empty grid returns here. An
            // unknown fieldName also leaves the sort unchanged.
            if (_smartGrid.Rows.Count == 0)
            {
                return;
            }

            bool foundColumn = false;

            // Iterate through all possible Sort Columns
            foreach (UltraGridColumn col in _smartGrid.Rows[0].Band.Columns)
            {
                // See if this column is for our sort column...
                if (col.Key == fieldName)
                {
                    // ...if so, then set its sort indicator.
                    col.SortIndicator = ((descending) ? SortIndicator.Descending : SortIndicator.Ascending);
                    foundColumn = true;
                    break;
                }
            }

            // If the column was found...
            if (foundColumn)
            {
                // ...refresh the sort of the band.
                this._smartGrid.DisplayLayout.Bands[0].SortedColumns.RefreshSort(true);
            }
        }

        internal void SetToFirstItemInList()
        {
            // Row 0 is taken in the grid's displayed order, which follows any sort. Nothing
            // happens when the grid is empty or no primary key field is set.
            if (_smartGrid.Rows.Count > 0)
            {
                this.SelectItem(this.GetKey(this._smartGrid.Rows[0]));
            }
        }

        #region overridden stuff

        protected override void Dispose(bool disposing)
        {
            // UnSubscribe to all grid events
            _smartGrid.InitializeLayout -= new InitializeLayoutEventHandler(_smartGrid_InitializeLayout);
            _smartGrid.AfterRowActivate -= new EventHandler(_smartGrid_AfterRowActivate);
            _smartGrid.InitializeRow -= new InitializeRowEventHandler(_smartGrid_InitializeRow);

            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region grid event handlers

        private void _smartGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            if (_presenter != null)
            {
                // Lets the presenter configure columns when the grid lays out its bands.
                _presenter.InitializeLayout(_smartGrid);
            }
        }

        private void _smartGrid_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            if (_presenter != null)
            {
                // Called for each row as the grid initializes it, so the presenter can format that
                // row.
                _presenter.InitializeRow(e.Row);
            }
        }

        private void _smartGrid_AfterRowActivate(object sender, EventArgs e)
        {
            if (OnContextListKeyUpdate != null)
            {
                OnContextListKeyUpdate.Invoke(this);
            }
        }

        private void _smartGrid_BeforeRowDeactivate(object sender, CancelEventArgs e)
        {
            if (OnBeforeContextListRowChange != null)
            {
                OnBeforeContextListRowChange.Invoke(this, e);
            }
        }

        private void _smartGrid_DoubleClick(object sender, EventArgs e)
        {
            // Extract the mouse event args for this click event, and find out where
            // the mouse was clicked.
            MouseEventArgs mouseArgs = e as MouseEventArgs;
            // Double-click events that carry no mouse position are ignored.
            if (mouseArgs == null)
            {
                return;
            }

            // Determine what row they clicked on, and if it does actually happen to be
            // a data row (that is, could be any number of other things) then enter Edit mode.
            UltraGridRow gridRow = this.DetermineGridRowClicked(mouseArgs.Location);
            // Clicks on headers, scrollbars or empty space give null and do not start editing.
            if (gridRow != null)
            {
                this._presenter.RowDoubleClickedEnterEditMode();
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// The data row under a point of the grid (client coordinates), or null over headers,
        /// scrollbars or empty space.
        /// </summary>
        private UltraGridRow DetermineGridRowClicked(System.Drawing.Point location)
        {
            // ElementFromPoint finds the deepest UI element at the point, and GetContext walks up
            // to the row that element belongs to.
            Infragistics.Win.UIElement element = _smartGrid.DisplayLayout.UIElement == null ? null : _smartGrid.DisplayLayout.UIElement.ElementFromPoint(location);
            return element == null ? null : element.GetContext(typeof(UltraGridRow)) as UltraGridRow;
        }

        /// <summary>
        /// Returns the row's primary key value, or null for a null row or when no key field name is
        /// configured. It throws for rows not backed by a DataRowView.
        /// </summary>
        private object GetKey(UltraGridRow row)
        {
            if (row == null)
            {
                return null;
            }

            if (!this.PrimaryKeyFieldNameIsValid())
            {
                return null;
            }

            DataRowView rowView = row.ListObject as DataRowView;
            if (rowView != null)
            {
                return rowView[_presenter.ContextPresenter.PrimaryKeyFieldName];
            }
            else
            {
                throw new InvalidOperationException("Cannot call this method with grid row not associated to a DataRowView.");
            }
        }

        /// <summary>
        /// Requires a presenter, its ContextPresenter and a non-empty key field name. Callers use
        /// it to skip key lookups instead of failing.
        /// </summary>
        private bool PrimaryKeyFieldNameIsValid()
        {
            if (_presenter == null || _presenter.ContextPresenter == null || string.IsNullOrEmpty(_presenter.ContextPresenter.PrimaryKeyFieldName))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Walks the grid rows in display order and stops at the first one whose key Equals
        /// matchItem, so the match depends on type as well as value: a boxed int 5 does not match a
        /// long 5. The earlier selection is cleared so that only one row stays selected, and
        /// activating the row raises AfterRowActivate. If no row matches, the selection is left
        /// unchanged.
        /// </summary>
        private void SelectItem(object matchItem)
        {
            if (matchItem == null)
            {
                return;
            }

            if (!this.PrimaryKeyFieldNameIsValid())
            {
                return;
            }

            foreach (UltraGridRow gridRow in this._smartGrid.Rows)
            {
                DataRowView rowView = gridRow.ListObject as DataRowView;
                if (rowView == null)
                {
                    continue;
                }

                if (rowView[this._presenter.ContextPresenter.PrimaryKeyFieldName].Equals(matchItem))
                {
                    if (_smartGrid.Selected.Rows.Count > 0)
                    {
                        this._smartGrid.Selected.Rows.Clear();
                    }

                    this._smartGrid.Selected.Rows.Add(gridRow);
                    gridRow.Activate();

                    return;
                }
            }
        }

        /// <summary>
        /// Passes the grid's arguments on unchanged, so a handler can cancel the sort.
        /// </summary>
        private void _smartGrid_BeforeSortChange(object sender, BeforeSortChangeEventArgs e)
        {
            if (BeforeSortChange != null)
            {
                this.BeforeSortChange.Invoke(this, e);
            }
        }

        /// <summary>
        /// Turns the band's sorted columns into a BindingSource sort string so that the underlying
        /// list order matches the grid. For example, Name ascending then Date descending gives
        /// "Name, Date DESC".
        /// </summary>
        private void _smartGrid_AfterSortChange(object sender, BandEventArgs e)
        {
            StringBuilder sortSB = new StringBuilder();

            foreach (UltraGridColumn column in e.Band.SortedColumns)
            {
                if (sortSB.Length > 0)
                {
                    sortSB.Append(", ");
                }

                sortSB.Append(column.Key);
                if (column.SortIndicator == SortIndicator.Descending)
                {
                    sortSB.Append(" DESC");
                }
            }

            this.GridBindingSource.Sort = sortSB.ToString();

            if (AfterSortChange != null)
            {
                this.AfterSortChange.Invoke(this, e);
            }
        }

        private void _gridBindingSource_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Uses add's current state, so if add is disabled all buttons stay disabled. Otherwise
            // edit and delete turn off when the list empties and come back on when rows appear.
            this.EnableButtons = this._add.Enabled;
        }

        private void _smartGrid_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
        {
            // When exactly one row is selected but it is not the active row, that row is
            // activated, so the active row, and with it OnContextListKeyUpdate, follows the
            // selection.
            if (e.Type == typeof (UltraGridRow) && _smartGrid.Selected.Rows.Count == 1 && !_smartGrid.Selected.Rows[0].Activated)
            {
                _smartGrid.Selected.Rows[0].Activate();
            }
        }

        #endregion
    }
}
