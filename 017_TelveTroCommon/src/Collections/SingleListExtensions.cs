// Stand-in for the missing ToSingleList extension (called by 036, 042 and 074): written from its callers.
using System.Collections.Generic;

namespace TelveTro.Common.Collections
{
    /// <summary>A sequence copied into a SingleList, in order.</summary>
    public static class SingleListExtensions
    {
        public static SingleList ToSingleList<T>(this IEnumerable<T> items)
        {
            return SingleList.Map(items);
        }
    }
}
