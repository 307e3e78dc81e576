/*
 * Turns a path into report rows. FindReportFiles resolves the path to one file or to the top-level
 * .cfx files of a folder. DoWork opens each file with CreateFileStream and parses it with
 * CustomFormatService. Every format that parses becomes a ReportRow, which is handed to
 * ReportProgress together with the argument's grid. Files that cannot be opened or parsed are
 * skipped without error, and a pending cancellation stops the loop before the next file.
 */
using System;
using System.ComponentModel;
using System.IO;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.Common.Reflection;
using TelveTro.Practice.Presentation.File.Export;
using TelveTro.Practice.Reports.ImportExport;

namespace TelveTro.Practice.Presentation.File.Import.Report
{
    public class GridLoader : GridLoaderBase<LoadReportGridArgument, LoadGridResult<ReportRow>, ReportRow>
    {
        protected override void DoWork (LoadReportGridArgument argument)
        {
            if (argument == null)
            {
                throw new ArgumentNullException ("argument");
            }

            // A null or empty path produces no rows and no error, and the format service is never
            // created.
            if (string.IsNullOrEmpty (argument.Path))
            {
                return;
            }

            CustomFormatService service = new CustomFormatService();
            string[] reportFiles = FindReportFiles (argument.Path);

            foreach (var filePath in reportFiles)
            {
                // Cancellation is checked once per file, before it is opened, so a file whose
                // parse has already started is finished first.
                if (CancellationIsPending ())
                {
                    return;
                }

                using (Stream fileStream = CreateFileStream (filePath))
                {
                    // A null stream means opening failed for a security, access or I/O reason, so
                    // that file is left out and the loop moves on.
                    if (fileStream == null)
                    {
                        continue;
                    }

                    var customFormat = service.CreateCustomFormatFromStream(fileStream);

                    if (customFormat != null)
                    {
                        // Sort holds the translated format description, while FileName keeps only
                        // the last path segment and FilePath the full path; for example,
                        // reports\sales.cfx gives FileName sales.cfx.
                        ReportRow row = new ReportRow
                        {
                            Sort = GlossaryTerms.Instance.Translate (customFormat.Description, null, null),
                            FileName = Path.GetFileName (filePath),
                            FilePath = filePath
                        };

                        // Each row is reported as soon as it is built, with a progress value of 0,
                        // so rows reach the grid one at a time rather than as one batch.
                        ReportProgress (0, new LoadGridResult<ReportRow>(argument.Grid, row));
                    }
                }
            }
        }

        /// <summary>
        /// A path naming an existing file is returned alone as a full path, whatever its extension.
        /// Any other path is read as a directory, and only its top-level *.cfx files are listed.
        /// Access and I/O errors, including a missing directory, give an empty array instead of an
        /// exception.
        /// </summary>
        private static string[] FindReportFiles(string inPath)
        {
            if (string.IsNullOrEmpty (inPath))
            {
                return new string[0];
            }

            string[] reportFiles = null;

            if (System.IO.File.Exists (inPath))
            {
                return new[] { Path.GetFullPath (inPath) };
            }

            try
            {
                DirectoryInfo directory = new DirectoryInfo (inPath);
                reportFiles = Array.ConvertAll
                    (
                        directory.GetFiles ("*.cfx", SearchOption.TopDirectoryOnly),
                        fi =>
                        fi.FullName
                    );
            }
            catch (UnauthorizedAccessException) {}
            catch (IOException)  {}

            // The array is still null only when one of the catches above ran.
            return reportFiles ?? new string[0];
        }

        /// <summary>
        /// Returns null instead of throwing for the three caught failure kinds. The caller owns the
        /// returned stream and disposes it through its using block.
        /// </summary>
        private static Stream CreateFileStream(string filePath)
        {
            try
            {
                return new FileStream (filePath, FileMode.Open, FileAccess.Read);
            }
            catch (System.Security.SecurityException)
            {
                return null;
            }
            catch (UnauthorizedAccessException)
            {
                return null;
            }
            catch (IOException)
            {
                return null;
            }            
        }
    }

    /// <summary>
    /// Carries the target grid and the path to scan. The path is stored exactly as given, so it may
    /// be null, and DoWork treats null the same as empty.
    /// </summary>
    public class LoadReportGridArgument : LoadGridArgument<ReportRow>
    {
        private string _path = string.Empty;

        public LoadReportGridArgument (IGridView<ReportRow> grid, string path) : base (grid)
        {
            _path = path;
        }

        public string Path
        {
            get { return _path; }
        }
    }
}
