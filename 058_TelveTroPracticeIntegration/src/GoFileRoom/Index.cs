/*
 * Holds an immutable description of one GoFileRoom index field: its id, display name, type,
 * required and lookup flags, maximum length, and the id of a child index it points to. GetParent
 * pairs indexes by matching a parent's ChildElementsId to a child's Id.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace TelveTro.Practice.Integration.GoFileRoom
{
    [DebuggerDisplay("{_type} {_displayName}")]
    public class Index
    {
        private readonly string _childElementsId;
        private readonly string _displayName;
        private readonly string _type;
        private int _maxLength;
        private readonly bool _required;
        private readonly string _id;
        private readonly bool _lookup;

        /// <summary>
        /// id, displayName and type must be non-empty, or ArgumentOutOfRangeException is thrown.
        /// childElementsId may be null or empty, and GetParent never returns such an index as a
        /// parent.
        /// </summary>
        public Index(string id, string childElementsId, string displayName, string type, bool required, bool lookup,
            int maxLength)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new System.ArgumentOutOfRangeException(nameof(id));
            }

            if (string.IsNullOrEmpty(displayName))
            {
                throw new System.ArgumentOutOfRangeException(nameof(displayName));
            }

            if (string.IsNullOrEmpty(type))
            {
                throw new System.ArgumentOutOfRangeException(nameof(type));
            }

            _displayName = displayName;
            _id = id;
            _required = required;
            _type = type;
            _childElementsId = childElementsId;
            _lookup = lookup;
            _maxLength = maxLength;
        }

        public string ChildElementsId => _childElementsId;

        public string DisplayName => _displayName;

        public string Type => _type;

        public int MaxLength => _maxLength;

        public bool Required => _required;

        public string Id => _id;

        public bool IsLookupType => _lookup;

        /// <summary>
        /// Matches Type against the list type name from GfrStrings, ignoring case.
        /// </summary>
        public bool IsListType => Type != null && Type.Equals(Strings.GfrStrings.IndexTypes.List, System.StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Scans the candidates in order and returns the first whose ChildElementsId equals
        /// index.Id, ignoring case, or null if none does; when several match, the order of
        /// potentialParentIndexes decides. Example: for candidates with ChildElementsId "A" and
        /// "B", an index with Id "b" yields the second candidate.
        /// </summary>
        public static Index GetParent(Index index, IEnumerable<Index> potentialParentIndexes)
        {
            foreach (var i in potentialParentIndexes)
            {
                if (!string.IsNullOrEmpty(i.ChildElementsId) && i.ChildElementsId.Equals(index.Id, System.StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }

            return null;
        }

        public override string ToString()
        {
            if (_displayName != null)
            {
                return _displayName;
            }

            return string.Empty;
        }
    }
}
