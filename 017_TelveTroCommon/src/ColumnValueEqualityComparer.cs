/*
 * Provides equality for single column values by deferring to DataSetTools.ColumnValuesEqual, and
 * hashes byte arrays by content.
 */
using System.Linq;
using System.Collections.Generic;

namespace TelveTro.Common
{
    public class ColumnValueEqualityComparer : IEqualityComparer<object>
    {
        #region IEqualityComparer methods

        /// <summary>
        /// Both members are explicit, so they can be reached only through
        /// IEqualityComparer&lt;object&gt;.
        /// </summary>
        bool IEqualityComparer<object>.Equals(object x, object y)
        {
            return DataSetTools.ColumnValuesEqual(x, y);
        }

        int IEqualityComparer<object>.GetHashCode(object obj)
        {
            var objAsBytes = obj as byte[];
            if (objAsBytes == null)
                return obj.GetHashCode();

            // Byte arrays are hashed by their bytes rather than by reference, so equal contents
            // share a hash. A single byte 5 gives 6451 * 691 + 5 = 4457646.
            return objAsBytes.Aggregate(6451, (a, b) => a * 691 + b.GetHashCode());
        }

        #endregion
    }
}
