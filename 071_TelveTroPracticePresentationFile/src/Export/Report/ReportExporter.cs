/*
 * Exports each report definition in a list to its own .cfx file in a target directory.
 * ExportReportArgument carries the items and the directory. The static DoWork walks the items in
 * order: it builds a file name from each description, opens the file, converts the definition
 * through CustomFormatService and writes it to the stream. When an exporter is given, each item's
 * outcome is sent as an ExportReportResult through ReportProgress and a failure does not stop the
 * run. Without an exporter, the first failure ends the run and its message is returned.
 */
namespace TelveTro.Practice.Presentation.File.Export.Report
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Text;

    using TelveTro.Common;
    using TelveTro.Practice.AppCommon;
    using TelveTro.Practice.Reports.ImportExport;
    using TelveTro.Practice.Resources;

    public class ExportReportArgument : ExportArgument<ReportItem>
    {
        /// <summary>
        /// Directory that each generated file name is combined with in DoWork.
        /// </summary>
        private readonly string _path = string.Empty;

        public ExportReportArgument(List<ReportItem> items, string path)
            : base(items)
        {
            _path = path;
        }

        public string Path
        {
            get { return _path; }
        }
    }

    public class ExportReportResult : ExportResult
    {
        /// <summary>
        /// Full path of the file written for one item, built by Path.Combine in DoWork.
        /// </summary>
        private readonly string _exportFile = string.Empty;

        public ExportReportResult(string id, string exportFile, bool success, string message)
            : base(id, success, message)
        {
            _exportFile = exportFile;
        }

        public string ExportFile
        {
            get { return _exportFile; }
        }
    }

    public class ReportExporter : ExporterBase<ExportReportArgument, ExportReportResult>
    {
        /// <summary>
        /// Strips invalid file name characters from the description and trims it. If nothing is
        /// left, or the description is null, a GUID-based name from the resource format is used
        /// instead, so such items never collide. Example: "Monthly " trims to "Monthly" and yields
        /// "Monthly.cfx". Equal descriptions give equal names.
        /// </summary>
        public static string CreateExportFileName(string description)
        {
            if (description == null)
            {
                description = string.Empty;
            }
            else
            {
                var buffer = new StringBuilder(description);
                DirectoryTools.RemoveInvalidFileNameCharacters(buffer);
                description = buffer.ToString().Trim();
            }

            if (string.IsNullOrEmpty(description))
            {
                description = string.Format(CultureInfo.InvariantCulture, FileStrings.ReportExporter_CustomFormat, Guid.NewGuid());
            }

            return string.Format(CultureInfo.InvariantCulture, "{0}.cfx", description);
        }

        [SuppressMessage("Gendarme.Rules.Maintainability", "AvoidUnusedParametersRule", Justification = "May use someday.")]
        public static string DoWork(ExportReportArgument argument, ReportExporter reportExporter)
        {
            if (argument == null)
            {
                throw new ArgumentNullException("argument");
            }

            // count is raised before each item is worked, so the progress for the first of three
            // items is 33 percent.
            int count = 0;
            int total = argument.Items.Count;

            string path = argument.Path;

            var format = new CustomFormatService();

            foreach (ReportItem item in argument.Items)
            {
                // Cancellation is checked only between items, so a file already being written is
                // finished first. A null exporter cannot be cancelled.
                if (reportExporter != null && reportExporter.Cancellation.Pending)
                {
                    break;
                }

                count++;

                // FileMode.Create truncates an existing file, so a later item with the same
                // description replaces the earlier item's file.
                string filePath = System.IO.Path.Combine(path, CreateExportFileName(item.Description));

                Stream input = CustomFormatService.CreateFileStream(filePath, FileMode.Create, FileAccess.ReadWrite);

                if (input == null) //Could not open file.
                {
                    // With an exporter, the failure is reported and the loop moves on. Without
                    // one, the message comes back and the run stops.
                    string message = FailedProgress(reportExporter, item, count, total, filePath, Strings.ReportExporter_CouldNotOpenFile);
                    if (message == null)
                    {
                        continue;
                    }

                    return message;
                }

                try
                {
                    CustomFormat custom = format.CreateCustomFormatFromReportDefinition(item.Key);
                    if (custom == null)
                    {
                        string message = FailedProgress(reportExporter, item, count, total, filePath, format.Error);
                        if (message != null)
                        {
                            return message;
                        }

                        continue;
                    }

                    if (!format.ExportToStream(custom, input))
                    {
                        string message = FailedProgress(reportExporter, item, count, total, filePath, format.Error);
                        if (message != null)
                        {
                            return message;
                        }

                        continue;
                    }

                    ShowedProgress(reportExporter, item, count, total, filePath, null);
                }
                finally
                {
                    // Runs on every exit from the try, including continue and an early return, so
                    // each opened stream is closed.
                    input.Close();
                }
            }

            // Null means every item was handled or reported, or the run was cancelled.
            return null;
        }

        protected override void DoWork(ExportReportArgument argument)
        {
            // The returned message is dropped here, because with a non-null exporter every failure
            // has already gone out as progress.
            DoWork(argument, this);
        }

        /// <summary>
        /// Returns a message only when there was no exporter to report the failure to, so DoWork
        /// stops only in that case.
        /// </summary>
        private static string FailedProgress(ReportExporter reportExporter, ReportItem reportItem, int count, int total, string filePath, string message)
        {
            if (!ShowedProgress(reportExporter, reportItem, count, total, filePath, message))
            {
                return string.Format(Formatter.CurrentCulture, Strings.ReportExporter_FailedToExport, reportItem.Description, message);
            }

            return null;
        }

        private static bool ShowedProgress(ReportExporter reportExporter, ReportItem reportItem, int count, int total, string filePath, string message)
        {
            if (reportExporter == null)
            {
                return false;
            }

            // The decimal division is truncated by the int cast. For example, count 2 of total 3
            // gives 66.67, which becomes 66. Total cannot be zero here, since the loop runs only
            // when there are items. The result counts as a success only when there is no message.
            reportExporter.ReportProgress((int) ((decimal) count * 100 / total), new ExportReportResult(reportItem.Key.ToString(CultureInfo.InvariantCulture), filePath, message == null, message ?? string.Empty));
            return true;
        }
    }
}
