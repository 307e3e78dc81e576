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
        TransactionBased = Engagement,
        Workflow = Project,
        Services = Client,
        NoInvoicing = Project,
        Time = Engagement,
    }
}
