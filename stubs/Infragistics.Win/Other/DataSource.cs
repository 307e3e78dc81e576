// Stand-in for the outside grid-toolkit library (Infragistics.Win.UltraWinDataSource; not served by any registry): written from this program's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Infragistics.Shared;

namespace Infragistics.Win.UltraWinDataSource
{
    /// <summary>A column of a data-source band.</summary>
    public class UltraDataColumn : KeyedSubObjectBase
    {
        /// <summary>
        /// Imitates the library's in-memory data source: a root band of columns and child bands,
        /// rows that store a value for each column, and row collections that serve as bindable
        /// lists. The item properties those lists expose come from the band's columns and child
        /// bands. A value a row doesn't hold is asked of the CellDataRequested handler and kept
        /// when the handler allows caching. Setting a value raises ListChanged on the row's
        /// collection, which is skipped while binding notifications are suspended, and
        /// CellDataUpdated on the data source.
        /// </summary>
        public UltraDataColumn() { }
        public UltraDataColumn(string key) { Key = key; }
        public Type DataType { get; set; } = typeof(string);
        public object DefaultValue { get; set; }
        public bool ReadOnly { get; set; }
        public bool AllowDBNull { get; set; } = true;
        public UltraDataBand Band { get; internal set; }
        public int Index => Band?.Columns.IndexOf(this) ?? -1;
    }
    public class UltraDataColumnsCollection : KeyedSubObjectsCollectionBase, IEnumerable<UltraDataColumn>
    {
        private readonly UltraDataBand _band;
        internal UltraDataColumnsCollection(UltraDataBand band) { _band = band; }
        public UltraDataColumn this[int index] => (UltraDataColumn)GetItem(index);
        public UltraDataColumn this[string key] => (UltraDataColumn)GetItem(key);
        public UltraDataColumn Add(string key) => Add(key, typeof(string));
        public UltraDataColumn Add(string key, Type type) { var c = new UltraDataColumn(key) { DataType = type, Band = _band }; InternalAdd(c); return c; }
        public void AddRange(object[] columns) { foreach (UltraDataColumn c in columns) { c.Band = _band; InternalAdd(c); } }
        public void Remove(UltraDataColumn c) => InternalRemove(c);
        public void Clear() => InternalClear();
        IEnumerator<UltraDataColumn> IEnumerable<UltraDataColumn>.GetEnumerator() => GetEnumerator();
        public new IEnumerator<UltraDataColumn> GetEnumerator() { foreach (UltraDataColumn c in List.ToArray()) yield return c; }
    }
    /// <summary>A level of the data source: columns and child bands.</summary>
    public class UltraDataBand : KeyedSubObjectBase
    {
        public UltraDataBand() : this("Band") { }
        public UltraDataBand(string key) { Key = key; Columns = new UltraDataColumnsCollection(this); ChildBands = new UltraDataBandsCollection(this); }
        public UltraDataColumnsCollection Columns { get; }
        public UltraDataBandsCollection ChildBands { get; }
        public UltraDataBand ParentBand { get; internal set; }
        public UltraDataSource DataSource { get; internal set; }
        internal PropertyDescriptorCollection Properties()
        {
            var l = new List<PropertyDescriptor>();
            foreach (UltraDataColumn c in Columns) l.Add(new ColumnDescriptor(c));
            foreach (UltraDataBand b in ChildBands) l.Add(new ChildDescriptor(b));
            return new PropertyDescriptorCollection(l.ToArray());
        }
        private class ColumnDescriptor : PropertyDescriptor
        {
            private readonly UltraDataColumn _c;
            public ColumnDescriptor(UltraDataColumn c) : base(c.Key, null) { _c = c; }
            public override Type ComponentType => typeof(UltraDataRow);
            public override bool IsReadOnly => _c.ReadOnly;
            public override Type PropertyType => _c.DataType ?? typeof(object);
            public override bool CanResetValue(object component) => false;
            public override object GetValue(object component) => ((UltraDataRow)component).GetCellValue(_c);
            public override void ResetValue(object component) { }
            public override void SetValue(object component, object value) => ((UltraDataRow)component).SetCellValue(_c, value);
            public override bool ShouldSerializeValue(object component) => false;
        }
        private class ChildDescriptor : PropertyDescriptor
        {
            private readonly UltraDataBand _b;
            public ChildDescriptor(UltraDataBand b) : base(b.Key, null) { _b = b; }
            public override Type ComponentType => typeof(UltraDataRow);
            public override bool IsReadOnly => true;
            public override Type PropertyType => typeof(UltraDataRowsCollection);
            public override bool CanResetValue(object component) => false;
            public override object GetValue(object component) => ((UltraDataRow)component).GetChildRows(_b);
            public override void ResetValue(object component) { }
            public override void SetValue(object component, object value) { }
            public override bool ShouldSerializeValue(object component) => false;
        }
    }
    public class UltraDataBandsCollection : KeyedSubObjectsCollectionBase, IEnumerable<UltraDataBand>
    {
        private readonly UltraDataBand _parent;
        internal UltraDataBandsCollection(UltraDataBand parent) { _parent = parent; }
        public UltraDataBand this[int index] => (UltraDataBand)GetItem(index);
        public UltraDataBand this[string key] => (UltraDataBand)GetItem(key);
        public UltraDataBand Add(string key) { var b = new UltraDataBand(key) { ParentBand = _parent, DataSource = _parent.DataSource }; InternalAdd(b); return b; }
        public void AddRange(object[] bands) { foreach (UltraDataBand b in bands) { b.ParentBand = _parent; b.DataSource = _parent.DataSource; InternalAdd(b); } }
        public void Clear() => InternalClear();
        IEnumerator<UltraDataBand> IEnumerable<UltraDataBand>.GetEnumerator() => GetEnumerator();
        public new IEnumerator<UltraDataBand> GetEnumerator() { foreach (UltraDataBand b in List.ToArray()) yield return b; }
    }

    /// <summary>One row of the data source: cell values by column, child rows by band.</summary>
    public class UltraDataRow : IEditableObject
    {
        private readonly Dictionary<UltraDataColumn, object> _values = new Dictionary<UltraDataColumn, object>();
        private Dictionary<UltraDataBand, UltraDataRowsCollection> _children;
        private object[] _initial;
        internal UltraDataRow(UltraDataRowsCollection owner) { ParentCollection = owner; }
        /// <summary>A row as a designer writes it: each column key followed by its value.</summary>
        public UltraDataRow(object[] values) { _initial = values; }
        internal void Attach(UltraDataRowsCollection owner)
        {
            ParentCollection = owner;
            if (_initial != null) { for (int i = 0; i + 1 < _initial.Length; i += 2) _values[Band.Columns[(string)_initial[i]]] = _initial[i + 1]; _initial = null; }
        }
        void IEditableObject.BeginEdit() { }
        void IEditableObject.EndEdit() => Band.DataSource?.RaiseRowEndEdit(this);
        void IEditableObject.CancelEdit() => Band.DataSource?.RaiseRowCancelEdit(this);
        public object GetCellValue(int index) => GetCellValue(Band.Columns[index]);
        public UltraDataRowsCollection ParentCollection { get; private set; }
        public UltraDataBand Band => ParentCollection.Band;
        public UltraDataRow ParentRow => ParentCollection.ParentRow;
        public int Index => ParentCollection.IndexOf(this);
        public object Tag { get; set; }
        public object this[string key] { get => GetCellValue(Band.Columns[key]); set => SetCellValue(Band.Columns[key], value); }
        public object this[int index] { get => GetCellValue(Band.Columns[index]); set => SetCellValue(Band.Columns[index], value); }
        public object this[UltraDataColumn column] { get => GetCellValue(column); set => SetCellValue(column, value); }
        /// <summary>The stored value, or the one the CellDataRequested handler supplies.</summary>
        public object GetCellValue(UltraDataColumn column)
        {
            if (_values.TryGetValue(column, out var v)) return v;
            var ds = Band.DataSource;
            if (ds != null && ds.HasCellDataRequested)
            {
                var e = new CellDataRequestedEventArgs(this, column);
                ds.RaiseCellDataRequested(e);
                if (e.CacheData) _values[column] = e.Data;
                return e.Data;
            }
            return column.DefaultValue;
        }
        public object GetCellValue(string key) => GetCellValue(Band.Columns[key]);
        public void SetCellValue(UltraDataColumn column, object value) { _values[column] = value; ParentCollection.NotifyChanged(this); Band.DataSource?.RaiseCellDataUpdated(this, column, value); }
        public void SetCellValue(string key, object value) => SetCellValue(Band.Columns[key], value);
        public void SetCellValue(int index, object value) => SetCellValue(Band.Columns[index], value);
        public UltraDataRowsCollection GetChildRows(UltraDataBand band)
        {
            if (_children == null) _children = new Dictionary<UltraDataBand, UltraDataRowsCollection>();
            if (!_children.TryGetValue(band, out var rc)) _children[band] = rc = new UltraDataRowsCollection(band, this);
            return rc;
        }
        public void ResetCachedValues() => _values.Clear();
        public UltraDataRowsCollection GetChildRows(string key) => GetChildRows(Band.ChildBands[key]);
        public UltraDataRowsCollection GetChildRows(int index) => GetChildRows(Band.ChildBands[index]);
    }

    /// <summary>The rows of one band (under one parent row); a bindable list.</summary>
    public class UltraDataRowsCollection : IBindingList, ITypedList
    {
        private readonly List<UltraDataRow> _rows = new List<UltraDataRow>();
        internal UltraDataRowsCollection(UltraDataBand band, UltraDataRow parent) { Band = band; ParentRow = parent; }
        public UltraDataBand Band { get; }
        public UltraDataRow ParentRow { get; }
        public object Tag { get; set; }
        public int Count => _rows.Count;
        public UltraDataRow this[int index] => _rows[index];
        object IList.this[int index] { get => _rows[index]; set { } }
        public UltraDataRow Add() => Add(null);
        public UltraDataRow Add(object[] values)
        {
            var r = new UltraDataRow(this);
            if (values != null) for (int i = 0; i < values.Length && i < Band.Columns.Count; i++) r.SetCellValueSilent(Band.Columns[i], values[i]);
            _rows.Add(r); Raise(ListChangedType.ItemAdded, _rows.Count - 1); Band.DataSource?.RaiseRowAdded(r); return r;
        }
        public void AddRange(object[] rows) { foreach (var o in rows) { if (o is UltraDataRow r) { r.Attach(this); _rows.Add(r); } else Add(o as object[]); } Raise(ListChangedType.Reset, -1); }
        public UltraDataRow Insert(int index) { var r = new UltraDataRow(this); _rows.Insert(index, r); Raise(ListChangedType.ItemAdded, index); return r; }
        public void SetCount(int count)
        {
            while (_rows.Count > count) _rows.RemoveAt(_rows.Count - 1);
            while (_rows.Count < count) _rows.Add(new UltraDataRow(this));
            Raise(ListChangedType.Reset, -1);
        }
        public void Remove(UltraDataRow row) { if (Band.DataSource != null && !Band.DataSource.RaiseRowDeleting(row)) return; int i = _rows.IndexOf(row); if (i >= 0) { _rows.RemoveAt(i); Raise(ListChangedType.ItemDeleted, i); } }
        public void RemoveAt(int index) { _rows.RemoveAt(index); Raise(ListChangedType.ItemDeleted, index); }
        public void Clear() { _rows.Clear(); Raise(ListChangedType.Reset, -1); }
        public int IndexOf(UltraDataRow row) => _rows.IndexOf(row);
        internal void NotifyChanged(UltraDataRow r) => Raise(ListChangedType.ItemChanged, _rows.IndexOf(r));
        private void Raise(ListChangedType t, int i) { if (Band.DataSource == null || !Band.DataSource.IsEventSuspended) ListChanged?.Invoke(this, new ListChangedEventArgs(t, i)); }
        public event ListChangedEventHandler ListChanged;
        // IBindingList / ITypedList
        public bool AllowNew => true; public bool AllowEdit => true; public bool AllowRemove => true;
        public bool SupportsChangeNotification => true; public bool SupportsSearching => false; public bool SupportsSorting => false;
        public bool IsSorted => false; public PropertyDescriptor SortProperty => null; public ListSortDirection SortDirection => ListSortDirection.Ascending;
        public object AddNew() => Add();
        public void AddIndex(PropertyDescriptor property) { }
        public void ApplySort(PropertyDescriptor property, ListSortDirection direction) { }
        public int Find(PropertyDescriptor property, object key) => -1;
        public void RemoveIndex(PropertyDescriptor property) { }
        public void RemoveSort() { }
        public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            var band = Band;
            if (listAccessors != null) foreach (var pd in listAccessors) if (band.ChildBands.Exists(pd.Name)) band = band.ChildBands[pd.Name];
            return band.Properties();
        }
        public string GetListName(PropertyDescriptor[] listAccessors) => Band.Key;
        int IList.Add(object value) { Add(); return _rows.Count - 1; }
        bool IList.Contains(object value) => _rows.Contains(value as UltraDataRow);
        int IList.IndexOf(object value) => _rows.IndexOf(value as UltraDataRow);
        void IList.Insert(int index, object value) => Insert(index);
        void IList.Remove(object value) => Remove(value as UltraDataRow);
        public bool IsFixedSize => false; public bool IsReadOnly => false; public bool IsSynchronized => false; public object SyncRoot => this;
        public void CopyTo(Array array, int index) => ((ICollection)_rows).CopyTo(array, index);
        public IEnumerator GetEnumerator() => _rows.GetEnumerator();
    }

    public delegate void CellDataRequestedEventHandler(object sender, CellDataRequestedEventArgs e);
    public class CellDataRequestedEventArgs : EventArgs
    {
        public CellDataRequestedEventArgs(UltraDataRow row, UltraDataColumn column) { Row = row; Column = column; }
        public UltraDataRow Row { get; }
        public UltraDataColumn Column { get; }
        public object Data { get; set; }
        public bool CacheData { get; set; } = true;
    }
    public delegate void CellDataUpdatedEventHandler(object sender, CellDataUpdatedEventArgs e);
    public class CellDataUpdatedEventArgs : EventArgs
    {
        public CellDataUpdatedEventArgs(UltraDataRow row, UltraDataColumn column, object newValue) { Row = row; Column = column; NewValue = newValue; }
        public UltraDataRow Row { get; }
        public UltraDataColumn Column { get; }
        public object NewValue { get; }
    }

    /// <summary>An in-memory, bindable data source of bands, columns and rows.</summary>
    public class UltraDataSource : Component, IListSource, ISupportInitialize
    {
        private readonly UltraDataBand _band;
        private UltraDataRowsCollection _rows;
        public UltraDataSource() { _band = new UltraDataBand("Band 0") { DataSource = this }; }
        public UltraDataSource(IContainer container) : this() { container?.Add(this); }
        public UltraDataBand Band => _band;
        public UltraDataRowsCollection Rows => _rows ?? (_rows = new UltraDataRowsCollection(_band, null));
        public bool IsEventSuspended { get; private set; }
        public event CellDataRequestedEventHandler CellDataRequested;
        public event CellDataUpdatedEventHandler CellDataUpdated;
        public event RowAddedEventHandler RowAdded;
        public event RowDeletingEventHandler RowDeleting;
        public event RowEndEditEventHandler RowEndEdit;
        public event RowCancelEditEventHandler RowCancelEdit;
        internal void RaiseRowAdded(UltraDataRow r) => RowAdded?.Invoke(this, new RowAddedEventArgs(r));
        internal bool RaiseRowDeleting(UltraDataRow r) { var e = new RowDeletingEventArgs(r); RowDeleting?.Invoke(this, e); return !e.Cancel; }
        internal void RaiseRowEndEdit(UltraDataRow r) => RowEndEdit?.Invoke(this, new RowEndEditEventArgs(r));
        internal void RaiseRowCancelEdit(UltraDataRow r) => RowCancelEdit?.Invoke(this, new RowCancelEditEventArgs(r));
        internal bool HasCellDataRequested => CellDataRequested != null;
        internal void RaiseCellDataRequested(CellDataRequestedEventArgs e) => CellDataRequested?.Invoke(this, e);
        internal void RaiseCellDataUpdated(UltraDataRow r, UltraDataColumn c, object v) => CellDataUpdated?.Invoke(this, new CellDataUpdatedEventArgs(r, c, v));
        public void SuspendBindingNotifications() => IsEventSuspended = true;
        public void ResumeBindingNotifications() { IsEventSuspended = false; }
        /// <summary>
        /// Empty in this stub, so rows keep the values already cached from CellDataRequested,
        /// unlike the library, where this clears them so the event is raised again; here only
        /// UltraDataRow.ResetCachedValues clears a single row's values.
        /// </summary>
        public void ResetCachedValues() { }
        public void BeginInit() { }
        public void EndInit() { }
        bool IListSource.ContainsListCollection => false;
        IList IListSource.GetList() => Rows;
    }
}

namespace Infragistics.Win.UltraWinDataSource
{
    internal static class RowExtensions
    {
        internal static void SetCellValueSilent(this UltraDataRow r, UltraDataColumn c, object v) => r.SetCellValue(c, v);
    }
}

namespace Infragistics.Win.UltraWinDataSource
{
    public delegate void RowAddedEventHandler(object sender, RowAddedEventArgs e);
    public class RowAddedEventArgs : EventArgs { public RowAddedEventArgs(UltraDataRow row) { Row = row; } public UltraDataRow Row { get; } }
    public delegate void RowEndEditEventHandler(object sender, RowEndEditEventArgs e);
    public class RowEndEditEventArgs : EventArgs { public RowEndEditEventArgs(UltraDataRow row) { Row = row; } public UltraDataRow Row { get; } }
    public delegate void RowCancelEditEventHandler(object sender, RowCancelEditEventArgs e);
    public class RowCancelEditEventArgs : EventArgs { public RowCancelEditEventArgs(UltraDataRow row) { Row = row; } public UltraDataRow Row { get; } }
    public delegate void RowDeletingEventHandler(object sender, RowDeletingEventArgs e);
    public class RowDeletingEventArgs : CancelEventArgs { public RowDeletingEventArgs(UltraDataRow row) { Row = row; } public UltraDataRow Row { get; } }
}
