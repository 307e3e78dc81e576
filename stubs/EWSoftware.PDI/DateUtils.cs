// Stand-in for the outside library EWSoftware.PDI (not served by any registry): written from this program's calls.
using System;
using System.Globalization;

namespace EWSoftware.PDI
{
    public static class DateUtils
    {
        public static DayOfWeek ToDayOfWeek(DaysOfWeek day)
        {
            for (int d = 0; d < 7; d++)
                if ((day & (DaysOfWeek)(1 << d)) != DaysOfWeek.None) return (DayOfWeek)d;
            throw new ArgumentOutOfRangeException(nameof(day));
        }

        private static readonly string[] Iso8601Formats =
        {
            "yyyy-MM-dd'T'HH:mm:ss.FFFFFFFK", "yyyy-MM-dd'T'HH:mm:ssK", "yyyy-MM-dd'T'HH:mmK", "yyyy-MM-dd'T'HHK",
            "yyyyMMdd'T'HHmmss.FFFFFFFK", "yyyyMMdd'T'HHmmssK", "yyyyMMdd'T'HHmmK", "yyyyMMdd'T'HHK",
            "yyyy-MM-dd", "yyyyMMdd", "yyyy-MM", "yyyy"
        };

        /// <summary>Reads an ISO 8601 date/time. A time with a zone (Z or +hh:mm) is UTC-based and, when
        /// toLocalTime is set, turned into local time. Throws ArgumentException for text that is no such date.</summary>
        public static DateTime FromISO8601String(string dateTimeText, bool toLocalTime)
        {
            DateTimeOffset value;
            string text = (dateTimeText ?? string.Empty).Trim();
            bool hasZone = text.EndsWith("Z", StringComparison.OrdinalIgnoreCase) || System.Text.RegularExpressions.Regex.IsMatch(text, @"T.*[+-]\d\d(:?\d\d)?$");
            if (!DateTimeOffset.TryParseExact(text, Iso8601Formats, CultureInfo.InvariantCulture,
                    DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.AssumeUniversal, out value))
                throw new ArgumentException("Not an ISO 8601 date/time: " + dateTimeText, nameof(dateTimeText));
            if (!hasZone)
                return DateTime.SpecifyKind(value.UtcDateTime, DateTimeKind.Unspecified);
            return toLocalTime ? value.UtcDateTime.ToLocalTime() : value.UtcDateTime;
        }
    }
}
