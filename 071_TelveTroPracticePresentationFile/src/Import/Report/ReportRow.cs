using System.ComponentModel;
using TelveTro.Practice.Presentation.File.Export;
using TelveTro.Practice.Reports;

namespace TelveTro.Practice.Presentation.File.Import.Report
{
    /// <summary>
    /// Import grid row of custom report
    /// </summary>
    public class ReportRow : GridRowBase, IDataErrorInfo
    {
        /// <summary>
        /// Each string property falls back to empty on null, so readers never need a null check.
        /// </summary>
        private string _fileName = string.Empty;
        private string _filePath = string.Empty;
        private string _error = string.Empty;

        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        /// <value>The name of the file.</value>
        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value ?? string.Empty; }
        }

        /// <summary>
        /// Gets or sets the file path.
        /// </summary>
        /// <value>The file path.</value>
        public string FilePath
        {
            get { return _filePath; }
            set { _filePath = value ?? string.Empty; }
        }

        /// <summary>
        /// Gets or sets the error.
        /// </summary>
        /// <value>The error.</value>
        public string Error
        {
            get { return _error; }
            set { _error = value ?? string.Empty; }
        }

        /// <summary>
        /// Gets an error message indicating what is wrong with this object.
        /// </summary>
        /// <returns>An error message indicating what is wrong with this object. The default is an empty string ("").</returns>
        string IDataErrorInfo.this[string columnName]
        {
            get
            {
                // No column ever reports an error, so the grid shows no per-cell errors for these
                // rows.
                return string.Empty;
            }
        }
    }
}
