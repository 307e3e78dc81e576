/*
 * Ledger entry subtypes with explicit values from 1 to 19 and a sparse tail up to 47, many of them
 * aliased.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    public enum LedgerEntrySubtype
    {
        Invoice = 1,
        Normal = Invoice,
        ZeroInvoice = 2,
        /// <summary>
        /// Payment is an alias of ZeroInvoice (2), not a value of its own.
        /// </summary>
        Payment = ZeroInvoice,
        ServiceCharge = 3,
        DebitMemo = 4,
        Check = 5,
        CreditMemo = 6,
        NonSufficientFunds = 7,
        WriteOff = 8,
        /// <summary>
        /// Writeoff differs from WriteOff only in case and aliases it at 8.
        /// </summary>
        Writeoff = WriteOff,
        Cash = 9,
        CreditCard = 10,
        CreditCardReturn = 11,
        ACH = 12,
        ProformaWriteOff = 13,
        PrepaidWithOrder = ProformaWriteOff,
        /// <summary>
        /// Proforma (14) has six aliases, the most in this enum, and ToString may print any of
        /// them.
        /// </summary>
        Proforma = 14,
        ActiveProforma = Proforma,
        ProformaInvoice = Proforma,
        DigitaProformaFee = Proforma,
        DigitaProformaInvoice = Proforma,
        PaymentRequest = Proforma,
        DraftProforma = Proforma,
        ProformaRelief = 15,
        FinalProformaInvoice = ProformaRelief,
        FinalizedProforma = ProformaRelief,
        InvoiceRelief = ProformaRelief,
        ProFormaRelated = ProformaRelief,
        ProgressRelief = ProformaRelief,
        CreditNote = 16,
        DigitaProformaCreditNote = CreditNote,
        CashTransfer = CreditNote,
        CreditNoteWIPRecover = 17,
        StandaloneRelief = CreditNoteWIPRecover,
        Refund = 18,
        CreditNoteApplication = 19,
        CreditNoteReceipt = CreditNoteApplication,
        /// <summary>
        /// Values 20 to 23 have no name; explicit numbers keep later members fixed.
        /// </summary>
        Progress = 24,
        ProgressForNonRecoveredWIP = 25,
        RemainingWIPAdjustment = 26,
        RetainerDisbursement = 27,
        WIPAdjustment = 28,
        EXT = 36,
        ContinuousSupply = 40,
        /// <summary>
        /// None is 43, not zero, so default(LedgerEntrySubtype) is an unnamed 0.
        /// </summary>
        None = 43,
        StatementOfAccount = 47,
    }
}
