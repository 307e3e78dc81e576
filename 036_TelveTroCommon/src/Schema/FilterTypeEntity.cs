/*
 * Describes the Filter_Type table to the data service: its name, its primary key, five column
 * descriptors and the tables linked to it through filter_type_KEY. The constructor is private, so
 * callers use the one shared object returned by Instance. Each column descriptor is created on
 * first read and kept in a static field. ColumnDescriptors gathers those same cached objects, so
 * it and the single-column properties hand out identical instances. RelatedTables, by contrast,
 * builds a new collection on every read.
 */
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService.SharedEntities;

namespace TelveTro.Common.Schema;

[System.CLSCompliant(false)]
public class FilterTypeEntity : EntityBase
{
    /// <summary>
    /// The descriptors and relation entries below use these name constants. Changing the text of
    /// one renames that column everywhere in this class, including the double underscore in
    /// update__staff_KEY.
    /// </summary>
    public const string _TableName = "Filter_Type";
    public const string FilterTypeKey = "filter_type_KEY";
    public const string ListName = "list_name";
    public const string UpdateStaffKey = "update__staff_KEY";
    public const string UpdateDate = "update_date";
    public const string Description = "description";
    
    /// <summary>
    /// Built once when the type initializes. Because the constructor is private, this is the only
    /// instance, and Instance always returns it.
    /// </summary>
    private static readonly FilterTypeEntity instance = new FilterTypeEntity();
    
    private FilterTypeEntity()
    {
    }
    
    public static FilterTypeEntity Instance
    {
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            return instance;
        }
    }
    
    public override string TableName
    {
        [System.Diagnostics.DebuggerStepThrough]
        get 
        {
            return _TableName;
        }
    }
    
    public override string PrimaryKeyName
    {
        [System.Diagnostics.DebuggerStepThrough]
        get 
        {
            // The key column named here is also the one the Filter entry and the three type-table
            // entries in RelatedTables join on.
            return FilterTypeKey;
        }
    }
    
    
    public override TelveTro.Common.DataService.RelatedTableEntryCollection RelatedTables
    {
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
       		// Built anew on each read rather than cached. The first three entries form a chain:
       		// Filter points to this table by filter_type_KEY, Filter_Line to Filter by filter_KEY,
       		// and Filter_Select to Filter_Line by filter_line_KEY. Each entry is listed after the
       		// table it points at. The three type tables pass null as the second argument, unlike
       		// the chained entries.
       		return new TelveTro.Common.DataService.RelatedTableEntryCollection(
			     new TelveTro.Common.DataService.RelatedTableEntry("Filter",FilterTypeKey,_TableName,FilterTypeKey)
			     ,new TelveTro.Common.DataService.RelatedTableEntry("Filter_Line","filter_KEY","Filter","filter_KEY")
			     ,new TelveTro.Common.DataService.RelatedTableEntry("Filter_Select","filter_line_KEY","Filter_Line","filter_line_KEY")
			     ,new TelveTro.Common.DataService.RelatedTableEntry("Filter_Line_Type",null,_TableName,FilterTypeKey)
			     ,new TelveTro.Common.DataService.RelatedTableEntry("Filter_Base_Type",null,_TableName,FilterTypeKey)
			     ,new TelveTro.Common.DataService.RelatedTableEntry("Filter_Range_Type",null,_TableName,FilterTypeKey)
			 );
        }
    }
    
    /// <summary>
    /// Stays null until FilterTypeKeyColumnDescriptor is first read. It is static, so every user of
    /// the class shares it.
    /// </summary>
    private static TelveTro.Common.DataService.DataColumnDescriptor _FilterTypeKeyColumnDescriptor;
	public static TelveTro.Common.DataService.DataColumnDescriptor FilterTypeKeyColumnDescriptor
    {
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            if(_FilterTypeKeyColumnDescriptor == null)
            {
                // Int with size 10, scale 0 and a DBNull default. The two flags are false then
                // true, the same pair list_name and description use.
                _FilterTypeKeyColumnDescriptor = 
                    new TelveTro.Common.DataService.DataColumnDescriptor(
                        FilterTypeKey, SqlDbType.Int, 10
                        , 0, System.DBNull.Value, false, true);
            }
            return _FilterTypeKeyColumnDescriptor;
        }
    }
    
    private static TelveTro.Common.DataService.DataColumnDescriptor _ListNameColumnDescriptor;
	public static TelveTro.Common.DataService.DataColumnDescriptor ListNameColumnDescriptor
    {
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            if(_ListNameColumnDescriptor == null)
            {
                // NVarChar capped at 128, with an empty-string default instead of DBNull.
                _ListNameColumnDescriptor = 
                    new TelveTro.Common.DataService.DataColumnDescriptor(
                        ListName, SqlDbType.NVarChar, 128
                        , 0, "", false, true);
            }
            return _ListNameColumnDescriptor;
        }
    }
    
    private static TelveTro.Common.DataService.DataColumnDescriptor _UpdateStaffKeyColumnDescriptor;
	public static TelveTro.Common.DataService.DataColumnDescriptor UpdateStaffKeyColumnDescriptor
    {
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            if(_UpdateStaffKeyColumnDescriptor == null)
            {
                // Unlike the key column, this Int defaults to 0, and both flags are true.
                _UpdateStaffKeyColumnDescriptor = 
                    new TelveTro.Common.DataService.DataColumnDescriptor(
                        UpdateStaffKey, SqlDbType.Int, 10
                        , 0, 0, true, true);
            }
            return _UpdateStaffKeyColumnDescriptor;
        }
    }
    
    private static TelveTro.Common.DataService.DataColumnDescriptor _UpdateDateColumnDescriptor;
	public static TelveTro.Common.DataService.DataColumnDescriptor UpdateDateColumnDescriptor
    {
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            if(_UpdateDateColumnDescriptor == null)
            {
                // DateTime with 23 and 3, the precision and scale SQL Server reports for datetime.
                // The default is DBNull and both flags are true, matching update__staff_KEY.
                _UpdateDateColumnDescriptor = 
                    new TelveTro.Common.DataService.DataColumnDescriptor(
                        UpdateDate, SqlDbType.DateTime, 23
                        , 3, System.DBNull.Value, true, true);
            }
            return _UpdateDateColumnDescriptor;
        }
    }
    
    private static TelveTro.Common.DataService.DataColumnDescriptor _DescriptionColumnDescriptor;
	public static TelveTro.Common.DataService.DataColumnDescriptor DescriptionColumnDescriptor
    {
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            if(_DescriptionColumnDescriptor == null)
            {
                // NVarChar capped at 30, far shorter than list_name's 128. Longer values exceed
                // the declared size.
                _DescriptionColumnDescriptor = 
                    new TelveTro.Common.DataService.DataColumnDescriptor(
                        Description, SqlDbType.NVarChar, 30
                        , 0, "", false, true);
            }
            return _DescriptionColumnDescriptor;
        }
    }
    
    
    private static TelveTro.Common.DataService.DataColumnDescriptorCollection _columnDescriptors;
    public override TelveTro.Common.DataService.DataColumnDescriptorCollection ColumnDescriptors
    {
        [System.Diagnostics.DebuggerStepThrough]
        get
        {
            if(_columnDescriptors == null)
            {
                // Reads the public descriptor properties, which creates any descriptor still null.
                // The collection therefore holds the same instances those properties return,
                // ordered key, list name, staff, date, description.
                _columnDescriptors = 
                    new TelveTro.Common.DataService.DataColumnDescriptorCollection(
                        FilterTypeKeyColumnDescriptor
                        ,ListNameColumnDescriptor
                        ,UpdateStaffKeyColumnDescriptor
                        ,UpdateDateColumnDescriptor
                        ,DescriptionColumnDescriptor
                        );
            }
            return _columnDescriptors;
        }
    }
    
    public override bool PersistChanges
    {
        get
        {
            // Always false for this entity.
            return false;
        }
    }
    
    
}
