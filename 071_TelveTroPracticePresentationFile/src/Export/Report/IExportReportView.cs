/*
 * Declares the report export screen: a tree of selectable reports, file or email destinations with
 * recipients and a folder, a destination validity check, and a prompt before replacing existing
 * files.
 */
using System;
using System.Collections.Generic;

namespace TelveTro.Practice.Presentation.File.Export.Report
{
    /// <summary>
    /// Interfaces the export report view.
    /// </summary>
    public interface IExportReportView:IExportView
    {
        event EventHandler ExportDestinationChanged;
        bool HasValidExportDestination { get; }

        IReportTreeView<ReportItem> ReportSelectionView { get; }

        bool ExportToFile { get; }
        bool ExportToEmail { get; }
        IEnumerable<string> EmailRecipients { get; }
        string ExportFileFolder { get; }

        bool PromptReplaceExistingFiles();
    }
}
