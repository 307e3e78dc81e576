using System;
using System.Data;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
    /// <summary>
    /// <para>Holds information for a single entity.</para>
    /// <para><strong>NOTE</strong>: This data is automatically generated... Do not edit!</para>
    /// </summary>
    [PublicAPI, CLSCompliant(false)]
    public class ClientClassEntity : EntityBase
    {
        /// <summary>
        /// The table associated with this entity data.
        /// </summary>
        public const string _TableName = "Client_Class";

        /// <summary>
        /// A single instance of this entity class that can be used.
        /// </summary>
        private static readonly ClientClassEntity _instance = new ClientClassEntity();

        /// <summary>
        /// Use this object to make column-specific requests to the design-time API (i.e. "ClientClassEntity.Instance.ColumnDescriptors.Find()").
        ///<para><strong>NOTE</strong>: This data is automatically generated... Do not edit!</para>
        /// </summary>
        // ReSharper disable once UnusedMember.Global
        public static readonly DataColumnDescriptor ClientClassKey = new DataColumnDescriptor
        (
            "client_class_KEY",
            SqlDbType.Int, 10,
            0, null,
            DBNull.Value,
            DataColumnDescriptorOptions.PrimaryKey
        );

        /// <summary>
        /// Use this object to make column-specific requests to the design-time API (i.e. "ClientClassEntity.Instance.ColumnDescriptors.Find()").
        ///<para><strong>NOTE</strong>: This data is automatically generated... Do not edit!</para>
        /// </summary>
        // ReSharper disable once UnusedMember.Global
        public static readonly DataColumnDescriptor Description = new DataColumnDescriptor
        (
            "description",
            SqlDbType.NVarChar, 250,
            0, "Latin1_General_CI_AS",
            "",
            DataColumnDescriptorOptions.None
        );
        
        // ReSharper disable once EmptyConstructor

        /// <summary>
        /// Entity class constructor.
        ///<para><strong>NOTE</strong>: This data is automatically generated... Do not edit!</para>
        /// </summary>
        private ClientClassEntity()
            : base()
        {
        }
        
        // Instance accessor
        /// <summary>
        /// A reusable instance this entity class.
        ///<para><strong>NOTE</strong>: This data is automatically generated... Do not edit!</para>
        /// </summary>
        public static ClientClassEntity Instance
        {
            get
            {
                return (_instance);
            }
        }

        // Automatically generated
        /// <summary>
        /// Returns the name of this table.
        ///<para><strong>NOTE</strong>: This data is automatically generated... Do not edit!</para>
        /// </summary>
        public override string TableName
        {
            get
            {
                return (_TableName);
            }
        }
        
        // Automatically generated
        /// <summary>
        /// Returns the column name of the primary key field.  This can be used when doing searches, etc.
        ///<para><strong>NOTE</strong>: This data is automatically generated... Do not edit!</para>
        /// </summary>
        public override string PrimaryKeyName
        {
            get
            {
                return (ClientClassKey);
            }
        }

        // Automatically generated
        /// <summary>
        /// Returns a list of column names to be used a main datasource.
        ///<para><strong>NOTE</strong>: This data is automatically generated... Do not edit!</para>
        /// </summary>
        public override string ReadSource
        {
            get
            {
                // Use the standard table name.
                return (_TableName);
            }
        }

        // Automatically generated
        /// <summary>
        /// Returns a flag indicating if this entity has an identifier value.
        ///<para><strong>NOTE</strong>: This data is automatically generated... Do not edit!</para>
        /// </summary>
        public override bool HasIdentifier
        {
            get
            {
                return (true);
            }
        }
        
        // Automatically generated
        /// <summary>
        /// Returns the column name of the identifier field.  This is the column name that the user is most interested in.
        ///<para><strong>NOTE</strong>: This data is automatically generated... Do not edit!</para>
        /// </summary>
        public override string IdentifierName
        {
            get
            {
                return (Description);
            }
        }

        // Automatically generated
        /// <summary>
        /// Returns the tables that refer to this entity.
        ///<para><strong>NOTE</strong>: This data is automatically generated... Do not edit!</para>
        /// </summary>
        // PERFORMANCE: Local data: Good
        // SCALABILITY: Local data: Good
        public override RelatedTableEntryCollection RelatedTables
        {
            get
            {
                return new RelatedTableEntryCollection
                (
                    new RelatedTableEntry("Client", "client_class_KEY", _TableName, ClientClassKey)
                );
            }
        }

        private static DataColumnDescriptorCollection? _columnDescriptors = null;

        // Standard implementation 
        /// <summary>
        /// Returns information about each data column.
        ///<para><strong>NOTE</strong>: This data is automatically generated... Do not edit!</para>
        /// </summary>
        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (_columnDescriptors == null)
                {
                    _columnDescriptors = new DataColumnDescriptorCollection
                    (
                        ClientClassKey,
                        Description
                    );
                }

                return (_columnDescriptors);
            }
        }   // ColumnDescriptors

        // Automatically generated
        /// <summary>
        /// Returns a flag indicating if this entity is persisted live using a separate database connection.
        ///<para><strong>NOTE</strong>: This data is automatically generated... Do not edit!</para>
        /// </summary>
        public override bool PersistChanges
        {
            get
            {
                return (false);
            }
        }   // PersistChanges

        // Automatically generated
        /// <summary>
        /// <para>Returns a flag indicating if the primary key on this entity can be auto-generated.</para>
        /// <para>Returns <see langword="null"/> if the default value of DataColumnDescriptorOptions.AutoNumber should be used.</para>
        ///<para><strong>NOTE</strong>: This data is automatically generated... Do not edit!</para>
        /// </summary>
        public override bool? PrimaryKeyAutoNumberOverride
        {
            get
            {
                return (false);
            }
        }
    }   // class ClientClassEntity
}
