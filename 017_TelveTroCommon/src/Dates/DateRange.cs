// Stand-in for the missing TelveTro.Common.Dates.DateRange: written from this program's calls and CommonStrings' texts.
using System;
using System.Globalization;

namespace TelveTro.Common.Dates
{
    /// <summary>
    /// A run of whole days from <see cref="LowerInclusive"/> up to, not including,
    /// <see cref="UpperExclusive"/>; <see cref="InclusiveUpper"/> is its last day.
    /// </summary>
    [Serializable]
    public struct DateRange : IEquatable<DateRange>
    {
        /// <summary>The single day that holds <paramref name="day"/>.</summary>
        public DateRange(DateTime day)
            : this(day.Date, day.Date.AddDays(1))
        {
        }

        public DateRange(DateTime lowerInclusive, DateTime upperExclusive)
        {
            LowerInclusive = lowerInclusive;
            UpperExclusive = upperExclusive;
        }

        public DateTime LowerInclusive { get; }

        public DateTime UpperExclusive { get; }

        public DateTime InclusiveUpper => UpperExclusive.AddDays(-1);

        public int Days => (UpperExclusive - LowerInclusive).Days;

        /// <summary>The same days moved by <paramref name="offset"/>.</summary>
        public DateRange Offset(TimeSpan offset) => new DateRange(LowerInclusive + offset, UpperExclusive + offset);

        public bool Contains(DateTime value) => LowerInclusive <= value && value < UpperExclusive;

        public bool IntersectsWith(DateRange other) => LowerInclusive < other.UpperExclusive && other.LowerInclusive < UpperExclusive;

        /// <summary>The days both ranges hold; an empty range at the later start when they do not meet.</summary>
        public DateRange Intersect(DateRange other)
        {
            var lower = LowerInclusive > other.LowerInclusive ? LowerInclusive : other.LowerInclusive;
            var upper = UpperExclusive < other.UpperExclusive ? UpperExclusive : other.UpperExclusive;
            return new DateRange(lower, upper < lower ? lower : upper);
        }

        /// <summary>From the day of <paramref name="lowerInclusive"/> through the day of <paramref name="upperInclusive"/>.</summary>
        public static DateRange FromInclusive(DateTime lowerInclusive, DateTime upperInclusive)
        {
            return new DateRange(lowerInclusive.Date, upperInclusive.Date.AddDays(1));
        }

        /// <summary>The seven days ending on the <paramref name="weekEndsOn"/> day on or after <paramref name="date"/>.</summary>
        public static DateRange FromWeekContaining(DateTime date, DayOfWeek weekEndsOn)
        {
            var lastDay = date.Date.AddDays(((int)weekEndsOn - (int)date.DayOfWeek + 7) % 7);
            return FromInclusive(lastDay.AddDays(-6), lastDay);
        }

        public static DateRange FromMonthContaining(DateTime date)
        {
            var first = new DateTime(date.Year, date.Month, 1, 0, 0, 0, date.Kind);
            return new DateRange(first, first.AddMonths(1));
        }

        /// <summary>The calendar quarter (January, April, July or October on) that holds the date.</summary>
        public static DateRange FromQuarterContaining(DateTime date)
        {
            var first = new DateTime(date.Year, (date.Month - 1) / 3 * 3 + 1, 1, 0, 0, 0, date.Kind);
            return new DateRange(first, first.AddMonths(3));
        }

        public static DateRange FromYearContaining(DateTime date)
        {
            var first = new DateTime(date.Year, 1, 1, 0, 0, 0, date.Kind);
            return new DateRange(first, first.AddYears(1));
        }

        /// <summary>
        /// The quarter of <paramref name="year"/> (three months from its start each, the last one
        /// ending with the year) that holds <paramref name="asOfDate"/>, clamped to the first or last.
        /// </summary>
        public static DateRange CalculateQuarter(DateRange year, DateTime asOfDate)
        {
            var months = (asOfDate.Year - year.LowerInclusive.Year) * 12 + asOfDate.Month - year.LowerInclusive.Month;
            if (asOfDate.Day < year.LowerInclusive.Day) months--;
            var quarter = Math.Max(0, Math.Min(3, months / 3));
            var lower = year.LowerInclusive.AddMonths(quarter * 3);
            return new DateRange(lower, quarter == 3 ? year.UpperExclusive : lower.AddMonths(3));
        }

        /// <summary>The whole days that cover the time range.</summary>
        public static DateRange Encompass(DateTimeRange range)
        {
            var lower = range.LowerInclusive.Date;
            var upper = range.UpperExclusive == range.UpperExclusive.Date ? range.UpperExclusive : range.UpperExclusive.Date.AddDays(1);
            return new DateRange(lower, upper > lower ? upper : lower.AddDays(1));
        }

        public static DateRange SpecifyKind(DateRange range, DateTimeKind kind)
        {
            return new DateRange(DateTime.SpecifyKind(range.LowerInclusive, kind), DateTime.SpecifyKind(range.UpperExclusive, kind));
        }

        public bool Equals(DateRange other) => LowerInclusive == other.LowerInclusive && UpperExclusive == other.UpperExclusive;

        public override bool Equals(object obj) => obj is DateRange other && Equals(other);

        public override int GetHashCode() => LowerInclusive.GetHashCode() ^ (UpperExclusive.GetHashCode() * 31);

        public static bool operator ==(DateRange left, DateRange right) => left.Equals(right);

        public static bool operator !=(DateRange left, DateRange right) => !left.Equals(right);

        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, CommonStrings.DateRange_ToFrom(CultureInfo.CurrentUICulture),
                LowerInclusive.ToString("d", CultureInfo.CurrentCulture), InclusiveUpper.ToString("d", CultureInfo.CurrentCulture));
        }
    }
}
