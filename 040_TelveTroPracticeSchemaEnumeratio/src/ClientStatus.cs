/*
 * Client status values 1 to 3; zero, the default value, has no name.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum ClientStatus
    {
        Active = 1,
        Inactive = 2,
        OnHold = 3
    }
}
