// Stand-in for the outside grid-toolkit library (Infragistics.Win.UltraWinGrid; not served by any registry): written from this program's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Infragistics.Shared;

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>One level of the data: its columns, sort, summaries and filters.</summary>
    public class UltraGridBand : KeyedSubObjectBase
    {
        private Appearance _headerApp;
        public UltraGridBand(string key, int parentIndex) { Key = key; ParentIndex = parentIndex; Columns = new ColumnsCollection(this); SortedColumns = new SortedColumnsCollection(this); Summaries = new SummarySettingsCollection(this); ColumnFilters = new ColumnFiltersCollection(this); }
        public UltraGridBand(bool unused) : this("", -1) { }
        internal int ParentIndex;
        internal PropertyDescriptor ParentPropertyDescriptor;
        public UltraGridLayout Layout { get; internal set; }
        public int Index => Layout?.Bands.IndexOf(this) ?? 0;
        public UltraGridBand ParentBand => ParentIndex >= 0 && Layout != null && ParentIndex < Layout.Bands.Count ? Layout.Bands[ParentIndex] : null;
        public UltraGridColumn ParentColumn => ParentBand?.Columns.All.Cast<UltraGridColumn>().FirstOrDefault(c => c.IsChaptered && c.Key == Key);
        public ColumnsCollection Columns { get; }
        public SortedColumnsCollection SortedColumns { get; }
        public SummarySettingsCollection Summaries { get; }
        public ColumnFiltersCollection ColumnFilters { get; }
        public UltraGridOverride Override { get; } = new UltraGridOverride();
        public BandHeader Header { get; } = new BandHeader();
        public GroupsCollection Groups { get; } = new GroupsCollection();
        public bool Hidden { get; set; }
        public bool HeaderVisible { get; set; }
        public bool ColHeadersVisible { get; set; } = true;
        public DefaultableBoolean CardView { get; set; }
        public bool GroupHeadersVisible { get; set; }
        public int Indentation { get; set; }
        public RowLayoutStyle RowLayoutStyle { get; set; }
        public bool UseRowLayout { get; set; }
        public AppearanceBase HeaderAppearance { get => _headerApp ?? (_headerApp = new Appearance()); set => _headerApp = value as Appearance; }
        public string SummaryFooterCaption { get; set; }
        public int ColHeaderLines { get; set; } = 1;
        public bool Expandable { get; set; } = true;
        public string ListKey => Key;
        public UltraGridColumn AddColumn(string key) => Columns.Add(key);
        public UltraGridColumn AddColumn(string key, string caption) => Columns.Add(key, caption);
        public UltraGridRow AddNew() => Layout?.Grid?.AddNewRow(this);
        public void PerformAutoResizeColumns(bool sizeHiddenColumns, PerformAutoSizeType autoSizeType) { foreach (UltraGridColumn c in Columns) if (sizeHiddenColumns || !c.Hidden) c.PerformAutoResize(autoSizeType); }
        public void ClearGroupByColumns() { foreach (var c in SortedColumns.Cast<UltraGridColumn>().Where(x => x.IsGroupByColumn).ToList()) SortedColumns.Remove(c); }
        public bool IsDescendantOfBand(UltraGridBand band) { for (var b = ParentBand; b != null; b = b.ParentBand) if (b == band) return true; return false; }
        /// <summary>
        /// Both arguments are ignored. The first column by VisiblePosition among those not hidden
        /// is returned, and chaptered columns are not skipped.
        /// </summary>
        public UltraGridColumn GetFirstVisibleCol(ColScrollRegion csr, bool includeHiddenCols) => Columns.All.Cast<UltraGridColumn>().Where(c => !c.Hidden).OrderBy(c => c.Header.VisiblePosition).FirstOrDefault();
        public bool HiddenResolved => Hidden || (ParentBand?.HiddenResolved ?? false);
        public bool HasChildBands => Layout != null && Layout.Bands.Cast<UltraGridBand>().Any(b => b.ParentBand == this);
        public int GetExtent() => Columns.All.Cast<UltraGridColumn>().Where(c => !c.Hidden).Sum(c => c.Width);
        public void ResetColumnFilters() { ColumnFilters.ClearAllFilters(); }
        public bool AutoPreviewEnabled { get; set; }
        public CardSettings CardSettings { get; } = new CardSettings();
        public ExcludeFromColumnChooser ExcludeFromColumnChooser { get; set; }
        public int IndentationGroupByRow { get; set; }
        public int RowSelectorWidthResolved => Layout?.Grid?.View?.RowHeadersWidth ?? 22;
        public IEnumerable GetRowEnumerator(GridRowType rowTypes) => GetRowEnumerator(rowTypes, null, null);
        public IEnumerable GetRowEnumerator(GridRowType rowTypes, RowsCollection rows, object dummy)
        {
            var root = Layout?.Grid?.Rows;
            if (root == null) yield break;
            foreach (var r in root.GetRowEnumerator(rowTypes, this, null)) if (r.Band == this) yield return r;
        }
    }

    public class BandHeader : SubObjectBase
    {
        private Appearance _app;
        public string Caption { get; set; }
        public AppearanceBase Appearance { get => _app ?? (_app = new Appearance()); set => _app = value as Appearance; }
        public string ToolTipText { get; set; }
    }
    public class GroupsCollection : List<UltraGridGroup> { public UltraGridGroup Add(string key) { var g = new UltraGridGroup { Key = key }; Add(g); return g; } }
    public class UltraGridGroup : KeyedSubObjectBase { public HeaderBase Header { get; } = new GroupHeader(); }
    public class GroupHeader : HeaderBase { }

    /// <summary>The bands of a layout.</summary>
    public class BandsCollection : KeyedSubObjectsCollectionBase, IEnumerable<UltraGridBand>
    {
        private readonly UltraGridLayout _layout;
        internal BandsCollection(UltraGridLayout layout) { _layout = layout; }
        public UltraGridBand this[int index] => (UltraGridBand)GetItem(index);
        public UltraGridBand this[string key] => (UltraGridBand)GetItem(key);
        public UltraGridLayout Layout => _layout;
        public void Add(UltraGridBand band) { band.Layout = _layout; InternalAdd(band); }
        internal void Clear() => InternalClear();
        IEnumerator<UltraGridBand> IEnumerable<UltraGridBand>.GetEnumerator() => GetEnumerator();
        public new BandEnumerator GetEnumerator() => new BandEnumerator(List.Cast<UltraGridBand>().ToList());
    }

    /// <summary>Column header: caption, position, appearance.</summary>
    public class HeaderBase : SubObjectBase
    {
        private Appearance _app;
        private string _caption;
        public virtual string Caption { get => _caption; set => _caption = value; }
        public virtual string Text => Caption;
        public int VisiblePosition { get; set; }
        public string ToolTipText { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Fixed { get; set; }
        public FixedHeaderIndicator FixedHeaderIndicator { get; set; }
        public AppearanceBase Appearance { get => _app ?? (_app = new Appearance()); set => _app = value as Appearance; }
        public bool HasAppearance => _app != null;
        public int Height { get; set; } = 20;
        public Point Location => Point.Empty;
        public UltraGridBand Band { get; internal set; }
        public UltraGridColumn Column { get; internal set; }
        public int GetIndex() => VisiblePosition;
        public bool Selected { get; set; }
        public void Activate() { }
    }
    public class ColumnHeader : HeaderBase
    {
        public override string Caption { get => base.Caption ?? Column?.Key; set => base.Caption = value; }
    }
    public class UltraGridColumnHeader : ColumnHeader { }

    public class RowLayoutColumnInfo : SubObjectBase
    {
        public int OriginX { get; set; }
        public int OriginY { get; set; }
        public int SpanX { get; set; } = 1;
        public int SpanY { get; set; } = 1;
        public Size PreferredCellSize { get; set; }
        public Size PreferredLabelSize { get; set; }
        public LabelPosition LabelPosition { get; set; }
        public Size MinimumCellSize { get; set; }
        public Size MinimumLabelSize { get; set; }
        public RowLayoutSizing AllowCellSizing { get; set; }
        public RowLayoutSizing AllowLabelSizing { get; set; }
        public string ParentGroupKey { get; set; }
        public int WeightX { get; set; }
        public int WeightY { get; set; }
        public void Initialize(int originX, int originY, int spanX, int spanY) { OriginX = originX; OriginY = originY; SpanX = spanX; SpanY = spanY; }
    }

    /// <summary>One column of a band: bound to a data property or unbound, with its look and editing rules.</summary>
    public class UltraGridColumn : KeyedSubObjectBase
    {
        private Appearance _cellApp, _cellButtonApp, _mergedApp;
        private SortIndicator _sort;
        private bool _hidden;
        private int _width = 100;
        public UltraGridColumn(string key) { Key = key; Header = new ColumnHeader { Column = this }; }
        public UltraGridColumn(string key, int visiblePosition) : this(key) { Header.VisiblePosition = visiblePosition; }
        public UltraGridColumn(string key, int visiblePosition, bool isBound) : this(key) { Header.VisiblePosition = visiblePosition; IsBound = isBound; }
        public UltraGridColumn(string key, int visiblePosition, int bandIndex) : this(key) { Header.VisiblePosition = visiblePosition; }
        public UltraGridColumn(string key, int visiblePosition, int bandIndex, string parentKey) : this(key) { Header.VisiblePosition = visiblePosition; }
        public UltraGridColumn(string key, int visiblePosition, object valueList, int bandIndex, SortIndicator sortIndicator, bool hidden) : this(key) { Header.VisiblePosition = visiblePosition; _sort = sortIndicator; _hidden = hidden; }
        public UltraGridColumn(string key, int visiblePosition, object valueList, int bandIndex, SortIndicator sortIndicator, bool hidden, string parentKey) : this(key, visiblePosition, valueList, bandIndex, sortIndicator, hidden) { }
        internal PropertyDescriptor PropertyDescriptorInternal;
        internal int BandIndexHint;
        public PropertyDescriptor PropertyDescriptor => PropertyDescriptorInternal;
        public UltraGridBand Band { get; internal set; }
        public UltraGridLayout Layout => Band?.Layout;
        public ColumnHeader Header { get; }
        public int Index => Band?.Columns.IndexOf(this) ?? -1;
        public bool IsBound { get; internal set; }
        public bool IsChaptered { get; internal set; }
        public bool IsGroupByColumn { get; internal set; }
        public bool IsVisibleInLayout => !Hidden;
        public bool Hidden { get => _hidden; set { if (_hidden != value) { _hidden = value; Changed(PropertyIds.Hidden); } } }
        public int Width { get => _width; set { if (_width != value) { _width = value; Changed(PropertyIds.Width); } } }
        public int MinWidth { get; set; }
        public int MaxWidth { get; set; }
        public bool LockedWidth { get; set; }
        public string Format { get; set; }
        public IFormatProvider FormatInfo { get; set; }
        public string MaskInput { get; set; }
        public string NullText { get; set; }
        /// <summary>
        /// MaxLength, MinValue, MaxValue and MaskInput are only stored in this stub and nothing
        /// checks cell values against them. The library applies them when cells are edited.
        /// </summary>
        public int MaxLength { get; set; }
        public object MinValue { get; set; }
        public object MaxValue { get; set; }
        public object DefaultCellValue { get; set; }
        public Nullable Nullable { get; set; }
        public Type DataType { get => _dataType ?? PropertyDescriptorInternal?.PropertyType ?? typeof(string); set => _dataType = value; }
        private Type _dataType;
        public Activation CellActivation { get; set; }
        public CellClickAction CellClickAction { get; set; }
        public ColumnStyle Style { get; set; }
        public ButtonDisplayStyle ButtonDisplayStyle { get; set; }
        public DefaultableBoolean CellMultiLine { get; set; }
        public CellDisplayStyle CellDisplayStyle { get; set; }
        public DefaultableBoolean AllowGroupBy { get; set; }
        public DefaultableBoolean AllowRowFiltering { get; set; }
        public DefaultableBoolean AllowRowSummaries { get; set; }
        public bool TabStop { get; set; } = true;
        public Infragistics.Win.AutoCompleteMode AutoCompleteMode { get; set; }
        public ExcludeFromColumnChooser ExcludeFromColumnChooser { get; set; }
        public string ColumnChooserCaption { get; set; }
        public ColumnAutoSizeMode AutoSizeMode { get; set; }
        public GroupByMode GroupByMode { get; set; }
        public DefaultableBoolean AutoSizeEdit { get; set; }
        public IComparer SortComparer { get; set; }
        public IGroupByEvaluator GroupByEvaluator { get; set; }
        public SortComparisonType SortComparisonType { get; set; }
        public IValueList ValueList { get; set; }
        public IEditorDataFilter EditorDataFilter { get; set; }
        public System.Windows.Forms.Control EditorComponent { get; set; }
        private EmbeddableEditorBase _editor;
        /// <summary>The column's editor: a text editor unless one is set.</summary>
        public EmbeddableEditorBase Editor { get => _editor ?? (_editor = new EditorWithText()); set => _editor = value; }
        public EmbeddableEditorBase EditorResolved => Editor;
        public string Formula { get; set; }
        public RowLayoutColumnInfo RowLayoutColumnInfo { get; } = new RowLayoutColumnInfo();
        public AppearanceBase CellAppearance { get => _cellApp ?? (_cellApp = new Appearance()); set => _cellApp = value as Appearance; }
        public AppearanceBase CellButtonAppearance { get => _cellButtonApp ?? (_cellButtonApp = new Appearance()); set => _cellButtonApp = value as Appearance; }
        public AppearanceBase MergedCellAppearance { get => _mergedApp ?? (_mergedApp = new Appearance()); set => _mergedApp = value as Appearance; }
        internal bool HasCellAppearance => _cellApp != null;
        public AppearanceBase Appearance => CellAppearance;
        public FilterOperandStyle FilterOperandStyle { get; set; }
        public FilterOperatorDefaultValue FilterOperatorDefaultValue { get; set; }
        public InvalidValueBehavior InvalidValueBehavior { get; set; }
        public SortIndicator SortIndicator
        {
            get => _sort;
            set
            {
                if (_sort == value) return;
                _sort = value;
                if (Band != null)
                {
                    if (value == SortIndicator.None || value == SortIndicator.Disabled) Band.SortedColumns.RemoveInternal(this);
                    else Band.SortedColumns.AddInternal(this);
                    Layout?.Grid?.RefreshRows(false);
                }
            }
        }
        public UltraGridGroup Group { get; set; }
        public bool IsReadOnly => CellActivation == Activation.NoEdit || CellActivation == Activation.Disabled || (PropertyDescriptorInternal?.IsReadOnly ?? false);
        public UltraGridColumn[] AllColumns => Band?.Columns.All.Cast<UltraGridColumn>().ToArray();
        public void PerformAutoResize() => PerformAutoResize(PerformAutoSizeType.VisibleRows);
        /// <summary>
        /// The PerformAutoSizeType argument is ignored. The new width comes from the view's
        /// PreferredColumnWidth whatever rows the type names, and without a grid view the width
        /// stays as it is.
        /// </summary>
        public void PerformAutoResize(PerformAutoSizeType type) { var g = Layout?.Grid?.View; if (g != null) Width = g.PreferredColumnWidth(this, Width); }
        public int CalculateAutoResizeWidth(PerformAutoSizeType type, bool includeHeader) { var g = Layout?.Grid?.View; return g != null ? g.PreferredColumnWidth(this, Width) : Width; }
        /// <summary>
        /// rowsToSize is ignored here. This does the same as the parameterless overload, whereas
        /// the library sizes the column to fit that number of rows.
        /// </summary>
        public void PerformAutoResize(int rowsToSize) => PerformAutoResize();
        public void PerformAutoResize(PerformAutoSizeType type, bool includeHeader) => PerformAutoResize(type);
        public bool ShouldSerializeFormat() => Format != null;
        public void ResetCellAppearance() => _cellApp = null;
        /// <summary>
        /// Unlike the Width setter, ResetWidth and SetDefaultWidth write the field directly. They
        /// raise no property-change notification and do not refresh the view.
        /// </summary>
        public void ResetWidth() => _width = 100;
        public void SetDefaultWidth() => _width = 100;
        public override string ToString() => Key;
        public void Swap(UltraGridColumn column) { var p = Header.VisiblePosition; Header.VisiblePosition = column.Header.VisiblePosition; column.Header.VisiblePosition = p; }
        /// <summary>
        /// Only the hidden state, width, position, caption and sort indicator are copied here. The
        /// sort indicator goes straight to the field, so the target's band SortedColumns list is
        /// not updated.
        /// </summary>
        internal void CopyLayoutTo(UltraGridColumn c) { c.Hidden = Hidden; c.Width = Width; c.Header.VisiblePosition = Header.VisiblePosition; c.Header.Caption = Header.Caption; c._sort = _sort; }
        private void Changed(PropertyIds id) { NotifyPropChange(id); Layout?.Grid?.RefreshView(); }
    }

    public enum ExcludeFromColumnChooser { Default, True, False }
    public interface IGroupByEvaluator
    {
        object GetGroupByValue(UltraGridGroupByRow groupByRow, UltraGridRow row);
        bool DoesGroupContainRow(UltraGridGroupByRow groupByRow, UltraGridRow row);
    }
    public enum FilterOperandStyle { Default, None, Edit, DropDownList, Combo, FilterUIProvider }
    public enum FilterOperatorDefaultValue { Default, Equals, NotEquals, StartsWith, Contains, Like }
    public enum InvalidValueBehavior { Default, RevertValue, RetainValueAndFocus, RevertValueAndRetainFocus }
    public enum SortComparisonType { Default, CaseInsensitive, CaseSensitive }

    /// <summary>The columns of a band.</summary>
    public class ColumnsCollection : KeyedSubObjectsCollectionBase, IEnumerable<UltraGridColumn>
    {
        private readonly UltraGridBand _band;
        internal ColumnsCollection(UltraGridBand band) { _band = band; }
        public UltraGridBand Band => _band;
        public UltraGridColumn this[int index] => (UltraGridColumn)GetItem(index);
        public UltraGridColumn this[string key] => (UltraGridColumn)GetItem(key);
        public UltraGridColumn this[UltraGridColumn column] => column;
        public UltraGridColumn Add(string key) => Add(key, key);
        public UltraGridColumn Add(string key, string caption)
        {
            var c = new UltraGridColumn(key) { Band = _band }; c.Header.Caption = caption; c.Header.VisiblePosition = Count;
            InternalAdd(c); _band.Layout?.Grid?.RefreshView(); return c;
        }
        public UltraGridColumn Add() => Add("Column" + Count);
        public void AddRange(object[] columns) { foreach (UltraGridColumn c in columns) Attach(c); }
        internal void Attach(UltraGridColumn c)
        {
            var existing = IndexOf(c.Key);
            c.Band = _band;
            if (existing >= 0) { var old = (UltraGridColumn)List[existing]; c.PropertyDescriptorInternal = c.PropertyDescriptorInternal ?? old.PropertyDescriptorInternal; c.IsBound = c.IsBound || old.IsBound; c.IsChaptered = old.IsChaptered; List[existing] = c; }
            else InternalAdd(c);
        }
        public void Remove(UltraGridColumn column) => InternalRemove(column);
        public void Remove(string key) { var i = IndexOf(key); if (i >= 0) List.RemoveAt(i); }
        public void Remove(int index) => List.RemoveAt(index);
        public void ClearUnbound() { List.RemoveAll(o => !((UltraGridColumn)o).IsBound); }
        internal void Clear() => InternalClear();
        public bool Exists(UltraGridColumn column) => List.Contains(column);
        public UltraGridColumn[] AllColumns => List.Cast<UltraGridColumn>().ToArray();
        public int BoundColumnsCount => List.Cast<UltraGridColumn>().Count(c => c.IsBound);
        IEnumerator<UltraGridColumn> IEnumerable<UltraGridColumn>.GetEnumerator() { foreach (UltraGridColumn c in List) yield return c; }
        public new ColumnEnumerator GetEnumerator() => new ColumnEnumerator(this);
        internal IEnumerable<UltraGridColumn> Visible => List.Cast<UltraGridColumn>().Where(c => !c.Hidden && !c.IsChaptered).OrderBy(c => c.Header.VisiblePosition).ThenBy(c => c.Index);
    }
    public class ColumnEnumerator : IEnumerator<UltraGridColumn>
    {
        private readonly IEnumerator<UltraGridColumn> _e;
        internal ColumnEnumerator(ColumnsCollection c) { _e = ((IEnumerable<UltraGridColumn>)c).GetEnumerator(); }
        public UltraGridColumn Current => _e.Current;
        object IEnumerator.Current => _e.Current;
        public bool MoveNext() => _e.MoveNext();
        public void Reset() => _e.Reset();
        public void Dispose() => _e.Dispose();
    }

    /// <summary>The sort (and group-by) columns of a band, in order.</summary>
    public class SortedColumnsCollection : IEnumerable<UltraGridColumn>, IEnumerable
    {
        private readonly List<UltraGridColumn> _list = new List<UltraGridColumn>();
        private readonly UltraGridBand _band;
        internal SortedColumnsCollection(UltraGridBand band) { _band = band; }
        public int Count => _list.Count;
        public UltraGridBand Band => _band;
        public UltraGridColumn this[int index] => _list[index];
        public UltraGridColumn this[string key] => _list.FirstOrDefault(c => c.Key == key);
        public int Add(UltraGridColumn column, bool descending) => Add(column, descending, false);
        public int Add(UltraGridColumn column, bool descending, bool groupBy)
        {
            column.IsGroupByColumn = groupBy;
            AddInternal(column);
            column.SortIndicator = descending ? SortIndicator.Descending : SortIndicator.Ascending;
            _band.Layout?.Grid?.RefreshRows(false);
            return _list.IndexOf(column);
        }
        public int Add(string key, bool descending) => Add(_band.Columns[key], descending);
        public int Add(string key, bool descending, bool groupBy) => Add(_band.Columns[key], descending, groupBy);
        public void Remove(UltraGridColumn column) { RemoveInternal(column); column.IsGroupByColumn = false; column.SortIndicator = SortIndicator.None; }
        public void Remove(string key) { var c = this[key]; if (c != null) Remove(c); }
        /// <summary>
        /// Each column is removed through Remove, which also clears its group-by flag and sets its
        /// indicator to None. That setter finds the column already gone from the list and refreshes
        /// rows once more.
        /// </summary>
        public void Clear() { foreach (var c in _list.ToList()) Remove(c); _band.Layout?.Grid?.RefreshRows(false); }
        public bool Exists(string key) => _list.Any(c => c.Key == key);
        public bool Contains(UltraGridColumn column) => _list.Contains(column);
        public void RefreshSort(bool regroup) => _band.Layout?.Grid?.RefreshRows(false);
        internal void AddInternal(UltraGridColumn c) { if (!_list.Contains(c)) _list.Add(c); }
        internal void RemoveInternal(UltraGridColumn c) => _list.Remove(c);
        public IEnumerator<UltraGridColumn> GetEnumerator() => _list.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _list.GetEnumerator();
    }
}

namespace Infragistics.Win.UltraWinGrid
{
    public class CardSettings : Infragistics.Shared.SubObjectBase
    {
        public bool AutoFit { get; set; }
        public int MaxCardAreaCols { get; set; }
        public int Width { get; set; }
    }
}

namespace Infragistics.Win.UltraWinGrid
{
    public class BandEnumerator : IEnumerator<UltraGridBand>
    {
        private readonly List<UltraGridBand> _list; private int _i = -1;
        internal BandEnumerator(List<UltraGridBand> list) { _list = list; }
        public UltraGridBand Current => _list[_i];
        object IEnumerator.Current => Current;
        public bool MoveNext() => ++_i < _list.Count;
        public void Reset() => _i = -1;
        public void Dispose() { }
    }
}
