namespace TelveTro.PracticeSchema.Enumerations
{
    /// <summary>
    /// Records whether an activity is time or expense.
    /// </summary>
    public enum ActivityMethod
    {
        Service = Time,
        Actual = Time,
        ActivityDriven = Time,
        BillingRate = Time,
        TimeMultiplier = Time,
        Time = 1,
        Amount = Expense,
        AdministrativeActivity = Expense,
        Expense = 2,
        ExpenseUnitPlus = Expense,
        TimeAndExpenses = Expense,
        NotSet = 10,
    }
}
