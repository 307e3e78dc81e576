using System;
using System.Data;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema;

/// <summary>
/// <para>Holds information for a single entity.</para>
/// </summary>
[PublicAPI, CLSCompliant(false)]
public class ContactAddressTypeEntity
    : EntityBase
{
    #region Constants

    /// <summary>
    /// The table associated with this entity data.
    /// </summary>
    public const string _TableName = "Contact_Address_Type";

    #endregion

    #region Columns

    /// <summary>
    /// A single instance of this entity class that can be used.
    /// </summary>
    private static readonly ContactAddressTypeEntity _instance = new();

    // ReSharper disable once UnusedMember.Global
    /// <summary>
    /// Use this object to make column-specific requests to the design-time API (i.e. "ContactAddressTypeEntity.Instance.ColumnDescriptors.Find()").
    /// </summary>
    public static readonly DataColumnDescriptor ContactAddressTypeKey = new
    (
        "contact_address_type_KEY",
        SqlDbType.Int, 10,
        0,
        null,
        DBNull.Value,
        DataColumnDescriptorOptions.PrimaryKey
    );

    // ReSharper disable once UnusedMember.Global
    /// <summary>
    /// Use this object to make column-specific requests to the design-time API (i.e. "ContactAddressTypeEntity.Instance.ColumnDescriptors.Find()").
    /// </summary>
    public static readonly DataColumnDescriptor Description = new
    (
        "description",
        SqlDbType.NVarChar, 250,
        0,
        "Latin1_General_CI_AS",
        "",
        DataColumnDescriptorOptions.PrimaryKey
    );

    #endregion

    #region Constructors

    // ReSharper disable once EmptyConstructor

    /// <summary>
    /// Entity class constructor.
    /// </summary>
    private ContactAddressTypeEntity()
    :   base()
    {
    }

    #endregion

    #region Instances

    /// <summary>
    /// A reusable instance this entity class.
    /// </summary>
    public static ContactAddressTypeEntity Instance
    {
        get
        {
            // There is no relation-name check here, because this entity declares no relation
            // constants.
            return (_instance);
        }
    }

    #endregion

    #region Overrides and Implementations

    // Automatically generated
    /// <summary>
    /// Returns the name of this table.
    /// </summary>
    // ReSharper disable once RedundantOverriddenMember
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
    /// </summary>
    public override string PrimaryKeyName
    {
        get
        {
            // The column name comes from ContactAddressTypeKey through the descriptor's string
            // conversion.
            return (ContactAddressTypeKey);
        }
    }

    // Automatically generated
    /// <summary>
    /// Returns a list of column names to be used a main datasource.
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
    /// </summary>
    public override string IdentifierName
    {
        get
        {
            // Both the key and the description descriptors are flagged PrimaryKey. PrimaryKeyName
            // reports only the integer key column.
            return (Description);
        }
    }

    // Automatically generated
    /// <summary>
    /// Returns the tables that refer to this entity.
    /// </summary>
    // PERFORMANCE: Local data: Good
    // SCALABILITY: Local data: Good
    public override RelatedTableEntryCollection RelatedTables
    {
        get
        {
            // Two tables refer to this one. Contact refers to it through
            // mailing__contact_address_type_KEY, and Contact_Address through
            // contact_address_type_KEY. Deleting or re-keying a type affects rows in both.
            return new
            (
                new RelatedTableEntry("Contact", "mailing__contact_address_type_KEY", _TableName, ContactAddressTypeKey),
                new RelatedTableEntry("Contact_Address", "contact_address_type_KEY", _TableName, ContactAddressTypeKey)
            );
        }
    }

    private static DataColumnDescriptorCollection? _columnDescriptors = null;

    // Standard implementation 
    /// <summary>
    /// Returns information about each data column.
    /// </summary>
    public override DataColumnDescriptorCollection ColumnDescriptors
    {
        get
        {
            // The collection is created lazily and then shared. Its members are the same static
            // descriptors declared above.
            _columnDescriptors ??= new DataColumnDescriptorCollection
            (
                ContactAddressTypeKey,
                Description
            );

            return (_columnDescriptors);
        }
    }

    // Automatically generated
    /// <summary>
    /// Returns a flag indicating if this entity is persisted live using a separate database connection.
    /// </summary>
    public override bool PersistChanges
    {
        get
        {
            // Changes are kept with the caller's data rather than persisted live on a separate
            // connection.
            return (false);
        }
    }

    // Automatically generated
    /// <summary>
    /// <para>Returns a flag indicating if the primary key on this entity can be auto-generated.</para>
    /// <para>Returns <see langword="null"/> if the default value of DataColumnDescriptorOptions.AutoNumber should be used.</para>
    /// </summary>
    public override bool? PrimaryKeyAutoNumberOverride
    {
        get
        {
            return (false);
        }
    }

    #endregion
}
