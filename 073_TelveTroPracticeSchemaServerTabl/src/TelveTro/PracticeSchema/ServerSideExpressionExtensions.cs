/*
 * Turns a TableReference into a PhysicalTableReference that is built from its Name alone.
 */
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
    internal static class ServerSideExpressionExtensions
    {
        internal static Expression Physical(this TableReference expression)
        {
            return new PhysicalTableReference(expression.Name);
        }
    }
}
