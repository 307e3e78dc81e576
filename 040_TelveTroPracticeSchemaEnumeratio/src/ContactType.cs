namespace TelveTro.PracticeSchema.Enumerations
{
    /// <summary>
    /// Kinds of contact. ContactTypes decides which of these portal user kinds can use.
    /// </summary>
    public enum ContactType
    {
        OrganizationMain = Client,
        Client = 1,
        Person = Client,
        Staff = 2,
        NetStaff = Staff,
        Undetermined = Standalone,
        Referral = Standalone,
        Standalone = 3,
        Organization = Standalone,
        Relationship = Standalone,
        Firm = Office,
        Office = 4,
        Vendor = Office,
        Company = Office,
        RolodexContact = Office,
    }
}
