// Missing from the tree: written from this program's calls (FilterDynamicDateValueToControl).
using System;
using System.Globalization;

namespace TelveTro.Common.Controls
{
    public static class DateTimeFormatInfoExtensions
    {
        /// <summary>The day before the culture's first day of the week (Saturday where weeks start on Sunday).</summary>
        public static DayOfWeek LastDayOfWeek(this DateTimeFormatInfo format)
        {
            return (DayOfWeek)(((int)format.FirstDayOfWeek + 6) % 7);
        }
    }
}
