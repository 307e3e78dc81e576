using System.Collections.Generic;

namespace TelveTro.Practice.Presentation.File.Import.Report
{
    /// <summary>
    /// Argument for import reports
    /// </summary>
    public class ImportReportArgument : ImportArgument<ReportRow>
    {
        /// <summary>
        /// Fixed at construction and read by the importer for each row as it is imported.
        /// </summary>
        private bool _deleteImportedFiles;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportReportArgument"/> class.
        /// </summary>
        /// <param name="items">The items.</param>
        /// <param name="deleteImportedFiles">Indicates whether to delete imported files or not.</param>
        public ImportReportArgument(List<ReportRow> items, bool deleteImportedFiles) : base(items)
        {
            _deleteImportedFiles = deleteImportedFiles;
        }

        /// <summary>
        /// Indicates whether to delete imported files or not.
        /// </summary>
        /// <value><c>DeleteImportedFiles</c> is <c>true</c> then imported files will be deleted; otherwise, <c>false</c>.</value>
        public bool DeleteImportedFiles
        {
            get { return _deleteImportedFiles; }
            set { _deleteImportedFiles = value; }
        }
    }
}
