using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema;

/// <summary>
/// <para>Holds information for a single entity.</para>
/// </summary>
[PublicAPI, CLSCompliant(false)]
public class ClientArBalanceEntity
    : EntityBase
{
    #region Constants

    /// <summary>
    /// The table associated with this entity data.
    /// </summary>
    public const string _TableName = "Client_Ar_Balance";

    /// <summary>
    /// The name of the client key column.
    /// </summary>
    public const string ClientKey = "client_KEY";

    /// <summary>
    /// The name of the open date column.
    /// </summary>
    public const string OpenDate = "open_date";
    
    /// <summary>
    /// The name of the posted open amount column.
    /// </summary>
    public const string PostedOpenAmount = "posted_open_amount";

    /// <summary>
    /// The name of the live open amount column.
    /// </summary>
    public const string LiveOpenAmount = "live_open_amount";

    /// <summary>
    /// The name of the FK_Client_Ar_Balance__Client foreign key constraint.
    /// </summary>
    public const string RelationToClient = "FK_Client_Ar_Balance__Client";

    #endregion

    #region Columns

    /// <summary>
    /// A single instance of this entity class that can be used.
    /// </summary>
    // ReSharper disable once InconsistentNaming
    private static readonly ClientArBalanceEntity instance = new();
    
    /// <summary>
    /// Use this object to make column-specific requests to the design-time API (i.e. "this.ColumnDescriptors.Find()").
    ///<para><strong>NOTE</strong>: This data is automatically generated... Do not edit!</para>
    /// </summary>
    // ReSharper disable once UnusedMember.Global
    public static readonly DataColumnDescriptor ClientKeyColumnDescriptor = new
    (
        "client_KEY",
        SqlDbType.Int, 10,
        0,
        DBNull.Value,
        false,
        false
    );

    /// <summary>
    /// Use this object to make column-specific requests to the design-time API (i.e. "this.ColumnDescriptors.Find()").
    ///<para><strong>NOTE</strong>: This data is automatically generated... Do not edit!</para>
    /// </summary>
    // ReSharper disable once UnusedMember.Global
    public static readonly DataColumnDescriptor OpenDateColumnDescriptor = new
    (
        "open_date",
        SqlDbType.SmallDateTime, 16,
        0,
        DBNull.Value,
        true,
        false
    );

    /// <summary>
    /// Use this object to make column-specific requests to the design-time API (i.e. "this.ColumnDescriptors.Find()").
    ///<para><strong>NOTE</strong>: This data is automatically generated... Do not edit!</para>
    /// </summary>
    // ReSharper disable once UnusedMember.Global
    public static readonly DataColumnDescriptor PostedOpenAmountColumnDescriptor = new
    (
        "posted_open_amount",
        SqlDbType.Decimal, 17,
        2,
        DBNull.Value,
        false,
        false
    );

    /// <summary>
    /// Use this object to make column-specific requests to the design-time API (i.e. "this.ColumnDescriptors.Find()").
    ///<para><strong>NOTE</strong>: This data is automatically generated... Do not edit!</para>
    /// </summary>
    // ReSharper disable once UnusedMember.Global
    public static readonly DataColumnDescriptor LiveOpenAmountColumnDescriptor = new
    (
        "live_open_amount",
        SqlDbType.Decimal, 17,
        2,
        DBNull.Value,
        false,
        false
    );

    #endregion

    #region Constructors

    // ReSharper disable once EmptyConstructor

    /// <summary>
    /// Entity class constructor.
    ///<para><strong>NOTE</strong>: This data is automatically generated... Do not edit!</para>
    /// </summary>
    private ClientArBalanceEntity()
    :   base()
    {
    }

    #endregion

    #region Instances

    /// <summary>
    /// A reusable instance this entity class.
    ///<para><strong>NOTE</strong>: This data is automatically generated... Do not edit!</para>
    /// </summary>
    public static ClientArBalanceEntity Instance
    {
        get
        {
            return (instance);
        }
    }

    #endregion

    #region Overrides and Implementations

    // Automatically generated
    /// <summary>
    /// <para>Adds relations compatible with the expected schema.</para>
    ///<para><strong>NOTE</strong>: This data is automatically generated... Do not edit!</para>
    /// </summary>
    /// <param name="ds">A dataset in which the table relationships are expected.</param>
    public override void AddRelations(DataSet ds)
    {
        DataSetTools.AddRelation(ds, "Client", ClientKey, _TableName, ClientKey);
    }

    // Automatically generated
    /// <summary>
    /// Returns the name of this table.
    ///<para><strong>NOTE</strong>: This data is automatically generated... Do not edit!</para>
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
    ///<para><strong>NOTE</strong>: This data is automatically generated... Do not edit!</para>
    /// </summary>
    public override string PrimaryKeyName
    {
        get
        {
            return (ClientKey);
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
            _columnDescriptors ??= new DataColumnDescriptorCollection
            (
                ClientKeyColumnDescriptor,
                OpenDateColumnDescriptor,
                PostedOpenAmountColumnDescriptor,
                LiveOpenAmountColumnDescriptor
            );

            return (_columnDescriptors);

        }
    }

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
    }

    #endregion
}
