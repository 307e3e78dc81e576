namespace TelveTro.PracticeSchema.Enumerations
{
    /// <summary>
    /// The level at which billing is done.
    /// </summary>
    public enum BillingMethod
    {
        Services = Client,
        Client = 1,
        TransactionBased = Engagement,
        Engagement = 2,
        Time = Engagement,
        Project = 3,
        Workflow = Project,
        NoInvoicing = Project,
    }
}
