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
        CreditNoteApplication
    }
}
