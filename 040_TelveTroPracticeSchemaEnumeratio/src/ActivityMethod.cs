namespace TelveTro.PracticeSchema.Enumerations
{
    /// <summary>
    /// Records whether an activity is time or expense.
    /// </summary>
    public enum ActivityMethod
    {
        Time = 1,
        Expense = 2,
        Service = 3,
        Amount = 4,
        Actual = 5,
        ActivityDriven = 6,
        AdministrativeActivity = 7,
        BillingRate = 8,
        ExpenseUnitPlus = 9,
        NotSet = 10,
        TimeMultiplier = 11,
        TimeAndExpenses = 12,
    }
}
