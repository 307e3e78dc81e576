using System;
using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common.Glossary;
using TelveTro.Common.Model.SetupView.EnterCancelControl;
using TelveTro.Common.Settings;
using Infragistics.Win;
using Infragistics.Win.AppStyling;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;
using Microsoft.Practices.CompositeUI;

namespace TelveTro.Common.Controls.Grid
{
    [CabControl]
    public class CommonAccessGrid : AccessGrid
    {
        // These are temporary until Infragistics->Microsoft->Oracle fix the RichestToolTip bug
        public const string ForceToolTipPrefix = "^"; //TP00025694; TP00025780

        public CommonAccessGrid()
        {
            // Infragistics workaround for collumn chooser tooltip which doesn't use our Localized tooltip
            Infragistics.Win.UltraWinGrid.Resources.Customizer.SetCustomizedString(
                "ColumnChooserButtonToolTip",
                ControlStrings.Infragistics_ColumnChooserButtonToolTip);

            _toolTipTimer = new System.Windows.Forms.Timer();
            _toolTipTimer.Interval = 200; // start fast.  We'll increment after the tip is shown
            _toolTipTimer.Tick += ToolTipTimer_Tick;

            this.ExitEditModeOnLeave = false;
        }

        [System.CLSCompliant(false)]
        public static void RegisterEnterAsTabProvider(
            IEnterAsTabProvider provider)
        {
            enterAsTabProvider = provider;
        }

        [DefaultValue(false)]
        public new bool ExitEditModeOnLeave
        {
            get { return base.ExitEditModeOnLeave; }
            set { base.ExitEditModeOnLeave = value; }
        }

        [Browsable(false)]
        [DefaultValue(null)]
        [ServiceDependency]
        public WorkItem WorkItem
        {
            get { return _workItem; }
            set { _workItem = value; }
        }

        #region Private Member Variables

        private bool _newRowCancelled = false;
        private string _toolTipText = string.Empty;
        private readonly System.Windows.Forms.Timer _toolTipTimer;
        private System.Windows.Forms.ToolTip _toolTip;
        private static IEnterAsTabProvider enterAsTabProvider = null; //TP00030783
        private WorkItem _workItem;
        private bool _disposed;
        #endregion

        #region Disposal

        /// <summary>
        /// This resources in this call are not counted in the Using directive.
        /// </summary>
        [UsedImplicitly]
        protected override void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            if (disposing)
            {
                _workItem = null;
                if (_toolTipTimer != null)
                    _toolTipTimer.Dispose();
                if (_toolTip != null)
                    _toolTip.Dispose();
            }
            _disposed = true;
            base.Dispose(disposing);
        }

        #endregion

        protected override void OnError(ErrorEventArgs e)
        {
            e.ErrorText = GlossaryTerms.Instance.Translate(e.ErrorText);
            base.OnError(e);
        }

        protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            if (this.ActiveCell != null)
            {
                if (this.ActiveCell.EditorComponentResolved is CommonDropDownList)
                {
                    ((this.ActiveCell.EditorComponentResolved as CommonDropDownList)).CheckForRemovedText(e.KeyCode);  //TP00033364
                }
            }

            // TP00024036: support F4 key as DropDown keystroke and there is only one row that is editable
            // and it's the add row
            if (e.KeyData == Keys.F4 && this.ActiveCell != null && this.ActiveCell.EditorComponentResolved is CommonDropDownList && !this.ActiveCell.DroppedDown && this.ActiveRow.IsAddRow) //TP00050458
            {
                PerformAction(UltraGridAction.ExitEditMode);
                PerformAction(UltraGridAction.EnterEditMode);
                e.Handled = true;
            }
            // Added EnterAsTab for consistency with Common 4.0
            // see also CommonUltraComboEditor.cs
            else if (enterAsTabProvider != null && enterAsTabProvider.EnterAsTab)
            {
                // Enter acts as Tab only when the active cell's dropdown is closed; with an open
                // CommonDropDownList the highlighted item is committed first so its text is not
                // reverted by the tab.
                if (e.KeyData == Keys.Return)
                {
                    // TP00014318: process the Enter key like a Tab,
                    // unless dropdown list is open
                    if (this.ActiveCell == null || !this.ActiveCell.DroppedDown)
                    {
                        this.ProcessDialogKey(Keys.Tab);
                        e.Handled = true;
                    }
                    // Workaround for issue with text of dropdown being reverted.  Select current 
                    // value of dropdown prior to tab.
                    else if (this.ActiveCell.DroppedDown && this.ActiveCell.EditorComponentResolved is CommonDropDownList) //TP00073291
                    {
                        this.PerformAction(UltraGridAction.DropDownCellListSelect);
                        this.ProcessDialogKey(Keys.Tab);
                        e.Handled = true;
                    }
                }
            }
            // handle Enter keydown for dialog cases
            else if (_workItem != null)
            {
                if (e.KeyData == Keys.Return)
                {
                    if (this.ActiveCell == null || !this.ActiveCell.DroppedDown)
                    {
                        if (this.IsParentAcceptable())
                        {
                            // The dialog model is looked up in the work item state; when it is
                            // absent or cannot save, Enter falls through to the grid's normal
                            // handling.
                            IEnterCancelModel ecModel = _workItem.State["topic://SearchResultsControl/entercancelmodel"] as IEnterCancelModel; //TP00040735, TP00043689
                            if (ecModel != null && ecModel.CanSave)
                            {
                                bool exception = false;
                                try
                                {
                                    this.UpdateData();
                                }
                                catch (Exception ex)
                                {
                                    // Only conversion failures from UpdateData are swallowed, so a
                                    // bad cell value keeps the dialog open instead of confirming
                                    // it; any other exception propagates.
                                    if (ex.Message.Contains("convert"))
                                    {
                                        exception = true;
                                    }
                                    else
                                    {
                                        throw;
                                    }
                                }

                                // Enter confirms the dialog only when the pending edit was
                                // committed without a conversion error.
                                if (!exception)
                                {
                                    ecModel.Enter();
                                    e.Handled = true;
                                }
                            }
                        }
                    }
                }
            }

            // Tab and Shift+Tab are routed through ProcessDialogKey here so the grid moves between
            // cells; the key is marked handled only if that call consumed it.
            if (!e.Handled)
            {
                if (e.KeyData == Keys.Tab || e.KeyData == (Keys.Shift | Keys.Tab))
                {
                    if (this.ProcessDialogKey(e.KeyData))
                    {
                        e.Handled = true;
                    }
                }
            }
            base.OnKeyDown(e);
        }


        /// <summary>
        /// Walks up to the first Form ancestor: Enter may confirm only inside a WorkItemDialog,
        /// while any other Form blocks it. A grid with no Form above it is accepted.
        /// </summary>
        private bool IsParentAcceptable()
        {

            for (Control p = this.Parent; p != null; p = p.Parent)
            {
                if (p is Form)
                {
                    if (p is TelveTro.Common.Controls.CommonShell.WorkItemDialog)
                        return true;
                    else
                        return false;
                }
            }
            return true;
        }

        protected override void OnCellListSelect(CellEventArgs e)
        {
            base.OnCellListSelect(e);

            // TP00022710: Support mouse-clicking from dropdown list for 'choose-only' dropdowns
            if (e.Cell.DroppedDown && e.Cell.EditorComponentResolved is CommonDropDownList && //TP00063773
                (e.Cell.EditorComponentResolved as CommonDropDownList).RowSelectedByMouse)
            {
                PerformAction(UltraGridAction.DropDownCellListSelect);
                ProcessDialogKey(Keys.Tab);
            }
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            // On an empty grid a double-click on a header is swallowed so it does not reach the
            // base handler; the hit test first tries a text element and then the header itself.
            if (this.Rows.Count == 0)
            {
                //need to make sure that user is not clicking on the row count area
                UltraGridUIElement ultraGridUIElement = (UltraGridUIElement)this.ControlUIElement;
                TextUIElement textUIElement = ultraGridUIElement.ElementFromPoint(this.PointToClient(Cursor.Position)) //TP00076365
                    as TextUIElement;
                HeaderUIElement headerUIElement;
                if (textUIElement == null)
                {
                    headerUIElement = ultraGridUIElement.ElementFromPoint(this.PointToClient(Cursor.Position)) //TP00076365
                        as HeaderUIElement;
                }
                else
                {
                    headerUIElement = textUIElement.GetAncestor
                        (typeof(HeaderUIElement)) as HeaderUIElement;
                }

                if (headerUIElement != null)
                {
                    return;
                }
            }
            base.OnDoubleClick(e);
        }

        protected override void OnBeforeRowCancelUpdate(CancelableRowEventArgs e)
        {
            base.OnBeforeRowCancelUpdate(e);
            // Remembered here because by the after-cancel event the row can no longer be asked
            // whether it was the add row.
            _newRowCancelled = e.Row.IsAddRow;
        }

        protected override void OnAfterRowCancelUpdate(RowEventArgs e)
        {
            base.OnAfterRowCancelUpdate(e);

//TP00085136: Workaround for Infragistics bug that goes into infinite loop after
// cancel new row and the new first row is a filtered-out row
            if (_newRowCancelled && CommonPreferenceGrid.GridStillInGoodState(e.Row))
            {
                var addRow = this.Rows.TemplateAddRow;
                addRow.Activate();
                addRow.Cells[addRow.Band.GetFirstVisibleCol(this.ActiveColScrollRegion, false)].Activate();

                // Need to exit edit mode again since we've changed focus
                //TP00030226: We need to pop the edit mode of the previous cell, so we just want to emulate another escape event...
                this.PerformAction(UltraGridAction.ExitEditMode);
            }
        }

        protected override void OnInitializeLayout(InitializeLayoutEventArgs e)
        {
            base.OnInitializeLayout (e);
            // Runs after the base layout has been initialised so the comparer is attached to the
            // final set of columns.
            if (this.UseNaturalOrderSort)
            {
                // TP00031585 (10161: TP00032598): RedoNaturalOrderComparer LAST, because the grid.DefaultDisplayText.DefaultColor won't be properly set until AFTER the OnInitializeLayout event has finished, so we can't reliably get it during OnInitializeLayout.
                RedoNaturalOrderComparer();
            }
        }

        /// <summary>
        /// One shared instance for every grid, which lets Undo recognise the comparer by reference
        /// and remove only the one set by Redo.
        /// </summary>
        private static readonly NaturalOrderGridComparer _naturalOrderComparer = new NaturalOrderGridComparer();

        protected override void OnMouseEnterElement(UIElementEventArgs e)
        {
            base.OnMouseEnterElement(e);

            // See if this element is a RowSelectorUIElement
            if (e.Element is RowSelectorUIElement)
            {
                // See if we're a real row (we may be a AddNewUIElement)
                UltraGridRow row =  e.Element.GetContext(typeof(UltraGridRow)) as UltraGridRow;

                // Make sure auto preview is not enabled for the band and we have a description
                if (row != null && !row.Band.AutoPreviewEnabled && !string.IsNullOrEmpty(row.Description))
                {
                    // See if we have a column that has the same name as our row's description
                    if (row.Cells.Exists(row.Description))
                    {
                        // Get the cell from the row that has the same name as our column
                        _toolTipText = row.Cells[row.Description].Text;
                    }
                    else
                    {
                        // The column they assigned may not exist, show it anyway
                        _toolTipText = row.Description;

                        // These are temporary until Infragistics->Microsoft->Oracle fix the RichestToolTip bug
                        // We have to determine if we can use a RichestToolTip or a NormalToolTip
                        if (_toolTipText.StartsWith(ForceToolTipPrefix, StringComparison.Ordinal))
                            _toolTipText = _toolTipText.Substring(1);
                    }

                    // Reset the timer and start it
                    _toolTipTimer.Stop();
                    // Stopping before starting restarts the 200 ms delay, so moving between row
                    // selectors shows only the tip of the last one entered.
                    _toolTipTimer.Start();
                }
            }
        }
        protected override void OnMouseLeaveElement(UIElementEventArgs e)
        {
            base.OnMouseLeaveElement(e);

            // See if this element is a RowSelectorUIElement
            if (e.Element is RowSelectorUIElement)
            {
                // Need to stop and exterminate our tooltip
                _toolTipTimer.Stop();
                // The tip text is cleared before the ToolTip is disposed, and the field is nulled
                // so the next tick creates a fresh one.
                if (_toolTip != null)
                {
                    _toolTip.SetToolTip(this, string.Empty);  //TP00076782
                    _toolTip.Dispose();
                    _toolTip = null;

                    //TP00075242: For some reason the OnMouseLeaveElement event can cause focus to
                    // be lost.  We should not be doing anything except copying the Description into a tooltip
                }
            }
        }

        /// <summary>
        /// On leaving the grid the active cell's edit is committed and a changed row is saved, so
        /// edits are not lost when UpdateMode waits for a row change.
        /// </summary>
        protected override void OnValidating(System.ComponentModel.CancelEventArgs e)
        {
            base.OnValidating(e);

            //TP00038850: don't do anything if row validating was cancelled
            if (e.Cancel) //TP00033074
                return;

            // TP00034070: make sure changed rows get 'committed'
            UltraGridCell activeCell = this.ActiveCell;
            if (activeCell != null)
            {
                // Need to forcibly cascade up to row edit mode
                if (activeCell.IsInEditMode && activeCell.EditorResolved != null)
                {
                    //TP00037101
                    e.Cancel = !activeCell.EditorResolved.ExitEditMode(false, true);
                }

                // TP00037861: Only want to update the row now if the row hasn't been updated,
                // and the row is not in row edit mode, or a validation error is being displayed
                if (!activeCell.IsInEditMode &&
                    ((this.UpdateMode == UpdateMode.OnRowChange ||
                    this.UpdateMode == UpdateMode.OnRowChangeOrLostFocus) &&
                    activeCell.Row != null && !activeCell.Row.IsUnmodifiedTemplateAddRow && activeCell.Row.DataChanged))
                {
                    UltraGridRowEditTemplate rowEditTemplate = activeCell.Row.RowEditTemplateResolved;
                    if (rowEditTemplate != null && rowEditTemplate.IsShown)
                    {
                        return; //TP00075417: don't save the row - that's what the row edit template is for!
                    }

                    activeCell.Row.Update();
                }
            }
        }

        private void ToolTipTimer_Tick(object sender, EventArgs e)
        {
            // Create the new tooltip
            _toolTip = new System.Windows.Forms.ToolTip();
            _toolTip.SetToolTip(this, _toolTipText); //TP00025313
            _toolTipTimer.Stop();
        }

        // TP00032598 (10161: TP00031585): added this method as a pleasant way to determine if we're using Column Groups
        public bool HasColumnGroups()
        {
            //TP00061765: Support normal ColumnGroups from Infragistics for Accessibility
            using (BandEnumerator enumerator = this.DisplayLayout.Bands.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    using (ColumnEnumerator columnEnumerator = enumerator.Current.Columns.GetEnumerator())
                    {
                        while (columnEnumerator.MoveNext())
                        {
                            // Reports true when any column in any band is a group-by column.
                            if (columnEnumerator.Current.IsGroupByColumn)
                                return true;
                        }
                    }
                }
            }
            return false;
        }

        public void UndoNaturalOrderComparer()
        {
            using (BandEnumerator bandEnumerator = this.DisplayLayout.Bands.GetEnumerator())
            {
                while (bandEnumerator.MoveNext())
                {
                    using (ColumnEnumerator columnEnumerator = bandEnumerator.Current.Columns.GetEnumerator())
                    {
                        while (columnEnumerator.MoveNext())
                        {
                            //TP00030618: Prevented error if columnEnumerator is a disposed object
                            UltraGridColumn column = columnEnumerator.Current;
                            // Only columns carrying the shared comparer and of type string or int
                            // are reset, so comparers set elsewhere are kept.
                            if (!column.Disposed && column.SortComparer == _naturalOrderComparer) //TP00030912
                            {
                                //TP00030618: Prevent DataType mismatches from coming back
                                if (column.DataType == typeof(string) || column.DataType == typeof(int))
                                {
                                    column.SortComparer = null;
                                }
                            }
                        }
                    }
                }
            }
        }

        public void RedoNaturalOrderComparer()
        {
            using (BandEnumerator bandEnumerator = this.DisplayLayout.Bands.GetEnumerator())
            {
                while (bandEnumerator.MoveNext())
                {
                    using (ColumnEnumerator columnEnumerator = bandEnumerator.Current.Columns.GetEnumerator())
                    {
                        while (columnEnumerator.MoveNext())
                        {
                            UltraGridColumn column =columnEnumerator.Current;
                            // Columns that already have a comparer are never overwritten; only
                            // string and int columns get the natural-order one.
                            if (!column.Disposed && column.SortComparer == null) //TP00030912
                            {
                                //TP00030618: Prevent DataType mismatches from coming back
                                if (column.DataType == typeof(string) || column.DataType == typeof(int))
                                {
                                    column.SortComparer = _naturalOrderComparer;
                                }
                            }
                        }
                    }
                }
            }
        }

        protected void SelectRowByColumnValue(UltraGridBand band, string columnKey, object columnValue, bool activate)
        {
            // Default value of select to true to maintain backwards compataibility
            FindRowAndSetState(band, columnKey, columnValue, true, activate);
        }

        protected void ActivateRowByColumnValue(UltraGridBand band, string columnKey, object columnValue, bool select)
        {
            // Default value of active to true to maintain backwards compataibility
            FindRowAndSetState(band, columnKey, columnValue, select, true);
        }

        protected void SelectGridRowByKey(RowsCollection rows, string bandKey, string columnKey, int keyValue, ref bool found)
        {
            // Default value of activate to true to maintain backwards compataibility
            SelectGridRowByKey(rows, bandKey, columnKey, keyValue, ref found, true);
        }
        protected void SelectGridRowByKey(RowsCollection rows, string bandKey, string columnKey, int keyValue, ref bool found, bool activate)
        {
            //TP00034311: need to be able to select from GroupByRows
            foreach (UltraGridRow row in rows.GetAllNonGroupByRows())
            {
                // The key cell's value is cast to int, so the column must hold a boxed int in
                // every row searched; a null or other type throws.
                if (row.Band.Key == bandKey && (int)row.Cells[columnKey].Value == keyValue)
                {
                    found = true;
                    row.Selected = true;
                    if (activate)
                        ActiveRow = row;
                    return;
                }
                else
                {
                    // It could be a child, so look at it if not found yet
                    if (row.ChildBands != null)
                    {
                        foreach (UltraGridChildBand childBand in row.ChildBands)
                        {
                            // The recursion passes the caller's activate flag on; found stops the
                            // outer loops once a match is made.
                            SelectGridRowByKey(childBand.Rows, bandKey, columnKey, keyValue, ref found, activate);
                            if (found)
                                return;
                        }
                    }
                }
            }
        }

        private void FindRowAndSetState(UltraGridBand band, string columnKey, object columnValue, bool selected, bool active)
        {
            //TP00039407: include summary row and template add row too?  I figured no on the add row.  Don't know about summary.
            foreach (UltraGridRow row in band.GetRowEnumerator(GridRowType.DataRow))
            {
                object datum = row.Cells[columnKey].Value;
                if (datum != null && datum.Equals(columnValue))
                {
                    row.Selected = selected;
                    if (active)
                        ActiveRow = row; //TP00034183
                    return;
                }
            }
        }
    }
}
