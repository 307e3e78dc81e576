using System;
using System.Collections.Generic;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService.SharedEntities;

namespace TelveTro.Common.Schema;

/// <summary>
/// Describes Usage rows, each of which records how many times a key value of an entity is
/// referenced from a given table and column. Every column is marked NotPersisted.
/// </summary>
[System.CLSCompliant(false)]
public class UsageEntity : EntityBase
{
    /// <summary>
    /// Column names used as result-set identifiers. The descriptors below repeat them as literals,
    /// so a rename has to change both places.
    /// </summary>
    public const string _TableName = "Usage";
    public const string UsageKey = "usage_KEY";
    public const string EntityName = "entity_name";
    public const string KeyValue = "key_value";
    public const string UsageTableName = "usage_table_name";
    public const string UsageColumnName = "usage_column_name";
    public const string UsageCount = "usage_count";

    /// <summary>
    /// The single shared instance; the private constructor stops any other being created.
    /// </summary>
    private static readonly UsageEntity instance = new UsageEntity();

	private UsageEntity()
	{
	}

	public static UsageEntity Instance
	{
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            return instance;
        }
	}

	/// <summary>
	/// Gets the name of the database table associated with this data access
	/// component.
	/// </summary>
	public override string TableName
	{
        [System.Diagnostics.DebuggerStepThrough]
        get 
        {
            return _TableName;
        }
	}

    /// <summary>
    /// Returns the primary key column names of this entity.
    /// </summary>
    /// <returns></returns>
    public override IEnumerable<string> PrimaryKeyColumnNames
    {
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            // The key is reported as a one-element set of names, not through PrimaryKeyName as the
            // other entities do. A new array is returned on each read.
            return new string[] { UsageKey };
        }
    }


	/// <summary>
	/// Column descriptor for the UsageKey column.
	/// </summary>
    private static readonly TelveTro.Common.DataService.DataColumnDescriptor UsageKeyColumnDescriptor =
        new TelveTro.Common.DataService.DataColumnDescriptor("usage_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, TelveTro.Common.DataService.DataColumnDescriptorOptions.NotPersisted);
    
	/// <summary>
	/// Column descriptor for the EntityName column.
	/// </summary>
    private static readonly TelveTro.Common.DataService.DataColumnDescriptor EntityNameColumnDescriptor =
        new TelveTro.Common.DataService.DataColumnDescriptor("entity_name", SqlDbType.NVarChar, -1, 0, null, "", TelveTro.Common.DataService.DataColumnDescriptorOptions.NotPersisted);
    
	/// <summary>
	/// Column descriptor for the KeyValue column.
	/// </summary>
    private static readonly TelveTro.Common.DataService.DataColumnDescriptor KeyValueColumnDescriptor =
        new TelveTro.Common.DataService.DataColumnDescriptor("key_value", SqlDbType.Int, 10, 0, null, System.DBNull.Value, TelveTro.Common.DataService.DataColumnDescriptorOptions.NotPersisted);
    
	/// <summary>
	/// Column descriptor for the UsageTableName column.
	/// </summary>
    public static readonly TelveTro.Common.DataService.DataColumnDescriptor UsageTableNameColumnDescriptor =
        new TelveTro.Common.DataService.DataColumnDescriptor("usage_table_name", SqlDbType.NVarChar, -1, 0, null, "", TelveTro.Common.DataService.DataColumnDescriptorOptions.NotPersisted);
    
	/// <summary>
	/// Column descriptor for the UsageColumnName column.
	/// </summary>
    private static readonly TelveTro.Common.DataService.DataColumnDescriptor UsageColumnNameColumnDescriptor =
        new TelveTro.Common.DataService.DataColumnDescriptor("usage_column_name", SqlDbType.NVarChar, -1, 0, null, "", TelveTro.Common.DataService.DataColumnDescriptorOptions.NotPersisted);
    
	/// <summary>
	/// Column descriptor for the UsageCount column.
	/// </summary>
    private static readonly TelveTro.Common.DataService.DataColumnDescriptor UsageCountColumnDescriptor =
        new TelveTro.Common.DataService.DataColumnDescriptor("usage_count", SqlDbType.Int, 10, 0, null, 0, TelveTro.Common.DataService.DataColumnDescriptorOptions.NotPersisted);
    

    /// <summary>
    /// Built on first read with ??=-style assignment and reused after that. The descriptors are
    /// static readonly fields, so they are already initialised when this runs.
    /// </summary>
    private static TelveTro.Common.DataService.DataColumnDescriptorCollection _columnDescriptors;
    /// <summary>
    /// Gets the meta-data for all of the data columns in this entity.
    /// </summary>
    public override TelveTro.Common.DataService.DataColumnDescriptorCollection ColumnDescriptors
    {
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            return _columnDescriptors ??
                (_columnDescriptors = new TelveTro.Common.DataService.DataColumnDescriptorCollection(
                    UsageKeyColumnDescriptor, 
                    EntityNameColumnDescriptor, 
                    KeyValueColumnDescriptor, 
                    UsageTableNameColumnDescriptor, 
                    UsageColumnNameColumnDescriptor, 
                    UsageCountColumnDescriptor 
                    ));
        }
    }

    
    /// <summary>
    /// Indicates whether or not it is safe to persist changes.
    /// </summary>
    public override bool PersistChanges
    {
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            // Returns false, so changes made through this entity are not persisted.
            return false;
        }
    }


}
