/*
 * Describes the Database_Property table to the data service layer as one shared EntityBase object.
 * It holds a fixed set of static column descriptors, a descriptor collection built on first use,
 * and overrides that name the table, its key column and its read source. Callers reach it only
 * through Instance, because the constructor is private. It declares no relations, no identifier
 * and no key auto-number override, and it reports PersistChanges as true.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;

namespace TelveTro.PracticeSchema
{
	/// <summary>
	///<para>Table: Database_Property</para>
	///</summary>
	[CLSCompliant(false)]
	public class DatabasePropertyEntity : EntityBase
	{
		public const string _TableName = "Database_Property";

		#region Column Descriptors
		/// <summary>
		/// Key column: int with precision 10 and scale 0, no collation, DBNull as its default and
		/// no options, so unlike the next two columns it is not flagged Nullable.
		/// </summary>
		public static readonly DataColumnDescriptor DatabasePropertyKey = new DataColumnDescriptor("database_property_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
		/// <summary>
		/// Flagged Nullable but given 0 as its default, where the key and date columns use DBNull.
		/// </summary>
		public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.Nullable);
		/// <summary>
		/// datetime with precision 23 and scale 3.
		/// </summary>
		public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.Nullable);
		public static readonly DataColumnDescriptor PropertyName = new DataColumnDescriptor("property_name", SqlDbType.NVarChar, 128, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor PropertyValue = new DataColumnDescriptor("property_value", SqlDbType.NVarChar, 1073741823, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None);
		#endregion

		#region Instance
		private static DataColumnDescriptorCollection _columnDescriptors = null;

		/// <summary>
		/// Created during static initialization, before Instance can be read, so Instance never
		/// returns null.
		/// </summary>
		private static readonly DatabasePropertyEntity _instance = new DatabasePropertyEntity();
		public static DatabasePropertyEntity Instance
		{
			get
			{
				return DatabasePropertyEntity._instance;
			}
		}

		private DatabasePropertyEntity()
		{
		}
		#endregion

		#region EntityBase members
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
				// A DataColumnDescriptor is returned where a string is declared, which compiles
				// only through an implicit conversion to string that the descriptor type defines.
				return DatabasePropertyKey;
			}
		}

		/// <summary>
		/// The source of the DataSet used for all read operations (View or Table)
		/// </summary>
		public override string ReadSource
		{
			get
			{
				return _TableName;
			}
		}
		

		/// <summary>
		/// Returns a collection of column descriptors that enumerate the columns for this entity.
		/// </summary>
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				// Built on the first read and kept in the static field, so later reads return the
				// same collection; the array order sets the column order.
				if (_columnDescriptors == null)
				{
					_columnDescriptors = new DataColumnDescriptorCollection(
						new DataColumnDescriptor[] { DatabasePropertyEntity.DatabasePropertyKey, DatabasePropertyEntity.UpdateStaffKey, DatabasePropertyEntity.UpdateDateUtc, DatabasePropertyEntity.PropertyName, DatabasePropertyEntity.PropertyValue });
				}
				return _columnDescriptors;
			}
		}

		public override Boolean PersistChanges
		{
			get
			{
				return true;
			}
		}
		#endregion
	}
}
