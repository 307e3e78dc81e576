// Stand-in for the missing TelveTro.Common.Dates.LocalFormattedDateTime: written from this program's calls.
using System;

namespace TelveTro.Common.Dates
{
    /// <summary>A date in message arguments, stored in UTC and formatted after the shift to local time.</summary>
    [Serializable]
    public class LocalFormattedDateTime : IFormattable
    {
        public LocalFormattedDateTime()
        {
        }

        public LocalFormattedDateTime(DateTime value)
        {
            Value = value;
        }

        public DateTime Value { get; set; }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            return Value.ToString(format, formatProvider);
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
