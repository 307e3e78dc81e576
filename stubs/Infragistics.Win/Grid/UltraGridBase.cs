// Stand-in for the outside grid-toolkit library (Infragistics.Win.UltraWinGrid; not served by any registry): written from this program's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>The grid model behind UltraGrid, UltraCombo and UltraDropDown: binds the DataSource into bands, columns and rows and raises the grid events.</summary>
    public abstract class UltraGridBase : UltraControlBase
    {
        private object _dataSource;
        private string _dataMember = string.Empty;
        private RowsCollection _rows;
        private UltraGridRow _activeRow;
        private UltraGridCell _activeCell;
        private IBindingList _bindingList;
        private int _updateDepth;
        private UltraGridUIElement _element;
        private readonly HashSet<UltraGridRow> _initialized = new HashSet<UltraGridRow>();
        internal GridView View;

        protected UltraGridBase()
        {
            DisplayLayout = new UltraGridLayout { Grid = this };
            Selected = new Selected(this);
        }
        public UltraGridLayout DisplayLayout { get; }
        public Selected Selected { get; }
        public RowsCollection Rows => _rows ?? (_rows = new RowsCollection(DisplayLayout.Bands.Count > 0 ? DisplayLayout.Bands[0] : null, null, null));
        public UltraGridUIElement GridElement => _element ?? (_element = new UltraGridUIElement(this));
        protected override ControlUIElementBase CreateMainUIElement() => GridElement;
        public new UltraGridUIElement MainUIElement => GridElement;
        public bool IsInEditMode => View != null && View.IsCurrentCellInEditMode;
        public UpdateMode UpdateMode { get; set; }
        public bool ExitEditModeOnLeave { get; set; } = true;
        public bool SyncWithCurrencyManagerAfterRowDeletion { get; set; }
        public Infragistics.Win.UltraWinCalcManager.UltraCalcManager CalcManager { get; set; }
        public GridEventManager EventManager { get; } = new GridEventManager();
        public UltraGridLayoutsCollection Layouts { get; } = new UltraGridLayoutsCollection();
        private int _summarySuspend;
        public void SuspendSummaryUpdates() => _summarySuspend++;
        public void ResumeSummaryUpdates(bool recalculate) { if (_summarySuspend > 0) _summarySuspend--; if (recalculate) RefreshView(); }
        public bool SyncWithCurrencyManager { get; set; } = true;
        public DefaultableBoolean UseFlatMode { get; set; }
        public ImageList ImageList { get; set; }
        public bool IsUpdating => _updateDepth > 0;
        /// <summary>
        /// IsPrinting is fixed at false in this stub, because no printing ever runs here; in
        /// Infragistics it is true while the grid is printing or building a print preview.
        /// </summary>
        public bool IsPrinting => false;

        [DefaultValue(null), AttributeProvider(typeof(IListSource))]
        public object DataSource { get => _dataSource; set { if (_dataSource != value) { _dataSource = value; Bind(); } } }
        [DefaultValue("")]
        public string DataMember { get => _dataMember; set { _dataMember = value ?? string.Empty; Bind(); } }
        public void SetDataBinding(object dataSource, string dataMember) => SetDataBinding(dataSource, dataMember, false);
        public void SetDataBinding(object dataSource, string dataMember, bool hideNewColumns) => SetDataBinding(dataSource, dataMember, hideNewColumns, false);
        /// <summary>
        /// This stub ignores hideNewColumns and hideNewBands, so columns and bands found on
        /// rebinding always show. In Infragistics these flags hide columns and bands that the new
        /// data source adds.
        /// </summary>
        public void SetDataBinding(object dataSource, string dataMember, bool hideNewColumns, bool hideNewBands) { _dataSource = dataSource; _dataMember = dataMember ?? string.Empty; Bind(); }
        public void DataBind() => Bind();
        public void ResetDataSource() => DataSource = null;

        public UltraGridRow ActiveRow
        {
            get => _activeRow;
            set { if (_activeRow != value) OnActiveRowChange(value, true); }
        }
        private void SetActiveRowCore(UltraGridRow value)
        {
            {
                if (_activeRow == value) return;
                if (value != null && !OnBeforeRowActivateInternal(value)) return;
                if (_activeRow != null) { var de = new CancelEventArgs(); OnBeforeRowDeactivate(de); if (de.Cancel) return; }
                var old = _activeRow;
                if (old != null && old.DataChanged && UpdateMode != UpdateMode.OnUpdate) CommitRow(old);
                _activeRow = value;
                if (_activeCell != null && _activeCell.Row != value) _activeCell = null;
                View?.SyncCurrent();
                OnAfterRowActivate();
            }
        }
        public UltraGridCell ActiveCell
        {
            get => _activeCell;
            set
            {
                if (_activeCell == value) return;
                if (_activeCell != null) { var ce = new CancelEventArgs(); OnBeforeCellDeactivate(ce); if (ce.Cancel) return; }
                if (value != null) { var ca = new CancelableCellEventArgs(value); OnBeforeCellActivate(ca); if (ca.Cancel) return; }
                _activeCell = value;
                if (value != null && _activeRow != value.Row) ActiveRow = value.Row;
                View?.SyncCurrent();
                if (value != null) OnAfterCellActivate();
            }
        }

        // ---- events ----
        public event InitializeLayoutEventHandler InitializeLayout;
        public event BeforeColumnChooserDisplayedEventHandler BeforeColumnChooserDisplayed;
        /// <summary>Shows the column chooser (a list of check boxes for the columns of the first band).</summary>
        public void ShowColumnChooser() { var d = new ColumnChooserDialog(this); var e = new BeforeColumnChooserDisplayedEventArgs(d); BeforeColumnChooserDisplayed?.Invoke(this, e); if (!e.Cancel) d.Show(FindForm()); else d.Dispose(); }
        public event RowScrollRegionEventHandler AfterRowRegionScroll;
        public event CancelEventHandler SelectionDrag;
        public event CancelableCellEventHandler BeforeCellListDropDown;
        public event CancelEventHandler BeforeRowDeactivate;
        public RowScrollRegion ActiveRowScrollRegion => DisplayLayout.ActiveRowScrollRegion;
        public ColScrollRegion ActiveColScrollRegion => DisplayLayout.ActiveColScrollRegion;
        protected virtual void OnAfterRowCancelUpdate(RowEventArgs e) => AfterRowCancelUpdate?.Invoke(this, e);
        protected virtual void OnBeforeCellListDropDown(CancelableCellEventArgs e) => BeforeCellListDropDown?.Invoke(this, e);
        protected virtual void OnBeforeRowDeactivate(CancelEventArgs e) => BeforeRowDeactivate?.Invoke(this, e);
        protected virtual void OnBeforeSortChange(BeforeSortChangeEventArgs e) => BeforeSortChange?.Invoke(this, e);
        protected virtual void OnAfterSortChange(BandEventArgs e) => AfterSortChange?.Invoke(this, e);
        protected virtual void OnBeforeDisplayDataErrorTooltip(BeforeDisplayDataErrorTooltipEventArgs e) { }
        internal void RaiseAfterRowRegionScroll() => AfterRowRegionScroll?.Invoke(this, new RowScrollRegionEventArgs(DisplayLayout.ActiveRowScrollRegion));
        public event InitializeRowEventHandler InitializeRow;
        public event InitializeGroupByRowEventHandler InitializeGroupByRow;
        public event EventHandler AfterRowActivate;
        public event RowEventHandler BeforeRowActivate;
        public event EventHandler AfterCellActivate;
        public event CancelableCellEventHandler BeforeCellActivate;
        public event CancelEventHandler BeforeCellDeactivate;
        public event CellEventHandler CellChange;
        public event CellEventHandler AfterCellUpdate;
        public event BeforeCellUpdateEventHandler BeforeCellUpdate;
        public event CellEventHandler ClickCellButton;
        public event CellEventHandler CellListSelect;
        public event ClickCellEventHandler ClickCell;
        public event DoubleClickCellEventHandler DoubleClickCell;
        public event DoubleClickRowEventHandler DoubleClickRow;
        public event BeforeRowsDeletedEventHandler BeforeRowsDeleted;
        public event EventHandler AfterRowsDeleted;
        public event RowEventHandler AfterRowInsert;
        public event CancelableRowEventHandler BeforeRowUpdate;
        public event RowEventHandler AfterRowUpdate;
        public event CancelableRowEventHandler BeforeRowCancelUpdate;
        public event RowEventHandler AfterRowCancelUpdate;
        public event CancelableRowEventHandler BeforeRowExpanded;
        public event RowEventHandler AfterRowExpanded;
        public event CancelableRowEventHandler BeforeRowCollapsed;
        public event RowEventHandler AfterRowCollapsed;
        public event AfterSelectChangeEventHandler AfterSelectChange;
        public event BeforeSelectChangeEventHandler BeforeSelectChange;
        public event CancelEventHandler BeforeEnterEditMode;
        public event EventHandler AfterEnterEditMode;
        public event BeforeExitEditModeEventHandler BeforeExitEditMode;
        public event EventHandler AfterExitEditMode;
        public event BeforeSortChangeEventHandler BeforeSortChange;
        public event BandEventHandler AfterSortChange;
        public event ErrorEventHandler Error;
        public event CellDataErrorEventHandler CellDataError;
        public event InitializePrintPreviewEventHandler InitializePrintPreview;
        public event AfterRowFilterChangedEventHandler AfterRowFilterChanged;
        public event FilterRowEventHandler FilterRow;

        protected virtual void OnInitializeLayout(InitializeLayoutEventArgs e) => InitializeLayout?.Invoke(this, e);
        protected virtual void FireInitializeLayout(InitializeLayoutEventArgs e) => OnInitializeLayout(e);
        protected virtual void OnInitializePrintPreview(CancelablePrintPreviewEventArgs e) => InitializePrintPreview?.Invoke(this, e);
        protected virtual void OnBeforeRowCancelUpdate(CancelableRowEventArgs e) => BeforeRowCancelUpdate?.Invoke(this, e);
        protected virtual void OnCellListSelect(CellEventArgs e) => CellListSelect?.Invoke(this, e);
        protected virtual void OnError(ErrorEventArgs e) => Error?.Invoke(this, e);
        protected virtual bool OnActiveRowChange(UltraGridRow newActiveRow, bool scrollIntoView) { SetActiveRowCore(newActiveRow); if (scrollIntoView && newActiveRow != null) View?.ShowRow(newActiveRow); return _activeRow == newActiveRow; }
        protected virtual void OnAfterCellUpdate(CellEventArgs e) => AfterCellUpdate?.Invoke(this, e);
        protected virtual void OnBeforeCellActivate(CancelableCellEventArgs e) => BeforeCellActivate?.Invoke(this, e);
        protected virtual void OnBeforeCellCancelUpdate(CancelableCellEventArgs e) => BeforeCellCancelUpdate?.Invoke(this, e);
        protected virtual void OnBeforeCellUpdate(BeforeCellUpdateEventArgs e) => BeforeCellUpdate?.Invoke(this, e);
        protected virtual void OnBeforeRowExpanded(CancelableRowEventArgs e) => BeforeRowExpanded?.Invoke(this, e);
        protected virtual void OnBeforeRowsDeleted(BeforeRowsDeletedEventArgs e) => BeforeRowsDeleted?.Invoke(this, e);
        protected virtual void OnBeforeRowUpdate(CancelableRowEventArgs e) => BeforeRowUpdate?.Invoke(this, e);
        protected virtual void OnClickCellButton(CellEventArgs e) => ClickCellButton?.Invoke(this, e);
        protected virtual void OnBeforeRowActivate(RowEventArgs e) => BeforeRowActivate?.Invoke(this, e);
        public event CancelableCellEventHandler BeforeCellCancelUpdate;
        protected virtual void OnInitializeRow(InitializeRowEventArgs e) => InitializeRow?.Invoke(this, e);
        protected virtual void OnAfterRowActivate() => AfterRowActivate?.Invoke(this, EventArgs.Empty);
        protected virtual void OnAfterCellActivate() => AfterCellActivate?.Invoke(this, EventArgs.Empty);
        protected virtual void OnBeforeCellDeactivate(CancelEventArgs e) => BeforeCellDeactivate?.Invoke(this, e);
        protected virtual void OnBeforeEnterEditMode(CancelEventArgs e) => BeforeEnterEditMode?.Invoke(this, e);
        protected virtual void OnAfterEnterEditMode() => AfterEnterEditMode?.Invoke(this, EventArgs.Empty);
        protected virtual void OnBeforeExitEditMode(BeforeExitEditModeEventArgs e) => BeforeExitEditMode?.Invoke(this, e);
        protected virtual void OnAfterExitEditMode() => AfterExitEditMode?.Invoke(this, EventArgs.Empty);
        protected virtual void OnAfterRowsDeleted() => AfterRowsDeleted?.Invoke(this, EventArgs.Empty);
        protected virtual void OnAfterSelectChange(AfterSelectChangeEventArgs e) => AfterSelectChange?.Invoke(this, e);
        protected virtual void OnCellChange(CellEventArgs e) => CellChange?.Invoke(this, e);
        private bool OnBeforeRowActivateInternal(UltraGridRow row) { OnBeforeRowActivate(new RowEventArgs(row)); return true; }

        internal void RaiseClickCell(UltraGridCell c) => ClickCell?.Invoke(this, new ClickCellEventArgs(c));
        internal void RaiseDoubleClickCell(UltraGridCell c) => DoubleClickCell?.Invoke(this, new DoubleClickCellEventArgs(c));
        internal void RaiseDoubleClickRow(UltraGridRow r, RowArea a) => DoubleClickRow?.Invoke(this, new DoubleClickRowEventArgs(r, a));
        internal void RaiseClickCellButton(UltraGridCell c) => OnClickCellButton(new CellEventArgs(c));
        internal void RaiseCellListSelect(UltraGridCell c) => OnCellListSelect(new CellEventArgs(c));
        internal void RaiseCellChange(UltraGridCell c) => OnCellChange(new CellEventArgs(c));
        internal bool RaiseBeforeEnterEditMode() { var e = new CancelEventArgs(); OnBeforeEnterEditMode(e); return !e.Cancel; }
        internal void RaiseAfterEnterEditMode() => OnAfterEnterEditMode();
        internal bool RaiseBeforeExitEditMode(bool cancelling) { var e = new BeforeExitEditModeEventArgs(false, cancelling); OnBeforeExitEditMode(e); return !e.Cancel; }
        internal void RaiseAfterExitEditMode() => OnAfterExitEditMode();
        internal void RaiseMouseEnterElement(UIElement el) => OnMouseEnterElement(new UIElementEventArgs(el));
        internal void RaiseMouseLeaveElement(UIElement el) => OnMouseLeaveElement(new UIElementEventArgs(el));
        internal void RaiseMouse(int kind, MouseEventArgs e)
        {
            switch (kind) { case 0: OnMouseDown(e); break; case 1: OnMouseUp(e); break; case 2: OnMouseMove(e); break; case 3: OnMouseClick(e); OnClick(e); break; default: OnMouseDoubleClick(e); OnDoubleClick(e); break; }
        }
        internal void RaiseKey(KeyEventArgs e) => OnKeyDown(e);
        internal void RaiseKeyUp(KeyEventArgs e) => OnKeyUp(e);
        internal void RaiseKeyPress(KeyPressEventArgs e) => OnKeyPress(e);
        internal void OnSelectionModelChanged() { View?.SyncSelection(); OnAfterSelectChange(new AfterSelectChangeEventArgs(typeof(UltraGridRow))); }
        internal bool RaiseBeforeSelectChange() { var e = new BeforeSelectChangeEventArgs(typeof(UltraGridRow), Selected); BeforeSelectChange?.Invoke(this, e); return !e.Cancel; }
        internal void RaiseAfterSelectChange() => OnAfterSelectChange(new AfterSelectChangeEventArgs(typeof(UltraGridRow)));
        internal bool RaiseBeforeRowExpanded(UltraGridRow r, bool expand) { var e = new CancelableRowEventArgs(r); if (expand) OnBeforeRowExpanded(e); else BeforeRowCollapsed?.Invoke(this, e); return !e.Cancel; }
        internal void RaiseAfterRowExpanded(UltraGridRow r, bool expand) => (expand ? AfterRowExpanded : AfterRowCollapsed)?.Invoke(this, new RowEventArgs(r));
        internal void RaiseError(Exception ex, UltraGridCell cell)
        {
            var e = new ErrorEventArgs(ex.Message, ErrorType.Data, ex);
            e.DataErrorInfo.Cell = cell; e.DataErrorInfo.Row = cell?.Row;
            OnError(e);
            if (!e.Cancel) MessageBox.Show(this, e.ErrorText, "Data Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>Sorts by the clicked column as the header-click action says; raises BeforeSortChange/AfterSortChange.</summary>
        internal void HeaderClicked(UltraGridColumn column, bool multi)
        {
            var band = column.Band;
            var action = band.Override.HeaderClickAction != HeaderClickAction.Default ? band.Override.HeaderClickAction : DisplayLayout.Override.HeaderClickAction;
            if (action != HeaderClickAction.SortSingle && action != HeaderClickAction.SortMulti && action != HeaderClickAction.ExternalSortSingle && action != HeaderClickAction.ExternalSortMulti) return;
            if (column.SortIndicator == SortIndicator.Disabled) return;
            var e = new BeforeSortChangeEventArgs(band, band.SortedColumns);
            OnBeforeSortChange(e);
            if (e.Cancel) return;
            bool desc = column.SortIndicator == SortIndicator.Ascending;
            if (!(multi && (action == HeaderClickAction.SortMulti || action == HeaderClickAction.ExternalSortMulti)))
                foreach (var c in band.SortedColumns.Where(c => c != column && !c.IsGroupByColumn).ToList()) { band.SortedColumns.RemoveInternal(c); c.SortIndicator = SortIndicator.None; }
            band.SortedColumns.AddInternal(column);
            column.SortIndicator = desc ? SortIndicator.Descending : SortIndicator.Ascending;
            if (action == HeaderClickAction.SortSingle || action == HeaderClickAction.SortMulti) RefreshRows(false);
            OnAfterSortChange(new BandEventArgs(band));
        }

        // ---- binding ----
        private int _initializing;
        /// <summary>Between BeginInit and EndInit (a designer's InitializeComponent) the grid binds nothing; EndInit, however many BeginInit calls came before, binds the data source then set, once that source has ended its own initialization.</summary>
        public override void BeginInit() => _initializing++;
        public override void EndInit() { if (_initializing > 0) { _initializing = 0; if (_dataSource is ISupportInitializeNotification source && !source.IsInitialized) source.Initialized += (s, e) => Bind(); else if (_dataSource != null) Bind(); } }
        /// <summary>Builds bands and columns from the data source (keeping designer columns), raises InitializeLayout, then loads the rows.</summary>
        protected void Bind()
        {
            if (_initializing > 0) return;
            if (_bindingList != null) _bindingList.ListChanged -= OnListChanged;
            _bindingList = null;
            var list = ResolveList();
            BuildBands(list);
            _bindingList = list as IBindingList;
            if (_bindingList != null) _bindingList.ListChanged += OnListChanged;
            _rows = new RowsCollection(DisplayLayout.Bands.Count > 0 ? DisplayLayout.Bands[0] : null, null, list);
            _initialized.Clear(); _activeRow = null; _activeCell = null; Selected.Rows.List.Clear();
            if (DisplayLayout.Bands.Count > 0) { InInitializeLayout = true; try { FireInitializeLayout(new InitializeLayoutEventArgs(DisplayLayout)); } finally { InInitializeLayout = false; } }
            _rows.Sort();
            FireInitializeRows();
            OnDataBound();
            RefreshView();
        }
        protected virtual void OnDataBound() { }
        /// <summary>True while the InitializeLayout event runs.</summary>
        public bool InInitializeLayout { get; private set; }
        /// <summary>The element itself, or its nearest ancestor, of type T; null if none.</summary>
        public T GetElement<T>(UIElement element) where T : UIElement => element as T ?? element?.GetAncestor(typeof(T)) as T;
        internal IList ResolveList()
        {
            if (_dataSource == null) return null;
            try
            {
                // A "Table.Relation" member is the child list of the table's current row, as the binding context gives it.
                int cut = _dataMember.LastIndexOf('.');
                if (cut > 0 && BindingContext != null)
                {
                    var parent = BindingContext[_dataSource, _dataMember.Substring(0, cut)];
                    if (_parent != parent) { if (_parent != null) _parent.CurrentChanged -= OnParentChanged; _parent = parent; parent.CurrentChanged += OnParentChanged; }
                    // With no current row the band shows its columns and no rows (Mono's binding context makes no related manager then).
                    if (parent.Position < 0 && _dataSource is DataSet set && set.Relations[_dataMember.Substring(cut + 1)] is DataRelation relation)
                        return new DataView(relation.ChildTable, "1 = 0", null, DataViewRowState.CurrentRows);
                    var related = (CurrencyManager)BindingContext[_dataSource, _dataMember];
                    if (_related != related) { if (_related != null) _related.ItemChanged -= OnRelatedChanged; _related = related; related.ItemChanged += OnRelatedChanged; }
                    return ListBindingHelperEx.AsList(related.List);
                }
                var l = ListBindingHelper.GetList(_dataSource, string.IsNullOrEmpty(_dataMember) ? null : _dataMember);
                return ListBindingHelperEx.AsList(l);
            }
            catch (Exception) { return null; }
        }
        private CurrencyManager _related;
        private BindingManagerBase _parent;
        /// <summary>The table's first current row came: the related manager can be had now.</summary>
        private void OnParentChanged(object sender, EventArgs e) { if (_related == null) Bind(); }
        /// <summary>The parent row moved: the related manager holds another child list.</summary>
        private void OnRelatedChanged(object sender, ItemChangedEventArgs e) { if (e.Index == -1 && !ReferenceEquals(_related.List, _bindingList)) Bind(); }
        private void BuildBands(IList list)
        {
            var bands = DisplayLayout.Bands;
            var designed = bands.Cast<UltraGridBand>().ToList();
            if (list == null) return;
            bands.Clear();
            // Through a binding source, the root band takes the name of the list inside it.
            var inner = (list as BindingSource)?.List ?? list;
            void AddBand(string key, int parentIndex, PropertyDescriptorCollection props, PropertyDescriptor parentPd, int depth)
            {
                var band = designed.FirstOrDefault(b => b.Key == key) ?? designed.ElementAtOrDefault(bands.Count) ?? new UltraGridBand(key, parentIndex);
                if (string.IsNullOrEmpty(band.Key) || inner is DataView) band.Key = key;
                band.ParentIndex = parentIndex; band.ParentPropertyDescriptor = parentPd;
                bands.Add(band);
                int myIndex = bands.Count - 1;
                var children = new List<PropertyDescriptor>();
                int pos = band.Columns.Count;
                foreach (PropertyDescriptor pd in props)
                {
                    bool isList = typeof(IList).IsAssignableFrom(pd.PropertyType) || typeof(IListSource).IsAssignableFrom(pd.PropertyType) || (pd.PropertyType != typeof(string) && pd.PropertyType != typeof(byte[]) && typeof(IEnumerable).IsAssignableFrom(pd.PropertyType) && pd.PropertyType.IsGenericType);
                    UltraGridColumn c;
                    if (band.Columns.Exists(pd.Name)) c = band.Columns[pd.Name];
                    else { c = new UltraGridColumn(pd.Name) { Band = band }; c.Header.VisiblePosition = pos++; band.Columns.Attach(c); }
                    c.PropertyDescriptorInternal = pd; c.IsBound = true; c.IsChaptered = isList;
                    if (!string.IsNullOrEmpty(pd.DisplayName) && pd.DisplayName != pd.Name && c.Header.Caption == c.Key) c.Header.Caption = pd.DisplayName;
                    if (isList) children.Add(pd);
                }
                // The stub adds no band nested more than six levels below the root, whatever
                // MaxBandDepth says. Infragistics honours MaxBandDepth alone, so deeper child
                // bands appear there when the setting allows.
                if (depth >= DisplayLayout.MaxBandDepth || depth > 5) return;
                foreach (var cpd in children)
                {
                    PropertyDescriptorCollection cprops;
                    try { cprops = ListBindingHelper.GetListItemProperties(list, new[] { cpd }); } catch { continue; }
                    if (cprops != null) AddBand(cpd.Name, myIndex, cprops, cpd, depth + 1);
                }
            }
            var rootProps = list is ITypedList tl ? tl.GetItemProperties(null) : ListBindingHelper.GetListItemProperties(list);
            var rootKey = inner is DataView dv ? dv.Table?.TableName ?? "Band 0" : (inner.GetType().IsGenericType ? inner.GetType().GetGenericArguments()[0].Name : "Band 0");
            // Bound to a table, the bands take the names of the table and its relations, as designed bands are laid over them.
            if (designed.Count > 0 && !string.IsNullOrEmpty(designed[0].Key) && !(inner is DataView)) rootKey = designed[0].Key;
            AddBand(rootKey, -1, rootProps, null, 0);
        }
        private void OnListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemChanged && _rows != null)
            {
                var r = _rows.GetRowWithListIndex(e.NewIndex);
                if (r != null) { r.ResetChildren(); View?.InvalidateRowOf(r); }
                return;
            }
            if (e.ListChangedType == ListChangedType.PropertyDescriptorAdded || e.ListChangedType == ListChangedType.PropertyDescriptorDeleted || e.ListChangedType == ListChangedType.PropertyDescriptorChanged) { Bind(); return; }
            RefreshRows(true);
            if (e.ListChangedType == ListChangedType.ItemAdded && _rows != null) { var r = _rows.GetRowWithListIndex(e.NewIndex); if (r != null) AfterRowInsert?.Invoke(this, new RowEventArgs(r)); }
        }
        /// <summary>Re-reads (reload) or re-sorts and filters the rows, raising InitializeRow for new ones.</summary>
        internal void RefreshRows(bool reload)
        {
            if (_rows == null) return;
            View?.CommitPendingEdit();
            if (reload) _rows.Sync(); else _rows.Sort();
            if (_activeRow != null && _activeRow.IsDeleted) { _activeRow = null; _activeCell = null; }
            Selected.Rows.List.RemoveAll(r => r.IsDeleted);
            FireInitializeRows();
            RefreshView();
        }
        private void FireInitializeRows()
        {
            if (_rows == null) return;
            foreach (var r in _rows.ToList()) if (_initialized.Add(r)) FireInitializeRow(r, false);
        }
        internal void FireInitializeRow(UltraGridRow row, bool re)
        {
            if (!re) _initialized.Add(row);
            row.InInitializeRowEvent = true;
            try { OnInitializeRow(new InitializeRowEventArgs(row, re)); } catch (Exception ex) { System.Diagnostics.Trace.WriteLine(ex); }
            finally { row.InInitializeRowEvent = false; }
        }
        internal void RefreshView() { if (_updateDepth == 0) View?.Rebuild(); }
        internal UltraGridRow AddNewRow(UltraGridBand band)
        {
            var list = band == DisplayLayout.Bands[0] ? _rows?.List : null;
            if (list is IBindingList bl && bl.AllowNew)
            {
                var o = bl.AddNew();
                RefreshRows(true);
                var r = _rows.Cast<UltraGridRow>().FirstOrDefault(x => Equals(x.ListObject, o));
                if (r != null) { r.IsAddRow = true; ActiveRow = r; AfterRowInsert?.Invoke(this, new RowEventArgs(r)); }
                return r;
            }
            return null;
        }
        internal bool CommitRow(UltraGridRow row)
        {
            var e = new CancelableRowEventArgs(row);
            OnBeforeRowUpdate(e);
            if (e.Cancel) return false;
            try { (row.ListObject as IEditableObject)?.EndEdit(); (_rows?.List as ICancelAddNew)?.EndNew(row.ListIndex); }
            catch (Exception ex) { RaiseError(ex, null); return false; }
            row.DataChanged = false; row.IsAddRow = false;
            foreach (var c in row.Cells) c.DataChanged = false;
            AfterRowUpdate?.Invoke(this, new RowEventArgs(row));
            return true;
        }
        internal void SetCellValue(UltraGridCell cell, object value, bool raiseEvents)
        {
            if (raiseEvents) { var e = new BeforeCellUpdateEventArgs(cell, value); OnBeforeCellUpdate(e); if (e.Cancel) return; }
            try
            {
                if (!cell.DataChanged) cell.OriginalValue = cell.Value;
                if (cell.Row.ListObject is IEditableObject eo && !cell.Row.DataChanged) eo.BeginEdit();
                cell.StoreValue(value);
                cell.DataChanged = true; cell.Row.DataChanged = true;
            }
            catch (Exception ex) { RaiseError(ex, cell); return; }
            if (raiseEvents) OnAfterCellUpdate(new CellEventArgs(cell));
            if (UpdateMode == UpdateMode.OnCellChange || UpdateMode == UpdateMode.OnCellChangeOrLostFocus) CommitRow(cell.Row);
            View?.InvalidateRowOf(cell.Row);
        }
        internal bool DeleteRows(UltraGridRow[] rows, bool displayPrompt)
        {
            var e = new BeforeRowsDeletedEventArgs(rows, displayPrompt);
            OnBeforeRowsDeleted(e);
            if (e.Cancel) return false;
            if (e.DisplayPromptMsg && MessageBox.Show(this, $"You have selected {rows.Length} row(s) for deletion.\nChoose Yes to delete the row(s) or No to exit.", "Delete Rows", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return false;
            foreach (var r in rows)
            {
                try
                {
                    if (r.ListObject is DataRowView drv) drv.Delete();
                    else r.ParentCollection?.List?.Remove(r.ListObject);
                    r.IsDeleted = true;
                }
                catch (Exception ex) { RaiseError(ex, null); return false; }
            }
            RefreshRows(true);
            OnAfterRowsDeleted();
            return true;
        }
        public void DeleteSelectedRows() => DeleteSelectedRows(true);
        public void DeleteSelectedRows(bool displayPrompt) { if (Selected.Rows.Count > 0) DeleteRows(Selected.Rows.All, displayPrompt); }

        // ---- public operations ----
        public override void BeginUpdate() { _updateDepth++; View?.SuspendLayout(); }
        public override void EndUpdate() => EndUpdate(true);
        public virtual void EndUpdate(bool invalidate) { if (_updateDepth > 0) _updateDepth--; View?.ResumeLayout(); if (_updateDepth == 0 && invalidate) RefreshView(); }
        /// <summary>
        /// This stub does nothing here, and neither does ResumeRowSynchronization; the rows keep
        /// following list changes. In Infragistics the pair holds back the grid's syncing of rows
        /// with the data source until the resume call.
        /// </summary>
        public void SuspendRowSynchronization() { }
        public void ResumeRowSynchronization() { }
        public void UpdateData() { View?.EndEdit(); if (_activeRow != null && _activeRow.DataChanged) CommitRow(_activeRow); }
        public bool PerformAction(UltraGridAction action) => PerformAction(action, false, false);
        /// <summary>
        /// The stub ignores shift and control and passes only the action on to the view.
        /// Infragistics lets these flags act as if those modifier keys were held, which changes,
        /// for example, how selection is extended. Without a view it returns false.
        /// </summary>
        public bool PerformAction(UltraGridAction action, bool shift, bool control) => View?.PerformAction(action) ?? false;
        public UltraGridState CurrentState => View?.State ?? 0;
        public KeyActionMappings KeyActionMappings { get; } = new KeyActionMappings();
        /// <summary>
        /// Print has an empty body in this stub, so nothing is printed. In Infragistics it sends
        /// the grid to the printer.
        /// </summary>
        public void Print() { }
        /// <summary>
        /// This stub raises InitializePrintPreview and then stops: it opens no preview window and
        /// ignores the result of the event. In Infragistics the call shows a print preview dialog
        /// of the grid, and the overloads below also ignore their arguments here.
        /// </summary>
        public void PrintPreview() { var e = new CancelablePrintPreviewEventArgs(DisplayLayout); OnInitializePrintPreview(e); }
        public void PrintPreview(RowPropertyCategories categories) => PrintPreview();
        public UltraGridBase ControlForGridDisplay => this;
        public void PrintPreview(UltraGridLayout layout, System.Drawing.Printing.PrintDocument doc) => PrintPreview();
        /// <summary>
        /// ResetDisplayLayout has an empty body in this stub, so the layout, bands and overrides
        /// stay as they are. In Infragistics it returns the display layout to its default settings.
        /// </summary>
        public void ResetDisplayLayout() { }
        public bool IsDataRowValid => true;
        public override void Refresh() { RefreshView(); base.Refresh(); }
        protected override void Dispose(bool disposing) { if (disposing && _bindingList != null) _bindingList.ListChanged -= OnListChanged; base.Dispose(disposing); }
    }

    [Flags] public enum UltraGridState : long { None = 0, Cell = 1, Row = 2, InEdit = 4, InEditMode = 4, CellFirst = 8, CellLast = 16, RowFirst = 32, RowLast = 64, RowFirstChild = 128, RowLastChild = 256, HasDropdown = 512, IsDroppedDown = 1024, AddRow = 2048, InEditCellCanUndo = 4096, IsCheckbox = 8192, CellMultiline = 16384, GroupByRow = 32768, FirstRowInGrid = 65536, LastRowInGrid = 131072, RowDirty = 262144, RowExpanded = 524288, RowExpandable = 1048576, CellCanUndo = 2097152 }

    /// <summary>The grid control: shows the rows in a data grid view, takes input and edits.</summary>
    [ToolboxItem(true)]
    public class UltraGrid : UltraGridBase
    {
        public UltraGrid()
        {
            View = new GridView(this) { Dock = DockStyle.Fill };
            Controls.Add(View);
        }
        public event AfterColPosChangedEventHandler AfterColPosChanged;
        protected virtual void OnAfterColPosChanged(AfterColPosChangedEventArgs e) => AfterColPosChanged?.Invoke(this, e);
        internal void RaiseAfterColPosChanged(ColumnHeader[] headers) => OnAfterColPosChanged(new AfterColPosChangedEventArgs(PosChanged.Moved, headers));
        /// <summary>What a cancelled row update does with the edited values and the active row.</summary>
        public RowUpdateCancelAction RowUpdateCancelAction { get; set; }
    }

    /// <summary>Key-to-action rules of the grid.</summary>
    public class KeyActionMappings : KeyActionMappingsBase
    {
        public GridKeyActionMapping this[int index] => (GridKeyActionMapping)GetItem(index);
        public void Add(GridKeyActionMapping mapping) => base.Add(mapping);
    }
    public class GridKeyActionMapping : KeyActionMappingBase
    {
        public GridKeyActionMapping(Keys keyCode, UltraGridAction actionCode, UltraGridState stateDisallowed, UltraGridState stateRequired, SpecialKeys specialKeysDisallowed, SpecialKeys specialKeysRequired)
            : base(keyCode, actionCode, (long)stateDisallowed, (long)stateRequired, specialKeysDisallowed, specialKeysRequired) { }
        public UltraGridAction ActionCode { get => (UltraGridAction)ActionCodeValue; set => ActionCodeValue = value; }
        public UltraGridState StateRequired { get => (UltraGridState)StateRequiredValue; set => StateRequiredValue = (long)value; }
        public UltraGridState StateDisallowed { get => (UltraGridState)StateDisallowedValue; set => StateDisallowedValue = (long)value; }
    }
}
