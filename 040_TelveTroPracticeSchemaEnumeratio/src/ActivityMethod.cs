/*
 * Names activity methods as two values, Time and Expense, each with many aliases, plus NotSet at
 * 10.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum ActivityMethod
    {
        Time = 1,
        Service = Time,
        Actual = Time,
        ActivityDriven = Time,
        BillingRate = Time,
        TimeMultiplier = Time,
        Expense = 2,
        ExpenseUnitPlus = Expense,
        TimeAndExpenses = Expense,
        Amount = Expense,
        AdministrativeActivity = Expense,
        NotSet = 10,
    }
}
