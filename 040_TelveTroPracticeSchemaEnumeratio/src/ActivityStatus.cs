/*
 * Active or inactive activity status; zero, the default value, has no name.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum ActivityStatus
    {
        Active = 1,
        Inactive = 2
    }
}
