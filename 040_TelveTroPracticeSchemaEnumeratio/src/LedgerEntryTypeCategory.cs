/*
 * Four categories numbered implicitly 1 to 4; ClientAccountsReceivableFinanceComponent equals
 * Receipt.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum LedgerEntryTypeCategory
    {
        Invoice = 1,
        ServiceCharge,
        Adjustment,
        Receipt,
        ClientAccountsReceivableFinanceComponent = Receipt,
    }
}
