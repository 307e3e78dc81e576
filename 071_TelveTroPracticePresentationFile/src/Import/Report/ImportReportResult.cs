using System;

namespace TelveTro.Practice.Presentation.File.Import.Report
{
    /// <summary>
    /// Result for import reports
    /// </summary>
    public class ImportReportResult : ImportResult
    {
        private readonly ReportRow _item;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportReportResult"/> class.
        /// </summary>
        /// <param name="item">The report row.</param>
        /// <param name="success">if set to <c>true</c> [success].</param>
        /// <param name="message">The message.</param>
        public ImportReportResult(ReportRow item, bool success, string message)
            : base(string.Empty, success, message)
        {
            // Every result must point to its row, so a null row is rejected.
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            _item = item;
            // The result Id is copied from the row so the result can be matched back to its grid
            // row.
            Id = _item.ID;
        }

        /// <summary>
        /// Gets the item.
        /// </summary>
        public ReportRow Item
        {
            get { return _item; }
        }
    }
}
