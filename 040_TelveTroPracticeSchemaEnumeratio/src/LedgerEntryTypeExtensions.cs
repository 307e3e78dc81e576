/*
 * Maps ledger entry types to a category and to a sign. GetCategory is the single mapping that the
 * three Is tests go through, so any type it omits makes all three throw. NormalSign uses its own
 * list and returns +1 for unlisted types instead of throwing.
 */
namespace TelveTro.PracticeSchema.Enumerations
{
    using System.Linq;

    public static class LedgerEntryTypeExtensions
    {
        /// <summary>
        /// Thirteen types are mapped: two to their own category, seven to Adjustment and four to
        /// Receipt. Anything else, including an undefined cast value, throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static LedgerEntryTypeCategory GetCategory(this LedgerEntryType type) =>
            type switch
            {
                LedgerEntryType.Invoice => LedgerEntryTypeCategory.Invoice,
                LedgerEntryType.ServiceCharge => LedgerEntryTypeCategory.ServiceCharge,

                LedgerEntryType.DebitMemo => LedgerEntryTypeCategory.Adjustment,
                LedgerEntryType.CreditMemo => LedgerEntryTypeCategory.Adjustment,
                LedgerEntryType.NonSufficientFunds => LedgerEntryTypeCategory.Adjustment,
                LedgerEntryType.WriteOff => LedgerEntryTypeCategory.Adjustment,
                LedgerEntryType.CreditCardReturn => LedgerEntryTypeCategory.Adjustment,
                LedgerEntryType.ProformaWriteOff => LedgerEntryTypeCategory.Adjustment,
                LedgerEntryType.CreditNoteApplication => LedgerEntryTypeCategory.Adjustment,

                LedgerEntryType.Check => LedgerEntryTypeCategory.Receipt,
                LedgerEntryType.Cash => LedgerEntryTypeCategory.Receipt,
                LedgerEntryType.CreditCard => LedgerEntryTypeCategory.Receipt,
                LedgerEntryType.ACH => LedgerEntryTypeCategory.Receipt,

                _ => throw new System.ArgumentOutOfRangeException(nameof(type))
            };

        public static bool IsAdjustment(this LedgerEntryType type) => type.GetCategory() == LedgerEntryTypeCategory.Adjustment;
        public static bool IsReceipt(this LedgerEntryType type) => type.GetCategory() == LedgerEntryTypeCategory.Receipt;
        /// <summary>
        /// Builds a two-item array on each call and checks the category against it.
        /// </summary>
        public static bool IsReceiptOrAdjustment(this LedgerEntryType type) => new[] { LedgerEntryTypeCategory.Receipt, LedgerEntryTypeCategory.Adjustment }.Contains(type.GetCategory());

        /// <summary>
        /// Returns -1 for all four receipts and for CreditMemo, WriteOff, ProformaWriteOff and
        /// CreditNoteApplication. DebitMemo, NonSufficientFunds and CreditCardReturn are
        /// adjustments that keep +1, as do Invoice and ServiceCharge.
        /// </summary>
        public static int NormalSign(this LedgerEntryType type) =>
            type switch
            {
                LedgerEntryType.Check => -1,
                LedgerEntryType.CreditMemo => -1,
                LedgerEntryType.WriteOff => -1,
                LedgerEntryType.Cash => -1,
                LedgerEntryType.CreditCard => -1,
                LedgerEntryType.ACH => -1,
                LedgerEntryType.ProformaWriteOff => -1,
                LedgerEntryType.CreditNoteApplication => -1,

                _ => 1,
            };
    }
}
