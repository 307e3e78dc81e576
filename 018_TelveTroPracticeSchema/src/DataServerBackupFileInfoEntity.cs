using System;
using System.Collections.Generic;
using System.Data;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
	///<summary>
	/// Represents a <see cref="TelveTro.Common.DataService.EntityBase"/> entity.
	/// </summary>
	[CLSCompliant(false)]
	public class DataServerBackupFileInfoEntity : EntityBase
	{
		/// <summary>
		/// Gets the only instance of the Data_Server_Backup_File_Info entity.
		/// </summary>
		public static DataServerBackupFileInfoEntity Instance
		{
			get
			{
				return instance;
			}
		}

		/// <summary>
		/// The name of the database table associated with this entity.
		/// </summary>
		public const string _TableName = "Data_Server_Backup_File_Info";

		/// <summary>
		/// The private constructor to provide a singleton instance.
		/// </summary>
		private DataServerBackupFileInfoEntity() { }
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
				// No single-column key is given; the composite key comes from
				// PrimaryKeyColumnNames instead.
				return null;
			}
		}

		public const string DataServerBackupFileInfoKey = "data_server_backup_file_info_KEY";

		private static readonly DataServerBackupFileInfoEntity instance = new DataServerBackupFileInfoEntity();
		/// <summary>
		/// This key column is absent from ColumnDescriptors, so it is not part of the filled
		/// schema.
		/// </summary>
		public static readonly DataColumnDescriptor DataServerBackupFileInfoKeyColumnDescriptor = new DataColumnDescriptor(DataServerBackupFileInfoKey, SqlDbType.Int, 10, 0, DBNull.Value, true, true);

		public override IEnumerable<string> PrimaryKeyColumnNames
		{
			get 
			{
				// Rows are identified by file name, position and logical name together; any one of
				// them alone may repeat.
				return new []{BackupFileName, Position, LogicalName};
			}
		}

		public override void FillSchema(DataTable dt, bool forceDBNullToTrue)
		{
			base.FillSchema(dt, forceDBNullToTrue);
			// A second, non-primary unique constraint uses PhysicalName in place of LogicalName,
			// so both combinations must be unique; duplicates throw ConstraintException when
			// added.
			dt.Constraints.Add("BackupFileName__Position__PhysicalName", new []{dt.Columns[BackupFileName], dt.Columns[Position], dt.Columns[PhysicalName]}, false);
		}

		/// <summary>
		/// A column of type nvarchar(260)
		/// </summary>
		public const string BackupFileName = "BackupFileName";
		public static readonly DataColumnDescriptor BackupFileNameColumnDescriptor = new DataColumnDescriptor(BackupFileName, SqlDbType.NVarChar, 260, 0, "", true, false);

		/// <summary>
		/// A column of type int(10)
		/// </summary>
		public const string Position = "Position";
		public static readonly DataColumnDescriptor PositionColumnDescriptor = new DataColumnDescriptor(Position, SqlDbType.Int, 10, 0, null, true, false);

		/// <summary>
		/// A column of type nvarchar(128)
		/// </summary>
		public const string LogicalName = "LogicalName";
		public static readonly DataColumnDescriptor LogicalNameColumnDescriptor = new DataColumnDescriptor(LogicalName, SqlDbType.NVarChar, 128, 0, "", true, false);

		/// <summary>
		/// A column of type nvarchar(260)
		/// </summary>
		public const string PhysicalName = "PhysicalName";
		public static readonly DataColumnDescriptor PhysicalNameColumnDescriptor = new DataColumnDescriptor(PhysicalName, SqlDbType.NVarChar, 260, 0, "", true, false);

		/// <summary>
		/// A column of type nvarchar(1)
		/// </summary>
		public const string FileType = "Type";
		/// <summary>
		/// The database column is named "Type"; the constant is FileType to avoid a clash with
		/// System.Type.
		/// </summary>
		public static readonly DataColumnDescriptor FileTypeColumnDescriptor = new DataColumnDescriptor(FileType, SqlDbType.NVarChar, 1, 0, "", true, false);

		/// <summary>
		/// A column of type nvarchar(128)
		/// </summary>
		public const string FileGroupName = "FileGroupName";
		public static readonly DataColumnDescriptor FileGroupNameColumnDescriptor = new DataColumnDescriptor(FileGroupName, SqlDbType.NVarChar, 128, 0, "", true, false);

		/// <summary>
		/// A column of type decimal(20,0)
		/// </summary>
		public const string Size = "Size";
		/// <summary>
		/// Sizes use decimal(20,0) because byte counts can exceed the range of int; they default to
		/// 0.
		/// </summary>
		public static readonly DataColumnDescriptor SizeColumnDescriptor = new DataColumnDescriptor(Size, SqlDbType.Decimal, 20, 0, 0.00m, true, false);

		/// <summary>
		/// A column of type decimal(20,0)
		/// </summary>
		public const string MaxSize = "MaxSize";
		public static readonly DataColumnDescriptor MaxSizeColumnDescriptor = new DataColumnDescriptor(MaxSize, SqlDbType.Decimal, 20, 0, 0.00m, true, false);

		/// <summary>
		/// A column of type nvarchar(260)
		/// </summary>
		public const string RestoreAsPhysicalName = "RestoreAsPhysicalName";
		public static readonly DataColumnDescriptor RestoreAsPhysicalNameColumnDescriptor = new DataColumnDescriptor(RestoreAsPhysicalName, SqlDbType.NVarChar, 260, 0, "", true, false);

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
					_columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[] { BackupFileNameColumnDescriptor, PositionColumnDescriptor, LogicalNameColumnDescriptor, PhysicalNameColumnDescriptor, FileTypeColumnDescriptor, FileGroupNameColumnDescriptor, SizeColumnDescriptor, MaxSizeColumnDescriptor, RestoreAsPhysicalNameColumnDescriptor });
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
				// Backup file listings are read-only results.
				return false;
			}
		}


	}
}
