/*
 * Pipeline contract for the host's calls into a data-source add-in. It covers version support read
 * from a dataset configuration, an all-tables export written to a TextWriter, filtered
 * hierarchical queries returned as a DataSet, and client address lookups since a given time. The
 * AddInContract attribute marks it for the System.AddIn pipeline.
 */
using System;
using System.AddIn.Contract;
using System.AddIn.Pipeline;
using System.Collections.Generic;
using System.Data;
using System.IO;
using CyvaVio.MobileCs.Common.DataServiceContracts;

namespace CyvaVio.MobileCs.AddInContracts
{
    /// <summary>
    /// The pipeline contract between the host's data-source view and an add-in's <c>DataSource</c>.
    /// </summary>
    [AddInContract]
    public interface IMobileCSAddInContract : IContract
    {
        Version[] SupportedAddInVersions(string datasetConfigurationXml);

        bool GetAllData(string[] tableNames, string configuration, TextWriter outputStream);

        DataSet GetFilteredQueryOutput(string logConnectionString, string networkInstallationPath, string firmDataPath, string configuration,
                                       HierarchicalQueryDescriptor queryDescriptor, IDictionary<string, object> equalityRestrictions);

        DataTable GetClientAddresses(string logConnectionString, string networkInstallationPath, string firmDataPath, string configuration,
                                     DateTime dateLastChecked);
    }
}
