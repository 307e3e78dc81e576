// Stand-in for the missing TelveTro.Common.Dates.DateTimeRangeDataTransferObject: written from this program's calls.
using System;

namespace TelveTro.Common.Dates
{
    /// <summary>A UTC date range kept in stored message arguments (XML-serialized).</summary>
    [Serializable]
    public class DateTimeRangeDataTransferObject
    {
        public string Format { get; set; }

        public DateTime LowerInclusiveUtc { get; set; }

        public DateTime UpperExclusiveUtc { get; set; }
    }
}
