/*
 * Contact status: Active is 1 and Inactive is 2; the default zero has no name.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum ContactStatus
    {
        Active = 1,
        Inactive = 2
    }
}
