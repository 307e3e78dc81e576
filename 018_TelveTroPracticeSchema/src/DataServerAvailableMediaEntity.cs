using System;
using System.Data;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
	///<summary>
	/// Represents a <see cref="TelveTro.Common.DataService.EntityBase"/> entity.
	/// </summary>
	[CLSCompliant(false)]
	public class DataServerAvailableMediaEntity : EntityBase
	{
		/// <summary>
		/// Gets the only instance of the Data_Server_Available_Media entity.
		/// </summary>
		public static DataServerAvailableMediaEntity Instance
		{
			get
			{
				return instance;
			}
		}

		/// <summary>
		/// The name of the database table associated with this entity.
		/// </summary>
		public const string _TableName = "Data_Server_Available_Media";

		/// <summary>
		/// The private constructor to provide a singleton instance.
		/// </summary>
		private DataServerAvailableMediaEntity() { }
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
				// A null key name means this listing has no primary key.
				return null;
			}
		}

		/// <summary>
		/// The static instance is declared after Instance but is still initialised before first
		/// use, as a static field initializer.
		/// </summary>
		private static readonly DataServerAvailableMediaEntity instance = new DataServerAvailableMediaEntity();
		/// <summary>
		/// A column of type nvarchar(260)
		/// </summary>
		public const string Name = "name";
		public static readonly DataColumnDescriptor NameColumnDescriptor = new DataColumnDescriptor(Name, SqlDbType.NVarChar, 260, 0, "", true, false);

		/// <summary>
		/// A column of type int(10)
		/// </summary>
		public const string LowFree = "low free";
		/// <summary>
		/// The column names contain spaces, so any SQL built from these constants must quote them.
		/// </summary>
		public static readonly DataColumnDescriptor LowFreeColumnDescriptor = new DataColumnDescriptor(LowFree, SqlDbType.Int, 10, 0, null, true, false);

		/// <summary>
		/// A column of type int(10)
		/// </summary>
		public const string HighFree = "high free";
		public static readonly DataColumnDescriptor HighFreeColumnDescriptor = new DataColumnDescriptor(HighFree, SqlDbType.Int, 10, 0, null, true, false);

		/// <summary>
		/// A column of type int(10)
		/// </summary>
		public const string MediaType = "media type";
		/// <summary>
		/// The lazy cache is not guarded, so concurrent first reads may build it twice; the results
		/// are equivalent.
		/// </summary>
		public static readonly DataColumnDescriptor MediaTypeColumnDescriptor = new DataColumnDescriptor(MediaType, SqlDbType.Int, 10, 0, null, true, false);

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
					_columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[] { NameColumnDescriptor, LowFreeColumnDescriptor, HighFreeColumnDescriptor, MediaTypeColumnDescriptor });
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
				// Server media listings are read-only and are never written back.
				return false;
			}
		}


	}
}
