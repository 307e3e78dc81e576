namespace TelveTro.PracticeSchema.Enumerations
{
    /// <summary>
    /// Values run from 1 to 13 in declaration order. Reordering the members would change the stored
    /// values. GetCategory must also cover every member.
    /// </summary>
    public enum LedgerEntryType
    {
        Invoice = 1,
        ServiceCharge,
        DebitMemo,
        Check,
        CreditMemo,
        NonSufficientFunds,
        WriteOff,
        Cash,
        CreditCard,
        CreditCardReturn,
        ACH,
        ProformaWriteOff,
        CreditNoteApplication,
        BadDebt = 14,
        BalanceAdjustment = 15,
        Charge = 16,
        ChargeAdjustment = 17,
        Credit = 18,
        Discount = 19,
        OpeningBalance = 20,
        Proforma = 21,
        Receipt = 22,
        Receivable = 23,
        Refund = 24,
        AccountsReceivableInvoice = 25,
        BackingOutManualReceipt = 26,
        CashReceipt = 27,
        CreditCardPayment = 28,
        DebitMemoToClient = 29,
        DigitaReceipt = 30,
        ElectronicPayment = 31,
        InvoiceFromClient = 32,
        InvoicePayment = 33,
        NSFMemoReturned = 34,
        ProformaCreditNote = 35,
        RejectAch = 36,
        SubmittedElectronicPayment = 37,
        CreditCardTransactionReceipt = 38,
    }
}
