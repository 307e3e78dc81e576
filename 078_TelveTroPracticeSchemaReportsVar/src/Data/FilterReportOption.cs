/*
 * Holds one report filter option as four read-only strings: selection, method, and a from/to
 * range, all fixed at construction. A long range-from value is shortened before it is stored.
 */
using TelveTro.Common;

namespace TelveTro.PracticeSchema.Reports.Variables.Data
{
    public class FilterReportOption
    {
        public FilterReportOption(string selection, string method, string rangeFrom, string rangeTo)
        {
            // A range-from longer than 2000 characters is cut to 2000, then back to just after its
            // last comma, and " ..." is added. For example, text ending "a,b,cc" with the cut
            // falling inside "cc" becomes "a,b, ...". With no comma, all 2000 characters are kept
            // before " ...".
            if (rangeFrom.Length > 2000)
            {
                rangeFrom = rangeFrom.Substring(0, 2000);
                int lastComma = StringOrdinal.LastIndexOf(rangeFrom, ",");
                rangeFrom = (lastComma == -1 ? rangeFrom : rangeFrom.Substring(0, lastComma + 1)) + " ...";
            }

            _selection = selection;
            _method = method;
            _rangeFrom = rangeFrom;
            _rangeTo = rangeTo;
        }

        public string Selection => _selection;

        public string Method => _method;

        public string RangeFrom => _rangeFrom;

        public string RangeTo => _rangeTo;

        private readonly string _selection;
        private readonly string _method;
        private readonly string _rangeFrom;
        private readonly string _rangeTo;
    }
}
