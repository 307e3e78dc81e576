using System;
using System.Collections.Generic;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.DataService.SharedEntities;

namespace TelveTro.Common.Schema;

/// <summary>
/// Describes User_List, which links staff members to firms. Its key combines the firm and the staff
/// member.
/// </summary>
[System.CLSCompliant(false)]
public class UserListEntity : EntityBase
{
    public const string _TableName = "User_List";

    /// <summary>
    /// Descriptors are exposed as public fields, not as name constants. Code that needs the column
    /// name casts the descriptor to string, as AddRelations and PrimaryKeyColumnNames do.
    /// </summary>
    public static readonly DataColumnDescriptor FirmListKey = new DataColumnDescriptor("firm_list_KEY", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.None);
    public static readonly DataColumnDescriptor StaffKey = new DataColumnDescriptor("staff_KEY", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.None);
    /// <summary>
    /// The fifth argument carries a collation name for the user name column. string.Intern makes
    /// all users of this value share one string instance.
    /// </summary>
    public static readonly DataColumnDescriptor UserName = new DataColumnDescriptor("user_name", SqlDbType.NVarChar, 50, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None);
    
    private static readonly UserListEntity instance = new UserListEntity();

	private UserListEntity()
	{
	}

    /// <summary>
    /// Adds to the DataSet a relation from Firm_List.firm_list_KEY to this table's firm key. Both
    /// tables have to be present in the DataSet for the relation to be added.
    /// </summary>
    public override void AddRelations(DataSet ds)
    {
		DataSetTools.AddRelation(ds, "Firm_List", "firm_list_KEY", _TableName, (string)FirmListKey);
    }
    
	public static UserListEntity Instance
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
            // A composite key: the same staff member can appear once per firm, but only once
            // within a firm.
            return new string [] {(string)FirmListKey, (string)StaffKey};
        }
    }


    private static DataColumnDescriptorCollection _columnDescriptors;
    /// <summary>
    /// Gets the meta-data for all of the data columns in this entity.
    /// </summary>
    public override DataColumnDescriptorCollection ColumnDescriptors
    {
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            if(_columnDescriptors == null)
            {
                _columnDescriptors =
                    new DataColumnDescriptorCollection(
                        FirmListKey,
                        StaffKey,
                        UserName
                    );
            }
            return _columnDescriptors;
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
