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
    }
}
