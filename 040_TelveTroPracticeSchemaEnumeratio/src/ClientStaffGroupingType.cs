/*
 * Only one client staff grouping, Partner, at value 1.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum ClientStaffGroupingType
    {
        Partner = 1
    }
}
