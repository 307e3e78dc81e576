/*
 * Describes the Monitored_Event table as a singleton entity. It holds twelve column descriptors,
 * four foreign-key relations (Alert_Level, Event_Class_Property_Type, Event_Class_Type,
 * Event_Type) and the Monitored_Event_Action table that refers back to it. The first read of
 * Instance rebuilds each relation name with DataSetTools.BuildRelationName and throws
 * InvalidOperationException if any differs from the stored constant. AddRelations adds the same
 * four column pairs to a DataSet, and ColumnDescriptors gathers the static descriptor fields into
 * a collection cached for all callers.
 */
using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema {
	[System.CLSCompliant(false)]
	public class MonitoredEventEntity : EntityBase {
		#region _TableName

		public const string _TableName = "Monitored_Event";

		#endregion

		#region RelationToAlertLevel

		/// <summary>
		/// Each of the four names must match BuildRelationName's output for the pair checked in
		/// Instance; renaming a column or table without updating the constant makes the first
		/// Instance access throw.
		/// </summary>
		public const string RelationToAlertLevel = "FK_Monitored_Event__Alert_Level";

		#endregion

		#region RelationToEventClassPropertyType

		public const string RelationToEventClassPropertyType = "FK_Monitored_Event__Event_Class_Property_Type";

		#endregion

		#region RelationToEventClassType

		public const string RelationToEventClassType = "FK_Monitored_Event__Event_Class_Type";

		#endregion

		#region RelationToEventType

		public const string RelationToEventType = "FK_Monitored_Event__Event_Type";

		#endregion

		#region Instance

		public static MonitoredEventEntity Instance {
			get {
				// The checks run in declaration order and stop at the first mismatch; the flag is
				// already true by then, so no later access repeats them, even after a throw.
				if (!_performedSanityCheck) {
					_performedSanityCheck = true;
					if (String.Compare(MonitoredEventEntity.RelationToAlertLevel, DataSetTools.BuildRelationName(_TableName, (string)AlertLevelKey, "Alert_Level", (string)AlertLevelEntity.AlertLevelKey), StringComparison.Ordinal) != 0) {
						throw new InvalidOperationException("RelationToAlertLevel");
					}
					if (String.Compare(MonitoredEventEntity.RelationToEventClassPropertyType, DataSetTools.BuildRelationName(_TableName, (string)EventClassPropertyTypeKey, "Event_Class_Property_Type", (string)EventClassPropertyTypeEntity.EventClassPropertyTypeKey), StringComparison.Ordinal) != 0) {
						throw new InvalidOperationException("RelationToEventClassPropertyType");
					}
					if (String.Compare(MonitoredEventEntity.RelationToEventClassType, DataSetTools.BuildRelationName(_TableName, (string)EventClassTypeKey, "Event_Class_Type", (string)EventClassTypeEntity.EventClassTypeKey), StringComparison.Ordinal) != 0) {
						throw new InvalidOperationException("RelationToEventClassType");
					}
					if (String.Compare(MonitoredEventEntity.RelationToEventType, DataSetTools.BuildRelationName(_TableName, (string)EventTypeKey, "Event_Type", (string)EventTypeEntity.EventTypeKey), StringComparison.Ordinal) != 0) {
						throw new InvalidOperationException("RelationToEventType");
					}
				}
				return MonitoredEventEntity._instance;
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "We specifically do not want to initialize inline.")]
		private static bool _performedSanityCheck;
		#endregion

		/// <summary>
		/// Private, so Instance is the only way to obtain the entity.
		/// </summary>
		private MonitoredEventEntity() { }

		/// <summary>
		/// One relation per foreign key, each with the referenced table and its key first and this
		/// table's column last. The key descriptors belong to the other entities, so their static
		/// initializers run on the first call if they have not already.
		/// </summary>
		public override void AddRelations(DataSet ds) {
			DataSetTools.AddRelation(ds, "Alert_Level", (string)AlertLevelEntity.AlertLevelKey, _TableName, (string)AlertLevelKey);
			DataSetTools.AddRelation(ds, "Event_Class_Property_Type", (string)EventClassPropertyTypeEntity.EventClassPropertyTypeKey, _TableName, (string)EventClassPropertyTypeKey);
			DataSetTools.AddRelation(ds, "Event_Class_Type", (string)EventClassTypeEntity.EventClassTypeKey, _TableName, (string)EventClassTypeKey);
			DataSetTools.AddRelation(ds, "Event_Type", (string)EventTypeEntity.EventTypeKey, _TableName, (string)EventTypeKey);
		}

		public override string TableName {
			get { return _TableName; }
		}

		public override string PrimaryKeyName {
			get { return (string)MonitoredEventKey; }
		}

		public override string ReadSource {
			get { return _TableName; }
		}

		/// <summary>
		/// Its one entry points back to Monitored_Event_Action's monitored_event_KEY, the same
		/// column MonitoredEventActionEntity uses for its relation to this table.
		/// </summary>
		public override RelatedTableEntryCollection RelatedTables {
			get {
				return new RelatedTableEntryCollection(
					new[] {
						new RelatedTableEntry("Monitored_Event_Action", "monitored_event_KEY", _TableName, (string)MonitoredEventKey)
					}
				);
			}
		}

		private static DataColumnDescriptorCollection _columnDescriptors;

		/// <summary>
		/// Built once and cached; it holds the twelve descriptors declared below.
		/// </summary>
		public override DataColumnDescriptorCollection ColumnDescriptors {
			get {
				if (_columnDescriptors == null) {
					_columnDescriptors = new DataColumnDescriptorCollection(
						new[] {
							AlertLevelKey,
							Details,
							EventClassPropertyTypeKey,
							EventClassTypeKey,
							EventTypeKey,
							LastCheckDate,
							LastCheckState,
							MonitoredEventKey,
							NextCheckDate,
							RecurrenceRule,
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

		private static readonly MonitoredEventEntity _instance = new MonitoredEventEntity();

		#region AlertLevelKey

		/// <summary>
		/// Alert level and event class property type are flagged Nullable, while event class type
		/// and event type are flagged None.
		/// </summary>
		public static readonly DataColumnDescriptor AlertLevelKey = new DataColumnDescriptor(
			"alert_level_KEY",
			SqlDbType.Int,
			10,
			0,
			null,
			System.DBNull.Value,
			DataColumnDescriptorOptions.Nullable
		);
		#endregion

		#region Details

		/// <summary>
		/// 1073741823 is 2^30 - 1, the character limit SQL Server reports for nvarchar(max);
		/// Details, LastCheckState and RecurrenceRule all use it with an empty-string default.
		/// </summary>
		public static readonly DataColumnDescriptor Details = new DataColumnDescriptor(
			"details",
			SqlDbType.NVarChar,
			1073741823,
			0,
			System.String.Intern("Latin1_General_CI_AS"),
			"",
			DataColumnDescriptorOptions.None
		);
		#endregion

		#region EventClassPropertyTypeKey

		public static readonly DataColumnDescriptor EventClassPropertyTypeKey = new DataColumnDescriptor(
			"event_class_property_type_KEY",
			SqlDbType.Int,
			10,
			0,
			null,
			System.DBNull.Value,
			DataColumnDescriptorOptions.Nullable
		);
		#endregion

		#region EventClassTypeKey

		public static readonly DataColumnDescriptor EventClassTypeKey = new DataColumnDescriptor(
			"event_class_type_KEY",
			SqlDbType.Int,
			10,
			0,
			null,
			System.DBNull.Value,
			DataColumnDescriptorOptions.None
		);
		#endregion

		#region EventTypeKey

		public static readonly DataColumnDescriptor EventTypeKey = new DataColumnDescriptor(
			"event_type_KEY",
			SqlDbType.Int,
			10,
			0,
			null,
			System.DBNull.Value,
			DataColumnDescriptorOptions.None
		);
		#endregion

		#region LastCheckDate

		/// <summary>
		/// The datetime columns pass 23 and 3, SQL Server's precision and scale for datetime; both
		/// check dates are nullable with a DBNull default.
		/// </summary>
		public static readonly DataColumnDescriptor LastCheckDate = new DataColumnDescriptor(
			"last_check_date",
			SqlDbType.DateTime,
			23,
			3,
			null,
			System.DBNull.Value,
			DataColumnDescriptorOptions.Nullable
		);
		#endregion

		#region LastCheckState

		public static readonly DataColumnDescriptor LastCheckState = new DataColumnDescriptor(
			"last_check_state",
			SqlDbType.NVarChar,
			1073741823,
			0,
			System.String.Intern("Latin1_General_CI_AS"),
			"",
			DataColumnDescriptorOptions.None
		);
		#endregion

		#region MonitoredEventKey

		/// <summary>
		/// The primary key; it is not nullable, and PrimaryKeyName and RelatedTables both derive
		/// from it.
		/// </summary>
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

		#region NextCheckDate

		public static readonly DataColumnDescriptor NextCheckDate = new DataColumnDescriptor(
			"next_check_date",
			SqlDbType.DateTime,
			23,
			3,
			null,
			System.DBNull.Value,
			DataColumnDescriptorOptions.Nullable
		);
		#endregion

		#region RecurrenceRule

		public static readonly DataColumnDescriptor RecurrenceRule = new DataColumnDescriptor(
			"recurrence_rule",
			SqlDbType.NVarChar,
			1073741823,
			0,
			System.String.Intern("Latin1_General_CI_AS"),
			"",
			DataColumnDescriptorOptions.None
		);
		#endregion

		#region UpdateStaffKey

		/// <summary>
		/// Each entity declares its own descriptor objects for the shared update columns, so
		/// changing one here does not change the others.
		/// </summary>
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
