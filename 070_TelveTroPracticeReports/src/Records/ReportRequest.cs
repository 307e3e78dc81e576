using TelveTro.PracticeSchema;

namespace TelveTro.Reports.Records
{
    /// <summary>
    /// Column names of the ReportRequest record: BaseColumns are the table's own columns and
    /// Columns those of the minimal request rows the report viewer lists (the same names).
    /// </summary>
    internal static class ReportRequest
    {
        internal static class BaseColumns
        {
            public const string Report_request_KEY = ReportRequestEntity.ReportRequestKey;
            public const string Report_title = ReportRequestEntity.ReportTitle;
        }

        internal static class Columns
        {
            public const string Report_request_KEY = ReportRequestEntity.ReportRequestKey;
            public const string Report_title = ReportRequestEntity.ReportTitle;
            public const string Invoice_KEY = ReportRequestEntity.InvoiceKey;
        }
    }
}
