// Stand-in for the missing ICommonType: the common base of CommonScalarType and CommonTableType, the type of a
// value or table an expression binds to. The tree reads no member through it.
namespace TelveTro.Common.DataService
{
    public interface ICommonType
    {
    }
}
