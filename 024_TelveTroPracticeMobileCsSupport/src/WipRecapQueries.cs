/*
 * Builds the named table queries for the mobile work-in-progress (WIP) recap, both for the current
 * period and for a five-period history, at firm and per-client level. Current-period queries feed
 * entries through CurrentPeriodWipRecap. That method splits amounts into a beginning balance and
 * in-period movements, then left-joins the result onto a base row set so rows with no activity get
 * zero defaults. History queries start from WipRecapHistoryBase, which gives the produced amounts
 * still open at a given date. They pass it to the shared chart-pair summarizer for five period
 * ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using static TelveTro.PracticeSchema.Entities;
using static TelveTro.PracticeSchema.Fields;

namespace TelveTro.PracticeMobileCs.Support
{
    internal static class WipRecapQueries
    {
        /// <summary>
        /// Takes the firm's period boundaries as LowerDate and UpperDate, so they can be joined
        /// onto each entry and compared with EntryDate.
        /// </summary>
        private static readonly Expression _currentPeriod = Firm
            .DropAllBut(PeriodBeginDate, PeriodEndDate)
            .Rename(PeriodBeginDate, LowerDate)
            .Rename(PeriodEndDate, UpperDate);

        private static readonly Dictionary<FieldReference, Expression> _recapDefaults = new Dictionary<FieldReference, Expression>
        {
            [BeginningBalance] = decimal.Zero,
            [Produced] = decimal.Zero,
            [NonprogressBillAmount] = decimal.Zero,
            [Adjustment] = decimal.Zero,
            [ProgressBillAmount] = decimal.Zero,
            [EndingBalance] = decimal.Zero
        };

        /// <summary>
        /// Entries after UpperDate are removed first. Entries before LowerDate only build
        /// BeginningBalance, and the others count toward the movement columns. Bill amounts are
        /// negated so EndingBalance is a plain sum. Example: 100 produced and 40 progress-billed
        /// before the period gives a beginning balance of 60. Then 50 produced and 30
        /// non-progress-billed inside it gives NonprogressBillAmount -30 and an ending balance of
        /// 60 + 50 - 30 = 80.
        /// </summary>
        private static Expression CurrentPeriodWipRecap(Expression baseQuery, Expression summarizableQuery,
            IEnumerable<FieldReference> keyColumns)
        {
            Func<Expression, Expression> filterOutsidePeriod = x
                => Expression.IfThenElse(EntryDate >= LowerDate, x, 0m);

            var period = _currentPeriod
                .Join(summarizableQuery)
                .Restrict(EntryDate <= UpperDate)
                .SummarizeBy(keyColumns,
                    BeginningBalance.DefinedAs(Expression.Sum(Expression.IfThenElse(EntryDate < LowerDate,
                        Produced - NonprogressBillAmount - ProgressBillAmount + Adjustment,
                        0m))),
                    Produced.DefinedAs(Expression.Sum(filterOutsidePeriod(Produced))),
                    NonprogressBillAmount.DefinedAs(-Expression.Sum(filterOutsidePeriod(NonprogressBillAmount))),
                    Adjustment.DefinedAs(Expression.Sum(filterOutsidePeriod(Adjustment))),
                    ProgressBillAmount.DefinedAs(-Expression.Sum(filterOutsidePeriod(ProgressBillAmount))))
                .Extend(EndingBalance,
                    BeginningBalance
                    + Produced
                    + NonprogressBillAmount
                    + ProgressBillAmount
                    + Adjustment);

            // Base rows with no matching summary receive the zero values in _recapDefaults instead
            // of nulls.
            return ExpressionUtilities.LeftJoinWithDefaults(baseQuery, period, keyColumns, _recapDefaults);
        }

        /// <summary>
        /// With no key columns the entries collapse into firm-wide totals joined onto TrueTable.
        /// </summary>
        public static MobileCsTableQuery WipRecapByFirm()
            => new MobileCsTableQuery("WipRecapByFirm", CurrentPeriodWipRecap(Expression.TrueTable, Entities.ClientDateCache, new FieldReference[0]));

        internal static MobileCsTableQuery WipRecapByClient()
        {
            // Both the base rows and the entries use this active-client set, so every active
            // client gets a row, zeros included.
            var clients = MobileCsDataSource.ActiveClientsBase().DropAllBut(ClientKey, ClientId);
            return new MobileCsTableQuery("WipRecapByClient", CurrentPeriodWipRecap(clients,
                Entities.ClientDateCache.Join(clients, ClientKey), new[] { ClientKey }));
        }

        /// <summary>
        /// Keeps Produce-class sheet entries dated on or before openDate whose ledger entry is
        /// absent or posted after openDate. These are the amounts still unbilled as of that date.
        /// The ledger EntryDate is dropped before SheetEntryEntryDate is renamed to EntryDate,
        /// which avoids two columns with the same name.
        /// </summary>
        private static Expression WipRecapHistoryBase(DateTime openDate)
        {
            var sheetEntryAmount = new FieldReference(@"sheet_entry__amount");

            return Entities.ProductionAndBillingPosted
                .DropAllBut(ClientKey, SheetEntryEntryDate, sheetEntryAmount, SheetEntryActivityClassKey,
                    LedgerEntryKey)
                .LeftJoin(Entities.LedgerEntry.DropAllBut(LedgerEntryKey, EntryDate), LedgerEntryKey)
                .Restrict(LedgerEntryKey.IsNull() | EntryDate > openDate)
                .Drop(EntryDate)
                .Restrict(SheetEntryActivityClassKey == TelveTro.PracticeSchema.Enumerations.ActivityClass.Produce)
                .Restrict(SheetEntryEntryDate <= openDate)
                .Rename(sheetEntryAmount, Amount)
                .Rename(SheetEntryEntryDate, EntryDate)
                .DropAllBut(ClientKey, EntryDate, Amount);
        }

        /// <summary>
        /// AtLeastOneRow falls back to the five default chart pairs, labelled in the provider's
        /// language, when the summary has no rows.
        /// </summary>
        internal static MobileCsTableQuery WipRecapHistoryByFirm(IDataService dataService)
            => new MobileCsTableQuery("WipRecapHistoryByFirm",
                ExpressionUtilities.AtLeastOneRow(
                    ExpressionUtilities.SummarizeAndExtendWithChartPairsToNPeriodEnds(dataService,
                        WipRecapHistoryBase, 5, Enumerable.Empty<FieldReference>()),
                    ExpressionUtilities.ChartPairDefaults(5, dataService.LanguageProvider.Language)));

        internal static MobileCsTableQuery WipRecapHistoryByClient(IDataService dataService)
        {
            // ClientKey is used for the join and then dropped, so the output holds ClientId and
            // the chart-pair columns.
            var result = ExpressionUtilities
                .LeftJoinWithDefaults(
                    MobileCsDataSource.ActiveClientsBase().DropAllBut(ClientId, ClientKey),
                    ExpressionUtilities.SummarizeAndExtendWithChartPairsToNPeriodEnds(dataService,
                        WipRecapHistoryBase, 5, new[] { ClientKey }),
                    new[] { ClientKey }, ExpressionUtilities.ChartPairDefaults(5, dataService.LanguageProvider.Language))
                .Drop(ClientKey);
            return new MobileCsTableQuery("WipRecapHistoryByClient", result);
        }
    }
}
