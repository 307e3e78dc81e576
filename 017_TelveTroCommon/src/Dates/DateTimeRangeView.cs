// Stand-in for the missing TelveTro.Common.Dates.DateTimeRangeView: written from DateTimeTools' calls and CommonStrings' texts.
using System;
using System.Globalization;

namespace TelveTro.Common.Dates
{
    /// <summary>Shows a local date range, with the time zone when asked to.</summary>
    public class DateTimeRangeView : IFormattable
    {
        /// <summary>
        /// Both bound views take this format, so the lower and upper bounds are written alike.
        /// </summary>
        public string Format { get; set; }

        public DateTimeRange DateTimeRange { get; set; }

        public bool AlwaysIncludeTimeZone { get; set; }

        public TimeZoneInfo LowerTimeZone { get; set; }

        public TimeZoneInfo UpperTimeZone { get; set; }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            // The template's language comes from the provider only when it is a CultureInfo; any
            // other provider falls back to the current UI culture.
            var culture = formatProvider as CultureInfo ?? CultureInfo.CurrentUICulture;
            var lower = new DateTimeView(DateTimeRange.LowerInclusive, Format) { TimeZone = LowerTimeZone };
            var upper = new DateTimeView(DateTimeRange.UpperExclusive, Format) { TimeZone = UpperTimeZone };
            // The zone-bearing single-date template is chosen only when the flag is set, a lower
            // zone is known and both bounds share a calendar day, e.g. 09:00 to 17:00 on one date.
            var template = AlwaysIncludeTimeZone && LowerTimeZone != null && DateTimeRange.LowerInclusive.Date == DateTimeRange.UpperExclusive.Date
                ? CommonStrings.DateTimeRangeView_SingleDateWithTimeRangeIncludingTimeZone(culture)
                : CommonStrings.DateTimeRange_ToString(culture);
            // The bounds go in as IFormattable views, so each format item's format string reaches
            // DateTimeView.ToString.
            return string.Format(formatProvider, template, lower, upper);
        }

        public override string ToString()
        {
            // Passing CurrentCulture here makes the template follow the formatting culture rather
            // than the UI culture.
            return ToString(null, CultureInfo.CurrentCulture);
        }
    }
}
