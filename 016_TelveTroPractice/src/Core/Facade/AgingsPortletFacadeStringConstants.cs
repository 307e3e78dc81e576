namespace TelveTro.Practice.Core.Facade
{
    /// <summary>
    /// Provides shared string constants used by client, staff, and portfolio
    /// Agings portlet facades.
    /// </summary>
    public static class AgingsPortletFacadeStringConstants
    {
        /// <summary>
        /// Name of the table in the DataSet/DataTable returned by the facade
        /// stored procedures of the agings portlets.
        /// </summary>
        internal const string _TableName = "ResultsTable";

        /// <summary>
        /// Name of the column in the DataSet/DataTable returned by the facade
        /// stored procedures of the agings portlets that contains the labels
        /// describing column sums.
        /// </summary>
        public const string LabelColumnName = "LabelColumn";

        /// <summary>
        /// Text of the label that appears in the column specified by the
        /// LabelColumnName property for rows containing agings sums for Accounts
        /// Receivable.
        /// </summary>
        public const string ArLabel = "A/R";

        /// <summary>
        /// Text of the label that appears in the column specified by the
        /// LabelColumnName property for rows containing agings sums for Work In
        /// Process.
        /// </summary>
        public const string WipLabel = "WIP";

        /// <summary>
        /// Name of the column in the DataSet/DataTable returned by the facade
        /// stored procedures of the agings portlets that contains the row totals
        /// for the agings data.
        /// </summary>
        public const string TotalColumnName = "Totals";
    }
}
