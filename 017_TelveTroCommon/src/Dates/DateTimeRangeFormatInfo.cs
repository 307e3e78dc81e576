using System.Globalization;
using JetBrains.Annotations;

namespace TelveTro.Common.Dates
{
    /// <summary>
    /// How date ranges are written for one culture; registered in a <see cref="CultureInfoEx"/> so that range texts
    /// formatted through it follow the reader's culture.
    /// </summary>
    public class DateTimeRangeFormatInfo
    {
        private DateTimeRangeFormatInfo([NotNull] CultureInfo culture)
        {
            RangeFormat = CommonStrings.DateTimeRange_ToString(culture);
        }

        /// <summary>The composite format with the lower bound as {0} and the upper as {1}.</summary>
        public string RangeFormat { get; }

        public static DateTimeRangeFormatInfo GetInstance([NotNull] CultureInfo culture)
        {
            return new DateTimeRangeFormatInfo(culture);
        }
    }
}
