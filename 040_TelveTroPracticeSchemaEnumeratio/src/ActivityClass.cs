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
        Incident = 4,
        Lob = 5,
        Time = 6,
        Unknown = 7,
        Produce = 8,
        ActivityClass2 = 9,
        Engagement = 10,
        TimeAndExpense = 11,
        ActivityClass_Billing = 12,
        Client = 13,
    }
}
