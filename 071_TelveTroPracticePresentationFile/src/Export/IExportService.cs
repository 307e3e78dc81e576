/*
 * Declares a three-step export cycle: BeginExport takes destinations and a cancellation check,
 * Export runs per integer key, then EndExport.
 */
using System.Collections.Generic;

namespace TelveTro.Practice.Presentation.File.Export
{
    /// <summary>
    /// Interfaces the export service.
    /// </summary>
    public interface IExportService
    {
        void BeginExport(List<ExportDestination> toDestinations, ICancellation cancellation);
        bool Export(int key);
        void EndExport();

        void CleanUp();
    }
}
