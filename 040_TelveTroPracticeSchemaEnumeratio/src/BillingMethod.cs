namespace TelveTro.PracticeSchema.Enumerations
{
    /// <summary>
    /// The level at which billing is done.
    /// </summary>
    public enum BillingMethod
    {
        Client = 1,
        Engagement = 2,
        Project = 3,
        TransactionBased = 4,
        Workflow = 5,
        Services = 6,
        NoInvoicing = 7,
        Time = 8,
    }
}
