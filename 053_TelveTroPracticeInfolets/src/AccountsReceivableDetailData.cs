/*
 * Builds and runs ledger queries for one client's accounts receivable. GetSummary and GetDetail
 * both start from the same posted-entry view and choose the client by either the principal client
 * key or the client key. They total amounts per ledger entry and join the ledger entry's own
 * columns. GetDetail keeps only entries paired with one target entry and counts only amounts
 * applied to that target. InvoiceIsViewable checks whether an invoice-office row for an entry
 * passes the caller's office security restriction. Columns holds the column names of the returned
 * tables.
 */
using System.Data;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.DataService;
using TelveTro.Common.Log;
using TelveTro.PracticeSchema;
using JetBrains.Annotations;

namespace TelveTro.Practice.Infolets
{
    public static class AccountsReceivableDetailData
    {
        public static class Columns
        {
            public const string LedgerEntryKey = "ledger_entry_KEY";

            public const string ControlDate = "control_date";

            public const string EntryDate = "entry_date";

            public const string Date = "entry_date";

            public static readonly string BankAccountId = "bank_account__bank_account_id";

            public static readonly string BankAccountDescription = "bank_account__description";

            /// <summary>
            /// These two names come from Fields members at type initialization, so they are static
            /// readonly rather than const.
            /// </summary>
            public static readonly string ClientId = Fields.ClientClientId.ToString();

            public static readonly string GalsaVelscription = Fields.GalsaVelscription.ToString();

            public const string LedgerEntryTypeId = "ledger_entry_type__ledger_entry_type_id";

            public const string LedgerEntryTypeKey = "ledger_entry_type_KEY";

            public const string LedgerEntryTypeDetailedDescription = "ledger_entry_type_detailed_description";

            public const string Reference = "reference";

            public const string Amount = "amount";

            public const string AppliedAmount = "applied_amount";

            public const string OpenAmount = "open_amount";

            public const string Comments = "comments";
        }

        /// <summary>
        /// When byClientFamily is true, rows match on the principal client key, so a whole client
        /// family's entries are included; otherwise only the client's own entries are. The
        /// filterArgs value may be null and is passed as is to the search filter builder.
        /// </summary>
        public static DataTable GetSummary([NotNull] ICommonDataService dataService, int clientKey, bool byClientFamily, [CanBeNull] ApplyFilterEventArgs filterArgs)
        {
            // These columns have no predefined Fields member, so they are referenced by their raw
            // names to be summed, added or kept.
            var bankAccountId = new FieldReference(Columns.BankAccountId);
            var bankAccountDescription = new FieldReference(Columns.BankAccountDescription);
            var ledgerEntryTypeId = new FieldReference(Columns.LedgerEntryTypeId);
            var ledgerEntryTypeDetailedDescription = new FieldReference(Columns.LedgerEntryTypeDetailedDescription);
            var openAmount = new FieldReference(Columns.OpenAmount);

            // Summarizing by ledger entry key collapses an entry's several application rows into
            // one row of sums; for example, rows applying 30 and 20 give an applied amount of 50.
            // Amount is dropped from the joined ledger entry so the summed Amount is the one kept.
            // The detailed description column is added empty. The search restriction runs after
            // the join, and DropAllBut then fixes the returned columns.
            var query = new TableReference("Ledger_Entry_And_Application_By_Sheet_Entry_Posted_View")
                .Restrict((byClientFamily ? Fields.PrincipalClientKey : Fields.ClientKey) == clientKey)
                .SummarizeBy(
                    new[]
                    {
                        Fields.LedgerEntryKey
                    },
                    Fields.Amount.DefinedAs(Expression.Sum(Fields.Amount)),
                    openAmount.DefinedAs(Expression.Sum(openAmount)),
                    Fields.AppliedAmount.DefinedAs(Expression.Sum(Fields.AppliedAmount)))
                .Join(
                    Entities.LedgerEntry.Drop(Fields.Amount),
                    Fields.LedgerEntryKey)
                .Extend(ledgerEntryTypeDetailedDescription, string.Empty)
                .Restrict(FilterTools.BuildSearchFilterRestriction(dataService, Fields.LedgerEntryKey, filterArgs))
                .DropAllBut(
                    Fields.ControlDate,
                    Fields.EntryDate,
                    Fields.EntryNumber,
                    bankAccountId,
                    bankAccountDescription,
                    Fields.ClientClientId,
                    Fields.GalsaVelscription,
                    ledgerEntryTypeId,
                    Fields.Reference,
                    Fields.Comments,
                    Fields.LedgerEntryKey,
                    ledgerEntryTypeDetailedDescription,
                    Fields.LedgerEntryTypeKey,
                    Fields.Amount,
                    openAmount,
                    Fields.AppliedAmount);

            // Log lines bracket the query call so its start and end appear in the log.
            Logger.Info("Starting AR Detail summary query...");
            var returnValue = dataService.QueryTable(query);
            Logger.Info("AR Detail summary completed.");
            return returnValue;
        }

        /// <summary>
        /// Returns one row per entry of the client that the application view pairs with
        /// ledgerEntryKey. No search filter is applied here, and no final column trim happens, so
        /// the joined ledger entry columns pass through.
        /// </summary>
        public static DataTable GetDetail([NotNull] ICommonDataService dataService, int clientKey, bool byClientFamily, int ledgerEntryKey)
        {
            var bankAccountId = new FieldReference(Columns.BankAccountId);
            var bankAccountDescription = new FieldReference(Columns.BankAccountDescription);
            var ledgerEntryTypeId = new FieldReference(Columns.LedgerEntryTypeId);
            var ledgerEntryTypeDetailedDescription = new FieldReference(Columns.LedgerEntryTypeDetailedDescription);
            var openAmount = new FieldReference(Columns.OpenAmount);

            // The inner join keeps only entries that appear on the "from" side of an application
            // whose "to" side is the target, renamed so it joins on LedgerEntryKey. Applied amount
            // sums only rows applied to the target. For example, an entry applying 40 to the
            // target and 10 elsewhere shows 40, while Amount and open amount are summed without
            // that condition.
            var query = new TableReference("Ledger_Entry_And_Application_By_Sheet_Entry_Posted_View")
                .Join(new TableReference("Ledger_Entry_Application_Double_View")
                    .Restrict(Fields.ToLedgerEntryKey == ledgerEntryKey)
                    .Rename(Fields.FromLedgerEntryKey, Fields.LedgerEntryKey)
                    .DropAllBut(Fields.LedgerEntryKey), Fields.LedgerEntryKey)
                .Restrict((byClientFamily ? Fields.PrincipalClientKey : Fields.ClientKey) == clientKey)
                .SummarizeBy(
                    new[]
                    {
                        Fields.LedgerEntryKey
                    },
                    Fields.AppliedAmount.DefinedAs(Expression.Sum(Expression.IfThenElse(new FieldReference("applied__ledger_entry_KEY") == ledgerEntryKey, Fields.AppliedAmount, 0.00M))),
                    Fields.Amount.DefinedAs(Expression.Sum(Fields.Amount)),
                    openAmount.DefinedAs(Expression.Sum(openAmount)))
                .Join(
                    Entities.LedgerEntry.DropAllBut(Fields.ControlDate, Fields.EntryDate, Fields.EntryNumber, bankAccountId, bankAccountDescription, Fields.ClientClientId, Fields.GalsaVelscription, ledgerEntryTypeId, Fields.Reference, Fields.Comments, Fields.LedgerEntryTypeKey, Fields.LedgerEntryKey, Fields.LedgerEntryTypeDescription),
                    Fields.LedgerEntryKey)
                .Extend(ledgerEntryTypeDetailedDescription, string.Empty);

            Logger.Info("Starting AR Detail summary query...");
            var returnValue = dataService.QueryTable(query);
            Logger.Info("AR Detail summary completed.");
            return returnValue;
        }

        /// <summary>
        /// Returns true only when the scalar query result is an int. A null or non-int result gives
        /// false.
        /// </summary>
        public static bool InvoiceIsViewable([NotNull] ICommonDataService dataService, int ledgerEntryKey)
        {
            // The office restriction is built from the caller's authorization and a billing
            // privilege and is applied to the invoice's office key.
            var office = TableModules.Staff.OfficeSecurityRestriction(dataService.Authorization, Privileges.CSP_Data_Billing_Bill_MOSO,
                Fields.OfficeKey, null);
            var query = Entities.InvoiceOffice
                .Restrict(Fields.LedgerEntryKey == ledgerEntryKey)
                .Restrict(office)
                .DropAllBut(Fields.LedgerEntryKey);

            return (dataService.QueryScalar(query) as int?).HasValue;
        }
    }
}
