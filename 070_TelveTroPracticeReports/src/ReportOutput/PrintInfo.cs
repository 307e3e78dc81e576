/*
 * Collects the results of one report print or export: an optional result for each output target,
 * and lists of temporary file paths kept per export destination. GetTempFilePaths creates an empty
 * list the first time a destination is asked for, so callers can add paths without checking first.
 */
using System.Collections.Generic;
using TelveTro.Common.Export;
using TelveTro.Practice.AppCommon.Constants;
using JetBrains.Annotations;

namespace TelveTro.Practice.Reports.ReportOutput
{
    internal sealed class PrintInfo
    {
        [CanBeNull]
        public PrintToFileCabinetResult FileCabinetResult { get; set; }
        [CanBeNull]
        public PrintToGoFileRoomResult GoFileRoomResult { get; set; }
        [CanBeNull]
        public PrintToFileResult PrintToFileResult { get; set; }

        [NotNull]
        public IList<string> GetTempFilePaths(ReportExportDestination exportDestination)
        {
            IList<string> tempFilePaths;
            // The list stored in the dictionary is returned, so paths added by the caller stay
            // recorded under this destination.
            if(!_tempFilePaths.TryGetValue(exportDestination, out tempFilePaths))
            {
                tempFilePaths = new List<string>();
                _tempFilePaths.Add(exportDestination, tempFilePaths);
            }

            return tempFilePaths;
        }

        private readonly IDictionary<ReportExportDestination, IList<string>> _tempFilePaths =
            new Dictionary<ReportExportDestination, IList<string>>();
    }

    internal sealed class PrintToFileCabinetResult
    {
        public bool Success { get; set; }
        [CanBeNull]
        public FileCabinetDocument Document { get; set; }
        [CanBeNull]
        public string DataLocationAlias { get; set; }
        [CanBeNull]
        public string DataLocationPath { get; set; }
        [CanBeNull]
        public string DrawerId { get; set; }
    }

    internal sealed class PrintToFileResult
    {
        /// <summary>
        /// FileNames is read-only and starts empty; callers add to the list instead of replacing
        /// it.
        /// </summary>
        public bool Success { get; set; }
        public ReportExportType ExportType { get; set; }
        [NotNull]
        public IList<string> FileNames
        { get { return _fileNames; } }

        private readonly IList<string> _fileNames = new List<string>();
    }
}
