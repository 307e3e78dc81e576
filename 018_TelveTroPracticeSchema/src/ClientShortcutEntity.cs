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
	/// Describes the editable Client_Shortcut table. Each shortcut belongs to a
	/// Client_Shortcut_Group through client_shortcut_group_KEY.
	/// </summary>
	[System.CLSCompliant(false)]
	public class ClientShortcutEntity : EntityBase
	{
		/// <summary>
		/// Set once the relation-name check below has run, so the check is attempted only on the
		/// first Instance access.
		/// </summary>
		private static bool _performedSanityCheck = false;
		
		public const string _TableName = "Client_Shortcut";
		/// <summary>
		/// This must equal the name DataSetTools builds for the shortcut-to-group relation. The
		/// first Instance access enforces that.
		/// </summary>
		public const string RelationToClientShortcutGroup = "FK_Client_Shortcut__Client_Shortcut_Group";
		
		/// <summary>
		/// Columns for metadata access.
		/// </summary>
		
		/// <summary>
		/// TID.
		/// </summary>
		public static readonly DataColumnDescriptor ClientShortcutKey = new DataColumnDescriptor("client_shortcut_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.ReadWrite);
		
		/// <summary>
		/// Audit columns allow DBNull, so rows can exist without an updating staff member or time.
		/// </summary>
		public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);
		
		/// <summary>
		/// DateTime with precision 3 keeps milliseconds. The name marks the value as UTC.
		/// </summary>
		public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);
		
		public static readonly DataColumnDescriptor ClientShortcutGroupKey = new DataColumnDescriptor("client_shortcut_group_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.ReadWrite);
		
		/// <summary>
		/// Target holds up to 2048 characters and defaults to an empty string, never null.
		/// </summary>
		public static readonly DataColumnDescriptor Target = new DataColumnDescriptor("target", SqlDbType.NVarChar, 2048, 0, String.Intern("Latin1_General_CI_AS"), String.Intern(""), DataColumnDescriptorOptions.ReadWrite);
		
		/// <summary>
		/// null = ''.
		/// </summary>
		public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 260, 0, String.Intern("Latin1_General_CI_AS"), String.Intern(""), DataColumnDescriptorOptions.ReadWrite);
		
		/// <summary>
		/// Sort has no default (DBNull), so callers have to supply an order value.
		/// </summary>
		public static readonly DataColumnDescriptor Sort = new DataColumnDescriptor("sort", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.ReadWrite);
		
		private static DataColumnDescriptorCollection _columnDescriptors;
		
		/// <summary>
		/// Created eagerly, but callers reach it only through Instance, which runs the relation
		/// check first.
		/// </summary>
		private static readonly ClientShortcutEntity _instance = new ClientShortcutEntity();
		
		/// <summary>
		/// This is a singleton.
		/// </summary>
		public static ClientShortcutEntity Instance
		{
			get
			{
				// No lock: concurrent first calls may each run the check. The result is the same
				// either way.
				if (!_performedSanityCheck)
				{
					// The flag is set before comparing, so a mismatch throws only once. Later
					// calls return the instance without checking again.
					_performedSanityCheck = true;
					// Ordinal comparison, so any difference in case or spelling from the built
					// name counts as a mismatch.
					if (String.CompareOrdinal(RelationToClientShortcutGroup, DataSetTools.BuildRelationName(ClientShortcutEntity._TableName, ClientShortcutGroupKey, ClientShortcutGroupEntity._TableName, ClientShortcutGroupEntity.ClientShortcutGroupKey)) != 0)
					{
						throw new InvalidOperationException("RelationToClientShortcutGroup");
					}
				}
				return _instance;
			}
		}
		
		/// <summary>
		/// hidden constructor.
		/// </summary>
		private ClientShortcutEntity()
		{
		}
		
		/// <summary>
		/// If an entity is coded here to have a relationship,its related table must exist.
		/// </summary>
		/// <param name="ds"></param>
		public override void AddRelations(System.Data.DataSet ds)
		{
			// Client_Shortcut_Group must already be in the data set, since it is the parent side
			// of this relation.
			DataSetTools.AddRelation(ds, ClientShortcutGroupEntity._TableName, ClientShortcutGroupEntity.ClientShortcutGroupKey, ClientShortcutEntity._TableName, ClientShortcutGroupKey);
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
			get { return ClientShortcutKey; }
		}
		
		/// <summary>
		/// SQL source.
		/// </summary>
		public override string ReadSource
		{
			get { return ClientShortcutEntity._TableName; }
		}

		public override bool HasIdentifier
		{
			get { return true; }
		}


		public override string IdentifierName
		{
			// Description holds up to 260 characters, more than the 250 allowed in the group and
			// lookup tables.
			get { return Description; }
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
					// All columns are read-write apart from the two nullable audit columns.
					_columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[]
					                                                        	{ ClientShortcutKey, UpdateStaffKey, UpdateDateUtc, ClientShortcutGroupKey, Target, Description, Sort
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
			// Edits are saved: the system starts a transaction and calls PersistData for this
			// table.
			get { return true;}
		}

		public override Nullable<bool> PrimaryKeyAutoNumberOverride
		{
			get
			{
				// False, not null: the key is never treated as auto-numbered here, even though it
				// is read-write.
				return false;
			}
		}
	}
}
