/*
 * Reference number parts numbered implicitly from None at 0 to Today at 11, so reordering them
 * changes their values.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum InvoiceReferenceNumberType
    {
        None = 0,
        AssociateId,
        DueDate,
        FirmYearEndDate,
        InvoiceCount,
        InvoiceDate,
        InvoiceNumber,
        OfficeId,
        PartnerId,
        PeriodEndDate,
        Text,
        Today
    }
}
