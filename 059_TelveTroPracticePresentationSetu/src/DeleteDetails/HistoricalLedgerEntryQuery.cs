/*
 * Builds query expressions over ledger entries and invoices that are tied to a client or a staff
 * member, tagging rows with a SubGroup caption and, in the invoice and adjustment staff queries, a
 * PrimaryGroup caption. Static filters shared across methods select ledger entries by type:
 * invoices, service charges, or a set of receipt and adjustment types. Client methods restrict on
 * ClientKey. Staff methods copy or rename a billed, approved or posted staff field into StaffKey,
 * restrict on it, and union the branches. Each public method returns null when the entity name is
 * not the one it serves.
 */
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema;
using JetBrains.Annotations;
using static TelveTro.Common.StringFormatter;
using static TelveTro.PracticeSchema.Fields;

namespace TelveTro.Practice.Presentation.Setup.DeleteDetails
{
    internal static class HistoricalLedgerEntryQuery
    {
        /// <summary>
        /// Filter for invoice-type entries, reused by the client invoice query and by the join
        /// inside the private InvoiceQuery.
        /// </summary>
        private static readonly Expression invoiceType = LedgerEntryTypeKey == Enumerations.LedgerEntryType.Invoice;

        /// <summary>
        /// A client's invoice ledger entries, with ControlDate renamed to InvoiceDate; the type and
        /// client conditions are combined with &amp; into a single Restrict.
        /// </summary>
        [CanBeNull]
        public static Expression LedgerEntryInvoicesQuery([NotNull] string entityName, int key)
        {
            if (entityName != "Client")
                return null;

            Expression clientKeyEquals = ClientKey == key;

            return
                Entities.LedgerEntry
                    .DropAllBut(ControlDate, ClientKey, LedgerEntryTypeKey)
                    .Rename(ControlDate, InvoiceDate)
                    .Extend(new FieldReference("SubGroup"), SetupStrings.HistoricalLedgerEntryQuery_InvoicesGroup)
                    .Restrict(invoiceType & clientKeyEquals);
        }

        /// <summary>
        /// Eleven ledger entry types grouped as receipts and adjustments; used by both the client
        /// and the staff adjustment queries.
        /// </summary>
        private static readonly Expression adjustmentEntries =
            LedgerEntryTypeKey.In(
                Enumerations.LedgerEntryType.CreditMemo,
                Enumerations.LedgerEntryType.NonDeposited,
                Enumerations.LedgerEntryType.OnlinePaymentDeposit,
                Enumerations.LedgerEntryType.PaymentPlanReceipt,
                Enumerations.LedgerEntryType.PaymentPlanContribution,
                Enumerations.LedgerEntryType.Receipt,
                Enumerations.LedgerEntryType.ElectronicPayment,
                Enumerations.LedgerEntryType.PrepaymentApplication,
                Enumerations.LedgerEntryType.PrepaymentReceipt,
                Enumerations.LedgerEntryType.CreditCardDeposit,
                Enumerations.LedgerEntryType.CreditCardDepositApplication);

        /// <summary>
        /// Unlike the invoice query, this keeps both ControlDate and EntryDate and renames neither.
        /// </summary>
        [CanBeNull]
        public static Expression LedgerEntryAdjustmentsQuery([NotNull] string entityName, int key)
        {
            if (entityName != "Client")
                return null;

            Expression clientKeyEquals = ClientKey == key;

            return
                Entities.LedgerEntry
                    .DropAllBut(ControlDate, EntryDate, ClientKey, LedgerEntryTypeKey)
                    .Extend(new FieldReference("SubGroup"), SetupStrings.HistoricalLedgerEntryQuery_ReceiptAndAdjustmentEntriesGroup)
                    .Restrict(adjustmentEntries & clientKeyEquals);
        }

        private static readonly Expression serviceCharge = LedgerEntryTypeKey == Enumerations.LedgerEntryType.ServiceCharge;

        /// <summary>
        /// Service charge rows are labelled with the plural Adjustment glossary term rather than a
        /// fixed string.
        /// </summary>
        [CanBeNull]
        public static Expression LedgerEntryServiceChargesQuery([NotNull] string entityName, int key)
        {
            if (entityName != "Client")
                return null;

            Expression clientKeyEquals = ClientKey == key;

            return
                Entities.LedgerEntry
                    .DropAllBut(ControlDate, ClientKey, LedgerEntryTypeKey)
                    .Extend(new FieldReference("SubGroup"), GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Adjustment).Plural)
                    .Restrict(serviceCharge & clientKeyEquals);
        }

        /// <summary>
        /// Three branches: the billing staff comes from the Invoice row, and the approving and
        /// posting staff come from its ledger entry. Each branch copies its field into StaffKey
        /// before restricting, so an invoice billed and approved by the same staff member appears
        /// as two rows with different SubGroup values.
        /// </summary>
        [CanBeNull]
        public static Expression InvoiceQuery([NotNull] string entityName, int key)
        {
            if (entityName != "Staff")
                return null;

            var culture = Formatter.CurrentUICulture;

            return
                InvoiceQuery(SetupStrings.HistoricalLedgerEntryQuery_BilledByGroup)
                    .Extend(StaffKey, BilledStaffKey)
                    .Restrict(StaffKey == key)
                .Union(
                    InvoiceQuery(culture.GetCaption("Ledger_Entry", "approved__staff_KEY"))
                        .Extend(StaffKey, ApprovedStaffKey)
                        .Restrict(StaffKey == key))
                .Union(
                    InvoiceQuery(culture.GetCaption("Ledger_Entry", "posted__staff_KEY"))
                        .Extend(StaffKey, PostedStaffKey)
                        .Restrict(StaffKey == key));
        }

        /// <summary>
        /// Invoices joined on LedgerEntryKey to their ledger entries. The invoiceType restriction
        /// on the joined side drops any invoice whose ledger entry is not an invoice, and the join
        /// brings in the approved and posted staff keys.
        /// </summary>
        private static Expression InvoiceQuery() => 
            Entities.Invoice
                .DropAllBut(InvoiceNumber, LedgerEntryKey, BilledStaffKey, InvoiceDate)
                .Extend(new FieldReference("PrimaryGroup"), SetupStrings.HistoricalLedgerEntryQuery_InvoicesGroup)
                .Join(Entities.LedgerEntry.DropAllBut(LedgerEntryKey, LedgerEntryTypeKey, ApprovedStaffKey, PostedStaffKey).Restrict(invoiceType), LedgerEntryKey);

        /// <summary>
        /// Adds the per-branch SubGroup caption on top of the shared invoice projection.
        /// </summary>
        private static Expression InvoiceQuery(string referenceBand) => InvoiceQuery().Extend(new FieldReference("SubGroup"), referenceBand);

        /// <summary>
        /// For receipts and adjustments, only the approving and posting staff are matched.
        /// </summary>
        [CanBeNull]
        public static Expression AdjustmentQuery([NotNull] string entityName, int key)
        {
            if (entityName != "Staff")
                return null;

            var culture = Formatter.CurrentUICulture;

            return
                AdjustmentQuery(culture.GetCaption("Ledger_Entry", "approved__staff_KEY"))
                    .Extend(StaffKey, ApprovedStaffKey)
                    .Restrict(StaffKey == key)
                .Union(
                    AdjustmentQuery(culture.GetCaption("Ledger_Entry", "posted__staff_KEY"))
                        .Extend(StaffKey, PostedStaffKey)
                        .Restrict(StaffKey == key));
        }

        /// <summary>
        /// Unlike InvoiceQuery(), this applies the type filter directly to the ledger entry, with
        /// no join.
        /// </summary>
        private static Expression AdjustmentQuery(string referenceBand) => 
            Entities.LedgerEntry
                .DropAllBut(LedgerEntryKey, LedgerEntryTypeKey, ControlDate, EntryDate, ApprovedStaffKey, PostedStaffKey)
                .Extend(new FieldReference("SubGroup"), referenceBand)
                .Extend(new FieldReference("PrimaryGroup"), SetupStrings.HistoricalLedgerEntryQuery_ReceiptAndAdjustmentEntriesGroup)
                .Restrict(adjustmentEntries);

        /// <summary>
        /// Renames PostedStaffKey to StaffKey instead of extending, so the posted field itself is
        /// tested. In C#, == binds tighter than &amp;, so the condition is (StaffKey == key) &amp;
        /// serviceCharge. SubGroup is built by passing the plural Adjustment term to Format with a
        /// template string.
        /// </summary>
        [CanBeNull]
        public static Expression ServiceChargePostedBy([NotNull] string entityName, int key)
        {
            if (entityName != "Staff")
                return null;

            return
                Entities.LedgerEntry
                    .DropAllBut(PostedStaffKey, LedgerEntryKey, LedgerEntryTypeKey, ControlDate)
                    .Rename(PostedStaffKey, StaffKey)
                    .Extend(new FieldReference("SubGroup"), Format(SetupStrings.HistoricalLedgerEntryQuery_ServiceChargesPostedByGroup, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Adjustment).Plural))
                    .Restrict(StaffKey == key & serviceCharge);
        }
    }
}
