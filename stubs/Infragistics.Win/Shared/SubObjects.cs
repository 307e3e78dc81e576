// Stand-in for the outside grid-toolkit library (Infragistics.Shared; not served by any registry): written from this program's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Infragistics.Shared
{
    public delegate void SubObjectPropChangeEventHandler(PropChangeInfo propChange);

    /// <summary>Tells what property of which object changed; Trigger is the change below it, if any.</summary>
    public class PropChangeInfo
    {
        public PropChangeInfo(object source, object propId, PropChangeInfo trigger) { Source = source; PropId = propId; Trigger = trigger; }
        public object Source { get; }
        public object PropId { get; }
        public PropChangeInfo Trigger { get; }
        public PropChangeInfo FindPropId(object propId)
        {
            for (var p = this; p != null; p = p.Trigger) if (Equals(p.PropId, propId)) return p;
            return null;
        }
        public PropChangeInfo FindTrigger(object source)
        {
            for (var p = this; p != null; p = p.Trigger) if (source == null || p.Source == source) return p;
            return null;
        }
    }

    public interface IKeyedSubObject { string Key { get; set; } }

    /// <summary>Base of the library's sub-objects: carries a tag and reports property changes.</summary>
    [Serializable]
    public abstract class SubObjectBase : IDisposable
    {
        [NonSerialized] private SubObjectPropChangeEventHandler _changed;
        public event SubObjectPropChangeEventHandler SubObjectPropChanged { add { _changed += value; } remove { _changed -= value; } }
        [Browsable(false)] public object Tag { get; set; }
        public bool Disposed { get; private set; }
        public virtual bool ShouldSerialize() => true;
        public virtual void Reset() { }
        protected virtual void NotifyPropChange(object propId, PropChangeInfo trigger = null)
        {
            _changed?.Invoke(new PropChangeInfo(this, propId, trigger));
        }
        protected virtual void OnSubObjectPropChanged(PropChangeInfo propChange) => _changed?.Invoke(new PropChangeInfo(this, propChange.PropId, propChange));
        protected virtual void OnDispose() { }
        public void Dispose() { if (!Disposed) { Disposed = true; OnDispose(); } }
    }

    [Serializable]
    public abstract class KeyedSubObjectBase : SubObjectBase, IKeyedSubObject
    {
        private string _key;
        public virtual string Key { get => _key; set => _key = value; }
        public override string ToString() => _key ?? base.ToString();
    }

    /// <summary>A list of sub-objects reachable by index or key.</summary>
    public abstract class SubObjectsCollectionBase : SubObjectBase, ICollection, IEnumerable
    {
        protected readonly List<object> List = new List<object>();
        public int Count => List.Count;
        protected virtual int InitialCapacity => 4;
        bool ICollection.IsSynchronized => false;
        object ICollection.SyncRoot => List;
        void ICollection.CopyTo(Array array, int index) => ((ICollection)List).CopyTo(array, index);
        public void CopyTo(Array array, int index) => ((ICollection)List).CopyTo(array, index);
        public IEnumerator GetEnumerator() => List.GetEnumerator();
        public bool Contains(object item) => List.Contains(item);
        public int IndexOf(object item) => List.IndexOf(item);
        protected object GetItem(int index) => List[index];
        protected virtual void InternalAdd(object item) => List.Add(item);
        protected virtual void InternalInsert(int index, object item) => List.Insert(index, item);
        protected virtual void InternalRemove(object item) => List.Remove(item);
        protected virtual void InternalClear() => List.Clear();
        public virtual bool IsReadOnly => false;
        public object[] All { get => List.ToArray(); set { List.Clear(); if (value != null) List.AddRange(value); } }
    }

    public abstract class KeyedSubObjectsCollectionBase : SubObjectsCollectionBase
    {
        public virtual bool Exists(string key) => IndexOf(key) >= 0;
        public int IndexOf(string key)
        {
            for (int i = 0; i < List.Count; i++)
                if (List[i] is IKeyedSubObject k && string.Equals(k.Key, key, StringComparison.OrdinalIgnoreCase)) return i;
            return -1;
        }
        protected object GetItem(string key) { int i = IndexOf(key); if (i < 0) throw new ArgumentException("Key not found: " + key); return List[i]; }
        /// <summary>
        /// Fixed at false and never read in this stub, so adding an item whose key is already in
        /// the collection succeeds; the library's keyed collections reject a duplicate key unless
        /// duplicate keys are allowed.
        /// </summary>
        protected bool AllowDuplicateKeys => false;
    }

    public class ResourceCustomizer
    {
        private readonly Dictionary<string, string> _strings = new Dictionary<string, string>();
        public void SetCustomizedString(string resourceName, string customizedText) => _strings[resourceName] = customizedText;
        public string GetCustomizedString(string resourceName) => _strings.TryGetValue(resourceName, out var s) ? s : null;
        public void ResetCustomizedString(string resourceName) => _strings.Remove(resourceName);
        public void ResetAllCustomizedStrings() => _strings.Clear();
    }
}
