using System;
using System.Data;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
	///<summary>
	/// Represents a <see cref="TelveTro.Common.DataService.EntityBase"/> entity.
	/// </summary>
	[CLSCompliant(false)]
	public class DataServerBackupLabelEntity : EntityBase
	{
		/// <summary>
		/// Gets the only instance of the Data_Server_Backup_Label entity.
		/// </summary>
		public static DataServerBackupLabelEntity Instance
		{
			get
			{
				return instance;
			}
		}

		/// <summary>
		/// The name of the database table associated with this entity.
		/// </summary>
		public const string _TableName = "Data_Server_Backup_Label";

		/// <summary>
		/// The private constructor to provide a singleton instance.
		/// </summary>
		private DataServerBackupLabelEntity() { }
		public override string TableName
		{
			get
			{
				return _TableName;
			}
		}
		public override string PrimaryKeyName
		{
			get 
			{
				// Keyed on BackupFileName alone, so the table holds one label per backup file.
				return BackupFileName;
			}
		}

		private static readonly DataServerBackupLabelEntity instance = new DataServerBackupLabelEntity();
		/// <summary>
		/// A column of type nvarchar(260)
		/// </summary>
		public const string BackupFileName = "BackupFileName";
		/// <summary>
		/// This is the only column with a false flag where the others use true, in keeping with its
		/// role as the key.
		/// </summary>
		public static readonly DataColumnDescriptor BackupFileNameColumnDescriptor = new DataColumnDescriptor(BackupFileName, SqlDbType.NVarChar, 260, 0, "", false, false);

		/// <summary>
		/// A column of type uniqueidentifier
		/// </summary>
		public const string MediaSetId = "MediaSetId";
		public static readonly DataColumnDescriptor MediaSetIdColumnDescriptor = new DataColumnDescriptor(MediaSetId, SqlDbType.UniqueIdentifier, 0, 0, null, true, false);

		/// <summary>
		/// A column of type int(10)
		/// </summary>
		public const string FamilyCount = "FamilyCount";
		public static readonly DataColumnDescriptor FamilyCountColumnDescriptor = new DataColumnDescriptor(FamilyCount, SqlDbType.Int, 10, 0, null, true, false);

		/// <summary>
		/// A column of type int(10)
		/// </summary>
		public const string FamilySequenceNumber = "FamilySequenceNumber";
		public static readonly DataColumnDescriptor FamilySequenceNumberColumnDescriptor = new DataColumnDescriptor(FamilySequenceNumber, SqlDbType.Int, 10, 0, null, true, false);

		/// <summary>
		/// A column of type uniqueidentifier
		/// </summary>
		public const string MediaFamilyId = "MediaFamilyId";
		public static readonly DataColumnDescriptor MediaFamilyIdColumnDescriptor = new DataColumnDescriptor(MediaFamilyId, SqlDbType.UniqueIdentifier, 0, 0, null, true, false);

		/// <summary>
		/// A column of type int(10)
		/// </summary>
		public const string MediaSequenceNumber = "MediaSequenceNumber";
		public static readonly DataColumnDescriptor MediaSequenceNumberColumnDescriptor = new DataColumnDescriptor(MediaSequenceNumber, SqlDbType.Int, 10, 0, null, true, false);

		/// <summary>
		/// A column of type int(10)
		/// </summary>
		public const string MediaLabelPresent = "MediaLabelPresent ";
		/// <summary>
		/// The column name ends with a trailing space, so lookups must use this constant, not a
		/// retyped name.
		/// </summary>
		public static readonly DataColumnDescriptor MediaLabelPresentColumnDescriptor = new DataColumnDescriptor(MediaLabelPresent, SqlDbType.Int, 10, 0, 0, true, false);

		/// <summary>
		/// A column of type nvarchar(255)
		/// </summary>
		public const string MediaDescription = "MediaDescription";
		public static readonly DataColumnDescriptor MediaDescriptionColumnDescriptor = new DataColumnDescriptor(MediaDescription, SqlDbType.NVarChar, 255, 0, "", true, false);

		/// <summary>
		/// A column of type nvarchar(128)
		/// </summary>
		public const string SoftwareName = "SoftwareName";
		public static readonly DataColumnDescriptor SoftwareNameColumnDescriptor = new DataColumnDescriptor(SoftwareName, SqlDbType.NVarChar, 128, 0, "", true, false);

		/// <summary>
		/// A column of type int(10)
		/// </summary>
		public const string SoftwareVendorId = "SoftwareVendorId";
		public static readonly DataColumnDescriptor SoftwareVendorIdColumnDescriptor = new DataColumnDescriptor(SoftwareVendorId, SqlDbType.Int, 10, 0, DBNull.Value, true, false);

		/// <summary>
		/// A column of type datetime(10)
		/// </summary>
		public const string MediaDate = "MediaDate";
		/// <summary>
		/// Dates default to DBNull when the label carries none.
		/// </summary>
		public static readonly DataColumnDescriptor MediaDateColumnDescriptor = new DataColumnDescriptor(MediaDate, SqlDbType.DateTime, 10, 0, DBNull.Value, true, false);

		/// <summary>
		/// Gets the schema columns in this table.
		/// </summary>
		private static DataColumnDescriptorCollection _columnDescriptors = null;
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				if (_columnDescriptors == null)
				{
					_columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[] { BackupFileNameColumnDescriptor, MediaSetIdColumnDescriptor, FamilyCountColumnDescriptor, FamilySequenceNumberColumnDescriptor, MediaFamilyIdColumnDescriptor, MediaSequenceNumberColumnDescriptor, MediaLabelPresentColumnDescriptor, MediaDescriptionColumnDescriptor, SoftwareNameColumnDescriptor, SoftwareVendorIdColumnDescriptor, MediaDateColumnDescriptor });
				}
				return _columnDescriptors;
			}
		}

		/// <summary>
		/// Gets whether to persist changes to the database. Check to disallow modifying database tables.
		/// </summary>
		public override bool PersistChanges
		{
			get
			{
				return false;
			}
		}


	}
}
