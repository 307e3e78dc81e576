// Stand-in for the missing TelveTro.Common.Dates.DateTimeRange: written from this program's calls.
using System;
using System.Globalization;

namespace TelveTro.Common.Dates
{
    /// <summary>
    /// A span of time from <see cref="LowerInclusive"/> up to, but not including,
    /// <see cref="UpperExclusive"/>.
    /// </summary>
    [Serializable]
    public struct DateTimeRange : IEquatable<DateTimeRange>
    {
        public DateTimeRange(DateTime lowerInclusive, DateTime upperExclusive)
        {
            LowerInclusive = lowerInclusive;
            UpperExclusive = upperExclusive;
        }

        /// <summary>From the first day of the date range to the end of its last day.</summary>
        public DateTimeRange(DateRange range)
            : this(range.LowerInclusive, range.UpperExclusive)
        {
        }

        public DateTime LowerInclusive { get; }

        public DateTime UpperExclusive { get; }

        public TimeSpan Duration => UpperExclusive - LowerInclusive;

        public bool Equals(DateTimeRange other)
        {
            return LowerInclusive == other.LowerInclusive && UpperExclusive == other.UpperExclusive;
        }

        public override bool Equals(object obj)
        {
            return obj is DateTimeRange other && Equals(other);
        }

        public override int GetHashCode()
        {
            return LowerInclusive.GetHashCode() ^ (UpperExclusive.GetHashCode() * 31);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, CommonStrings.DateTimeRange_ToString(CultureInfo.CurrentUICulture), LowerInclusive, UpperExclusive);
        }
    }
}
