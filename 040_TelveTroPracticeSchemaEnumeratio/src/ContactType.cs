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
        OrganizationMain = 5,
        Firm = 6,
        Undetermined = 7,
        NetStaff = 8,
        Vendor = 9,
        Person = 10,
        Referral = 11,
        Company = 12,
        Organization = 13,
        Relationship = 14,
        RolodexContact = 15,
    }
}
