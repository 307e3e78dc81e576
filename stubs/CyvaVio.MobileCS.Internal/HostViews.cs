// Stand-in for the host program's add-in views (CyvaVio.MobileCS.Internal): the host that loads the data-source
// add-ins is not in this tree. These are the bases 014's host adapters override, nothing more.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Controls;
using CyvaVio.MobileCs.Common.DataServiceContracts;

namespace CyvaVio.MobileCS.Internal
{
    public abstract class DataSourceHostView : IDisposable
    {
        public abstract Version[] SupportedAddInVersions(string datasetConfigurationXml);

        public abstract bool GetAllData(string[] tableNames, string configuration, TextWriter outputStream);

        public abstract DataSet GetFilteredQueryOutput(string logConnectionString, string networkInstallationPath, string firmDataPath,
                                                       string configuration, HierarchicalQueryDescriptor queryDescriptor,
                                                       IDictionary<string, object> equalityRestrictions);

        public abstract DataTable GetClientAddresses(string logConnectionString, string networkInstallationPath, string firmDataPath,
                                                     string configuration, DateTime dateLastChecked);

        public abstract void Dispose();
    }

    public abstract class ConfigurationWindowHostView : ContentControl
    {
        public abstract string Configuration { get; set; }

        public abstract string ProductCode { get; }

        public abstract int FirmId { get; }

        public abstract string NiceName { get; }

        public abstract bool Validate();

        public abstract void EnableControls(bool enable);
    }
}
