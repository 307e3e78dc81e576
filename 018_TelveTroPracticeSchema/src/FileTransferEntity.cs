using System;
using System.Data;

using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
#region Auto-generated classes for File_Transfer table

/// <summary>
/// Entity class which represents the entity and database table File_Transfer.
/// </summary>
/// <remarks>This class is auto-generated.</remarks>
[CLSCompliant(false)]
public class FileTransferEntity : EntityBase
{
	#region Class Constructor

	/// <summary>
	/// Set once and never reset, so the relation-name checks in Instance run at most once per
	/// process.
	/// </summary>
	private static bool _performedSanityCheck;

	/// <summary>
	/// Built on the first ColumnDescriptors read and kept for later reads; it stays null until
	/// then.
	/// </summary>
	private static DataColumnDescriptorCollection _columnDescriptors;

	/// <summary>
	/// Gets the singleton instance, verifying the relation names on first use.
	/// </summary>
	public static FileTransferEntity Instance
	{
		// The flag is set before any check runs. If a check throws, the first caller gets the
		// exception, and every later call skips the checks and returns the instance.
		get
		{
			// Reading Instance also reads static fields of FileTransferStatusEntity,
			// FileTransferTypeEntity and PortalUserEntity, which runs their static initializers
			// first.
			if (!_performedSanityCheck)
			{
				// Setting the flag before the checks means one failing check is reported once, not
				// on every access.
				_performedSanityCheck = true;
				// Each relation constant must equal the name DataSetTools.BuildRelationName
				// produces for the same child table, child column, parent table and parent column.
				// A mismatch throws, with the constant's name as the message. Change a constant
				// and its column pair together.
				if (!string.Equals(RelationToContactByContactContactKey, DataSetTools.BuildRelationName(_TableName, ContactContactKey, "Contact", "contact_KEY"), StringComparison.Ordinal))
					throw new InvalidOperationException("RelationToContactByContactContactKey");
				// of__contact_KEY is the only nullable foreign key here (AllowNull), but its
				// relation name is checked the same way as the others.
				if (!string.Equals(RelationToContactByOfContactKey, DataSetTools.BuildRelationName(_TableName, OfContactKey, "Contact", "contact_KEY"), StringComparison.Ordinal))
					throw new InvalidOperationException("RelationToContactByOfContactKey");
				if (!string.Equals(RelationToContactByStaffContactKey, DataSetTools.BuildRelationName(_TableName, StaffContactKey, "Contact", "contact_KEY"), StringComparison.Ordinal))
					throw new InvalidOperationException("RelationToContactByStaffContactKey");
				// The File_Transfer_Status and File_Transfer_Type relations use the parent
				// entity's key descriptor, while the Contact relations use a literal column name.
				// Renaming either one changes the name that is built.
				if (!string.Equals(RelationToFileTransferStatus, DataSetTools.BuildRelationName(_TableName, FileTransferStatusKey, "File_Transfer_Status", FileTransferStatusEntity.FileTransferStatusKey), StringComparison.Ordinal))
					throw new InvalidOperationException("RelationToFileTransferStatus");
				if (!string.Equals(RelationToFileTransferType, DataSetTools.BuildRelationName(_TableName, FileTransferTypeKey, "File_Transfer_Type", FileTransferTypeEntity.FileTransferTypeKey), StringComparison.Ordinal))
					throw new InvalidOperationException("RelationToFileTransferType");
				// Two relations point to Portal_User and three to Contact. Their names differ only
				// in the child column, so each column needs its own constant.
				if (!string.Equals(RelationToPortalUserByContactPortalUserKey, DataSetTools.BuildRelationName(_TableName, ContactPortalUserKey, "Portal_User", PortalUserEntity.PortalUserKey), StringComparison.Ordinal))
					throw new InvalidOperationException("RelationToPortalUserByContactPortalUserKey");
				if (!string.Equals(RelationToPortalUserByStaffPortalUserKey, DataSetTools.BuildRelationName(_TableName, StaffPortalUserKey, "Portal_User", PortalUserEntity.PortalUserKey), StringComparison.Ordinal))
					throw new InvalidOperationException("RelationToPortalUserByStaffPortalUserKey");
			}
			// After the checks, the value returned is the one created by the static field
			// initializer.
			return _instance;
		}
	}

	/// <summary>
	/// Private constructor for the singleton instance.
	/// </summary>
	private FileTransferEntity()
	{
	}

		#endregion
		#region Class Methods

		/// <summary>
		/// Adds the relations for all tables directly related to <see cref="FileTransferEntity"/> using the dataset passed in.
		/// </summary>
		/// <param name="ds">DataSet to use for creating the relations.</param>
		public override void AddRelations(DataSet ds)
		{
			// Contact is the parent table and File_Transfer the child. Three relations share the
			// same parent column, so each needs a distinct name for the DataSet to hold all three.
			DataSetTools.AddRelation(ds, "Contact", "contact_KEY", TableName, ContactContactKey);
			DataSetTools.AddRelation(ds, "Contact", "contact_KEY", TableName, OfContactKey);
			DataSetTools.AddRelation(ds, "Contact", "contact_KEY", TableName, StaffContactKey);
			// The order of these calls does not affect the names, because each name is built from
			// its own table and column pair.
			DataSetTools.AddRelation(ds, "File_Transfer_Status", FileTransferStatusEntity.FileTransferStatusKey, TableName, FileTransferStatusKey);
			DataSetTools.AddRelation(ds, "File_Transfer_Type", FileTransferTypeEntity.FileTransferTypeKey, TableName, FileTransferTypeKey);
			DataSetTools.AddRelation(ds, "Portal_User", PortalUserEntity.PortalUserKey, TableName, ContactPortalUserKey);
			DataSetTools.AddRelation(ds, "Portal_User", PortalUserEntity.PortalUserKey, TableName, StaffPortalUserKey);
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
		public override string PrimaryKeyName { get { return FileTransferKey; } }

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
			// A new collection is built on every read, unlike ColumnDescriptors, which is cached.
			get
			{
				// These are the child tables that reference File_Transfer through
				// file_transfer_KEY: its events and its files.
				return new RelatedTableEntryCollection(new RelatedTableEntry[]
						{
							new RelatedTableEntry("File_Transfer_Event", "file_transfer_KEY", TableName, FileTransferEntity.FileTransferKey),
							new RelatedTableEntry("File_Transfer_File", "file_transfer_KEY", TableName, FileTransferEntity.FileTransferKey)
						});
			}
		}

        /// <summary>
        /// Gets the column descriptors associated with this table level entity.
        /// See <see cref="DataColumnDescriptor"/> and <see cref="DataColumnDescriptorCollection"/> classes.
        /// </summary>
        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            // The first read creates the collection and later reads return the same instance.
            get
            {
                // The null test is the only guard on the cache.
                if (_columnDescriptors == null)
                {
                    // The array order lists the two changeset columns first, then the primary key,
                    // then the foreign keys, then the data columns.
                    _columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[]
                                                                                {
                                                                                  CreateChangesetKey,
																  UpdateChangesetKey,
																  FileTransferKey,
																  FileTransferTypeKey,
																  FileTransferStatusKey,
																  StaffPortalUserKey,
																  StaffContactKey,
																  ContactPortalUserKey,
																  ContactContactKey,
																  OfContactKey,
																  Subject,
																  Body,
																  FileCount,
																  TotalFileSize,
																  ExpirationDateUtc,
																  FileTransferCreateDateUtc,
																  CompleteDateUtc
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
            // Returning false rather than null gives an explicit answer for this entity instead of
            // leaving it unset.
            get { return false; }
        }
		#endregion

		#region Class Property Declarations

		/// <summary>
		/// Field initializers run in textual order, so the instance is built before the descriptors
		/// below. The constructor is empty, so it reads none of them.
		/// </summary>
		private static readonly FileTransferEntity _instance = new FileTransferEntity();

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
   		/// The <see cref="DataColumnDescriptor"/> for the property FileTransferKey.
   		/// File_Transfer KEY
		/// <br/>Default value for this column is (DBNull.Value)
   		/// </summary>
		public static readonly DataColumnDescriptor FileTransferKey = new DataColumnDescriptor("file_transfer_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);

   		/// <summary>
   		/// The <see cref="DataColumnDescriptor"/> for the property FileTransferTypeKey.
   		/// File_Transfer_type KEY
		/// <br/>Default value for this column is (DBNull.Value)
   		/// </summary>
		public static readonly DataColumnDescriptor FileTransferTypeKey = new DataColumnDescriptor("file_transfer_type_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);

   		/// <summary>
   		/// The <see cref="DataColumnDescriptor"/> for the property FileTransferStatusKey.
   		/// File_Transfer_status KEY
		/// <br/>Default value for this column is (DBNull.Value)
   		/// </summary>
		public static readonly DataColumnDescriptor FileTransferStatusKey = new DataColumnDescriptor("file_transfer_status_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);

   		/// <summary>
   		/// The <see cref="DataColumnDescriptor"/> for the property StaffPortalUserKey.
   		/// Staff Portal_User KEY
		/// <br/>Default value for this column is (DBNull.Value)
   		/// </summary>
		public static readonly DataColumnDescriptor StaffPortalUserKey = new DataColumnDescriptor("staff__portal_user_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);

   		/// <summary>
   		/// The <see cref="DataColumnDescriptor"/> for the property StaffContactKey.
   		/// Staff Contact KEY
		/// <br/>Default value for this column is (DBNull.Value)
   		/// </summary>
		public static readonly DataColumnDescriptor StaffContactKey = new DataColumnDescriptor("staff__contact_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);

   		/// <summary>
   		/// The <see cref="DataColumnDescriptor"/> for the property ContactPortalUserKey.
   		/// Contact Portal_User KEY
		/// <br/>Default value for this column is (DBNull.Value)
   		/// </summary>
		public static readonly DataColumnDescriptor ContactPortalUserKey = new DataColumnDescriptor("contact__portal_user_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);

   		/// <summary>
   		/// The <see cref="DataColumnDescriptor"/> for the property ContactContactKey.
   		/// Contact Contact KEY
		/// <br/>Default value for this column is (DBNull.Value)
   		/// </summary>
		public static readonly DataColumnDescriptor ContactContactKey = new DataColumnDescriptor("contact__contact_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);

   		/// <summary>
   		/// The <see cref="DataColumnDescriptor"/> for the property OfContactKey.
   		/// Of Contact KEY
		/// <br/>Default value for this column is (DBNull.Value)
   		/// </summary>
		public static readonly DataColumnDescriptor OfContactKey = new DataColumnDescriptor("of__contact_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.AllowNull);

   		/// <summary>
   		/// The <see cref="DataColumnDescriptor"/> for the property Subject.
   		/// Subject
		/// <br/>Default value for this column is ("")
   		/// </summary>
		public static readonly DataColumnDescriptor Subject = new DataColumnDescriptor("subject", SqlDbType.NVarChar, 255, 0, string.Intern(@"Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None);

   		/// <summary>
   		/// The <see cref="DataColumnDescriptor"/> for the property Body.
   		/// Body
		/// <br/>Default value for this column is ("")
   		/// </summary>
		public static readonly DataColumnDescriptor Body = new DataColumnDescriptor("body", SqlDbType.NVarChar, 1073741823, 0, string.Intern(@"Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None);

   		/// <summary>
   		/// The <see cref="DataColumnDescriptor"/> for the property FileCount.
   		/// File count
		/// <br/>Default value for this column is (DBNull.Value)
   		/// </summary>
		public static readonly DataColumnDescriptor FileCount = new DataColumnDescriptor("file_count", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);

   		/// <summary>
   		/// The <see cref="DataColumnDescriptor"/> for the property TotalFileSize.
   		/// Total file size
		/// <br/>Default value for this column is (DBNull.Value)
   		/// </summary>
		public static readonly DataColumnDescriptor TotalFileSize = new DataColumnDescriptor("total_file_size", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);

   		/// <summary>
   		/// The <see cref="DataColumnDescriptor"/> for the property ExpirationDateUtc.
   		/// Expiration date UTC
		/// <br/>Default value for this column is (DBNull.Value)
   		/// </summary>
		public static readonly DataColumnDescriptor ExpirationDateUtc = new DataColumnDescriptor("expiration_date_utc", SqlDbType.DateTime, 23, 3, null, System.DBNull.Value, DataColumnDescriptorOptions.None);

   		/// <summary>
   		/// The <see cref="DataColumnDescriptor"/> for the property FileTransferCreateDateUtc.
   		/// File_Transfer create date UTC
		/// <br/>Default value for this column is (DBNull.Value)
   		/// </summary>
		public static readonly DataColumnDescriptor FileTransferCreateDateUtc = new DataColumnDescriptor("file_transfer_create_date_utc", SqlDbType.DateTime, 23, 3, null, System.DBNull.Value, DataColumnDescriptorOptions.None);

   		/// <summary>
   		/// The <see cref="DataColumnDescriptor"/> for the property CompleteDateUtc.
   		/// Complete date UTC
		/// <br/>Default value for this column is (DBNull.Value)
   		/// </summary>
		public static readonly DataColumnDescriptor CompleteDateUtc = new DataColumnDescriptor("complete_date_utc", SqlDbType.DateTime, 23, 3, null, System.DBNull.Value, DataColumnDescriptorOptions.AllowNull);

		/// <summary>
		/// Your code must use the <see cref="FileTransferEntity.TableName"/>
		/// constant to refer to this table outside of the data service.
		/// </summary>
		public const string _TableName = "File_Transfer";

		/// <summary>
		/// Relation name to Contact based upon File_Transfer.contact__contact_KEY to Contact.contact_KEY
		/// </summary>
		public const string RelationToContactByContactContactKey = "FK_File_Transfer__Contact__contact__contact_KEY";

		/// <summary>
		/// Relation name to Contact based upon File_Transfer.of__contact_KEY to Contact.contact_KEY
		/// </summary>
		public const string RelationToContactByOfContactKey = "FK_File_Transfer__Contact__of__contact_KEY";

		/// <summary>
		/// Relation name to Contact based upon File_Transfer.staff__contact_KEY to Contact.contact_KEY
		/// </summary>
		public const string RelationToContactByStaffContactKey = "FK_File_Transfer__Contact__staff__contact_KEY";

		/// <summary>
		/// Relation name to FileTransferStatusEntity based upon File_Transfer.file_transfer_status_KEY to File_Transfer_Status.file_transfer_status_KEY
		/// </summary>
		public const string RelationToFileTransferStatus = "FK_File_Transfer__File_Transfer_Status";

		/// <summary>
		/// Relation name to FileTransferTypeEntity based upon File_Transfer.file_transfer_type_KEY to File_Transfer_Type.file_transfer_type_KEY
		/// </summary>
		public const string RelationToFileTransferType = "FK_File_Transfer__File_Transfer_Type";

		/// <summary>
		/// Relation name to PortalUserEntity based upon File_Transfer.contact__portal_user_KEY to Portal_User.portal_user_KEY
		/// </summary>
		public const string RelationToPortalUserByContactPortalUserKey = "FK_File_Transfer__Portal_User__contact__portal_user_KEY";

		/// <summary>
		/// Relation name to PortalUserEntity based upon File_Transfer.staff__portal_user_KEY to Portal_User.portal_user_KEY
		/// </summary>
		public const string RelationToPortalUserByStaffPortalUserKey = "FK_File_Transfer__Portal_User__staff__portal_user_KEY";
        #endregion

}

#endregion
}
