/*
 * Pairs a DateTimeFormatInfo, fixed at construction, with a replaceable array of format strings
 * for date parsing. The array is stored as passed, not copied, so later changes by the caller are
 * visible here.
 */
using System.Globalization;

namespace TelveTro.Common.Controls
{
    public class DateTimeParseFormat
    {
        public DateTimeParseFormat(DateTimeFormatInfo dateTimeFormatInfo, string[] dateTimeFormats)
        {
            _dateTimeFormatInfo = dateTimeFormatInfo;
            _dateTimeFormats = dateTimeFormats;
        }

        public DateTimeFormatInfo DateTimeFormatInfo
        {
            get { return _dateTimeFormatInfo; }
        }
        
        public string[] DateTimeFormats
        {
            get { return _dateTimeFormats; }
            set { _dateTimeFormats = value; }
        }
        
        private readonly DateTimeFormatInfo _dateTimeFormatInfo;
        private string[] _dateTimeFormats;
    }
}
