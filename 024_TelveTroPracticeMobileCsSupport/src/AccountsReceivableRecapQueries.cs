/*
 * Builds named accounts receivable table queries for the mobile client, either firm-wide or per
 * active client. The current-period recaps share one private builder. It uses the firm's period
 * dates to split entries into a beginning balance and period activity, then left-joins the result
 * onto a base table with zero defaults. The history queries pass a per-date ledger-entry function
 * to a shared helper for five period ends and fill gaps with chart-pair defaults.
 */
using System.Collections.Generic;
using System.Linq;

using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;

namespace TelveTro.PracticeMobileCs.Support
{
    internal static class AccountsReceivableRecapQueries
    {
        /// <summary>
        /// Zero values that LeftJoinWithDefaults supplies for base rows with no matching summary
        /// row, so a client with no entries still shows zero balances.
        /// </summary>
        private static readonly IDictionary<FieldReference, Expression> _recapDefaults = new Dictionary<FieldReference, Expression>
        {
            { Fields.BeginningBalance, 0.0m },
            { Fields.Invoiced, 0.0m },
            { Fields.ArReceived, 0.0m },
            { Fields.ArAdjustment, 0.0m },
            { Fields.ArServiceCharge, 0.0m },
            { Fields.EndingBalance, 0.0m },
        };

        /// <summary>
        /// The firm's current period bounds, renamed to LowerDate and UpperDate so they can sit
        /// beside entry fields in the joined query.
        /// </summary>
        private static readonly Expression _currentPeriod = Entities.Firm
            .DropAllBut(Fields.PeriodBeginDate, Fields.PeriodEndDate)
            .Rename(Fields.PeriodBeginDate, Fields.LowerDate)
            .Rename(Fields.PeriodEndDate, Fields.UpperDate);

        private static Expression CurrentPeriodArRecap(Expression baseQuery, Expression summarizableQuery, IEnumerable<FieldReference> keyColumns)
        {

            // Zeroes any value dated before the period start, so the activity columns count only
            // entries inside the period; for whole-day dates, EntryDate <= LowerDate minus one day
            // equals EntryDate < LowerDate.
            Expression BeforePeriodIfZero(Expression x) => Expression.IfThenElse(Fields.EntryDate <= Fields.LowerDate.AddDays(-1), 0.0m, x);

            Expression query = _currentPeriod

                .Join(summarizableQuery)

                .Restrict(Fields.EntryDate <= Fields.UpperDate)

                .SummarizeBy(
                    keyColumns,
                    Fields.BeginningBalance.DefinedAs(Expression.Sum(Expression.IfThenElse(
                        Fields.EntryDate < Fields.LowerDate,
                        Fields.Invoiced - Fields.ArReceived - Fields.ArAdjustment - Fields.ArServiceCharge,
                        0.0m))),

                    Fields.Invoiced.DefinedAs(Expression.Sum(BeforePeriodIfZero(Fields.Invoiced))),
                    Fields.ArReceived.DefinedAs(-Expression.Sum(BeforePeriodIfZero(Fields.ArReceived))),
                    Fields.ArAdjustment.DefinedAs(-Expression.Sum(BeforePeriodIfZero(Fields.ArAdjustment))),
                    Fields.ArServiceCharge.DefinedAs(-Expression.Sum(BeforePeriodIfZero(Fields.ArServiceCharge))))

                .Extend(
                    Fields.EndingBalance,
                    Fields.BeginningBalance + Fields.Invoiced + Fields.ArReceived + Fields.ArAdjustment + Fields.ArServiceCharge);

            return baseQuery.LeftJoinWithDefaults(query, keyColumns, _recapDefaults);
        }

        /// <summary>
        /// TrueTable as base and no key columns, so all ClientDateCache entries are summarized
        /// together into firm-wide totals.
        /// </summary>
        internal static MobileCsTableQuery ArRecapByFirm() => new MobileCsTableQuery(
            "ArRecapByFirm",
            CurrentPeriodArRecap(
                Expression.TrueTable,
                Entities.ClientDateCache,
                new FieldReference[0]));

        internal static MobileCsTableQuery ArRecapByClient()
        {
            Expression clientBase = MobileCsDataSource.ActiveClientsBase()
                .DropAllBut(Fields.ClientKey, Fields.ClientId);

            // Entries are joined to the active-client base so only those clients count, and the
            // left join then keeps every active client, with zeros where it has no entries.
            return new MobileCsTableQuery(
                "ArRecapByClient",
                CurrentPeriodArRecap(
                    clientBase,
                    Entities.ClientDateCache.Join(clientBase, Fields.ClientKey),
                    new[] { Fields.ClientKey }));
        }

        internal static MobileCsTableQuery ArRecapHistoryByFirm(IDataService dataService)
        {
            // For a given date, takes open ledger items as of the following day and keeps entries
            // dated on or before that date, exposing the open amount as Amount.
            Expression FirmLedgerEntries(System.DateTime openDate) => Entities
                .LedgerEntryOpenItemsBySubsidiary(openDate.AddDays(1))
                .DropAllBut(
                    Fields.ClientKey,
                    Fields.EntryDate,
                    Fields.PostedOpenAmount)
                .Restrict(Fields.EntryDate <= openDate)
                .Rename(Fields.PostedOpenAmount, Fields.Amount);

            return new MobileCsTableQuery(
                "ArRecapHistoryByFirm",
                ExpressionUtilities.AtLeastOneRow(
                    ExpressionUtilities.SummarizeAndExtendWithChartPairsToNPeriodEnds(
                        dataService,
                        FirmLedgerEntries,
                        5,
                        Enumerable.Empty<FieldReference>()),
                    ExpressionUtilities.ChartPairDefaults(5, dataService.LanguageProvider.Language)));
        }

        internal static MobileCsTableQuery ArRecapHistoryByClient(IDataService dataService)
        {
            // Same as the firm version, but restricted by join to active clients so each summary
            // row carries an active client's ClientKey.
            Expression ClientLedgerEntries(System.DateTime openDate) => Entities
                .LedgerEntryOpenItemsBySubsidiary(openDate.AddDays(1))
                .DropAllBut(
                    Fields.ClientKey,
                    Fields.EntryDate,
                    Fields.PostedOpenAmount)
                .Restrict(Fields.EntryDate <= openDate)
                .Rename(Fields.PostedOpenAmount, Fields.Amount)
                .Join(MobileCsDataSource
                        .ActiveClientsBase()
                        .DropAllBut(Fields.ClientKey),
                    Fields.ClientKey);

            // Every active client keeps a row through the left join, getting chart-pair defaults
            // when it has no entries; ClientKey is dropped after joining, leaving ClientId as the
            // identifier.
            Expression query = MobileCsDataSource.ActiveClientsBase()
                .DropAllBut(Fields.ClientId, Fields.ClientKey)
                .LeftJoinWithDefaults(
                    ExpressionUtilities.SummarizeAndExtendWithChartPairsToNPeriodEnds(
                        dataService,
                        ClientLedgerEntries,
                        5,
                        new[] { Fields.ClientKey }),
                    new[] { Fields.ClientKey },
                    ExpressionUtilities.ChartPairDefaults(5, dataService.LanguageProvider.Language))
                .Drop(Fields.ClientKey);

            return new MobileCsTableQuery("ArRecapHistoryByClient", query);
        }
    }
}
