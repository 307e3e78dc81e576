/*
 * Turns a TimeSpan into localized words, taking each unit's pattern for the culture from
 * CLDRUnitParser and the quantity's plural category from Pluralizer.
 */
using System;
using System.Globalization;
using System.Text;
using TelveTro.Common.CLDR;

namespace TelveTro.Common
{
    public static class TimeSpanExtensions
    {
        /// <summary>
        /// Delegates to the culture overload with Formatter.CurrentUICulture.
        /// </summary>
        [Obsolete("Call the GetDurationInWords overload that takes in the culture. We can't use the Formatter.CurrentUICulture in server side code, so this must eventually be removed.")]
        public static string GetDurationInWords(this TimeSpan timeSpan)
        {
            return GetDurationInWords(timeSpan, Formatter.CurrentUICulture);
        }

        public static string GetDurationInWords(this TimeSpan timeSpan, CultureInfo provider, bool alternativeShort = false)
        {
            var cldrParser = new CLDRUnitParser(provider);
            // Duration drops the sign, so minus 90 minutes reads the same as 90 minutes.
            var positiveDuration = timeSpan.Duration();
            var timeTaken = new StringBuilder();
            // Only whole days, hours and minutes are read, and units that are zero are skipped.
            // Seconds appear only when all three are zero, so 1 day and 30 seconds gives just the
            // day phrase.
            int days = positiveDuration.Days;
            int hours = positiveDuration.Hours;
            int minutes = positiveDuration.Minutes;
            // Separates parts with one space and fills the pattern chosen by unit, plural category
            // and the short flag with the quantity formatted without decimals.
            Action<string, int> addUnit = (type, qty) =>
            {
                if (timeTaken.Length > 0)
                {
                    timeTaken.Append(" ");
                }

                timeTaken.AppendFormat(
                    cldrParser.GetUnitPatternFormat(type, Pluralizer.GetCategory(qty, provider), alternativeShort),
                    Formatter.FormatNumber(qty, provider, 0));
            };

            if (days > 0)
            {
                addUnit("day", days);
            }

            if (hours > 0)
            {
                addUnit("hour", hours);
            }

            if (minutes > 0)
            {
                addUnit("minute", minutes);
            }

            // If duration is less than 1 minute still we should say something, say seconds.
            if (timeTaken.Length == 0)
            {
                // A zero span also lands here and produces a seconds phrase for 0.
                addUnit("second", positiveDuration.Seconds);
            }

            return timeTaken.ToString();
        }
    }
}
