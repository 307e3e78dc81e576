namespace TelveTro.Practice.Reports.CustomLayout
{
    /// <summary>
    /// The record type a report's filter container filters on, as stored in the int
    /// ReportOptions.FilterBase. The values are the filter type ids (PracticeSchema FilterType);
    /// 0 hides the filter container. A firm mailing has the firm as its one recipient, so it has
    /// nothing to filter.
    /// </summary>
    internal static class FilterBase
    {
        public const int Disabled = 0;
        public const int Staff = 1;
        public const int Client = 4;
        public const int Office = 7;
        public const int Contact = 27;
        public const int Firm = Disabled;
    }
}
