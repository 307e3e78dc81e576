/*
 * Four contact types, 1 to 4, each with aliases; ContactTypes tests these values for NetStaff and
 * NetClient support.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum ContactType
    {
        Client = 1,
        Person = Client,
        OrganizationMain = Client,
        Staff = 2,
        NetStaff = Staff,
        Standalone = 3,
        Organization = Standalone,
        Relationship = Standalone,
        Undetermined = Standalone,
        Referral = Standalone,
        Office = 4,
        Vendor = Office,
        Company = Office,
        RolodexContact = Office,
        Firm = Office,
    }
}
