/*
 * Builds a query named KeyFirmTotals that reports produced, adjusted, invoiced and collected
 * amounts as year-to-date, period-to-date and today totals. A one-row table holding today's date
 * is joined to the firm's period and year bounds, then to the client date cache, whose entries are
 * limited to the firm's year before summing. Year totals sum every remaining entry, while period
 * and today totals sum conditionally through two local helpers. The summary goes to
 * ExpressionUtilities.AtLeastOneRow with zero defaults for all twelve output fields, then is
 * wrapped as a MobileCsTableQuery.
 */
using System;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using JetBrains.Annotations;
using System.Collections.Generic;

namespace TelveTro.PracticeMobileCs.Support
{
    internal static class KeyFirmTotalsQuery
    {
        internal static MobileCsTableQuery KeyFirmTotals()
        {
            // DateTime.Today is read when this method runs, so the query compares entries against
            // the date at build time.
            FieldReference todayDate = new FieldReference("today");

            var expr = Expression.TrueTable
                .Extend(todayDate, DateTime.Today)
                .Join(Entities.Firm.DropAllBut(Fields.PeriodBeginDate, Fields.PeriodEndDate, Fields.YearBeginDate, Fields.YearEndDate));

            // Adds the value only for entries whose EntryDate lies between the bounds and 0
            // otherwise; a Produced of 50 dated before PeriodBeginDate adds 0 here yet still adds
            // 50 to ytd_produced if it falls within the year.
            Expression MakePeriodCondition(Expression beginDate, Expression endDate, Expression value)
            {
                return Expression.Sum(Expression.IfThenElse(Fields.EntryDate.Between(beginDate, endDate), value, 0M));
            }

            Expression MakeTodayCondition(Expression value)
            {
                return Expression.Sum(Expression.IfThenElse(Fields.EntryDate == todayDate, value, 0M));
            }

            // Both restrictions drop entries outside the firm's year before summarizing, so the
            // period and today sums also see only entries inside that year.
            expr = expr
                .Join(Entities.ClientDateCache)
                .Restrict(Fields.EntryDate >= Fields.YearBeginDate)
                .Restrict(Fields.EntryDate <= Fields.YearEndDate)
                .SummarizeBy(

                _ytdProduced.DefinedAs(Expression.Sum(Fields.Produced)),
                _ytdAdjusted.DefinedAs(Expression.Sum(Fields.Adjustment)),
                _ytdInvoiced.DefinedAs(Expression.Sum(Fields.Invoiced)),
                _ytdCollected.DefinedAs(Expression.Sum(Fields.Collected)),

                _ptdProduced.DefinedAs(MakePeriodCondition(Fields.PeriodBeginDate, Fields.PeriodEndDate, Fields.Produced)),
                _ptdAdjusted.DefinedAs(MakePeriodCondition(Fields.PeriodBeginDate, Fields.PeriodEndDate, Fields.Adjustment)),
                _ptdInvoiced.DefinedAs(MakePeriodCondition(Fields.PeriodBeginDate, Fields.PeriodEndDate, Fields.Invoiced)),
                _ptdCollected.DefinedAs(MakePeriodCondition(Fields.PeriodBeginDate, Fields.PeriodEndDate, Fields.Collected)),

                _todayProduced.DefinedAs(MakeTodayCondition(Fields.Produced)),
                _todayAdjusted.DefinedAs(MakeTodayCondition(Fields.Adjustment)),
                _todayInvoiced.DefinedAs(MakeTodayCondition(Fields.Invoiced)),
                _todayCollected.DefinedAs(MakeTodayCondition(Fields.Collected)));

            // Passes a zero for each of the twelve summary fields to AtLeastOneRow.
            expr = ExpressionUtilities.AtLeastOneRow(expr, _keyTotalDefaults);
            return new MobileCsTableQuery("KeyFirmTotals", expr);
        }

        /// <summary>
        /// Output column names for the year-to-date sums, also used as keys in _keyTotalDefaults.
        /// </summary>
        private static readonly FieldReference
            _ytdProduced = new FieldReference("ytd_produced"),
            _ytdAdjusted = new FieldReference("ytd_adjusted"),
            _ytdInvoiced = new FieldReference("ytd_invoiced"),
            _ytdCollected = new FieldReference("ytd_collected");

        private static readonly FieldReference
            _ptdProduced = new FieldReference("ptd_produced"),
            _ptdAdjusted = new FieldReference("ptd_adjusted"),
            _ptdInvoiced = new FieldReference("ptd_invoiced"),
            _ptdCollected = new FieldReference("ptd_collected");

        private static readonly FieldReference
            _todayProduced = new FieldReference("today_produced"),
            _todayAdjusted = new FieldReference("today_adjusted"),
            _todayInvoiced = new FieldReference("today_invoiced"),
            _todayCollected = new FieldReference("today_collected");

        /// <summary>
        /// Holds one 0M default per summary field, keyed by the same static FieldReference
        /// instances used in SummarizeBy.
        /// </summary>
        private static readonly IDictionary<FieldReference, Expression> _keyTotalDefaults = new Dictionary<FieldReference, Expression>
        {
            [_ytdProduced] = 0M,
            [_ytdAdjusted] = 0M,
            [_ytdInvoiced] = 0M,
            [_ytdCollected] = 0M,

            [_ptdProduced] = 0M,
            [_ptdAdjusted] = 0M,
            [_ptdInvoiced] = 0M,
            [_ptdCollected] = 0M,

            [_todayProduced] = 0M,
            [_todayAdjusted] = 0M,
            [_todayInvoiced] = 0M,
            [_todayCollected] = 0M
        };
    }
}
