namespace TelveTro.PracticeSchema.Enumerations
{
    /// <summary>
    /// Kinds of contact. ContactTypes decides which of these portal user kinds can use.
    /// </summary>
    public enum ContactType
    {
        Client = 1,
        Staff = 2,
        Standalone = 3,
        Office = 4,
        OrganizationMain = Client,
        Firm = Office,
        Undetermined = Standalone,
        NetStaff = Staff,
        Vendor = Office,
        Person = Client,
        Referral = Standalone,
        Company = Office,
        Organization = Standalone,
        Relationship = Standalone,
        RolodexContact = Office,
    }
}
