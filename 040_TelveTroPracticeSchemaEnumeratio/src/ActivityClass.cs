namespace TelveTro.PracticeSchema.Enumerations
{
    /// <summary>
    /// Activity class. The stored values start at 1.
    /// </summary>
    public enum ActivityClass
    {
        Billable = 1,
        NonBillable = 2,
        Administrative = 3,
        Incident = Administrative,
        Lob = Administrative,
        Time = Billable,
        Unknown = 7,
        Produce = Billable,
        ActivityClass2 = NonBillable,
        Engagement = Billable,
        TimeAndExpense = Billable,
        ActivityClass_Billing = Billable,
        Client = Billable,
    }
}
