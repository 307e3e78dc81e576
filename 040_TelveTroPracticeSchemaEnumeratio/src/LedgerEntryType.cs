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
    }
}
