using TelveTro.Common.Dates;
using JetBrains.Annotations;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;

namespace TelveTro.Common
{
    /// <summary>
    /// Static utility methods for <see cref="DateTime"/>.
    /// </summary>
    [SuppressMessage("ReSharper", "StringCompareToIsCultureSpecific")]
    [SuppressMessage("ReSharper", "StringEndsWithIsCultureSpecific")]
    public static class DateTimeTools
    {
        private static readonly DateTime SqlServerMinDate = new DateTime(1753, 1, 1);
        private static readonly DateTime SqlServerMaxDate = new DateTime(9999, 6, 6, 23, 59, 59, 997);

        /// <summary>
        /// Asserts that the time is null or has a kind of local or UTC.
        /// </summary>
        /// <param name="time">The time to check.</param>
        /// <remarks>
        /// This assertion is only performed in a debug compilation.
        /// </remarks>
        [Conditional("DEBUG")]
        public static void AssertDateTimeKind(DateTime? time)
        {
#if DEBUG
            if (time == null)
                return;

            var kind = time.Value.Kind;
            Debug.Assert(kind == DateTimeKind.Local || kind == DateTimeKind.Utc,
                         MessageForUnspecifiedKind());
#endif
        }

        /// <summary>
        /// Asserts that the given inputs have the specified kind, or are <c>null</c>.
        /// </summary>
        /// <param name="time">The time to check.</param>
        /// <param name="kind">The desired kind.</param>
        /// <remarks>
        /// This assertion is only performed in a debug compilation.
        /// </remarks>
        [Conditional("DEBUG")]
        public static void AssertDateTimeKind(DateTime? time, DateTimeKind kind)
        {
#if DEBUG
            if (time == null)
                return;

            var actualKind = time.Value.Kind;
            Debug.Assert(actualKind == kind, MessageForWrongKind(kind));
#endif
        }

        /// <summary>
        /// Asserts that the given <see cref="DateTime"/> have a time of midnight, if supplied.
        /// </summary>
        /// <param name="date">The <see cref="DateTime"/> to check.</param>
        /// <remarks>
        /// This assertion is only performed in a debug compilation.
        /// </remarks>
        [Conditional("DEBUG")]
        public static void AssertDateOnly(DateTime? date)
        {
#if DEBUG
            if (date != null)
                Debug.Assert(date.Value.TimeOfDay == TimeSpan.Zero);
#endif
        }

        /// <summary>
        /// Changes the kind of a time, if needed.
        /// </summary>
        /// <param name="time">The time.</param>
        /// <param name="outputKind">The kind of the output.</param>
        /// <returns><paramref name="time"/> if the kind isn't changed; otherwise
        /// a copy of <paramref name="time"/> with the kind changed.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "ConvertIfStatementToConditionalTernaryExpression")]
        public static DateTime ChangeKind(this DateTime time, DateTimeKind outputKind)
        {
            if (time.Kind == outputKind)
                return time;

            return DateTime.SpecifyKind(time, outputKind);
        }

        /// <summary>
        /// Changes the kind of a time, if needed.
        /// </summary>
        /// <param name="time">The time.</param>
        /// <param name="outputKind">The kind of the output.</param>
        /// <returns><paramref name="time"/> if the kind isn't changed or <c>null</c>; otherwise
        /// a copy of <paramref name="time"/> with the kind changed.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "ConvertIfStatementToConditionalTernaryExpression")]
        public static DateTime? ChangeKind(this DateTime? time, DateTimeKind outputKind)
        {
            if (!time.HasValue)
                return null;

            var timeValue = time.Value;
            if (timeValue.Kind == outputKind)
                return time;

            return DateTime.SpecifyKind(timeValue, outputKind);
        }

        /// <summary>
        /// Finds the "latest" time given the input set.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>The "latest" time.  <c>null</c> if <paramref name="values"/> is <c>null</c>: otherwise the "latest" non-<c>null</c> time.</returns>
        [CanBeNull]
        public static DateTime? Max([CanBeNull] IEnumerable<DateTime?> values)
        {
            if (values == null)
                return null;

            DateTime? maxValue = null;
            foreach (var value in values)
            {
                if (value != null)
                {
                    if (maxValue == null || (value.Value > maxValue.Value))
                        maxValue = value;
                }
            }

            return maxValue;
        }

        /// <summary>
        /// Finds the "latest" time given the input set.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>The "latest" time.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="values"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException">No items in <paramref name="values"/>.</exception>
        [CanBeNull]
        public static DateTime Max([NotNull] IEnumerable<DateTime> values)
        {
            if (values == null)
                throw new ArgumentNullException(nameof(values));

            using (var enumerator = values.GetEnumerator())
            {
                if (enumerator.MoveNext())
                {
                    var currentValue = enumerator.Current;
                    while (enumerator.MoveNext())
                    {
                        if (enumerator.Current > currentValue)
                            currentValue = enumerator.Current;
                    }

                    return currentValue;
                }
            }

            throw new ArgumentException("At least one value must be specified.", nameof(values));
        }

        /// <summary>
        /// Finds the "earliest" time given the input set.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>The "earliest" time.  <c>null</c> if <paramref name="values"/> is <c>null</c>: otherwise the "earliest" non-<c>null</c> time.</returns>
        [CanBeNull]
        public static DateTime? Min([CanBeNull] IEnumerable<DateTime?> values)
        {
            if (values == null)
                return null;

            DateTime? maxValue = null;
            foreach (var value in values)
            {
                if (value != null)
                {
                    if (maxValue == null || (value.Value < maxValue.Value))
                        maxValue = value;
                }
            }

            return maxValue;
        }

        /// <summary>
        /// Finds the "earliest" time given the input set.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>The "earliest" time.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="values"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException">No items in <paramref name="values"/>.</exception>
        [CanBeNull]
        public static DateTime Min([NotNull] IEnumerable<DateTime> values)
        {
            if (values == null)
                throw new ArgumentNullException(nameof(values));

            using (var enumerator = values.GetEnumerator())
            {
                if (enumerator.MoveNext())
                {
                    var currentValue = enumerator.Current;
                    while (enumerator.MoveNext())
                    {
                        if (enumerator.Current < currentValue)
                            currentValue = enumerator.Current;
                    }

                    return currentValue;
                }
            }

            throw new ArgumentException("At least one value must be specified.", nameof(values));
        }

        /// <summary>
        /// Obtains the time corresponding to the next half hour boundary.
        /// </summary>
        /// <param name="time">The time.</param>
        /// <returns>The time corresponding to the next half hour boundary.</returns>
        /// <remarks>
        /// If <paramref name="time"/> already represents a half hour boundary (i.e.; the minute is 0 or 30)
        /// then the next half hour boundary is exactly 30 minutes later.
        /// </remarks>
        public static DateTime NextHalfHour(this DateTime time)
        {
            var halfHourMinute = (time.Minute >= 30) ? 30 : 0;
            var halfHour = new DateTime(time.Year, time.Month, time.Day, time.Hour, halfHourMinute, 0, time.Kind);
            var nextHalfHour = halfHour.AddMinutes(30.0);
            return nextHalfHour;
        }

        public static DateTime TruncateToMinute(this DateTime time)
        {
            return new DateTime(time.Year, time.Month, time.Day, time.Hour, time.Minute, 0, time.Kind);
        }

        public static void RequireDateTimeKind(DateTime? time)
        {
            if (time != null)
            {
                if ((time.Value.Kind != DateTimeKind.Local) && (time.Value.Kind != DateTimeKind.Utc))
                    throw new ArgumentException(MessageForUnspecifiedKind(), nameof(time));
            }
        }

        public static void RequireDateTimeKind(DateTime? time, DateTimeKind kind)
        {
            if (time != null)
            {
                if (time.Value.Kind != kind)
                    throw new ArgumentException(MessageForWrongKind(kind), nameof(time));
            }
        }

        /// <summary>
        /// Formats a date to YYYYMMDD representation with invariant culture.
        /// </summary>
        /// <param name="dateTime">The <see cref="DateTime" />.</param>
        public static string FormatDateCCYYMMDD(DateTime dateTime)
        {
            return String.Format(CultureInfo.InvariantCulture, "{0}{1:D2}{2:D2}", dateTime.Year, dateTime.Month, dateTime.Day);
        }

        /// <summary>
        /// Formats a time to HHMMSS representation in 24-hour format with invariant culture.
        /// </summary>
        /// <param name="dateTime">The <see cref="DateTime" />.</param>
        public static string FormatTime24HHMMSS(DateTime dateTime)
        {
            return String.Format(CultureInfo.InvariantCulture, "{0:D2}{1:D2}{2:D2}", dateTime.Hour, dateTime.Minute, dateTime.Second);
        }

        /// <summary>
        /// Formats a time span to show minute, second, and millisecond information with invariant culture.
        /// </summary>
        /// <param name="timespan">The <see cref="TimeSpan" />.</param>
        public static string FormatElapsedTimeMMSSMMM(TimeSpan timespan)
        {
            return String.Format(CultureInfo.InvariantCulture, "{0}:{1:00}.{2:000}", (long)timespan.TotalMinutes, timespan.Seconds, timespan.Milliseconds);
        }

        /// <summary>
        /// Formats milliseconds into a string in the "MM:SS.mmm" format.
        /// </summary>
        /// <param name="milliseconds">The milliseconds.</param>
        public static string FormatElapsedTimeMMSSMMM(long milliseconds)
        {
            // No rigorous date calculations.  Just assume 60 minutes/hour and 60 seconds/minute,
            //  as the intended use is just formatting to display elapsed time.
            var millisecondsPart = milliseconds % 1000;
            var wholeSeconds = milliseconds / 1000;
            var seconds = wholeSeconds % 60;
            var wholeMinutes = milliseconds / (1000 * 60L);

            return String.Format(CultureInfo.InvariantCulture, "{0}:{1:00}.{2:000}", wholeMinutes, seconds, millisecondsPart);
        }

        /// <summary>
        /// Sets the given date input to have the lowest possible time, i.e.; the first millisecond of the day.
        /// </summary>
        /// <param name="date">The date to change.</param>
        [Obsolete("This code doesn't work, use time = time.Date instead of DateTimeTools.SetBeginningOfDay(ref time).")]
        public static void SetBeginningOfDay(ref DateTime date)
        {
            var timeSpan = new TimeSpan(0, 0 - date.Hour, 0 - date.Minute, 0 - date.Second, 0 - date.Millisecond);
            date = date.Add(timeSpan);
        }

        /// <summary>
        /// Sets the given date input to have the highest possible time, i.e.; the last second of the day.
        /// </summary>
        /// <param name="date">The date to change.</param>
        public static void SetEndOfDay(ref DateTime date)
        {
            var timeSpan = new TimeSpan(0, 23 - date.Hour, 59 - date.Minute, 59 - date.Second, 0 - date.Millisecond);
            date = date.Add(timeSpan);
        }

        /// <summary>
        /// Converts the given value into a nullable <see cref="DateTime" />.  Returns <c>null</c> for <c>null</c> or <see cref="DBNull" /> values.
        /// </summary>
        /// <param name="value">The value.</param>
        [CanBeNull]
        [Obsolete("This method seems unsafe, or at least slow if it really is expecting to get inputs it can't convert.")]
        public static DateTime? ToDateTime(object value)
        {
            if ((value == null) || (value == DBNull.Value))
                return null;

            try
            {
                return Convert.ToDateTime(value);
            }
            catch (InvalidCastException)
            {
                // Not convertible to a date.
                return null;
            }
        }

        /// <summary>
        /// Truncates the given time to its date.
        /// </summary>
        /// <param name="time">The time.</param>
        /// <returns>A new <see cref="DateTime" /> containing only the date from <paramref name="time" />,
        /// with 0, 0, 0 for the time portion.</returns>
        public static DateTime TruncateToDate(DateTime time, DateTimeKind outputKind)
        {
            return new DateTime(time.Year, time.Month, time.Day, 0, 0, 0, outputKind);
        }

        /// <summary>
        /// Truncates the given time to its date.
        /// </summary>
        /// <param name="time">The time.</param>
        /// <returns>A new <see cref="DateTime" />? containing only the date from <paramref name="time" />,
        /// with 0, 0, 0 for the time portion.</returns>
        public static DateTime? TruncateToDate(DateTime? time, DateTimeKind outputKind)
        {
            if (time == null)
                return null;

            return TruncateToDate(time.Value, outputKind);
        }

        /// <summary>
        /// Tests if a DateTime can be stored in the SQL Server.
        /// </summary>
        /// <param name="date">DateTime that needs to be checked for range validity.</param>
        /// <returns>True if the value can be stored in SQL Server system, false otherwose</returns>
        public static bool IsDateInSqlServerDateRange(DateTime date)
        {
            return (date >= SqlServerMinDate) && (date <= SqlServerMaxDate);
        }

        /// <summary>
        /// Converts the dates in arguments for a message into local times in the specified time zone.
        /// </summary>
        /// <param name="destinationTimeZone">The time zone.</param>
        /// <param name="args">
        /// The arguments for message.
        /// All date transfer objects are converted to the destination time zone;
        /// all others are passed through as-is.
        /// </param>
        /// <param name="alwaysIncludeTimeZone">If the time zone is always included in the resulting views.</param>
        /// <returns>Arguments where the dates are converted to local times.</returns>
        public static object[] ToLocalTimes(TimeZoneInfo destinationTimeZone, object[] args, bool alwaysIncludeTimeZone = false)
        {
            var transformedArgs = new object[args.Length];

            DateTime Convert(DateTime dateTime)
            {
                var localDateTime = TimeZoneInfo.ConvertTimeFromUtc(dateTime, destinationTimeZone);
                return DateTime.SpecifyKind(localDateTime, DateTimeKind.Local);
            }

            for (var i = 0; i < args.Length; ++i)
            {
                var arg = args[i];
                switch (arg)
                {
                    case LocalFormattedDateTime localFormattedDateTime:
                        {
                            var utcDateTime = localFormattedDateTime.Value;
                            var localDateTime = Convert(utcDateTime);
                            transformedArgs[i] = new LocalFormattedDateTime(localDateTime);
                            break;
                        }

                    case DateTimeTransferObject dateTimeTransferObject:
                        {
                            if (dateTimeTransferObject.UtcDate.HasValue)
                            {
                                var localDateTime = String.Compare(dateTimeTransferObject.Format, "D", StringComparison.OrdinalIgnoreCase) != 0
                                                        ? Convert(dateTimeTransferObject.UtcDate.Value)
                                                        : dateTimeTransferObject.UtcDate.Value;
                                transformedArgs[i] = new DateTimeView(localDateTime, dateTimeTransferObject.Format) { AlwaysIncludeTimeZone = alwaysIncludeTimeZone, TimeZone = destinationTimeZone };
                            }
                            else
                                transformedArgs[i] = new DateTimeView(null, "g");

                            break;
                        }

                    case DateTimeRangeDataTransferObject dateTimeRangeDataTransferObject:
                        {
                            var lowerUtc = Convert(dateTimeRangeDataTransferObject.LowerInclusiveUtc);
                            var upperUtc = Convert(dateTimeRangeDataTransferObject.UpperExclusiveUtc);

                            var range = new DateTimeRange(lowerUtc, upperUtc);

                            transformedArgs[i] = new DateTimeRangeView
                            {
                                Format = dateTimeRangeDataTransferObject.Format,
                                DateTimeRange = range,

                                AlwaysIncludeTimeZone = alwaysIncludeTimeZone,
                                LowerTimeZone = destinationTimeZone,
                                UpperTimeZone = destinationTimeZone
                            };

                            break;
                        }

                    default:
                        transformedArgs[i] = arg;
                        break;
                }
            }

            return transformedArgs;
        }

        /// <summary>
        /// Formats an offset from UTC as UTC+/-hh:mm.
        /// </summary>
        /// <param name="lowerOffSet">The offset.</param>
        /// <param name="formatProvider">The IFormatprovider for the string output.</param>
        public static string OffsetString(TimeSpan lowerOffSet, IFormatProvider formatProvider)
        {
            var lowerSignWhenDiff = (lowerOffSet < TimeSpan.Zero) ? "-" : "+";
            return string.Concat("UTC", lowerSignWhenDiff, lowerOffSet.Duration().ToString(@"hh\:mm", formatProvider));
        }

        /// <summary>
        /// Time zone name.
        /// </summary>
        /// <param name="timezone">The time zone.</param>
        /// <param name="date">The date.</param>
        /// <param name="formatProvider">The format provider for the output string.</param>
        /// <param name="culture">The CultureInfo.  Currently ignored.</param>
        public static string TimeZoneName(TimeZoneInfo timezone, DateTime date, IFormatProvider formatProvider, CultureInfo culture = null)
        {
            var offsetDate = timezone.GetUtcOffset(date);
            var tzName = timezone.SupportsDaylightSavingTime && timezone.IsDaylightSavingTime(date) ? timezone.DaylightName : timezone.StandardName;
            return $"{OffsetString(offsetDate, formatProvider)} {tzName}";
        }


        /// <summary>
        /// Compares the dates only.
        /// </summary>
        /// <param name="d1">The dt1.</param>
        /// <param name="d2">The dt2.</param>
        public static bool DateIsOnSameDay(DateTime d1, DateTime d2)
        {
            return d1.Date == d2.Date;
        }

        private static string MessageForUnspecifiedKind()
        {
            return "Expected kind to be " + DateTimeKind.Local + " or " + DateTimeKind.Utc + ".";
        }

        private static string MessageForWrongKind(DateTimeKind kind)
        {
            return "Expected kind to be " + kind + ".";
        }
    }
}
