/*
 * Three billing methods, 1 to 3; each further name aliases one of them, e.g. NoInvoicing equals
 * Project.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum BillingMethod
    {
        Client = 1,
        Services = Client,
        Engagement = 2,
        Time = Engagement,
        TransactionBased = Engagement,
        Project = 3,
        Workflow = Project,
        NoInvoicing = Project,
    }
}
