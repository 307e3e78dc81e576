/*
 * Declares the GL entry export service: LoadEntries takes a date range, the Find methods look up
 * entry types by accounting method and entries and descriptions by type, and export options are
 * read and saved as one info object.
 */
using System;
using System.Collections.Generic;

using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.File.Export.GL
{
    /// <summary>
    /// Interfaces the export gL entry service.
    /// </summary>
    public interface IExportGLEntryService:IDisposable
    {
        void CleanUp();
        void LoadEntries(DateTime lowerDate, DateTime upperDate);
        IEnumerable<GLEntryExportType> FindEntryTypesByMethod(GLEntryExportAccountingMethod method);
        IEnumerable<GLEntry> FindEntries(GLEntryExportType type);
        string FindEntryDescription(GLEntryExportType type);
        ExportGLEntryOptionsInfo FindOptions();
        void SaveOptions(ExportGLEntryOptionsInfo info);
    }
}
