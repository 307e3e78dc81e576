namespace TelveTro.PracticeSchema.Enumerations
{
    /// <summary>
    /// Records whether an activity is time or expense.
    /// </summary>
    public enum ActivityMethod
    {
        Time = 1,
        Expense = 2,
        Service = Time,
        Amount = Expense,
        Actual = Time,
        ActivityDriven = Time,
        AdministrativeActivity = Expense,
        BillingRate = Time,
        ExpenseUnitPlus = Expense,
        NotSet = 10,
        TimeMultiplier = Time,
        TimeAndExpenses = Expense,
    }
}
