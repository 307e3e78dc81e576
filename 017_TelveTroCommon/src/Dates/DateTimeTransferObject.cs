// Stand-in for the missing TelveTro.Common.Dates.DateTimeTransferObject: written from this program's calls.
using System;

namespace TelveTro.Common.Dates
{
    /// <summary>
    /// A UTC date kept in stored message arguments (XML-serialized), shown later in the reader's
    /// zone with <see cref="Format"/> ("D" dates are shown as they are, without a zone shift).
    /// </summary>
    [Serializable]
    public class DateTimeTransferObject
    {
        public string Format { get; set; }

        public DateTime? UtcDate { get; set; }
    }
}
