using System;

namespace TelveTro.Practice.Core.Facade
{
    /// <summary>
    /// Flags may be combined, for example ReadOnly | ReadOnlyDueToReceipts gives 0x0006, so test
    /// individual bits rather than comparing whole values.
    /// </summary>
    [Flags]
    public enum InvoiceEditability
    {
        None = 0x0000,

        Editable = 0x0001,
        ReadOnly = 0x0002,

        ReadOnlyDueToReceipts = 0x0004,
        ReadOnlyDueToServiceCharges = 0x0008,
        ReadOnlyDueToProgressBills = 0x0010,
        ReadOnlyDueToBillingApproval = 0x0020,
        ReadOnlyDueToPriorPeriodSecurity = 0x0040,
        ReadOnlyDueToMultiOfficeInvoice = 0x0080,
        ReadOnlyDueToMultiOfficeSheetEntry = 0x0100,
        ReadOnlyDueToNegativeInvoice = 0x0200,
        ReadOnlyDueToProformaSecurity = 0x0400,
        UnapprovedDueToTaxPoint = 0x0800,
        ReadOnlyCreditNote = 0x1000,
    }
}
