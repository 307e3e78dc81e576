namespace TelveTro.Practice.Reports.CustomLayout
{
    /// <summary>The names of the report sections the layout updaters look up by name.</summary>
    internal static class SectionLabels
    {
        public const string REPORT_HEADER = "ReportHeader";
        public const string DETAIL = "Detail";
        public const string STATEMENT_HEADER = "StatementHeader";
        public const string STATEMENT_FOOTER = "StatementFooter";
    }
}
