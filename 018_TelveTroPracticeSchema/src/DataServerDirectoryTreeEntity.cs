using System;
using System.Data;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
	///<summary>
	/// Represents a <see cref="TelveTro.Common.DataService.EntityBase"/> entity.
	/// </summary>
	[CLSCompliant(false)]
	public class DataServerDirectoryTreeEntity : EntityBase
	{
		/// <summary>
		/// Gets the only instance of the Data_Server_Directory_Tree entity.
		/// </summary>
		public static DataServerDirectoryTreeEntity Instance
		{
			get
			{
				return instance;
			}
		}

		/// <summary>
		/// The name of the database table associated with this entity.
		/// </summary>
		public const string _TableName = "Data_Server_Directory_Tree";

		/// <summary>
		/// The private constructor to provide a singleton instance.
		/// </summary>
		private DataServerDirectoryTreeEntity() { }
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
				return null;
			}
		}

		private static readonly DataServerDirectoryTreeEntity instance = new DataServerDirectoryTreeEntity();
		/// <summary>
		/// A column of type nvarchar(260)
		/// </summary>
		public const string Directory = "directory";
		
		/// <summary>
		/// A column of type nvarchar(260)
		/// </summary>
		public const string Subdirectory = "subdirectory";
		public static readonly DataColumnDescriptor SubdirectoryColumnDescriptor = new DataColumnDescriptor(Subdirectory, SqlDbType.NVarChar, 260, 0, "", true, false);

		/// <summary>
		/// A column of type int(10)
		/// </summary>
		public const string Depth = "depth";
		public static readonly DataColumnDescriptor DepthColumnDescriptor = new DataColumnDescriptor(Depth, SqlDbType.Int, 10, 0, null, true, false);

		/// <summary>
		/// A column of type int(10)
		/// </summary>
		public const string File = "file";
		public static readonly DataColumnDescriptor FileColumnDescriptor = new DataColumnDescriptor(File, SqlDbType.Int, 10, 0, null, true, false);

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
					// Only these three columns make up the filled schema.
					_columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[] { SubdirectoryColumnDescriptor, DepthColumnDescriptor, FileColumnDescriptor });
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
				// Directory listings are read-only and are never saved.
				return false;
			}
		}


	}
}
