using System;
using System.Data;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
	/// <summary>
	/// Singleton entity describing Interaction_Contact_Association. Its changes are never saved
	/// (PersistChanges is false), so it serves reads only.
	/// </summary>
	[System.CLSCompliant(false)]
	public class InteractionContactAssociationEntity : EntityBase
	{
		/// <summary>
		/// Built by the static initializer; Instance does no checking and never returns null.
		/// </summary>
		static private readonly InteractionContactAssociationEntity instance = new InteractionContactAssociationEntity();

		/// <summary>
		/// Returns the instance of this singleton class.
		/// </summary>
		static public InteractionContactAssociationEntity Instance
		{
			get { return instance; }
		}

		/// <summary>
		/// Private constructor to prevent instancing.
		/// </summary>
		private InteractionContactAssociationEntity()
		{
		}

	#region public constants
		/// <summary>
		/// Constant for this table's name ("Interaction_Contact_Association")
		/// </summary>
		public const string _TableName = "Interaction_Contact_Association";

		/// <summary>
		/// Constant for column "interaction_KEY".
		/// </summary>
		public const string InteractionKey = "interaction_KEY";

		/// <summary>
		/// Constant for column "interaction_contact_association_KEY".
		/// </summary>
		public const string InteractionContactAssociationKey = "interaction_contact_association_KEY";

		/// <summary>
		/// Constant for column "interaction_subtype_KEY".
		/// </summary>
		public const string InteractionSubtypeKey = "interaction_subtype_KEY";

		/// <summary>
		/// Constant for column "interaction_type_KEY".
		/// </summary>
		public const string InteractionTypeKey = "interaction_type_KEY";

		/// <summary>
		/// Constant for column "integration_application_KEY".
		/// </summary>
		public const string IntegrationApplicationKey = "integration_application_KEY";

		/// <summary>
		/// Constant for column "entry_date_utc".
		/// </summary>
		public const string EntryDateUtc = "entry_date_utc";

		/// <summary>
		/// Constant for column "subject".
		/// </summary>
		public const string Subject = "subject";

		/// <summary>
		/// Constant for column "priority_KEY".
		/// </summary>
		public const string PriorityKey = "priority_KEY";

		/// <summary>
		/// Constant for column "cleared".
		/// </summary>
		public const string Cleared = "cleared";

		/// <summary>
		/// Constant for column "contact_KEY".
		/// </summary>
		public const string ContactKey = "contact_KEY";

		/// <summary>
		/// Constant for column "of__client_KEY".
		/// </summary>
		public const string OfClientKey = "of__client_KEY";

		/// <summary>
		/// Constant for column "of__office_KEY".
		/// </summary>
		public const string OfOfficeKey = "of__office_KEY";

		/// <summary>
		/// Constant for column "of__staff_KEY".
		/// </summary>
		public const string OfStaffKey = "of__staff_KEY";

		/// <summary>
		/// Constant for column "staff_KEY".
		/// </summary>
		public const string StaffKey = "staff_KEY";
	#endregion
		
	#region public ColumnDescriptors
		/// <summary>
		/// Column descriptor for column "interaction_KEY".
		/// </summary>
		public static readonly DataColumnDescriptor InteractionKeyColumnDescriptor
			= new DataColumnDescriptor("interaction_KEY", SqlDbType.Int, 10, 0, DBNull.Value, false, true);

		/// <summary>
		/// Column descriptor for column "interaction_contact_association_KEY".
		/// </summary>
		public static readonly DataColumnDescriptor InteractionContactAssociationKeyColumnDescriptor
			= new DataColumnDescriptor("interaction_contact_association_KEY", SqlDbType.Int, 10, 0, DBNull.Value, false, true);

		/// <summary>
		/// Column descriptor for column "interaction_type_KEY".
		/// </summary>
		public static readonly DataColumnDescriptor InteractionTypeKeyColumnDescriptor
			= new DataColumnDescriptor("interaction_type_KEY", SqlDbType.Int, 10, 0, DBNull.Value, false, true);

		/// <summary>
		/// Column descriptor for column "interaction_subtype_KEY".
		/// </summary>
		public static readonly DataColumnDescriptor InteractionSubtypeKeyColumnDescriptor
			= new DataColumnDescriptor("interaction_subtype_KEY", SqlDbType.TinyInt, 10, 0, DBNull.Value, false, true);

		/// <summary>
		/// Column descriptor for column "integration_application_KEY".
		/// </summary>
		public static readonly DataColumnDescriptor IntegrationApplicationKeyColumnDescriptor
			= new DataColumnDescriptor("integration_application_KEY", SqlDbType.Int, 10, 0, DBNull.Value, false, true);

		/// <summary>
		/// Column descriptor for column "entry_date_utc".
		/// </summary>
		public static readonly DataColumnDescriptor EntryDateUtcColumnDescriptor
			= new DataColumnDescriptor("entry_date_utc", SqlDbType.DateTime, 23, 3, DBNull.Value, true, true);

		/// <summary>
		/// Column descriptor for column "subject".
		/// </summary>
		public static readonly DataColumnDescriptor SubjectColumnDescriptor
			= new DataColumnDescriptor("subject", SqlDbType.NVarChar, 50, 0, "", false, true);

		/// <summary>
		/// Column descriptor for column "priority_KEY".
		/// </summary>
		public static readonly DataColumnDescriptor PriorityKeyColumnDescriptor
			= new DataColumnDescriptor("priority_KEY", SqlDbType.Int, 10, 0, DBNull.Value, false, true);

		/// <summary>
		/// Built lazily rather than as a readonly field, unlike its neighbours, and the builder
		/// uses the Cleared constant instead of a literal, so the column name follows that
		/// constant. There is no lock, so concurrent first callers may each create an equal
		/// descriptor.
		/// </summary>
		private static DataColumnDescriptor _ClearedColumnDescriptor;
		/// <summary>
		/// Column descriptor for column "cleared".
		/// </summary>
		public static DataColumnDescriptor ClearedColumnDescriptor
		{
			get
			{
				if(_ClearedColumnDescriptor == null)
				{
					// The default is false rather than DBNull, so a new row starts uncleared.
					_ClearedColumnDescriptor = new DataColumnDescriptor(Cleared, SqlDbType.Bit, 1, 0, false, false, true);
				}

				return _ClearedColumnDescriptor;
			}
		}

		/// <summary>
		/// Column descriptor for column "contact_KEY".
		/// </summary>
		public static readonly DataColumnDescriptor ContactKeyColumnDescriptor
			= new DataColumnDescriptor("contact_KEY", SqlDbType.Int, 10, 0, DBNull.Value, true, false);

		/// <summary>
		/// Column descriptor for column "of__client_KEY".
		/// </summary>
		public static readonly DataColumnDescriptor OfClientKeyColumnDescriptor
			= new DataColumnDescriptor("of__client_KEY", SqlDbType.Int, 10, 0, DBNull.Value, true, false);

		/// <summary>
		/// Column descriptor for column "of__office_KEY".
		/// </summary>
		public static readonly DataColumnDescriptor OfOfficeKeyColumnDescriptor
			= new DataColumnDescriptor("of__office_KEY", SqlDbType.Int, 10, 0, DBNull.Value, true, false);

		/// <summary>
		/// Column descriptor for column "of__staff_KEY".
		/// </summary>
		public static readonly DataColumnDescriptor OfStaffKeyColumnDescriptor
			= new DataColumnDescriptor("of__staff_KEY", SqlDbType.Int, 10, 0, DBNull.Value, true, false);

		/// <summary>
		/// Column descriptor for column "staff_KEY".
		/// </summary>
		public static readonly DataColumnDescriptor StaffKeyColumnDescriptor
			= new DataColumnDescriptor("staff_KEY", SqlDbType.Int, 10, 0, DBNull.Value, true, false);
	#endregion

	#region EntityBase methods and properties
		/// <summary>
		/// Returns the name of the data table for this entity,
		/// which is "Interaction_Contact_Association".
		/// </summary>
		public override string TableName
		{
			get { return _TableName; }
		}

		public override string PrimaryKeyName
		{
			// The key is a plain string constant here, whereas IntegrationSheetEntryEntity derives
			// its key from a descriptor.
			get { return InteractionContactAssociationKey; }
		}
	#endregion

		/// <summary>
		/// Static cache shared by every caller of this type; the ColumnDescriptors getter fills it
		/// once.
		/// </summary>
		static DataColumnDescriptorCollection _columnDescriptors;

		/// <summary>
		/// Returns the column descriptors for this entity (all columns in the Interaction_Contact_Association table).
		/// </summary>
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				// Unsynchronized lazy build; a race only builds equal collections more than once.
				if(null == _columnDescriptors)
				{
					// This list must include every descriptor declared above, or the missing
					// column drops out of the entity. ClearedColumnDescriptor is read through its
					// property, so it is created here if it was not already.
					_columnDescriptors = new DataColumnDescriptorCollection(
						new DataColumnDescriptor[]
						{
							InteractionKeyColumnDescriptor,
							InteractionContactAssociationKeyColumnDescriptor,
							InteractionTypeKeyColumnDescriptor,
							InteractionSubtypeKeyColumnDescriptor,
							IntegrationApplicationKeyColumnDescriptor,
							EntryDateUtcColumnDescriptor,
							SubjectColumnDescriptor,
							PriorityKeyColumnDescriptor,
							ClearedColumnDescriptor,
							ContactKeyColumnDescriptor,
							OfClientKeyColumnDescriptor,
							OfOfficeKeyColumnDescriptor,
							OfStaffKeyColumnDescriptor,
							StaffKeyColumnDescriptor
						}
					);
				}
				return _columnDescriptors;
			}
		}

		public override bool PersistChanges
		{
			// Changes are never written back for this entity.
			get { return false; }
		}

		public override bool? PrimaryKeyAutoNumberOverride
		{
			// false turns off auto-numbering for the primary key.
			get { return false; }
		}
	}
	
	/// <summary>
	/// Read-only link between an interaction and a contact. It is read from a view and has a
	/// two-column key made up of InteractionKey and ContactKey.
	/// </summary>
	[System.CLSCompliant(false)]
	public class InteractionContactAssociationToContactEntity : EntityBase
	{
		static private readonly InteractionContactAssociationToContactEntity
			_instance = new InteractionContactAssociationToContactEntity();

		/// <summary>
		/// Returns the instance of this singleton class.
		/// </summary>
		static public InteractionContactAssociationToContactEntity Instance
		{
			get{return _instance;}
		}

		/// <summary>
		/// Private constructor to prevent instancing.
		/// </summary>
		private InteractionContactAssociationToContactEntity()
		{
		}

		static public readonly DataColumnDescriptor InteractionKey
			= new DataColumnDescriptor("interaction_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.PrimaryKeyColumn);
		/// <summary>
		/// Both columns carry PrimaryKeyColumn, so a row is identified by the pair; one interaction
		/// may have many contacts.
		/// </summary>
		static public readonly DataColumnDescriptor ContactKey
			= new DataColumnDescriptor("contact_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.PrimaryKeyColumn);

	#region EntityBase methods and properties
		/// <summary>
		/// Constant for this table's name ("Interaction_Contact_Association_To_Contact").
		/// </summary>
		public const string _TableName = "Interaction_Contact_Association_To_Contact";

		/// <summary>
		/// Returns the name of the data table for this entity,
		/// which is "Interaction_Contact_Association_To_Contact".
		/// </summary>
		public override string TableName
		{
			get { return _TableName; }
		}

		public override string PrimaryKeyName
		{
			// An empty string means there is no single-column key, because the key is the column
			// pair flagged PrimaryKeyColumn.
			get { return string.Empty; }
		}

		public override string ReadSource
		{
			// Reads come from a view, while TableName still names the base table; the two must
			// stay consistent with each other.
			get { return "Interaction_Contact_Association_To_Contact_View"; }
		}

		static DataColumnDescriptorCollection _columnDescriptors;

		/// <summary>
		/// Returns the column descriptors for this entity (all columns in the Interaction_Contact_Association_To_Contact table).
		/// </summary>
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				if(null == _columnDescriptors)
				{
					// Built from a List, where other entities use an array; the contents are the
					// two key columns.
					_columnDescriptors = new DataColumnDescriptorCollection(
						new List<DataColumnDescriptor>
						{
							InteractionKey,
							ContactKey
						}
					);
				}
				return _columnDescriptors;
			}
		}

		public override bool PersistChanges
		{
			// Never saved, so the view-backed reads cause no writes.
			get { return false; }
		}

		public override bool? PrimaryKeyAutoNumberOverride
		{
			get { return false; }
		}
	#endregion
	}

	/// <summary>
	/// Read-only link between an interaction and a client. Its view exposes client_KEY, while the
	/// association table calls the column of__client_KEY.
	/// </summary>
	[System.CLSCompliant(false)]
	public class InteractionContactAssociationToOfClientEntity : EntityBase
	{
		static private readonly InteractionContactAssociationToOfClientEntity
			_instance = new InteractionContactAssociationToOfClientEntity();

		/// <summary>
		/// Returns the instance of this singleton class.
		/// </summary>
		static public InteractionContactAssociationToOfClientEntity Instance
		{
			get{return _instance;}
		}

		/// <summary>
		/// Private constructor to prevent instancing.
		/// </summary>
		private InteractionContactAssociationToOfClientEntity()
		{
		}

		static public readonly DataColumnDescriptor InteractionKey
			= new DataColumnDescriptor("interaction_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.PrimaryKeyColumn);
		/// <summary>
		/// The column name is client_KEY as the view exposes it, not of__client_KEY as in the
		/// association table.
		/// </summary>
		static public readonly DataColumnDescriptor ClientKey
			= new DataColumnDescriptor("client_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.PrimaryKeyColumn);

	#region EntityBase methods and properties
		/// <summary>
		/// Constant for this table's name ("Interaction_Contact_Association_To_Of_Client").
		/// </summary>
		public const string _TableName = "Interaction_Contact_Association_To_Of_Client";

		/// <summary>
		/// Returns the name of the data table for this entity,
		/// which is "Interaction_Contact_Association_To_Of_Client".
		/// </summary>
		public override string TableName
		{
			get { return _TableName; }
		}

		public override string PrimaryKeyName
		{
			// Empty because the key is composite, made of InteractionKey and ClientKey.
			get { return string.Empty; }
		}

		public override string ReadSource
		{
			// Reads come from a view rather than from TableName.
			get { return "Interaction_Contact_Association_To_Of_Client_View"; }
		}

		static DataColumnDescriptorCollection _columnDescriptors;

		/// <summary>
		/// Returns the column descriptors for this entity (all columns in the Interaction_Contact_Association_To_Of_Client table).
		/// </summary>
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				if(null == _columnDescriptors)
				{
					_columnDescriptors = new DataColumnDescriptorCollection(
						new List<DataColumnDescriptor>
						{
							InteractionKey,
							ClientKey
						}
					);
				}
				return _columnDescriptors;
			}
		}

		public override bool PersistChanges
		{
			get { return false; }
		}

		public override bool? PrimaryKeyAutoNumberOverride
		{
			get { return false; }
		}
	#endregion
	}

	/// <summary>
	/// Read-only link between an interaction and an office. The view's office_KEY corresponds to
	/// of__office_KEY in the association table.
	/// </summary>
	[System.CLSCompliant(false)]
	public class InteractionContactAssociationToOfOfficeEntity : EntityBase
	{
		static private readonly InteractionContactAssociationToOfOfficeEntity
			_instance = new InteractionContactAssociationToOfOfficeEntity();

		/// <summary>
		/// Returns the instance of this singleton class.
		/// </summary>
		static public InteractionContactAssociationToOfOfficeEntity Instance
		{
			get{return _instance;}
		}

		/// <summary>
		/// Private constructor to prevent instancing.
		/// </summary>
		private InteractionContactAssociationToOfOfficeEntity()
		{
		}

		static public readonly DataColumnDescriptor InteractionKey
			= new DataColumnDescriptor("interaction_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.PrimaryKeyColumn);
		static public readonly DataColumnDescriptor OfficeKey
			= new DataColumnDescriptor("office_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.PrimaryKeyColumn);

	#region EntityBase methods and properties
		/// <summary>
		/// Constant for this table's name ("Interaction_Contact_Association_To_Of_Office").
		/// </summary>
		public const string _TableName = "Interaction_Contact_Association_To_Of_Office";

		/// <summary>
		/// Returns the name of the data table for this entity,
		/// which is "Interaction_Contact_Association_To_Of_Office".
		/// </summary>
		public override string TableName
		{
			get { return _TableName; }
		}

		public override string PrimaryKeyName
		{
			// Empty because the key is the pair of columns flagged PrimaryKeyColumn.
			get { return string.Empty; }
		}

		public override string ReadSource
		{
			// Reads come from a view rather than from TableName.
			get { return "Interaction_Contact_Association_To_Of_Office_View"; }
		}

		static DataColumnDescriptorCollection _columnDescriptors;

		/// <summary>
		/// Returns the column descriptors for this entity (all columns in the Interaction_Contact_Association_To_Of_Office table).
		/// </summary>
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				if(null == _columnDescriptors)
				{
					_columnDescriptors = new DataColumnDescriptorCollection(
						new List<DataColumnDescriptor>
						{
							InteractionKey,
							OfficeKey
						}
					);
				}
				return _columnDescriptors;
			}
		}

		public override bool PersistChanges
		{
			get { return false; }
		}

		public override bool? PrimaryKeyAutoNumberOverride
		{
			get { return false; }
		}
	#endregion
	}

	/// <summary>
	/// Read-only link between an interaction and the "of" staff. It shares its column names with
	/// InteractionContactAssociationToStaffEntity but reads from a different view and table, so the
	/// two must not be swapped.
	/// </summary>
	[System.CLSCompliant(false)]
	public class InteractionContactAssociationToOfStaffEntity : EntityBase
	{
		static private readonly InteractionContactAssociationToOfStaffEntity
			_instance = new InteractionContactAssociationToOfStaffEntity();

		/// <summary>
		/// Returns the instance of this singleton class.
		/// </summary>
		static public InteractionContactAssociationToOfStaffEntity Instance
		{
			get{return _instance;}
		}

		/// <summary>
		/// Private constructor to prevent instancing.
		/// </summary>
		private InteractionContactAssociationToOfStaffEntity()
		{
		}

		static public readonly DataColumnDescriptor InteractionKey
			= new DataColumnDescriptor("interaction_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.PrimaryKeyColumn);
		static public readonly DataColumnDescriptor StaffKey
			= new DataColumnDescriptor("staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.PrimaryKeyColumn);

	#region EntityBase methods and properties
		/// <summary>
		/// Constant for this table's name ("Interaction_Contact_Association_To_Of_Staff").
		/// </summary>
		public const string _TableName = "Interaction_Contact_Association_To_Of_Staff";

		/// <summary>
		/// Returns the name of the data table for this entity,
		/// which is "Interaction_Contact_Association_To_Of_Staff".
		/// </summary>
		public override string TableName
		{
			get { return _TableName; }
		}

		public override string PrimaryKeyName
		{
			// Empty because the key is composite.
			get { return string.Empty; }
		}

		public override string ReadSource
		{
			// Reads come from the Of_Staff view; the staff_KEY column here corresponds to
			// of__staff_KEY in the association table.
			get { return "Interaction_Contact_Association_To_Of_Staff_View"; }
		}

		static DataColumnDescriptorCollection _columnDescriptors;

		/// <summary>
		/// Returns the column descriptors for this entity (all columns in the Interaction_Contact_Association_To_Of_Staff table).
		/// </summary>
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				if(null == _columnDescriptors)
				{
					_columnDescriptors = new DataColumnDescriptorCollection(
						new DataColumnDescriptor[]
						{
							InteractionKey,
							StaffKey
						}
					);
				}
				return _columnDescriptors;
			}
		}

		public override bool PersistChanges
		{
			get { return false; }
		}

		public override bool? PrimaryKeyAutoNumberOverride
		{
			get { return false; }
		}
	#endregion
	}

	/// <summary>
	/// Read-only link between an interaction and staff through the association table's staff_KEY,
	/// as distinct from the of__staff_KEY link above.
	/// </summary>
	[System.CLSCompliant(false)]
	public class InteractionContactAssociationToStaffEntity : EntityBase
	{
		static private readonly InteractionContactAssociationToStaffEntity
			_instance = new InteractionContactAssociationToStaffEntity();

		/// <summary>
		/// Returns the instance of this singleton class.
		/// </summary>
		static public InteractionContactAssociationToStaffEntity Instance
		{
			get{return _instance;}
		}

		/// <summary>
		/// Private constructor to prevent instancing.
		/// </summary>
		private InteractionContactAssociationToStaffEntity()
		{
		}

		static public readonly DataColumnDescriptor InteractionKey
			= new DataColumnDescriptor("interaction_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.PrimaryKeyColumn);
		static public readonly DataColumnDescriptor StaffKey
			= new DataColumnDescriptor("staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.PrimaryKeyColumn);

	#region EntityBase methods and properties
		/// <summary>
		/// Constant for this table's name ("Interaction_Contact_Association_To_Staff").
		/// </summary>
		public const string _TableName = "Interaction_Contact_Association_To_Staff";

		/// <summary>
		/// Returns the name of the data table for this entity,
		/// which is "Interaction_Contact_Association_To_Staff".
		/// </summary>
		public override string TableName
		{
			get { return _TableName; }
		}

		public override string PrimaryKeyName
		{
			// Empty because the key is the pair InteractionKey and StaffKey.
			get { return string.Empty; }
		}

		public override string ReadSource
		{
			// Reads come from a view rather than from TableName.
			get { return "Interaction_Contact_Association_To_Staff_View"; }
		}

		static DataColumnDescriptorCollection _columnDescriptors;

		/// <summary>
		/// Returns the column descriptors for this entity (all columns in the Interaction_Contact_Association_To_Staff table).
		/// </summary>
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				if(null == _columnDescriptors)
				{
					_columnDescriptors = new DataColumnDescriptorCollection(
						new DataColumnDescriptor[]
						{
							InteractionKey,
							StaffKey
						}
					);
				}
				return _columnDescriptors;
			}
		}

		public override bool PersistChanges
		{
			// Never saved; the view-backed reads cause no writes.
			get { return false; }
		}

		public override bool? PrimaryKeyAutoNumberOverride
		{
			get { return false; }
		}
	#endregion
	}
}
