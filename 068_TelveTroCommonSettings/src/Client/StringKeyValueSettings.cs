/*
 * Keeps string values under string keys as a serializable list of key/value items. Each item
 * raises PropertyChanged when its key or value actually changes, and the collection subscribes to
 * every item it holds. It relays those item changes, and every insert, replace, remove and clear,
 * as CollectionChanged. Lookups scan the items in order with an ordinal, case-sensitive key match.
 * The indexer setter either updates the matching item in place or appends a new one through Add,
 * so the uniqueness checks in InsertItem apply.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using JetBrains.Annotations;

namespace TelveTro.Common.Settings.Client
{
    /// <summary>
    /// Represents a key value pair stored in a settings file.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("Key = {Key}, Value = {Value}")]
    public class StringKeyValueSettings : INotifyPropertyChanged
    {
        /// <summary>
        /// Stays null until the first Key assignment; the Key setter relies on that null to allow
        /// exactly one assignment.
        /// </summary>
        private string _key;
        private string _value;

        /// <summary>
        /// Constructor
        /// </summary>
        public StringKeyValueSettings()
        {
        }

        /// <summary>
        /// Constructor
        /// <param name="key">Key name.</param>
        /// <param name="value">Key Value.</param>
        /// </summary>
        public StringKeyValueSettings([NotNull] string key, string value)
        {
            // Goes through the Key property so the null, empty and set-once checks apply. The
            // value is written straight to the field, so no Value change is raised here.
            Key = key;
            _value = value;
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Gets/Sets the Key
        /// </summary>
        [XmlAttribute]
        public string Key
        {
            get { return _key; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                // After the null check above, this rejects only the empty string, with a different
                // exception type.
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentException("Empty string not allowed.", "value");
                }
                // Assigning the same key again does nothing. Assigning a different key once one is
                // set throws, so a key is fixed after its first assignment.
                if (value != _key)
                {
                    if (_key != null)
                    {
                        throw new InvalidOperationException("Key has already been set.");
                    }
                    _key = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Key"));
                }
            }
        }

        /// <summary>
        /// Gets/Sets the Value
        /// </summary>
        [XmlText]
        public string Value
        {
            get { return _value; }
            set
            {
                // Fires only when the string differs, so writing the same value again raises
                // nothing, here or in the owning collection.
                if (value != _value)
                {
                    _value = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Value"));
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="PropertyChanged"/> event.
        /// </summary>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }
    }


    /// <summary>
    /// Represents the serialized form of a small set of strings.
    /// </summary>
    [Serializable]
    public class StringKeyValueSettingsCollection : Collection<StringKeyValueSettings>
    {
        /// <summary>
        /// Occurs when the collection is changed.
        /// </summary>
        public event EventHandler CollectionChanged;

        #region Private Methods

        private StringKeyValueSettings Find(string key)
        {
            foreach (StringKeyValueSettings item in this)
            {
                // The first item whose key matches exactly is returned; the scan is linear in the
                // item count.
                if (item.Key.Equals(key, StringComparison.Ordinal))
                {
                    return item;
                }
            }

            return null;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Indexer
        /// </summary>
        /// <param name="key">Key name of the value to be found.</param>
        /// <returns>Value.</returns>
        public string this[string key]
        {
            get
            {
                StringKeyValueSettings keyValPair = Find(key);
                // A missing key and a key stored with a null value both read as null.
                return keyValPair == null ? null : keyValPair.Value;
            }
            set
            {
                StringKeyValueSettings keyValPair = Find(key);
                // Updating in place raises the item's PropertyChanged, which the collection relays
                // as CollectionChanged; a new key instead goes through Add and InsertItem.
                if (keyValPair != null)
                {
                    keyValPair.Value = value;
                }
                else
                {
                    StringKeyValueSettings item = new StringKeyValueSettings(key, value);
                    Add(item);
                }
            }
        }

        /// <summary>
        /// Remove by name of the key.
        /// </summary>
        /// <param name="key">Key name of the value to be found.</param>
        public void Remove(string key)
        {
            StringKeyValueSettings keyValPair = Find(key);
            if (keyValPair != null)
            {
                // Calls the base Remove(item) overload, which finds the index and ends in
                // RemoveItem, so the change handler is detached.
                Remove(keyValPair);
            }
        }


        private void VerifyItemNotAlreadyInCollection(StringKeyValueSettings item)
        {
            // Catches the same instance being added twice, by reference.
            if (IndexOf(item) >= 0)
            {
                throw new InvalidOperationException("An item can only be added to the collection once.");
            }
            // Uniqueness is checked through the indexer. For example, with "A" stored as "x",
            // adding another item keyed "A" throws.
            if (this[item.Key] != null)
            {
                throw new InvalidOperationException("All items in the collection must have unique keys.");
            }
        }

        private void ItemChanged(object sender, EventArgs e)
        {
            OnCollectionChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Raises the <see cref="CollectionChanged"/> event.
        /// </summary>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected virtual void OnCollectionChanged(EventArgs e)
        {
            if (CollectionChanged != null)
            {
                CollectionChanged(this, e);
            }
        }

        protected override void InsertItem(int index, StringKeyValueSettings item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            VerifyItemNotAlreadyInCollection(item);
            // Subscribing before the item is stored means later value changes on it raise
            // CollectionChanged.
            item.PropertyChanged += ItemChanged;
            base.InsertItem(index, item);
            OnCollectionChanged(EventArgs.Empty);
        }

        protected override void RemoveItem(int index)
        {
            this[index].PropertyChanged -= ItemChanged;
            base.RemoveItem(index);
            OnCollectionChanged(EventArgs.Empty);
        }

        protected override void SetItem(int index, StringKeyValueSettings item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            // The check runs while the outgoing item is still in the collection. So replacing an
            // item with another of the same key and a non-null value throws.
            VerifyItemNotAlreadyInCollection(item);

            var previousItem = this[index];
            // Detaching from the outgoing item stops its later changes from reaching this
            // collection's event.
            previousItem.PropertyChanged -= ItemChanged;

            item.PropertyChanged += ItemChanged;
            base.SetItem(index, item);
            OnCollectionChanged(EventArgs.Empty);
        }

        protected override void ClearItems()
        {
            // Every handler is detached before the clear, and a single CollectionChanged is raised
            // for the whole clear.
            foreach (var item in this)
            {
                item.PropertyChanged -= ItemChanged;
            }
            base.ClearItems();
            OnCollectionChanged(EventArgs.Empty);
        }

        #endregion
    }
}
