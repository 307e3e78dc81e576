/*
 * Describes the Monitored_Event_Action table as a singleton entity: metadata for its ten columns,
 * the view it is read from, and two foreign-key relations to Contact_Email and Monitored_Event.
 * The first read of Instance rebuilds each relation name with DataSetTools.BuildRelationName from
 * this table's key descriptor and the other entity's, and throws on a mismatch. AddRelations adds
 * the same column pairs to a DataSet, and ColumnDescriptors collects the static descriptor fields
 * into a cached collection.
 */
using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema {
	[System.CLSCompliant(false)]
	public class MonitoredEventActionEntity : EntityBase {
		#region _TableName

		public const string _TableName = "Monitored_Event_Action";

		#endregion

		#region RelationToContactEmail

		/// <summary>
		/// Must equal what BuildRelationName produces for this table's contact_email_KEY and
		/// ContactEmailEntity's key; Instance checks this with an ordinal, case-sensitive
		/// comparison.
		/// </summary>
		public const string RelationToContactEmail = "FK_Monitored_Event_Action__Contact_Email";

		#endregion

		#region RelationToMonitoredEvent

		public const string RelationToMonitoredEvent = "FK_Monitored_Event_Action__Monitored_Event";

		#endregion

		#region Instance

		public static MonitoredEventActionEntity Instance {
			get {
				// The flag is set before the comparisons, so a mismatch throws
				// InvalidOperationException, carrying the failing constant's name, on the first
				// access only; later accesses skip the checks and return the instance.
				if (!_performedSanityCheck) {
					_performedSanityCheck = true;
					// Reading ContactEmailEntity.ContactEmailKey runs that class's static
					// initializers if they have not run yet.
					if (String.Compare(MonitoredEventActionEntity.RelationToContactEmail, DataSetTools.BuildRelationName(_TableName, (string)ContactEmailKey, "Contact_Email", (string)ContactEmailEntity.ContactEmailKey), StringComparison.Ordinal) != 0) {
						throw new InvalidOperationException("RelationToContactEmail");
					}
					if (String.Compare(MonitoredEventActionEntity.RelationToMonitoredEvent, DataSetTools.BuildRelationName(_TableName, (string)MonitoredEventKey, "Monitored_Event", (string)MonitoredEventEntity.MonitoredEventKey), StringComparison.Ordinal) != 0) {
						throw new InvalidOperationException("RelationToMonitoredEvent");
					}
				}
				return MonitoredEventActionEntity._instance;
			}
		}

		/// <summary>
		/// Has no initializer, so it starts at the runtime default of false.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "We specifically do not want to initialize inline.")]
		private static bool _performedSanityCheck;
		#endregion

		private MonitoredEventActionEntity() { }

		/// <summary>
		/// Each call passes the referenced table and its key column first, then this table and its
		/// own foreign-key column. These are the pairs checked in Instance, so a renamed column
		/// must be changed in both places.
		/// </summary>
		public override void AddRelations(DataSet ds) {
			DataSetTools.AddRelation(ds, "Contact_Email", (string)ContactEmailEntity.ContactEmailKey, _TableName, (string)ContactEmailKey);
			DataSetTools.AddRelation(ds, "Monitored_Event", (string)MonitoredEventEntity.MonitoredEventKey, _TableName, (string)MonitoredEventKey);
		}

		public override string TableName {
			get { return _TableName; }
		}

		public override string PrimaryKeyName {
			get { return (string)MonitoredEventActionKey; }
		}

		/// <summary>
		/// Reads come from Monitored_Event_Action_View, while TableName stays
		/// Monitored_Event_Action.
		/// </summary>
		public override string ReadSource {
			get { return "Monitored_Event_Action_View"; }
		}

		private static DataColumnDescriptorCollection _columnDescriptors;

		/// <summary>
		/// Cached after the first read; the ten entries include
		/// monitored_event__event_class_type_KEY, the only column in this entity flagged Immutable.
		/// </summary>
		public override DataColumnDescriptorCollection ColumnDescriptors {
			get {
				if (_columnDescriptors == null) {
					_columnDescriptors = new DataColumnDescriptorCollection(
						new[] {
							ContactEmailKey,
							EmailStaff,
							FieldName,
							LookupTableName,
							MonitoredEventEventClassTypeKey,
							MonitoredEventActionKey,
							MonitoredEventKey,
							RowKey,
							UpdateStaffKey,
							UpdateDateUtc
						}
					);
				}
				return _columnDescriptors;
			}
		}

		public override bool PersistChanges {
			get { return true; }
		}

		private static readonly MonitoredEventActionEntity _instance = new MonitoredEventActionEntity();

		#region ContactEmailKey

		public static readonly DataColumnDescriptor ContactEmailKey = new DataColumnDescriptor(
			"contact_email_KEY",
			SqlDbType.Int,
			10,
			0,
			null,
			System.DBNull.Value,
			DataColumnDescriptorOptions.Nullable
		);
		#endregion

		#region EmailStaff

		/// <summary>
		/// Not nullable, with false as its default, where the nullable columns default to DBNull.
		/// </summary>
		public static readonly DataColumnDescriptor EmailStaff = new DataColumnDescriptor(
			"email_staff",
			SqlDbType.Bit,
			1,
			0,
			null,
			false,
			DataColumnDescriptorOptions.None
		);
		#endregion

		#region FieldName

		/// <summary>
		/// Field and lookup table names use the case-sensitive Latin1_General_CS_AS collation;
		/// descriptions elsewhere use the case-insensitive Latin1_General_CI_AS.
		/// </summary>
		public static readonly DataColumnDescriptor FieldName = new DataColumnDescriptor(
			"field_name",
			SqlDbType.NVarChar,
			128,
			0,
			System.String.Intern("Latin1_General_CS_AS"),
			"",
			DataColumnDescriptorOptions.None
		);
		#endregion

		#region LookupTableName

		public static readonly DataColumnDescriptor LookupTableName = new DataColumnDescriptor(
			"lookup_table_name",
			SqlDbType.NVarChar,
			128,
			0,
			System.String.Intern("Latin1_General_CS_AS"),
			"",
			DataColumnDescriptorOptions.None
		);
		#endregion

		#region MonitoredEventEventClassTypeKey

		/// <summary>
		/// Nullable and Immutable are combined with a bitwise OR, so DataColumnDescriptorOptions is
		/// used here as a set of flags.
		/// </summary>
		public static readonly DataColumnDescriptor MonitoredEventEventClassTypeKey = new DataColumnDescriptor(
			"monitored_event__event_class_type_KEY",
			SqlDbType.Int,
			10,
			0,
			null,
			System.DBNull.Value,
			DataColumnDescriptorOptions.Nullable | DataColumnDescriptorOptions.Immutable
		);
		#endregion

		#region MonitoredEventActionKey

		public static readonly DataColumnDescriptor MonitoredEventActionKey = new DataColumnDescriptor(
			"monitored_event_action_KEY",
			SqlDbType.Int,
			10,
			0,
			null,
			System.DBNull.Value,
			DataColumnDescriptorOptions.None
		);
		#endregion

		#region MonitoredEventKey

		public static readonly DataColumnDescriptor MonitoredEventKey = new DataColumnDescriptor(
			"monitored_event_KEY",
			SqlDbType.Int,
			10,
			0,
			null,
			System.DBNull.Value,
			DataColumnDescriptorOptions.None
		);
		#endregion

		#region RowKey

		public static readonly DataColumnDescriptor RowKey = new DataColumnDescriptor(
			"row_KEY",
			SqlDbType.Int,
			10,
			0,
			null,
			System.DBNull.Value,
			DataColumnDescriptorOptions.Nullable
		);
		#endregion

		#region UpdateStaffKey

		public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor(
			"update__staff_KEY",
			SqlDbType.Int,
			10,
			0,
			null,
			System.DBNull.Value,
			DataColumnDescriptorOptions.Nullable
		);
		#endregion

		#region UpdateDateUtc

		public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor(
			"update_date_utc",
			SqlDbType.DateTime,
			23,
			3,
			null,
			System.DBNull.Value,
			DataColumnDescriptorOptions.Nullable
		);
		#endregion
	}
}
