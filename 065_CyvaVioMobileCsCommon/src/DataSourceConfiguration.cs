/*
 * Holds one data source's settings: a product code, an enabled flag and an add-in XML fragment,
 * each setter raising a change notification through the base class. IsEnabled starts as true both
 * on construction and before deserialization, so data lacking that optional member loads as
 * enabled.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace CyvaVio.MobileCs.Common
{
    [DataContract(Namespace = "")]
    public class DataSourceConfiguration : ObservableDataClass
    {
        /// <summary>
        /// The data/add-in product code: Used to associate the parameters with a data source and a
        /// Batch Maintenance custom context menu
        /// </summary>
        [DataMember]
        public string ProductCode 
        {
            get { return _productCode; }
            set
            {
                _productCode = value;
                OnPropertyChanged("ProductCode");
            }
        }

        [DataMember(IsRequired = false)]
        public bool IsEnabled 
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }
        
        /// <summary>
        /// The data/add-in parameters: An xml configuration fragment defined by each add-in
        /// </summary>
        [DataMember]
        public XmlElement AddInConfiguration 
        {
            get { return _addInConfiguration; } 
            set
            {
                _addInConfiguration = value;
                OnPropertyChanged("AddInConfiguration");
            }
        }
        
        public DataSourceConfiguration()
        {
            IsEnabled = true;
        }

        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            // The serializer doesn't run the constructor, so the default must be set here; writing
            // the field skips the change notification, since no one can be listening yet.
            _isEnabled = true;
        }

        /// <summary>
        /// Returns the add-in element, including its own tag, as an XML string; AddInConfiguration
        /// must be set first.
        /// </summary>
        public string GetSerializedProductConfiguration()
        {
            using (var writer = new StringWriter())
            {
                // CloseOutput false keeps the StringWriter open when the XmlWriter is disposed,
                // and that disposal flushes the buffered XML before ToString reads it.
                using (XmlWriter xmlWriter = XmlWriter.Create(writer, new XmlWriterSettings
                {
                    CloseOutput = false
                }))
                {
                    AddInConfiguration.WriteTo(xmlWriter);
                }
                return writer.ToString();
            }
        }

        private string _productCode;
        private bool _isEnabled;
        private XmlElement _addInConfiguration;
    }
}
