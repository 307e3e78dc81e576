// Stand-in for the outside grid-toolkit library (Infragistics.Win.UltraWinGrid; not served by any registry): written from this program's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using Infragistics.Shared;

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>One row: a list object of its band's data, with cells, child rows and its look.</summary>
    public class UltraGridRow : SubObjectBase
    {
        private Appearance _app, _selectorApp;
        private CellsCollection _cells;
        private bool _hidden, _expanded;
        private Dictionary<UltraGridBand, RowsCollection> _children;
        internal UltraGridRow(RowsCollection parentCollection, object listObject, int listIndex) { ParentCollection = parentCollection; ListObject = listObject; ListIndex = listIndex; }
        public RowsCollection ParentCollection { get; internal set; }
        public UltraGridBand Band => ParentCollection?.Band;
        public UltraGridRow ParentRow => ParentCollection?.ParentRow;
        public UltraGridLayout Layout => Band?.Layout;
        public object ListObject { get; internal set; }
        public int ListIndex { get; internal set; }
        public int Index => ParentCollection?.IndexOf(this) ?? -1;
        public int VisibleIndex => Layout?.Grid?.View?.IndexOfRow(this) ?? -1;
        public CellsCollection Cells => _cells ?? (_cells = new CellsCollection(this));
        public virtual bool IsGroupByRow => false;
        public bool IsDataRow => !IsGroupByRow && !IsAddRow;
        public bool IsAddRow { get; internal set; }
        /// <summary>
        /// These four flags are fixed to false in this stub, so no row ever counts as a template
        /// add row, filter row or summary row. In Infragistics they are true for those special
        /// rows.
        /// </summary>
        public bool IsTemplateAddRow => false;
        public bool IsUnmodifiedTemplateAddRow => false;
        public bool IsFilterRow => false;
        public bool IsSummaryRow => false;
        public bool IsFilteredOut => Band != null && !Band.ColumnFilters.MeetsCriteria(this);
        public bool IsActiveRow => Layout?.Grid?.ActiveRow == this;
        public bool IsAlternate => Index % 2 == 1;
        public bool IsDeleted { get; internal set; }
        public bool Hidden { get => _hidden; set { _hidden = value; Layout?.Grid?.RefreshView(); } }
        public bool HiddenResolved => _hidden || IsFilteredOut;
        public bool Selected
        {
            get => Layout?.Grid?.Selected.Rows.Contains(this) ?? false;
            set { var g = Layout?.Grid; if (g == null) return; if (value) g.Selected.Rows.Add(this); else g.Selected.Rows.Remove(this); }
        }
        public bool Activated { get => IsActiveRow; set { if (value && Layout?.Grid != null) Layout.Grid.ActiveRow = this; } }
        public Activation Activation { get; set; }
        public bool Expanded { get => _expanded; set { _expanded = value; Layout?.Grid?.RefreshView(); } }
        public bool IsExpanded => _expanded;
        public bool IsExpandable => ChildBands.Count > 0;
        public bool HasExpansionIndicator => IsExpandable;
        public ShowExpansionIndicator ExpansionIndicator { get; set; }
        public int Height { get; set; } = 20;
        public bool DataChanged { get; internal set; }
        public string Description { get; set; }
        public string ToolTipText { get; set; }
        public bool Fixed { get; set; }
        public AppearanceBase Appearance { get => _app ?? (_app = new Appearance()); set => _app = value as Appearance; }
        public AppearanceBase RowSelectorAppearance { get => _selectorApp ?? (_selectorApp = new Appearance()); set => _selectorApp = value as Appearance; }
        public AppearanceBase CellAppearance => Appearance;
        internal bool HasAppearance => _app != null;
        public ChildBandsCollection ChildBands => new ChildBandsCollection(this);
        public bool Activate() { var g = Layout?.Grid; if (g == null) return false; g.ActiveRow = this; return g.ActiveRow == this; }
        public bool Update() => Layout?.Grid?.CommitRow(this) ?? true;
        public void CancelUpdate() { (ListObject as IEditableObject)?.CancelEdit(); DataChanged = false; Refresh(); }
        public bool Delete() => Delete(true);
        public bool Delete(bool displayPrompt) => Layout?.Grid?.DeleteRows(new[] { this }, displayPrompt) ?? false;
        public void Refresh() => Refresh(RefreshRow.RefireInitializeRow);
        public void Refresh(RefreshRow action) { if (action == RefreshRow.FireInitializeRow || action == RefreshRow.RefireInitializeRow) Layout?.Grid?.FireInitializeRow(this, true); Layout?.Grid?.View?.InvalidateRowOf(this); }
        /// <summary>
        /// In this stub refreshChildRows is ignored and only this row is refreshed. Infragistics
        /// also refreshes the child rows when it is true.
        /// </summary>
        public void Refresh(RefreshRow action, bool refreshChildRows) => Refresh(action);
        public void ExpandAncestors() { for (var p = ParentRow; p != null; p = p.ParentRow) p.Expanded = true; }
        public UIElement GetUIElement() => Layout?.Grid?.View?.RowElement(this);
        public UIElement GetUIElement(RowScrollRegion rsr) => GetUIElement();
        public bool InInitializeRowEvent { get; internal set; }
        public UltraGridRowEditTemplate RowEditTemplate { get; set; }
        public UltraGridRowEditTemplate RowEditTemplateResolved => RowEditTemplate;
        public void ExpandAll() { Expanded = true; foreach (var rc in ChildRowCollections) rc.ExpandAll(true); }
        public void CollapseAll() { Expanded = false; foreach (var rc in ChildRowCollections) rc.CollapseAll(true); }
        public bool HasChild() => HasChild(null);
        public bool HasChild(UltraGridBand band) => ChildRowCollections.Any(rc => (band == null || rc.Band == band) && rc.Count > 0);
        public bool HasChild(bool deepCheck) => HasChild(null);
        public bool HasParent() => ParentRow != null;
        public bool HasParent(UltraGridBand band) { for (var p = ParentRow; p != null; p = p.ParentRow) if (band == null || p.Band == band) return true; return false; }
        public bool HasNextSibling() => HasNextSibling(false);
        /// <summary>
        /// In this stub spanBands is ignored and only this row's own collection is checked. In
        /// Infragistics, passing true also looks at rows of sibling bands.
        /// </summary>
        public bool HasNextSibling(bool spanBands) => ParentCollection != null && Index < ParentCollection.Count - 1;
        public bool HasPrevSibling() => Index > 0;
        public bool HasPrevSibling(bool spanBands) => Index > 0;
        public UltraGridRow GetSibling(SiblingRow which) => GetSibling(which, false);
        public UltraGridRow GetSibling(SiblingRow which, bool spanBands) => GetSibling(which, spanBands, false);
        public UltraGridRow GetSibling(SiblingRow which, bool spanBands, bool includeHidden)
        {
            var pc = ParentCollection; if (pc == null) return null;
            var rows = pc.Cast<UltraGridRow>().Where(r => includeHidden || !r.HiddenResolved).ToList();
            int i = rows.IndexOf(this);
            switch (which)
            {
                case SiblingRow.First: return rows.FirstOrDefault();
                case SiblingRow.Last: return rows.LastOrDefault();
                case SiblingRow.Next: return i >= 0 && i + 1 < rows.Count ? rows[i + 1] : null;
                case SiblingRow.Previous: return i > 0 ? rows[i - 1] : null;
                default: return null;
            }
        }
        public UltraGridRow GetChild(ChildRow which) => GetChild(which, null);
        public UltraGridRow GetChild(ChildRow which, UltraGridBand band)
        {
            var rc = ChildRowCollections.FirstOrDefault(c => band == null || c.Band == band);
            if (rc == null || rc.Count == 0) return null;
            return which == ChildRow.Last ? rc[rc.Count - 1] : rc[0];
        }
        public UltraGridRow ParentRowOf(UltraGridBand band) { for (var p = ParentRow; p != null; p = p.ParentRow) if (p.Band == band) return p; return null; }
        public object GetCellValue(UltraGridColumn column) => Cells[column].Value;
        public object GetCellValue(string key) => Cells[key].Value;
        public string GetCellText(UltraGridColumn column) => Cells[column].Text;
        public void SetCellValue(UltraGridColumn column, object value) => Cells[column].Value = value;
        public bool IsStillValid => !IsDeleted;
        public override string ToString() => ListObject?.ToString() ?? base.ToString();
        public UltraGridRow GetRowAtVisibleIndexOffset(int offset) => Layout?.Grid?.View?.RowAt(VisibleIndex + offset);
        internal IEnumerable<RowsCollection> ChildRowCollections
        {
            get
            {
                if (Layout == null || Band == null) yield break;
                foreach (UltraGridBand b in Layout.Bands)
                    if (b.ParentBand == Band && b.ParentPropertyDescriptor != null) yield return ChildRows(b);
            }
        }
        internal RowsCollection ChildRows(UltraGridBand band)
        {
            if (_children == null) _children = new Dictionary<UltraGridBand, RowsCollection>();
            if (!_children.TryGetValue(band, out var rc))
            {
                IList list = null;
                try { list = ListBindingHelperEx.AsList(band.ParentPropertyDescriptor.GetValue(ListObject)); } catch { }
                _children[band] = rc = new RowsCollection(band, this, list);
            }
            return rc;
        }
        internal void ResetChildren() => _children = null;
    }

    public class UltraGridChildBand
    {
        internal UltraGridChildBand(UltraGridRow row, UltraGridBand band) { ParentRow = row; Band = band; }
        public UltraGridRow ParentRow { get; }
        public UltraGridBand Band { get; }
        public string Key => Band.Key;
        public RowsCollection Rows => ParentRow.ChildRows(Band);
        public bool Expanded { get => ParentRow.Expanded; set => ParentRow.Expanded = value; }
    }
    public class ChildBandsCollection : IEnumerable<UltraGridChildBand>, IEnumerable
    {
        private readonly List<UltraGridChildBand> _list;
        internal ChildBandsCollection(UltraGridRow row) { _list = row.ChildRowCollections.Select(rc => new UltraGridChildBand(row, rc.Band)).ToList(); }
        public int Count => _list.Count;
        public UltraGridChildBand this[int index] => _list[index];
        public UltraGridChildBand this[string key] => _list.FirstOrDefault(c => c.Key == key);
        public UltraGridChildBand this[UltraGridBand band] => _list.FirstOrDefault(c => c.Band == band);
        public bool Exists(string key) => _list.Any(c => c.Key == key);
        public UltraGridChildBand FirstRow => _list.FirstOrDefault();
        public IEnumerator<UltraGridChildBand> GetEnumerator() => _list.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _list.GetEnumerator();
    }

    /// <summary>A row that heads a group of rows with the same group-by value.</summary>
    public class UltraGridGroupByRow : UltraGridRow
    {
        internal UltraGridGroupByRow(RowsCollection parent, UltraGridColumn column, object value, RowsCollection rows) : base(parent, null, -1) { Column = column; Value = value; Rows = rows; }
        public override bool IsGroupByRow => true;
        public UltraGridColumn Column { get; }
        public object Value { get; }
        public RowsCollection Rows { get; }
        public string ValueAsDisplayText => Value?.ToString() ?? string.Empty;
    }

    /// <summary>One cell: reads and writes the row's list object through the column's property.</summary>
    public class UltraGridCell : SubObjectBase
    {
        private Appearance _app, _buttonApp;
        internal object UnboundValue;
        internal UltraGridCell(UltraGridRow row, UltraGridColumn column) { Row = row; Column = column; }
        public UltraGridRow Row { get; }
        public UltraGridColumn Column { get; }
        public UltraGridBand Band => Column.Band;
        public Activation Activation { get; set; }
        public Activation ActivationResolved => Activation != Activation.AllowEdit ? Activation : Row.Activation != Activation.AllowEdit ? Row.Activation : Column.CellActivation;
        public AppearanceBase Appearance { get => _app ?? (_app = new Appearance()); set => _app = value as Appearance; }
        public AppearanceBase ButtonAppearance { get => _buttonApp ?? (_buttonApp = new Appearance()); set => _buttonApp = value as Appearance; }
        internal bool HasAppearance => _app != null;
        public bool Hidden { get; set; }
        public string ToolTipText { get; set; }
        public IValueList ValueList { get; set; }
        public IValueList ValueListResolved => ValueList ?? Column.ValueList;
        public EmbeddableEditorBase Editor { get; set; }
        public EmbeddableEditorBase EditorResolved => Editor ?? Column.Editor;
        public System.Windows.Forms.Control EditorComponent { get; set; }
        public System.Windows.Forms.Control EditorComponentResolved => EditorComponent ?? Column.EditorComponent;
        public ColumnStyle Style { get; set; }
        public ColumnStyle StyleResolved => Style != ColumnStyle.Default ? Style : Column.Style;
        public bool DataChanged { get; internal set; }
        public bool IsActiveCell => Column.Layout?.Grid?.ActiveCell == this;
        public bool IsInEditMode => IsActiveCell && (Column.Layout?.Grid?.IsInEditMode ?? false);
        public bool Activated => IsActiveCell;
        public bool Selected { get; set; }
        public bool IsFilterRowCell => false;
        public bool IsDataCell => Row.IsDataRow;
        public bool DroppedDown => IsInEditMode && (Column.Layout?.Grid?.View?.IsDroppedDown ?? false);
        public bool IgnoreRowColActivation { get; set; }
        public DefaultableBoolean TabStop { get; set; }
        public void ResolveAppearance(ref AppearanceData appData, AppearancePropFlags flags)
        {
            if (_app != null) _app.MergeData(ref appData, ref flags);
            if (Column.HasCellAppearance) Column.CellAppearance.MergeData(ref appData, ref flags);
            if (Row.HasAppearance) Row.Appearance.MergeData(ref appData, ref flags);
            Column.Band?.Override.GetAppIfSet("CellAppearance")?.MergeData(ref appData, ref flags);
            Column.Layout?.Override.GetAppIfSet("CellAppearance")?.MergeData(ref appData, ref flags);
        }
        public bool IsDisabled => ActivationResolved == Activation.Disabled;
        public object OriginalValue { get; internal set; }
        /// <summary>
        /// In this stub SelText is always an empty string, even while the cell is being edited. In
        /// Infragistics it returns the text selected in the cell's editor.
        /// </summary>
        public string SelText => string.Empty;
        public int SelStart { get; set; }
        public int SelLength { get; set; }

        /// <summary>The data value (DBNull for empty database values).</summary>
        public object Value
        {
            get
            {
                var pd = Column.PropertyDescriptorInternal;
                if (pd == null || Row.ListObject == null) return UnboundValue ?? Column.DefaultCellValue;
                try { return pd.GetValue(Row.ListObject); } catch (Exception) { return null; }
            }
            set { Column.Layout?.Grid?.SetCellValue(this, value, true); }
        }
        internal void StoreValue(object value)
        {
            var pd = Column.PropertyDescriptorInternal;
            if (pd == null || Row.ListObject == null) { UnboundValue = value; return; }
            var t = pd.PropertyType;
            if (value == null || value == DBNull.Value || (value is string s && s.Length == 0 && t != typeof(string)))
                value = Row.ListObject is DataRowView ? DBNull.Value : (object)null;
            else if (!t.IsInstanceOfType(value))
            {
                var nt = System.Nullable.GetUnderlyingType(t) ?? t;
                try { value = nt.IsEnum ? Enum.Parse(nt, value.ToString()) : Convert.ChangeType(value, nt); } catch { }
            }
            if (value == null && t.IsValueType && System.Nullable.GetUnderlyingType(t) == null) value = Activator.CreateInstance(t);
            pd.SetValue(Row.ListObject, value);
        }
        /// <summary>The value as shown: through the value list, the data filter and the column format.</summary>
        public string Text
        {
            get
            {
                var v = Value;
                var vl = ValueListResolved;
                if (vl != null) { int i = -1; var t = vl.GetText(v, ref i); if (t != null) return t; }
                var ed = EditorResolved;
                if (ed?.DataFilter != null) v = ed.FilterValue(ConversionDirection.EditorToDisplay, v, typeof(string), this);
                if (v == null || v == DBNull.Value) return Column.NullText ?? Column.Layout?.Override.NullText ?? string.Empty;
                if (!string.IsNullOrEmpty(Column.Format) && v is IFormattable f) return f.ToString(Column.Format, Column.FormatInfo);
                return v.ToString();
            }
        }
        /// <summary>
        /// In this stub maskMode is ignored and the plain Text is returned. Infragistics formats
        /// the text according to the given mask mode.
        /// </summary>
        public string GetText(Infragistics.Win.UltraWinMaskedEdit.MaskMode maskMode) => Text;
        public bool Activate() { var g = Column.Layout?.Grid; if (g == null) return false; g.ActiveCell = this; return g.ActiveCell == this; }
        public void Refresh() => Row.Refresh(RefreshRow.RepaintRow);
        /// <summary>
        /// CancelUpdate does nothing in this stub, so an edited value stays in the list object. In
        /// Infragistics it restores the cell's original value.
        /// </summary>
        public void CancelUpdate() { }
        /// <summary>
        /// In this stub the undo flag is ignored, so the value is only stored through Value.
        /// </summary>
        public void SetValue(object value, bool storeInUndoStatck) => Value = value;
        /// <summary>
        /// SelectAll does nothing in this stub. In Infragistics it selects all text in the cell's
        /// editor during edit mode.
        /// </summary>
        public void SelectAll() { }
        public bool CanEnterEditMode => ActivationResolved == Activation.AllowEdit;
        public UIElement GetUIElement() => Column.Layout?.Grid?.View?.CellElement(this);
        public UIElement GetUIElement(RowScrollRegion rsr, ColScrollRegion csr) => GetUIElement();
        public override string ToString() => Text;
    }


    public class CellsCollection : KeyedSubObjectsCollectionBase, IEnumerable<UltraGridCell>
    {
        private readonly UltraGridRow _row;
        private readonly Dictionary<UltraGridColumn, UltraGridCell> _cells = new Dictionary<UltraGridColumn, UltraGridCell>();
        internal CellsCollection(UltraGridRow row) { _row = row; }
        public UltraGridCell this[UltraGridColumn column] { get { if (!_cells.TryGetValue(column, out var c)) _cells[column] = c = new UltraGridCell(_row, column); return c; } }
        public UltraGridCell this[string key] => this[_row.Band.Columns[key]];
        public UltraGridCell this[int index] => this[_row.Band.Columns[index]];
        public new int Count => _row.Band?.Columns.Count ?? 0;
        public override bool Exists(string key) => _row.Band != null && _row.Band.Columns.Exists(key);
        public new int IndexOf(string key) => _row.Band?.Columns.IndexOf(key) ?? -1;
        public bool HasCell(UltraGridColumn column) => _cells.ContainsKey(column);
        public bool HasCell(string key) => Exists(key) && _cells.ContainsKey(_row.Band.Columns[key]);
        public new IEnumerator<UltraGridCell> GetEnumerator() => (_row.Band == null ? Enumerable.Empty<UltraGridCell>() : _row.Band.Columns.Cast<UltraGridColumn>().Select(c => this[c])).GetEnumerator();
    }

    /// <summary>The rows of one band under one parent row (or the root rows), in sort order.</summary>
    public class RowsCollection : IEnumerable<UltraGridRow>, ICollection
    {
        bool ICollection.IsSynchronized => false;
        object ICollection.SyncRoot => this;
        public void CopyTo(Array array, int index) => ((ICollection)_rows).CopyTo(array, index);
        private List<UltraGridRow> _rows = new List<UltraGridRow>();
        private readonly Dictionary<object, UltraGridRow> _byObject = new Dictionary<object, UltraGridRow>(new ListObjectComparer());
        internal IList List;
        internal RowsCollection(UltraGridBand band, UltraGridRow parentRow, IList list) { Band = band; ParentRow = parentRow; List = list; Sync(); }
        public UltraGridBand Band { get; }
        public UltraGridRow ParentRow { get; }
        public int Count => _rows.Count;
        public UltraGridRow this[int index] => _rows[index];
        /// <summary>
        /// In this stub IsGroupByRows is always false, and TemplateAddRow and FilterRow are always
        /// null. In Infragistics they reflect group-by rows, the template add row and the filter
        /// row when the layout uses them.
        /// </summary>
        public bool IsGroupByRows => false;
        public int FilteredInRowCount => _rows.Count(r => !r.IsFilteredOut);
        public int FilteredOutRowCount => _rows.Count(r => r.IsFilteredOut);
        public int VisibleRowCount => _rows.Count(r => !r.HiddenResolved);
        public int FilteredInNonGroupByRowCount => FilteredInRowCount;
        public ColumnFiltersCollection ColumnFilters => Band.ColumnFilters;
        public SummaryValuesCollection SummaryValues => new SummaryValuesCollection(this);
        public UltraGridRow TemplateAddRow => null;
        public UltraGridRow FilterRow => null;
        public int IndexOf(UltraGridRow row) => _rows.IndexOf(row);
        public int IndexOf(object listObject) => _rows.FindIndex(r => Equals(r.ListObject, listObject));
        public bool Contains(UltraGridRow row) => _rows.Contains(row);
        public UltraGridRow GetRowWithListIndex(int listIndex) => _rows.FirstOrDefault(r => r.ListIndex == listIndex);
        /// <summary>
        /// In this stub createIfNotExist is ignored, and a list index without a row gives null.
        /// Infragistics creates the row when it is asked to.
        /// </summary>
        public UltraGridRow GetRowWithListIndex(int listIndex, bool createIfNotExist) => GetRowWithListIndex(listIndex);
        public UltraGridRow GetRowAtVisibleIndex(int visibleIndex) => _rows.Where(r => !r.HiddenResolved).ElementAtOrDefault(visibleIndex);
        public UltraGridRow GetRowAtVisibleIndexOffset(UltraGridRow row, int offset) => GetRowAtVisibleIndex(_rows.Where(r => !r.HiddenResolved).ToList().IndexOf(row) + offset);
        public UltraGridRow[] GetFilteredInNonGroupByRows() => _rows.Where(r => !r.IsFilteredOut && !r.IsGroupByRow).ToArray();
        public UltraGridRow[] GetFilteredOutNonGroupByRows() => _rows.Where(r => r.IsFilteredOut && !r.IsGroupByRow).ToArray();
        public UltraGridRow[] GetAllNonGroupByRows() => _rows.Where(r => !r.IsGroupByRow).ToArray();
        public IEnumerable<UltraGridRow> GetRowEnumerator(GridRowType rowTypes) => GetRowEnumerator(rowTypes, null, null);
        /// <summary>
        /// In this stub rowTypes is ignored: data rows and group-by rows are yielded alike.
        /// Infragistics filters the rows by the requested GridRowType flags.
        /// </summary>
        public IEnumerable<UltraGridRow> GetRowEnumerator(GridRowType rowTypes, UltraGridBand lowestBand, UltraGridBand highestBand)
        {
            foreach (var r in _rows.ToList())
            {
                if (lowestBand == null || r.Band == lowestBand || highestBand == null) yield return r;
                if (lowestBand != null && lowestBand != Band) foreach (var rc in r.ChildRowCollections) foreach (var cr in rc.GetRowEnumerator(rowTypes, lowestBand, highestBand)) yield return cr;
            }
        }
        public UltraGridRow[] All { get => _rows.ToArray(); }
        public void ExpandAll(bool recursive) { foreach (var r in _rows) { r.Expanded = true; if (recursive) foreach (var rc in r.ChildRowCollections) rc.ExpandAll(true); } }
        public void CollapseAll(bool recursive) { foreach (var r in _rows) { r.Expanded = false; if (recursive) foreach (var rc in r.ChildRowCollections) rc.CollapseAll(true); } }
        public void Refresh(RefreshRow action) => Refresh(action, false);
        public void Refresh(RefreshRow action, bool refreshChildren, bool recursive) => Refresh(action, refreshChildren);
        public void Refresh(RefreshRow action, bool refreshChildren)
        {
            if (action == RefreshRow.ReloadData) { Band?.Layout?.Grid?.RefreshRows(true); return; }
            foreach (var r in _rows) r.Refresh(action);
        }
        public void RefreshSort() => Band?.Layout?.Grid?.RefreshRows(false);
        /// <summary>
        /// Both methods are empty in this stub. Here sorting happens in Sync and Sort, and
        /// IsFilteredOut checks the filter criteria each time it is read.
        /// </summary>
        public void EnsureFiltersEvaluated() { }
        public void EnsureSortedAndFiltered() { }
        public bool Exists(UltraGridRow row) => _rows.Contains(row);
        public bool AddRowModifiedByUser { get; set; }
        public void Move(UltraGridRow row, int newIndex) { if (_rows.Remove(row)) { _rows.Insert(Math.Max(0, Math.Min(newIndex, _rows.Count)), row); Band?.Layout?.Grid?.RefreshView(); } }
        public UltraGridRow Last => _rows.LastOrDefault();
        public UltraGridRow First => _rows.FirstOrDefault();

        /// <summary>Brings the rows in line with the list: keeps row objects of list items still there, then sorts.</summary>
        internal void Sync()
        {
            var newRows = new List<UltraGridRow>();
            if (List != null)
                for (int i = 0; i < List.Count; i++)
                {
                    var o = List[i];
                    var key = o is DataRowView drv ? drv.Row : o ?? (object)i;
                    if (!_byObject.TryGetValue(key, out var r)) { r = new UltraGridRow(this, o, i); _byObject[key] = r; }
                    r.ListIndex = i; r.ListObject = o; r.ParentCollection = this;
                    newRows.Add(r);
                }
            var keep = new HashSet<UltraGridRow>(newRows);
            foreach (var k in _byObject.Where(p => !keep.Contains(p.Value)).Select(p => p.Key).ToList()) { _byObject[k].IsDeleted = true; _byObject.Remove(k); }
            _rows = newRows;
            Sort();
        }
        internal List<UltraGridRow> NewRowsSince(HashSet<UltraGridRow> known) => _rows.Where(r => !known.Contains(r)).ToList();
        internal void Sort()
        {
            if (Band == null || Band.SortedColumns.Count == 0) return;
            var sorted = Band.SortedColumns.ToList();
            var grid = Band.Layout?.Grid;
            Comparison<UltraGridRow> cmp = (a, b) =>
            {
                foreach (var c in sorted)
                {
                    int r;
                    var ca = a.Cells[c]; var cb = b.Cells[c];
                    if (c.SortComparer != null) r = c.SortComparer.Compare(ca, cb);
                    else
                    {
                        object va = ca.Value, vb = cb.Value;
                        if (c.ValueList != null) { va = ca.Text; vb = cb.Text; }
                        bool na = va == null || va == DBNull.Value, nb = vb == null || vb == DBNull.Value;
                        r = na && nb ? 0 : na ? -1 : nb ? 1 : va is IComparable x && va.GetType() == vb.GetType() ? x.CompareTo(vb) : string.Compare(va.ToString(), vb.ToString(), StringComparison.CurrentCultureIgnoreCase);
                    }
                    if (c.SortIndicator == SortIndicator.Descending) r = -r;
                    if (r != 0) return r;
                }
                return a.ListIndex.CompareTo(b.ListIndex);
            };
            _rows.Sort(cmp);
        }
        public IEnumerator<UltraGridRow> GetEnumerator() => _rows.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Matches list objects by identity (values by equality), so equal-looking items stay separate rows.</summary>
    internal class ListObjectComparer : IEqualityComparer<object>
    {
        public new bool Equals(object a, object b) => a != null && a.GetType().IsValueType ? a.Equals(b) : ReferenceEquals(a, b);
        public int GetHashCode(object o) => o != null && o.GetType().IsValueType ? o.GetHashCode() : System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o);
    }

    [Flags] public enum GridRowType { DataRow = 1, GroupByRow = 2, All = 3 }

    internal static class ListBindingHelperEx
    {
        public static IList AsList(object o)
        {
            if (o == null) return null;
            if (o is IListSource ls) return ls.GetList();
            if (o is IList l) return l;
            if (o is IEnumerable e && !(o is string)) return e.Cast<object>().ToList();
            return null;
        }
    }

    // ---- selection ----
    public class SelectedRowsCollection : IEnumerable<UltraGridRow>, ICollection
    {
        bool ICollection.IsSynchronized => false;
        object ICollection.SyncRoot => this;
        public void CopyTo(Array array, int index) => ((ICollection)List).CopyTo(array, index);
        internal readonly List<UltraGridRow> List = new List<UltraGridRow>();
        internal UltraGridBase Grid;
        public int Count => List.Count;
        public UltraGridRow this[int index] => List[index];
        public void Add(UltraGridRow row) { if (!List.Contains(row)) { List.Add(row); Grid?.OnSelectionModelChanged(); } }
        public void AddRange(UltraGridRow[] rows) => AddRange(rows, false, false);
        public void AddRange(UltraGridRow[] rows, bool ensureRowsOrdered, bool clearExistingSelection)
        {
            if (clearExistingSelection) List.Clear();
            foreach (var r in rows) if (!List.Contains(r)) List.Add(r);
            if (ensureRowsOrdered) Sort();
            Grid?.OnSelectionModelChanged();
        }
        public void Remove(UltraGridRow row) { if (List.Remove(row)) Grid?.OnSelectionModelChanged(); }
        public void Clear() { if (List.Count > 0) { List.Clear(); Grid?.OnSelectionModelChanged(); } }
        public bool Contains(UltraGridRow row) => List.Contains(row);
        public int IndexOf(UltraGridRow row) => List.IndexOf(row);
        public UltraGridRow[] All => List.ToArray();
        public void Sort() => List.Sort((a, b) => a.VisibleIndex.CompareTo(b.VisibleIndex));
        public IEnumerator<UltraGridRow> GetEnumerator() => List.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
    public class SelectedCellsCollection : List<UltraGridCell> { public UltraGridCell[] All => ToArray(); }
    public class SelectedColsCollection : List<ColumnHeader> { public ColumnHeader[] All => ToArray(); }
    public class Selected
    {
        internal Selected(UltraGridBase grid) { Rows.Grid = grid; }
        public Selected() { }
        public SelectedRowsCollection Rows { get; } = new SelectedRowsCollection();
        public SelectedCellsCollection Cells { get; } = new SelectedCellsCollection();
        public SelectedColsCollection Columns { get; } = new SelectedColsCollection();
    }
}

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>A form-like editor for one row (shown only when the program shows it).</summary>
    public class UltraGridRowEditTemplate : System.Windows.Forms.Panel
    {
        public bool IsShown => Visible && Parent != null;
        public UltraGridRow Row { get; internal set; }
    }
}
