/*
 * Engagement status is 1 or 2; Indeterminate aliases Inactive.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum EngagementStatus
    {
        Active = 1,
        Inactive = 2,
        Indeterminate = Inactive,
    }
}
