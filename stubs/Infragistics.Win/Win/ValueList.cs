// Stand-in for the outside grid-toolkit library (Infragistics.Win; not served by any registry): written from this program's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Infragistics.Shared;

namespace Infragistics.Win
{
    /// <summary>An owner (grid cell, editor) that shows a value list.</summary>
    public interface IValueListOwner { System.Windows.Forms.Control EditControl { get; } }

    /// <summary>A list that maps data values to display texts (value lists, combos, drop downs).</summary>
    public interface IValueList
    {
        object GetValue(string text, ref int index, int beginAtIndex, bool partial);
        object GetValue(string text, ref int index);
        object GetValue(int index);
        string GetText(int index);
        string GetText(object dataValue, ref int index);
        void DeActivate(IValueListOwner owner);
        void CloseUp();
        int SelectedItemIndex { get; set; }
        int ItemCount { get; }
    }

    public class ValueListItem : KeyedSubObjectBase
    {
        private string _displayText;
        public ValueListItem() { }
        public ValueListItem(object dataValue) { DataValue = dataValue; }
        public ValueListItem(object dataValue, string displayText) { DataValue = dataValue; _displayText = displayText; }
        public object DataValue { get; set; }
        public string DisplayText { get => _displayText ?? DataValue?.ToString() ?? string.Empty; set => _displayText = value; }
        private Appearance _appearance;
        public AppearanceBase Appearance { get => _appearance ?? (_appearance = new Appearance()); set => _appearance = value as Appearance ?? _appearance; }
        public bool HasAppearance => _appearance != null;
        public bool CheckState { get; set; }
        public System.Windows.Forms.CheckState CheckStateValue { get; set; }
        public bool Visible { get; set; } = true;
        public ValueList ValueList { get; internal set; }
        public int Index => ValueList?.ValueListItems.IndexOf(this) ?? -1;
        public object ListObject => DataValue;
        public override string ToString() => DisplayText;
    }

    public class ValueListItemsCollection : IEnumerable<ValueListItem>, IEnumerable
    {
        private readonly List<ValueListItem> _list = new List<ValueListItem>();
        internal ValueList Owner;
        public event EventHandler Changed;
        public ValueListItemsCollection() { }
        internal ValueListItemsCollection(ValueList owner) { Owner = owner; }
        public int Count => _list.Count;
        public ValueListItem this[int index] => _list[index];
        public ValueListItem Add(ValueListItem item) { item.ValueList = Owner; _list.Add(item); OnChanged(); return item; }
        public ValueListItem Add(object dataValue) => Add(new ValueListItem(dataValue));
        public ValueListItem Add(object dataValue, string displayText) => Add(new ValueListItem(dataValue, displayText));
        public ValueListItem Add(string key, object dataValue, string displayText) => Add(new ValueListItem(dataValue, displayText) { Key = key });
        public void AddRange(ValueListItem[] items) { foreach (var i in items) { i.ValueList = Owner; _list.Add(i); } OnChanged(); }
        public void Insert(int index, ValueListItem item) { item.ValueList = Owner; _list.Insert(index, item); OnChanged(); }
        public ValueListItem Insert(int index, object dataValue, string displayText) { var i = new ValueListItem(dataValue, displayText); Insert(index, i); return i; }
        public void Remove(ValueListItem item) { _list.Remove(item); OnChanged(); }
        public void Remove(int index) { _list.RemoveAt(index); OnChanged(); }
        public void RemoveAt(int index) { _list.RemoveAt(index); OnChanged(); }
        public void Clear() { _list.Clear(); OnChanged(); }
        public bool Contains(ValueListItem item) => _list.Contains(item);
        public int IndexOf(ValueListItem item) => _list.IndexOf(item);
        public bool Exists(string key) => _list.Exists(i => i.Key == key);
        public ValueListItem[] All { get => _list.ToArray(); set { _list.Clear(); if (value != null) AddRange(value); } }
        public void Sort(Comparison<ValueListItem> comparison) { _list.Sort(comparison); OnChanged(); }
        internal void SortBy(ValueListSortStyle style)
        {
            switch (style)
            {
                case ValueListSortStyle.Ascending: _list.Sort((a, b) => string.Compare(a.DisplayText, b.DisplayText, StringComparison.CurrentCulture)); break;
                case ValueListSortStyle.Descending: _list.Sort((a, b) => string.Compare(b.DisplayText, a.DisplayText, StringComparison.CurrentCulture)); break;
                case ValueListSortStyle.AscendingByValue: _list.Sort((a, b) => Comparer.Default.Compare(a.DataValue, b.DataValue)); break;
                case ValueListSortStyle.DescendingByValue: _list.Sort((a, b) => Comparer.Default.Compare(b.DataValue, a.DataValue)); break;
            }
        }
        private void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);
        public IEnumerator<ValueListItem> GetEnumerator() => _list.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _list.GetEnumerator();
    }

    public delegate void ValueListChangedEventHandler(object sender, ValueListChangedEventArgs e);
    public class ValueListChangedEventArgs : EventArgs { }

    /// <summary>A list of value/text pairs shown by grid cells and combo editors.</summary>
    public class ValueList : KeyedSubObjectBase, IValueList
    {
        private ValueListItemsCollection _items;
        private ValueListSortStyle _sortStyle;
        public ValueList() { _items = new ValueListItemsCollection(this); }
        public ValueList(int key) : this() { Key = key.ToString(); }
        public ValueList(string key) : this() { Key = key; }
        public ValueListItemsCollection ValueListItems => _items;
        public ValueListSortStyle SortStyle { get => _sortStyle; set { _sortStyle = value; _items.SortBy(value); } }
        public ValueListDisplayStyle DisplayStyle { get; set; }
        public int MaxDropDownItems { get; set; } = 8;
        public DefaultableBoolean ScaleItemImage { get; set; }
        /// <summary>
        /// Nothing in this stub sets this to true, so it always reads false, whereas in
        /// Infragistics it tells whether the list's dropdown is open.
        /// </summary>
        public bool IsDroppedDown { get; private set; }
        public int SelectedIndex { get; set; } = -1;
        public ValueListItem SelectedItem { get => SelectedIndex >= 0 && SelectedIndex < _items.Count ? _items[SelectedIndex] : null; set => SelectedIndex = value == null ? -1 : _items.IndexOf(value); }
        private Appearance _appearance;
        public AppearanceBase Appearance { get => _appearance ?? (_appearance = new Appearance()); set => _appearance = value as Appearance; }
        public event ValueListChangedEventHandler ListChanged;

        public ValueListItem FindByDataValue(object dataValue) { foreach (var i in _items) if (Equals(i.DataValue, dataValue) || (i.DataValue != null && dataValue != null && i.DataValue.ToString() == dataValue.ToString() && i.DataValue.GetType() != dataValue.GetType())) return i; return null; }
        public int FindString(string text) => FindString(text, 0);
        public int FindString(string text, int startIndex) { for (int i = Math.Max(0, startIndex); i < _items.Count; i++) if (_items[i].DisplayText.StartsWith(text ?? "", StringComparison.CurrentCultureIgnoreCase)) return i; return -1; }
        public int FindStringExact(string text) => FindStringExact(text, 0);
        public int FindStringExact(string text, int startIndex) { for (int i = Math.Max(0, startIndex); i < _items.Count; i++) if (string.Equals(_items[i].DisplayText, text, StringComparison.CurrentCultureIgnoreCase)) return i; return -1; }
        public ValueList Clone() { var v = new ValueList(Key); foreach (var i in _items) v.ValueListItems.Add(new ValueListItem(i.DataValue, i.DisplayText)); v._sortStyle = _sortStyle; return v; }

        public object GetValue(string text, ref int index, int beginAtIndex, bool partial)
        {
            index = partial ? FindString(text, beginAtIndex) : FindStringExact(text, beginAtIndex);
            return index >= 0 ? _items[index].DataValue : null;
        }
        public object GetValue(string text, ref int index) => GetValue(text, ref index, 0, false);
        public object GetValue(int index) => index >= 0 && index < _items.Count ? _items[index].DataValue : null;
        public string GetText(int index) => index >= 0 && index < _items.Count ? _items[index].DisplayText : null;
        public string GetText(object dataValue, ref int index)
        {
            var it = FindByDataValue(dataValue);
            index = it == null ? -1 : _items.IndexOf(it);
            return it?.DisplayText;
        }
        /// <summary>
        /// The owner argument is ignored and the only effect is clearing IsDroppedDown; this stub
        /// has no dropdown to close, unlike Infragistics, where deactivating the list for its owner
        /// closes any dropdown it has open.
        /// </summary>
        public void DeActivate(IValueListOwner owner) => IsDroppedDown = false;
        public void CloseUp() => IsDroppedDown = false;
        int IValueList.SelectedItemIndex { get => SelectedIndex; set => SelectedIndex = value; }
        int IValueList.ItemCount => _items.Count;
        internal void RaiseListChanged() => ListChanged?.Invoke(this, new ValueListChangedEventArgs());
    }

    public enum ValueListDisplayStyle { Default, DisplayText, Picture, DisplayTextAndPicture, PictureAndDisplayText }

    public class ValueListsCollection : KeyedSubObjectsCollectionBase, IEnumerable<ValueList>
    {
        public ValueList this[int index] => (ValueList)GetItem(index);
        public ValueList this[string key] => (ValueList)GetItem(key);
        public ValueList Add(string key) { var v = new ValueList(key); InternalAdd(v); return v; }
        public ValueList Add() => Add("ValueList" + Count);
        public int Add(ValueList valueList) { InternalAdd(valueList); return Count - 1; }
        public void AddRange(ValueList[] valueLists) { foreach (var v in valueLists) InternalAdd(v); }
        public void Remove(ValueList valueList) => InternalRemove(valueList);
        public void Remove(string key) { int i = IndexOf(key); if (i >= 0) List.RemoveAt(i); }
        public void Clear() => InternalClear();
        IEnumerator<ValueList> IEnumerable<ValueList>.GetEnumerator() => GetEnumerator();
        public new IEnumerator<ValueList> GetEnumerator() { foreach (ValueList v in List.ToArray()) yield return v; }
    }
}
