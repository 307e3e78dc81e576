namespace TelveTro.Practice.Reports.PrintScreen {
    using System.Collections.Generic;
    using System.IO;
    using TelveTro.PracticeSchema.Reports.Variables.Data;

    /// <summary>
    /// Encapsulates information about the reports and options selected via the Reporting Link.
    /// </summary>
    public class ReportingLinkInfo {
        #region Properties

        /// <summary>
        /// The in-memory stream containing the selected reports.
        /// </summary>
        internal MemoryStream SelectedReports { get; set; }

        /// <summary>
        /// The key of the selected profile node.
        /// </summary>
        internal string SelectedNodeKey { get; set; }

        /// <summary>
        /// The report options for the selected reports.
        /// </summary>
        internal Dictionary<string, UserReportOptions> ReportOptions { get; set; }
        #endregion
    }
}
