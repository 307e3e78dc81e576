/*
 * A serializable collection of DatasetConfiguration items that raises change notifications; the
 * empty data contract namespace keeps its XML elements free of any namespace.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace CyvaVio.MobileCs.Common
{
    [CollectionDataContract(Namespace = "")]
    public class DatasetConfigurations : ObservableCollection<DatasetConfiguration>
    {
        public DatasetConfigurations() { }
        public DatasetConfigurations(List<DatasetConfiguration> list) : base(list) { }
        public DatasetConfigurations(IEnumerable<DatasetConfiguration> collection) : base(collection) { }
    }
}
