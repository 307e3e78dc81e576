/*
 * Exposes a grouping's number as an int, e.g. Partner gives 1; undefined values pass through
 * unchanged.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public static class ClientStaffGroupingTypeExtensions
    {
        public static int ToUnderlyingValue(this ClientStaffGroupingType enumValue)
        {
            return (int)enumValue;
        }
    }
}
