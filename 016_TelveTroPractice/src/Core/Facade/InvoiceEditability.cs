/*
 * Records why an invoice can or cannot be edited, approved, posted or changed as a bit set, so one
 * value can hold several reasons at once.
 */
using System;

namespace TelveTro.Practice.Core.Facade
{
    /// <summary>
    /// Each member is a distinct power of two, so combine them with | and test them with &amp; or
    /// HasFlag; None is zero and means no bit is set.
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

        // Reasons the billing screens (063) report for an invoice that cannot be approved, posted or changed.
        ApprovedPosted = 0x2000,
        /// <summary>
        /// These status bits continue the same doubling sequence up to 0x10000000, which still fits
        /// in a signed int.
        /// </summary>
        ApprovableOpenApplication = 0x4000,
        UnapprovableOpenApplication = 0x8000,
        ApprovableAndDeletable = 0x10000,
        Unapprovable = 0x20000,
        ApprovedHasPayment = 0x40000,
        UnchangeableApprovedPosted = 0x80000,
        ApprovedAndAppliedPayment = 0x100000,
        UnchangeableSurchargePosted = 0x200000,
        UnchangeableWrittenOff = 0x400000,
        InvoiceIsDigita = 0x800000,
        CannotApproveVoid = 0x1000000,
        CannotPostVoid = 0x2000000,
        CannotUnpostVoid = 0x4000000,
        DigitaBatchPosted = 0x8000000,
        MarkedMovedPrinted = 0x10000000,
    }
}
