using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;

using CyvaVio.MobileCs.Common.Serialization;

namespace CyvaVio.MobileCs.Common
{
    /// <summary>
    /// Describes the configuration of a dataset in Mobile CS.
    /// </summary>
    /// <remarks>
    /// Instances of this class are intended for serialization over a wire
    /// protocol. This typically occurs when a dataset registrant updates a
    /// dataset definition, or when a product connects to Mobile CS to
    /// register itself.
    /// </remarks>
    [DataContract(Namespace = "")]
    public class DatasetConfiguration : ObservableDataClass, IExtensibleDataObject, IDataErrorInfo
    {
        private string _datasetName;
        private DataSourceCollection _dataSources;
        private int _updateIntervalMinutes;
        private DataFlowType _dataFlowType;
        private string _domain;
        private bool _compressEntityBodies;
        private int _putTimeoutSeconds;
        private ExtensionDataObject _extensionData;

        #region Constructors

        /// <summary>
        /// Create a new <see cref="DatasetConfiguration">DatasetConfiguration</see> instance.
        /// </summary>
        public DatasetConfiguration()
        {
            // The schema URN is fixed here and has only a private setter, so outside code sets it
            // only through deserialization of MobileSchemaUrnString.
            MobileSchemaUrn = new Uri(MetadataCache.MetadataRootUrn, "mobilecs-1");
            UpdateIntervalMinutes = 30;
            DataFlowType = DataFlowType.BulkPush;
            CompressEntityBodies = true;
            PutTimeoutSeconds = 120;

            // DataSources starts as an empty collection so the lookup methods can query it without
            // a null check on a new instance.
            DataSources = new DataSourceCollection();

            // Domain starts empty rather than null; its setter rejects null, but its getter also
            // maps a null field to empty.
            Domain = string.Empty;
        }

        /// <summary>
        /// Create a new <see cref="DatasetConfiguration">DatasetConfiguration</see> as a 
        /// copy of an existing instance.
        /// </summary>
        /// <param name="other">Existing instance.</param>
        public DatasetConfiguration(DatasetConfiguration other)
        {
            // This copy constructor assigns through the property setters, so every copied value
            // raises PropertyChanged and passes the same range checks.
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            DatasetName = other.DatasetName;
            MobileSchemaUrn = other.MobileSchemaUrn;
            UpdateIntervalMinutes = other.UpdateIntervalMinutes;
            DataFlowType = other.DataFlowType;
            CompressEntityBodies = other.CompressEntityBodies;
            PutTimeoutSeconds = other.PutTimeoutSeconds;
            // The collection is rebuilt so the copy can add or remove sources without touching the
            // original, though both still refer to the same DataSourceConfiguration items.
            DataSources = new DataSourceCollection(other.DataSources);
            Domain = other.Domain;
            // Unknown members from a newer contract version travel with the copy, so
            // re-serializing the copy keeps them.
            ExtensionData = other.ExtensionData;
        }
        #endregion

        /// <summary>
        /// Returns a string that represents this dataset configuration.
        /// </summary>
        /// <returns>A string containing the dataset name.</returns>
        public override string ToString()
        {
            return string.Format("DatasetConfiguration(\"{0}\")", DatasetName);
        }

        #region Public Properties

        /// <summary>
        /// Gets or sets the name of the dataset.
        /// </summary>
        /// <value>The name of the dataset.</value>
        [DataMember]
        public string DatasetName
        {
            // A null name reads back as empty, so the validation below treats an unset name and an
            // empty one the same way.
            get { return _datasetName ?? string.Empty; }
            set
            {
                _datasetName = value;
                // Unlike the other setters, this one raises PropertyChanged even when the value is
                // unchanged.
                OnPropertyChanged("DatasetName");
            }
        }

        /// <summary>
        /// Gets or sets the URN of the MobileCS Schema on which this configuration is based.
        /// </summary>
        /// <value>The mobile schema URN.</value>
        public Uri MobileSchemaUrn { get; private set; }

        /// <summary>
        /// Special string-based property for serialization of the <see cref="MobileSchemaUrn"/>
        /// property.
        /// </summary>
        [DataMember(Name = "MobileSchemaUrn", IsRequired = true)]
        private string MobileSchemaUrnString
        {
            get { return MobileSchemaUrn.ToString(); }
            // Deserialization requires an absolute URI; a relative or malformed string throws and
            // fails the whole read.
            set { MobileSchemaUrn = new Uri(value, UriKind.Absolute); }
        }

        /// <summary>
        /// Gets or sets the list of data sources associated with this dataset.
        /// </summary>
        /// <value>The data sources.</value>
        [DataMember(IsRequired = true)]
        public DataSourceCollection DataSources
        {
            get { return _dataSources; }
            set 
            { 
                _dataSources = value;
                OnPropertyChanged("DataSources");
            }
        }

        /// <summary>
        /// Gets or sets configured update interval, in minutes.
        /// </summary>
        /// <value>The update interval minutes.</value>
        [DataMember(IsRequired = true)]
        public int UpdateIntervalMinutes
        {
            get { return _updateIntervalMinutes; }
            set 
            {
                // Zero is allowed; only negative intervals are rejected, and the value is left
                // unchanged.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }

                if (value == _updateIntervalMinutes)
                {
                    return;
                }

                _updateIntervalMinutes = value;
                OnPropertyChanged("UpdateIntervalMinutes");
            }
        }

        /// <summary>
        /// Gets or sets a <see cref="DataFlowType"/> value that determines how the dataset will be
        /// stored and managed.
        /// </summary>
        /// <value>The data flow type.</value>
        [DataMember(Name = "DataFlowType", IsRequired = true)]
        public DataFlowType DataFlowType
        {
            get { return _dataFlowType; }
            set 
            {
                if (value == _dataFlowType)
                {
                    return;
                }

                _dataFlowType = value;
                OnPropertyChanged("DataFlowType");
            }
        }

        /// <summary>
        /// Gets or sets the publication domain path for this dataset.
        /// </summary>
        /// <value>The domain.</value>
        [DataMember(EmitDefaultValue = false, IsRequired = false)]
        public string Domain
        {
            get { return _domain ?? string.Empty; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                // _domain is compared directly, so the first assignment of string.Empty still
                // raises PropertyChanged because the field starts null.
                if (value == _domain)
                {
                    return;
                }

                _domain = value;
                OnPropertyChanged("Domain");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [compress entity bodies].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [compress entity bodies]; otherwise, <c>false</c>.
        /// </value>
        [DataMember(EmitDefaultValue = false)]
        public bool CompressEntityBodies
        {
            get { return _compressEntityBodies; }
            set
            {
                if (value == _compressEntityBodies)
                {
                    return;
                }

                _compressEntityBodies = value;
                OnPropertyChanged("CompressEntityBodies");
            }
        }

        /// <summary>
        /// Gets or sets the (optional) value to use for the PUT/POST HTTP client timeout, in seconds.
        /// If not set, a system default value will be used.
        /// </summary>
        /// <value>The put timeout seconds.</value>
        [DataMember(EmitDefaultValue = false)]
        public int PutTimeoutSeconds
        {
            get { return _putTimeoutSeconds; }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }

                if (value == _putTimeoutSeconds)
                {
                    return;
                }

                _putTimeoutSeconds = value;
                OnPropertyChanged("PutTimeoutSeconds");
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is disabled.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is disabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsDisabled
        {
            get { return DataFlowType == DataFlowType.Disabled; }
            set
            {
                if (value == IsDisabled)
                {
                    return;
                }

                // Clearing IsDisabled always returns to BulkPush, whatever flow was set before
                // disabling.
                if (value)
                {
                    DataFlowType = DataFlowType.Disabled;
                }
                else
                {
                    DataFlowType = DataFlowType.BulkPush;
                }

                // The flow change can turn IsPull on or off as well, so both derived properties
                // are announced.
                OnPropertyChanged("IsDisabled");
                OnPropertyChanged("IsPull");
            }
        }
        
        /// <summary>
        /// Gets a value indicating whether this instance uses the pull data flow.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance uses the pull data flow; otherwise, <c>false</c>.
        /// </value>
        public bool IsPull
        {
            get { return DataFlowType == DataFlowType.Pull; }
            set
            {
                if (value == IsPull)
                {
                    return;
                }

                // Clearing IsPull disables the dataset instead of going back to a push flow.
                if (value)
                {
                    DataFlowType = DataFlowType.Pull;
                }
                else
                {
                    DataFlowType = DataFlowType.Disabled;
                }

                OnPropertyChanged("IsPull");
                OnPropertyChanged("IsDisabled");
            }
        }
        #endregion

        /// <summary>
        /// Serializes the product configuration to string form.
        /// </summary>
        /// <param name="productCode">The product code.</param>
        /// <returns></returns>
        public string GetSerializedProductConfiguration(string productCode)
        {
            // SingleOrDefault throws if two sources share this product code; no source gives null.
            var source = DataSources
                .Where(x => x.ProductCode == productCode)
                .SingleOrDefault();

            if (source == null)
            {
                return null;
            }
            else
            {
                return source.GetSerializedProductConfiguration();
            }
        }

        /// <summary>
        /// Gets the product configuration from the given dataset for a given
        /// product code.
        /// </summary>
        /// <typeparam name="T">Target type for deserialized object.</typeparam>
        /// <param name="productCode">The product code.</param>
        /// <returns></returns>
        public T GetDataSourceConfiguration<T>(string productCode)
            where T : class
        {
            var source = DataSources
                .Where(x => x.ProductCode == productCode)
                .SingleOrDefault();

            if (source == null)
            {
                return null;
            }

            var serializedForm = source.GetSerializedProductConfiguration();

            try
            {
                // Any deserialization failure is swallowed and shows up as null, which is the same
                // result as a missing source.
                return SerializationTools.Deserialize<T>(serializedForm, null);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Sets the serialized form of the data source configuration.
        /// </summary>
        /// <param name="productCode">The product code.</param>
        /// <param name="dataSourceConfiguration">The data source configuration.</param>
        public void SetSerializedDataSourceConfiguration(string productCode, string dataSourceConfiguration)
        {
            // The string must be a well-formed XML document; a parse failure throws before
            // DataSources is touched.
            using (var reader = XmlReader.Create(new System.IO.StringReader(dataSourceConfiguration)))
            {
                var document = new XmlDocument();
                document.Load(reader);

                var dataSource = new DataSourceConfiguration()
                {
                    ProductCode = productCode,
                    AddInConfiguration = document.DocumentElement
                };

                // The collection is replaced, not edited in place, so an existing entry for the
                // product is dropped and the new one is added last, with one DataSources change
                // notification.
                DataSources = new DataSourceCollection(
                    DataSources
                        .Where(x => x.ProductCode != productCode)
                        .Concat(new[] { dataSource })
                    );
            }
        }

        /// <summary>
        /// Sets the data source configuration.
        /// </summary>
        /// <typeparam name="T">Type to serialize to the command dataset.</typeparam>
        /// <param name="productCode">The product code.</param>
        /// <param name="dataSourceConfiguration">The data source configuration.</param>
        public void SetDataSourceConfiguration<T>(string productCode, T dataSourceConfiguration)
            where T : class
        {
            string serializedForm = SerializationTools.SerializeToString(
                                            dataSourceConfiguration, 
                                            new XmlWriterSettings { Indent=true });

            SetSerializedDataSourceConfiguration(productCode, serializedForm);
        }

        #region IDataErrorInfo Members

        /// <summary>
        /// Errors are reported per property only; the object-level error is always null.
        /// </summary>
        string IDataErrorInfo.Error
        {
            get { return null; /* use this[propname] */ }
        }

        string IDataErrorInfo.this[string columnName]
        {
            get
            {
                // property-wise validation.
                if (columnName == "DatasetName")
                {
                    if (string.IsNullOrEmpty(DatasetName))
                    {
                        return "Dataset name cannot be blank.";
                    }

                    // Example: a 31-character name fails and a 30-character name passes.
                    if (DatasetName.Length > 30)
                    {
                        return "Dataset name must be 30 characters or less.";
                    }
                }

                return string.Empty;
            }
        }

        #endregion

        #region IExtensibleDataObject Members

        /// <summary>
        /// Gets or sets the data that is not part of this version of the contract.
        /// </summary>
        public ExtensionDataObject ExtensionData
        {
            get
            {
                return _extensionData;
            }
            set
            {
                _extensionData = value;
            }
        }
        #endregion

        #region Nested Types

        /// <summary>
        /// A collection of <see cref="DataSourceConfiguration"/> instances.
        /// </summary>
        [CollectionDataContract(Namespace = "")]
        public class DataSourceCollection : ObservableCollection<DataSourceConfiguration>
        {
            /// <summary>
            /// Create a new instance of this type.
            /// </summary>
            public DataSourceCollection()
            { 
            }

            /// <summary>
            /// Create a new instance of this type from an existing collection.
            /// </summary>
            /// <param name="other">The other.</param>
            public DataSourceCollection(System.Collections.Generic.IEnumerable<DataSourceConfiguration> other)
                : base(other)
            {
            }
        }
        #endregion
    }
}
