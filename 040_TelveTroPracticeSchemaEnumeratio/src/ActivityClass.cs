/*
 * Groups activities into three numbered classes, each with alias names, plus Unknown at 7.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum ActivityClass
    {
        Billable = 1,
        /// <summary>
        /// Each alias compares equal to Billable, and ToString may print any of these names.
        /// </summary>
        Time = Billable,
        Produce = Billable,
        Engagement = Billable,
        TimeAndExpense = Billable,
        ActivityClass_Billing = Billable,
        Client = Billable,
        NonBillable = 2,
        ActivityClass2 = NonBillable,
        Administrative = 3,
        Incident = Administrative,
        Lob = Administrative,
        Unknown = 7,
    }
}
