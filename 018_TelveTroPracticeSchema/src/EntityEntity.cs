/*
 * Describes the "Entity" table as a singleton schema entity: its six columns, its key and
 * identifier, and the tables that point at it. The base class uses these members to build schemas
 * and history names. Because entity_id and description are both string columns, history names take
 * the form "entity_id - description".
 */
using System;
using System.Data;
using System.Data.SqlTypes;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
	{
	[CLSCompliant(false)]
	public class EntityEntity : EntityBase
		{
		/// <summary>
		/// The private constructor keeps Instance as the only object of this type.
		/// </summary>
		private EntityEntity() { }

		private static readonly EntityEntity _instance = new EntityEntity();

		public static EntityEntity Instance
			{
			get { return _instance; }
			}

		public const string _TableName = "Entity";

		public override string TableName
			{
			get { return _TableName; }
			}

		public override string PrimaryKeyName
			{
			get { return EntityKey; }
			}

		public override string ReadSource
			{
			get
				{
  				return EntityEntity._TableName;
				}
			}

		public override bool HasIdentifier
			{
			get { return true; }
			}

		public override string IdentifierName
			{
			get { return EntityId; }
			}

		/// <summary>
		/// A new collection is built on every read. Client rows and project template entity rows
		/// both refer to this table through entity_KEY.
		/// </summary>
		public override RelatedTableEntryCollection RelatedTables
			{
			get
				{
				return new RelatedTableEntryCollection(new[]
					{
					new RelatedTableEntry(ClientEntity._TableName, "entity_KEY", EntityEntity._TableName, EntityEntity.EntityKey),
					new RelatedTableEntry(ProjectTemplateEntityEntity._TableName, "entity_KEY", EntityEntity._TableName, EntityEntity.EntityKey),
					});
				}
			}

		public static readonly DataColumnDescriptor EntityKey = new DataColumnDescriptor("entity_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
		/// <summary>
		/// GetForeignKeyTableName maps this column to the "staff" table, so history shows it as a
		/// referenced row when that entity resolves.
		/// </summary>
		public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);
		public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);
		/// <summary>
		/// The identifier column. The base class reads its text as the first part of history names.
		/// </summary>
		public static readonly DataColumnDescriptor EntityId = new DataColumnDescriptor("entity_id", SqlDbType.NVarChar, 11, 0, string.Intern("Latin1_General_CI_AS"), String.Empty, DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, 0, string.Intern("Latin1_General_CI_AS"), String.Empty, DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor EntityIdSortable = new DataColumnDescriptor("entity_id_sortable", SqlDbType.VarChar, 48, 0, string.Intern("Latin1_General_CS_AS"), String.Empty, DataColumnDescriptorOptions.None);
		private static DataColumnDescriptorCollection _columnDescriptors;

		/// <summary>
		/// Built on first access, stored in a static field, and reused by all later reads.
		/// </summary>
		public override DataColumnDescriptorCollection ColumnDescriptors
			{
			get
				{
				if(_columnDescriptors == null)
					_columnDescriptors = new DataColumnDescriptorCollection(new[]
																		   { 
																		   EntityKey, 
																		   UpdateStaffKey,
																		   UpdateDateUtc,
																		   EntityId,
																		   Description,
																		   EntityIdSortable,
																		   });
				return _columnDescriptors;
				}
			}

		public override bool PersistChanges
			{
			get { return true; }
			}
		}
	}
