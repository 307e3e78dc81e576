/*
 * Holds a fixed description of a link between two tables by name: the child table and key column,
 * and the parent table and key column, all set once in the constructor.
 * RelatedTableEntryCollection wraps a list or array of entries as a read-only collection.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace TelveTro.Common.DataService
{
    public class RelatedTableEntry
    {
        private readonly string _childKeyName;
        private readonly string _childTableName;
        private readonly string _parentKeyName;
        private readonly string _parentTableName;

        public RelatedTableEntry(
            string childTableName, string childKeyName, string parentTableName, string parentKeyName)
        {
            _childTableName = childTableName;
            _childKeyName = childKeyName;
            _parentTableName = parentTableName;
            _parentKeyName = parentKeyName;
        }

        public string ChildKeyName
        {
            get { return _childKeyName; }
        }

        public string ChildTableName
        {
            get { return _childTableName; }
        }

        public string ParentKeyName
        {
            get { return _parentKeyName; }
        }

        public string ParentTableName
        {
            get { return _parentTableName; }
        }
    }

    public class RelatedTableEntryCollection : ReadOnlyCollection<RelatedTableEntry>
    {
        /// <summary>
        /// ReadOnlyCollection wraps the given list instead of copying it, so later changes to that
        /// list show through.
        /// </summary>
        public RelatedTableEntryCollection(IList<RelatedTableEntry> list) : base(list)
        {
        }

        public RelatedTableEntryCollection(params RelatedTableEntry[] list) : base(list) { }
    }
}
