/*
 * Compares rows of column values as whole arrays, using ColumnValueEqualityComparer at each
 * position.
 */
using System.Collections.Generic;
using System.Linq;

namespace TelveTro.Common
{
    public class ColumnValueArrayEqualityComparer : IEqualityComparer<object[]>
    {
        private static readonly IEqualityComparer<object> _valueEqualityComparer = new ColumnValueEqualityComparer();

        public bool Equals(object[] x, object[] y)
        {
            bool result = false;
            // Arrays of different lengths are unequal. A null array throws when Length is read.
            if (x.Length == y.Length)
            {
                result = Enumerable.Range(0, x.Length).All(i => _valueEqualityComparer.Equals(x[i], y[i]));
            }
            return result;
        }

        public int GetHashCode(object[] obj)
        {
            // Folds the element hashes as sum * 17 + h, so [a, b] hashes to 17·h(a) + h(b) and
            // order matters. Overflow wraps in an unchecked context.
            var result = obj.Aggregate(0, (sum, item) => sum * 17 + _valueEqualityComparer.GetHashCode(item));
            return result;
        }
    }
}
