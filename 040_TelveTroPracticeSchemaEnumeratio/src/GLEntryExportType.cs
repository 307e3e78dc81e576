/*
 * Eleven export entry kinds, numbered 1 to 11 in declaration order without aliases.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum GLEntryExportType
    {
        Receipts = 1,
        AccountsReceivable = 2,
        CreditMemos = 3,
        DebitMemos = 4,
        ServiceCharges = 5,
        WriteOffs = 6,
        Revenue = 7,
        SalesTaxes = 8,
        ServiceTaxes = 9,
        ProgressBillings = 10,
        UnappliedReceipts = 11
    }
}
