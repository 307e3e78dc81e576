/*
 * Exposes a DataSource add-in view to the host as IMobileCSAddInContract through the add-in
 * pipeline. Each contract method passes its arguments unchanged to the matching view method and
 * returns the view's result. All behaviour, including what gets written to the output writer,
 * therefore comes from the view.
 */
using System;
using System.AddIn.Pipeline;
using System.Data;
using System.IO;
using CyvaVio.MobileCs.AddInContracts;
using CyvaVio.MobileCs.AddInViews;
using CyvaVio.MobileCs.Common.DataServiceContracts;

namespace CyvaVio.MobileCs.AddInAdapters
{
    /// <summary>
    /// The attribute lets the add-in pipeline find this adapter and build it around a DataSource
    /// view.
    /// </summary>
    [AddInAdapter]
    internal class DataSourceAdapter : ContractBase, IMobileCSAddInContract
    {
        /// <summary>
        /// Set once in the constructor; it is the adapter's only state.
        /// </summary>
        private readonly DataSource _view;

        public DataSourceAdapter(DataSource view)
        {
            _view = view;
        }

        public Version[] SupportedAddInVersions(string datasetConfigurationXml)
        {
            return _view.SupportedAddInVersions(datasetConfigurationXml);
        }

        public bool GetAllData(string[] tableNames, string configuration, TextWriter outputStream)
        {
            return _view.GetAllData(tableNames, configuration, outputStream);
        }

        public DataTable GetClientAddresses(string logConnectionString, string networkInstallationPath, string firmDataPath, string configuration, DateTime dateLastChecked)
        {
            return _view.GetClientAddresses(logConnectionString, networkInstallationPath, firmDataPath, configuration, dateLastChecked);
        }

        public DataSet GetFilteredQueryOutput(string logConnectionString, string networkInstallationPath, string firmDataPath, string configuration, HierarchicalQueryDescriptor queryDescriptor, System.Collections.Generic.IDictionary<string, object> equalityRestrictions)
        {
            return _view.GetFilteredQueryOutput(logConnectionString, networkInstallationPath, firmDataPath, configuration, queryDescriptor, equalityRestrictions);
        }
    }
}
