// Stand-in for the missing TelveTro.Common.Dates.DateTimeView: written from DateTimeTools' calls and CommonStrings' texts.
using System;
using System.Globalization;

namespace TelveTro.Common.Dates
{
    /// <summary>
    /// Shows a local date with its own format ("Dt" is the long date with the short time). As a
    /// format item it also takes "FZ" (the time zone's name) and any DateTime format.
    /// </summary>
    public class DateTimeView : IFormattable
    {
        public DateTimeView(DateTime? value, string format)
        {
            Value = value;
            Format = format;
        }

        public DateTime? Value { get; }

        public string Format { get; }

        public bool AlwaysIncludeTimeZone { get; set; }

        public TimeZoneInfo TimeZone { get; set; }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (!Value.HasValue)
                return string.Empty;
            var value = Value.Value;
            if (format == "FZ")
                return TimeZone == null ? string.Empty : TimeZone.IsDaylightSavingTime(value) ? TimeZone.DaylightName : TimeZone.StandardName;
            if (!string.IsNullOrEmpty(format) && format != "G")
                return value.ToString(format.TrimStart('<'), formatProvider);
            if (AlwaysIncludeTimeZone && TimeZone != null && !IsDateOnly)
            {
                var culture = formatProvider as CultureInfo ?? CultureInfo.CurrentUICulture;
                return string.Format(formatProvider, CommonStrings.DateTimeView_ToString(culture), this);
            }
            return Format == "Dt"
                ? value.ToString("D", formatProvider) + " " + value.ToString("t", formatProvider)
                : value.ToString(string.IsNullOrEmpty(Format) ? "g" : Format, formatProvider);
        }

        private bool IsDateOnly
        {
            get { return string.Equals(Format, "D", StringComparison.Ordinal) || string.Equals(Format, "d", StringComparison.Ordinal); }
        }

        public override string ToString()
        {
            return ToString(null, CultureInfo.CurrentCulture);
        }
    }
}
