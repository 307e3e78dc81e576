/*
 * Declares a disposable staff export service that adds, to the shared export cycle, a query for
 * staff records matching a filter row.
 */
using System;
using System.Collections.Generic;
using System.Data;

using TelveTro.Common.TypedDataSets;

namespace TelveTro.Practice.Presentation.File.Export.Staff
{
    /// <summary>
    /// Interfaces the export staff service.
    /// </summary>
    public interface IExportStaffService:IExportService,IDisposable
    {
        IEnumerable<IDataRecord> GetStaffRecords(FilterConfigurationDataSet.FilterRow filterRow);
    }
}
