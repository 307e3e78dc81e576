using System;

namespace TelveTro.Practice.Presentation.File.Export.GL
{
    /// <summary>
    /// Interfaces the view of the export gL entry.
    /// </summary>
    public interface IExportGLEntryView:IExportView
    {
        event EventHandler OpenJournal;
        IGridView<GridRow> Grid { get; }
        /// <summary>
        /// Both dates are nullable, so callers must handle a missing start or end date.
        /// </summary>
        DateTime? StartDate { get; }
        DateTime? EndDate { get; }
    } 
}
