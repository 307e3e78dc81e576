/*
 * Two office groupings, at 999 and 1000; zero has no name.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum OfficeGroupingType
    {
        ClientsOffice = 999,
        SpecifiedOffice = 1000
    }
}
