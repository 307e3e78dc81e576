using System;
using System.Data;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema;

/// <summary>
/// <para>Holds information for a single entity.</para>
/// </summary>
[PublicAPI, CLSCompliant(false)]
public class ContactCategoryEntity
    : EntityBase
{
    #region Constants

    /// <summary>
    /// The table associated with this entity data.
    /// </summary>
    public const string _TableName = "Contact_Category";

    #endregion

    #region Columns

    /// <summary>
    /// A single instance of this entity class that can be used.
    /// </summary>
    private static readonly ContactCategoryEntity _instance = new();

    // ReSharper disable once UnusedMember.Global
    /// <summary>
    /// Use this object to make column-specific requests to the design-time API (i.e. "ContactCategoryEntity.Instance.ColumnDescriptors.Find()").
    /// </summary>
    public static readonly DataColumnDescriptor ContactCategoryKey = new
    (
        "contact_category_KEY",
        SqlDbType.Int, 10,
        0,
        null,
        DBNull.Value,
        DataColumnDescriptorOptions.None
    );
    // PERFORMANCE: Local table column: Good
    // SCALABILITY: Local table column: Good

    // ReSharper disable once UnusedMember.Global
    /// <summary>
    /// Use this object to make column-specific requests to the design-time API (i.e. "ContactCategoryEntity.Instance.ColumnDescriptors.Find()").
    /// </summary>
    public static readonly DataColumnDescriptor UpdateStaffKey = new
    (
        "update__staff_KEY",
        SqlDbType.Int, 10,
        0,
        null,
        0,
        DataColumnDescriptorOptions.NotInDatabase
    );
    // PERFORMANCE: Local table column: Good
    // SCALABILITY: Local table column: Good
    
    // ReSharper disable once UnusedMember.Global
    /// <summary>
    /// Use this object to make column-specific requests to the design-time API (i.e. "ContactCategoryEntity.Instance.ColumnDescriptors.Find()").
    /// </summary>
    public static readonly DataColumnDescriptor ContactCategoryId = new
    (
        "contact_category_id",
        SqlDbType.NVarChar, 11,
        0,
        "Latin1_General_CI_AS",
        "",
        DataColumnDescriptorOptions.None
    );
    // PERFORMANCE: Local table column: Good
    // SCALABILITY: Local table column: Good

    // ReSharper disable once UnusedMember.Global
    /// <summary>
    /// Use this object to make column-specific requests to the design-time API (i.e. "ContactCategoryEntity.Instance.ColumnDescriptors.Find()").
    /// </summary>
    public static readonly DataColumnDescriptor Description = new
    (
        "description",
        SqlDbType.NVarChar, 250,
        0,
        "Latin1_General_CI_AS",
        "",
        DataColumnDescriptorOptions.None
    );
    // PERFORMANCE: Local table column: Good
    // SCALABILITY: Local table column: Good

    // ReSharper disable once UnusedMember.Global
    /// <summary>
    /// Use this object to make column-specific requests to the design-time API (i.e. "ContactCategoryEntity.Instance.ColumnDescriptors.Find()").
    /// </summary>
    public static readonly DataColumnDescriptor ContactCategoryIdSortable = new
    (
        "contact_category_id_sortable",
        SqlDbType.VarChar, 48,
        0,
        "Latin1_General_CS_AS",
        "",
        DataColumnDescriptorOptions.None
    );
    // PERFORMANCE: Local table column: Good
    // SCALABILITY: Local table column: Good

    // ReSharper disable once UnusedMember.Global
    /// <summary>
    /// Use this object to make column-specific requests to the design-time API (i.e. "ContactCategoryEntity.Instance.ColumnDescriptors.Find()").
    /// </summary>
    public static readonly DataColumnDescriptor CreateChangesetKey = new
    (
        "create__changeset_KEY",
        SqlDbType.Int, 10,
        0,
        null,
        0,
        DataColumnDescriptorOptions.None
    );
    // PERFORMANCE: Local table column: Good
    // SCALABILITY: Local table column: Good

    // ReSharper disable once UnusedMember.Global
    /// <summary>
    /// Use this object to make column-specific requests to the design-time API (i.e. "ContactCategoryEntity.Instance.ColumnDescriptors.Find()").
    /// </summary>
    public static readonly DataColumnDescriptor UpdateChangesetKey = new
    (
        "update__changeset_KEY",
        SqlDbType.Int, 10,
        0,
        null,
        0,
        DataColumnDescriptorOptions.None
    );
    // PERFORMANCE: Local table column: Good
    // SCALABILITY: Local table column: Good

    #endregion

    #region Constructors

    // ReSharper disable once EmptyConstructor

    /// <summary>
    /// Entity class constructor.
    /// </summary>
    private ContactCategoryEntity() : base()
    {
    }

    #endregion

    #region Instances

    /// <summary>
    /// A reusable instance this entity class.
    /// </summary>
    public static ContactCategoryEntity Instance
    {
        // The property returns the static instance. It runs no checks, unlike
        // ClientStatusEventEntity.Instance.
        get
        {
            // The single shared instance is built by the private constructor when the type
            // initializes.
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
    public override string TableName => _TableName;
    
    // Automatically generated
    /// <summary>
    /// Returns the column name of the primary key field.  This can be used when doing searches, etc.
    /// </summary>
    public override string PrimaryKeyName => ContactCategoryKey;

    // Automatically generated
    /// <summary>
    /// Returns a list of column names to be used a main datasource.
    /// </summary>
    public override string ReadSource => _TableName;

    // Automatically generated
    /// <summary>
    /// Returns a flag indicating if this entity has an identifier value.
    /// </summary>
    public override bool HasIdentifier => true;
    
    // Automatically generated
    /// <summary>
    /// Returns the column name of the identifier field.  This is the column name that the user is most interested in.
    /// </summary>
    public override string IdentifierName => ContactCategoryId;

    // Automatically generated
    /// <summary>
    /// Returns the tables that refer to this entity.
    /// </summary>
    // PERFORMANCE: Local data: Good
    // SCALABILITY: Local data: Good
    public override RelatedTableEntryCollection RelatedTables
    {
        // A new collection is built on each access. Only the column descriptors are cached.
        get
        {
            // Only Contact_Contact_Category refers to this table, through contact_category_KEY.
            return new
            (
                new RelatedTableEntry("Contact_Contact_Category", "contact_category_KEY", _TableName, ContactCategoryKey)
            );
        }
    }

    /// <summary>
    /// Lazily filled by ColumnDescriptors. The null check has no locking, so concurrent first
    /// accesses may each build a collection, and the last one written is kept.
    /// </summary>
    private static DataColumnDescriptorCollection? _columnDescriptors = null;

    // Standard implementation 
    /// <summary>
    /// Returns information about each data column.
    /// </summary>
    public override DataColumnDescriptorCollection ColumnDescriptors
    {
        // The identifier shown to users is contact_category_id, an NVarChar of up to 11
        // characters, not description. The case-sensitive contact_category_id_sortable column is a
        // separate VarChar of up to 48 characters.
        get
        {
            // Created once and reused. The descriptors include update__staff_KEY, which is marked
            // NotInDatabase. create__changeset_KEY and update__changeset_KEY are stored columns
            // that default to 0.
            _columnDescriptors ??= new DataColumnDescriptorCollection
            (
                ContactCategoryKey,
                UpdateStaffKey,
                ContactCategoryId,
                Description,
                ContactCategoryIdSortable,
                CreateChangesetKey,
                UpdateChangesetKey
            );

            // The cached collection is shared by every caller. Changing it affects all later
            // lookups.
            return (_columnDescriptors);
        }
    }

    // Automatically generated
    /// <summary>
    /// Returns a flag indicating if this entity is persisted live using a separate database connection.
    /// </summary>
    public override bool PersistChanges => true;

    #endregion
}
