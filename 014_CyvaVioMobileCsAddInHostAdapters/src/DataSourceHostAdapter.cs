/*
 * Lets the host call a data-source add-in through its host view. Each override passes its
 * arguments unchanged to the wrapped IMobileCSAddInContract and returns that contract's result,
 * with no checks or conversion of its own. The constructor takes a ContractHandle on the contract
 * and Dispose releases it, so the adapter keeps its hold on the add-in's lifetime until Dispose is
 * called.
 */
using System;
using System.Collections.Generic;
using System.AddIn.Pipeline;
using System.Data;
using System.IO;
using CyvaVio.MobileCs.AddInContracts;
using CyvaVio.MobileCS.Internal;
using CyvaVio.MobileCs.Common.DataServiceContracts;

namespace CyvaVio.MobileCs.AddInHostAdapters
{
    [HostAdapter]
    public class DataSourceHostAdapter : DataSourceHostView
    {
        private readonly IMobileCSAddInContract _contract;
        /// <summary>
        /// Owns this adapter's lifetime token for _contract; the token is released only in Dispose.
        /// </summary>
        private readonly ContractHandle _handle;

        public DataSourceHostAdapter(IMobileCSAddInContract contract)
        {
            _contract = contract;
            // ContractHandle takes an IContract, hence the explicit cast; it throws at runtime if
            // the passed object does not implement IContract.
            _handle = new ContractHandle((global::System.AddIn.Contract.IContract)contract);
        }

        public override Version[] SupportedAddInVersions(string datasetConfigurationXml)
        {
            return _contract.SupportedAddInVersions(datasetConfigurationXml);
        }

        public override bool GetAllData(string[] tableNames, string configuration, TextWriter outputStream)
        {
            return _contract.GetAllData(tableNames, configuration, outputStream);
        }

        public override DataSet GetFilteredQueryOutput(string logConnectionString, string networkInstallationPath,
                                                       string firmDataPath, string configuration,
                                                       HierarchicalQueryDescriptor queryDescriptor,
                                                       IDictionary<string, object> equalityRestrictions)
        {
            return _contract.GetFilteredQueryOutput(logConnectionString, networkInstallationPath, firmDataPath,
                                                    configuration, queryDescriptor, equalityRestrictions);
        }

        public override DataTable GetClientAddresses(string logConnectionString, string networkInstallationPath,
                                                     string firmDataPath, string configuration, DateTime dateLastChecked)
        {
            return _contract.GetClientAddresses(logConnectionString, networkInstallationPath, firmDataPath, configuration,
                                                dateLastChecked);
        }

        /// <summary>
        /// Releasing the handle gives up this adapter's lifetime token on the contract; the
        /// contract itself is not called here.
        /// </summary>
        public override void Dispose()
        {
            _handle.Dispose();
        }
    }
}
