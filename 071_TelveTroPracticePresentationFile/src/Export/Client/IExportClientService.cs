/*
 * Declares a disposable client export service that adds, to the shared export cycle, a query for
 * client records matching a filter row.
 */
using System;
using System.Collections.Generic;
using System.Data;

using TelveTro.Common.TypedDataSets;

namespace TelveTro.Practice.Presentation.File.Export.Client
{
    /// <summary>
    /// Interfaces the export client service.
    /// </summary>
    public interface IExportClientService:IExportService,IDisposable
    {
        IEnumerable<IDataRecord> GetClientRecords(FilterConfigurationDataSet.FilterRow filterRow);
    }
}
