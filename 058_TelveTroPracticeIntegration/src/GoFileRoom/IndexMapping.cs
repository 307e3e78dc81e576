using System;
using System.Collections.Generic;

namespace TelveTro.Practice.Integration.GoFileRoom
{
    /// <summary>
    /// An index of a drawer paired with the value resolved for it.
    /// </summary>
    public class IndexMapping
    {
        public IndexMapping(Index index, IndexValue indexValue)
        {
            Index = index ?? throw new ArgumentNullException(nameof(index));
            IndexValue = indexValue ?? new IndexValue();
        }

        public Index Index { get; }

        public IndexValue IndexValue { get; }

        /// <summary>
        /// The mapping whose index has the given mapping's index as its child (see <see cref="GoFileRoom.Index.GetParent"/>); null when there is none.
        /// </summary>
        public static IndexMapping GetParent(IndexMapping mapping, IEnumerable<IndexMapping> potentialParents)
        {
            if (mapping == null || potentialParents == null)
            {
                return null;
            }

            foreach (var candidate in potentialParents)
            {
                if (!string.IsNullOrEmpty(candidate.Index.ChildElementsId) && candidate.Index.ChildElementsId.Equals(mapping.Index.Id, StringComparison.OrdinalIgnoreCase))
                {
                    return candidate;
                }
            }

            return null;
        }

        public override string ToString() => Index + " = " + IndexValue;
    }
}
