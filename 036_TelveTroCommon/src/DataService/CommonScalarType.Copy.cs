// Stand-in for the missing copy constructor of CommonScalarType (callers in 036, 042 and 074 use it): each
// argument left null keeps the value of the type copied.
using JetBrains.Annotations;

namespace TelveTro.Common.DataService
{
    public sealed partial class CommonScalarType
    {
        public CommonScalarType([NotNull] CommonScalarType type, int? precision = null, int? scale = null, bool? allowsNull = null, [CanBeNull] string collation = null)
            : this(type.ClrType, precision ?? type.Precision, scale ?? type.Scale, allowsNull ?? type.AllowsNull, collation ?? type.Collation)
        {
        }
    }
}
