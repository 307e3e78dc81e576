using System;
using System.Data;

using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{

#region Auto-generated classes for File_Transfer_Event table

/// <summary>
/// Entity class which represents the entity and database table File_Transfer_Event.<br/>
/// <br/>
/// <u>Description of the File_Transfer_Event table:</u><br/>
/// The file_transfer_event table tracks events that take place during the file_transfer process.
/// </summary>
/// <remarks>This class is auto-generated.</remarks>
[CLSCompliant(false)]
public class FileTransferEventEntity : EntityBase
{
	#region Class Constructor

	/// <summary>
	/// Set once and never reset, so the relation checks in Instance run at most once per process.
	/// </summary>
	private static bool _performedSanityCheck;

	/// <summary>
	/// Stays null until the first ColumnDescriptors read, then holds the shared collection.
	/// </summary>
	private static DataColumnDescriptorCollection _columnDescriptors;

	/// <summary>
	/// Gets the singleton instance, verifying the relation names on first use.
	/// </summary>
	public static FileTransferEventEntity Instance
	{
		// The flag is set before the checks, so an exception is thrown only on the first access.
		// Later accesses return the instance without checking again.
		get
		{
			// Reading this getter also runs the static initializers of FileTransferEntity,
			// FileTransferEventTypeEntity, FileTransferFileEntity and PortalUserEntity.
			if (!_performedSanityCheck)
			{
				// Setting the flag first keeps a failed check from being repeated.
				_performedSanityCheck = true;
				// Each constant must equal the name BuildRelationName yields for the same column
				// pair. A mismatch throws with the constant's name. Here each parent table is
				// referenced once, so the names carry no column suffix.
				if (!string.Equals(RelationToFileTransfer, DataSetTools.BuildRelationName(_TableName, FileTransferKey, "File_Transfer", FileTransferEntity.FileTransferKey), StringComparison.Ordinal))
					throw new InvalidOperationException("RelationToFileTransfer");
				// The parent column comes from FileTransferEventTypeEntity, so a rename there
				// changes the name built here.
				if (!string.Equals(RelationToFileTransferEventType, DataSetTools.BuildRelationName(_TableName, FileTransferEventTypeKey, "File_Transfer_Event_Type", FileTransferEventTypeEntity.FileTransferEventTypeKey), StringComparison.Ordinal))
					throw new InvalidOperationException("RelationToFileTransferEventType");
				// file_transfer_file_KEY allows null, yet its relation name is still checked.
				if (!string.Equals(RelationToFileTransferFile, DataSetTools.BuildRelationName(_TableName, FileTransferFileKey, "File_Transfer_File", FileTransferFileEntity.FileTransferFileKey), StringComparison.Ordinal))
					throw new InvalidOperationException("RelationToFileTransferFile");
				// This relation points to the same Portal_User key as the staff and contact
				// relations on File_Transfer.
				if (!string.Equals(RelationToPortalUser, DataSetTools.BuildRelationName(_TableName, PortalUserKey, "Portal_User", PortalUserEntity.PortalUserKey), StringComparison.Ordinal))
					throw new InvalidOperationException("RelationToPortalUser");
			}
			// Returns the instance created by the static field initializer.
			return _instance;
		}
	}

	/// <summary>
	/// Private constructor for the singleton instance.
	/// </summary>
	private FileTransferEventEntity()
	{
	}

		#endregion
		#region Class Methods

		/// <summary>
		/// Adds the relations for all tables directly related to <see cref="FileTransferEventEntity"/> using the dataset passed in.
		/// </summary>
		/// <param name="ds">DataSet to use for creating the relations.</param>
		public override void AddRelations(DataSet ds)
		{
			// Each relation makes File_Transfer_Event the child of one parent table. Every parent
			// named here is a different table.
			DataSetTools.AddRelation(ds, "File_Transfer", FileTransferEntity.FileTransferKey, TableName, FileTransferKey);
			DataSetTools.AddRelation(ds, "File_Transfer_Event_Type", FileTransferEventTypeEntity.FileTransferEventTypeKey, TableName, FileTransferEventTypeKey);
			// The child column file_transfer_file_KEY may be null (AllowNull), so an event row
			// need not refer to a file.
			DataSetTools.AddRelation(ds, "File_Transfer_File", FileTransferFileEntity.FileTransferFileKey, TableName, FileTransferFileKey);
			DataSetTools.AddRelation(ds, "Portal_User", PortalUserEntity.PortalUserKey, TableName, PortalUserKey);
		}

		#endregion
		#region Class Property Declarations

		/// <summary>
		/// Gets the name of the table or udt function name which represents this entity in the database.
		/// </summary>
		public override string TableName { get { return _TableName; } }

		/// <summary>
		/// Gets the name of primary key name.
		/// </summary>
		public override string PrimaryKeyName { get { return FileTransferEventKey; } }

		/// <summary>
		/// Gets the name of the table or udt function name which represents the readable entity in the database.
		/// </summary>
		public override string ReadSource { get { return _TableName; } }

		/// <summary>
		/// Gets the related tables.
		/// </summary>
		/// <value>The related tables.</value>
		public override RelatedTableEntryCollection RelatedTables
		{
			// A new collection is allocated on every read.
			get
			{
				// Interaction is the only table listed as referencing an event through
				// file_transfer_event_KEY.
				return new RelatedTableEntryCollection(new RelatedTableEntry[]
						{
							new RelatedTableEntry("Interaction", "file_transfer_event_KEY", TableName, FileTransferEventEntity.FileTransferEventKey)
						});
			}
		}

        /// <summary>
        /// Gets the column descriptors associated with this table level entity.
        /// See <see cref="DataColumnDescriptor"/> and <see cref="DataColumnDescriptorCollection"/> classes.
        /// </summary>
        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            // The collection is built on the first read only.
            get
            {
                // The null test is the only guard on the cache.
                if (_columnDescriptors == null)
                {
                    // The changeset columns come first, then the primary key, then the foreign
                    // keys and the event data.
                    _columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[]
                                                                                {
                                                                                  CreateChangesetKey,
																  UpdateChangesetKey,
																  FileTransferEventKey,
																  FileTransferKey,
																  FileTransferFileKey,
																  FileTransferEventTypeKey,
																  EventDateUtc,
																  PortalUserKey,
																  Label,
																  IPAddress,
																  FileSize,
																  PortalEventId
																});

                }
                // The same collection instance is shared by all callers.
                return _columnDescriptors;
            }
        }

		/// <summary>
		/// Returns <see langword="true"/> if type instance requires updates be queued.
		/// </summary>
		public override bool PersistChanges { get { return true; } }
		#endregion

		#region Class Private Methods

		/// <summary>
		/// Returns true if getting a primary key should always be autonumber return logic.
		/// </summary>
        public override bool? PrimaryKeyAutoNumberOverride
        {
            // Returning false gives an explicit answer instead of leaving it null.
            get { return false; }
        }
		#endregion

		#region Class Property Declarations

		/// <summary>
		/// Declared before the descriptors, so it is initialized first. The empty constructor reads
		/// none of them.
		/// </summary>
		private static readonly FileTransferEventEntity _instance = new FileTransferEventEntity();

   		/// <summary>
   		/// The <see cref="DataColumnDescriptor"/> for the parent property create__changeset_KEY.
   		/// Create changeset KEY
   		/// </summary>
		public static readonly DataColumnDescriptor CreateChangesetKey = new DataColumnDescriptor("create__changeset_KEY", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.None);

   		/// <summary>
   		/// The <see cref="DataColumnDescriptor"/> for the parent property update__changeset_KEY.
   		/// Update changeset KEY
   		/// </summary>
		public static readonly DataColumnDescriptor UpdateChangesetKey = new DataColumnDescriptor("update__changeset_KEY", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.None);

   		/// <summary>
   		/// The <see cref="DataColumnDescriptor"/> for the property FileTransferEventKey.
   		/// File_Transfer_Event KEY
		/// <br/>Default value for this column is (DBNull.Value)
   		/// </summary>
		public static readonly DataColumnDescriptor FileTransferEventKey = new DataColumnDescriptor("file_transfer_event_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);

   		/// <summary>
   		/// The <see cref="DataColumnDescriptor"/> for the property FileTransferKey.
   		/// File_Transfer KEY
		/// <br/>Default value for this column is (DBNull.Value)
   		/// </summary>
		public static readonly DataColumnDescriptor FileTransferKey = new DataColumnDescriptor("file_transfer_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);

   		/// <summary>
   		/// The <see cref="DataColumnDescriptor"/> for the property FileTransferFileKey.
   		/// File_Transfer_File KEY
		/// <br/>Default value for this column is (DBNull.Value)
   		/// </summary>
		public static readonly DataColumnDescriptor FileTransferFileKey = new DataColumnDescriptor("file_transfer_file_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.AllowNull);

   		/// <summary>
   		/// The <see cref="DataColumnDescriptor"/> for the property FileTransferEventTypeKey.
   		/// File_Transfer_Event_Type KEY
		/// <br/>Default value for this column is (DBNull.Value)
   		/// </summary>
		public static readonly DataColumnDescriptor FileTransferEventTypeKey = new DataColumnDescriptor("file_transfer_event_type_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);

   		/// <summary>
   		/// The <see cref="DataColumnDescriptor"/> for the property EventDateUtc.
   		/// Event date UTC
		/// <br/>Default value for this column is (DBNull.Value)
   		/// </summary>
		public static readonly DataColumnDescriptor EventDateUtc = new DataColumnDescriptor("event_date_utc", SqlDbType.DateTime, 23, 3, null, System.DBNull.Value, DataColumnDescriptorOptions.None);

   		/// <summary>
   		/// The <see cref="DataColumnDescriptor"/> for the property PortalUserKey.
   		/// Portal_User KEY
		/// <br/>Default value for this column is (DBNull.Value)
   		/// </summary>
		public static readonly DataColumnDescriptor PortalUserKey = new DataColumnDescriptor("portal_user_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);

   		/// <summary>
   		/// The <see cref="DataColumnDescriptor"/> for the property Label.
   		/// Label
		/// <br/>Default value for this column is ("")
   		/// </summary>
		public static readonly DataColumnDescriptor Label = new DataColumnDescriptor("label", SqlDbType.NVarChar, 260, 0, string.Intern(@"Latin1_General_CS_AS"), "", DataColumnDescriptorOptions.AllowNull);

   		/// <summary>
   		/// The <see cref="DataColumnDescriptor"/> for the property IPAddress.
   		/// IP address
		/// <br/>Default value for this column is ("")
   		/// </summary>
		public static readonly DataColumnDescriptor IPAddress = new DataColumnDescriptor("ip_address", SqlDbType.VarChar, 39, 0, string.Intern(@"Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None);

   		/// <summary>
   		/// The <see cref="DataColumnDescriptor"/> for the property FileSize.
   		/// File size
		/// <br/>Default value for this column is (DBNull.Value)
   		/// </summary>
		public static readonly DataColumnDescriptor FileSize = new DataColumnDescriptor("file_size", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.AllowNull);

   		/// <summary>
   		/// The <see cref="DataColumnDescriptor"/> for the property PortalEventId.
   		/// Portal event id
		/// <br/>Default value for this column is (DBNull.Value)
   		/// </summary>
		public static readonly DataColumnDescriptor PortalEventId = new DataColumnDescriptor("portal_event_id", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);

		/// <summary>
		/// Your code must use the <see cref="FileTransferEventEntity.TableName"/>
		/// constant to refer to this table outside of the data service.
		/// </summary>
		public const string _TableName = "File_Transfer_Event";

		/// <summary>
		/// Relation name to FileTransferEntity based upon File_Transfer_Event.file_transfer_KEY to File_Transfer.file_transfer_KEY
		/// </summary>
		public const string RelationToFileTransfer = "FK_File_Transfer_Event__File_Transfer";

		/// <summary>
		/// Relation name to FileTransferEventTypeEntity based upon File_Transfer_Event.file_transfer_event_type_KEY to File_Transfer_Event_Type.file_transfer_event_type_KEY
		/// </summary>
		public const string RelationToFileTransferEventType = "FK_File_Transfer_Event__File_Transfer_Event_Type";

		/// <summary>
		/// Relation name to FileTransferFileEntity based upon File_Transfer_Event.file_transfer_file_KEY to File_Transfer_File.file_transfer_file_KEY
		/// </summary>
		public const string RelationToFileTransferFile = "FK_File_Transfer_Event__File_Transfer_File";

		/// <summary>
		/// Relation name to PortalUserEntity based upon File_Transfer_Event.portal_user_KEY to Portal_User.portal_user_KEY
		/// </summary>
		public const string RelationToPortalUser = "FK_File_Transfer_Event__Portal_User";
        #endregion

}

#endregion
}
