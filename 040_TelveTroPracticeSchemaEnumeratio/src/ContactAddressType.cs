/*
 * Address kinds for a contact: business 1, home 2, other 3.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum ContactAddressType
    {
        Business = 1,
        Home = 2,
        Other = 3
    }
}
