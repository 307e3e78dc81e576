namespace TelveTro.PracticeSchema
{
	using System;
	using System.Xml.XPath;
	using System.ComponentModel;
	using System.Data;
	using JetBrains.Annotations;
	
	using TelveTro.Common;
	using TelveTro.Common.DataService;
	using TelveTro.Common.Model;
	
	/// <summary>
	/// Describes the editable Client_Shortcut_Group table. Each group belongs to a client and is
	/// the parent of shortcuts.
	/// </summary>
	[System.CLSCompliant(false)]
	public class ClientShortcutGroupEntity : EntityBase
	{
		/// <summary>
		/// Guards the one-time relation-name check in Instance.
		/// </summary>
		private static bool _performedSanityCheck = false;
		
		public const string _TableName = "Client_Shortcut_Group";
		/// <summary>
		/// This must equal the relation name DataSetTools builds from
		/// Client_Shortcut_Group.client_KEY to Client.client_KEY.
		/// </summary>
		public const string RelationToClient = "FK_Client_Shortcut_Group__Client";
		
		/// <summary>
		/// Columns for metadata access.
		/// </summary>
		
		/// <summary>
		/// TID.
		/// </summary>
		public static readonly DataColumnDescriptor ClientShortcutGroupKey = new DataColumnDescriptor("client_shortcut_group_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.ReadWrite);
		
		/// <summary>
		/// null = ''.
		/// </summary>
		public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, 0, String.Intern("Latin1_General_CI_AS"), String.Intern(""), DataColumnDescriptorOptions.ReadWrite);
		
		public static readonly DataColumnDescriptor Sort = new DataColumnDescriptor("sort", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.ReadWrite);
		
		/// <summary>
		/// Links each group to its owning row in the Client table.
		/// </summary>
		public static readonly DataColumnDescriptor ClientKey = new DataColumnDescriptor("client_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.ReadWrite);
		
		/// <summary>
		/// The audit columns are nullable and are the only columns not marked read-write.
		/// </summary>
		public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);
		
		public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);
		
		private static DataColumnDescriptorCollection _columnDescriptors;
		
		/// <summary>
		/// Created eagerly, but handed out only after Instance has checked the relation name.
		/// </summary>
		private static readonly ClientShortcutGroupEntity _instance = new ClientShortcutGroupEntity();
		
		/// <summary>
		/// This is a singleton.
		/// </summary>
		public static ClientShortcutGroupEntity Instance
		{
			get
			{
				if (!_performedSanityCheck)
				{
					// Marked done before comparing, so an exception is raised on the first access
					// only.
					_performedSanityCheck = true;
					// The Client table and its key are named as literals here because no Client
					// entity is referenced. They must match AddRelations.
					if (String.CompareOrdinal(RelationToClient, DataSetTools.BuildRelationName(ClientShortcutGroupEntity._TableName, ClientKey, "Client", "client_KEY")) != 0)
					{
						// Thrown when the constant above no longer matches the built relation
						// name.
						throw new InvalidOperationException("RelationToClient");
					}
				}
				return _instance;
			}
		}
		
		/// <summary>
		/// hidden constructor.
		/// </summary>
		private ClientShortcutGroupEntity()
		{
		}
		
		/// <summary>
		/// If an entity is coded here to have a relationship,its related table must exist.
		/// </summary>
		/// <param name="ds"></param>
		public override void AddRelations(System.Data.DataSet ds)
		{
			// The Client table must already be in the data set, since it is the parent side. The
			// literals must match the ones in the Instance check.
			DataSetTools.AddRelation(ds, "Client", "client_KEY", ClientShortcutGroupEntity._TableName, ClientKey);
		}
		
		/// <summary>
		/// Writable data table's name.
		/// </summary>
		public override string TableName
		{
			get { return _TableName; }
		}
		
		/// <summary>
		/// Primary key column name in data set. (same as TableName + '_KEY' with no trailing '_KEY' in Data Service.)
		/// </summary>
		public override string PrimaryKeyName
		{
			// The key descriptor is returned as the string key name.
			get { return ClientShortcutGroupKey; }
		}
		
		/// <summary>
		/// SQL source.
		/// </summary>
		public override string ReadSource
		{
			get { return ClientShortcutGroupEntity._TableName; }
		}

		public override bool HasIdentifier
		{
			get { return true; }
		}


		public override string IdentifierName
		{
			get { return Description; }
		}
		

		/// <summary>
		/// The related tables.
		/// </summary>
		/// <remarks>
		/// This doesn't include all possibilities, just the ones that have been referenced.
		/// </remarks>
		public override RelatedTableEntryCollection RelatedTables
		{
			get
			{
				// Client_Shortcut is the child through client_shortcut_group_KEY. The same
				// descriptor names both the child and the parent column.
				return new RelatedTableEntryCollection(new RelatedTableEntry[]
				                                       	{ new RelatedTableEntry(ClientShortcutEntity._TableName, ClientShortcutGroupKey, ClientShortcutGroupEntity._TableName, ClientShortcutGroupKey)
				                                       	});
			}
		}
		
		/// <summary>
		/// Metadata for this table.
		/// </summary>
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				if (_columnDescriptors == null)
				{
					// The column order here sets the order every caller sees.
					_columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[]
					                                                        	{ ClientShortcutGroupKey, Description, Sort, ClientKey, UpdateStaffKey, UpdateDateUtc
					                                                        	});
				}
				return _columnDescriptors;
			}
		}
		
		/// <summary>
		/// If true, the overall system should start a transaction and call PersistData.
		/// </summary>
		public override bool PersistChanges
		{
			// Edits are saved within a transaction through PersistData.
			get { return true;}
		}

		public override Nullable<bool> PrimaryKeyAutoNumberOverride
		{
			get
			{
				// False, not null, so the key is never auto-numbered.
				return false;
			}
		}
	}
}
