using System.Collections.Generic;

namespace TelveTro.Common.Collections
{
    /// <summary>Stand-in for the missing ToSingleList extension (used by 036, 042, 074): a sequence copied into a SingleList in order.</summary>
    public static class SingleListExtensions
    {
        public static SingleList ToSingleList<T>(this IEnumerable<T> items)
        {
            return SingleList.Map(items);
        }
    }
}
