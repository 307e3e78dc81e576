using System;
using System.Data;
using System.Diagnostics;
using JetBrains.Annotations;
using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
	/// <summary>
	/// Entity description for the Outlook_Contact_Synchronization_Folder table.
	/// </summary>
	[global::System.CLSCompliant(false)]
	public class OutlookContactSynchronizationFolderEntity : EntityBase
	{
		/// <summary>
		/// Created once during type initialization. Every caller of Instance shares this object,
		/// and the private constructor allows no other instance.
		/// </summary>
		private static readonly OutlookContactSynchronizationFolderEntity _instance = new OutlookContactSynchronizationFolderEntity();
		/// <summary>
		/// Records that the relation-name checks in Instance have already run, so later calls skip
		/// them.
		/// </summary>
		private static bool _performedSanityCheck;
		
		/// <summary>
		/// Database table name for Outlook_Contact_Synchronization_Folder
		/// </summary>
		public const String _TableName = "Outlook_Contact_Synchronization_Folder";
		
		/// <summary>
		/// Relationship name for related table Filter (For parent table specification. See remarks.)
		/// </summary>
		/// <remarks>
		/// This string is used to select and modify the combinations of parent table relationships for the Outlook_Contact_Synchronization_Folder.
		/// </remarks>
		public const String RelationToFilter = "FK_Outlook_Contact_Synchronization_Folder__Filter";
		
		/// <summary>
		/// Relationship name for related table Outlook_Contact_Synchronization_Profile (For parent table specification. See remarks.)
		/// </summary>
		/// <remarks>
		/// This string is used to select and modify the combinations of parent table relationships for the Outlook_Contact_Synchronization_Folder.
		/// </remarks>
		public const String RelationToOutlookContactSynchronizationProfile = "FK_Outlook_Contact_Synchronization_Folder__Outlook_Contact_Synchronization_Profile";
		
		/// <summary>
		/// Relationship name for related table Outlook_Store (For parent table specification. See remarks.)
		/// </summary>
		/// <remarks>
		/// This string is used to select and modify the combinations of parent table relationships for the Outlook_Contact_Synchronization_Folder.
		/// </remarks>
		public const String RelationToOutlookStore = "FK_Outlook_Contact_Synchronization_Folder__Outlook_Store";
		
		
		/// <summary>
		/// Data column descriptors (definition)
		/// </summary>
		private static DataColumnDescriptorCollection _columnDescriptors;
		
		
		/// <summary>
		/// Provides singleton access.
		/// </summary>
		/// <remarks>
		/// We do a little sanity checking here to ensure that our relationship name definitions (used for parent table defintion) match actual names.
		/// </remarks>
		public static OutlookContactSynchronizationFolderEntity Instance
		{
			// Keeps the debugger from stepping into this getter, including the one-time checks
			// below.
			[DebuggerStepThrough]
			get
			{
				if(!_performedSanityCheck)
				{
					// The flag is set before the comparisons run. If a check throws, the next
					// access skips the checks and returns the instance.
					_performedSanityCheck = true;
					
					// Builds the relation name from the child table, child column, parent table
					// and parent column, in that order, and compares it ordinally with the
					// constant. The Filter table and its key column are given as literals because
					// no entity of that table is referenced here.
					if(String.Compare(RelationToFilter, DataSetTools.BuildRelationName(_TableName, (String)FilterKey, "Filter", "filter_KEY"), global::System.StringComparison.Ordinal) != 0)
					{
						// The message is the name of the constant that no longer matches what
						// BuildRelationName produces.
						throw new InvalidOperationException("RelationToFilter");
					}
					// The parent table and column come from the profile entity, so renaming either
					// one there makes this check fail until the constant is updated.
					if(String.Compare(RelationToOutlookContactSynchronizationProfile, DataSetTools.BuildRelationName(_TableName, (String)OutlookContactSynchronizationProfileKey, OutlookContactSynchronizationProfileEntity._TableName, (String)OutlookContactSynchronizationProfileEntity.OutlookContactSynchronizationProfileKey), global::System.StringComparison.Ordinal) != 0)
					{
						throw new InvalidOperationException("RelationToOutlookContactSynchronizationProfile");
					}
					// The parent table and column come from OutlookStoreEntity, which is the same
					// source AddRelations uses.
					if(String.Compare(RelationToOutlookStore, DataSetTools.BuildRelationName(_TableName, (String)OutlookStoreKey, OutlookStoreEntity._TableName, (String)OutlookStoreEntity.OutlookStoreKey), global::System.StringComparison.Ordinal) != 0)
					{
						throw new InvalidOperationException("RelationToOutlookStore");
					}
				}
				
				return _instance;
			}
		}
		
		
		#region Constructors.
		
		/// <summary>
		/// Declared private to discourage external use.
		/// </summary>
		private OutlookContactSynchronizationFolderEntity()
		{
		}
		
		#endregion
		
		
		#region Children / Parents processing.
		
		/// <summary>
		/// Adds the declared child and parent table relationships.
		/// </summary>
		/// <param name="ds">Destination data set.</param>
		/// <remarks>
		/// This method is called late in the dataset generation process.
		/// You can NOT assume that all tables are present, nor should you attempt to modify the schema of existing tables.
		/// Also, if a table in the relationship is generated by the data service (i.e. horizontal partitioning of same data),
		/// this method should do nothing.
		/// </remarks>
		public override void AddRelations(DataSet ds)
		{
			// Each call passes the parent table and column first, then the child table and column.
			// The order matches the BuildRelationName arguments checked in Instance, with parent
			// and child swapped.
			DataSetTools.AddRelation(ds, "Filter", "filter_KEY", _TableName, (String)FilterKey);
			DataSetTools.AddRelation(ds, OutlookContactSynchronizationProfileEntity._TableName, (String)OutlookContactSynchronizationProfileEntity.OutlookContactSynchronizationProfileKey, _TableName, (String)OutlookContactSynchronizationProfileKey);
			DataSetTools.AddRelation(ds, OutlookStoreEntity._TableName, (String)OutlookStoreEntity.OutlookStoreKey, _TableName, (String)OutlookStoreKey);
		}
		
		#endregion
		
		#region EntityBase Members
		
		/// <summary>
		/// Gets the name of the table.
		/// </summary>
		/// <value>Physical name of the database table.</value>
		public override string TableName
		{
			get { return (_TableName); }
		}
		
		
		/// <summary>
		/// Gets the name of the primary key for the table.
		/// </summary>
		/// <value>Primary key column name.</value>
		public override string PrimaryKeyName
		{
			// The key returned here is outlook_contact_synchronization_folder_KEY.
			get { return ((String)OutlookContactSynchronizationFolderKey); }
		}
		

		/// <summary>
		/// Gets read source (table or view name).
		/// </summary>
		/// <value>The read source name.</value>
		public override String ReadSource
		{
			get { return (_TableName); }
		}
		
		
		/// <summary>
		/// Gets data column descriptors
		/// </summary>
		/// <value>DataColumnDescriptors object.</value>
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			[DebuggerStepThrough]
			get
			{
				// The collection is built lazily on first access and then reused. There is no
				// locking, so concurrent first calls may each build one.
				if(_columnDescriptors == null)
				{
					// This array lists every column of the table. A column missing from this array
					// is not included in the collection.
					_columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[]{OutlookContactSynchronizationFolderKey, UpdateStaffKey, UpdateDateUtc, OutlookContactSynchronizationProfileKey, Enabled, ConfirmChanges, EntryId, OutlookStoreKey, FilterKey, EntryIdChecksum});
				}
				return _columnDescriptors;
			}
		}
		
		public override bool PersistChanges
		{
			get { return true; }
		}
		
		/// <summary>
		/// Returns false rather than null, which overrides whatever default auto-numbering behavior
		/// the base class applies to the primary key.
		/// </summary>
		public override bool? PrimaryKeyAutoNumberOverride
		{
			get { return false; }
		}
		
		#endregion
		public static readonly DataColumnDescriptor OutlookContactSynchronizationFolderKey = new DataColumnDescriptor("outlook_contact_synchronization_folder_KEY", System.Data.SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);
		/// <summary>
		/// Nullable column whose default value is 0 instead of DBNull.
		/// </summary>
		public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", System.Data.SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.Nullable);
		public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", System.Data.SqlDbType.DateTime, 23, 3, null, System.DBNull.Value, DataColumnDescriptorOptions.Nullable);
		public static readonly DataColumnDescriptor OutlookContactSynchronizationProfileKey = new DataColumnDescriptor("outlook_contact_synchronization_profile_KEY", System.Data.SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor Enabled = new DataColumnDescriptor("enabled", System.Data.SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor ConfirmChanges = new DataColumnDescriptor("confirm_changes", System.Data.SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.None);
		/// <summary>
		/// The length is 4096, and the default is an empty byte array rather than DBNull.
		/// </summary>
		public static readonly DataColumnDescriptor EntryId = new DataColumnDescriptor("entry_id", System.Data.SqlDbType.VarBinary, 4096, 0, null, new System.Byte[0], DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor OutlookStoreKey = new DataColumnDescriptor("outlook_store_KEY", System.Data.SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);
		/// <summary>
		/// This is the only nullable foreign key here, so a folder can exist without a filter.
		/// </summary>
		public static readonly DataColumnDescriptor FilterKey = new DataColumnDescriptor("filter_KEY", System.Data.SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.Nullable);
		/// <summary>
		/// A checksum the server derives from entry_id, so it is not persisted; the key is the
		/// folder key column that PrimaryKeyName returns.
		/// </summary>
		public static readonly DataColumnDescriptor EntryIdChecksum = new DataColumnDescriptor("entry_id_checksum", System.Data.SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.NotPersisted);
	}
}
