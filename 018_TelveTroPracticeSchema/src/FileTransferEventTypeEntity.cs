using System;
using System.Data;

using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{

#region Auto-generated classes for File_Transfer_Event_Type table

/// <summary>
/// Entity class which represents the entity and database table File_Transfer_Event_Type.<br/>
/// <br/>
/// <u>Description of the File_Transfer_Event_Type table:</u><br/>
/// Holds the various file_transfer event types.
/// </summary>
/// <remarks>This class is auto-generated.</remarks>
[CLSCompliant(false)]
public class FileTransferEventTypeEntity : EntityBase
{
	#region Class Constructor

	/// <summary>
	/// Built on the first ColumnDescriptors read and shared after that.
	/// </summary>
	private static DataColumnDescriptorCollection _columnDescriptors;

	/// <summary>
	/// Gets the singleton instance.
	/// </summary>
    public static FileTransferEventTypeEntity Instance
    {
        // This entity has no relation checks, so Instance simply returns the static instance.
        get { return _instance; }
	}

	/// <summary>
	/// Private constructor for the singleton instance.
	/// </summary>
	private FileTransferEventTypeEntity()
	{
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
		public override string PrimaryKeyName { get { return FileTransferEventTypeKey; } }

		/// <summary>
		/// Gets the name of the table or udt function name which represents the readable entity in the database.
		/// </summary>
		public override string ReadSource { get { return _TableName; } }

		/// <summary>
		/// Returns <see langword="true"/> if the Entity has a human readable identifier.
		/// </summary>
		public override bool HasIdentifier { get { return true; } }

		/// <summary>
		/// Returns the name of the human readable identifier column.
		/// </summary>
		public override string IdentifierName { get { return Description; } }

		/// <summary>
		/// Gets the related tables.
		/// </summary>
		/// <value>The related tables.</value>
		public override RelatedTableEntryCollection RelatedTables
		{
			// File_Transfer_Event is the only child table listed, joined on
			// file_transfer_event_type_KEY.
			get
			{
				// A new collection is allocated on each read.
				return new RelatedTableEntryCollection(new RelatedTableEntry[]
						{
							new RelatedTableEntry("File_Transfer_Event", "file_transfer_event_type_KEY", TableName, FileTransferEventTypeEntity.FileTransferEventTypeKey)
						});
			}
		}

        /// <summary>
        /// Gets the column descriptors associated with this table level entity.
        /// See <see cref="DataColumnDescriptor"/> and <see cref="DataColumnDescriptorCollection"/> classes.
        /// </summary>
        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            // Only two columns are listed, the key and the description, both flagged Lookup.
            get
            {
                // The null test is the only guard on the cache.
                if (_columnDescriptors == null)
                {
                    _columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[]
                                                                                {
                                                                                  FileTransferEventTypeKey,
																  Description
																});

                }
                // The same collection instance is returned on every call after the first.
                return _columnDescriptors;
            }
        }

		/// <summary>
		/// Returns <see langword="true"/> if type instance requires updates be queued.
		/// </summary>
		public override bool PersistChanges { get { return false; } }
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
		/// Created during static initialization, before the descriptor fields that follow it.
		/// </summary>
		private static readonly FileTransferEventTypeEntity _instance = new FileTransferEventTypeEntity();

   		/// <summary>
   		/// The <see cref="DataColumnDescriptor"/> for the property FileTransferEventTypeKey.
   		/// File_Transfer_Event_Type KEY
		/// <br/>Default value for this column is (DBNull.Value)
   		/// </summary>
		public static readonly DataColumnDescriptor FileTransferEventTypeKey = new DataColumnDescriptor("file_transfer_event_type_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None|DataColumnDescriptorOptions.Lookup);

   		/// <summary>
   		/// The <see cref="DataColumnDescriptor"/> for the property Description.
   		/// Description
		/// <br/>Default value for this column is ("")
   		/// </summary>
		public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, 0, string.Intern(@"Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None|DataColumnDescriptorOptions.Lookup);

		/// <summary>
		/// Your code must use the <see cref="FileTransferEventTypeEntity.TableName"/>
		/// constant to refer to this table outside of the data service.
		/// </summary>
		public const string _TableName = "File_Transfer_Event_Type";
        #endregion

}

#endregion
}
