namespace TelveTro.PracticeSchema.Enumerations
{
    /// <summary>
    /// Finer kinds of ledger entry that extend LedgerEntryType. Some shared names have different
    /// numbers here. For example, Check is 5 here but 4 in LedgerEntryType, so never cast between
    /// the two.
    /// </summary>
    public enum LedgerEntrySubtype
    {
        Invoice = 1,
        ZeroInvoice = 2,
        ServiceCharge = 3,
        DebitMemo = 4,
        Check = 5,
        CreditMemo = 6,
        NonSufficientFunds = 7,
        WriteOff = 8,
        Cash = 9,
        CreditCard = 10,
        CreditCardReturn = 11,
        ACH = 12,
        ProformaWriteOff = 13,
        Proforma = 14,
        ProformaRelief = 15,
        CreditNote = 16,
        CreditNoteWIPRecover = 17,
        Refund = 18,
        CreditNoteApplication = 19,
        ActiveProforma = Proforma,
        FinalProformaInvoice = ProformaRelief,
        FinalizedProforma = ProformaRelief,
        ProformaInvoice = Proforma,
        Progress = 24,
        ProgressForNonRecoveredWIP = 25,
        RemainingWIPAdjustment = 26,
        RetainerDisbursement = 27,
        WIPAdjustment = 28,
        InvoiceRelief = ProformaRelief,
        StandaloneRelief = CreditNoteWIPRecover,
        DigitaProformaCreditNote = CreditNote,
        DigitaProformaFee = Proforma,
        DigitaProformaInvoice = Proforma,
        Writeoff = WriteOff,
        CashTransfer = CreditNote,
        EXT = 36,
        PaymentRequest = Proforma,
        PrepaidWithOrder = 38,
        ProFormaRelated = ProformaRelief,
        ContinuousSupply = 40,
        CreditNoteReceipt = 41,
        DraftProforma = Proforma,
        None = 43,
        Normal = Invoice,
        Payment = ZeroInvoice,
        ProgressRelief = ProformaRelief,
        StatementOfAccount = 47,
    }
}
