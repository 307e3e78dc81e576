using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService.SharedEntities;

namespace TelveTro.Common.Schema;

/// <summary>
/// Describes Firm_List, the table that lists each firm's database and where it lives. Rows are
/// identified by an auto-numbered key and shown by firm name.
/// </summary>
[System.CLSCompliant(false)]
public class FirmListEntity : EntityBase
{
	#region DatabaseStatus enum

	/// <summary>
	/// Status values of a firm database. Their underlying numbers follow declaration order (Ready =
	/// 0, UpdateRequired = 1, FutureVersion = 2, Invalid = 3), so inserting or reordering members
	/// changes what stored numbers mean.
	/// </summary>
	public enum DatabaseStatus
	{
		Ready,
		UpdateRequired,
		FutureVersion,
		Invalid
	}

	#endregion

	/// <summary>
	/// Name of the underlying database table.
	/// </summary>
	public const string _TableName = "Firm_List";

	/// <summary>
	/// Column names as they exist in the database. ZENLELIX_firm_ID and data_source_ID keep their mixed
	/// case, and lookups by name depend on it.
	/// </summary>
	public const string Status = "status";
	public const string CurrentVersion = "current_version";
	public const string FirmListKey = "firm_list_KEY";
	public const string DataSourceId = "data_source_ID";
	public const string ServerName = "server_name";
	public const string ServerAlias = "server_alias";
	public const string CatalogName = "catalog_name";
	public const string ZenlelixFirmId = "ZENLELIX_firm_ID";
	public const string FirmName = "firm_name";
	public const string SecurityEnabled = "security_enabled";
	public const string RememberLogonAllowed = "remember_logon_allowed";

    /// <summary>
    /// The single shared instance; the private constructor stops any other being created.
    /// </summary>
    private static readonly FirmListEntity instance = new FirmListEntity();

	private FirmListEntity()
        {
        }

	public static FirmListEntity Instance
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
    /// Returns the name of the primary key column for the table.
    /// </summary>
    /// <returns></returns>
    public override string PrimaryKeyName
    {
        [System.Diagnostics.DebuggerStepThrough]
        get 
        {
            return FirmListKey;
        }
    }

    /// <summary>
    /// Indicates that the primary key is auto-numbered.
    /// </summary>
    public override bool? PrimaryKeyAutoNumberOverride
    {
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
       		// Forces the key to be treated as auto-numbered whatever the base class would
       		// otherwise infer, so inserts do not supply firm_list_KEY.
       		return true;
        }
    }

	/// <summary>
	/// True if this entity has an identifier (title) column.
	/// </summary>
	public override bool HasIdentifier
	{
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            // Together with IdentifierName, this makes firm_name the column used to identify a
            // firm to users.
            return true;
        }
	}

	/// <summary>
	/// Returns the name of the column to index on.
	/// </summary>
	/// <returns>The column name.</returns>
	public override string IdentifierName
	{
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            return FirmName;
        }
	}


    private static TelveTro.Common.DataService.DataColumnDescriptor _StatusColumnDescriptor;
	/// <summary>
	/// Gets the column descriptor for the status property.
	/// </summary>
	public static TelveTro.Common.DataService.DataColumnDescriptor StatusColumnDescriptor
    {
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            if(_StatusColumnDescriptor == null)
            {
                // The default of 3 is the number of DatabaseStatus.Invalid, so a new row counts as
                // Invalid until its status is set. This is the only descriptor in the file that
                // passes false as its last argument.
                _StatusColumnDescriptor = 
                    new TelveTro.Common.DataService.DataColumnDescriptor(
                        Status, SqlDbType.Int, 1
                        , 0, 3, false, false);
            }
            return _StatusColumnDescriptor;
        }
    }
    
    private static TelveTro.Common.DataService.DataColumnDescriptor _CurrentVersionColumnDescriptor;
	/// <summary>
	/// Gets the column descriptor for the CurrentVersion property.
	/// </summary>
	public static TelveTro.Common.DataService.DataColumnDescriptor CurrentVersionColumnDescriptor
    {
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            if(_CurrentVersionColumnDescriptor == null)
            {
                // The version is held as text of up to 25 characters and compared with what the
                // application expects to decide the status.
                _CurrentVersionColumnDescriptor = 
                    new TelveTro.Common.DataService.DataColumnDescriptor(
                        CurrentVersion, SqlDbType.NVarChar, 25
                        , 0, "", false, true);
            }
            return _CurrentVersionColumnDescriptor;
        }
    }
    
    private static TelveTro.Common.DataService.DataColumnDescriptor _FirmListKeyColumnDescriptor;
	/// <summary>
	/// Gets the column descriptor for the FirmListKey property.
	/// </summary>
	public static TelveTro.Common.DataService.DataColumnDescriptor FirmListKeyColumnDescriptor
    {
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            if(_FirmListKeyColumnDescriptor == null)
            {
                // The auto-numbered key has no default and stays DBNull until the database assigns
                // a value.
                _FirmListKeyColumnDescriptor = 
                    new TelveTro.Common.DataService.DataColumnDescriptor(
                        FirmListKey, SqlDbType.Int, 10
                        , 0, System.DBNull.Value, false, true);
            }
            return _FirmListKeyColumnDescriptor;
        }
    }
    
    private static TelveTro.Common.DataService.DataColumnDescriptor _DataSourceIdColumnDescriptor;
	/// <summary>
	/// Gets the column descriptor for the DataSourceId property.
	/// </summary>
	public static TelveTro.Common.DataService.DataColumnDescriptor DataSourceIdColumnDescriptor
    {
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            if(_DataSourceIdColumnDescriptor == null)
            {
                // The data source id may be absent; its default is DBNull rather than 0.
                _DataSourceIdColumnDescriptor = 
                    new TelveTro.Common.DataService.DataColumnDescriptor(
                        DataSourceId, SqlDbType.Int, 10
                        , 0, System.DBNull.Value, true, true);
            }
            return _DataSourceIdColumnDescriptor;
        }
    }
    
    private static TelveTro.Common.DataService.DataColumnDescriptor _ServerNameColumnDescriptor;
	/// <summary>
	/// Gets the column descriptor for the ServerName property.
	/// </summary>
	public static TelveTro.Common.DataService.DataColumnDescriptor ServerNameColumnDescriptor
    {
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            if(_ServerNameColumnDescriptor == null)
            {
                // Server name and alias share the same 50-character limit and empty-string
                // default.
                _ServerNameColumnDescriptor = 
                    new TelveTro.Common.DataService.DataColumnDescriptor(
                        ServerName, SqlDbType.NVarChar, 50
                        , 0, "", false, true);
            }
            return _ServerNameColumnDescriptor;
        }
    }
    
    private static TelveTro.Common.DataService.DataColumnDescriptor _ServerAliasColumnDescriptor;
	/// <summary>
	/// Gets the column descriptor for the ServerAlias property.
	/// </summary>
	public static TelveTro.Common.DataService.DataColumnDescriptor ServerAliasColumnDescriptor
    {
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            if(_ServerAliasColumnDescriptor == null)
            {
                _ServerAliasColumnDescriptor = 
                    new TelveTro.Common.DataService.DataColumnDescriptor(
                        ServerAlias, SqlDbType.NVarChar, 50
                        , 0, "", false, true);
            }
            return _ServerAliasColumnDescriptor;
        }
    }
    
    private static TelveTro.Common.DataService.DataColumnDescriptor _CatalogNameColumnDescriptor;
	/// <summary>
	/// Gets the column descriptor for the CatalogName property.
	/// </summary>
	public static TelveTro.Common.DataService.DataColumnDescriptor CatalogNameColumnDescriptor
    {
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            if(_CatalogNameColumnDescriptor == null)
            {
                // The catalog name allows 128 characters.
                _CatalogNameColumnDescriptor = 
                    new TelveTro.Common.DataService.DataColumnDescriptor(
                        CatalogName, SqlDbType.NVarChar, 128
                        , 0, "", false, true);
            }
            return _CatalogNameColumnDescriptor;
        }
    }
    
    private static TelveTro.Common.DataService.DataColumnDescriptor _ZenlelixFirmIdColumnDescriptor;
	/// <summary>
	/// Gets the column descriptor for the ZenlelixFirmId property.
	/// </summary>
	public static TelveTro.Common.DataService.DataColumnDescriptor ZenlelixFirmIdColumnDescriptor
    {
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            if(_ZenlelixFirmIdColumnDescriptor == null)
            {
                // The firm id may be absent; its default is DBNull until a value is set.
                _ZenlelixFirmIdColumnDescriptor = 
                    new TelveTro.Common.DataService.DataColumnDescriptor(
                        ZenlelixFirmId, SqlDbType.Int, 10
                        , 0, System.DBNull.Value, true, true);
            }
            return _ZenlelixFirmIdColumnDescriptor;
        }
    }
    
    private static TelveTro.Common.DataService.DataColumnDescriptor _FirmNameColumnDescriptor;
	/// <summary>
	/// Gets the column descriptor for the FirmName property.
	/// </summary>
	public static TelveTro.Common.DataService.DataColumnDescriptor FirmNameColumnDescriptor
    {
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            if(_FirmNameColumnDescriptor == null)
            {
                // A size of -1 is the ADO.NET convention for a max-length column (nvarchar(max)),
                // so the firm name has no fixed length limit.
                _FirmNameColumnDescriptor = 
                    new TelveTro.Common.DataService.DataColumnDescriptor(
                        FirmName, SqlDbType.NVarChar, -1
                        , 0, "", false, true);
            }
            return _FirmNameColumnDescriptor;
        }
    }
    
    private static TelveTro.Common.DataService.DataColumnDescriptor _SecurityEnabledColumnDescriptor;
	/// <summary>
	/// Gets the column descriptor for the SecurityEnabled property.
	/// </summary>
	public static TelveTro.Common.DataService.DataColumnDescriptor SecurityEnabledColumnDescriptor
    {
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            if(_SecurityEnabledColumnDescriptor == null)
            {
                // Both bit flags default to false, so security and remembered logons are off
                // unless a row says otherwise.
                _SecurityEnabledColumnDescriptor = 
                    new TelveTro.Common.DataService.DataColumnDescriptor(
                        SecurityEnabled, SqlDbType.Bit, 1
                        , 0, false, false, true);
            }
            return _SecurityEnabledColumnDescriptor;
        }
    }
    
    private static TelveTro.Common.DataService.DataColumnDescriptor _RememberLogonAllowedColumnDescriptor;
	/// <summary>
	/// Gets the column descriptor for the RememberLogonAllowed property.
	/// </summary>
	public static TelveTro.Common.DataService.DataColumnDescriptor RememberLogonAllowedColumnDescriptor
    {
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            if(_RememberLogonAllowedColumnDescriptor == null)
            {
                _RememberLogonAllowedColumnDescriptor = 
                    new TelveTro.Common.DataService.DataColumnDescriptor(
                        RememberLogonAllowed, SqlDbType.Bit, 1
                        , 0, false, false, true);
            }
            return _RememberLogonAllowedColumnDescriptor;
        }
    }
    
    
    private static TelveTro.Common.DataService.DataColumnDescriptorCollection _columnDescriptors;
    /// <summary>
    /// Gets the meta-data for all of the data columns in this entity.
    /// </summary>
    public override TelveTro.Common.DataService.DataColumnDescriptorCollection ColumnDescriptors
    {
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            if(_columnDescriptors == null)
            {
                // Column order here does not follow the table key. Status comes first and the key
                // third, so anything relying on column position must follow this list.
                _columnDescriptors = 
                    new TelveTro.Common.DataService.DataColumnDescriptorCollection(
                        StatusColumnDescriptor
                        ,CurrentVersionColumnDescriptor
                        ,FirmListKeyColumnDescriptor
                        ,DataSourceIdColumnDescriptor
                        ,ServerNameColumnDescriptor
                        ,ServerAliasColumnDescriptor
                        ,CatalogNameColumnDescriptor
                        ,ZenlelixFirmIdColumnDescriptor
                        ,FirmNameColumnDescriptor
                        ,SecurityEnabledColumnDescriptor
                        ,RememberLogonAllowedColumnDescriptor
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
