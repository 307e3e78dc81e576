/*
 * Imports custom report formats listed in an ImportReportArgument into storage through
 * CustomFormatService, one ReportRow at a time. Each row is opened as a stream, parsed into a
 * CustomFormat, given the row's Sort as its description, imported, and optionally has its source
 * file deleted. An ImportReportResult is then sent through ReportProgress. The static DoWork also
 * accepts a null importer: with an importer, each failure is reported and the loop continues,
 * while without one the first failure ends the loop and is returned as a formatted message. A null
 * return means every row ran or cancellation stopped the loop.
 */
using System;
using System.IO;
using TelveTro.Common;
using TelveTro.Practice.Reports;
using TelveTro.Practice.Reports.ImportExport;
using TelveTro.Practice.Resources;

namespace TelveTro.Practice.Presentation.File.Import.Report
{
    /// <summary>
    /// Imports Custom Reports
    /// </summary>
    public class ReportImporter : ImporterBase<ImportReportArgument, ImportResult>
    {
        /// <summary>
        /// Imports the reports from disk and places them in the database. If the DeleteImportedFiles.IsTrue, the
        /// HardDrive files are subsequently deleted.
        /// </summary>
        /// <param name="argument">The argument.</param>
        /// <param name="reportImporter">The report importer.</param>
        /// <returns></returns>
        public static string DoWork(ImportReportArgument argument, ReportImporter reportImporter)
        {
            if (argument == null)
            {
                throw new ArgumentNullException("argument");
            }

            CustomFormatService customFormatService = new CustomFormatService();

            foreach (ReportRow reportRow in argument.Items)
            {
                // Cancellation is checked only before each row, so a row in progress finishes; a
                // break returns null just like a full run.
                if (reportImporter != null && reportImporter.Cancellation.Pending)
                {
                    break;
                }

                if (string.IsNullOrEmpty(reportRow.FilePath))
                {
                    // A null result means the failure was already reported through the importer,
                    // so the next row is tried; a non-null result occurs only with a null importer
                    // and ends the run.
                    string result = FailedProgress(reportImporter, reportRow, Strings.ReportImporter_EmptyFilePath);

                    if (result == null)
                    {
                        continue;
                    }
                    return result;
                }

                // A null stream means the file could not be opened.
                Stream fs = CustomFormatService.CreateFileStream(reportRow.FilePath, FileMode.Open, FileAccess.Read);

                if (fs == null)
                {
                    string result = FailedProgress(reportImporter, reportRow, Strings.ReportImporter_CustFormNotOpened);
                    if (result == null)
                    {
                        continue;
                    }
                    return result;
                }
                CustomFormat customFormat;
                try
                {
                    customFormat = customFormatService.CreateCustomFormatFromStream(fs);
                }
                finally
                {
                    // The stream is closed even if parsing throws; the exception itself propagates
                    // out of DoWork.
                    fs.Close();
                }

                if (customFormat == null)
                {
                    string result = FailedProgress(reportImporter, reportRow, customFormatService.Error);
                    if (result == null)
                    {
                        continue;
                    }
                    return result;
                }
                // Sort becomes the stored description and is also the name used in failure
                // messages.
                customFormat.Description = reportRow.Sort;

                //Import From Disk To DataBase
                if (!customFormatService.Import(customFormat))
                {
                    string result = FailedProgress(reportImporter, reportRow, customFormatService.Error);
                    if (result == null)
                    {
                        continue;
                    }
                    return result;
                }
                string errorMessage = null;
                // Deletion is attempted only after a successful import; a delete error does not
                // undo the import, but its message makes the row report success = false.
                if (argument.DeleteImportedFiles)
                {
                    try
                    {
                        if (System.IO.File.Exists(reportRow.FilePath))
                        {
                            System.IO.File.Delete(reportRow.FilePath);
                        }
                    }
                    catch (System.UnauthorizedAccessException)
                    {
                        errorMessage = Strings.ReportImporter_AuthorizationError;
                    }
                    catch (IOException)
                    {
                        errorMessage = Strings.ReportImporter_FileCNBD;
                    }
                }
                // With no message the row is reported as a success; with a null importer a
                // deletion error is dropped.
                ShowedProgress(reportImporter, reportRow, errorMessage);
            }

            return null;
        }

        /// <summary>
        /// Imports the reports described by the argument, reporting progress through this importer.
        /// </summary>
        /// <param name="argument">Collection of reports with information about each report that will be imported.</param>
        protected override void DoWork(ImportReportArgument argument)
        {
            DoWork(argument, this);
        }

        /// <summary>
        /// Fails the progress.
        /// </summary>
        /// <param name="reportImporter">The report importer.</param>
        /// <param name="reportRow">The report row.</param>
        /// <param name="message">The message.</param>
        /// <returns></returns>
        private static string FailedProgress(ReportImporter reportImporter, ReportRow reportRow, string message)
        {
            if (!ShowedProgress(reportImporter, reportRow, message))
            {
                // Only reached with a null importer, e.g. Sort "Invoice" and message "bad file"
                // formatted into the failed-import text.
                return StringFormatter.Format(Strings.ReportImporter_FailedToImport, reportRow.Sort, message);
            }
            return null;
        }

        /// <summary>
        /// Showed the progress.
        /// </summary>
        /// <param name="reportImporter">The report importer.</param>
        /// <param name="reportRow">The report row.</param>
        /// <param name="message">The message.</param>
        /// <returns></returns>
        private static bool ShowedProgress(ReportImporter reportImporter, ReportRow reportRow, string message)
        {
            if (reportImporter == null)
            {
                return false;
            }
            // The percentage is always 0; success is true exactly when message is null, so even an
            // empty error string counts as a failure.
            reportImporter.ReportProgress(0, new ImportReportResult(reportRow, message == null, message ?? string.Empty));
            return true;
        }
    }
}
