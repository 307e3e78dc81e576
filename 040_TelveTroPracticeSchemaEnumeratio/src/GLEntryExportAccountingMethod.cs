/*
 * Export accounting basis: accrual is 1 and cash is 2.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum GLEntryExportAccountingMethod
    {
        Accrual = 1,
        Cash = 2
    }
}
