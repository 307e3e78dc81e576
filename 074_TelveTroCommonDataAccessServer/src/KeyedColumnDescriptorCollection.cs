/*
 * Indexes column descriptors by their Name using ordinal, case-sensitive comparison, so a column
 * name matches only when its characters are exactly the same.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace TelveTro.Common.DataAccess.Server
{
    public class KeyedColumnDescriptorCollection : KeyedCollection<string, ColumnDescriptor>
    {
        public KeyedColumnDescriptorCollection()
            : base(StringComparer.Ordinal)
        {
        }

        /// <summary>
        /// A second item with the same name throws, as KeyedCollection does for duplicate keys.
        /// </summary>
        public KeyedColumnDescriptorCollection(IEnumerable<ColumnDescriptor> items)
            : this()
        {
            foreach (var item in items)
                Add(item);
        }

        /// <summary>
        /// The lookup dictionary can be null, for example before any item is added, so the names
        /// are then read from the items themselves.
        /// </summary>
        public IEnumerable<string> Keys => Dictionary != null ? Dictionary.Keys : this.Select(i => i.Name);

        protected override string GetKeyForItem(ColumnDescriptor item) => item.Name;
    }
}
